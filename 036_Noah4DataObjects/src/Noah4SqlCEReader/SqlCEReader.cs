/*
 * Reads the tables of a SQL Server Compact database file in a given folder into data-object arrays
 * and lists, and reads FastView records from separate files. Construct the reader with a folder,
 * or with the folder from the server settings, then call Initialize before any Get method.
 * Initialize opens m_Connection, retrying on failure, and rejects a file without a Version table.
 * Every query shares that one connection, and most go through Read<T>, which fills one object per
 * row by matching column names to members through reflection and the GetDataAs converters.
 * Uninitialize closes and disposes the connection; Initialize can then open it again.
 */
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Resources;
using Noah4DataObjects;
using NoahDataObjects;
using User = Noah4DataObjects.User;
using Patient = Noah4DataObjects.Patient;
using Session = Noah4DataObjects.Session;
using PatientSetup = Noah4DataObjects.PatientSetup;

using Noah4SqlCEReader;

namespace Noah4SqlCEReader
{
	public class SqlCEReader
	{
		#region attributes
		/// <summary>
		/// Several tables share the key column name "ID", so several of these constants have the
		/// same value.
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

		private SqlCeConnection m_Connection;
		/// <summary>
		/// Set only after the connection is open and the table check has passed; CloseConnection
		/// clears it again.
		/// </summary>
		private bool m_bServerUpAndRunning;

		/// <summary>
		/// The timeout in seconds for each Read&lt;T&gt; command; the constructor sets it to 30 and
		/// nothing shown changes it.
		/// </summary>
		private int m_CommandTimeout;
		private int m_CommandTimeoutStd;
		private int m_ConnectRetryCount;
		/// <summary>
		/// Milliseconds to wait between failed open attempts.
		/// </summary>
		private int m_ConnectRetryInterval;

		private string m_szDatabasePath;
		private string m_szNOAH_User;
		private string m_szPassword;
		private string m_szServerName;
		private string m_szStationID;
		private string m_szWorkstationID;
		/// <summary>
		/// Used for the connection string's Max Buffer Size, which is in KB.
		/// </summary>
		private int MaxBufferSize;
		/// <summary>
		/// Used for Max Database Size, which is in MB; 4091 is the SQL Server Compact upper limit.
		/// </summary>
		private int MaxDatabaseSize;
		private static DateTime MinSqlDate = new DateTime(1753, 1, 1);
		private static DateTime MaxSqlDate = new DateTime(9999, 12, 12);
		private static int m_CompressBlobAt = -1;
		/// <summary>
		/// The Noah 4 SQL Server Compact database in the server's database folder.
		/// </summary>
		public const string DatabaseFileName = "NOAHDatabaseCoreSqlCompact.sdf";

		#endregion attributes

		#region constructors
		public class ServerSettings
		{
			/// <summary>
			/// The server's database folder (CoreUtil's server settings).
			/// </summary>
			public static string GetNoahDatabaseFolder()
			{
				return CoreUtil.ServerSettings.Instance.GetNoahDatabaseFolder();
			}

			public static bool IsSQLCe()
			{
				bool bRetVal = true;
				return bRetVal;
			}

			public static bool IsSQLExpress()
			{
				bool bRetVal = true;
				return bRetVal;
			}
		}

		public SqlCEReader() : this(ServerSettings.GetNoahDatabaseFolder())
		{
		}

		/// <summary>
		/// Reads the database in that folder (a local installation's, or a copy of its backup).
		/// </summary>
		public SqlCEReader(string databasePath)
		{
			// The constructor only stores settings; no connection exists until Initialize.
			m_CommandTimeoutStd = 30;
			m_CommandTimeout = m_CommandTimeoutStd;
			m_ConnectRetryCount = 3;
			m_ConnectRetryInterval = 1000;
			MaxBufferSize = 1024;
			MaxDatabaseSize = 4091;
			m_szDatabasePath = databasePath;
			m_szServerName = Environment.MachineName;
			m_szWorkstationID = Environment.MachineName;
			m_szStationID = Environment.MachineName;
			m_szNOAH_User = "";
			// An empty password means GetConnectionString adds no Password key.
			m_szPassword = "";
		}
		#endregion constructors

		#region misc
		public void Uninitialize()
		{
			CloseConnection();
		}

		public void Initialize()
		{
			// A second call while the reader is open does nothing; after Uninitialize the
			// connection is opened again.
			if (m_bServerUpAndRunning)
				return;
			OpenConnection();
			// When the check fails the connection is closed first, so the flag and the connection
			// stay consistent before the throw.
			if (!DatabaseUpdaterCheck())
			{
				CloseConnection();
				throw new InvalidOperationException("Not a Noah 4 database: " + m_szDatabasePath);
			}
			m_bServerUpAndRunning = true;
		}

