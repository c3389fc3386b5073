using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using Action = NoahDataObjects.Action;

namespace NOAHDatabaseCore
{
    /// <summary>
    /// The data work of NoahSystemDatabase on the Noah database of SQL Server (schema NoahDatabase.sql).
    /// A job method takes the facade's arguments as one object[] in the facade's order, the call context
    /// last, and returns the result. Each call opens a pooled connection and does its work in one
    /// transaction; a database that cannot be reached gives a NoaDatabaseCoreException, a record that is
    /// not there a NoahDatabaseException (DBERR_ROC_DA_COULD_NOT_OPEN_EXISTING_RECORDSET).
    /// </summary>
    internal partial class MSSQL2000DataManager : IDisposable
    {
        private readonly string m_ConnectionString;
        private readonly int m_CommandTimeout;
        private int? m_DatabaseId;
        internal volatile bool killAllThreads = false;
        internal DateTime LastCallTime { get; private set; }

        internal MSSQL2000DataManager(string connectionString, int commandTimeout)
        {
            m_ConnectionString = connectionString;
            m_CommandTimeout = commandTimeout;
        }

        public void Dispose()
        {
            killAllThreads = true;
        }

        internal void set_dbinterf_call_time()
        {
            LastCallTime = DateTime.Now;
        }

        /// <summary>
        /// The id of this database (table DatabaseInfo); on first use the login provider of the database
        /// (department setup ADPref, LoginProvider) is read into AuditSettings too.
        /// </summary>
        internal int DatabaseId
        {
            get
            {
                if (m_DatabaseId == null)
                {
                    int id = Convert.ToInt32(Scalar("SELECT TOP (1) [DatabaseID] FROM [dbo].[DatabaseInfo]"));
                    int provider;
                    if (int.TryParse(GetDepartmentSetup(id, "ADPref", "LoginProvider")[0], out provider))
                        AuditSettings.LoginProvider[id] = (LoginProvider)provider;
                    m_DatabaseId = id;
                }
                return m_DatabaseId.Value;
            }
        }

        #region Commands

