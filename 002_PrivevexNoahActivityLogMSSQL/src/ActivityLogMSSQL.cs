/*
 * Keeps an activity log in a SQL Server database through ADO.NET, with one short-lived connection
 * for each public call. Every call goes through OpenConnection, which holds a static lock while it
 * makes the database and its version 1 tables if they are missing, switches to that database and
 * upgrades it to version 2 before any log command runs. Records are inserted with their text cut
 * to the column lengths. They are read back in ID order, in pages of 500, with a cursor object
 * passed by ref. They are deleted before a date, after which a system record notes what remains.
 * Backup and restore are BACKUP and RESTORE commands that the server runs, and the archive methods
 * return empty results.
 */
using System;
using NoahDataInterfaces;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using NoahDataObjects;

namespace Privevex.Noah.ActivityLogMSSQL
{
    /// <summary>
    /// The activity (HIPAA) log in a SQL Server database, ActivityLogDb by default, made on the
    /// server of the supplied connection string when it is missing. Records are added, read in
    /// pages and deleted; the database is backed up and restored by the server. There are no
    /// archive files.
    /// </summary>
    public class ActivityLogMSSQL : INoah4HIPAALog, IDisposable
    {
        /// <summary>
        /// The server to use: the supplied connection string, or the local default instance.
        /// </summary>
        string _connectionString;
        /// <summary>
        /// Static, so one lock object is shared by all instances; it keeps two callers from
        /// making the database at the same time.
        /// </summary>
        private static readonly object _databaseAccessLock = new Object();
        /// <summary>
        /// Page size of HIPAALogRetrieveRecs; a page shorter than this ends the paging, so a caller
        /// reading 1,200 records gets pages of 500, 500 and 200.
        /// </summary>
        private const int RecordsPerCall = 500;
        /// <summary>
        /// Parameter names are _textFields with an @ added, because HIPAALogAddRec builds them from
        /// that array; the column list includes Association, which exists only after the version 2
        /// upgrade.
        /// </summary>
        private const string InsertRecordSql = "INSERT INTO [dbo].[ActivityLog] ([Date], [UserID], [Computer], [PatientNo], [FirstName], [MiddleName], [LastName], [Activity], [Version], [Notes], [Association]) VALUES (@Date, @UserID, @Computer, @PatientNo, @FirstName, @MiddleName, @LastName, @Activity, @Version, @Notes, @Association)";
        /// <summary>
        /// The text columns and their lengths; 0 for the nvarchar(max) column.
        /// </summary>
        private static readonly string[] _textFields = { "UserID", "Computer", "PatientNo", "FirstName", "MiddleName", "LastName", "Activity", "Version", "Notes", "Association" };
        /// <summary>
        /// Parallel, index by index, to _textFields and to the values array in HIPAALogAddRec; each
        /// length is the most characters kept, so reordering one array without the others stores
        /// text in the wrong column or cuts it at the wrong length.
        /// </summary>
        private static readonly int[] _textLengths = { 100, 100, 100, 100, 100, 100, 255, 50, 0, 100 };
        /// <summary>
        /// Version 1 of the database; DatabaseUpdaterCheck brings it up to date.
        /// </summary>
        private static readonly string[] _createCommands =
        {
            "CREATE TABLE [dbo].[ActivityLog] ([ID] [int] IDENTITY (1,1) NOT NULL PRIMARY KEY, [Date] [datetime] NOT NULL, [UserID] [nvarchar] (100) NULL, [Computer] [nvarchar] (100) NULL, [PatientNo] [nvarchar] (100) NULL, [FirstName] [nvarchar] (100) NULL, [MiddleName] [nvarchar] (100) NULL, [LastName] [nvarchar] (100) NULL, [Activity] [nvarchar] (255) NULL, [Version] [nvarchar] (50) NULL, [Notes] [nvarchar] (max) NULL)",
            "CREATE INDEX [idxDate] ON [dbo].[ActivityLog]([Date])",
            "CREATE TABLE [dbo].[Version] ([Version] [int] NOT NULL, [Description_] [nvarchar] (64) NULL)",
            "INSERT INTO [dbo].[Version] ([Version], [Description_]) VALUES (1, 'ActivityLog')",
        };

        /// <summary>
        /// Just the basic constructor
        /// </summary>
        public ActivityLogMSSQL()
        {
            // Read once here, so a connection string set later through Settings only reaches
            // instances built afterwards; the fallback uses the local default instance with
            // Windows authentication.
            _connectionString = Settings.SuppliedConnectionString.Length > 0 ? Settings.SuppliedConnectionString : "Data Source=(local);Integrated Security=True";
        }

