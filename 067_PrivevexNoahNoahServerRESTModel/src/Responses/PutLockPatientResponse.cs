/*
 * Reports whether the patient is locked and which user ID holds the lock.
 */
namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    public class PutLockPatientResponse
    {
        public bool Locked { get; set; }
        public int LockedByUserId { get; set; }
    }
}
