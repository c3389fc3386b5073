using System;
using System.Collections.Generic;
using NoahDataObjects;

namespace NoahDataInterfaces
{
    /// <summary>
    /// What an activity (HIPAA) log implementation supports beyond adding and reading records.
    /// </summary>
    [Flags]
    public enum HIPAALogCapabilities
    {
        None = 0,
        Archive = 1,
        Delete = 2,
        Backup = 4,
        Restore = 8
    }

    /// <summary>
    /// The activity (HIPAA) log plug-in the server loads by path. objNextRec is the paging cursor
    /// of the implementation: pass null first, then what the previous call returned.
    /// </summary>
    public interface INoah4HIPAALog : IDisposable
    {
        void HIPAALogAddRec(HIPAALogRec hlr, object callContext);
        List<HIPAALogRec> HIPAALogRetrieveRecs(ref object objNextRec, DateTime startDt, DateTime stopDt, object callContext);
        List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string archiveFile, object callContext);
        long HIPAALogSize();
        string HIPAALogGetArchivedPath(object callContext);
        bool HIPAALogSaveArchivedPath(string path, object callContext);
        string[] HIPAALogGetArchivedFiles(object callContext);
        int HIPAALogArchiveRecords(DateTime priorToDate, object callContext);
        int HIPAALogDeleteRecords(DateTime priorToDate, object callContext);
        object HIPAALogBackupActivityLog(string backupPath, object callContext);
        object HIPAALogRestoreActivityLog(string backupPath, object callContext);
        HIPAALogCapabilities HIPAALogGetCapabilties(object callContext);
    }
}
