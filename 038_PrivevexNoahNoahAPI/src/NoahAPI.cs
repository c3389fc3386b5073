using Privevex.Noah.ClientIF;
using NoahSystemCS_SharedLib;

namespace Privevex.Noah.NoahAPI
{
    public class NoahAPI
    {

        private int InstanceID;
        private ClientIF.NoahClientConnect NCConnect;
        private ClientIF.INoahClient NoahClient;

        public void NoahExtensionConnect(NoahEventDelegate EventDel, string ServerName, int? ServerTCPPort)
        {
        }

        public void Disconnect()
        {
        }


        public bool StartsGUI()
        {
            // Always reports true; no GUI check is made.
            return true;
        }


        public int SetPatientByInfo(string bespid)
        {
            // Always returns 0, whatever bespid holds.
            return 0;
        }

        public string[] GetPatientByFirstLastName(string firstname, string lastname)
        {
            // Always returns null, so callers must check for null before indexing the result.
            return null;
        }

        private int GetPatientIdFromBespid(string bespid)
        {
            return 0;
        }

        private int[] GetPatientIdsFromFirstLastName(string firstName, string lastName)
        {
            return null;
        }



        /// <summary>
        /// Get a Noah patient class given an id 
        /// </summary>
        /// <param name="id">Noah Patient Id</param>
        /// <returns>Noah Patient Class</returns>
        private Noah4Patient GetNoah4Patient(int id)
        {

            Noah4Patient currentPatient;

            // NCConnect and its m_NC must be set before this call, or it throws
            // NullReferenceException. The id is passed to the server unchecked.
            currentPatient = NCConnect.m_NC.GetNoah4Patient(id);

            return currentPatient;
        }



        private object DatabaseCommandHandler(object cmd)
        {
            return null;
        }

    }

}
