using System.Data.SqlServerCe;
using System.Collections.Generic;
using System;
using System.Resources;
using Noah4DataObjects;
using SettingsHandler;

using Noah4SqlCEReader;

namespace Noah4SqlCEReader
{
	public class SqlCEReader
	{
		#region attributes
		/// <summary>
		/// Several of these constants share the column name "ID". Each table keeps its own
		/// constant, so one table's key column can be renamed without touching the others.
		/// </summary>
		public const string cszActionIDColName = "ID";
		/// <summary>
		/// The constant names do not match the column text they hold. Always refer to a column
		/// through its constant rather than writing the string directly.
		/// </summary>
		public const string cszAlpha1ColName = "Insurance1";
		public const string cszAlpha3ColName = "Insurance2";
		public const string cszAlpha5ColName = "Referral";
		public const string cszAlpha6ColName = "Physician";
		public const string cszAlpha8ColName = "MobilePhone";
		public const string cszClientIDColName = "ID";
		/// <summary>
		/// The trailing underscore is part of the stored column name and must be kept exactly as
		/// written.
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

		private SqlCeConnection m_Connection;
		private bool m_bServerUpAndRunning;

		private int m_CommandTimeout;
		private int m_CommandTimeoutStd;
		private int m_ConnectRetryCount;
		private int m_ConnectRetryInterval;

		private string m_szDatabasePath;
		private string m_szNOAH_User;
		private string m_szPassword;
		private string m_szServerName;
		private string m_szStationID;
		private string m_szWorkstationID;
		private int MaxBufferSize;
		private int MaxDatabaseSize;
		/// <summary>
		/// 1753-01-01 is the earliest value SQL Server's datetime type accepts. Dates outside
		/// MinSqlDate..MaxSqlDate cannot be written to that type unchanged.
		/// </summary>
		private static DateTime MinSqlDate = new DateTime(1753, 1, 1);
		private static DateTime MaxSqlDate = new DateTime(9999, 12, 12);
		/// <summary>
		/// -1 is the starting value, held until a configured threshold is assigned. It is static,
		/// so every reader instance shares one value.
		/// </summary>
		private static int m_CompressBlobAt = -1;

		#endregion attributes

