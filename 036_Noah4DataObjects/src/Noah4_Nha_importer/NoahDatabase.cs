using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.SqlTypes;

using System.Data.SqlClient;  //for Full SQL-Server Support

using NoahSystemCS_SharedLib;

namespace Noah4_Nha_importer
{
    public class NoahDatabase : NoahDatabaseIF
    {
        /// <summary>
        /// Several tables share the key column name "ID"; these constants tell them apart by role,
        /// not by value.
        /// </summary>
        public const string cszActionIDColName = "ID";
        /// <summary>
        /// The Alpha column constants map generic field slots to named columns such as insurance,
        /// referral and physician.
        /// </summary>
        public const string cszAlpha1ColName = "Insurance1";
        public const string cszAlpha3ColName = "Insurance2";
        public const string cszAlpha5ColName = "Referral";
        public const string cszAlpha6ColName = "Physician";
        public const string cszAlpha8ColName = "MobilePhone";
        public const string cszClientIDColName = "ID";
        /// <summary>
        /// Trailing underscores keep these column names from clashing with SQL reserved words such
        /// as Data, Group, Level and Type.
        /// </summary>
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

        //monitoring variables
        private bool m_bServerUpAndRunning = false;

        /// <summary>
        /// Static, so one compression threshold is shared by every NoahDatabase instance; -1 is its
        /// starting value.
        /// </summary>
        private static int m_CompressBlobAt = -1;
        /// <summary>
        /// Two timeouts are kept, so a longer one can be used for some commands while the standard
        /// one is restored afterwards.
        /// </summary>
        private int m_CommandTimeout;
        private int m_CommandTimeoutStd;
        private SqlConnection m_Connection;
        /// <summary>
        /// Retry count and interval both govern how connection attempts are repeated.
        /// </summary>
        private int m_ConnectRetryCount;
        private int m_ConnectRetryInterval;
        private string m_szDatabasePath;
        private string m_szNOAH_User;
        private string m_szPassword;
        private string m_szServerName;
        private string m_szStationID;
        private string m_szWorkstationID;

        /// SQL-Server Specific
        private static DateTime MinSqlDate = new DateTime(1753, 1, 1);
        /// <summary>
        /// Upper bound paired with MinSqlDate; 1753-01-01 is the earliest date the SQL Server
        /// datetime type accepts.
        /// </summary>
        private static DateTime MaxSqlDate = new DateTime(9999, 12, 12);

        public NoahDatabase()
        {
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder(Properties.Settings.Default.NOAHDatabaseCoreConnectionString);
            m_szServerName = cs.DataSource;
            m_szDatabasePath = cs.InitialCatalog;
            m_szNOAH_User = cs.UserID;
            m_szPassword = cs.Password;
            m_szWorkstationID = Environment.MachineName;
            m_szStationID = Environment.MachineName;
            m_CommandTimeoutStd = 30;
            m_CommandTimeout = m_CommandTimeoutStd;
            m_ConnectRetryCount = 3;
            m_ConnectRetryInterval = 1000;
        }

        /// <summary>
        /// Uninitialize and Initialize form a pair around the connection's lifetime.
        /// </summary>
        public void Uninitialize()
        {
            CloseConnection();
            m_bServerUpAndRunning = false;
        }

        public void Initialize()
        {
            if (m_bServerUpAndRunning)
                return;
            OpenConnection();
            if (!DatabaseUpdaterCheck())
                throw new InvalidOperationException("The database " + m_szDatabasePath + " on " + m_szServerName + " has no Noah tables");
            m_bServerUpAndRunning = true;
        }

