using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Transactions;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using NoahSystemCS_SharedLib;
using System.Security.Cryptography;
using System.IO.Pipes;
using log4net;
using System.Xml.Serialization;
using System.Globalization;
using NoahDataObjects;
using System.Net.Mail;
using System.Threading;
using System.ServiceProcess;
using System.Timers;
using NoahWebIntegration.Noah_WELVOLIA_WebExport;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml.Schema;
using System.Xml.XPath;
using NoahDataInterfaces;
using CommonUtil;
using NOAHBSIntegServerDBCore;
using NoahWeb;
using System.Xml;
using CoreUtil;
using System.Runtime.CompilerServices;
using System.Reflection;


namespace NoahWebIntegration
{
    [Serializable]
    public class PatientSessionActions
    {
        public Noah4Patient Patient { get; set; }
        public List<Noah4Action> Actions { get; set; }
        public Noah4Session Session { get; set; }
        string bestpid;
        public string Bestpid { get => null; set { } }
    }

    public class ActionType
    {
        private string actionName;
        private short dataTypeCode;

        public string ActionName
        {
            get { return null; }
            set { }
        }

        public short DataTypeCode
        {
            get { return 0; }
            set { }
        }
    }

    public class NoahWebIntegrationManager : IDisposable
    {
        #region Member Variables
        private static readonly ILog _log;

        /// <summary>
        /// Static so that HIPAA log initialisation is shared by the whole process. The static
        /// constructor triggers it.
        /// </summary>
        static volatile bool HIPAALogInitCalled = false;
        static volatile string ComputerName = "";

        NOAHBSIntegHost _NOAHBSIntegHost;
        int _InboxId;

        WebTransmitter transmitter;

        SmtpClient smtClient;
        ConfigurationSettings _ConfigurationSettings;
        ImportConfigurationSettings _ImportConfigurationSettings;
        EmailConfigurationSettings _EmailConfigurationSettings;
        PatientRecordTransferSettings _PatientRecordTransferSettings;

        static volatile int _noahVersionMajor = 4;
        static volatile int _noahVersionMinor = 9;
        static volatile int _noahVersionBuild = 0;
        static volatile int _noahVersionPrivate = 0;

        System.Timers.Timer _surveillancetimer = null;

        private IWebDatabaseCallback m_DatabaseCallback;
        private bool disposed = false;
        private object LicenseInitilalizeLock = new object();
        private readonly object ReloadLicenseLock = new object();
        private bool bInReloadLicense = false;
        private bool bReloadLicense = false;
        bool ax;
        WELVOLIALicenseManager lic;
        string _CustomMetaDataAssemblyName = null;
        string _CustomMetaDataControlName = null;
        string _CustomMetaDataAssemblyVersion = null;
        byte[] _CustomMetaDataAssembly = null;
        #endregion

        #region Export Thread

        internal class PendingExportAction
        {
            internal bool IsSame(PendingExportAction b)
            {
                return true;
            }
            internal DateTime LastTime;
            internal int PatientID;
            internal int[] ActionIDs;
            internal string NoahSiteID;
            internal string NoahUserID;
            internal string BusinessSystemUserID;
            internal byte[] customwebdata;
        }

        /// <summary>
        /// The pending export queue is static, so all manager instances in the process share it.
        /// Every access must hold PendingExportsLockObject.
        /// </summary>
        private static readonly object PendingExportsLockObject = new object();
        private static readonly List<PendingExportAction> pendingexports = new List<PendingExportAction>();

        /// <summary>
        /// A fixed en-US culture keeps dates and numbers formatted the same way regardless of the
        /// machine's regional settings.
        /// </summary>
        private static readonly CultureInfo MyCultureInfo = new CultureInfo("en-US");

        #endregion

        #region Job list management
        internal class JobStatus
        {
            internal Thread thread;
            /// <summary>
            /// A new job starts in the in-process state until its status is set explicitly.
            /// </summary>
            internal int Status = (int)BesQueryResults.InProcess;
        }