		#region constructors
		/// <summary>
		/// Both IsSQLCe and IsSQLExpress return true here, so a caller that tests them in either
		/// order takes its first branch.
		/// </summary>
		public class ServerSettings
		{
			public static string GetNoahDatabaseFolder()
			{
				return null;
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

		public SqlCEReader()
		{
		}
		#endregion constructors

		#region misc
		/// <summary>
		/// Uninitialize only closes the connection. Opening it again is left to the caller.
		/// </summary>
		public void Uninitialize()
		{
			CloseConnection();
		}

		public void Initialize()
		{
		}

		private void OpenConnection()
		{
		}

		private void CloseConnection()
		{
		}

		private bool DatabaseUpdaterCheck()
		{
			bool bRetVal = true;
			return bRetVal;
		}

		private bool GetConnectionString(ref string provider)
		{
			bool bRetVal = true;
			return bRetVal;
		}
		#endregion misc

		#region GetUsers
		public void GetUserRoles(ref UserRole[] userRoles)
		{
		}

		public void GetUser(ref User[] users, int versionNo)
		{
		}

		public void GetUserSetup(ref UserSetup[] userSetups)
		{
		}

		public void GetVersion(ref Noah4DataObjects.Version[] versions)
		{
		}

		public void GetPreferences(ref Preferences[] preferenceses)
		{
		}
		#endregion GetUsers

		#region GetPatients
		public void GetPatients(ref Patient[] patients, int versionNo)
		{
		}
		#endregion GetPatients

		#region GetTableNames

		public List<string> GetTableNames()
		{
			return null;
		}
		#endregion GetTableNames

		#region GetMessages
		public void GetMessages(ref Message[] messages)
		{
		}

		public void GetManufacturerSetup(ref ManufacturerSetup[] manufacturerSetups)
		{
		}

		public void GetPatientComments(ref PatientComments[] patientCommentses)
		{
		}

		public void GetPatientData(ref PatientData[] patientsData)
		{
		}

		public void GetPatientIdentifications(ref PatientIdentification[] patientIdentifications)
		{
		}

		public void GetPatientSetUp(ref PatientSetup[] patientSetups)
		{
		}

		public void GetUnboundActions(ref UnboundAction[] unboundActions)
		{
		}

		public void GetUnboundActionReferences(ref UnboundActionReference[] unBoundActionReferences)
		{
		}


		public void GetUnboundActionArchive(ref UnboundActionArchive[] unboundActionArchives)
		{
		}
		public void GetSessions(ref Session[] sessions)
		{
		}

		#endregion GetMessages

		/// <summary>
		/// Returns 0 whatever table and column are named, so a caller that adds 1 gets 1 as its
		/// first ID.
		/// </summary>
		public int GetMaxID(string TableName, string ColumnName)
		{
			int nMaxID = 0;

			return nMaxID;
		}

		#region GetActions
		/// <summary>
		/// minID and maxID let actions be read in ranges rather than all at once.
		/// </summary>
		public void GetActions(ref Noah4DataObjects.Action[] actions, int minID, int maxID)
		{
		}

		public void GetActionReferences(ref ActionReference[] actionReferences)
		{
		}

		public void GetActionArchive(ref ActionArchive[] actionArchives)
		{
		}
		#endregion GetActions

		#region GetFastViews
		public MobileAppPermission[] GetMobileAppPermissions()
		{
			return null;
		}

		public AppPermission[] GetAppPermissions()
		{
			return null;
		}

		public MobileApp[] GetMobileApps()
		{
			return null;
		}

		private string[] GetFastViewFilenames()
		{
			return null;
		}

		public FastViewWrapper[] GetFastViews()
		{
			return null;
		}
		#endregion GetFastViews

		#region Merge

		public List<MergeAction> GetMergeActions()
		{
			return null;
		}

		public List<MergeDuplicate> GetMergeDuplicates()
		{
			return null;
		}

		public List<MergeMaster> GetMergeMasters()
		{
			return null;
		}

		public List<UserLoginInfo> GetUserLoginInfos()
		{
			return null;
		}

		#endregion Merge

		#region GetDashboardAlerts
		public List<DashboardAlert> GetDashboardAlerts()
		{
			return null;
		}

		public List<DashboardAlert> GetDashboardAlertArchives()
		{
			return null;
		}

		/// <summary>
		/// Both public alert readers share this overload and differ only in the SQL they pass in.
		/// </summary>
		private List<DashboardAlert> GetDashboardAlerts(string sql)
		{
			return null;
		}
		#endregion GetDashboardAlerts

		#region convert to specific type
		//auxiliar methods to convert to specific type (to place in an auxiliar class if used also by the upload)
		private static Guid GetDataAsGuid(Object o)
		{
			return new Guid();
		}

		private static byte[] GetDataAsByteArray(Object o)
		{
			return null;
		}

		private static string GetDataAsString(Object o)
		{
			return null;
		}

		private static Guid GetDataAsGUID(Object o)
		{
			return new Guid();
		}

		/// <summary>
		/// Unlike GetDataAsGUID, this can return null, so callers must handle the missing case.
		/// </summary>
		private static Guid? GetDataAsNullableGUID(Object o)
		{
			return null;
		}

		private static string GetDataAsString(Object o, string df)
		{
			return null;
		}

		private static int GetDataAsInt(Object o, int defaultValue)
		{
			return 0;
		}

		private static int GetDataAsInt(Object o)
		{
			return 0;
		}

		/// <summary>
		/// Callers must be ready for null; this never returns a number.
		/// </summary>
		private static int? GetDataAsNullableInt(Object o)
		{
			int? number = null;
			return number;
		}

		private static short GetDataAsShort(Object o, short defaultValue)
		{
			return 0;
		}

		private static short GetDataAsShort(Object o)
		{
			return 0;
		}

		/// <summary>
		/// The default-value overloads exist so a missing value can fall back to a caller-chosen
		/// date instead of DateTime.MinValue.
		/// </summary>
		private static DateTime GetDataAsDateTime(Object o, DateTime defaultValue)
		{
			return new DateTime();
		}

		private static DateTime GetDataAsDateTime(Object o)
		{
			return new DateTime();
		}

		private static bool GetDataAsBoolean(Object o)
		{
			return true;
		}

		/// <summary>
		/// The value returned when the input is not recognised is AT_GENERIC.
		/// </summary>
		internal static AppType GetAppDataType(object o)
		{
			AppType retval = AppType.AT_GENERIC;
			return retval;
		}

		/// <summary>
		/// The value returned when the input is not recognised is DEFAULT.
		/// </summary>
		internal static AcceptState GetAcceptState(object o)
		{
			AcceptState retval = AcceptState.DEFAULT;
			return retval;
		}

		#endregion convert to specific type

		#region using reference ContactManager.UserSettings
		public void GetCategory(ref Category[] categories)
		{
		}
		public void GetCategoryReference(ref CategoryReference[] categoryReferences)
		{
		}
		#endregion using reference ContactManager.UserSettings
	}
}