		private void OpenConnection()
		{
			string provider = null;
			GetConnectionString(ref provider);
			m_Connection = new SqlCeConnection(provider);
			// Attempt i = 0 always runs; with 3 retries there are up to 4 opens and 3 sleeps of
			// 1000 ms before the last SqlCeException is rethrown. Other exception types propagate
			// immediately.
			for (int i = 0; ; i++)
			{
				try
				{
					m_Connection.Open();
					break;
				}
				catch (SqlCeException)
				{
					if (i >= m_ConnectRetryCount)
						throw;
					System.Threading.Thread.Sleep(m_ConnectRetryInterval);
				}
			}
		}

		private void CloseConnection()
		{
			// Calling this twice is harmless: the second call finds m_Connection null and only
			// clears the flag.
			if (m_Connection != null)
			{
				m_Connection.Close();
				m_Connection.Dispose();
				m_Connection = null;
			}
			m_bServerUpAndRunning = false;
		}

		private bool DatabaseUpdaterCheck()
		{
			// The reader changes nothing: the database must be a Noah 4 one (it has the Version table).
			bool bRetVal = GetTableNames().Contains("Version");
			return bRetVal;
		}

		private bool GetConnectionString(ref string provider)
		{
			// Gives for example "Data Source=<folder>\<DatabaseFileName>;Max Buffer Size=1024;Max
			// Database Size=4091"; the method always returns true.
			provider = "Data Source=" + System.IO.Path.Combine(m_szDatabasePath, DatabaseFileName)
				+ ";Max Buffer Size=" + MaxBufferSize + ";Max Database Size=" + MaxDatabaseSize;
			if (!string.IsNullOrEmpty(m_szPassword))
				provider += ";Password=" + m_szPassword;
			bool bRetVal = true;
			return bRetVal;
		}
		#endregion misc

		#region GetUsers
		public void GetUserRoles(ref UserRole[] userRoles)
		{
			userRoles = Read<UserRole>("SELECT * FROM [UserRole]").ToArray();
		}

		public void GetUser(ref User[] users, int versionNo)
		{
			// The columns the table has are read, so the layout of any database version is read.
			users = Read<User>("SELECT * FROM [Users]").ToArray();
		}

		public void GetUserSetup(ref UserSetup[] userSetups)
		{
			userSetups = Read<UserSetup>("SELECT * FROM [UserSetup]").ToArray();
		}

		public void GetVersion(ref Noah4DataObjects.Version[] versions)
		{
			versions = Read<Noah4DataObjects.Version>("SELECT * FROM [Version]").ToArray();
		}

		public void GetPreferences(ref Preferences[] preferenceses)
		{
			preferenceses = Read<Preferences>("SELECT * FROM [Preferences]").ToArray();
		}
		#endregion GetUsers

		#region GetPatients
		public void GetPatients(ref Patient[] patients, int versionNo)
		{
			// The columns the table has are read, so the layout of any database version is read.
			patients = Read<Patient>("SELECT * FROM [Patients]").ToArray();
		}
		#endregion GetPatients

		#region GetTableNames

		public List<string> GetTableNames()
		{
			List<string> names = new List<string>();
			// Uses m_Connection directly, so OpenConnection must have run; names come back in the
			// order the query returns them.
			using (SqlCeCommand cmd = new SqlCeCommand("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES", m_Connection))
			using (SqlCeDataReader rdr = cmd.ExecuteReader())
			{
				while (rdr.Read())
					names.Add(rdr.GetString(0));
			}
			return names;
		}
		#endregion GetTableNames

		#region GetMessages
		public void GetMessages(ref Message[] messages)
		{
			messages = Read<Message>("SELECT * FROM [Messages]").ToArray();
		}

		public void GetManufacturerSetup(ref ManufacturerSetup[] manufacturerSetups)
		{
			manufacturerSetups = Read<ManufacturerSetup>("SELECT * FROM [ManufacturerSetup]").ToArray();
		}

		public void GetPatientComments(ref PatientComments[] patientCommentses)
		{
			patientCommentses = Read<PatientComments>("SELECT * FROM [PatientComments]").ToArray();
		}

		public void GetPatientData(ref PatientData[] patientsData)
		{
			patientsData = Read<PatientData>("SELECT * FROM [PatientData]").ToArray();
		}

		public void GetPatientIdentifications(ref PatientIdentification[] patientIdentifications)
		{
			patientIdentifications = Read<PatientIdentification>("SELECT * FROM [PatientIdentification]").ToArray();
		}