        /// <summary>
        /// Guards JobList. Jobs are keyed by job id, and each manager instance keeps its own list.
        /// </summary>
        private readonly object JobListLockObject = new object();
        private readonly Dictionary<string, JobStatus> JobList = new Dictionary<string, JobStatus>();

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once per process, before any instance exists. It sets up logging that every
        /// instance and the static helpers share.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static NoahWebIntegrationManager()
        {
            // allow the app to find a process id
            GlobalContext.Properties["NA-ProcessID"] = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            // log errors on a separate file
            FileInfo fi = new FileInfo(log4net.Util.SystemInfo.AssemblyShortName(Assembly.GetExecutingAssembly()) + ".exe.log4net-errors");
            // ConfigureAndWatch reloads the logging configuration whenever this file changes,
            // without a restart. The file name is built from the assembly short name plus
            // ".exe.log4net-errors".
            log4net.Config.XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), fi);
            // GetCurrentMethod in a static constructor resolves to this class, so the logger is
            // named after NoahWebIntegrationManager.
            _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            HIPAALogInit();
        }

        public NoahWebIntegrationManager(IWebDatabaseCallback dbcb)
        {
        }

        #endregion

        #region Helper Functions for Strongly Typed Member Variable
        private byte[] GetByteArray(List<string> datas)
        {
            return null;
        }

        private System.Guid GetUserGUID(int userID)
        {
            return default;
        }
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }
        private string GetTransmitErrStr(int transmitErrors)
        {
            return null;
        }
        private string GetInBoxErrStr(int inboxError100, int inboxError101, int inboxError103)
        {
            return null;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }
        #endregion
        void WSiworkthread()
        {
        }
        #region WELVOLIA License Management Functions
        public bool IsValidLicense
        {
            get { return true; }
            private set { }
        }

        void SetExpireDate(DateTime ExpireDate)
        {
        }

        void CheckWELVOLIAStatus()
        {
        }
        void StartThread()
        {
        }
        private void LicenseInitialize()
        {
        }

        private void LicenseFile_Changed(object sender, System.IO.FileSystemEventArgs e)
        {

        }
        public NoahDataObjects.LicenseInfo WelvoliaLicenseInfo
        {
            get { return lic.LicenseInfo; }
        }
        #endregion
        #region IDisposable
        protected virtual void InternalDispose(Boolean disposing)
        {
        }
        #endregion
        #region WELVOLIA

        internal static void PutOUTBOXLogData(OUTBOXLogType logtype, string msg, System.Exception exception)
        {
        }
        private bool _NOAHBSIntegHost_doCancelJob(string jobid)
        {
            return CancelJob(jobid);
        }
        private void _NOAHBSIntegHost_doHaltTransmitter(bool bHalt)
        {
        }
        private string _NOAHBSIntegHost_doBesQuery(string businesssystemuser, string data)
        {
            return null;
        }
        private byte[] _NOAHBSIntegHost_aPatientRecordTranfered(object obj, PatientRecordTransferArg e)
        {
            return null;
        }


        private byte[] PatientRecord(string bespid)
        {
            return null;

        }

        private int _NOAHBSIntegHost_aPatientRecordReceived(object obj, PatientRecordTransferArg e)
        {
            return 0;
        }
        private void InitialConfig4Transmit()
        {
        }
        internal static void UpdateWebServiceDefConfig(ConfigurationSettings settings)
        {
        }
        private void InitializeTransmitter()
        {
        }
        private void GetConfigurationSettingsForWELVOLIA()
        {
        }
        private object DeserializeObject(ConfigurationType type, byte[] preference)
        {
            return null;
        }


        private void NOAHBSIntegHost_PatientDataImported(object obj, PatientDataReceivedArg e)
        {
        }

        private void PatientUpdate(PatientDataReceivedArg patientDataReceivedArg)
        {
        }

        private void ConfigurationImport(PatientDataReceivedArg patientDataReceivedArg)
        {
        }

        private void PatientDataImport(PatientDataReceivedArg dataReceivedArg)
        {
        }

        static private void HIPAALogInit()
        {
        }
        // Queries the Import Transaction table to retrieve Patient data
        public List<Noah4WELVOLIAPatientActions> GetPatientsToResolve()
        {
            // Builds one entry per import transaction whose status differs from the one the view
            // query excludes. Each entry is the stored patient plus all of that patient's actions.
            List<Noah4WELVOLIAPatientActions> listN4WSIPA = new List<Noah4WELVOLIAPatientActions>();
            // This list is read before the transaction scope opens. Only the per-patient reads in
            // the loop run under the read-uncommitted isolation below.
            List<ImportTransactionView> its = m_DatabaseCallback.GetImportTransactionsViewWhereNeqStatus();

            // Read-uncommitted lets these lookups proceed without waiting on locks held by
            // concurrent imports. The price is that they may see rows that are not yet committed.
            TransactionOptions ito = new TransactionOptions() { IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted };

            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required, ito))
            {
                Noah4WELVOLIAPatientActions n4WSIPA;
                foreach (ImportTransactionView it in its)
                {
                    n4WSIPA = new Noah4WELVOLIAPatientActions();

                    Noah4Patient n4Patient = m_DatabaseCallback.GetPatientObjectById(it.PatientId);


                    // Name fields and the highlight flag come from the import transaction view,
                    // not the stored patient. The caller therefore sees the names as they arrived
                    // in the import.
                    n4Patient.FirstName = it.FirstName;
                    n4Patient.MiddleName = it.MiddleName;
                    n4Patient.LastName = it.LastName;
                    n4Patient.IsHighLight = it.isHighLight;
                    n4WSIPA.WELVOLIAPatient = n4Patient;

                    List<Noah4Action> n4Actions = m_DatabaseCallback.GetActionsByPatientId(it.PatientId);
                    n4WSIPA.WELVOLIAActions = n4Actions;
                    listN4WSIPA.Add(n4WSIPA);
                }
                // Nothing is written here. Completing the scope just ends the ambient transaction
                // normally, so an enclosing Required scope is not doomed.
                ts.Complete();
            }

            return listN4WSIPA;
        }
        public int UpdateResolvedPatientInWELVOLIA(int id)
        {
            return 0;

        }


        public Boolean IsResolveNeeded()
        {
            return true;

        }

        /// <summary>
        /// Decides how an incoming patient maps to the local database. patientIds is replaced
        /// whenever the matching stored procedure runs. It is left unchanged when the back-end id
        /// alone already yields a match.
        /// </summary>
        private ImportPatientType GetImportPatientType(Noah4Patient noah4Patient, ref int[] patientIds)
        {
            int iType;

            DateTime? dob = ConvertToDateTime(noah4Patient.PatientData.dob);

            // An empty back-end system patient id means the back end has never seen this patient,
            // so it is treated as new without a lookup. Any other value is checked against the id
            // first.
            ImportPatientType ipt = noah4Patient.BackEndSystemPatientId == string.Empty ?
                                                                            ImportPatientType.WELVOLIAImportNewPatient :
                                                                            CheckBespidForSelectedPatient(noah4Patient.BackEndSystemPatientId);

            if (ipt != ImportPatientType.WELVOLIAImportMatched)
            {
                // Matching falls back to name, date of birth and the three phone numbers. The
                // callback returns both the candidate ids and the match type as an int, cast
                // below.
                m_DatabaseCallback.FindMatchPatients(noah4Patient.LastName, noah4Patient.FirstName, dob,
                                                            noah4Patient.PatientData.homephone, noah4Patient.PatientData.workphone,
                                                            noah4Patient.PatientData.mobilephone, out patientIds, out iType);


                ipt = (ImportPatientType)iType;


                // For an update, the candidates from the search are discarded. The single id comes
                // from the member table, keyed by the back-end id.
                if (ipt == ImportPatientType.WELVOLIAImportPatientUpdate)
                {
                    // retrieve patient id from Member table by bspid
                    patientIds = new int[] { m_DatabaseCallback.GetBesIdByPatientId(noah4Patient.BackEndSystemPatientId) };
                }
                else if (ipt == ImportPatientType.WELVOLIAImportMatched)
                {
                    // Only the first candidate is verified. A candidate id that no longer loads is
                    // reported as no match rather than failing.
                    Noah4Patient n4Patient = m_DatabaseCallback.GetPatientObjectById(patientIds[0]);
                    if (n4Patient == null)
                        return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;
                    // The stored candidate is re-checked field by field, because the search
                    // criteria are looser than CheckMatch.
                    ipt = CheckMatch(noah4Patient, n4Patient);

                    if (ipt == ImportPatientType.WELVOLIAImportMatched)
                    {
                        // A verified match is only linked when the stored patient has no Noah
                        // patient id yet. The incoming id is written to the member row and the
                        // result becomes an update. A stored patient that already carries an id is
                        // reported as no match, so an existing link is never replaced here.
                        if (n4Patient.NoahPatientId.Trim() == string.Empty)
                        {
                            m_DatabaseCallback.UpdateMemberNoahPatientId(noah4Patient.NoahPatientId,
                                                                                n4Patient.PatientData.bespatientid);

                            return ImportPatientType.WELVOLIAImportPatientUpdate;
                        }
                        else
                        {
                            return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;
                        }
                    }
                }
            }

            return ipt;
        }


        private ImportPatientType CheckBespidForSelectedPatient(string backEndSystemPatientId)
        {
            return default;
        }

        /// <summary>
        /// Returns Matched only if every compared field is equal; otherwise NoMatchOrMultiMatches.
        /// String comparisons are ordinal and case-sensitive, so "Smith" and "smith" do not match.
        /// A null and an empty string also count as different.
        /// </summary>
        private ImportPatientType CheckMatch(Noah4Patient noah4Patient, Noah4Patient n4Patient)
        {
            if (noah4Patient.LastName != n4Patient.LastName)
                return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

            if (noah4Patient.FirstName != n4Patient.FirstName)
                return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

            if (noah4Patient.MiddleName != n4Patient.MiddleName)
                return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

            if (noah4Patient.PatientData.sex != n4Patient.PatientData.sex)
                return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

            // Date of birth is compared only when the incoming record supplies one. A missing
            // incoming date never rejects a match.
            DateTime? noah4Patientdob = ConvertToDateTime(noah4Patient.PatientData.dob);
            DateTime? dob = ConvertToDateTime(n4Patient.PatientData.dob);

            if (noah4Patientdob != null && noah4Patientdob != dob)
                return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

            // Without an SSN, all three phone numbers must agree exactly, including formatting.
            // With an SSN, the SSN alone decides and the phones are ignored.
            if (noah4Patient.PatientData.ssn == string.Empty)
            {
                if (noah4Patient.PatientData.homephone != n4Patient.PatientData.homephone)
                    return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

                if (noah4Patient.PatientData.mobilephone != n4Patient.PatientData.mobilephone)
                    return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

                if (noah4Patient.PatientData.workphone != n4Patient.PatientData.workphone)
                    return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

            }
            else if (noah4Patient.PatientData.ssn != n4Patient.PatientData.ssn)
                return ImportPatientType.WELVOLIAImportNoMatchOrMultiMatches;

            return ImportPatientType.WELVOLIAImportMatched;
        }

        private DateTime ConvertToDateTime(string dateTime)
        {
            return default;
        }
        private List<PatientSessionActions> GetPatientFromImport(string data)
        {
            return null;
        }




        #endregion

        private short GetDataTypeCode(string actionTypeEnumValue)
        {
            return 0;
        }
        public bool IsPatientExportEnabled
        {
            get { return true; }
        }
        public bool IsAutomaticTransmitEnabled
        {
            get { return true; }
        }
        public bool IsManuelTransmitEnabled
        {
            get { return true; }
        }

        public Boolean IsValidDataTypeCode4Export(int datatypecode)
        {
            return true;
        }

        private List<ActionType> _ActionTypes = new List<ActionType>();
        public int[] ValidWebExportDataTypes
        {
            get { return null; }
        }
        public string NoahSiteID
        {
            get { return null; }
        }

        public string DefaultBusinessSystemUserID
        {
            get { return null; }
        }
        private static XmlElement CreateElement(XmlDocument doc, string name, string value, Boolean bRequired = true)
        {
            return default;
        }
        private static XmlNode AppendChild(XmlNode parent, XmlNode child)
        {
            return default;
        }
        void CustomMetaDataConfiguration()
        {
        }
        void InitializeCustomMetaDataFromDatabase()
        {
        }
        public string CustomMetaDataAssemblyName
        {
            get
            {
                return null;
            }
        }

        public string CustomMetaDataControlName
        {
            get
            {
                return null;
            }
        }

        public string CustomMetadataAssemblyVersion
        {
            get
            {
                return null;
            }
        }

        public byte[] CustomMetaDataAssembly
        {
            get
            {
                return null;
            }
        }
        private void ExportThread()
        {
        }

        public void RemoveExportPatientActionsPost(Int32 PatientID, int[] ActionIDs)
        {
        }

        public void PostExportPatient(Int32 PatientID, string BusinessSystemUserID, string noahsiteid, string NoahUserID, byte[] customwebdata = null)
        {
        }

        public void PostExportPatientActions(Int32 PatientID, int[] ActionIDs, string noahsiteid, string NoahUserID, string BusinessSystemUserID, byte[] customwebdata = null)
        {
        }

        public void SendDeleteAction(Int32 PatientID, int[] ActionIDs, String noahsiteid, String NoahUserID, String BusinessSystemUserID)
        {
        }

        public void ExportPatientActions(Int32 PatientID, int[] ActionIDs, string noahsiteid, string NoahUserID, string BusinessSystemUserID, byte[] customwebdata = null)
        {
        }

        private static DateTime? GetDateTime(XmlNode node)
        {
            return default;
        }

        private Dictionary<int, List<int>> HandleBesQuery(string query, out int BesQueryWELVOLIAConformanceLevel)
        {
            BesQueryWELVOLIAConformanceLevel = 0;

            return null;
        }

        string StartJob(Thread job, string jobid)
        {
            return null;

        }
        bool CancelJob(string jobid)
        {
            return true;
        }
        void SetJobStatus(string jobid, int status)
        {

        }
        private void RemoveJobFromJobList(string jobid)
        {

        }
        private NoahWebIntegration.JobStatus[] NoahbsIntegHostOnDoStatusJob(string jobid)
        {
            return null;
        }
        private bool NoahbsIntegHostOnDoResendJob(string jobid)
        {
            return true;
        }




        internal string BesQuery(string businesssystemuserid, string xml)
        {
            return null;
        }

        /// <summary>
        /// Reads the mail configuration from the database and returns false at the first missing or
        /// malformed value. The out values are still populated as read, so callers must check the
        /// result before using them.
        /// </summary>
        private bool GetValidEmailSettings(out string eMailServer, out int eMailPort, out string[] eMailRecips, out string eMailSender)
        {
            eMailServer = null;
            eMailPort = -1;
            eMailRecips = null;
            eMailSender = null;

            string defaultEMailUserName;
            string defaultEMailPassword;

            // The user name and password are read here but not returned. Only the presence and
            // format of sender, recipients and server are validated.
            m_DatabaseCallback.getEmailConfiguration(out eMailSender, out eMailRecips, out eMailServer, out eMailPort,
                                            out defaultEMailUserName, out defaultEMailPassword);

            if (string.IsNullOrWhiteSpace(eMailSender))
            {
               
                return false;
            }

            // A null or empty recipient list rejects the whole configuration. One invalid
            // recipient address further down does the same.
            if (eMailRecips == null || eMailRecips.Count() == 0)
            {
                
                return false;
            }

            if (string.IsNullOrWhiteSpace(eMailServer))
            {
                
                return false;
            }

            

            Regex regEmail = new Regex(@"^[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$");
            
            if (!regEmail.IsMatch(eMailSender))
            {
                
                return false;
            }

            // Every recipient must pass the same pattern as the sender. The check stops at the
            // first failure.
            foreach (string eMailAddress in eMailRecips)
            {
                if (!regEmail.IsMatch(eMailAddress))
                {
                    
                    return false;
                }
            }

            return true;
        }



        public void SendEmail(string inBoxErr, string transmitErr)
        {
        }

        private void smtClient_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
        }

        private SmtpClient GetSMTPObject(string eMailServer, int eMailServerPort, string userName, string passw)
        {
            return default;
        }

        private SmtpClient GetSMTPObject(string eMailServer, int eMailServerPort)
        {
            return default;
        }

        #region IDisposable Members
        #endregion
    }
}