        public void Init()
        {
        }
        #region Command
#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Every command made here gets the configured timeout in seconds, which is 60 unless the
        /// configuration file sets CommandTimeout.
        /// </summary>
        private SqlCommand CreateSqlCommand(string sql, SqlConnection connection)
#pragma warning restore IDE1006 // Naming Styles
        {
            SqlCommand cmd = new SqlCommand(sql, connection);
            cmd.CommandTimeout = Settings.CommandTimeoutStd;
            return (cmd);
        }
        #endregion

        /// <summary>
        /// Each insert opens its own connection, which also makes or upgrades the database when
        /// needed, and closes it in finally even when the insert throws.
        /// </summary>
        public void HIPAALogAddRec(HIPAALogRec hlr, object callContext)
        {
            SqlConnection connection = OpenConnection(_connectionString);
            try
            {
                string[] values = { hlr.UserID, hlr.Computer, hlr.PatientNo, hlr.FirstName, hlr.MiddleName, hlr.LastName, hlr.Activity, hlr.Version, hlr.Notes, hlr.Association };
                using (SqlCommand cmd = CreateSqlCommand(InsertRecordSql, connection))
                {
                    // An unset date (DateTime.MinValue) is replaced by the local time of the
                    // insert, since that value is below what a datetime column accepts.
                    cmd.Parameters.Add("@Date", SqlDbType.DateTime).Value = hlr.Date == DateTime.MinValue ? DateTime.Now : hlr.Date;
                    for (int i = 0; i < values.Length; i++)
                        cmd.Parameters.Add("@" + _textFields[i], SqlDbType.NVarChar, _textLengths[i] == 0 ? -1 : _textLengths[i]).Value = (object)CheckFieldlengthWithTruncate(values[i], _textLengths[i], _textFields[i]) ?? DBNull.Value;
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                CloseConnection(connection);
            }
        }

        /// <summary>
        /// objNextRec is passed by ref as a paging cursor: null for the first call, then the last
        /// record read and the number in the range, until null says there are no more.
        /// </summary>
        public List<HIPAALogRec> HIPAALogRetrieveRecs(ref object objNextRec, DateTime startDt, DateTime stopDt, object callContext)
        {
            SqlConnection connection = OpenConnection(_connectionString);
            try
            {
                // The connection serves only this one page; the cursor in objNextRec carries the
                // position between calls.
                return (RetriveRecords(connection, ref objNextRec, startDt, stopDt));
            }
            finally
            {
                CloseConnection(connection);
            }
        }

        /// <summary>
        /// There are no archive files here.
        /// </summary>
        public List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string archiveFile, object callContext)
        {
            // Cleared so that a caller looping until the cursor is null stops after this one empty
            // page.
            objNextRec = null;
            return (new List<HIPAALogRec>());
        }