        private SqlConnection OpenConnection()
        {
            SqlConnection connection = new SqlConnection(m_ConnectionString);
            try
            {
                connection.Open();
                return connection;
            }
            catch (Exception ex)
            {
                connection.Dispose();
                throw new NoaDatabaseCoreException("The Noah database could not be opened: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs the work in one transaction, committed when it returns.
        /// </summary>
        private T Run<T>(Func<SqlTransaction, T> work)
        {
            using (SqlConnection connection = OpenConnection())
            using (SqlTransaction transaction = connection.BeginTransaction())
            {
                T result = work(transaction);
                transaction.Commit();
                return result;
            }
        }

        /// <summary>
        /// parameters: name, value, name, value, ...; a null value is NULL, a null blob is passed as
        /// Bin(null).
        /// </summary>
        private SqlCommand CreateCommand(SqlTransaction t, string sql, object[] parameters)
        {
            SqlCommand cmd = new SqlCommand(sql, t.Connection, t);
            cmd.CommandTimeout = m_CommandTimeout;
            for (int i = 0; i < parameters.Length; i += 2)
            {
                SqlParameter p = cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
                if (parameters[i + 1] is DateTime)
                    p.SqlDbType = SqlDbType.DateTime2;
            }
            return cmd;
        }

        private static object Bin(byte[] data)
        {
            return data != null ? (object)data : SqlBinary.Null;
        }

        private int Execute(SqlTransaction t, string sql, params object[] parameters)
        {
            using (SqlCommand cmd = CreateCommand(t, sql, parameters))
                return cmd.ExecuteNonQuery();
        }

        private object Scalar(SqlTransaction t, string sql, params object[] parameters)
        {
            using (SqlCommand cmd = CreateCommand(t, sql, parameters))
            {
                object o = cmd.ExecuteScalar();
                return o is DBNull ? null : o;
            }
        }

        private List<T> Query<T>(SqlTransaction t, string sql, Func<IDataRecord, T> read, params object[] parameters)
        {
            List<T> result = new List<T>();
            using (SqlCommand cmd = CreateCommand(t, sql, parameters))
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(read(reader));
            }
            return result;
        }

        private int Execute(string sql, params object[] parameters)
        {
            return Run(t => Execute(t, sql, parameters));
        }

        private object Scalar(string sql, params object[] parameters)
        {
            return Run(t => Scalar(t, sql, parameters));
        }

        private List<T> Query<T>(string sql, Func<IDataRecord, T> read, params object[] parameters)
        {
            return Run(t => Query(t, sql, read, parameters));
        }

        private static T Field<T>(IDataRecord r, string name)
        {
            object o = r[name];
            return o is DBNull ? default(T) : (T)o;
        }

        private static int[] Ids(List<int> list)
        {
            return list.ToArray();
        }

        private static int ReadId(IDataRecord r)
        {
            return r.GetInt32(0);
        }

        /// <summary>
        /// "column IN (@p0, @p1, ...)" with the values added to the parameters.
        /// </summary>
        private static string InList(string column, int[] values, List<object> parameters)
        {
            List<string> names = new List<string>();
            foreach (int value in values)
            {
                string name = "@in" + names.Count;
                names.Add(name);
                parameters.Add(name);
                parameters.Add(value);
            }
            return column + " IN (" + string.Join(", ", names) + ")";
        }

        /// <summary>
        /// OFFSET and FETCH of a page; pages start at 1.
        /// </summary>
        private static string Paging(int page, int pageSize, List<object> parameters)
        {
            parameters.Add("@Skip");
            parameters.Add((long)Math.Max(page - 1, 0) * pageSize);
            parameters.Add("@Take");
            parameters.Add(pageSize);
            return " OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";
        }

        private static NoahDatabaseException NotFound(string what, object key)
        {
            return new NoahDatabaseException(NoahErrorEnum.DBERR_ROC_DA_COULD_NOT_OPEN_EXISTING_RECORDSET, what + " " + key + " was not found");
        }

        private static T Found<T>(List<T> list, string what, object key)
        {
            if (list.Count == 0)
                throw NotFound(what, key);
            return list[0];
        }

        /// <summary>
        /// The user id of the call context the server hands in (its UserId), 0 without one.
        /// </summary>
        private static int CallContextUserId(object callContext)
        {
            System.Reflection.PropertyInfo p = callContext == null ? null : callContext.GetType().GetProperty("UserId");
            return p == null ? 0 : Convert.ToInt32(p.GetValue(callContext, null));
        }

        #endregion

        #region Patients

        private const string PatientColumns = "[ID], [PatientGUID], [PatientType], [FirstName], [MiddleName], [LastName], [BirthDate], [BirthDateSpecialCode], [Gender], [Title], [CanBeHearingAid], [CanBeTinnitusMaskerDevice], [ActivePatient], [UserID], [ModuleID]";

        private static Patient ReadPatient(IDataRecord r)
        {
            Patient p = new Patient();
            p.patientID = Field<int>(r, "ID");
            p.patientGuid = Field<Guid>(r, "PatientGUID");
            p.patientType = Field<int>(r, "PatientType");
            p.firstName = Field<string>(r, "FirstName");
            p.midInit = Field<string>(r, "MiddleName");
            p.lastName = Field<string>(r, "LastName");
            int? special = Field<int?>(r, "BirthDateSpecialCode");
            DateTime? birthDate = Field<DateTime?>(r, "BirthDate");
            if (special.HasValue)
                p.birthday = new DateTimeStamp { Type = DateTimeStamp.dtposType.Special, SpecialCode = special.Value };
            else if (birthDate.HasValue)
                p.birthday = new DateTimeStamp { Type = DateTimeStamp.dtposType.Exact, Date = birthDate };
            p.sex = Field<short>(r, "Gender");
            p.title = Field<string>(r, "Title");
            p.canBeHearingAid = Field<bool?>(r, "CanBeHearingAid");
            p.canBeTinnitusMaskerDevice = Field<bool?>(r, "CanBeTinnitusMaskerDevice");
            p.Active = Field<short>(r, "ActivePatient");
            p.userID = Field<int>(r, "UserID");
            p.moduleID = Field<int>(r, "ModuleID");
            return p;
        }

        /// <summary>
        /// args: patient id (int) or GUID, call context.
        /// </summary>
        internal object GetPatient(object args)
        {
            object key = ((object[])args)[0];
            string column = key is Guid ? "[PatientGUID]" : "[ID]";
            return Found(Query("SELECT " + PatientColumns + " FROM [dbo].[Patients] WHERE " + column + " = @Key", ReadPatient, "@Key", key), "Patient", key);
        }

        internal object PutPatient(object args)
        {
            object[] a = (object[])args;
            Patient patient = (Patient)a[0];
            DateTimeStamp birthday = patient.birthday;
            bool special = birthday != null && birthday.Type == DateTimeStamp.dtposType.Special;
            object[] values =
            {
                "@ID", patient.patientID, "@PatientGUID", patient.patientGuid == Guid.Empty ? Guid.NewGuid() : patient.patientGuid,
                "@PatientType", patient.patientType, "@FirstName", patient.firstName, "@MiddleName", patient.midInit,
                "@LastName", patient.lastName, "@BirthDate", birthday != null && !special ? birthday.Date : null,
                "@BirthDateSpecialCode", special ? (object)birthday.SpecialCode : null, "@Gender", patient.sex, "@Title", patient.title,
                "@CanBeHearingAid", patient.canBeHearingAid, "@CanBeTinnitusMaskerDevice", patient.canBeTinnitusMaskerDevice,
                "@ActivePatient", patient.Active, "@UserID", patient.userID, "@ModuleID", patient.moduleID, "@Now", DateTime.Now
            };
            int id = patient.patientID;
            if (id == 0)
            {
                id = Convert.ToInt32(Scalar("INSERT INTO [dbo].[Patients] ([PatientGUID], [PatientType], [FirstName], [MiddleName], [LastName], [BirthDate], [BirthDateSpecialCode], [Gender], [Title], [CanBeHearingAid], [CanBeTinnitusMaskerDevice], [ActivePatient], [UserID], [ModuleID], [CreateDate], [LastModifiedDate]) OUTPUT INSERTED.[ID] " +
                    "VALUES (@PatientGUID, @PatientType, @FirstName, @MiddleName, @LastName, @BirthDate, @BirthDateSpecialCode, @Gender, @Title, @CanBeHearingAid, @CanBeTinnitusMaskerDevice, @ActivePatient, @UserID, @ModuleID, @Now, @Now)", values));
            }
            else if (Execute("UPDATE [dbo].[Patients] SET [PatientType] = @PatientType, [FirstName] = @FirstName, [MiddleName] = @MiddleName, [LastName] = @LastName, [BirthDate] = @BirthDate, [BirthDateSpecialCode] = @BirthDateSpecialCode, [Gender] = @Gender, [Title] = @Title, " +
                "[CanBeHearingAid] = @CanBeHearingAid, [CanBeTinnitusMaskerDevice] = @CanBeTinnitusMaskerDevice, [ActivePatient] = @ActivePatient, [UserID] = @UserID, [ModuleID] = @ModuleID, [LastModifiedDate] = @Now WHERE [ID] = @ID", values) == 0)
            {
                throw NotFound("Patient", id);
            }
            return GetPatient(new object[] { id, a[1] });
        }

        /// <summary>
        /// The patient goes with its sessions, actions, setups, identifications and what the web integration keeps.
        /// </summary>
        internal object DeletePatient(object args)
        {
            int id = (int)((object[])args)[0];
            return Run(t =>
            {
                DeleteSessions(t, "s.[PatientID] = @ID", id);
                Execute(t, "DELETE FROM [dbo].[PatientSetup] WHERE [PatientID] = @ID", "@ID", id);
                Execute(t, "DELETE FROM [dbo].[PatientIdentification] WHERE [PatientID] = @ID", "@ID", id);
                foreach (string table in new[] { "PatientDetails", "CategoryReferences", "PatientComments", "PatientData" })
                    Execute(t, "DELETE FROM [dbo].[" + table + "] WHERE [PatientID] = @ID", "@ID", id);
                return Execute(t, "DELETE FROM [dbo].[Patients] WHERE [ID] = @ID", "@ID", id);
            });
        }

        /// <summary>
        /// args: search text, page, page size, total (set to the number of patients found), call
        /// context. Every word of the text begins the first, middle or last name.
        /// </summary>
        internal object GetPatients(object args)
        {
            object[] a = (object[])args;
            List<object> parameters = new List<object>();
            List<string> conditions = new List<string>();
            foreach (string word in ((string)a[0] ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = "@w" + conditions.Count;
                conditions.Add("([FirstName] LIKE " + name + " OR [MiddleName] LIKE " + name + " OR [LastName] LIKE " + name + ")");
                parameters.Add(name);
                parameters.Add(word.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%");
            }
            string where = conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions);
            return Run(t =>
            {
                a[3] = Convert.ToInt32(Scalar(t, "SELECT COUNT(*) FROM [dbo].[Patients]" + where, parameters.ToArray()));
                string sql = "SELECT " + PatientColumns + " FROM [dbo].[Patients]" + where + " ORDER BY [LastName], [FirstName], [ID]" + Paging((int)a[1], (int)a[2], parameters);
                return Query(t, sql, ReadPatient, parameters.ToArray()).ToArray();
            });
        }

        /// <summary>
        /// args: page, page size, start, end (null: now), call context; by time of change.
        /// </summary>
        internal object GetUpdatedPatients(object args)
        {
            object[] a = (object[])args;
            List<object> parameters = new List<object> { "@Start", (DateTime)a[2], "@End", (DateTime?)a[3] ?? DateTime.Now };
            string sql = "SELECT " + PatientColumns + " FROM [dbo].[Patients] WHERE [LastModifiedDate] >= @Start AND [LastModifiedDate] <= @End ORDER BY [LastModifiedDate], [ID]" + Paging((int)a[0], (int)a[1], parameters);
            return Query(sql, ReadPatient, parameters.ToArray()).ToArray();
        }

        private static PatientSetup ReadPatientSetup(IDataRecord r)
        {
            return new PatientSetup { ID = Field<int>(r, "ID"), CreateDate = Field<DateTime>(r, "CreateDate"), PatientId = Field<int>(r, "PatientID"), ModuleId = Field<int>(r, "ModuleID"), Setup = Field<byte[]>(r, "SetupData") };
        }

        /// <summary>
        /// args: patient id, module id (0: every module), call context.
        /// </summary>
        internal object GetPatientsSetup(object args)
        {
            object[] a = (object[])args;
            return Query("SELECT [ID], [CreateDate], [PatientID], [ModuleID], [SetupData] FROM [dbo].[PatientSetup] WHERE [PatientID] = @PatientID AND (@ModuleID = 0 OR [ModuleID] = @ModuleID) ORDER BY [ID]",
                ReadPatientSetup, "@PatientID", a[0], "@ModuleID", a[1]).ToArray();
        }

        internal object GetPatientSetup(object args)
        {
            object[] a = (object[])args;
            return Query("SELECT TOP (1) [SetupData] FROM [dbo].[PatientSetup] WHERE [PatientID] = @PatientID AND [ModuleID] = @ModuleID ORDER BY [ID] DESC",
                r => Field<byte[]>(r, "SetupData"), "@PatientID", a[0], "@ModuleID", a[1]).FirstOrDefault();
        }

        internal object DeletePatientSetup(object args)
        {
            object[] a = (object[])args;
            return Execute("DELETE FROM [dbo].[PatientSetup] WHERE [PatientID] = @PatientID AND [ModuleID] = @ModuleID", "@PatientID", a[0], "@ModuleID", a[1]);
        }

        /// <summary>
        /// The setup replaces the one the module had for the patient.
        /// </summary>
        internal object PutPatientSetup(object args)
        {
            object[] a = (object[])args;
            return Run(t =>
            {
                Execute(t, "DELETE FROM [dbo].[PatientSetup] WHERE [PatientID] = @PatientID AND [ModuleID] = @ModuleID", "@PatientID", a[0], "@ModuleID", a[1]);
                return Execute(t, "INSERT INTO [dbo].[PatientSetup] ([PatientID], [ModuleID], [CreateDate], [SetupData]) VALUES (@PatientID, @ModuleID, @Now, @SetupData)",
                    "@PatientID", a[0], "@ModuleID", a[1], "@Now", DateTime.Now, "@SetupData", Bin((byte[])a[2]));
            });
        }

        internal object GetPatientSetupForCompanyModules(object args)
        {
            return Query("SELECT [ID], [CreateDate], [PatientID], [ModuleID], [SetupData] FROM [dbo].[PatientSetup] WHERE [ModuleID] = @ModuleID ORDER BY [PatientID], [ID]",
                ReadPatientSetup, "@ModuleID", ((object[])args)[0]).ToArray();
        }

        internal object DeletePatientIdentification(object args)
        {
            object[] a = (object[])args;
            return Execute("DELETE FROM [dbo].[PatientIdentification] WHERE [PatientID] = @PatientID AND [ManufactureID] = @ManufactureID AND [IdentificationData] = @IdentificationData",
                "@PatientID", a[0], "@ManufactureID", a[1], "@IdentificationData", a[2]);
        }

        /// <summary>
        /// args: identification (null: any), manufacturer id, call context.
        /// </summary>
        internal object GetPatientFromIdentification(object args)
        {
            object[] a = (object[])args;
            return Ids(Query("SELECT DISTINCT [PatientID] FROM [dbo].[PatientIdentification] WHERE [ManufactureID] = @ManufactureID AND (@IdentificationData IS NULL OR [IdentificationData] = @IdentificationData) ORDER BY [PatientID]",
                ReadId, "@IdentificationData", a[0], "@ManufactureID", a[1]));
        }

        internal object PutPatientIdentification(object args)
        {
            object[] a = (object[])args;
            return Execute("IF NOT EXISTS (SELECT 1 FROM [dbo].[PatientIdentification] WHERE [PatientID] = @PatientID AND [ManufactureID] = @ManufactureID AND [IdentificationData] = @IdentificationData) " +
                "INSERT INTO [dbo].[PatientIdentification] ([PatientID], [ManufactureID], [IdentificationData]) VALUES (@PatientID, @ManufactureID, @IdentificationData)",
                "@PatientID", a[0], "@ManufactureID", a[1], "@IdentificationData", a[2]);
        }

        #endregion

        #region Users and login

        /// <summary>
        /// The administrator (ADMIN) the schema makes; ID 0 is no user.
        /// </summary>
        internal const int AdministratorID = 1;

        private const string UserColumns = "[ID], [UserName], [Name], [FirstName], [MiddleName], [LastName], [Initials], [UserGUID]";

        private static User ReadUser(IDataRecord r)
        {
            return new User
            {
                Id = Field<int>(r, "ID"), LoginName = Field<string>(r, "UserName"), Name = Field<string>(r, "Name"), FirstName = Field<string>(r, "FirstName"),
                MiddleName = Field<string>(r, "MiddleName"), LastName = Field<string>(r, "LastName"), UserInitials = Field<string>(r, "Initials"), UserGUID = Field<Guid>(r, "UserGUID")
            };
        }

        /// <summary>
        /// args: user id (int) or login name, call context.
        /// </summary>
        internal object GetUser(object args)
        {
            object key = ((object[])args)[0];
            string column = key is string ? "[UserName]" : "[ID]";
            return Found(Query("SELECT " + UserColumns + " FROM [dbo].[Users] WHERE " + column + " = @Key", ReadUser, "@Key", key), "User", key);
        }

        /// <summary>
        /// A user may register apps when he may install modules.
        /// </summary>
        internal object GetUserPrivilege(object args)
        {
            object key = ((object[])args)[0];
            int rights = Found(Query("SELECT [Rights] FROM [dbo].[Users] WHERE [ID] = @ID", r => Field<int>(r, "Rights"), "@ID", key), "User", key);
            return new UserPrivilege { AppRegister = (rights & (int)UserRights.InstUInstModules) != 0 };
        }

        internal object GetUserSetup(object args)
        {
            object[] a = (object[])args;
            return Query("SELECT [SetupData] FROM [dbo].[UserSetups] WHERE [UserID] = @UserID AND [ModuleID] = @ModuleID", r => Field<byte[]>(r, "SetupData"), "@UserID", a[0], "@ModuleID", a[1]).FirstOrDefault();
        }

        internal object DeleteUserSetup(object args)
        {
            object[] a = (object[])args;
            return Execute("DELETE FROM [dbo].[UserSetups] WHERE [UserID] = @UserID AND [ModuleID] = @ModuleID", "@UserID", a[0], "@ModuleID", a[1]);
        }

        internal object PutUserSetup(object args)
        {
            object[] a = (object[])args;
            return Execute("UPDATE [dbo].[UserSetups] SET [SetupData] = @SetupData WHERE [UserID] = @UserID AND [ModuleID] = @ModuleID; " +
                "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[UserSetups] ([UserID], [ModuleID], [SetupData]) VALUES (@UserID, @ModuleID, @SetupData)",
                "@UserID", a[0], "@ModuleID", a[1], "@SetupData", Bin((byte[])a[2]));
        }

        /// <summary>
        /// The user of a registered service app (the Users row that holds its module id); null when
        /// there is none.
        /// </summary>
        internal object GetServiceAppUser(object args)
        {
            return Query("SELECT " + UserColumns + " FROM [dbo].[Users] WHERE [ModuleID] = @ModuleID", ReadUser, "@ModuleID", ((object[])args)[0]).FirstOrDefault();
        }

        /// <summary>
        /// A user without a password signs in with an empty one; else the password must match the
        /// stored server hash (069 PasswordHash over the client hash).
        /// </summary>
        internal static bool PasswordMatches(string password, string storedHash)
        {
            if (string.IsNullOrEmpty(storedHash))
                return string.IsNullOrEmpty(password);
            return PasswordHash.ValidatePassword(PasswordHash.CreateClientHash(password ?? ""), storedHash);
        }

        /// <summary>
        /// args: user name, password (string), call context; only an active user is let in.
        /// </summary>
        internal object ValidateLogin(object args)
        {
            object[] a = (object[])args;
            List<string> hashes = Query("SELECT [Password] FROM [dbo].[Users] WHERE [UserName] = @UserName AND [UserActive] = 1", r => Field<string>(r, "Password"), "@UserName", a[0]);
            return hashes.Count == 1 && PasswordMatches(a[1] as string, hashes[0]);
        }

        internal object getUserId(object args)
        {
            object key = ((object[])args)[0];
            return Found(Query("SELECT [ID] FROM [dbo].[Users] WHERE [UserName] = @UserName", ReadId, "@UserName", key), "User", key);
        }

        /// <summary>
        /// The users as the system commands see them (INoah4UserDatabase): Rights is the user's role, the
        /// first of his UserRoles (Administrator before Level1 before Level2), RoleID.None without one.
        /// </summary>
        private const string Noah4UserColumns = "u.[ID], u.[Initials], u.[Password], u.[CreateDate], u.[Name], u.[UserName], u.[LastChangedPswd], u.[UserActive], u.[UserGUID], " +
            "u.[WebExportSignature], u.[BackEndSystemUserId], u.[Image], u.[PhoneNumber], u.[Notes], u.[ImportedInitials], u.[ImportedUserName], " +
            "ISNULL((SELECT MIN(r.[RoleID]) FROM [dbo].[UserRoles] r WHERE r.[UserID] = u.[ID]), -1) AS [RoleID] FROM [dbo].[Users] u";

        private static Noah4User ReadNoah4User(IDataRecord r)
        {
            return new Noah4User
            {
                ID = Field<int>(r, "ID"), Initials = Field<string>(r, "Initials"), Password = Field<string>(r, "Password"), CreateDate = Field<DateTime>(r, "CreateDate"),
                Name = Field<string>(r, "Name"), Rights = Field<int>(r, "RoleID"), UserName = Field<string>(r, "UserName"), LastChangedPswd = Field<DateTime>(r, "LastChangedPswd"),
                UserActive = Field<bool>(r, "UserActive"), UserGUID = Field<Guid>(r, "UserGUID"), BusinessSystemSigning = Field<string>(r, "WebExportSignature"),
                BusinessSystemUserID = Field<string>(r, "BackEndSystemUserId"), Image = Field<byte[]>(r, "Image"), PhoneNumber = Field<string>(r, "PhoneNumber"),
                Notes = Field<string>(r, "Notes"), ImportedInitials = Field<string>(r, "ImportedInitials"), ImportedUserName = Field<string>(r, "ImportedUserName")
            };
        }

        internal Noah4User[] GetNoah4Users()
        {
            return Query("SELECT " + Noah4UserColumns + " ORDER BY u.[ID]", ReadNoah4User).ToArray();
        }

        /// <summary>
        /// Adds the user (ID 0; user.ID is then his new ID) or writes all his fields (an empty GUID,
        /// create date or password date keeps the stored one); his role (user.Rights) replaces his roles, and
        /// Users.Rights becomes that role's right bits.
        /// </summary>
        internal void PutNoah4User(Noah4User user)
        {
            object[] values =
            {
                "@ID", user.ID, "@UserName", user.UserName, "@Initials", user.Initials, "@Password", user.Password, "@Name", user.Name, "@UserActive", user.UserActive,
                "@UserGUID", user.UserGUID == Guid.Empty ? (object)null : user.UserGUID, "@CreateDate", user.CreateDate == default(DateTime) ? (object)null : user.CreateDate,
                "@LastChangedPswd", user.LastChangedPswd == default(DateTime) ? (object)null : user.LastChangedPswd, "@WebExportSignature", user.BusinessSystemSigning,
                "@BackEndSystemUserId", user.BusinessSystemUserID, "@Image", Bin(user.Image), "@PhoneNumber", user.PhoneNumber, "@Notes", user.Notes,
                "@ImportedInitials", user.ImportedInitials, "@ImportedUserName", user.ImportedUserName
            };
            user.ID = Run(t =>
            {
                int id = user.ID;
                if (id == 0)
                {
                    id = Convert.ToInt32(Scalar(t, "INSERT INTO [dbo].[Users] ([UserName], [Initials], [Password], [Name], [UserActive], [UserGUID], [CreateDate], [LastChangedPswd], [WebExportSignature], [BackEndSystemUserId], [Image], [PhoneNumber], [Notes], [ImportedInitials], [ImportedUserName]) OUTPUT INSERTED.[ID] " +
                        "VALUES (@UserName, @Initials, @Password, @Name, @UserActive, COALESCE(@UserGUID, NEWID()), COALESCE(@CreateDate, SYSDATETIME()), @LastChangedPswd, @WebExportSignature, @BackEndSystemUserId, @Image, @PhoneNumber, @Notes, @ImportedInitials, @ImportedUserName)", values));
                }
                else if (Execute(t, "UPDATE [dbo].[Users] SET [UserName] = @UserName, [Initials] = @Initials, [Password] = @Password, [Name] = @Name, [UserActive] = @UserActive, [UserGUID] = COALESCE(@UserGUID, [UserGUID]), [CreateDate] = COALESCE(@CreateDate, [CreateDate]), [LastChangedPswd] = COALESCE(@LastChangedPswd, [LastChangedPswd]), " +
                    "[WebExportSignature] = @WebExportSignature, [BackEndSystemUserId] = @BackEndSystemUserId, [Image] = @Image, [PhoneNumber] = @PhoneNumber, [Notes] = @Notes, [ImportedInitials] = @ImportedInitials, [ImportedUserName] = @ImportedUserName WHERE [ID] = @ID", values) == 0)
                {
                    throw NotFound("User", id);
                }
                Execute(t, "DELETE FROM [dbo].[UserRoles] WHERE [UserID] = @ID; INSERT INTO [dbo].[UserRoles] ([UserID], [RoleID]) SELECT @ID, [RoleID] FROM [dbo].[UserRole] WHERE [RoleID] = @RoleID; " +
                    "UPDATE [dbo].[Users] SET [Rights] = ISNULL((SELECT [Rights] FROM [dbo].[UserRole] WHERE [RoleID] = @RoleID), 0) WHERE [ID] = @ID", "@ID", id, "@RoleID", user.Rights);
                return id;
            });
        }

        /// <summary>
        /// The user of the name; when the password is to be checked, only if the client hash matches.
        /// </summary>
        internal Noah4User FindNoah4User(Noah4ValidateUser n4vu)
        {
            Noah4User user = Query("SELECT " + Noah4UserColumns + " WHERE u.[UserName] = @UserName", ReadNoah4User, "@UserName", n4vu.UserName).FirstOrDefault();
            if (user != null && n4vu.ValidatePassword)
            {
                bool matches = string.IsNullOrEmpty(user.Password) ? n4vu.PasswordClientHash == PasswordHash.CreateClientHash("") : PasswordHash.ValidatePassword(n4vu.PasswordClientHash, user.Password);
                if (!matches)
                    return null;
            }
            return user;
        }

        /// <summary>
        /// Before login: a Noah4ValidateUser is answered with the user (FindNoah4User), anything else
        /// with null.
        /// </summary>
        internal object DataAccessNoLogin(object args)
        {
            Noah4ValidateUser n4vu = ((object[])args)[0] as Noah4ValidateUser;
            return n4vu == null ? null : FindNoah4User(n4vu);
        }

        internal bool UsersExists(string username, List<RoleID> roles)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [dbo].[Users] WHERE [UserName] = @UserName", "@UserName", username)) > 0;
        }

        /// <summary>
        /// Sets the login name and password of the user.
        /// </summary>
        internal void UpdateNoahUserByID(int userID, string username, string password, NoahMobileInfo noahMobileInfo)
        {
            Execute("UPDATE [dbo].[Users] SET [UserName] = @UserName, [Password] = @Password, [LastChangedPswd] = @Now WHERE [ID] = @ID",
                "@ID", userID, "@UserName", username, "@Password", PasswordHash.CreateServerHash(PasswordHash.CreateClientHash(password ?? "")), "@Now", DateTime.Now);
        }

        /// <summary>
        /// Adds the directory user when he is new (true); userInfo.UserID is his id either way.
        /// </summary>
        internal bool TryAddingUser(ref CurrentUserInfo userInfo)
        {
            CurrentUserInfo info = userInfo;
            int? existing = Query("SELECT [ID] FROM [dbo].[Users] WHERE [UserName] = @UserName", ReadId, "@UserName", info.Username).Cast<int?>().FirstOrDefault();
            if (existing.HasValue)
            {
                userInfo.UserID = existing.Value;
                return false;
            }
            userInfo.UserID = Convert.ToInt32(Scalar("INSERT INTO [dbo].[Users] ([UserName], [Name], [Password], [CreateDate], [LastChangedPswd]) OUTPUT INSERTED.[ID] VALUES (@UserName, @UserName, @Password, @Now, @Now)",
                "@UserName", info.Username, "@Password", PasswordHash.CreateServerHash(PasswordHash.CreateClientHash(info.DepartmentPassword ?? "")), "@Now", DateTime.Now));
            return true;
        }

        internal void RemoveADUserRoles(int userID)
        {
            Run(t =>
            {
                Execute(t, "DELETE FROM [dbo].[UserRoles] WHERE [UserID] = @UserID", "@UserID", userID);
                return Execute(t, "UPDATE [dbo].[Users] SET [Rights] = 0 WHERE [ID] = @UserID", "@UserID", userID);
            });
        }

        /// <summary>
        /// The user gets the role and its rights.
        /// </summary>
        internal void AddUserRole(int roleID, int userID)
        {
            Run(t =>
            {
                Execute(t, "IF NOT EXISTS (SELECT 1 FROM [dbo].[UserRoles] WHERE [UserID] = @UserID AND [RoleID] = @RoleID) INSERT INTO [dbo].[UserRoles] ([UserID], [RoleID]) VALUES (@UserID, @RoleID)", "@UserID", userID, "@RoleID", roleID);
                return Execute(t, "UPDATE [dbo].[Users] SET [Rights] = [Rights] | ISNULL((SELECT [Rights] FROM [dbo].[UserRole] WHERE [RoleID] = @RoleID), 0) WHERE [ID] = @UserID", "@UserID", userID, "@RoleID", roleID);
            });
        }

        internal void LogUserIn(int userID)
        {
            Execute("UPDATE [dbo].[Users] SET [LastLoginDate] = @Now WHERE [ID] = @UserID", "@UserID", userID, "@Now", DateTime.Now);
        }

        #endregion

        #region Server, department and settings

        internal DatabaseVersion GetDatabaseVersion()
        {
            return Query("SELECT TOP (1) [MajorVersion], [MinorVersion] FROM [dbo].[DatabaseInfo]",
                r => new DatabaseVersion { MajorVersion = Field<int>(r, "MajorVersion"), MinorVersion = Field<int>(r, "MinorVersion") }).First();
        }

        internal DatabaseBlobs GetDatabaseBlobs()
        {
            return Query("SELECT TOP (1) * FROM [dbo].[DatabaseInfo]", r => new DatabaseBlobs
            {
                defaultGlobalAttributorNames = Field<string>(r, "DefaultGlobalAttributorNames"), serverGlobalAttributorNames = Field<string>(r, "ServerGlobalAttributorNames"),
                serverGlobalStageFile = Field<string>(r, "ServerGlobalStageFile"), serverSettings = Field<string>(r, "ServerSettings"), serverSpecificSet = Field<string>(r, "ServerSpecificSet"),
                globalCHRSettings = Field<string>(r, "GlobalCHRSettings"), globalMDBDicomHapiFile = Field<string>(r, "GlobalMDBDicomHapiFile"), globalOAxDicomHapiFile = Field<string>(r, "GlobalOAxDicomHapiFile")
            }).First();
        }

        internal bool AutomaticPatientNumbering
        {
            get { return Convert.ToBoolean(Scalar("SELECT TOP (1) [AutomaticPatientNumbering] FROM [dbo].[DatabaseInfo]")); }
            set { Execute("UPDATE [dbo].[DatabaseInfo] SET [AutomaticPatientNumbering] = @Value", "@Value", value); }
        }

        /// <summary>
        /// The database type and its size (data and log files, MB).
        /// </summary>
        internal Dictionary<string, object> GetDatabaseProperties()
        {
            object size = Scalar("SELECT SUM(CAST([size] AS bigint)) * 8 / 1024 FROM sys.database_files");
            return new Dictionary<string, object> { { "DatabaseType", "SQL Server" }, { "DatabaseSize", size + " MB" } };
        }

        /// <summary>
        /// The values of a department setting; one empty value when it is not set.
        /// </summary>
        internal string[] GetDepartmentSetup(int databaseID, string key, string property)
        {
            List<string> values = Query("SELECT [DataSetupValue] FROM [dbo].[DepartmentSetup] WHERE [DatabaseID] = @DatabaseID AND [SetupKey] = @Key AND [Property] = @Property",
                r => Field<string>(r, "DataSetupValue") ?? string.Empty, "@DatabaseID", databaseID, "@Key", key, "@Property", property);
            return values.Count == 0 ? new[] { string.Empty } : values.ToArray();
        }

        internal void RunProcGetDataSet(string procName, string[] names, object[] values, SqlDbType[] types, int[] sizes, out DataSet dataSet)
        {
            DataSet result = new DataSet();
            Run(t =>
            {
                using (SqlCommand cmd = new SqlCommand(procName, t.Connection, t))
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = m_CommandTimeout;
                    for (int i = 0; i < names.Length; i++)
                        cmd.Parameters.Add(names[i], types[i], sizes[i]).Value = values[i] ?? DBNull.Value;
                    return adapter.Fill(result);
                }
            });
            dataSet = result;
        }

        internal object SetPreference(object args)
        {
            object[] a = (object[])args;
            return Run(t =>
            {
                bool exists = Scalar(t, "SELECT 1 FROM [dbo].[Preferences] WHERE [ID] = @ID", "@ID", a[0]) != null;
                if (exists && !(bool)a[2])
                    throw new NoaDatabaseCoreException("Preference " + a[0] + " exists and may not be updated");
                return Execute(t, exists ? "UPDATE [dbo].[Preferences] SET [Preference] = @Preference WHERE [ID] = @ID" : "INSERT INTO [dbo].[Preferences] ([ID], [Preference]) VALUES (@ID, @Preference)",
                    "@ID", a[0], "@Preference", Bin((byte[])a[1]));
            });
        }

        internal object GetPreference(object args)
        {
            return Query("SELECT [Preference] FROM [dbo].[Preferences] WHERE [ID] = @ID", r => Field<byte[]>(r, "Preference"), "@ID", ((object[])args)[0]).FirstOrDefault();
        }

        /// <summary>
        /// args: manufacturer id, keys (null: all), call context.
        /// </summary>
        internal object GetManufacturerSetup(object args)
        {
            object[] a = (object[])args;
            string[] keys = (string[])a[1];
            return Query("SELECT [ManufacturerID], [SetupKey], [SetupData] FROM [dbo].[ManufacturerSetup] WHERE [ManufacturerID] = @ManufacturerID ORDER BY [SetupKey]",
                r => new ManufacturerSetup { ManufacturerID = Field<int>(r, "ManufacturerID"), Key = Field<string>(r, "SetupKey"), SetupData = Field<byte[]>(r, "SetupData") }, "@ManufacturerID", a[0])
                .Where(s => keys == null || keys.Contains(s.Key)).ToArray();
        }

        internal object GetManufacturerSetupKeys(object args)
        {
            return Query("SELECT [SetupKey] FROM [dbo].[ManufacturerSetup] WHERE [ManufacturerID] = @ManufacturerID ORDER BY [SetupKey]", r => Field<string>(r, "SetupKey"), "@ManufacturerID", ((object[])args)[0]).ToArray();
        }

        internal object PutManufacturerSetup(object args)
        {
            ManufacturerSetup[] setups = (ManufacturerSetup[])((object[])args)[0];
            return Run(t =>
            {
                foreach (ManufacturerSetup s in setups)
                    Execute(t, "UPDATE [dbo].[ManufacturerSetup] SET [SetupData] = @SetupData WHERE [ManufacturerID] = @ManufacturerID AND [SetupKey] = @SetupKey; " +
                        "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[ManufacturerSetup] ([ManufacturerID], [SetupKey], [SetupData]) VALUES (@ManufacturerID, @SetupKey, @SetupData)",
                        "@ManufacturerID", s.ManufacturerID, "@SetupKey", s.Key, "@SetupData", Bin(s.SetupData));
                return setups.Length;
            });
        }

        #endregion
    }
}
