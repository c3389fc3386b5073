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
    /// <summary>
    /// Reads and writes the import's patients, users, sessions and actions in a local SQL Server
    /// Compact database.
    /// </summary>
    public class NoahDatabaseCe : NoahDatabaseIF
    {
        #region Constants
        /// <summary>
        /// Action, client, session, user and product tables each name their key column "ID", so
        /// these constants share one value.
        /// </summary>
        public const string cszActionIDColName = "ID";
        public const string cszAlpha1ColName = "Insurance1";
        public const string cszAlpha3ColName = "Insurance2";
        public const string cszAlpha5ColName = "Referral";
        public const string cszAlpha6ColName = "Physician";
        public const string cszAlpha8ColName = "MobilePhone";
        public const string cszClientIDColName = "ID";
        /// <summary>
        /// The trailing underscore keeps these column names from clashing with SQL reserved words
        /// such as GROUP, LEVEL and TYPE.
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
        #endregion

        #region State flags
        private bool m_bServerUpAndRunning;

        #endregion

        /// <summary>
        /// Lowest date a SQL Server datetime column accepts; earlier values must not be written as
        /// dates.
        /// </summary>
        static DateTime MinSqlDate = new DateTime(1753, 1, 1);
        /// <summary>
        /// Upper date bound used with MinSqlDate when deciding whether a date can be stored.
        /// </summary>
        static DateTime MaxSqlDate = new DateTime(9999, 12, 12);

        /// <summary>
        /// Shared by every instance; -1 is its starting value before anything sets a blob size
        /// threshold.
        /// </summary>
        static int m_CompressBlobAt = -1;

        /// <summary>
        /// Two timeouts are kept so a longer timeout can be set for slow commands and the standard
        /// one restored afterwards.
        /// </summary>
        private int m_CommandTimeout, m_CommandTimeoutStd;

        private SqlCeConnection m_Connection;

        private int m_ConnectRetryCount;
        private int m_ConnectRetryInterval;

        /// <summary>
        /// Holds only the folder; the file name is kept separately.
        /// </summary>
        private string m_szDatabasePath; //just the path to the database, without the file name
        private string m_szNOAH_User; //user to login to database
        private string m_szPassword; //password to login to database
        private string m_szServerName; //computername the server is on
        private string m_szStationID;
        private string m_szWorkstationID;

        private int MaxBufferSize;
        private int MaxDatabaseSize;

        #region Public Definitions

        public void Uninitialize()
        {
        }

        public void Initialize()
        {
        }

        #endregion

        private bool DatabaseUpdaterCheck()
        {
            return true;
        }

        public NoahDatabaseCe()
        {
        }

        private void UpdateDataSet(SqlCeDataAdapter da, DataSet ds, string TableName, bool bDoBuildCommands)
        {
        }

        protected static void OnRowUpdated(object sender, SqlCeRowUpdatedEventArgs args)
        {
        }

        private bool GetConnectionString(ref string provider)
        {
            return true;
        }

        private void BuildCommands(SqlCeDataAdapter da)
        {
        }

        private void TestDatabaseUpAndRunning(SqlCeConnection conn)
        {
        }

        private void OpenConnection()
        {
        }

        private void CloseConnection()
        {
        }

        private string PutInDatabaseAndOwner(string instr)
        {
            return null;
        }

        /// <summary>
        /// Empties the local compact database and then compacts the file.
        /// </summary>
        public void DeleteAndCompact()
        {
        }

        public int PutUser(string Initials)
        {
            return 0;
        }

        public bool HasUser(string Initials)
        {
            return true;
        }

        public int GetUserFromUserInitials(string Initials)
        {
            return 0;
        }

        public Noah4User GetUser(int userid)
        {
            return null;
        }

        public List<Noah4Patient> GetPatients()
        {
            return null;
        }

        public Noah4Patient GetPatient(int PatientID)
        {
            return null;
        }

        public List<int> GetActionReferences(int actionid)
        {
            return null;
        }

        public List<Noah4Action> GetActionsForSession(int sessionid)
        {
            return null;
        }

        public List<Noah4Session> GetSessionsForPatient(int patientid)
        {
            return null;
        }

        private Noah4Patient CreatePatientFromDataRow(DataRow dr)
        {
            return null;
        }

        public void PutPatient(Noah4Patient p)
        {
        }

        public void DeletePatient(int PatientID)
        {
        }

        /// <summary>
        /// The session id is passed by reference so the caller can receive the id of the session
        /// that was found or created.
        /// </summary>
        public void GetOrPutSession(ref int sessionid, int patientid, DateTime createdate)
        {
        }

        public void PutActionReference(int l_UniqueID, int l_RefUniqueID)
        {
        }

        /// <summary>
        /// Looks up an existing action by session, user, data type and creation date so an import
        /// can merge into it instead of adding a duplicate.
        /// </summary>
        public int GetActionIdForImportMerge(int sessionid, int userid, int datatypecode, DateTime createdate)
        {
            return 0;
        }

        public DataSet GetActionFromID(int id)
        {
            return null;
        }

        /// <summary>
        /// Sets action to null before returning, since an out parameter must always be assigned.
        /// </summary>
        public void GetActionFromID(int id, out Noah4Action action)
        {
            action = null;
        }

        public void PutAction(DataSet ds)
        {
        }

        public void GetActionAllFields(int lActionID, DataSet ds)
        {
        }

        public void PutAction(ref Noah4Action action)
        {
        }

        /// <summary>
        /// Returns object rather than DateTime so a value outside the SQL range can be passed on as
        /// something other than a date.
        /// </summary>
        public static object ToSqlDateTime(DateTime dt)
        {
            return null;
        }

        private bool IsValidSqlDateTime(DateTime dt)
        {
            return true;
        }

        public static void GetPublicActionData(ref object PublicData, DataRow row)
        {
        }

        public static void GetPublicActionData(ref object PublicData, ref DataRow row)
        {
        }

        /// <summary>
        /// The byte[] overloads sit next to the object overloads; overload resolution picks one by
        /// the static type of the argument.
        /// </summary>
        public static void GetPublicActionData(ref byte[] PublicData, ref DataRow row)
        {
        }

        public static void GetPrivateActionData(ref object PrivateData, DataRow row)
        {
        }

        public static void GetPrivateActionData(ref byte[] PrivateData, DataRow row)
        {
        }

        public static void PutPublicActionData(ref object PublicData, ref DataRow row)
        {
        }

        public static void PutPrivateActionData(ref object PrivateData, ref DataRow row)
        {
        }

        public static void PutPublicActionData(ref byte[] PublicData, ref DataRow row)
        {
        }

        public static void PutPrivateActionData(ref byte[] PrivateData, ref DataRow row)
        {
        }

        /// <summary>
        /// These readers turn a raw column value into a typed one; the overloads with a default
        /// argument take the value to use when the column holds nothing usable.
        /// </summary>
        private static Guid GetDataAsGuid(object o)
        {
            return default(Guid);
        }

        private static byte[] GetDataAsByteArray(object o)
        {
            return null;
        }

        private static string GetDataAsString(object o)
        {
            return null;
        }

        private static string GetDataAsString(object o, string df)
        {
            return null;
        }

        private static int GetDataAsInt(object o, int defaultValue)
        {
            return 0;
        }

        private static int GetDataAsInt(object o)
        {
            return 0;
        }

        private static short GetDataAsShort(object o, short defaultValue)
        {
            return 0;
        }

        private static short GetDataAsShort(object o)
        {
            return 0;
        }

        private static DateTime GetDataAsDateTime(object o, DateTime defaultValue)
        {
            return default(DateTime);
        }

        private static DateTime GetDataAsDateTime(object o)
        {
            return default(DateTime);
        }

        private static bool GetDataAsBoolean(object o)
        {
            return true;
        }

        private static object GetSQLData(string s)
        {
            return null;
        }

        private static object GetSQLData(DateTime dt)
        {
            return null;
        }
    }
}
