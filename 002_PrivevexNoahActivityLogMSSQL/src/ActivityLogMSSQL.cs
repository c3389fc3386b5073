using System;
using NoahDataInterfaces;
using System.Collections.Generic;
using System.Data.SqlClient;
using NoahDataObjects;

namespace Privevex.Noah.ActivityLogMSSQL
{
    /// <summary>
    /// Every member is a placeholder: reads return null, zero or a default, writes do nothing, so
    /// callers see an empty log.
    /// </summary>
    public class ActivityLogMSSQL : INoah4HIPAALog, IDisposable
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        string _connectionString;
        /// <summary>
        /// Static, so one lock object is shared by all instances; nothing in this class takes it
        /// yet.
        /// </summary>
        private static readonly object _databaseAccessLock = new Object();

        /// <summary>
        /// Just the basic constructor
        /// </summary>
        public ActivityLogMSSQL()
        {
        }

        public void Init()
        {
        }
        #region Command
#pragma warning disable IDE1006 // Naming Styles
        private SqlCommand CreateSqlCommand(string sql, SqlConnection connection)
#pragma warning restore IDE1006 // Naming Styles
        {
            return (null);
        }
        #endregion

        public void HIPAALogAddRec(HIPAALogRec hlr, object callContext)
        {

        }

        /// <summary>
        /// objNextRec is passed by ref as a paging cursor, but it is left unchanged and the result
        /// is null, not an empty list.
        /// </summary>
        public List<HIPAALogRec> HIPAALogRetrieveRecs(ref object objNextRec, DateTime startDt, DateTime stopDt, object callContext)
        {

            return (null);
        }

        public List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string archiveFile, object callContext)
        {

            return (null);
        }

        private List<HIPAALogRec> RetriveRecords(SqlConnection connection, ref Object objNextRec, DateTime startDt, DateTime stopDt)
        {

            return (null);
        }


        public long HIPAALogSize()
        {

            return (0);
        }

        public string HIPAALogGetArchivedPath(object callContext)
        {
            return (null);
        }

        /// <summary>
        /// Reports success although no path is stored.
        /// </summary>
        public bool HIPAALogSaveArchivedPath(string path, object callContext)
        {
            return (true);
        }

        public string[] HIPAALogGetArchivedFiles(object callContext)
        {

            return (null);
        }
        /// <summary>
        /// Returns 0 archived records whatever the cutoff date.
        /// </summary>
        public int HIPAALogArchiveRecords(DateTime priorToDate, object callContext)
        {

            return (0);
        }

        /// <summary>
        /// Returns 0 deleted records; no entries are removed.
        /// </summary>
        public int HIPAALogDeleteRecords(DateTime priorToDate, object callContext)
        {
            return (0);
        }

        public object HIPAALogBackupActivityLog(string backupPath, object callContext)
        {

            return (null);
        }

        public object HIPAALogRestoreActivityLog(string backupPath, object callContext)
        {

            return (null);
        }


        /// <summary>
        /// Returns the default value of HIPAALogCapabilities.
        /// </summary>
        public HIPAALogCapabilities HIPAALogGetCapabilties(object callContext)
        {

            return (default(HIPAALogCapabilities));
        }
        /// <summary>
        /// Not needed by the SQL version
        /// </summary>
        public void Dispose()
        {

        }
        #region Connection methods
        private SqlConnection OpenConnection(String connectionString)
        {
            return (null);
        }

        private void CloseConnection(SqlConnection connection)
        {
        }
        #endregion
        private void CreateDatabase(SqlConnection connection)
        {

        }

        /// <summary>
        /// Always true, so any caller deciding whether to create the database would skip creation.
        /// </summary>
        private bool DatabaseExists(SqlConnection connection)
        {
            return (true);
        }
        /// <summary>
        /// Returns null rather than the content, even when it fits within length.
        /// </summary>
        private string CheckFieldlengthWithTruncate
            (string content, int length, String fieldNameToLog)
        {
                return (null);
        }
        private void DatabaseUpdaterCheck(SqlConnection connection)
        {

        }

        internal int GetVersionNo(SqlConnection connection)
        {
            return (0);
        }

        /// <summary>
        /// Both dates come back as DateTime.MinValue.
        /// </summary>
        private void GetFirstAndLastDate(SqlConnection connection, out DateTime firstDate, out DateTime lastDate)
        {

            firstDate = default(DateTime);
            lastDate = default(DateTime);
        }

        private void AddDbCreatedRecord()
        {

        }

        private void AddDeletedDataRecord(DateTime priorToDate)
        {

            return;
        }
    }   //class
}
