/*
 * Keeps the activity log in a SQL Server Compact file, with one shared connection per file that is
 * opened on demand and that creates and upgrades the file when it is first opened. Records are
 * added under a static lock, and every so many additions the file size is checked; a file grown
 * too large is moved to the archive folder and a new one is started. Reads page through a date
 * range 500 records at a time using a cursor object. Archiving runs on a background thread: it
 * copies old records in batches into a temporary file, which is then compacted and moved to the
 * archive folder. Backup zips a verified copy of the file, and restore validates a copy before
 * overwriting the log. Retrieval holds the read side of a reader-writer lock and archive, delete
 * and restore hold the write side, so these never overlap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Data.SqlServerCe;
using System.Threading;
using log4net;
using NoahDataInterfaces;
using NoahDataObjects;
using Privevex.Noah.HIPAALog;
using CoreUtil;
using ICSharpCode.SharpZipLib.Zip;


namespace Privevex.Noah.ActivityLog
{
    /// <summary>
    /// The activity (HIPAA) log in a SQL CE database file, ActivityLog.sdf in the common
    /// application data folder. Full files and archived records move into archive files in the
    /// archive folder; the legacy HIPAALog.dat beside it is imported once.
    /// </summary>
    public class ActivityLog : INoah4HIPAALog, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ActivityLog));
        /// <summary>
        /// Page size for retrieval and batch size for archiving; RetriveRecords treats a page
        /// shorter than this as the last one.
        /// </summary>
        private const int RecordsPerCall = 500;
        /// <summary>
        /// Parameter names are the entries of _textFields with @ in front, which is how
        /// InsertRecord binds them; the Association column exists only from database version 2.
        /// </summary>
        private const string InsertRecordSql = "INSERT INTO ActivityLog (Date, UserID, Computer, PatientNo, FirstName, MiddleName, LastName, Activity, Version, Notes, Association) VALUES (@Date, @UserID, @Computer, @PatientNo, @FirstName, @MiddleName, @LastName, @Activity, @Version, @Notes, @Association)";
        /// <summary>
        /// The text columns and their lengths; 0 for the ntext column, which takes any length.
        /// </summary>
        private static readonly string[] _textFields = { "UserID", "Computer", "PatientNo", "FirstName", "MiddleName", "LastName", "Activity", "Version", "Notes", "Association" };
        /// <summary>
        /// Entry i is the length for _textFields[i] and matches the column sizes in _createCommands
        /// and the Association column added for version 2, so values are cut to fit their columns
        /// before they are inserted.
        /// </summary>
        private static readonly int[] _textLengths = { 100, 100, 100, 100, 100, 100, 255, 50, 0, 100 };
        /// <summary>
        /// Version 1 of the database; DatabaseUpdaterCheck brings it up to date.
        /// </summary>
        private static readonly string[] _createCommands =
        {
            "CREATE TABLE [ActivityLog] ([ID] [int] IDENTITY (1,1) NOT NULL PRIMARY KEY, [Date] [datetime] NOT NULL, [UserID] [nvarchar] (100), [Computer] [nvarchar] (100), [PatientNo] [nvarchar] (100), [FirstName] [nvarchar] (100), [MiddleName] [nvarchar] (100), [LastName] [nvarchar] (100), [Activity] [nvarchar] (255), [Version] [nvarchar] (50), [Notes] [ntext])",
            "CREATE INDEX [idxDate] ON [ActivityLog]([Date])",
            "CREATE TABLE [Version] ([Version] [int] NOT NULL, [Description_] [nvarchar] (64))",
            "INSERT INTO [Version] ([Version], [Description_]) VALUES (1, 'ActivityLog')",
        };

        /// <summary>
        /// One entry per open database file, matched by file name ignoring case; it is static, so
        /// all instances share these connections and any instance can close a connection another
        /// one uses.
        /// </summary>
        private static List<DbFileConnection> _connections =
            new List<DbFileConnection>();

        /// <summary>
        /// Passed with the database size limit in every connection string.
        /// </summary>
        private static int _maxBufferSize = 512; //size in K bytes
        /// <summary>
        /// Passed as Max Database Size, which SQL Server Compact reads in megabytes.
        /// </summary>
        private static int _maxDatabaseSize = 4090;
        public static readonly string LogFileName;
        public static readonly string LogTempPath;
        /// <summary>
        /// The live log file, directly in the common application data folder; the legacy
        /// HIPAALog.dat is looked for in the same folder.
        /// </summary>
        private static string _hipaaLogFileName;
        /// <summary>
        /// Used when the server settings give no archive path.
        /// </summary>
        private static string _defaulArchivedPath;
        private static int _lcid = 1033;
        /// <summary>
        /// Shared across all instances because it is static, like the connections it guards.
        /// </summary>
        private static object _fileAccessLock = new object();//This lock object prevents multipule threads from reading or changing a file while another thread is still reading or changing thefile 
        /// <summary>
        /// Retrieval takes the read side; archiving, deleting and restoring take the write side, so
        /// a read never sees a half-moved or replaced file. Adding records does not take it.
        /// </summary>
        private static ReaderWriterLockSlim ArchiveRecordsLock1 = new ReaderWriterLockSlim(); //This lock object protect the database from reading and writing at the same time
        private static ReaderWriterLockSlim ArchiveRecordsLock2 = new ReaderWriterLockSlim();
        /// <summary>
        /// Volatile so a flag set on one thread is seen by others without a lock; set while an
        /// archive thread runs.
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
        /// All paths are fixed once per process from the common application data folder; the
        /// temporary folder used for archive and backup copies sits under Noah4\Temp.
        /// </summary>
        static ActivityLog()
        {
            _connectionString = "";
            _lastFileSize = 0;
            _lastFileSizeCheckCounter = 0;
            LogFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Noah4", "GlobalApplication.log");
            LogTempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Noah4", "Temp", "ActivityLogDbBackupPath");
            _hipaaLogFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ActivityLog.sdf");
            _defaulArchivedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ActivityLogArchives");
        }

        /// <summary>
        /// The file size limit and how often it is checked come from the server settings; the
        /// version of this assembly goes into the records the log writes itself.
        /// </summary>
        public ActivityLog()
        {
            // _patchVersion becomes Major.Minor.Build.Revision of this assembly and goes into the
            // Version column of the records the log writes about itself.
            Version v = typeof(ActivityLog).Assembly.GetName().Version;
            _nvmaj = v.Major;
            _nvmin = v.Minor;
            _nvb = v.Build;
            _nvp = v.Revision;
            _patchVersion = string.Format("{0}.{1}.{2}.{3}", _nvmaj, _nvmin, _nvb, _nvp);
            // The settings are read per instance, so each instance keeps the limit and check
            // interval it was made with, while the counter they apply to is static and shared.
            maxFileSize = ServerSettings.Instance.HipaaLogMaxFileSizeKb * 1024;
            lastFileSizeCheckCounterMax = ServerSettings.Instance.HipaaLogFileSizeCheckCounter;
        }


        #region INoah4HIPAALog Functions

        /// <summary>
        /// Nothing to prepare: OpenConnection creates the file and the connection on first use.
        /// </summary>
        public void Init()
        {
            
        }

        public void HIPAALogAddRec(HIPAALogRec hlr, object callContext)
        {
            // The insert and the size check run under one lock, so no other thread can add to or
            // move the file between them; a move started here finishes inside this call.
            lock (_fileAccessLock)
            {
                // OpenConnection creates the file on first use, so the first record written can be
                // preceded by the log's own creation record and any imported legacy records.
                InsertRecord(OpenConnection(_hipaaLogFileName), hlr);
                CheckFileSizeAndMoveIfNeeded();
            }
        }

        public List<HIPAALogRec> HIPAALogRetrieveRecs(ref object objNextRec, DateTime startDt, DateTime stopDt, object callContext)
        {
            // Reads the live log; its connection stays open for later calls.
            return RetriveRecords(ref objNextRec, startDt, stopDt, _hipaaLogFileName);
        }

        public List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string archiveFile, object callContext)
        {
            // Only the name part of archiveFile is used, joined to the current archive folder, so
            // any folder given with it is ignored.
            string fileName = GetFileName(archiveFile);
            if (!File.Exists(fileName))
                throw new FileNotFoundException("No such activity log archive", fileName);
            List<HIPAALogRec> recs = RetriveRecords(ref objNextRec, startDt, stopDt, fileName);
            lock (_fileAccessLock)
            {
                // The archive connection is closed after each page so the file is not held open;
                // the next page reopens it.
                CloseConnection(fileName);
            }
            return recs;
        }

        /// <summary>
        /// objNextRec is null for the first call; then it holds the last record read and the number
        /// of records in the range, until null says that there are no more.
        /// </summary>
        private List<HIPAALogRec> RetriveRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string fileName)
        {
            List<HIPAALogRec> recs = new List<HIPAALogRec>();
            // A cursor of another type, or null, starts a new query from the first record.
            ActivityLogNextRec next = objNextRec as ActivityLogNextRec;
            // Read side only: other retrievals can run alongside, but archiving, deleting and
            // restoring wait for this, and this waits for them.
            ArchiveRecordsLock1.EnterReadLock();
            try
            {
                lock (_fileAccessLock)
                {
                    SqlCeConnection connection = OpenConnection(fileName);
                    // The range is counted only on the first call; TotalRecords then stays fixed
                    // while later pages are read, even if records are added.
                    if (next == null)
                    {
                        using (SqlCeCommand cmd = new SqlCeCommand("SELECT COUNT(*) FROM ActivityLog WHERE Date >= @start AND Date <= @stop", connection))
                        {
                            cmd.Parameters.Add("@start", SqlDbType.DateTime).Value = startDt;
                            cmd.Parameters.Add("@stop", SqlDbType.DateTime).Value = stopDt;
                            next = new ActivityLogNextRec(0, Convert.ToInt32(cmd.ExecuteScalar()));
                        }
                    }
                    // Paging goes by ID rather than by date: each page starts after the last ID
                    // returned. RecNo begins at 0 and IDs start at 1, so the first page starts
                    // with the first record.
                    using (SqlCeCommand cmd = new SqlCeCommand("SELECT TOP (" + RecordsPerCall + ") * FROM ActivityLog WHERE ID > @recno AND Date >= @start AND Date <= @stop ORDER BY ID", connection))
                    {
                        cmd.Parameters.Add("@recno", SqlDbType.Int).Value = next.RecNo;
                        cmd.Parameters.Add("@start", SqlDbType.DateTime).Value = startDt;
                        cmd.Parameters.Add("@stop", SqlDbType.DateTime).Value = stopDt;
                        using (SqlCeDataReader rdr = cmd.ExecuteReader())
                        {
                            // ToRec reads columns by name through the reader's indexer; DBNull
                            // text values become null.
                            while (rdr.Read())
                                recs.Add(ToRec(n => rdr[n]));
                        }
                    }
                }
            }
            finally
            {
                ArchiveRecordsLock1.ExitReadLock();
            }
            // An empty page leaves RecNo as it was.
            if (recs.Count > 0)
                next.RecNo = recs[recs.Count - 1].ID;
            // A short page ends the paging. Example: 1,200 matching records come as pages of 500,
            // 500 and 200, and the last call returns null; exactly 1,000 records need a third,
            // empty call before null comes back.
            objNextRec = recs.Count < RecordsPerCall ? null : next;
            return recs;
        }

        public long HIPAALogSize()
        {
            // The size on disk at the moment of the call, or 0 when the file does not exist.
            return DatabaseFileSizeCheck();
        }

        public string HIPAALogGetArchivedPath(object callContext)
        {
            string path = ServerSettings.Instance.HipaaLogArchivePath;
            // An empty or missing setting falls back to ActivityLogArchives in the common
            // application data folder.
            return string.IsNullOrEmpty(path) ? _defaulArchivedPath : path;
        }

        public bool HIPAALogSaveArchivedPath(string path, object callContext)
        {
            try
            {
                // The folder is created before the setting is saved, so a path that cannot be
                // created returns false and leaves the setting unchanged.
                Directory.CreateDirectory(path);
                ServerSettings.Instance.HipaaLogArchivePath = path;
                return true;
            }
            catch (Exception exc)
            {
                log.Error("ActivityLog.HIPAALogSaveArchivedPath: " + path, exc);
                return false;
            }
        }

        /// <summary>
        /// The names of the archive files, without their folder, in name (date) order.
        /// </summary>
        public string[] HIPAALogGetArchivedFiles(object callContext)
        {
            string path = HIPAALogGetArchivedPath(callContext);
            // No folder means there are no archives yet, not an error.
            if (!Directory.Exists(path))
                return new string[0];
            // Only .sdf files directly in the folder count; subfolders are not searched.
            string[] files = Directory.GetFiles(path, "*.sdf");
            for (int i = 0; i < files.Length; i++)
                files[i] = Path.GetFileName(files[i]);
            // Archive names start with the first date as yyyyMMdd, so sorting the names sorts the
            // files by their first date.
            Array.Sort(files);
            return files;
        }

        private DataSet GetNextRecordsToArchive(DateTime stopDate)
        {
            DataSet ds = new DataSet();
            lock (_fileAccessLock)
            {
                // Takes the lowest IDs dated before stopDate; because ArchiveRecords deletes each
                // row it copies, calling this again returns the next batch.
                using (SqlCeCommand cmd = new SqlCeCommand("SELECT TOP (" + RecordsPerCall + ") * FROM ActivityLog WHERE Date < @date ORDER BY ID", OpenConnection(_hipaaLogFileName)))
                using (SqlCeDataAdapter da = new SqlCeDataAdapter(cmd))
                {
                    cmd.Parameters.Add("@date", SqlDbType.DateTime).Value = stopDate;
                    // The rows are loaded into the DataSet, so the connection is free for the
                    // inserts and deletes that follow.
                    da.Fill(ds);
                }
            }
            return ds;
        }

        private void DeleteArchievedRecord(int ID)
        {
            lock (_fileAccessLock)
            {
                // Deletes one row at a time, so only rows already copied to the archive leave the
                // log.
                using (SqlCeCommand cmd = new SqlCeCommand("DELETE FROM ActivityLog WHERE ID = @id", OpenConnection(_hipaaLogFileName)))
                {
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = ID;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Starts moving the records dated before priorToDate into an archive file, and returns
        /// how many there are. While one archive run goes on, another one returns 0.
        /// </summary>
        public int HIPAALogArchiveRecords(DateTime priorToDate, object callContext)
        {
            int count;
            // The check, the count and the flag are all done under one lock, so of two concurrent
            // calls only one starts a thread and the other returns 0.
            lock (_fileAccessLock)
            {
                if (ArchiveRecordsRunning)
                    return 0;
                using (SqlCeCommand cmd = new SqlCeCommand("SELECT COUNT(*) FROM ActivityLog WHERE Date < @date", OpenConnection(_hipaaLogFileName)))
                {
                    cmd.Parameters.Add("@date", SqlDbType.DateTime).Value = priorToDate;
                    // The count is taken before the thread starts, so the number of records
                    // actually moved can differ if the log changes before the thread takes its
                    // lock.
                    count = Convert.ToInt32(cmd.ExecuteScalar());
                }
                ArchiveRecordsRunning = true;
            }
            Thread thread = new Thread(() => ArchiveRecordsThread(priorToDate));
            // Background, so the thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
            return count;
        }

        private void ArchiveRecordsThread(DateTime priorToDate)
        {
            try
            {
                ArchiveRecords(priorToDate);
            }
            catch (Exception exc)
            {
                log.Error("ActivityLog.ArchiveRecordsThread", exc);
            }
            finally
            {
                // Cleared in finally so that a failed run does not block later archive requests.
                ArchiveRecordsRunning = false;
            }
        }

        /// <summary>
        /// Copies the records dated before priorToDate into a temporary file, batch by batch,
        /// deleting each one copied; the file then goes to the archive folder, named after the
        /// first and last date it holds.
        /// </summary>
        public int ArchiveRecords(DateTime priorToDate)
        {
            int count = 0;
            // The temporary file name is fixed from MinValue and priorToDate; the final name comes
            // from the dates actually copied.
            string tempFileName = GetTempFileName(DateTime.MinValue, priorToDate);
            // Held for the whole run, so retrievals, deletes, restores and other archive runs wait
            // until it ends; adding records does not wait.
            ArchiveRecordsLock1.EnterWriteLock();
            try
            {
                DataSet ds;
                // Each pass queries the live log again, and the loop ends when no record dated
                // before priorToDate remains.
                while ((ds = GetNextRecordsToArchive(priorToDate)).Tables[0].Rows.Count > 0)
                {
                    // Inserts and deletes of one batch happen under the file lock, so records
                    // added by other threads land only between batches.
                    lock (_fileAccessLock)
                    {
                        if (count == 0 && File.Exists(tempFileName))
                        {
                            // left over by a run that broke off; its records are still in the log
                            CloseConnection(tempFileName);
                            File.Delete(tempFileName);
                        }
                        // Creates the temporary file on the first batch; OpenConnection then
                        // upgrades it to version 2, so it has the Association column.
                        SqlCeConnection archive = OpenConnection(tempFileName);
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            InsertRecord(archive, ToRec(n => row[n]));
                            // Each row is deleted right after its copy is inserted.
                            DeleteArchievedRecord((int)row["ID"]);
                            count++;
                        }
                    }
                }
                // With nothing to archive, no file is made and nothing is logged.
                if (count > 0)
                {
                    DateTime firstDate, lastDate;
                    // The archive name uses the earliest and latest dates actually copied, not the
                    // MinValue used in the temporary name.
                    GetFirstAndLastDate(tempFileName, out firstDate, out lastDate);
                    // CompactDatabase closes the temporary file's connection first, and that has
                    // to happen before the file can be moved.
                    CompactDatabase(tempFileName);
                    MoveTempToArchive(tempFileName, GetNextFileName(firstDate, lastDate));
                    // The live log is shrunk to give back the space of the deleted rows; its
                    // connection is closed here and reopened by the next caller.
                    ShrinkDatabase(_hipaaLogFileName);
                }
            }
            finally
            {
                ArchiveRecordsLock1.ExitWriteLock();
            }
            return count;
        }

        public int HIPAALogDeleteRecords(DateTime priorToDate, object callContext)
        {
            int count;
            // Takes the write side so that no retrieval or archive run reads while rows are being
            // removed.
            ArchiveRecordsLock1.EnterWriteLock();
            try
            {
                lock (_fileAccessLock)
                {
                    using (SqlCeCommand cmd = new SqlCeCommand("DELETE FROM ActivityLog WHERE Date < @date", OpenConnection(_hipaaLogFileName)))
                    {
                        cmd.Parameters.Add("@date", SqlDbType.DateTime).Value = priorToDate;
                        // ExecuteNonQuery gives the number of rows deleted, which is the value
                        // returned.
                        count = cmd.ExecuteNonQuery();
                    }
                }
                ShrinkDatabase(_hipaaLogFileName);
            }
            finally
            {
                ArchiveRecordsLock1.ExitWriteLock();
            }
            // The deletion itself is recorded in the live log after the write lock has been
            // released.
            AddDeletedDataRecord(priorToDate);
            return count;
        }

        /// <summary>
        /// Writes backupPath\ActivityLog.sdf.zip; true when it is written.
        /// </summary>
        public object HIPAALogBackupActivityLog(string backupPath, object callContext)
        {
            return CreateBackUp(backupPath);
        }

        /// <summary>
        /// Replaces the log by backupPath\ActivityLog.sdf.zip (or the plain file); true when done.
        /// </summary>
        public object HIPAALogRestoreActivityLog(string backupPath, object callContext)
        {
            return RestoreActivityLog(backupPath);
        }

        public HIPAALogCapabilities HIPAALogGetCapabilties(object callContext)
        {
            return HIPAALogCapabilities.Archive | HIPAALogCapabilities.Delete | HIPAALogCapabilities.Backup | HIPAALogCapabilities.Restore;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Closes every connection in the static list, including the ones other instances use;
            // each is reopened on its next call.
            CloseConnectionForDispose();
        }

		#endregion

        #region ConnectionFunctions

        /// <summary>
        /// The open connection to the file, opened (and the file created) when there is none. A
        /// connection that fails to open is repaired and opened once more.
        /// </summary>
        private SqlCeConnection OpenConnection(string fileName)
        {
            lock (_fileAccessLock)
            {
                // An existing connection is returned as it is; only a new one triggers the
                // creation, upgrade and import below.
                int no = GetConnectionNumber(fileName);
                if (no >= 0)
                    return _connections[no].Connection;
                // Checked before CreateDatabase, so the creation record and import happen only for
                // a file made by this call.
                bool created = !File.Exists(fileName);
                if (created)
                    CreateDatabase(fileName);
                SqlCeConnection connection = new SqlCeConnection(BuildConnectionString(fileName));
                try
                {
                    connection.Open();
                }
                catch (SqlCeException exc)
                {
                    log.Error("ActivityLog.OpenConnection: " + fileName, exc);
                    RepairDatabase(fileName);
                    // A second failure is not caught and goes to the caller.
                    connection.Open();
                }
                // Added to the list before the upgrade and creation record, because those call
                // OpenConnection for the same file and must find this connection rather than open
                // another.
                _connections.Add(new DbFileConnection { Connection = connection, FullFileName = fileName, InUse = true });
                // Must run before AddDbCreatedRecord: a new file is created at version 1 without
                // the Association column, which the insert statement names.
                DatabaseUpdaterCheck(fileName);
                // Archive and temporary files get no creation record and no import.
                if (created && fileName == _hipaaLogFileName)
                {
                    AddDbCreatedRecord();
                    StartConvertHipaaLogToActivityLog();
                }
                return connection;
            }
        }

        private int GetConnectionNumber(string fileName)
        {
            // Returns -1 when the file has no open connection.
            return _connections.FindIndex(c => string.Equals(c.FullFileName, fileName, StringComparison.OrdinalIgnoreCase));
        }

        private void InitilizeConnectionList()
        {
            _connections = new List<DbFileConnection>();
        }

        private void CloseConnection(string fileName)
        {
            lock (_fileAccessLock)
            {
                int no = GetConnectionNumber(fileName);
                // Closing a file with no connection does nothing, so callers can close before
                // engine work without checking first.
                if (no < 0)
                    return;
                _connections[no].InUse = false;
                _connections[no].Connection.Dispose();
                _connections.RemoveAt(no);
            }
        }

        private void CloseConnectionForDispose()
        {
            lock (_fileAccessLock)
            {
                foreach (DbFileConnection c in _connections)
                    c.Connection.Dispose();
                InitilizeConnectionList();
            }
        }

        private void CreateDatabase(string fileName)
        {
            // The folder must exist before SqlCeEngine can create the file.
            CreatePathIfNotExist(fileName);
            using (SqlCeEngine engine = new SqlCeEngine(BuildConnectionString(fileName)))
                engine.CreateDatabase();
            using (SqlCeConnection connection = new SqlCeConnection(BuildConnectionString(fileName)))
            {
                connection.Open();
                // Builds version 1; the OpenConnection that follows creation upgrades it.
                foreach (string sql in _createCommands)
                {
                    using (SqlCeCommand cmd = new SqlCeCommand(sql, connection))
                        cmd.ExecuteNonQuery();
                }
            }
        }

        private string CheckFieldlengthWithTruncate(string content, int length, string fieldNameToLog)
        {
            // Null, a length of 0 (no limit) or text that fits is returned unchanged. Example: a
            // 300-character Activity with length 255 keeps its first 255 characters and a warning
            // is logged.
            if (content == null || length == 0 || content.Length <= length)
                return content;
            log.WarnFormat("ActivityLog: {0} cut to {1} characters: {2}", fieldNameToLog, length, content);
            return content.Substring(0, length);
        }

        private void CreatePathIfNotExist(string pathOrFullFileName)
        {
            // A name with an extension is taken as a file and its folder is created; a name
            // without one is taken as the folder itself.
            string path = Path.HasExtension(pathOrFullFileName) ? Path.GetDirectoryName(pathOrFullFileName) : pathOrFullFileName;
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        private string BuildConnectionString(string fileName)
        {
            // Every connection and engine for a file uses this string, so the size limits apply to
            // all of them.
            return String.Format("Data Source='{0}';Max Buffer Size = {1}; Max Database Size = {2}", fileName, _maxBufferSize, _maxDatabaseSize);
        }

        private void DatabaseUpdaterCheck(string fileName)
        {
            try
            {
                // A file at version 1 gets the Association column and is set to version 2; a file
                // already at 2 is left alone.
                if (GetVersionNo(fileName) < 2)
                {
                    UpdateDatabaseToVersion2(fileName);
                    UpdateVersionNo(2, fileName);
                }
            }
            catch (Exception exc)
            {
                // The version stays at the last step done, so the next open tries again.
                log.Error("ActivityLog.DatabaseUpdaterCheck: " + fileName, exc);
            }
        }

        /// <summary>
        /// Version 2 adds the association of a record.
        /// </summary>
        private void UpdateDatabaseToVersion2(string fileName)
        {
            // Goes through OpenConnection, which finds the connection OpenConnection has just
            // added.
            using (SqlCeCommand cmd = new SqlCeCommand("ALTER TABLE [ActivityLog] ADD [Association] [nvarchar] (100)", OpenConnection(fileName)))
                cmd.ExecuteNonQuery();
        }

        internal int GetVersionNo(string fileName)
        {
            // Reads the single row of the Version table.
            using (SqlCeCommand cmd = new SqlCeCommand("SELECT Version.Version FROM Version", OpenConnection(fileName)))
                return Convert.ToInt32(cmd.ExecuteScalar());
        }

        internal void UpdateVersionNo(int NewNo, string fileName)
        {
            // There is no WHERE clause because the table holds one row; the description becomes
            // the time of the update.
            using (SqlCeCommand cmd = new SqlCeCommand("UPDATE Version SET Version = @newno, Description_ = @desc", OpenConnection(fileName)))
            {
                cmd.Parameters.Add("@newno", SqlDbType.Int).Value = NewNo;
                cmd.Parameters.Add("@desc", SqlDbType.NVarChar).Value = DateTime.Now.ToString();
                cmd.ExecuteNonQuery();
            }
        }

        public void CompactDatabase(string fileName)
        {
            lock (_fileAccessLock)
            {
                // The engine needs the file closed, so the shared connection is closed first; the
                // next OpenConnection opens a new one.
                CloseConnection(fileName);
                using (SqlCeEngine engine = new SqlCeEngine(BuildConnectionString(fileName)))
                    engine.Compact(null);
            }
        }

        public void ShrinkDatabase(string fileName)
        {
            lock (_fileAccessLock)
            {
                // Closed first for the same reason as in CompactDatabase.
                CloseConnection(fileName);
                using (SqlCeEngine engine = new SqlCeEngine(BuildConnectionString(fileName)))
                    engine.Shrink();
            }
        }

        public void VerifyDatabase(string fileName)
        {
            lock (_fileAccessLock)
            {
                CloseConnection(fileName);
                using (SqlCeEngine engine = new SqlCeEngine(BuildConnectionString(fileName)))
                {
                    // The result is only logged; callers get nothing back.
                    if (engine.Verify())
                        log.InfoFormat("ActivityLog.VerifyDatabase: {0} is sound", fileName);
                    else
                        log.ErrorFormat("ActivityLog.VerifyDatabase: {0} is damaged", fileName);
                }
            }
        }

        public void RepairDatabase(string fileName)
        {
            lock (_fileAccessLock)
            {
                CloseConnection(fileName);
                using (SqlCeEngine engine = new SqlCeEngine(BuildConnectionString(fileName)))
                    engine.Repair(null, RepairOption.RecoverCorruptedRows);
                VerifyDatabase(fileName);
            }
        }

        /// <summary>
        /// Adds a record to the log or an archive file; a missing date is now.
        /// </summary>
        private void InsertRecord(SqlCeConnection connection, HIPAALogRec hlr)
        {
            // The order here must match _textFields and _textLengths, since entry i of each
            // describes the same column.
            string[] values = { hlr.UserID, hlr.Computer, hlr.PatientNo, hlr.FirstName, hlr.MiddleName, hlr.LastName, hlr.Activity, hlr.Version, hlr.Notes, hlr.Association };
            using (SqlCeCommand cmd = new SqlCeCommand(InsertRecordSql, connection))
            {
                // A default (MinValue) date means none was set, so the current time is used.
                cmd.Parameters.Add("@Date", SqlDbType.DateTime).Value = hlr.Date == DateTime.MinValue ? DateTime.Now : hlr.Date;
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.Add("@" + _textFields[i], _textLengths[i] == 0 ? SqlDbType.NText : SqlDbType.NVarChar).Value = (object)CheckFieldlengthWithTruncate(values[i], _textLengths[i], _textFields[i]) ?? DBNull.Value;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A record from the columns of a reader or a data row.
        /// </summary>
        private static HIPAALogRec ToRec(Func<string, object> field)
        {
            // as string turns DBNull into null; ID and Date are cast directly, since both columns
            // are NOT NULL.
            Func<string, string> text = name => field(name) as string;
            return new HIPAALogRec
            {
                ID = (int)field("ID"), Date = (DateTime)field("Date"), UserID = text("UserID"), Computer = text("Computer"),
                PatientNo = text("PatientNo"), FirstName = text("FirstName"), MiddleName = text("MiddleName"), LastName = text("LastName"),
                Activity = text("Activity"), Version = text("Version"), Notes = text("Notes"), Association = text("Association")
            };
        }

        #endregion

        #region Database Records Maintainance

        static long _lastFileSize = 0;
        private int lastFileSizeCheckCounterMax = 100;
        /// <summary>
        /// Static, so additions through any instance count toward the same check.
        /// </summary>
        static int _lastFileSizeCheckCounter = 0;
        /// <summary>
        /// About 2,000 KB; the constructor takes the limit from the server settings.
        /// </summary>
        long maxFileSize = 2048000;

        /// <summary>
        /// Every lastFileSizeCheckCounterMax records, a log file grown past maxFileSize goes to
        /// the archive and a new one is started.
        /// </summary>
        private void CheckFileSizeAndMoveIfNeeded()
        {
            // Example: with a maximum of 100, calls 1 to 99 return here, and the 100th resets the
            // counter and reads the file size.
            if (++_lastFileSizeCheckCounter < lastFileSizeCheckCounterMax)
                return;
            _lastFileSizeCheckCounter = 0;
            // Compared in bytes; maxFileSize is the KB setting times 1024.
            if (DatabaseFileSizeCheck() > maxFileSize)
                ChangeToNewDb();
        }

        private long DatabaseFileSizeCheck()
        {
            // Reads the size on disk; a missing file counts as 0.
            _lastFileSize = File.Exists(_hipaaLogFileName) ? new FileInfo(_hipaaLogFileName).Length : 0;
            return _lastFileSize;
        }

        private void ChangeToNewDb()
        {
            lock (_fileAccessLock)
            {
                DateTime firstDate, lastDate;
                // The dates are read through the live connection before it is closed, since the
                // file must be closed before it can be moved.
                GetFirstAndLastDate(_hipaaLogFileName, out firstDate, out lastDate);
                CloseConnection(_hipaaLogFileName);
                string tempFileName = GetTempFileName(firstDate, lastDate);
                CreatePathIfNotExist(tempFileName);
                // A temporary file with the same name is replaced.
                if (File.Exists(tempFileName))
                    File.Delete(tempFileName);
                // With the file moved away, the OpenConnection below finds no file and creates a
                // new log, along with its creation record.
                File.Move(_hipaaLogFileName, tempFileName);
                OpenConnection(_hipaaLogFileName);
                // Compacting makes the archive file smaller before it is moved.
                CompactDatabase(tempFileName);
                MoveTempToArchive(tempFileName, GetNextFileName(firstDate, lastDate));
            }
        }

        private bool MoveTempToArchive(string tempFileName, string newFileName)
        {
            try
            {
                // On failure the temporary file stays where it is and false is returned.
                string fullFileName = GetNewFileNameForSure(tempFileName, newFileName);
                CreatePathIfNotExist(fullFileName);
                File.Move(tempFileName, fullFileName);
                // The archive is recorded in the live log with the file's full path as the note.
                AddArchivedDataRecord(fullFileName);
                return true;
            }
            catch (Exception exc)
            {
                log.Error("ActivityLog.MoveTempToArchive: " + tempFileName, exc);
                return false;
            }
        }

        private void GetFirstAndLastDate(string fileName, out DateTime firstDate, out DateTime lastDate)
        {
            // MinValue stands in for both dates of a file without records.
            firstDate = DateTime.MinValue;
            lastDate = DateTime.MinValue;
            lock (_fileAccessLock)
            {
                using (SqlCeCommand cmd = new SqlCeCommand("SELECT MIN(Date), MAX(Date) FROM ActivityLog", OpenConnection(fileName)))
                using (SqlCeDataReader rdr = cmd.ExecuteReader())
                {
                    // MIN and MAX return one row even for an empty table, with NULLs in it, so the
                    // first column is tested.
                    if (rdr.Read() && !rdr.IsDBNull(0))
                    {
                        firstDate = rdr.GetDateTime(0);
                        lastDate = rdr.GetDateTime(1);
                    }
                }
            }
        }

        /// <summary>
        /// The name of an archive file: ActivityLog_first_last.sdf, dates as yyyyMMdd.
        /// </summary>
        private string GetNextFileName(DateTime firstDate, DateTime lastDate)
        {
            return string.Format("ActivityLog_{0:yyyyMMdd}_{1:yyyyMMdd}.sdf", firstDate, lastDate);
        }

        private string GetTempFileName(DateTime firstDate, DateTime lastDate)
        {
            // Temporary copies use the same name as the archive file, but in LogTempPath.
            return Path.Combine(LogTempPath, GetNextFileName(firstDate, lastDate));
        }

        /// <summary>
        /// The file of that name in the archive folder.
        /// </summary>
        private string GetFileName(string fileName)
        {
            // Passes null as the call context; only the name part of fileName is kept, joined to
            // the archive folder.
            return Path.Combine(HIPAALogGetArchivedPath(null), Path.GetFileName(fileName));
        }

        /// <summary>
        /// The archive file for newFileName, numbered _1, _2, ... when that name is taken.
        /// </summary>
        private string GetNewFileNameForSure(string oldFullFileName, string newFileName)
        {
            string fullFileName = GetFileName(newFileName);
            // Example: if ActivityLog_X_Y.sdf is taken, ActivityLog_X_Y_1.sdf is tried, then _2,
            // and so on; the extension comes from the temporary file.
            for (int i = 1; File.Exists(fullFileName); i++)
                fullFileName = GetFileName(Path.GetFileNameWithoutExtension(newFileName) + "_" + i + Path.GetExtension(oldFullFileName));
            return fullFileName;
        }
        #endregion Database Records Maintaince

        #region Import Activities

        private void AddDbCreatedRecord()
        {
            AddOwnRecord("Activity log created", _hipaaLogFileName);
        }

        private void AddArchivedDataRecord(string fileNameToLog)
        {
            AddOwnRecord("Activity log archived", fileNameToLog);
        }

        private void AddDeletedDataRecord(DateTime priorToDate)
        {
            AddOwnRecord("Activity log records deleted", "Records before " + priorToDate.ToString("s"));
        }

        private void AddConvertedDataRecord()
        {
            AddOwnRecord("HIPAA log imported", "HIPAALog.dat");
        }

        private void AddOwnRecord(string activity, string notes)
        {
            // Goes through HIPAALogAddRec, so these records take the same lock and count toward
            // the size check like any other record.
            HIPAALogAddRec(new HIPAALogRec { Date = DateTime.Now, UserID = "System", Computer = Environment.MachineName, Activity = activity, Version = _patchVersion, Notes = notes }, null);
        }

        /// <summary>
        /// The legacy log (HIPAALog.dat beside this one) is imported when there is one; it is then
        /// renamed, so it is imported only once. True when it was imported.
        /// </summary>
        private bool StartConvertHipaaLogToActivityLog()
        {
            string oldLog = Path.Combine(Path.GetDirectoryName(_hipaaLogFileName), "HIPAALog.dat");
            if (!File.Exists(oldLog))
                return false;
            // The rename comes only after the import has finished, so if the import throws, the
            // legacy file stays in place and is not marked as imported.
            ConvertHipaaLogToActivityLog();
            File.Move(oldLog, oldLog + ".imported");
            AddConvertedDataRecord();
            return true;
        }

        private void ConvertHipaaLogToActivityLog()
        {
            // Pages through the legacy log over the full date range with its own cursor until the
            // cursor returns null, inserting each record as it is.
            using (HIPAALog.HIPAALog hipaaLog = new HIPAALog.HIPAALog())
            {
                lock (_fileAccessLock)
                {
                    SqlCeConnection connection = OpenConnection(_hipaaLogFileName);
                    object next = null;
                    do
                    {
                        foreach (HIPAALogRec hlr in hipaaLog.HIPAALogRetrieveRecs(ref next, DateTime.MinValue, DateTime.MaxValue, null))
                            InsertRecord(connection, hlr);
                    }
                    while (next != null);
                }
            }
        }
        #endregion
        #region Backup Activity Log

        internal object CreateBackUp(string destPath)
        {
            try
            {
                string name = Path.GetFileName(_hipaaLogFileName);
                _destPathFileName = Path.Combine(destPath, name);
                // The paths are kept in instance fields because ZipBackupFile reads them.
                _tempPathFileName = Path.Combine(LogTempPath, name);
                Directory.CreateDirectory(destPath);
                Directory.CreateDirectory(LogTempPath);
                lock (_fileAccessLock)
                {
                    // Closing the connection leaves the whole log in the file that is copied.
                    OpenConnection(_hipaaLogFileName);
                    CloseConnection(_hipaaLogFileName);
                    File.Copy(_hipaaLogFileName, _tempPathFileName, true);
                }
                // The copy is checked, not the live file; IsValidSqlDatabase opens it and so may
                // upgrade it to version 2.
                if (!IsValidSqlDatabase(_tempPathFileName))
                    throw new DataException("Error validating activity log backup");
                ZipBackupFile();
                return true;
            }
            catch (Exception exc)
            {
                log.Error("ActivityLog.CreateBackUp: " + destPath, exc);
                return false;
            }
        }

        /// <summary>
        /// Zips the temporary copy into the destination as ActivityLog.sdf.zip.
        /// </summary>
        private void ZipBackupFile()
        {
            using (ZipOutputStream s = new ZipOutputStream(File.Create(_destPathFileName + ".zip")))
            {
                // Level 9 is the strongest compression.
                s.SetLevel(9);
                // The entry is named ActivityLog.sdf, which is the name RestoreActivityLog looks
                // for.
                s.PutNextEntry(new ZipEntry(Path.GetFileName(_tempPathFileName)) { DateTime = DateTime.Now });
                using (FileStream fs = File.OpenRead(_tempPathFileName))
                    fs.CopyTo(s);
                s.Finish();
            }
            // The temporary copy is deleted only after the zip has been written.
            File.Delete(_tempPathFileName);
        }

        /// <summary>
        /// A sound database file with a version table.
        /// </summary>
        private bool IsValidSqlDatabase(string databasefile)
        {
            try
            {
                lock (_fileAccessLock)
                {
                    // Verify needs no open connection; the version check after it opens one.
                    using (SqlCeEngine engine = new SqlCeEngine(BuildConnectionString(databasefile)))
                    {
                        if (!engine.Verify())
                            return false;
                    }
                    try
                    {
                        // GetVersionNo goes through OpenConnection, which also runs the version
                        // upgrade on this file.
                        return GetVersionNo(databasefile) > 0;
                    }
                    finally
                    {
                        // Closed in every case so that the file can then be zipped, copied or
                        // deleted.
                        CloseConnection(databasefile);
                    }
                }
            }
            catch (Exception exc)
            {
                log.Error("ActivityLog.IsValidSqlDatabase: " + databasefile, exc);
                return false;
            }
        }

        internal object RestoreActivityLog(string restorePath)
        {
            string name = Path.GetFileName(_hipaaLogFileName);
            string backupFileName = Path.Combine(restorePath, name);
            _tempPathFileName = Path.Combine(LogTempPath, name);
            try
            {
                Directory.CreateDirectory(LogTempPath);
                // A zip backup is used first; the plain file is used only when no zip exists.
                if (File.Exists(backupFileName + ".zip"))
                {
                    using (ZipFile zip = new ZipFile(backupFileName + ".zip"))
                    using (Stream entry = zip.GetInputStream(zip.GetEntry(name)))
                    using (FileStream fs = File.Create(_tempPathFileName))
                        entry.CopyTo(fs);
                }
                else
                {
                    File.Copy(backupFileName, _tempPathFileName, true);
                }
                // The backup is checked before the live log is touched, so a bad backup leaves the
                // log unchanged.
                if (!IsValidSqlDatabase(_tempPathFileName))
                    throw new DataException("Not an activity log: " + backupFileName);
                // Waits for any running archive, delete or retrieval to finish, and holds them off
                // during the copy.
                ArchiveRecordsLock1.EnterWriteLock();
                try
                {
                    lock (_fileAccessLock)
                    {
                        // The shared connection must be closed before the file can be overwritten;
                        // the next OpenConnection opens the restored file.
                        CloseConnection(_hipaaLogFileName);
                        CreatePathIfNotExist(_hipaaLogFileName);
                        File.Copy(_tempPathFileName, _hipaaLogFileName, true);
                    }
                }
                finally
                {
                    ArchiveRecordsLock1.ExitWriteLock();
                }
                return true;
            }
            catch (Exception exc)
            {
                log.Error("ActivityLog.RestoreActivityLog: " + restorePath, exc);
                return false;
            }
            finally
            {
                // The temporary copy is removed whether or not the restore succeeded.
                if (File.Exists(_tempPathFileName))
                    File.Delete(_tempPathFileName);
            }
        }

        #endregion
    }
}
