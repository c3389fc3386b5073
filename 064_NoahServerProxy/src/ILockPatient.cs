/*
 * Declares a disposable contract for patient locks whose lock calls return bool and hand back a
 * user ID through an out parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace NoahServerProxy
{
    [ComVisible(false)]
    public interface ILockPatient : IDisposable
    {
        bool LockPatient(int PatientID, int UserID, out int LockedByUserID);
        bool UnlockPatient(int PatientID); 
        bool UnlockLockPatient(int PatientID, Guid oldConnectionGUID, int UserID, out int LockedByUserID);
        void DumpPatientLocks();
    }
}