		public void GetPatientSetUp(ref PatientSetup[] patientSetups)
		{
			patientSetups = Read<PatientSetup>("SELECT * FROM [PatientSetup]").ToArray();
		}

		public void GetUnboundActions(ref UnboundAction[] unboundActions)
		{
			unboundActions = Read<UnboundAction>("SELECT * FROM [UnboundActions]").ToArray();
		}

		public void GetUnboundActionReferences(ref UnboundActionReference[] unBoundActionReferences)
		{
			unBoundActionReferences = Read<UnboundActionReference>("SELECT * FROM [UnboundActionReferences]").ToArray();
		}


		public void GetUnboundActionArchive(ref UnboundActionArchive[] unboundActionArchives)
		{
			unboundActionArchives = Read<UnboundActionArchive>("SELECT * FROM [UnboundActionArchive]").ToArray();
		}
		public void GetSessions(ref Session[] sessions)
		{
			sessions = Read<Session>("SELECT * FROM [Session]").ToArray();
		}

		#endregion GetMessages

		/// <summary>
		/// The highest value in the column, 0 for an empty table, so a caller that adds 1 gets 1
		/// as its first ID.
		/// </summary>
		public int GetMaxID(string TableName, string ColumnName)
		{
			int nMaxID = 0;
			// MAX over an empty table returns DBNull, which GetDataAsInt turns into the 0.
			using (SqlCeCommand cmd = new SqlCeCommand("SELECT MAX([" + ColumnName + "]) FROM [" + TableName + "]", m_Connection))
				nMaxID = GetDataAsInt(cmd.ExecuteScalar(), 0);
			return nMaxID;
		}

		#region GetActions
		public void GetActions(ref Noah4DataObjects.Action[] actions, int minID, int maxID)
		{
			// Both bounds are inclusive, so minID 1 and maxID 100 read IDs 1 through 100 in
			// ascending order; the bounds go to Read as name and value pairs.
			actions = Read<Noah4DataObjects.Action>("SELECT * FROM [Actions] WHERE [ID] >= @MinID AND [ID] <= @MaxID ORDER BY [ID]", "@MinID", minID, "@MaxID", maxID).ToArray();
		}

		public void GetActionReferences(ref ActionReference[] actionReferences)
		{
			actionReferences = Read<ActionReference>("SELECT * FROM [ActionReferences]").ToArray();
		}

		public void GetActionArchive(ref ActionArchive[] actionArchives)
		{
			actionArchives = Read<ActionArchive>("SELECT * FROM [ActionArchive]").ToArray();
		}
		#endregion GetActions

		#region GetFastViews
		public MobileAppPermission[] GetMobileAppPermissions()
		{
			return Read<MobileAppPermission>("SELECT * FROM [MobileAppPermission]").ToArray();
		}

		public AppPermission[] GetAppPermissions()
		{
			return Read<AppPermission>("SELECT * FROM [AppPermissions]").ToArray();
		}

		public MobileApp[] GetMobileApps()
		{
			return Read<MobileApp>("SELECT * FROM [MobileApps]").ToArray();
		}

		private string[] GetFastViewFilenames()
		{
			// One file an action, named by the action's ID, in the FastViews folder of the database folder.
			string folder = System.IO.Path.Combine(m_szDatabasePath, "FastViews");
			// A missing folder gives an empty array rather than an exception.
			return System.IO.Directory.Exists(folder) ? System.IO.Directory.GetFiles(folder, "*.fv") : new string[0];
		}

		public FastViewWrapper[] GetFastViews()
		{
			List<FastViewWrapper> fastViews = new List<FastViewWrapper>();
			foreach (string file in GetFastViewFilenames())
			{
				int actionID;
				DateTime createDate, lastModifiedDate;
				byte[] data;
				int format, version;
				// A file is skipped without error when its name is not an integer or Deserialize
				// returns false; the order follows GetFiles and is not sorted.
				if (int.TryParse(System.IO.Path.GetFileNameWithoutExtension(file), out actionID)
					&& CommonUtil.FastViewSerializer.Deserialize(file, out createDate, out data, out format, out lastModifiedDate, out version))
				{
					FastView fv = new FastView { CreateDate = createDate, Data = data, Format = (FastView.DataFormat)format, LastModifiedDate = lastModifiedDate, Version = version };
					// The wrapper holds the same values twice: inside FastView and in its own
					// properties.
					fastViews.Add(new FastViewWrapper { ActionID = actionID, FastView = fv, CreateDate = createDate, Data = data, Format = fv.Format, LastModifiedDate = lastModifiedDate, Version = version });
				}
			}
			return fastViews.ToArray();
		}
		#endregion GetFastViews

