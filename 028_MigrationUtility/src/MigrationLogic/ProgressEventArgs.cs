using System;

namespace MigrationLogic
{
    /// <summary>
    /// One step of a migration as the pages show it: a head event starts a table (progress names
    /// it, totalcompletionPct is the whole migration's share done), a table event tells how far
    /// the table is (completionPct).
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public enum migrationState
        {
            migrateDatabaseState,
            migratePreviousSettingsState,
            noahDatabaseUpgradeMigration,
            patientMigrationHead,
            migrationHead,
            migrationTable
        }

        public ProgressEventArgs(migrationState operation, string progress, int completionPct, int totalcompletionPct)
        {
            this.operation = operation;
            this.progress = progress;
            this.completionPct = completionPct;
            this.totalcompletionPct = totalcompletionPct;
        }

        public migrationState operation { get; private set; }
        public string progress { get; private set; }
        public int completionPct { get; private set; }
        public int totalcompletionPct { get; private set; }
    }
}
