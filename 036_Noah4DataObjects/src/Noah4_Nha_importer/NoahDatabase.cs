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
        }

        /// <summary>
        /// Uninitialize and Initialize form a pair around the connection's lifetime.
        /// </summary>
        public void Uninitialize()
        {
        }

        public void Initialize()
        {
        }

        private bool DatabaseUpdaterCheck()
        {
            return true;
        }

        /// <summary>
        /// bDoBuildCommands decides whether BuildCommands generates the adapter's commands before
        /// the update.
        /// </summary>
        private void UpdateDataSet(SqlDataAdapter da, DataSet ds, string TableName, bool bDoBuildCommands)
        {
        }

        /// <summary>
        /// This is the Method for the SqlRowUpdatedEvent, 
        /// gets called when a row has been commited for writing
        /// Here we extract the primary key for setting the Action-id
        /// Attention: This will only happen for inserts!! (new actions).
        /// </summary>
        protected static void OnRowUpdated(object sender, SqlRowUpdatedEventArgs args)
        {
        }


        private string GetLoginAccount(bool UseSqlAuthentication)
        {
            return null;
        }

        private string GetDataSource(string servername)
        {
            return null;
        }

        private bool GetProvider(ref string provider)
        {
            return true;
        }
        
 

        private void BuildCommands(SqlDataAdapter da)
        {
        }

        private void TestDatabaseUpAndRunning(SqlConnection conn)
        {
        }

        private void OpenConnection()
        {
        }

        private void CloseConnection()
        {
        }

        /// <summary>
        /// Appends the name of the database to the front of an object and the dbo prefix. Db.dbo.ObjectName. 
        /// This should improve the performance when creating execution plans.
        /// </summary>
        /// <param name="instr"></param>
        /// <returns></returns>
        private string PutInDatabaseAndOwner(string instr)
        {
            // As shown, returns null for any input, so callers get no prefixed name.
            return null;
        }


        /// <summary>
        /// Delete the database and create a new one.
        /// </summary>
        public void DeleteAndCompact()
        {
        }

        /// <summary>
        /// Puts a new User into the Database
        /// </summary>
        /// <param name="Initials"></param>
        /// <returns></returns>
        public int PutUser(String Initials)
        {
            // As shown, always returns user ID 0 whatever the initials are.
            return 0;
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
            // As shown, reports true for any initials, including null or empty ones.
            return true;
        }


        /// <summary>
        /// Returns the Userid for a given User-Initial
        /// </summary>
        /// <param name="Initials"></param>
        /// <returns></returns>
        public int GetUserFromUserInitials(string Initials)
        {
            return 0;
        }

 


        /// <summary>
        /// Gets the User for a User ID.
        /// </summary>
        /// <returns></returns>
        public Noah4User GetUser(int userid)
        {
            return null;
        }


        /// <summary>
        /// Gets a List of all Patients
        /// </summary>
        /// <returns></returns>
        public List<Noah4Patient> GetPatients()
        {
            return null;
        }

        /// <summary>
        /// Gets the Data of a Patient by PatientID
        /// </summary>
        /// <param name="PatientID"></param>
        /// <returns></returns>
        public Noah4Patient GetPatient(int PatientID)
        {
            return null;
        }

        /// <summary>
        /// Gets all Action-Reference-IDs for a given UniqueActionID.
        /// </summary>
        /// <param name="ActionID">Action-ID</param>
        /// <returns>List of ReferencedActionIDs</returns>
        public List<int> GetActionReferences(int actionid)
        {
            return null;
        }

        /// <summary>
        /// Gets the Actions for this SessionID
        /// </summary>
        /// <param name="sessionid"></param>
        /// <returns></returns>
        public List<Noah4Action> GetActionsForSession(int sessionid)
        {
            return null;
        }

        /// <summary>
        /// Get the Session-ID for this patientid.
        /// </summary>
        /// <returns></returns>
        public List<Noah4Session> GetSessionsForPatient(int patientid)
        {
            return null;
        }


        private Noah4Patient CreatePatientFromDataRow(DataRow dr)
        {
            return null;
        }

        /// <summary>
        /// Puts or updates the Data of the Patient
        /// </summary>
        /// <param name="patient"></param>
        public void PutPatient(Noah4Patient patient)
        {
        }

        /// <summary>
        /// Delete the Actions & Patient with the PatientID
        /// </summary>
        /// <param name="PatientID"></param>
        public void DeletePatient(int PatientID)
        {
        }

 
        /// <summary>
        /// Create or Get a SessionID
        /// </summary>
        /// <param name="createdate"></param>
        public void GetOrPutSession(ref int sessionid, int patientid, DateTime createdate)
        {
        }

        /// <summary>
        /// Put an Action-Reference (not a "new" reference)

        /// </summary>
        /// <param name="ActionID"></param>
        /// <param name="RefActionID"></param>
        public void PutActionReference(int l_UniqueID, int l_RefUniqueID)
        {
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
            return 0;
        }

        /// <summary>
        /// Get Data from a Dataset with the Data of this action.
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Data.DataSet GetActionFromID(int id)
        {
            return null;
        }

        /// <summary>
        /// Get Data from a Dataset with the Data of this action.
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public void GetActionFromID(int id, out Noah4Action action)
        {
            // The out parameter is always assigned, here to null.
            action = null;
        }

        /// <summary>
        /// Puts Data into an Action which was retrieved in a Dataset.
        /// 
        /// </summary>
        /// <param name="action"></param>
        public void PutAction(System.Data.DataSet ds)
        {
        }

        /// <summary>
        /// Find an action by ID and format all its information (Mostly for SessionBrowser)
        /// </summary>
        public void GetActionAllFields(int lActionID, System.Data.DataSet ds)
        {
        }
        /// <summary>
        /// Puts Data into an Action.
        /// 
        /// </summary>
        /// <param name="action"></param>
        public void PutAction(ref Noah4Action action)
        {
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
            // The return type is object, so both a DateTime and a DBNull-style value can be
            // returned.
            return null;
        }

        /// <summary>
        /// Intended to check the date against MinSqlDate and MaxSqlDate; as shown it returns true
        /// for every date.
        /// </summary>
        private bool IsValidSqlDateTime(DateTime dt)
        {
            return true;
        }

        /// <summary>
        /// Gets the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPublicActionData(ref object PublicData, DataRow row)
        {
        }

        /// <summary>
        /// Gets the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPublicActionData(ref object PublicData, ref DataRow row)
        {
        }

        /// <summary>
        /// Gets the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPublicActionData(ref byte[] PublicData, ref DataRow row)
        {
        }

        /// <summary>
        /// Gets the PrivateData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPrivateActionData(ref object PrivateData, DataRow row)
        {
        }

        /// <summary>
        /// Gets the PrivateData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void GetPrivateActionData(ref byte[] PrivateData, DataRow row)
        {
        }

        /// <summary>
        /// Puts the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void PutPublicActionData(ref object PublicData, ref DataRow row)
        {
        }

        /// <summary>
        /// Puts the PrivateData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void PutPrivateActionData(ref object PrivateData, ref DataRow row)
        {
        }

        /// <summary>
        /// Puts the PublicData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void PutPublicActionData(ref byte[] PublicData, ref DataRow row)
        {
        }

        /// <summary>
        /// Puts the PrivateData
        /// </summary>
        /// <param name="PublicData"></param>
        /// <param name="row"></param>
        public static void PutPrivateActionData(ref byte[] PrivateData, ref DataRow row)
        {
        }

        /// <summary>
        /// Converts the ab item into GUID.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static Guid GetDataAsGuid(object o)
        {
            // new Guid() is Guid.Empty, so as shown every input converts to the empty GUID.
            return new Guid();
        }

        /// <summary>
        /// Converts the ab item into a byte array.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static byte[] GetDataAsByteArray(object o)
        {
            return null;
        }


        /// <summary>
        /// Converts the ab item into a string if it was a null sting call with a default
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GetDataAsString(object o)
        {
            return null;
        }

        /// <summary>
        /// Converts the ab item into a string if it was a null sting then return the default
        /// </summary>
        /// <param name="o"></param>
        /// <param name="df"></param>
        /// <returns></returns>
        private static string GetDataAsString(object o, string df)
        {
            return null;
        }

        /// <summary>
        /// Converts the ab item into an ingeger 
        /// </summary>
        /// <param name="o"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static int GetDataAsInt(object o, int defaultValue)
        {
            // As shown, returns 0 rather than defaultValue.
            return 0;
        }


        /// <summary>
        /// Converts the ab item into an ingeger 
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static int GetDataAsInt(object o)
        {
            return 0;
        }

        /// <summary>
        /// Converts the ab item into an ingeger 
        /// </summary>
        /// <param name="o"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static short GetDataAsShort(object o, short defaultValue)
        {
            return 0;
        }

        /// <summary>
        /// Converts the ab item into an ingeger 
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static short GetDataAsShort(object o)
        {
            return 0;
        }

        /// <summary>
        /// Converts the ab item into a DateTime 
        /// </summary>
        /// <param name="o"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static DateTime GetDataAsDateTime(object o, DateTime defaultValue)
        {
            return new DateTime();
        }

        /// <summary>
        /// Converts the ab item into a DateTime 
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static DateTime GetDataAsDateTime(object o)
        {
            return new DateTime();
        }

        private static bool GetDataAsBoolean(object o)
        {
            return true;
        }

        /// <summary>
        /// Convert a String into SQL-Datatype.
        /// ListView Datatype -> SQL-Datatype
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static object GetSQLData(string s)
        {
            // Returns object, so a string can map to DBNull or a typed SQL value.
            return null;
        }

        /// <summary>
        /// Convert a String into SQL-Datatype.
        /// ListView Datatype -> SQL-Datatype
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static object GetSQLData(DateTime dt)
        {
            return null;
        }

    } // NoahDatabase
} // Noah4_Nha_importer
