using System;
using NoahDataObjects;

namespace NoahDatabaseBackup
{
    public partial class NoahDbBackup
    {
        /// <summary>
        /// A finished backup is an entry of the activity (HIPAA) log, when the server keeps one.
        /// </summary>
        private void WriteToHIPAALog(DateTime backupTime)
        {
            if (!_hipaaLogEnabled || _hipaaLog == null)
            {
                return;
            }
            _hipaaLog.HIPAALogAddRec(new HIPAALogRec
            {
                Date = backupTime,
                UserID = "System",
                Computer = Environment.MachineName,
                Activity = "Database backup",
                Notes = _NoahDatabaseBackupProperties.Location
            }, null);
        }
    }
}
