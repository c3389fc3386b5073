using System;

namespace NoahServerCore.Core
{
    /// <summary>
    /// The server's database backup manager: one valid instance, made on start-up and made anew
    /// when the backup settings change; it holds when the next automatic backup is due.
    /// </summary>
    public class NoahDatabaseBackupManager
    {
        internal static NoahDatabaseBackupManager validNoahDatabaseMgr = null;
        private static readonly object managerLock = new object();

        private NoahDatabaseBackupManager()
        {
        }

        // The time of the next scheduled backup; null while none is scheduled.
        public DateTime? ScheduledBackupTime { get; set; }

        public static NoahDatabaseBackupManager CreateNoahDatabaseBackupManager()
        {
            lock (managerLock)
            {
                if (validNoahDatabaseMgr == null)
                {
                    validNoahDatabaseMgr = new NoahDatabaseBackupManager();
                }
                return validNoahDatabaseMgr;
            }
        }

        public static NoahDatabaseBackupManager ReinitializeNoahDatabaseBackupManager()
        {
            lock (managerLock)
            {
                validNoahDatabaseMgr = null;
                return CreateNoahDatabaseBackupManager();
            }
        }
    }
}
