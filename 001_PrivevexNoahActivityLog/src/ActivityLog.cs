using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Data.SqlServerCe;
using System.Threading;
using log4net;
using NoahDataInterfaces;
using NoahDataObjects;
using HIPAALog;


namespace Privevex.Noah.ActivityLog
{
    /// <summary>
    /// Implements the audit log interface, but every operation here is inert: methods do nothing
    /// and return null, zero, true or the default value, so callers must tolerate a null list or
    /// path.
    /// </summary>
    public class ActivityLog : INoah4HIPAALog, IDisposable
    {
        /// <summary>
        /// Static, so the list is shared by every ActivityLog instance in the process rather than
        /// owned by one.
        /// </summary>
        private static List<DbFileConnection> _connections =
            new List<DbFileConnection>();

        /// <summary>
        /// Not read by any shown method; changing it has no effect in this build.
        /// </summary>
        private static int _maxBufferSize = 512; //size in K bytes
        private static int _maxDatabaseSize = 4090;
        public static readonly string LogFileName;
        public static readonly string LogTempPath;
        private static string _hipaaLogFileName;
        private static string _defaulArchivedPath;
        private static int _lcid = 1033;
        /// <summary>
        /// Shared across all instances because it is static; no shown method takes it yet.
        /// </summary>
        private static object _fileAccessLock = new object();//This lock object prevents multipule threads from reading or changing a file while another thread is still reading or changing thefile 
        private static ReaderWriterLockSlim ArchiveRecordsLock1 = new ReaderWriterLockSlim(); //This lock object protect the database from reading and writing at the same time
        private static ReaderWriterLockSlim ArchiveRecordsLock2 = new ReaderWriterLockSlim();
        /// <summary>
        /// Volatile so a flag set on one thread is seen by others without a lock; nothing in this
        /// build sets it.
        /// </summary>
        private static volatile bool ArchiveRecordsRunning = false;
        private static string _connectionString;
        private bool _deleteCalledByArchive;
        private string _tempPathFileName;
        private string _destPathFileName;
        private int _nvmaj;
        private int _nvmin;
        private int _nvb;
        private int _nvp;
        private string _patchVersion;

        /// <summary>
        /// Runs once per process before first use. All paths sit under the common application data
        /// folder, so every user on the machine shares the same log and archive locations.
        /// </summary>
        static ActivityLog()
        {
            _connectionString = "";
            // These counters are static fields declared further down; the static constructor
            // resets them after their own initializers have run.
            _lastFileSize = 0;
            _lastFileSizeCheckCounter = 0;
            // Combine with several segments needs .NET 4 or later; only the file name is built
            // here, no folder is created.
            LogFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Noah4", "GlobalApplication.log");
            LogTempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Noah4", "Temp", "ActivityLogDbBackupPath");
            _hipaaLogFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ActivityLog.sdf");
            _defaulArchivedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ActivityLogArchives");
        }


        #region INoah4HIPAALog Functions

        public void Init()
        {
            
        }

        public void HIPAALogAddRec(HIPAALogRec hlr, object callContext)
        {
        }

        public List<HIPAALogRec> HIPAALogRetrieveRecs(ref object objNextRec, DateTime startDt, DateTime stopDt, object callContext)
        {
            // Returns null rather than an empty list, so callers must check before iterating.
            return null;
        }

        public List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string archiveFile, object callContext)
        {
            return null;
        }

