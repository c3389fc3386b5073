/*
 * Declares delPatientUpdate, a callback taking a Noah GUID and a business system ID and returning
 * an int, and a Dispatcher with an OnPatientUpdate event and a PatientUpdate method of that same
 * shape.
 */
using System.Runtime.CompilerServices;
namespace NoahWebIntegration
{
    public delegate int delPatientUpdate(string NoahGuid, string BusinessSystemID);
    public class Dispatcher
    {
        private delPatientUpdate patientUpdateHandler;

        public event delPatientUpdate OnPatientUpdate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PatientUpdate(string NoahGuid, string BusinessSystemID)
        {
            return 0;
        }
    }
}