		#region Merge

		/// <summary>
		/// These Merge readers return the List from Read directly instead of filling a ref array.
		/// </summary>
		public List<MergeAction> GetMergeActions()
		{
			return Read<MergeAction>("SELECT * FROM [MergeActions]");
		}

		public List<MergeDuplicate> GetMergeDuplicates()
		{
			return Read<MergeDuplicate>("SELECT * FROM [MergeDuplicates]");
		}

		public List<MergeMaster> GetMergeMasters()
		{
			return Read<MergeMaster>("SELECT * FROM [MergeMasters]");
		}

		public List<UserLoginInfo> GetUserLoginInfos()
		{
			return Read<UserLoginInfo>("SELECT * FROM [UserLoginInfo]");
		}

		#endregion Merge

		#region GetDashboardAlerts
		public List<DashboardAlert> GetDashboardAlerts()
		{
			return GetDashboardAlerts("SELECT * FROM [DashboardAlerts]");
		}

		public List<DashboardAlert> GetDashboardAlertArchives()
		{
			return GetDashboardAlerts("SELECT * FROM [ArchivedDashboardAlerts]");
		}

		/// <summary>
		/// The live and archived alert tables share the DashboardAlert shape, so one reader serves
		/// both.
		/// </summary>
		private List<DashboardAlert> GetDashboardAlerts(string sql)
		{
			return Read<DashboardAlert>(sql);
		}
		#endregion GetDashboardAlerts

		#region convert to specific type
		//auxiliar methods to convert to specific type (to place in an auxiliar class if used also by the upload)
		private static Guid GetDataAsGuid(Object o)
		{
			if (o == null || o is DBNull)
				return Guid.Empty;
			// Unlike Utility.GetDataAsGuid, this overload also accepts a byte array, which new
			// Guid needs to be exactly 16 bytes long.
			return o is Guid ? (Guid)o : o is byte[] ? new Guid((byte[])o) : new Guid(o.ToString());
		}

		private static byte[] GetDataAsByteArray(Object o)
		{
			return o as byte[];
		}

		private static string GetDataAsString(Object o)
		{
			return GetDataAsString(o, null);
		}

		private static Guid GetDataAsGUID(Object o)
		{
			return GetDataAsGuid(o);
		}

		private static Guid? GetDataAsNullableGUID(Object o)
		{
			if (o == null || o is DBNull)
				return null;
			// Keeps DBNull (null) apart from a stored Guid.Empty, which GetDataAsGUID would merge.
			return GetDataAsGuid(o);
		}