        private bool DatabaseUpdaterCheck()
        {
            return GetDataAsInt(Scalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @Name", "@Name", "Patients")) > 0;
        }

        /// <summary>
        /// bDoBuildCommands decides whether BuildCommands generates the adapter's commands before
        /// the update.
        /// </summary>
        private void UpdateDataSet(SqlDataAdapter da, DataSet ds, string TableName, bool bDoBuildCommands)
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
        /// This is the Method for the SqlRowUpdatedEvent, 
        /// gets called when a row has been commited for writing
        /// Here we extract the primary key for setting the Action-id
        /// Attention: This will only happen for inserts!! (new actions).
        /// </summary>
        protected static void OnRowUpdated(object sender, SqlRowUpdatedEventArgs args)
        {
            if (args.StatementType != StatementType.Insert || args.Status != UpdateStatus.Continue)
                return;
            using (SqlCommand cmd = new SqlCommand("SELECT @@IDENTITY", args.Command.Connection, args.Command.Transaction))
                args.Row[cszActionIDColName] = Convert.ToInt32(cmd.ExecuteScalar());
        }


        private string GetLoginAccount(bool UseSqlAuthentication)
        {
            if (UseSqlAuthentication)
                return "User ID=" + m_szNOAH_User + ";Password=" + m_szPassword;
            return "Integrated Security=True";
        }

        private string GetDataSource(string servername)
        {
            return string.IsNullOrEmpty(servername) ? "(local)" : servername;
        }

        private bool GetProvider(ref string provider)
        {
            if (string.IsNullOrEmpty(m_szDatabasePath))
                return false;
            provider = "Data Source=" + GetDataSource(m_szServerName) + ";Initial Catalog=" + m_szDatabasePath + ";"
                + GetLoginAccount(!string.IsNullOrEmpty(m_szNOAH_User)) + ";Workstation ID=" + m_szWorkstationID;
            return true;
        }
        
 

        private void BuildCommands(SqlDataAdapter da)
        {
            string cols = "", vals = "", sets = "";
            SqlCommand insert = new SqlCommand { Connection = m_Connection, CommandTimeout = m_CommandTimeout };
            SqlCommand update = new SqlCommand { Connection = m_Connection, CommandTimeout = m_CommandTimeout };
            foreach (string c in ActionColumns)
            {
                cols += (cols.Length > 0 ? ", " : "") + "[" + c + "]";
                vals += (vals.Length > 0 ? ", " : "") + "@" + c;
                sets += (sets.Length > 0 ? ", " : "") + "[" + c + "] = @" + c;
                insert.Parameters.Add(new SqlParameter { ParameterName = "@" + c, SourceColumn = c });
                update.Parameters.Add(new SqlParameter { ParameterName = "@" + c, SourceColumn = c });
            }
            update.Parameters.Add(new SqlParameter { ParameterName = "@ID", SourceColumn = cszActionIDColName, SourceVersion = DataRowVersion.Original });
            insert.CommandText = PutInDatabaseAndOwner("INSERT INTO [Actions] (" + cols + ") VALUES (" + vals + ")");
            update.CommandText = PutInDatabaseAndOwner("UPDATE [Actions] SET " + sets + " WHERE [" + cszActionIDColName + "] = @ID");
            da.InsertCommand = insert;
            da.UpdateCommand = update;
        }

        private void TestDatabaseUpAndRunning(SqlConnection conn)
        {
            if (conn == null || conn.State != ConnectionState.Open)
                throw new InvalidOperationException("The database is not open");
            using (SqlCommand cmd = new SqlCommand("SELECT 1", conn))
                cmd.ExecuteScalar();
        }

        private void OpenConnection()
        {
            string provider = null;
            if (!GetProvider(ref provider))
                throw new InvalidOperationException("No database is named in the NOAHDatabaseCoreConnectionString setting");
            m_Connection = new SqlConnection(provider);
            for (int i = 0; ; i++)
            {
                try
                {
                    m_Connection.Open();
                    break;
                }
                catch (SqlException)
                {
                    if (i >= m_ConnectRetryCount)
                        throw;
                    System.Threading.Thread.Sleep(m_ConnectRetryInterval);
                }
            }
            TestDatabaseUpAndRunning(m_Connection);
        }

        private void CloseConnection()
        {
            if (m_Connection != null)
            {
                m_Connection.Close();
                m_Connection.Dispose();
                m_Connection = null;
            }
        }

        /// <summary>
        /// Appends the name of the database to the front of an object and the dbo prefix. Db.dbo.ObjectName. 
        /// This should improve the performance when creating execution plans.
        /// </summary>
        /// <param name="instr"></param>
        /// <returns></returns>
        private string PutInDatabaseAndOwner(string instr)
        {
            return System.Text.RegularExpressions.Regex.Replace(instr, @"(?<![\].])\[(" + string.Join("|", Tables) + @")\]", "[" + m_szDatabasePath + "].[dbo].[$1]");
        }


        /// <summary>
        /// Delete the database and create a new one.
        /// </summary>
        public void DeleteAndCompact()
        {
            foreach (string table in Tables)
            {
                Execute("DELETE FROM [" + table + "]");
                if (table == "Patients" || table == "Session" || table == "Actions" || table == "Users")
                    Execute("DBCC CHECKIDENT ('" + m_szDatabasePath + ".dbo." + table + "', RESEED, 0)");
            }
            Execute("DBCC SHRINKDATABASE ([" + m_szDatabasePath + "])");
        }

        /// <summary>
        /// Puts a new User into the Database
        /// </summary>
        /// <param name="Initials"></param>
        /// <returns></returns>
        public int PutUser(String Initials)
        {
            return GetDataAsInt(Scalar("INSERT INTO [Users] ([Initials], [Name], [UserName], [Password], [Rights], [CreateDate], [UserActive], [UserGUID]) "
                + "VALUES (@Initials, @Initials, @Initials, '', 2, @CreateDate, 0, @UserGUID); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@Initials", Initials, "@CreateDate", DateTime.Now, "@UserGUID", Guid.NewGuid()));
        }

        /// <summary>
        /// Gets a value indicating whether the database has a paricular user id.
        /// </summary>
        /// <param name="Initials"></param>
        /// <returns>
        /// True - has this user.
        /// False - does not have this user.
        /// </returns>
        public bool HasUser(string Initials)
        {
            return GetUserFromUserInitials(Initials) > 0;
        }


        /// <summary>
        /// Returns the Userid for a given User-Initial
        /// </summary>
        /// <param name="Initials"></param>
        /// <returns></returns>
        public int GetUserFromUserInitials(string Initials)
        {
            return GetDataAsInt(Scalar("SELECT [" + cszUserIDColName + "] FROM [Users] WHERE [Initials] = @Initials", "@Initials", Initials), 0);
        }

 


        /// <summary>
        /// Gets the User for a User ID.
        /// </summary>
        /// <returns></returns>
        public Noah4User GetUser(int userid)
        {
            DataTable t = Fill("SELECT * FROM [Users] WHERE [" + cszUserIDColName + "] = @ID", "@ID", userid);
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


        /// <summary>
        /// Gets a List of all Patients
        /// </summary>
        /// <returns></returns>
        public List<Noah4Patient> GetPatients()
        {
            List<Noah4Patient> patients = new List<Noah4Patient>();
            foreach (DataRow dr in Fill("SELECT * FROM [Patients] ORDER BY [" + cszClientIDColName + "]").Rows)
                patients.Add(CreatePatientFromDataRow(dr));
            return patients;
        }

        /// <summary>
        /// Gets the Data of a Patient by PatientID
        /// </summary>
        /// <param name="PatientID"></param>
        /// <returns></returns>
        public Noah4Patient GetPatient(int PatientID)
        {
            DataTable t = Fill("SELECT * FROM [Patients] WHERE [" + cszClientIDColName + "] = @ID", "@ID", PatientID);
            return t.Rows.Count == 0 ? null : CreatePatientFromDataRow(t.Rows[0]);
        }

        /// <summary>
        /// Gets all Action-Reference-IDs for a given UniqueActionID.
        /// </summary>
        /// <param name="ActionID">Action-ID</param>
        /// <returns>List of ReferencedActionIDs</returns>
        public List<int> GetActionReferences(int actionid)
        {
            List<int> refs = new List<int>();
            foreach (DataRow dr in Fill("SELECT [Reference] FROM [ActionReferences] WHERE [ActionID] = @ID", "@ID", actionid).Rows)
                refs.Add(GetDataAsInt(dr[0]));
            return refs;
        }

        /// <summary>
        /// Gets the Actions for this SessionID
        /// </summary>
        /// <param name="sessionid"></param>
        /// <returns></returns>
        public List<Noah4Action> GetActionsForSession(int sessionid)
        {
            List<Noah4Action> actions = new List<Noah4Action>();
            foreach (DataRow dr in Fill("SELECT * FROM [Actions] WHERE [SessionID] = @ID ORDER BY [" + cszActionIDColName + "]", "@ID", sessionid).Rows)
                actions.Add(CreateActionFromDataRow(dr));
            return actions;
        }

        /// <summary>
        /// Get the Session-ID for this patientid.
        /// </summary>
        /// <returns></returns>
        public List<Noah4Session> GetSessionsForPatient(int patientid)
        {
            List<Noah4Session> sessions = new List<Noah4Session>();
            foreach (DataRow dr in Fill("SELECT * FROM [Session] WHERE [PatientID] = @ID ORDER BY [" + cszSessionIDColName + "]", "@ID", patientid).Rows)
                sessions.Add(new Noah4Session { ID = GetDataAsInt(dr[cszSessionIDColName]), PatientID = GetDataAsInt(dr["PatientID"]), CreateDate = GetDataAsDateTime(dr["CreateDate"]) });
            return sessions;
        }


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
        /// Puts or updates the Data of the Patient
        /// </summary>
        /// <param name="patient"></param>
        public void PutPatient(Noah4Patient patient)
        {
            bool exists = patient.ID != 0 && GetDataAsInt(Scalar("SELECT COUNT(*) FROM [Patients] WHERE [" + cszClientIDColName + "] = @ID", "@ID", patient.ID)) > 0;
            List<object> args = new List<object> { "@ID", patient.ID };
            string cols = "", vals = "", sets = "";
            foreach (string c in PatientColumns)
            {
                object v = typeof(Noah4Patient).GetField(c).GetValue(patient);
                args.Add("@" + c);
                args.Add(v is string ? GetSQLData((string)v) : v is DateTime ? GetSQLData((DateTime)v) : v ?? DBNull.Value);
                cols += ", [" + c + "]";
                vals += ", @" + c;
                sets += (sets.Length > 0 ? ", " : "") + "[" + c + "] = @" + c;
            }
            if (exists)
                Execute("UPDATE [Patients] SET " + sets + " WHERE [" + cszClientIDColName + "] = @ID", args.ToArray());
            else if (patient.ID != 0)
                Execute("SET IDENTITY_INSERT [Patients] ON; INSERT INTO [Patients] ([" + cszClientIDColName + "]" + cols + ") VALUES (@ID" + vals + "); SET IDENTITY_INSERT [Patients] OFF", args.ToArray());
            else
                patient.ID = GetDataAsInt(Scalar("INSERT INTO [Patients] (" + cols.Substring(2) + ") VALUES (" + vals.Substring(2) + "); SELECT CAST(SCOPE_IDENTITY() AS int)", args.ToArray()));
        }

        /// <summary>
        /// Delete the Actions & Patient with the PatientID
        /// </summary>
        /// <param name="PatientID"></param>
        public void DeletePatient(int PatientID)
        {
            const string actions = "SELECT [ID] FROM [Actions] WHERE [SessionID] IN (SELECT [ID] FROM [Session] WHERE [PatientID] = @ID)";
            Execute("DELETE FROM [ActionReferences] WHERE [ActionID] IN (" + actions + ") OR [Reference] IN (" + actions + ")", "@ID", PatientID);
            Execute("DELETE FROM [Actions] WHERE [SessionID] IN (SELECT [ID] FROM [Session] WHERE [PatientID] = @ID)", "@ID", PatientID);
            Execute("DELETE FROM [Session] WHERE [PatientID] = @ID", "@ID", PatientID);
            foreach (string table in new[] { "PatientSetup", "PatientComments", "PatientData", "PatientIdentification" })
                Execute("DELETE FROM [" + table + "] WHERE [PatientID] = @ID", "@ID", PatientID);
            Execute("DELETE FROM [Patients] WHERE [" + cszClientIDColName + "] = @ID", "@ID", PatientID);
        }

 
        /// <summary>
        /// Create or Get a SessionID
        /// </summary>
        /// <param name="createdate"></param>
        public void GetOrPutSession(ref int sessionid, int patientid, DateTime createdate)
        {
            if (sessionid > 0 && GetDataAsInt(Scalar("SELECT COUNT(*) FROM [Session] WHERE [ID] = @ID", "@ID", sessionid)) > 0)
                return;
            sessionid = GetDataAsInt(Scalar("SELECT [ID] FROM [Session] WHERE [PatientID] = @PatientID AND [CreateDate] = @CreateDate",
                "@PatientID", patientid, "@CreateDate", ToSqlDateTime(createdate)), 0);
            if (sessionid > 0)
                return;
            sessionid = GetDataAsInt(Scalar("INSERT INTO [Session] ([PatientID], [CreateDate]) VALUES (@PatientID, @CreateDate); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@PatientID", patientid, "@CreateDate", ToSqlDateTime(createdate)));
        }

        /// <summary>
        /// Put an Action-Reference (not a "new" reference)

        /// </summary>
        /// <param name="ActionID"></param>
        /// <param name="RefActionID"></param>
        public void PutActionReference(int l_UniqueID, int l_RefUniqueID)
        {
            Execute("INSERT INTO [ActionReferences] ([ActionID], [Reference]) VALUES (@ActionID, @Reference)",
                "@ActionID", l_UniqueID, "@Reference", l_RefUniqueID);
        }

        /// <summary>
        /// Gets the ID of an existing action that that can be used for a merge Action
        /// </summary>
        /// <param name="sessionid"></param>
        /// <param name="userid"></param>
        /// <param name="datatypecode"></param>
        /// <param name="createdate"></param>
        /// <returns></returns>
        public int GetActionIdForImportMerge(int sessionid, int userid, int datatypecode, DateTime createdate)
        {
            // A return of 0 means no mergeable action was found for that session, user, type and
            // date.
            return GetDataAsInt(Scalar("SELECT TOP 1 [ID] FROM [Actions] WHERE [SessionID] = @SessionID AND [UserID] = @UserID AND [DataTypeCode] = @DataTypeCode AND [CreateDate] = @CreateDate",
                "@SessionID", sessionid, "@UserID", userid, "@DataTypeCode", datatypecode, "@CreateDate", ToSqlDateTime(createdate)), 0);
        }

        /// <summary>
        /// Get Data from a Dataset with the Data of this action.
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Data.DataSet GetActionFromID(int id)
        {
            DataSet ds = new DataSet();
            using (SqlCommand cmd = new SqlCommand(PutInDatabaseAndOwner("SELECT * FROM [Actions] WHERE [" + cszActionIDColName + "] = @ID"), m_Connection))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                cmd.CommandTimeout = m_CommandTimeout;
                cmd.Parameters.AddWithValue("@ID", id);
                da.Fill(ds, "Actions");
            }
            return ds;
        }

        /// <summary>
        /// Get Data from a Dataset with the Data of this action.
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public void GetActionFromID(int id, out Noah4Action action)
        {
            // The out parameter is always assigned, null for an unknown ID.
            action = null;
            DataSet ds = GetActionFromID(id);
            if (ds.Tables["Actions"].Rows.Count > 0)
                action = CreateActionFromDataRow(ds.Tables["Actions"].Rows[0]);
        }

        /// <summary>
        /// Puts Data into an Action which was retrieved in a Dataset.
        /// 
        /// </summary>
        /// <param name="action"></param>
        public void PutAction(System.Data.DataSet ds)
        {
            using (SqlDataAdapter da = new SqlDataAdapter())
                UpdateDataSet(da, ds, "Actions", true);
        }

        /// <summary>
        /// Find an action by ID and format all its information (Mostly for SessionBrowser)
        /// </summary>
        public void GetActionAllFields(int lActionID, System.Data.DataSet ds)
        {
            using (SqlCommand cmd = new SqlCommand(PutInDatabaseAndOwner("SELECT a.*, s.[PatientID], u.[Initials] FROM [Actions] a "
                + "INNER JOIN [Session] s ON s.[ID] = a.[SessionID] LEFT OUTER JOIN [Users] u ON u.[ID] = a.[UserID] WHERE a.[ID] = @ID"), m_Connection))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                cmd.CommandTimeout = m_CommandTimeout;
                cmd.Parameters.AddWithValue("@ID", lActionID);
                da.Fill(ds, "Actions");
            }
        }
        /// <summary>
        /// Puts Data into an Action.
        /// 
        /// </summary>
        /// <param name="action"></param>
        public void PutAction(ref Noah4Action action)
        {
            DataSet ds = GetActionFromID(action.ID);
            DataTable t = ds.Tables["Actions"];
            DataRow row = t.Rows.Count > 0 ? t.Rows[0] : t.NewRow();
            row["SessionID"] = action.SessionID;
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
            if (row.RowState == DataRowState.Detached)
                row["ActionGUID"] = Guid.NewGuid();
            byte[] data = action.PublicData;
            PutPublicActionData(ref data, ref row);
            data = action.PrivateData;
            PutPrivateActionData(ref data, ref row);
            if (row.RowState == DataRowState.Detached)
                t.Rows.Add(row);
            PutAction(ds);
            action.ID = GetDataAsInt(row[cszActionIDColName]);
        }