        private List<HIPAALogRec> RetriveRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string fileName)
        {
            return null;
        }

        public long HIPAALogSize()
        {
            return 0;
        }

        public string HIPAALogGetArchivedPath(object callContext)
        {
            return null;
        }

        public bool HIPAALogSaveArchivedPath(string path, object callContext)
        {

            // Reports success without storing the path, so a later get still returns null.
            return true;
        }

        public string[] HIPAALogGetArchivedFiles(object callContext)
        {
            return null;
        }

        private DataSet GetNextRecordsToArchive(DateTime stopDate)
        {
            return null;
        }

        private void DeleteArchievedRecord(int ID)
        {
        }

        public int HIPAALogArchiveRecords(DateTime priorToDate, object callContext)
        {
            return 0;
        }

        private void ArchiveRecordsThread(DateTime priorToDate)
        {
        }

        public int ArchiveRecords(DateTime priorToDate)
        {
            return 0;
        }

        public int HIPAALogDeleteRecords(DateTime priorToDate, object callContext)
        {
            return 0;
        }

        public object HIPAALogBackupActivityLog(string backupPath, object callContext)
        {
            return null;
        }

        public object HIPAALogRestoreActivityLog(string backupPath, object callContext)
        {
            return null;
        }

        public HIPAALogCapabilities HIPAALogGetCapabilties(object callContext)
        {
            // With no body, this yields default(HIPAALogCapabilities): zero or false if it is an
            // enum or struct, null if it is a class.
            return default(HIPAALogCapabilities);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

		#endregion

        #region ConnectionFunctions

        private SqlCeConnection OpenConnection(string fileName)
        {
            return null;
        }

        private int GetConnectionNumber(string fileName)
        {
            return 0;
        }

        private void InitilizeConnectionList()
        {
        }

        private void CloseConnection(string fileName)
        {
        }

        private void CloseConnectionForDispose()
        {
        }

        private void CreateDatabase(string fileName)
        {
        }

        private string CheckFieldlengthWithTruncate(string content, int length, string fieldNameToLog)
        {
            return null;
        }

        private void CreatePathIfNotExist(string pathOrFullFileName)
        {
        }

        private string BuildConnectionString(string fileName)
        {
            return null;
        }

        private void DatabaseUpdaterCheck(string fileName)
        {
        }

        private void UpdateDatabaseToVersion2(string fileName)
        {
        }

        internal int GetVersionNo(string fileName)
        {
            return 0;
        }

        internal void UpdateVersionNo(int NewNo, string fileName)
        {
        }

        public void CompactDatabase(string fileName)
        {
        }

        public void ShrinkDatabase(string fileName)
        {
        }

        public void VerifyDatabase(string fileName)
        {
        }

        public void RepairDatabase(string fileName)
        {
        }

        #endregion

        #region Database Records Maintainance

        /// <summary>
        /// Static and shared across instances, unlike the per-instance threshold and limit beside
        /// it.
        /// </summary>
        static long _lastFileSize = 0;
        private int lastFileSizeCheckCounterMax = 100;
        static int _lastFileSizeCheckCounter = 0;
        /// <summary>
        /// With no body using it, this limit has no effect; about 2,000 KB if read as bytes.
        /// </summary>
        long maxFileSize = 2048000;

        private void CheckFileSizeAndMoveIfNeeded()
        {
        }

        private long DatabaseFileSizeCheck()
        {
            return 0;
        }

        private void ChangeToNewDb()
        {
        }

        private bool MoveTempToArchive(string tempFileName, string newFileName)
        {
            return true;
        }

        private void GetFirstAndLastDate(string fileName, out DateTime firstDate, out DateTime lastDate)
        {
            // Out parameters must be assigned before returning, so MinValue stands in for both
            // dates.
            firstDate = DateTime.MinValue;
            lastDate = DateTime.MinValue;
        }

        private string GetNextFileName(DateTime firstDate, DateTime lastDate)
        {
            return null;
        }

        private string GetTempFileName(DateTime firstDate, DateTime lastDate)
        {
            return null;
        }

        private string GetFileName(string fileName)
        {
            return null;
        }

        private string GetNewFileNameForSure(string oldFullFileName, string newFileName)
        {
            return null;
        }
        #endregion Database Records Maintaince

        #region Import Activities

        private void AddDbCreatedRecord()
        {
        }

        private void AddArchivedDataRecord(string fileNameToLog)
        {
        }

        private void AddDeletedDataRecord(DateTime priorToDate)
        {
        }

        private void AddConvertedDataRecord()
        {
        }

        private bool StartConvertHipaaLogToActivityLog()
        {
			// Always reports success although nothing is converted.
			return true;
        }

        private void ConvertHipaaLogToActivityLog()
        {
        }
        #endregion
        #region Backup Activity Log

        internal object CreateBackUp(string destPath)
        {
            return null;
        }

        private void ZipBackupFile()
        {
        }

        private bool IsValidSqlDatabase(string databasefile)
        {
            // Always true, so any file passes as a valid database here.
            return true;
        }

        internal object RestoreActivityLog(string restorePath)
        {
            return null;
        }

        #endregion
    }
}
