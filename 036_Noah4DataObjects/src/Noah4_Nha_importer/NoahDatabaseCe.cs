/*
 * Keeps a local SQL Server Compact database of users, patients, sessions, actions and action
 * references, and reads and writes those records for the importer. After construction, Initialize
 * opens the file, creating it when absent and retrying failed opens, and runs the embedded schema
 * script if the file has no tables. Every other method then uses the one shared connection until
 * Uninitialize closes it. Most reads and writes go through Command, which turns name/value pairs
 * into parameters, and new IDs come back through @@IDENTITY on that connection. Only actions are
 * written through a data adapter, whose row-updated handler copies the new identity into the row.
 * An action's two blobs may be compressed on write and are decompressed on read when the row's
 * flag says so.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlServerCe;

using Microsoft.Win32;

using CommonUtil;
using NoahDataInterfaces;
using NoahSystemCS_SharedLib;

namespace Noah4_Nha_importer
{
    public class NoahDatabaseCe : NoahDatabaseIF
    {
        #region Constants
        /// <summary>
        /// The ID constants all name the identity column "ID" of their tables. Those used here are
        /// spliced between brackets into SQL text, so each must be a bare column name.
        /// PatientColumns uses the Alpha ones as both column names and Noah4Patient field names.
        /// </summary>
        public const string cszActionIDColName = "ID";
        public const string cszAlpha1ColName = "Insurance1";
        public const string cszAlpha3ColName = "Insurance2";
        public const string cszAlpha5ColName = "Referral";
        public const string cszAlpha6ColName = "Physician";
        public const string cszAlpha8ColName = "MobilePhone";
        public const string cszClientIDColName = "ID";
        public const string cszDataColName = "Data_";
        public const string cszDescriptionColName = "Description_";
        public const string cszGroupColName = "Group_";
        public const string cszHiddenColName = "Hidden_";
        public const string cszLevelColName = "Level_";
        public const string cszPasswordColName = "Password_";
        public const string cszProductIDColName = "ID";
        public const string cszProductIdentifierColName = "ProductID";
        public const string cszReferenceColName = "Reference_";
        public const string cszSessionIDColName = "ID";
        public const string cszTypeColName = "Type_";
        public const string cszUserIDColName = "ID";
        #endregion

        #region State flags
        /// <summary>
        /// Initialize sets this once the database is open and has its tables; Uninitialize and
        /// DeleteAndCompact clear it. While it is set, Initialize returns at once.
        /// </summary>
        private bool m_bServerUpAndRunning;

        #endregion

        /// <summary>
        /// ToSqlDateTime sends any date outside MinSqlDate..MaxSqlDate as NULL. DateTime.MinValue
        /// (year 1) falls below the range. It is the value GetDataAsDateTime gives for a NULL, so a
        /// NULL date read and written back stays NULL.
        /// </summary>
        static DateTime MinSqlDate = new DateTime(1753, 1, 1);
        static DateTime MaxSqlDate = new DateTime(9999, 12, 12);

        /// <summary>
        /// Blob size in bytes above which PutPublicActionData and PutPrivateActionData compress; -1
        /// turns compression off. It is static, so every instance shares it.
        /// </summary>
        static int m_CompressBlobAt = -1;

        /// <summary>
        /// m_CommandTimeout is put on each command built by Command and BuildCommands. The
        /// constructor sets both fields to 30.
        /// </summary>
        private int m_CommandTimeout, m_CommandTimeoutStd;

        /// <summary>
        /// The one connection all queries share. OpenConnection creates it; CloseConnection
        /// disposes it and sets it to null, so callers must run Initialize first.
        /// </summary>
        private SqlCeConnection m_Connection;

        /// <summary>
        /// OpenConnection tries once and then retries up to m_ConnectRetryCount times, sleeping
        /// m_ConnectRetryInterval milliseconds between tries. With 3 and 1000 that is at most four
        /// opens and three seconds of waiting.
        /// </summary>
        private int m_ConnectRetryCount;
        private int m_ConnectRetryInterval;

        private string m_szDatabasePath; //just the path to the database, without the file name
        private string m_szNOAH_User; //user to login to database
        private string m_szPassword; //password to login to database
        private string m_szServerName; //computername the server is on
        private string m_szStationID;
        private string m_szWorkstationID;

        /// <summary>
        /// Passed into the connection string as "Max Buffer Size" and "Max Database Size".
        /// </summary>
        private int MaxBufferSize;
        private int MaxDatabaseSize;

        #region Public Definitions

        /// <summary>
        /// Closes and drops the connection and clears the flag, so a later Initialize opens a new
        /// connection.
        /// </summary>
        public void Uninitialize()
        {
            CloseConnection();
            m_bServerUpAndRunning = false;
        }

        /// <summary>
        /// The connection must be open before DatabaseUpdaterCheck queries the schema. The flag is
        /// set only after both steps succeed, so after a failure the next call starts again from
        /// the beginning.
        /// </summary>
        public void Initialize()
        {
            if (m_bServerUpAndRunning)
                return;
            OpenConnection();
            if (!DatabaseUpdaterCheck())
                throw new InvalidOperationException("The database " + m_Connection.DataSource + " could not be made ready");
            m_bServerUpAndRunning = true;
        }

        #endregion

        /// <summary>
        /// A new (empty) database gets the tables of NoahDatabaseCe.sql; a database that has them
        /// is left as it is.
        /// </summary>
        private bool DatabaseUpdaterCheck()
        {
            // Any table at all counts as an existing schema; only a database with no tables gets
            // the script.
            using (SqlCeCommand cmd = new SqlCeCommand("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES", m_Connection))
            using (SqlCeDataReader rdr = cmd.ExecuteReader())
            {
                if (rdr.Read())
                    return true;
            }
            string script;
            // The schema script is a resource embedded in this assembly under that name.
            using (System.IO.Stream s = typeof(NoahDatabaseCe).Assembly.GetManifestResourceStream("Noah4_Nha_importer.NoahDatabaseCe.sql"))
            using (System.IO.StreamReader sr = new System.IO.StreamReader(s))
                script = sr.ReadToEnd();
            // The script is cut at lines holding only "GO" (matched case-sensitively), and each
            // batch runs as its own command. For example, "CREATE TABLE A (..)", a GO line, then
            // "CREATE TABLE B (..)" gives two statements.
            foreach (string statement in System.Text.RegularExpressions.Regex.Split(script, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline))
            {
                // Whole-line "--" comments are removed and the rest is trimmed, so a batch of only
                // comments or blank lines is skipped rather than executed.
                string sql = System.Text.RegularExpressions.Regex.Replace(statement, @"^\s*--.*$", "", System.Text.RegularExpressions.RegexOptions.Multiline).Trim();
                if (sql.Length > 0)
                    Execute(sql);
            }
            return true;
        }

        /// <summary>
        /// Sets the defaults that GetConnectionString and OpenConnection use. The database folder
        /// comes from the server settings. The password stays empty, so no password goes into the
        /// connection string. Construction opens nothing.
        /// </summary>
        public NoahDatabaseCe()
        {
            m_CommandTimeoutStd = 30;
            m_CommandTimeout = m_CommandTimeoutStd;
            m_ConnectRetryCount = 3;
            m_ConnectRetryInterval = 1000;
            MaxBufferSize = 1024;
            MaxDatabaseSize = 4091;
            m_szDatabasePath = CoreUtil.ServerSettings.Instance.GetNoahDatabaseFolder();
            m_szServerName = Environment.MachineName;
            m_szWorkstationID = Environment.MachineName;
            m_szStationID = Environment.MachineName;
            m_szNOAH_User = "";
            m_szPassword = "";
        }

        /// <summary>
        /// With bDoBuildCommands set, BuildCommands first gives the adapter its insert and update
        /// commands. OnRowUpdated is attached only for this Update. The finally block removes it
        /// even when Update throws, so the handler never stays on the adapter.
        /// </summary>
        private void UpdateDataSet(SqlCeDataAdapter da, DataSet ds, string TableName, bool bDoBuildCommands)
        {
            if (bDoBuildCommands)
                BuildCommands(da);
            da.RowUpdated += OnRowUpdated;
            try
            {
                da.Update(ds, TableName);
            }
            finally
            {
                da.RowUpdated -= OnRowUpdated;
            }
        }

        /// <summary>
        /// Gets called when a row has been written: an inserted action gets the ID the database
        /// gave it.
        /// </summary>
        protected static void OnRowUpdated(object sender, SqlCeRowUpdatedEventArgs args)
        {
            // Only a successful insert gets an ID; updates and rows whose status is not Continue
            // are left alone.
            if (args.StatementType != StatementType.Insert || args.Status != UpdateStatus.Continue)
                return;
            // @@IDENTITY is asked on the command's own connection right after its insert, so it is
            // the identity that insert produced. It goes into the row's ID column, from which
            // PutAction(ref Noah4Action) reads it back.
            using (SqlCeCommand cmd = new SqlCeCommand("SELECT @@IDENTITY", args.Command.Connection))
                args.Row[cszActionIDColName] = Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Builds the connection string into provider and always returns true. With folder F and
        /// the default setting it gives "Data Source=F\NOAHDatabaseCoreSqlCompact.sdf;Max Buffer
        /// Size=1024;Max Database Size=4091".
        /// </summary>
        private bool GetConnectionString(ref string provider)
        {
            string file = Properties.Settings.Default.NOAHDatabaseCoreSqlCompactConnectionString;
            provider = "Data Source=" + System.IO.Path.Combine(m_szDatabasePath, file)
                + ";Max Buffer Size=" + MaxBufferSize + ";Max Database Size=" + MaxDatabaseSize;
            if (!string.IsNullOrEmpty(m_szPassword))
                provider += ";Password=" + m_szPassword;
            return true;
        }

        /// <summary>
        /// The insert and update commands of the Actions adapter, one parameter a column.
        /// </summary>
        private void BuildCommands(SqlCeDataAdapter da)
        {
            // For the two columns SessionID and CreateDate this builds "INSERT INTO [Actions]
            // ([SessionID], [CreateDate]) VALUES (@SessionID, @CreateDate)". It also builds
            // "UPDATE [Actions] SET [SessionID] = @SessionID, [CreateDate] = @CreateDate WHERE
            // [ID] = @ID". ID is not among the columns, so the database assigns it on insert.
            string cols = "", vals = "", sets = "";
            SqlCeCommand insert = new SqlCeCommand { Connection = m_Connection, CommandTimeout = m_CommandTimeout };
            SqlCeCommand update = new SqlCeCommand { Connection = m_Connection, CommandTimeout = m_CommandTimeout };
            foreach (string c in ActionColumns)
            {
                cols += (cols.Length > 0 ? ", " : "") + "[" + c + "]";
                vals += (vals.Length > 0 ? ", " : "") + "@" + c;
                sets += (sets.Length > 0 ? ", " : "") + "[" + c + "] = @" + c;
                // SourceColumn ties each parameter to the DataRow column of the same name, so
                // every name in ActionColumns must be a column of the filled Actions table.
                insert.Parameters.Add(new SqlCeParameter { ParameterName = "@" + c, SourceColumn = c });
                update.Parameters.Add(new SqlCeParameter { ParameterName = "@" + c, SourceColumn = c });
            }
            // The row is found by the ID it was loaded with (the Original version), not by its
            // current value.
            update.Parameters.Add(new SqlCeParameter { ParameterName = "@ID", SourceColumn = cszActionIDColName, SourceVersion = DataRowVersion.Original });
            insert.CommandText = "INSERT INTO [Actions] (" + cols + ") VALUES (" + vals + ")";
            update.CommandText = "UPDATE [Actions] SET " + sets + " WHERE [" + cszActionIDColName + "] = @ID";
            da.InsertCommand = insert;
            da.UpdateCommand = update;
        }

        private void TestDatabaseUpAndRunning(SqlCeConnection conn)
        {
            // A closed or missing connection fails at once. An open one still runs a trivial
            // query, so a connection that cannot answer throws here rather than later.
            if (conn == null || conn.State != ConnectionState.Open)
                throw new InvalidOperationException("The database is not open");
            using (SqlCeCommand cmd = new SqlCeCommand("SELECT 1", conn))
                cmd.ExecuteScalar();
        }

        /// <summary>
        /// Opens the database, making the file when there is none; an open that fails is tried
        /// again m_ConnectRetryCount times.
        /// </summary>
        private void OpenConnection()
        {
            string provider = null;
            GetConnectionString(ref provider);
            m_Connection = new SqlCeConnection(provider);
            // DataSource is the file path from the connection string. A missing file is created
            // empty with the same settings, and DatabaseUpdaterCheck later gives it its tables.
            if (!System.IO.File.Exists(m_Connection.DataSource))
            {
                using (SqlCeEngine engine = new SqlCeEngine(provider))
                    engine.CreateDatabase();
            }
            for (int i = 0; ; i++)
            {
                try
                {
                    m_Connection.Open();
                    break;
                }
                catch (SqlCeException)
                {
                    // i counts failed tries, so the exception passes on after try number
                    // m_ConnectRetryCount + 1. Only SqlCeException is retried; any other exception
                    // leaves the loop at once.
                    if (i >= m_ConnectRetryCount)
                        throw;
                    System.Threading.Thread.Sleep(m_ConnectRetryInterval);
                }
            }
            TestDatabaseUpAndRunning(m_Connection);
        }

        private void CloseConnection()
        {
            // Does nothing when there is no connection, so it may run more than once.
            if (m_Connection != null)
            {
                m_Connection.Close();
                m_Connection.Dispose();
                m_Connection = null;
            }
        }

        /// <summary>
        /// SQL Server Compact has one database and no owners: the name stays as it is.
        /// </summary>
        private string PutInDatabaseAndOwner(string instr)
        {
            return instr;
        }

        /// <summary>
        /// Empties every table except "Version", compacts the file and reopens it, and needs an
        /// open connection to start. Because "Version" keeps its table, DatabaseUpdaterCheck finds
        /// tables on reopening and does not run the script again.
        /// </summary>
        public void DeleteAndCompact()
        {
            List<string> tables = new List<string>();
            using (SqlCeCommand cmd = new SqlCeCommand("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES", m_Connection))
            using (SqlCeDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                    tables.Add(rdr.GetString(0));
            }
            foreach (string table in tables)
            {
                if (table != "Version")
                    Execute("DELETE FROM [" + table + "]");
            }
            // The connection string is kept before CloseConnection drops the connection, because
            // the engine needs it and the file must be closed while it is compacted. Compact(null)
            // is given no new connection string, so the file is compacted in place.
            string provider = m_Connection.ConnectionString;
            CloseConnection();
            using (SqlCeEngine engine = new SqlCeEngine(provider))
                engine.Compact(null);
            // Clearing the flag stops Initialize from returning early, so it opens the compacted
            // file again.
            m_bServerUpAndRunning = false;
            Initialize();
        }

        /// <summary>
        /// Adds a user known only by initials (imported: inactive, no password); returns its ID.
        /// </summary>
        public int PutUser(string Initials)
        {
            // The initials also fill Name and UserName. The password is empty, Rights is 2,
            // UserActive is 0 and a new GUID is made.
            Execute("INSERT INTO [Users] ([Initials], [Name], [UserName], [Password], [Rights], [CreateDate], [UserActive], [UserGUID]) "
                + "VALUES (@Initials, @Initials, @Initials, '', 2, @CreateDate, 0, @UserGUID)",
                "@Initials", Initials, "@CreateDate", DateTime.Now, "@UserGUID", Guid.NewGuid());
            // @@IDENTITY read right after the insert on the shared connection gives the new user's
            // ID.
            return LastIdentity();
        }

        public bool HasUser(string Initials)
        {
            // Relies on real IDs being above 0, since GetUserFromUserInitials gives 0 for no
            // match.
            return GetUserFromUserInitials(Initials) > 0;
        }

        /// <summary>
        /// 0 when no user has the initials.
        /// </summary>
        public int GetUserFromUserInitials(string Initials)
        {
            // Scalar gives the first row's ID, or null when there is no row, and null becomes 0.
            // If several users share the initials, the first row returned decides.
            return GetDataAsInt(Scalar("SELECT [" + cszUserIDColName + "] FROM [Users] WHERE [Initials] = @Initials", "@Initials", Initials), 0);
        }

        public Noah4User GetUser(int userid)
        {
            DataTable t = Fill("SELECT * FROM [Users] WHERE [" + cszUserIDColName + "] = @ID", "@ID", userid);
            // Returns null for an unknown ID. A NULL Password becomes "", while other NULL strings
            // stay null. NULL dates become DateTime.MinValue and NULL flags become false.
            if (t.Rows.Count == 0)
                return null;
            DataRow dr = t.Rows[0];
            return new Noah4User
            {
                ID = GetDataAsInt(dr[cszUserIDColName]),
                Initials = GetDataAsString(dr["Initials"]),
                Password = GetDataAsString(dr["Password"], ""),
                CreateDate = GetDataAsDateTime(dr["CreateDate"]),
                Name = GetDataAsString(dr["Name"]),
                Rights = GetDataAsInt(dr["Rights"]),
                UserName = GetDataAsString(dr["UserName"]),
                LastChangedPswd = GetDataAsDateTime(dr["LastChangedPswd"]),
                UserActive = GetDataAsBoolean(dr["UserActive"]),
                BusinessSystemUserID = GetDataAsString(dr["BackEndSystemUserId"]),
                UserGUID = GetDataAsGuid(dr["UserGUID"])
            };
        }

        public List<Noah4Patient> GetPatients()
        {
            List<Noah4Patient> patients = new List<Noah4Patient>();
            // Patients come back in ID order, and CreatePatientFromDataRow turns each row into an
            // object.
            foreach (DataRow dr in Fill("SELECT * FROM [Patients] ORDER BY [" + cszClientIDColName + "]").Rows)
                patients.Add(CreatePatientFromDataRow(dr));
            return patients;
        }

        public Noah4Patient GetPatient(int PatientID)
        {
            DataTable t = Fill("SELECT * FROM [Patients] WHERE [" + cszClientIDColName + "] = @ID", "@ID", PatientID);
            return t.Rows.Count == 0 ? null : CreatePatientFromDataRow(t.Rows[0]);
        }

        public List<int> GetActionReferences(int actionid)
        {
            List<int> refs = new List<int>();
            // Each ActionReferences row with this ActionID adds its Reference; the list is empty
            // when there is none.
            foreach (DataRow dr in Fill("SELECT [Reference] FROM [ActionReferences] WHERE [ActionID] = @ID", "@ID", actionid).Rows)
                refs.Add(GetDataAsInt(dr[0]));
            return refs;
        }

        public List<Noah4Action> GetActionsForSession(int sessionid)
        {
            List<Noah4Action> actions = new List<Noah4Action>();
            foreach (DataRow dr in Fill("SELECT * FROM [Actions] WHERE [SessionID] = @ID ORDER BY [" + cszActionIDColName + "]", "@ID", sessionid).Rows)
                actions.Add(CreateActionFromDataRow(dr));
            return actions;
        }

        public List<Noah4Session> GetSessionsForPatient(int patientid)
        {
            List<Noah4Session> sessions = new List<Noah4Session>();
            // Only ID, PatientID and CreateDate are read into each session.
            foreach (DataRow dr in Fill("SELECT * FROM [Session] WHERE [PatientID] = @ID ORDER BY [" + cszSessionIDColName + "]", "@ID", patientid).Rows)
                sessions.Add(new Noah4Session { ID = GetDataAsInt(dr[cszSessionIDColName]), PatientID = GetDataAsInt(dr["PatientID"]), CreateDate = GetDataAsDateTime(dr["CreateDate"]) });
            return sessions;
        }

        /// <summary>
        /// ID is set by name. Every other field comes from PatientColumns by reflection: the public
        /// Noah4Patient field named like each column is set from that column, and the field's type
        /// chooses the converter.
        /// </summary>
        private Noah4Patient CreatePatientFromDataRow(DataRow dr)
        {
            Noah4Patient p = new Noah4Patient();
            p.ID = GetDataAsInt(dr[cszClientIDColName]);
            foreach (string c in PatientColumns)
            {
                System.Reflection.FieldInfo f = typeof(Noah4Patient).GetField(c);
                object o = dr[c];
                if (f.FieldType == typeof(string))
                    f.SetValue(p, GetDataAsString(o));
                else if (f.FieldType == typeof(DateTime))
                    f.SetValue(p, GetDataAsDateTime(o));
                else if (f.FieldType == typeof(Guid))
                    f.SetValue(p, GetDataAsGuid(o));
                else if (f.FieldType == typeof(short))
                    f.SetValue(p, GetDataAsShort(o));
                else
                    f.SetValue(p, GetDataAsInt(o));
            }
            return p;
        }

        /// <summary>
        /// Updates the patient with the patient's ID, else adds it (with that ID when it is not 0).
        /// </summary>
        public void PutPatient(Noah4Patient p)
        {
            // ID 0 means a new patient, so the existence query is skipped for it.
            bool exists = p.ID != 0 && GetDataAsInt(Scalar("SELECT COUNT(*) FROM [Patients] WHERE [" + cszClientIDColName + "] = @ID", "@ID", p.ID)) > 0;
            // args holds name/value pairs for Command, starting with @ID. The UPDATE and the
            // explicit-ID INSERT use @ID; the plain INSERT passes it without referring to it.
            List<object> args = new List<object> { "@ID", p.ID };
            string cols = "", vals = "", sets = "";
            foreach (string c in PatientColumns)
            {
                object v = typeof(Noah4Patient).GetField(c).GetValue(p);
                args.Add("@" + c);
                // Null strings, null values and dates outside the SQL range are all sent as
                // DBNull.
                args.Add(v is string ? GetSQLData((string)v) : v is DateTime ? GetSQLData((DateTime)v) : v ?? DBNull.Value);
                // cols and vals put ", " before each item so they can follow the ID column
                // directly; sets has no leading separator.
                cols += ", [" + c + "]";
                vals += ", @" + c;
                sets += (sets.Length > 0 ? ", " : "") + "[" + c + "] = @" + c;
            }
            if (exists)
            {
                Execute("UPDATE [Patients] SET " + sets + " WHERE [" + cszClientIDColName + "] = @ID", args.ToArray());
            }
            else if (p.ID != 0)
            {
                Execute("INSERT INTO [Patients] ([" + cszClientIDColName + "]" + cols + ") VALUES (@ID" + vals + ")", args.ToArray());
            }
            else
            {
                // Substring(2) drops the leading ", ", so ", [PatientGUID], [PatientNo]" becomes
                // "[PatientGUID], [PatientNo]". The database picks the ID, which is then read back
                // into p.
                Execute("INSERT INTO [Patients] (" + cols.Substring(2) + ") VALUES (" + vals.Substring(2) + ")", args.ToArray());
                p.ID = LastIdentity();
            }
        }

        /// <summary>
        /// Deletes the patient with its sessions, actions and their references.
        /// </summary>
        public void DeletePatient(int PatientID)
        {
            // This subquery finds the patient's actions through its sessions, so it only works
            // while those Session and Actions rows still exist. That is why references are deleted
            // first, then actions, then sessions.
            const string actions = "SELECT [ID] FROM [Actions] WHERE [SessionID] IN (SELECT [ID] FROM [Session] WHERE [PatientID] = @ID)";
            // A reference is removed when either end is one of this patient's actions, which
            // includes references from other actions to these.
            Execute("DELETE FROM [ActionReferences] WHERE [ActionID] IN (" + actions + ") OR [Reference] IN (" + actions + ")", "@ID", PatientID);
            Execute("DELETE FROM [Actions] WHERE [SessionID] IN (SELECT [ID] FROM [Session] WHERE [PatientID] = @ID)", "@ID", PatientID);
            Execute("DELETE FROM [Session] WHERE [PatientID] = @ID", "@ID", PatientID);
            // The patient's own rows in these tables are deleted before the Patients row itself.
            foreach (string table in new[] { "PatientSetup", "PatientComments", "PatientData", "PatientIdentification" })
                Execute("DELETE FROM [" + table + "] WHERE [PatientID] = @ID", "@ID", PatientID);
            Execute("DELETE FROM [Patients] WHERE [" + cszClientIDColName + "] = @ID", "@ID", PatientID);
        }

        /// <summary>
        /// Resolves sessionid in three steps. It keeps the given ID when a session with it exists.
        /// Otherwise it takes this patient's session with this exact create date. Failing that, it
        /// inserts a session and uses the new ID.
        /// </summary>
        public void GetOrPutSession(ref int sessionid, int patientid, DateTime createdate)
        {
            if (sessionid > 0 && GetDataAsInt(Scalar("SELECT COUNT(*) FROM [Session] WHERE [ID] = @ID", "@ID", sessionid)) > 0)
                return;
            // A create date outside the SQL range is sent as NULL, which "=" never matches, so
            // such a session is always inserted anew.
            sessionid = GetDataAsInt(Scalar("SELECT [ID] FROM [Session] WHERE [PatientID] = @PatientID AND [CreateDate] = @CreateDate",
                "@PatientID", patientid, "@CreateDate", ToSqlDateTime(createdate)), 0);
            if (sessionid > 0)
                return;
            Execute("INSERT INTO [Session] ([PatientID], [CreateDate]) VALUES (@PatientID, @CreateDate)",
                "@PatientID", patientid, "@CreateDate", ToSqlDateTime(createdate));
            sessionid = LastIdentity();
        }

        public void PutActionReference(int l_UniqueID, int l_RefUniqueID)
        {
            // Stores one directed link from action l_UniqueID to action l_RefUniqueID.
            Execute("INSERT INTO [ActionReferences] ([ActionID], [Reference]) VALUES (@ActionID, @Reference)",
                "@ActionID", l_UniqueID, "@Reference", l_RefUniqueID);
        }

        public int GetActionIdForImportMerge(int sessionid, int userid, int datatypecode, DateTime createdate)
        {
            // Finds an action already imported with the same session, user, data type and create
            // date. It gives 0 when there is none and the first row's ID when several match.
            return GetDataAsInt(Scalar("SELECT [ID] FROM [Actions] WHERE [SessionID] = @SessionID AND [UserID] = @UserID AND [DataTypeCode] = @DataTypeCode AND [CreateDate] = @CreateDate",
                "@SessionID", sessionid, "@UserID", userid, "@DataTypeCode", datatypecode, "@CreateDate", ToSqlDateTime(createdate)), 0);
        }

        /// <summary>
        /// The action's row in table "Actions" (no row for an unknown ID).
        /// </summary>
        public DataSet GetActionFromID(int id)
        {
            // Fill creates the table "Actions" with its columns even when no row matches.
            // PutAction(ref Noah4Action) relies on that to make a new row.
            DataSet ds = new DataSet();
            using (SqlCeCommand cmd = new SqlCeCommand("SELECT * FROM [Actions] WHERE [" + cszActionIDColName + "] = @ID", m_Connection))
            using (SqlCeDataAdapter da = new SqlCeDataAdapter(cmd))
            {
                cmd.Parameters.AddWithValue("@ID", id);
                da.Fill(ds, "Actions");
            }
            return ds;
        }

        public void GetActionFromID(int id, out Noah4Action action)
        {
            action = null;
            DataSet ds = GetActionFromID(id);
            // action stays null for an unknown ID.
            if (ds.Tables["Actions"].Rows.Count > 0)
                action = CreateActionFromDataRow(ds.Tables["Actions"].Rows[0]);
        }

        /// <summary>
        /// Writes the rows of table "Actions": added rows get their new ID.
        /// </summary>
        public void PutAction(DataSet ds)
        {
            // Uses a new adapter each time, with commands built from ActionColumns. Rows are
            // written according to their RowState, so unchanged rows are skipped.
            using (SqlCeDataAdapter da = new SqlCeDataAdapter())
                UpdateDataSet(da, ds, "Actions", true);
        }

        /// <summary>
        /// The action's row with the patient it belongs to and the user's initials.
        /// </summary>
        public void GetActionAllFields(int lActionID, DataSet ds)
        {
            // The inner join on Session drops an action whose session row is gone. The left join
            // on Users keeps an action with an unknown user, giving null Initials. Rows go into
            // the caller's DataSet table "Actions".
            using (SqlCeCommand cmd = new SqlCeCommand("SELECT a.*, s.[PatientID], u.[Initials] FROM [Actions] a "
                + "INNER JOIN [Session] s ON s.[ID] = a.[SessionID] LEFT OUTER JOIN [Users] u ON u.[ID] = a.[UserID] WHERE a.[ID] = @ID", m_Connection))
            using (SqlCeDataAdapter da = new SqlCeDataAdapter(cmd))
            {
                cmd.Parameters.AddWithValue("@ID", lActionID);
                da.Fill(ds, "Actions");
            }
        }

        /// <summary>
        /// Adds the action (ID 0) or updates the one with its ID; the action gets its ID.
        /// </summary>
        public void PutAction(ref Noah4Action action)
        {
            // ID 0 or an unknown ID finds no row, so a new detached row is made with the table's
            // columns.
            DataSet ds = GetActionFromID(action.ID);
            DataTable t = ds.Tables["Actions"];
            DataRow row = t.Rows.Count > 0 ? t.Rows[0] : t.NewRow();
            row["SessionID"] = action.SessionID;
            // Dates outside the SQL range, such as DateTime.MinValue, are stored as NULL.
            row["CreateDate"] = ToSqlDateTime(action.CreateDate);
            row["LastModifiedDate"] = ToSqlDateTime(action.LastModifiedDate);
            row["UserID"] = action.UserID;
            row["ModuleID"] = action.ModuleID;
            row["DevTypeCode"] = (int)action.DevTypeCode;
            row["DataTypeCode"] = (int)action.DataTypeCode;
            row["DataFmtCodeStd"] = (int)action.DataFmtCodeStd;
            row["DataFmtCodePriv"] = (int)action.DataFmtCodePriv;
            row["Description"] = GetSQLData(action.Description);
            row["Removed"] = action.Removed;
            row["Hidden"] = action.Hidden;
            row["ActionGroup"] = ToSqlDateTime(action.ActionGroup);
            row["IsArchived"] = action.IsArchived;
            // Only a new row gets a GUID; an existing action keeps its own.
            if (row.RowState == DataRowState.Detached)
                row["ActionGUID"] = Guid.NewGuid();
            // The blobs go through the Put helpers, which set the compressed flags to match what
            // they store.
            byte[] data = action.PublicData;
            PutPublicActionData(ref data, ref row);
            data = action.PrivateData;
            PutPrivateActionData(ref data, ref row);
            // The row is added only after all its values are set; the adapter then inserts it.
            if (row.RowState == DataRowState.Detached)
                t.Rows.Add(row);
            // After the write, OnRowUpdated has put the new ID into an inserted row, and an
            // updated row keeps its ID. Columns not set above, such as UserGUID and
            // ActionGroupGUID, are written as the row holds them: loaded values on update, DBNull
            // on insert.
            PutAction(ds);
            action.ID = GetDataAsInt(row[cszActionIDColName]);
        }

        /// <summary>
        /// Blobs are read first and decompressed when their row flag is set. NULL columns become 0,
        /// false or DateTime.MinValue, and a NULL Description becomes "".
        /// </summary>
        private static Noah4Action CreateActionFromDataRow(DataRow dr)
        {
            byte[] publicData = null, privateData = null;
            GetPublicActionData(ref publicData, ref dr);
            GetPrivateActionData(ref privateData, dr);
            return new Noah4Action
            {
                ID = GetDataAsInt(dr[cszActionIDColName]),
                SessionID = GetDataAsInt(dr["SessionID"]),
                CreateDate = GetDataAsDateTime(dr["CreateDate"]),
                LastModifiedDate = GetDataAsDateTime(dr["LastModifiedDate"]),
                UserID = GetDataAsInt(dr["UserID"]),
                ModuleID = GetDataAsInt(dr["ModuleID"]),
                DevTypeCode = GetDataAsShort(dr["DevTypeCode"]),
                DataTypeCode = GetDataAsShort(dr["DataTypeCode"]),
                DataFmtCodeStd = GetDataAsShort(dr["DataFmtCodeStd"]),
                DataFmtCodePriv = GetDataAsShort(dr["DataFmtCodePriv"]),
                Description = GetDataAsString(dr["Description"], ""),
                Removed = GetDataAsBoolean(dr["Removed"]),
                Hidden = GetDataAsBoolean(dr["Hidden"]),
                ActionGroup = GetDataAsDateTime(dr["ActionGroup"]),
                IsArchived = GetDataAsBoolean(dr["IsArchived"]),
                PublicData = publicData,
                PrivateData = privateData
            };
        }

        /// <summary>
        /// For example, new DateTime(1700, 1, 1) gives DBNull.Value, while new DateTime(2000, 1, 1)
        /// comes back unchanged as a boxed value.
        /// </summary>
        public static object ToSqlDateTime(DateTime dt)
        {
            if (dt < MinSqlDate || dt > MaxSqlDate)
                return DBNull.Value;
            return dt;
        }

        private bool IsValidSqlDateTime(DateTime dt)
        {
            return dt >= MinSqlDate && dt <= MaxSqlDate;
        }

        /// <summary>
        /// The object overloads only adapt types: the blob is read as byte[] and handed back as
        /// object.
        /// </summary>
        public static void GetPublicActionData(ref object PublicData, DataRow row)
        {
            byte[] data = null;
            GetPublicActionData(ref data, ref row);
            PublicData = data;
        }

        public static void GetPublicActionData(ref object PublicData, ref DataRow row)
        {
            GetPublicActionData(ref PublicData, row);
        }

        /// <summary>
        /// A NULL or non-binary column gives null and skips decompression. Decompression runs only
        /// when CompressedPublicBlob reads true.
        /// </summary>
        public static void GetPublicActionData(ref byte[] PublicData, ref DataRow row)
        {
            PublicData = GetDataAsByteArray(row["PublicData"]);
            if (PublicData != null && GetDataAsBoolean(row["CompressedPublicBlob"]))
                PublicData = Compression.Decompress(PublicData);
        }

        public static void GetPrivateActionData(ref object PrivateData, DataRow row)
        {
            byte[] data = null;
            GetPrivateActionData(ref data, row);
            PrivateData = data;
        }

        /// <summary>
        /// Same rule as the public reader, using PrivateData and CompressedPrivateBlob.
        /// </summary>
        public static void GetPrivateActionData(ref byte[] PrivateData, DataRow row)
        {
            PrivateData = GetDataAsByteArray(row["PrivateData"]);
            if (PrivateData != null && GetDataAsBoolean(row["CompressedPrivateBlob"]))
                PrivateData = Compression.Decompress(PrivateData);
        }

        /// <summary>
        /// A value that is not a byte[] becomes null and is stored as NULL.
        /// </summary>
        public static void PutPublicActionData(ref object PublicData, ref DataRow row)
        {
            byte[] data = PublicData as byte[];
            PutPublicActionData(ref data, ref row);
        }

        public static void PutPrivateActionData(ref object PrivateData, ref DataRow row)
        {
            byte[] data = PrivateData as byte[];
            PutPrivateActionData(ref data, ref row);
        }

        /// <summary>
        /// A blob longer than m_CompressBlobAt (when that is set, not -1) is stored compressed.
        /// </summary>
        public static void PutPublicActionData(ref byte[] PublicData, ref DataRow row)
        {
            // With m_CompressBlobAt at 100, a 150-byte blob is compressed and a 100-byte one is
            // not; with -1 nothing is compressed. The flag column records the choice so the Get
            // helpers know when to decompress.
            bool compress = PublicData != null && m_CompressBlobAt >= 0 && PublicData.Length > m_CompressBlobAt;
            row["PublicData"] = PublicData == null ? (object)DBNull.Value : compress ? Compression.Compress(PublicData) : PublicData;
            row["CompressedPublicBlob"] = compress;
        }

        public static void PutPrivateActionData(ref byte[] PrivateData, ref DataRow row)
        {
            // Same rule as PutPublicActionData, using PrivateData and CompressedPrivateBlob.
            bool compress = PrivateData != null && m_CompressBlobAt >= 0 && PrivateData.Length > m_CompressBlobAt;
            row["PrivateData"] = PrivateData == null ? (object)DBNull.Value : compress ? Compression.Compress(PrivateData) : PrivateData;
            row["CompressedPrivateBlob"] = compress;
        }

        private static Guid GetDataAsGuid(object o)
        {
            // NULL gives Guid.Empty. A byte[] must hold 16 bytes and a string must parse as a
            // GUID, or the Guid constructor throws.
            if (o == null || o is DBNull)
                return default(Guid);
            return o is Guid ? (Guid)o : o is byte[] ? new Guid((byte[])o) : new Guid(o.ToString());
        }

        private static byte[] GetDataAsByteArray(object o)
        {
            // DBNull and any non-binary value give null.
            return o as byte[];
        }

        private static string GetDataAsString(object o)
        {
            return GetDataAsString(o, null);
        }

        private static string GetDataAsString(object o, string df)
        {
            // NULL gives df; any other value is formatted with the invariant culture.
            if (o == null || o is DBNull)
                return df;
            return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static int GetDataAsInt(object o, int defaultValue)
        {
            // NULL gives the default. Any other value goes through Convert.ToInt32, which throws
            // on a value it cannot convert or one outside the int range.
            if (o == null || o is DBNull)
                return defaultValue;
            return Convert.ToInt32(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static int GetDataAsInt(object o)
        {
            return GetDataAsInt(o, 0);
        }

        private static short GetDataAsShort(object o, short defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;
            // Convert.ToInt16 throws for values outside -32768..32767.
            return Convert.ToInt16(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static short GetDataAsShort(object o)
        {
            return GetDataAsShort(o, 0);
        }

        private static DateTime GetDataAsDateTime(object o, DateTime defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;
            // NULL gives the default, which is DateTime.MinValue in the one-argument overload.
            return Convert.ToDateTime(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static DateTime GetDataAsDateTime(object o)
        {
            return GetDataAsDateTime(o, DateTime.MinValue);
        }

        private static bool GetDataAsBoolean(object o)
        {
            // NULL reads as false.
            if (o == null || o is DBNull)
                return false;
            return Convert.ToBoolean(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static object GetSQLData(string s)
        {
            // Only null becomes DBNull; an empty string is stored as empty.
            if (s == null)
                return DBNull.Value;
            return s;
        }

        private static object GetSQLData(DateTime dt)
        {
            return ToSqlDateTime(dt);
        }

        #region Commands
        /// <summary>
        /// The Patients columns, each the Noah4Patient field of the same name.
        /// </summary>
        private static readonly string[] PatientColumns =
        {
            "PatientGUID", "PatientNo", "FirstName", "LastName", "MiddleName", "Salutation", "Title", "Address1", "Address2", "Address3",
            "Province", "Zip", "City", "Country", "HomePhone", "WorkPhone", cszAlpha8ColName, "SSNumber", "EMail", cszAlpha1ColName,
            cszAlpha3ColName, cszAlpha5ColName, cszAlpha6ColName, "Other1", "Other2", "BirthDate", "Gender", "CreateDate", "UserID",
            "ActivePatient", "BackEndSystemPatientId", "LastModifiedDate"
        };

        /// <summary>
        /// The Actions columns the adapter writes (all but the ID).
        /// </summary>
        private static readonly string[] ActionColumns =
        {
            "SessionID", "CreateDate", "LastModifiedDate", "UserID", "ModuleID", "DevTypeCode", "DataTypeCode", "DataFmtCodeStd",
            "DataFmtCodePriv", "Description", "PublicData", "PrivateData", "Removed", "Hidden", "ActionGroup", "IsArchived",
            "CompressedPublicBlob", "CompressedPrivateBlob", "ActionGUID", "UserGUID", "ActionGroupGUID"
        };

        /// <summary>
        /// A command with parameters given as name, value pairs.
        /// </summary>
        private SqlCeCommand Command(string sql, object[] args)
        {
            // Each call gets a new command on the shared connection, and the caller disposes it.
            SqlCeCommand cmd = new SqlCeCommand(PutInDatabaseAndOwner(sql), m_Connection);
            cmd.CommandTimeout = m_CommandTimeout;
            // args are read as name/value pairs, so Execute(sql, "@ID", 5) adds one parameter.
            // With an odd count, the last element has no pair and is ignored. A null value is sent
            // as DBNull.
            for (int i = 0; i + 1 < args.Length; i += 2)
                cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
            return cmd;
        }

        private int Execute(string sql, params object[] args)
        {
            // Returns the number of affected rows.
            using (SqlCeCommand cmd = Command(sql, args))
                return cmd.ExecuteNonQuery();
        }

        private object Scalar(string sql, params object[] args)
        {
            // Returns the first column of the first row, or null when there is no row.
            using (SqlCeCommand cmd = Command(sql, args))
                return cmd.ExecuteScalar();
        }

        private DataTable Fill(string sql, params object[] args)
        {
            // Each call fills a fresh DataTable, which takes its columns from the query.
            DataTable t = new DataTable();
            using (SqlCeCommand cmd = Command(sql, args))
            using (SqlCeDataAdapter da = new SqlCeDataAdapter(cmd))
                da.Fill(t);
            return t;
        }

        private int LastIdentity()
        {
            // Gives the last identity made on the shared connection, or 0 when it is NULL; callers
            // read it straight after their INSERT.
            return GetDataAsInt(Scalar("SELECT @@IDENTITY"));
        }
        #endregion
    }
}