        /// <summary>
        /// convert NOAH3 DBNull, datetimes, or others to Devices VarType
        /// if no match an empty string is returned (database writer
        /// abandons these strings silently)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static object ToSqlDateTime(DateTime dt)
        {
            // A date SQL Server's datetime cannot hold is written as NULL.
            if (dt < MinSqlDate || dt > MaxSqlDate)
                return DBNull.Value;
            return dt;
        }

        /// <summary>
        /// Whether SQL Server's datetime can hold the date (MinSqlDate to MaxSqlDate).
        /// </summary>
        private bool IsValidSqlDateTime(DateTime dt)
        {
            return dt >= MinSqlDate && dt <= MaxSqlDate;
        }

        /// <summary>
        /// Gets the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPublicActionData(ref object PublicData, DataRow row)
        {
            byte[] data = null;
            GetPublicActionData(ref data, ref row);
            PublicData = data;
        }

        /// <summary>
        /// Gets the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPublicActionData(ref object PublicData, ref DataRow row)
        {
            GetPublicActionData(ref PublicData, row);
        }

        /// <summary>
        /// Gets the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPublicActionData(ref byte[] PublicData, ref DataRow row)
        {
            PublicData = GetDataAsByteArray(row["PublicData"]);
            if (PublicData != null && GetDataAsBoolean(row["CompressedPublicBlob"]))
                PublicData = Compression.Decompress(PublicData);
        }