        /// <summary>
        /// Pages by ID, not by date: each page takes up to 500 rows with an ID above the cursor and
        /// a date inside the range, both ends included.
        /// </summary>
        private List<HIPAALogRec> RetriveRecords(SqlConnection connection, ref Object objNextRec, DateTime startDt, DateTime stopDt)
        {
            // The range is kept within what a datetime column holds.
            if (startDt < SqlDateTime.MinValue.Value)
                startDt = SqlDateTime.MinValue.Value;
            // Without these clamps, a DateTime.MinValue or DateTime.MaxValue from the caller would
            // be out of range for the datetime parameters and the command would fail.
            if (stopDt > SqlDateTime.MaxValue.Value)
                stopDt = SqlDateTime.MaxValue.Value;
            List<HIPAALogRec> recs = new List<HIPAALogRec>();
            ActivityLogNextRec next = objNextRec as ActivityLogNextRec;
            // On the first call the rows in the range are counted once into TotalRecords, and the
            // cursor starts at 0, below the first identity value of 1, so no row is skipped.
            if (next == null)
            {
                using (SqlCommand cmd = CreateSqlCommand("SELECT COUNT(*) FROM [dbo].[ActivityLog] WHERE [Date] >= @start AND [Date] <= @stop", connection))
                {
                    cmd.Parameters.Add("@start", SqlDbType.DateTime).Value = startDt;
                    cmd.Parameters.Add("@stop", SqlDbType.DateTime).Value = stopDt;
                    next = new ActivityLogNextRec(0, Convert.ToInt32(cmd.ExecuteScalar()));
                }
            }
            // RecordsPerCall is a constant, so joining it into TOP needs no parameter; ORDER BY ID
            // makes ID > @recno resume exactly after the last row returned.
            using (SqlCommand cmd = CreateSqlCommand("SELECT TOP (" + RecordsPerCall + ") * FROM [dbo].[ActivityLog] WHERE [ID] > @recno AND [Date] >= @start AND [Date] <= @stop ORDER BY [ID]", connection))
            {
                cmd.Parameters.Add("@recno", SqlDbType.Int).Value = next.RecNo;
                cmd.Parameters.Add("@start", SqlDbType.DateTime).Value = startDt;
                cmd.Parameters.Add("@stop", SqlDbType.DateTime).Value = stopDt;
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        recs.Add(new HIPAALogRec
                        {
                            ID = (int)rdr["ID"], Date = (DateTime)rdr["Date"], UserID = rdr["UserID"] as string, Computer = rdr["Computer"] as string,
                            PatientNo = rdr["PatientNo"] as string, FirstName = rdr["FirstName"] as string, MiddleName = rdr["MiddleName"] as string, LastName = rdr["LastName"] as string,
                            Activity = rdr["Activity"] as string, Version = rdr["Version"] as string, Notes = rdr["Notes"] as string, Association = rdr["Association"] as string
                        });
                    }
                }
            }
            // The cursor moves to the highest ID of this page; an empty page leaves it where it
            // was.
            if (recs.Count > 0)
                next.RecNo = recs[recs.Count - 1].ID;
            // A full page may not be the last one, so the cursor is returned; with exactly 1,000
            // matching rows, the third call returns an empty page and null.
            objNextRec = recs.Count < RecordsPerCall ? null : next;
            return (recs);
        }


        /// <summary>
        /// The space the log table takes in the database, in bytes.
        /// </summary>
        public long HIPAALogSize()
        {
            SqlConnection connection = OpenConnection(_connectionString);
            try
            {
                // Reserved pages times 8,192, the SQL Server page size, gives bytes; ISNULL gives
                // 0 when there are no partition rows for the table.
                using (SqlCommand cmd = CreateSqlCommand("SELECT ISNULL(SUM(reserved_page_count), 0) * 8192 FROM sys.dm_db_partition_stats WHERE object_id = OBJECT_ID('dbo.ActivityLog')", connection))
                    return (Convert.ToInt64(cmd.ExecuteScalar()));
            }
            finally
            {
                CloseConnection(connection);
            }
        }

        /// <summary>
        /// Null, because this log has no archive folder.
        /// </summary>
        public string HIPAALogGetArchivedPath(object callContext)
        {
            return (null);
        }

        /// <summary>
        /// There is no archive folder to store.
        /// </summary>
        public bool HIPAALogSaveArchivedPath(string path, object callContext)
        {
            return (false);
        }

        public string[] HIPAALogGetArchivedFiles(object callContext)
        {
            // An empty array rather than null, so callers can enumerate it directly.
            return (new string[0]);
        }
        /// <summary>
        /// Returns 0 archived records whatever the cutoff date: records are deleted, not archived.
        /// </summary>
        public int HIPAALogArchiveRecords(DateTime priorToDate, object callContext)
        {

            return (0);
        }

        /// <summary>
        /// Deletes the records dated before priorToDate and returns how many.
        /// </summary>
        public int HIPAALogDeleteRecords(DateTime priorToDate, object callContext)
        {
            int count;
            SqlConnection connection = OpenConnection(_connectionString);
            try
            {
                // The comparison is strict, so records dated exactly priorToDate are kept.
                using (SqlCommand cmd = CreateSqlCommand("DELETE FROM [dbo].[ActivityLog] WHERE [Date] < @date", connection))
                {
                    cmd.Parameters.Add("@date", SqlDbType.DateTime).Value = priorToDate;
                    count = cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                CloseConnection(connection);
            }
            // Runs after the delete and after its connection is closed, so the note reads the
            // dates that are left, and the new system record, dated now, is not itself deleted.
            AddDeletedDataRecord(priorToDate);
            return (count);
        }

        /// <summary>
        /// The server backs the database up to backupPath\ActivityLogDb.bak (a folder of the
        /// database server); true when done.
        /// </summary>
        public object HIPAALogBackupActivityLog(string backupPath, object callContext)
        {
            SqlConnection connection = OpenConnection(_connectionString);
            try
            {
                // The database name cannot be a parameter in BACKUP, so it is joined in quoted;
                // WITH INIT overwrites any backup sets already in the file.
                using (SqlCommand cmd = CreateSqlCommand("BACKUP DATABASE " + QuotedDatabaseName + " TO DISK = @file WITH INIT", connection))
                {
                    // The database server resolves this path, so backupPath must name a folder
                    // that the server can write to.
                    cmd.Parameters.Add("@file", SqlDbType.NVarChar).Value = System.IO.Path.Combine(backupPath, Settings.DatabaseName + ".bak");
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                CloseConnection(connection);
            }
            return (true);
        }

        /// <summary>
        /// The server restores the database from backupPath\ActivityLogDb.bak, closing the other
        /// connections to it; true when done.
        /// </summary>
        public object HIPAALogRestoreActivityLog(string backupPath, object callContext)
        {
            // Clears this process's pooled connections, which would otherwise keep sessions open
            // in the database being restored.
            SqlConnection.ClearAllPools();
            // A plain connection rather than OpenConnection, so no check or creation of the log
            // database runs before the restore.
            using (SqlConnection connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                // USE master moves this session out of the log database; SINGLE_USER WITH ROLLBACK
                // IMMEDIATE rolls back and drops other sessions, REPLACE overwrites the existing
                // database, and MULTI_USER opens it to other sessions again.
                using (SqlCommand cmd = CreateSqlCommand("USE [master]; ALTER DATABASE " + QuotedDatabaseName + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE; RESTORE DATABASE " + QuotedDatabaseName + " FROM DISK = @file WITH REPLACE; ALTER DATABASE " + QuotedDatabaseName + " SET MULTI_USER", connection))
                {
                    cmd.Parameters.Add("@file", SqlDbType.NVarChar).Value = System.IO.Path.Combine(backupPath, Settings.DatabaseName + ".bak");
                    cmd.ExecuteNonQuery();
                }
            }
            return (true);
        }


        public HIPAALogCapabilities HIPAALogGetCapabilties(object callContext)
        {

            // These are the three operations this class carries out; the archive methods only
            // return empty values.
            return (HIPAALogCapabilities.Delete | HIPAALogCapabilities.Backup | HIPAALogCapabilities.Restore);
        }
        /// <summary>
        /// Not needed by the SQL version
        /// </summary>
        public void Dispose()
        {

        }
        #region Connection methods
        /// <summary>
        /// A connection to the log database, made with its tables when it is missing.
        /// </summary>
        private SqlConnection OpenConnection(String connectionString)
        {
            // The connection first opens on the database named in the connection string, or the
            // login's default, where sys.databases can be queried before the log database exists.
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            bool created = false;
            // The static lock keeps two callers from both finding the database missing and both
            // running CREATE DATABASE; the upgrade check runs under it too.
            lock (_databaseAccessLock)
            {
                if (!DatabaseExists(connection))
                {
                    CreateDatabase(connection);
                    created = true;
                }
                connection.ChangeDatabase(Settings.DatabaseName);
                // Runs on every open, so a database just made at version 1 goes through the same
                // upgrade to version 2 as an existing older one.
                DatabaseUpdaterCheck(connection);
            }
            // Logged outside the lock; the nested HIPAALogAddRec opens its own connection, finds
            // the database present and so does not log again.
            if (created)
                AddDbCreatedRecord();
            return (connection);
        }

        private void CloseConnection(SqlConnection connection)
        {
            // Dispose closes the connection and returns it to the pool.
            connection.Dispose();
        }
        #endregion

        private static string QuotedDatabaseName
        {
            // Wraps the name in brackets with any ] doubled, so Log]Db becomes [Log]]Db], since
            // database names cannot be parameters in CREATE, BACKUP or RESTORE.
            get { return ("[" + Settings.DatabaseName.Replace("]", "]]") + "]"); }
        }

        private void CreateDatabase(SqlConnection connection)
        {
            using (SqlCommand cmd = CreateSqlCommand("CREATE DATABASE " + QuotedDatabaseName, connection))
                cmd.ExecuteNonQuery();
            // The version 1 commands must run inside the new database, not in the one the
            // connection opened on.
            connection.ChangeDatabase(Settings.DatabaseName);
            foreach (string sql in _createCommands)
            {
                using (SqlCommand cmd = CreateSqlCommand(sql, connection))
                    cmd.ExecuteNonQuery();
            }
        }

        private bool DatabaseExists(SqlConnection connection)
        {
            // Looks the name up as a parameter, on whatever database the connection is using at
            // that moment.
            using (SqlCommand cmd = CreateSqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", connection))
            {
                cmd.Parameters.Add("@name", SqlDbType.NVarChar).Value = Settings.DatabaseName;
                return (Convert.ToInt32(cmd.ExecuteScalar()) > 0);
            }
        }

        private string CheckFieldlengthWithTruncate
            (string content, int length, String fieldNameToLog)
        {
            // Length 0 marks the unlimited column, so its text is never cut; null passes through
            // unchanged.
            if (content == null || length == 0 || content.Length <= length)
                return (content);
            return (content.Substring(0, length));
        }

        /// <summary>
        /// Version 2 adds the association of a record.
        /// </summary>
        private void DatabaseUpdaterCheck(SqlConnection connection)
        {
            // Version 2 or higher needs nothing; a lower version gets the Association column, and
            // the stored version is raised.
            if (GetVersionNo(connection) >= 2)
                return;
            using (SqlCommand cmd = CreateSqlCommand("ALTER TABLE [dbo].[ActivityLog] ADD [Association] [nvarchar] (100) NULL", connection))
                cmd.ExecuteNonQuery();
            // There is no WHERE clause, so every row of Version is set; CreateDatabase inserts
            // just one.
            using (SqlCommand cmd = CreateSqlCommand("UPDATE [dbo].[Version] SET [Version] = @newno, [Description_] = @desc", connection))
            {
                cmd.Parameters.Add("@newno", SqlDbType.Int).Value = 2;
                // The description becomes the time of the upgrade as text.
                cmd.Parameters.Add("@desc", SqlDbType.NVarChar).Value = DateTime.Now.ToString();
                cmd.ExecuteNonQuery();
            }
        }

        internal int GetVersionNo(SqlConnection connection)
        {
            // ExecuteScalar reads the first column of the first row; an empty Version table gives
            // null, which Convert.ToInt32 turns into 0.
            using (SqlCommand cmd = CreateSqlCommand("SELECT [Version] FROM [dbo].[Version]", connection))
                return (Convert.ToInt32(cmd.ExecuteScalar()));
        }

        /// <summary>
        /// Both dates come back as DateTime.MinValue when there are no records.
        /// </summary>
        private void GetFirstAndLastDate(SqlConnection connection, out DateTime firstDate, out DateTime lastDate)
        {

            firstDate = default(DateTime);
            lastDate = default(DateTime);
            using (SqlCommand cmd = CreateSqlCommand("SELECT MIN([Date]), MAX([Date]) FROM [dbo].[ActivityLog]", connection))
            using (SqlDataReader rdr = cmd.ExecuteReader())
            {
                // MIN and MAX over an empty table give one row of NULLs, so the null check keeps
                // both dates at their default.
                if (rdr.Read() && !rdr.IsDBNull(0))
                {
                    firstDate = rdr.GetDateTime(0);
                    lastDate = rdr.GetDateTime(1);
                }
            }
        }

        private void AddDbCreatedRecord()
        {
            // Dated now and marked as a System record, with the database name in Notes.
            HIPAALogAddRec(new HIPAALogRec { Date = DateTime.Now, UserID = "System", Computer = Environment.MachineName, Activity = "Activity log created", Notes = Settings.DatabaseName }, null);
        }

        /// <summary>
        /// The record of a deletion also tells what the log holds after it.
        /// </summary>
        private void AddDeletedDataRecord(DateTime priorToDate)
        {
            DateTime firstDate, lastDate;
            // A separate connection, opened after the delete's connection is closed.
            SqlConnection connection = OpenConnection(_connectionString);
            try
            {
                GetFirstAndLastDate(connection, out firstDate, out lastDate);
            }
            finally
            {
                CloseConnection(connection);
            }
            // Format s writes sortable date-times; when no records are left, both kept dates print
            // as DateTime.MinValue.
            HIPAALogAddRec(new HIPAALogRec { Date = DateTime.Now, UserID = "System", Computer = Environment.MachineName, Activity = "Activity log records deleted",
                Notes = string.Format("Records before {0:s} deleted; {1:s} to {2:s} kept", priorToDate, firstDate, lastDate) }, null);
            return;
        }
    }   //class
}