		private static string GetDataAsString(Object o, string df)
		{
			if (o == null || o is DBNull)
				return df;
			return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static int GetDataAsInt(Object o, int defaultValue)
		{
			// DBNull and null go to the default; otherwise the same conversion as
			// GetDataAsNullableInt, with its rounding and OverflowException.
			int? number = GetDataAsNullableInt(o);
			return number.HasValue ? number.Value : defaultValue;
		}

		private static int GetDataAsInt(Object o)
		{
			return GetDataAsInt(o, 0);
		}

		/// <summary>
		/// Callers must be ready for null: a database null gives no number.
		/// </summary>
		private static int? GetDataAsNullableInt(Object o)
		{
			int? number = null;
			if (o != null && !(o is DBNull))
				number = Convert.ToInt32(o, System.Globalization.CultureInfo.InvariantCulture);
			return number;
		}

		private static short GetDataAsShort(Object o, short defaultValue)
		{
			if (o == null || o is DBNull)
				return defaultValue;
			return Convert.ToInt16(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static short GetDataAsShort(Object o)
		{
			return GetDataAsShort(o, 0);
		}

		private static DateTime GetDataAsDateTime(Object o, DateTime defaultValue)
		{
			if (o == null || o is DBNull)
				return defaultValue;
			return Convert.ToDateTime(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static DateTime GetDataAsDateTime(Object o)
		{
			return GetDataAsDateTime(o, DateTime.MinValue);
		}

		private static bool GetDataAsBoolean(Object o)
		{
			if (o == null || o is DBNull)
				return false;
			// Numbers give true when nonzero, and strings must read "True" or "False" in any case.
			return Convert.ToBoolean(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value returned when the input is not recognised is GeneralApp.
		/// </summary>
		internal static AppType GetAppDataType(object o)
		{
			AppType retval = AppType.GeneralApp;
			int? i = GetDataAsNullableInt(o);
			// A null or a number not in the enum, for example 99, leaves GeneralApp.
			if (i.HasValue && Enum.IsDefined(typeof(AppType), i.Value))
				retval = (AppType)i.Value;
			return retval;
		}

		/// <summary>
		/// The value returned when the input is not recognised is Undefined.
		/// </summary>
		internal static AcceptState GetAcceptState(object o)
		{
			AcceptState retval = AcceptState.Undefined;
			int? i = GetDataAsNullableInt(o);
			// Same rule as GetAppDataType: DBNull or an undefined number gives Undefined.
			if (i.HasValue && Enum.IsDefined(typeof(AcceptState), i.Value))
				retval = (AcceptState)i.Value;
			return retval;
		}

		#endregion convert to specific type

		#region using reference ContactManager.UserSettings
		public void GetCategory(ref Category[] categories)
		{
			categories = Read<Category>("SELECT * FROM [Categories]").ToArray();
		}
		public void GetCategoryReference(ref CategoryReference[] categoryReferences)
		{
			// The LEFT OUTER JOIN keeps references whose category row is missing; their Category
			// column is DBNull. The alias names the column Category so SetMember can match it to a
			// member.
			categoryReferences = Read<CategoryReference>("SELECT r.[PatientId], r.[CategoryId], c.[Name] AS [Category] FROM [CategoryReference] r "
				+ "LEFT OUTER JOIN [Categories] c ON c.[id] = r.[CategoryId]").ToArray();
		}
		#endregion using reference ContactManager.UserSettings
	
		#region read rows
		/// <summary>
		/// One object a row: each column goes to the property (or field) of its name, converted
		/// by the GetDataAs helpers; columns the type lacks are left out. Parameters come as name,
		/// value pairs.
		/// </summary>
		private List<T> Read<T>(string sql, params object[] args) where T : new()
		{
			List<T> list = new List<T>();
			using (SqlCeCommand cmd = new SqlCeCommand(sql, m_Connection))
			{
				cmd.CommandTimeout = m_CommandTimeout;
				// Arguments are taken in name and value pairs while two remain; ("@MinID", 1,
				// "@MaxID", 100) adds two parameters, and an odd last argument is ignored.
				for (int i = 0; i + 1 < args.Length; i += 2)
					cmd.Parameters.AddWithValue((string)args[i], args[i + 1]);
				using (SqlCeDataReader rdr = cmd.ExecuteReader())
				{
					while (rdr.Read())
					{
						T item = new T();
						// The member lookup runs for every cell, and a column with no matching
						// member is skipped.
						for (int i = 0; i < rdr.FieldCount; i++)
							SetMember(item, rdr.GetName(i), rdr.GetValue(i));
						list.Add(item);
					}
				}
			}
			return list;
		}

		private static void SetMember(object item, string name, object value)
		{
			// IgnoreCase lets a column "id" fill a property "ID"; only public instance members are
			// matched.
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
			PropertyInfo property = item.GetType().GetProperty(name, flags);
			// A writable property takes priority; a read-only one falls through to a field of the
			// same name, and with neither the value is dropped.
			if (property != null && property.CanWrite)
			{
				property.SetValue(item, GetDataAs(property.PropertyType, value), null);
				return;
			}
			FieldInfo field = item.GetType().GetField(name, flags);
			if (field != null)
				field.SetValue(item, GetDataAs(field.FieldType, value));
		}

		private static object GetDataAs(Type t, object o)
		{
			// Types are matched exactly, which is why int? and Guid? have their own checks. DBNull
			// becomes 0, null, false, DateTime.MinValue or Guid.Empty depending on the target
			// type.
			if (t == typeof(int)) return GetDataAsInt(o);
			if (t == typeof(int?)) return GetDataAsNullableInt(o);
			if (t == typeof(short)) return GetDataAsShort(o);
			if (t == typeof(string)) return GetDataAsString(o);
			if (t == typeof(DateTime)) return GetDataAsDateTime(o);
			if (t == typeof(bool)) return GetDataAsBoolean(o);
			if (t == typeof(byte[])) return GetDataAsByteArray(o);
			if (t == typeof(Guid)) return GetDataAsGUID(o);
			if (t == typeof(Guid?)) return GetDataAsNullableGUID(o);
			if (t == typeof(AppType)) return GetAppDataType(o);
			if (t == typeof(AcceptState)) return GetAcceptState(o);
			// Other enums get the raw number through Enum.ToObject, which does not check that it
			// is defined, so 7 becomes (T)7; DBNull gives 0.
			if (t.IsEnum) return Enum.ToObject(t, GetDataAsInt(o));
			// Any type not listed receives the provider's value as it is, with DBNull turned into
			// null.
			return o is DBNull ? null : o;
		}
		#endregion read rows
	}
}