        /// <summary>
        /// Gets the PrivateData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPrivateActionData(ref object PrivateData, DataRow row)
        {
            byte[] data = null;
            GetPrivateActionData(ref data, row);
            PrivateData = data;
        }

        /// <summary>
        /// Gets the PrivateData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPrivateActionData(ref byte[] PrivateData, DataRow row)
        {
            PrivateData = GetDataAsByteArray(row["PrivateData"]);
            if (PrivateData != null && GetDataAsBoolean(row["CompressedPrivateBlob"]))
                PrivateData = Compression.Decompress(PrivateData);
        }

        /// <summary>
        /// Puts the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void PutPublicActionData(ref object PublicData, ref DataRow row)
        {
            byte[] data = PublicData as byte[];
            PutPublicActionData(ref data, ref row);
        }

        /// <summary>
        /// Puts the PrivateData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void PutPrivateActionData(ref object PrivateData, ref DataRow row)
        {
            byte[] data = PrivateData as byte[];
            PutPrivateActionData(ref data, ref row);
        }

        /// <summary>
        /// Puts the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void PutPublicActionData(ref byte[] PublicData, ref DataRow row)
        {
            // A blob longer than m_CompressBlobAt (when that is set, not -1) is stored compressed.
            bool compress = PublicData != null && m_CompressBlobAt >= 0 && PublicData.Length > m_CompressBlobAt;
            row["PublicData"] = PublicData == null ? (object)DBNull.Value : compress ? Compression.Compress(PublicData) : PublicData;
            row["CompressedPublicBlob"] = compress;
        }

