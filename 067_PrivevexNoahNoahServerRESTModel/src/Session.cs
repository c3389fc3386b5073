/*
 * Extends BasicObject with a patient ID and an action count.
 */
namespace Privevex.Noah.NoahServerRESTModel
{
    public class Session : BasicObject
    {
        public int PatientID { get; set; }
        public int ActionCount { get; set; }
    }
}