        /// <summary>
        /// Puts the PrivateData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void PutPrivateActionData(ref byte[] PrivateData, ref DataRow row)
        {
            bool compress = PrivateData != null && m_CompressBlobAt >= 0 && PrivateData.Length > m_CompressBlobAt;
            row["PrivateData"] = PrivateData == null ? (object)DBNull.Value : compress ? Compression.Compress(PrivateData) : PrivateData;
            row["CompressedPrivateBlob"] = compress;
        }

        /// <summary>
        /// Converts the ab item into GUID.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static Guid GetDataAsGuid(object o)
        {
            if (o == null || o is DBNull)
                return Guid.Empty;
            return o is Guid ? (Guid)o : o is byte[] ? new Guid((byte[])o) : new Guid(o.ToString());
        }

        /// <summary>
        /// Converts the ab item into a byte array.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static byte[] GetDataAsByteArray(object o)
        {
            return o as byte[];
        }


        /// <summary>
        /// Converts the ab item into a string if it was a null sting call with a default
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GetDataAsString(object o)
        {
            return GetDataAsString(o, null);
        }

        /// <summary>
        /// Converts the ab item into a string if it was a null sting then return the default
        /// </summary>
        /// <param name="o"></param>
        /// <param name="df"></param>
        /// <returns></returns>
        private static string GetDataAsString(object o, string df)
        {
            if (o == null || o is DBNull)
                return df;
            return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the ab item into an ingeger 
        /// </summary>
        /// <param name="o"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static int GetDataAsInt(object o, int defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;
            return Convert.ToInt32(o, System.Globalization.CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Converts the ab item into an ingeger 
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static int GetDataAsInt(object o)
        {
            return GetDataAsInt(o, 0);
        }

        /// <summary>
        /// Converts the ab item into an ingeger 
        /// </summary>
        /// <param name="o"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static short GetDataAsShort(object o, short defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;
            return Convert.ToInt16(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the ab item into an ingeger 
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static short GetDataAsShort(object o)
        {
            return GetDataAsShort(o, 0);
        }

        /// <summary>
        /// Converts the ab item into a DateTime 
        /// </summary>
        /// <param name="o"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static DateTime GetDataAsDateTime(object o, DateTime defaultValue)
        {
            if (o == null || o is DBNull)
                return defaultValue;
            return Convert.ToDateTime(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the ab item into a DateTime 
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static DateTime GetDataAsDateTime(object o)
        {
            return GetDataAsDateTime(o, DateTime.MinValue);
        }

        private static bool GetDataAsBoolean(object o)
        {
            if (o == null || o is DBNull)
                return false;
            return Convert.ToBoolean(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convert a String into SQL-Datatype.
        /// ListView Datatype -> SQL-Datatype
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static object GetSQLData(string s)
        {
            // Returns object, so a missing string maps to DBNull.
            if (s == null)
                return DBNull.Value;
            return s;
        }

        /// <summary>
        /// Convert a String into SQL-Datatype.
        /// ListView Datatype -> SQL-Datatype
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static object GetSQLData(DateTime dt)
        {
            return ToSqlDateTime(dt);
        }

        #region Commands
        /// <summary>
        /// The Noah tables the importer works on (PutInDatabaseAndOwner prefixes these).
        /// </summary>
        private static readonly string[] Tables =
        {
            "ActionReferences", "Actions", "Session", "PatientSetup", "PatientComments", "PatientData", "PatientIdentification", "Patients", "Users"
        };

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
        /// A command with parameters given as name, value pairs; the tables named with the
        /// database and owner.
        /// </summary>
        private SqlCommand Command(string sql, object[] args)
        {
            SqlCommand cmd = new SqlCommand(PutInDatabaseAndOwner(sql), m_Connection);
            cmd.CommandTimeout = m_CommandTimeout;
            for (int i = 0; i + 1 < args.Length; i += 2)
                cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
            return cmd;
        }

        private int Execute(string sql, params object[] args)
        {
            using (SqlCommand cmd = Command(sql, args))
                return cmd.ExecuteNonQuery();
        }

        private object Scalar(string sql, params object[] args)
        {
            using (SqlCommand cmd = Command(sql, args))
                return cmd.ExecuteScalar();
        }

        private DataTable Fill(string sql, params object[] args)
        {
            DataTable t = new DataTable();
            using (SqlCommand cmd = Command(sql, args))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                da.Fill(t);
            return t;
        }
        #endregion
    } // NoahDatabase
} // Noah4_Nha_importer
