/*
 * Links Noah's patient database with a business system in both directions. Patient data the
 * business system sends arrives through the host's events; it is kept in the inbox, checked,
 * matched against stored patients and written through the database callback. Exports go the other
 * way as XML messages through the transmitter, and only while the licence is valid. Export posts
 * collect in a shared static list that a background thread sends after one quiet second, so
 * actions saved together merge. Back-end queries run as background jobs in a locked dictionary
 * that the status, resend and cancel events read, and an hourly timer checks the licence and
 * e-mails error counts.
 */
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
using System.Data;


namespace NoahWebIntegration
{
    /// <summary>
    /// One patient with one session and its actions: the element of the list XmlSerializer writes
    /// in PatientRecord and reads in GetPatientFromImport. Only the public properties become XML
    /// elements, so Bestpid carries the back-end system patient ID and the private field does not
    /// appear on its own.
    /// </summary>
    [Serializable]
    public class PatientSessionActions
    {
        public Noah4Patient Patient { get; set; }
        public List<Noah4Action> Actions { get; set; }
        public Noah4Session Session { get; set; }
        string bestpid;
        public string Bestpid { get => bestpid; set => bestpid = value; }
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
        /// <summary>
        /// Assigned in the static constructor, only after log4net has been configured from its
        /// file.
        /// </summary>
        private static readonly ILog _log;

        static volatile bool HIPAALogInitCalled = false;
        static volatile string ComputerName = "";

        /// <summary>
        /// Stays null when the database has no web service configuration or start-up fails before
        /// it is built; InternalDispose checks for that.
        /// </summary>
        NOAHBSIntegHost _NOAHBSIntegHost;
        int _InboxId;

        /// <summary>
        /// Null unless a business system web service URL is configured. Transmit then refuses every
        /// export and the surveillance counts no transmit errors.
        /// </summary>
        WebTransmitter transmitter;

        /// <summary>
        /// Replaced by a new client on each SendEmail.
        /// </summary>
        SmtpClient smtClient;
        /// <summary>
        /// These four settings are loaded by GetConfigurationSettingsForWELVOLIA and loaded again
        /// after each configuration import; a setting with no stored preference becomes a default
        /// object, never null.
        /// </summary>
        ConfigurationSettings _ConfigurationSettings;
        ImportConfigurationSettings _ImportConfigurationSettings;
        EmailConfigurationSettings _EmailConfigurationSettings;
        PatientRecordTransferSettings _PatientRecordTransferSettings;

        static volatile int _noahVersionMajor = 4;
        static volatile int _noahVersionMinor = 9;
        static volatile int _noahVersionBuild = 0;
        static volatile int _noahVersionPrivate = 0;

        /// <summary>
        /// Created only when the constructor gets to its end; it fires every hour.
        /// </summary>
        System.Timers.Timer _surveillancetimer = null;

        /// <summary>
        /// Owned by the manager from the constructor on: InternalDispose disposes it, even when the
        /// web integration stayed off.
        /// </summary>
        private IWebDatabaseCallback m_DatabaseCallback;
        /// <summary>
        /// Also the loop condition of ExportThread, which ends on its next pass after this is set.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Serialises swapping the licence manager in LicenseInitialize with the expiry check, so
        /// neither sees a half-replaced licence.
        /// </summary>
        private object LicenseInitilalizeLock = new object();
        private readonly object ReloadLicenseLock = new object();
        private bool bInReloadLicense = false;
        private bool bReloadLicense = false;
        bool ax;
        /// <summary>
        /// Replaced whenever a .lic file changes; SetExpireDate clears its licenseinfo once the
        /// licence has run out.
        /// </summary>
        WELVOLIALicensMgr lic;
        /// <summary>
        /// Filled from the first stored custom metadata entry; they keep their last values when a
        /// reload finds no entry.
        /// </summary>
        string _CustomMetaDataAssemblyName = null;
        string _CustomMetaDataControlName = null;
        string _CustomMetaDataAssemblyVersion = null;
        byte[] _CustomMetaDataAssembly = null;
        #endregion

        #region Export Thread

        /// <summary>
        /// One queued export. IsSame compares patient, site, Noah user and business system user but
        /// neither ActionIDs nor customwebdata, so a second post under the same key merges into the
        /// waiting one.
        /// </summary>
        internal class PendingExportAction
        {
            internal bool IsSame(PendingExportAction b)
            {
                return PatientID == b.PatientID && NoahSiteID == b.NoahSiteID && NoahUserID == b.NoahUserID && BusinessSystemUserID == b.BusinessSystemUserID;
            }
            /// <summary>
            /// Time of the latest post merged in; the export thread sends the entry only when this
            /// is at least one second old.
            /// </summary>
            internal DateTime LastTime;
            internal int PatientID;
            internal int[] ActionIDs;
            internal string NoahSiteID;
            internal string NoahUserID;
            internal string BusinessSystemUserID;
            internal byte[] customwebdata;
        }

        /// <summary>
        /// Static, so the pending list and its lock are shared by every manager in the process;
        /// every read and write of the list takes this lock.
        /// </summary>
        private static readonly object PendingExportsLockObject = new object();
        private static readonly List<PendingExportAction> pendingexports = new List<PendingExportAction>();

        /// <summary>
        /// Fixed en-US culture for the licence date and the notice texts, independent of the
        /// machine's culture.
        /// </summary>
        private static readonly CultureInfo MyCultureInfo = new CultureInfo("en-US");

        #endregion

        #region Job list management
        /// <summary>
        /// One back-end query job. Status starts as InProcess and changes only under
        /// JobListLockObject.
        /// </summary>
        internal class JobStatus
        {
            /// <summary>
            /// The thread running the job; StartJob replaces it on each run and CancelJob aborts
            /// it.
            /// </summary>
            internal Thread thread;
            internal int Status = (int)BesQueryResults.InProcess;
            /// <summary>
            /// The back-end query the job runs and the patients it has still to send.
            /// </summary>
            internal string BusinessSystemUserID;
            internal string Query;
            /// <summary>
            /// Set to the number of patients the query found and lowered by one after each sent
            /// patient, so it holds how many are still to go.
            /// </summary>
            internal int Queued;
        }

        private readonly object JobListLockObject = new object();
        /// <summary>
        /// Jobs keyed by their GUID string. Only CancelJob removes an entry; finished and failed
        /// jobs stay so Status and Resend can still find them.
        /// </summary>
        private readonly Dictionary<string, JobStatus> JobList = new Dictionary<string, JobStatus>();

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once, before the first use of the class. It puts the process ID into log4net's
        /// global context, configures log4net from its file, watching it for changes, and only then
        /// creates the logger and calls HIPAALogInit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static NoahWebIntegrationManager()
        {
            // allow the app to find a process id
            GlobalContext.Properties["NA-ProcessID"] = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            // log errors on a separate file
            FileInfo fi = new FileInfo(log4net.Util.SystemInfo.AssemblyShortName(Assembly.GetExecutingAssembly()) + ".exe.log4net-errors");
            // A relative FileInfo path resolves against the current working directory, so the file
            // is looked for there and ConfigureAndWatch reloads the configuration whenever it
            // changes.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), fi);
            _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            HIPAALogInit();
        }

        /// <summary>
        /// Takes its settings from the integration server's database. Without a web service configuration
        /// there the web integration stays off; otherwise what the inbox still holds is imported, the
        /// service for the business system opens, the export thread starts and the surveillance timer
        /// checks the licence and the errors every hour.
        /// </summary>
        public NoahWebIntegrationManager(IWebDatabaseCallback dbcb)
        {
            // Stored first, so Dispose can release the callback even when the integration stays
            // off.
            m_DatabaseCallback = dbcb;
            try
            {
                // Returning here leaves the host, transmitter, timer and export thread unset;
                // every later use and InternalDispose check for null.
                if (NoahBSIntegServerDblayer.GetPreference((int)ConfigurationType.WebService) == null)
                {
                    _log.Info("No web service configuration: the web integration is off");
                    return;
                }
                // Settings come first: UpdateWebConfigSettings refreshes the static
                // WebIntegrationSettings that InitializeTransmitter reads for its URL.
                GetConfigurationSettingsForWELVOLIA();
                LicenseInitialize();
                InitializeCustomMetaDataFromDatabase();
                InitializeTransmitter();

                // All handlers are attached before the pending inbox is imported and before Open,
                // so no message reaches the host without a handler.
                _NOAHBSIntegHost = new NOAHBSIntegHost(this);
                _NOAHBSIntegHost.PatientDataImported += NOAHBSIntegHost_PatientDataImported;
                _NOAHBSIntegHost.doCancelJob += _NOAHBSIntegHost_doCancelJob;
                _NOAHBSIntegHost.doHaltTransmitter += _NOAHBSIntegHost_doHaltTransmitter;
                _NOAHBSIntegHost.doBesQuery += _NOAHBSIntegHost_doBesQuery;
                _NOAHBSIntegHost.doResendJob += NoahbsIntegHostOnDoResendJob;
                _NOAHBSIntegHost.doStatusJob += NoahbsIntegHostOnDoStatusJob;
                _NOAHBSIntegHost.aPatientRecordReceived += _NOAHBSIntegHost_aPatientRecordReceived;
                _NOAHBSIntegHost.aPatientRecordTranfered += _NOAHBSIntegHost_aPatientRecordTranfered;
                // Needs the host, since it asks it for the inbox rows; these imports run on the
                // constructor's thread before the service opens.
                WSiworkthread();
                _NOAHBSIntegHost.Open(_ConfigurationSettings, _PatientRecordTransferSettings);

                // The export thread and the timer start only after Open succeeded; any exception
                // before this point leaves them unstarted.
                StartThread();
                // One hour is 3,600,000 milliseconds.
                _surveillancetimer = new System.Timers.Timer(TimeSpan.FromHours(1).TotalMilliseconds);
                _surveillancetimer.Elapsed += timer_Elapsed;
                _surveillancetimer.Start();
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so the caller still gets a manager,
                // with whatever had been set up so far.
                _log.Error("NoahWebIntegrationManager: the web integration did not start", e);
            }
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

        /// <summary>
        /// The surveillance: the licence's state, then an e-mail notice of the inbox and transmit errors
        /// since the last run (inbox log return codes 100, 101, 103).
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            CheckWELVOLIAStatus();
            // Reads the inbox log rows between the last run and this signal time; the first run
            // covers the time since the manager was created.
            DataTable inboxLog = new NoahBSIntegServerDblayer().GetRows(NoahBSIntegServerDblayer.InboxLogTable, lastSurveillance, e.SignalTime);
            lastSurveillance = e.SignalTime;
            // Counts the log rows with one return code; it is called once for each of 100, 101 and
            // 103.
            Func<int, int> count = code => inboxLog.Rows.Cast<DataRow>().Count(row => Convert.ToInt32(row["RETURNCODE"]) == code);
            // TransmitErrors is a running total, so only the part not yet reported counts: a total
            // of 7 with 5 reported gives 2, and reportedTransmitErrors becomes 7.
            int transmitErrors = transmitter == null ? 0 : transmitter.TransmitErrors - reportedTransmitErrors;
            reportedTransmitErrors += transmitErrors;
            string inBoxErr = GetInBoxErrStr(count(100), count(101), count(103));
            string transmitErr = GetTransmitErrStr(transmitErrors);
            // No mail when both texts are null, that is when every count is zero.
            if (inBoxErr != null || transmitErr != null)
            {
                SendEmail(inBoxErr, transmitErr);
            }
        }
        /// <summary>
        /// Start of the first surveillance window: the time the manager is constructed.
        /// </summary>
        private DateTime lastSurveillance = DateTime.Now;
        private int reportedTransmitErrors;

        /// <summary>
        /// Null when there were none.
        /// </summary>
        private string GetTransmitErrStr(int transmitErrors)
        {
            // For example 3 gives "3 export(s) could not be sent to the business system."
            return transmitErrors == 0 ? null : string.Format(MyCultureInfo, "{0} export(s) could not be sent to the business system.", transmitErrors);
        }
        private string GetInBoxErrStr(int inboxError100, int inboxError101, int inboxError103)
        {
            // Null only when all three counts are zero; 2, 0 and 1 give one sentence that lists
            // all three numbers, including the zero.
            return inboxError100 + inboxError101 + inboxError103 == 0 ? null : string.Format(MyCultureInfo,
                "Inbox: {0} import(s) failed, {1} import(s) refused as invalid, {2} patient update(s) named an unknown back-end system patient ID.", inboxError100, inboxError101, inboxError103);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only the first call does work; InternalDispose sets the disposed flag itself.
            InternalDispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Imports what the inbox still holds (data received but not taken in, as when the Noah database
        /// could not be reached).
        /// </summary>
        void WSiworkthread()
        {
            // The host returns parallel lists, so data[i] belongs to ids[i]; each row is imported
            // as a patient import without a business system user or location.
            List<string> data, importTypes;
            List<int> ids;
            _NOAHBSIntegHost.GetPatientsToResolve(out data, out ids, out importTypes);
            for (int i = 0; i < ids.Count; i++)
            {
                PatientDataImport(new PatientDataReceivedArg { WebInputEnum = WebInputEnum.PatientImport, Data = data[i], InboxId = ids[i] });
            }
        }
        #region WELVOLIA License Management Functions
        /// <summary>
        /// The WELVOLIA licence gates export and transmission: valid once the licence manager has read a
        /// licence.
        /// </summary>
        public bool IsValidLicense
        {
            // False before the first LicenseInitialize and after SetExpireDate has dropped an
            // expired licence.
            get { return lic != null && lic.licenseinfo != null; }
        }

        /// <summary>
        /// A licence past its expiry date no longer counts: exports stop.
        /// </summary>
        void SetExpireDate(DateTime ExpireDate)
        {
            // Stored as yyyy-MM-dd in en-US form before the date is compared.
            lic.licenseinfo.Expiration = ExpireDate.ToString("yyyy-MM-dd", MyCultureInfo);
            // Only a date before today counts as expired: a licence that runs out today is still
            // valid through the day.
            if (ExpireDate < DateTime.Today)
            {
                _log.Warn("The WELVOLIA licence expired on " + lic.licenseinfo.Expiration);
                // From here IsValidLicense is false until a .lic file changes and
                // LicenseInitialize builds a new licence manager.
                lic.licenseinfo = null;
            }
        }

        /// <summary>
        /// Reads the licence's expiry date again (a licence may run out while the server runs).
        /// </summary>
        void CheckWELVOLIAStatus()
        {
            // Holding the lock keeps LicenseInitialize from replacing lic between the validity
            // check and the date read.
            lock (LicenseInitilalizeLock)
            {
                if (IsValidLicense)
                {
                    SetExpireDate(lic.GetDate(CommonUtil.PP_VAR_DATE.VAR_EXP_DATE_HARD));
                }
            }
        }
        void StartThread()
        {
            // Background, so the thread does not keep the process alive; it ends by itself once
            // disposed is set.
            Thread thread = new Thread(ExportThread) { IsBackground = true, Name = "WebExport" };
            thread.Start();
        }
        /// <summary>
        /// Reads the licence (008 WELVOLIALicensMgr: a .lic file beside the program) and reads it again
        /// whenever such a file changes.
        /// </summary>
        private void LicenseInitialize()
        {
            lock (LicenseInitilalizeLock)
            {
                // A new WELVOLIALicensMgr replaces the old one on every call, including each call
                // from the file watcher.
                lic = new WELVOLIALicensMgr();
                // The watcher is made only on the first call; later calls come from its own events
                // and reuse it.
                if (licenseWatcher == null)
                {
                    // Watches the program's base directory for .lic files; creating or changing
                    // one reloads the licence, and one write can raise several Changed events,
                    // which each reload it.
                    licenseWatcher = new FileSystemWatcher(AppDomain.CurrentDomain.BaseDirectory, "*.lic");
                    licenseWatcher.Changed += LicenseFile_Changed;
                    licenseWatcher.Created += LicenseFile_Changed;
                    licenseWatcher.EnableRaisingEvents = true;
                }
            }
        }
        private FileSystemWatcher licenseWatcher;

        /// <summary>
        /// Raised on a thread pool thread; LicenseInitialize takes the lock itself.
        /// </summary>
        private void LicenseFile_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            _log.Info("WELVOLIA licence file " + e.Name + " changed: the licence is read again");
            LicenseInitialize();
        }
        public NoahDataObjects.LicenseInfo WelvoliaLicenseInfo
        {
            // Null when no licence has been read or the last one expired.
            get { return lic == null ? null : lic.licenseinfo; }
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// Does nothing when called with false or a second time; disposed is set before anything is
        /// released.
        /// </summary>
        protected virtual void InternalDispose(Boolean disposing)
        {
            if (!disposed && disposing)
            {
                disposed = true;
                if (_NOAHBSIntegHost != null)
                {
                    // The host is closed before it is disposed.
                    _NOAHBSIntegHost.Close();
                    _NOAHBSIntegHost.Dispose();
                }
                if (transmitter != null)
                {
                    transmitter.Dispose();
                }
                if (_surveillancetimer != null)
                {
                    _surveillancetimer.Dispose();
                }
                if (licenseWatcher != null)
                {
                    licenseWatcher.Dispose();
                }
                if (m_DatabaseCallback != null)
                {
                    m_DatabaseCallback.Dispose();
                }
            }
        }
        #endregion
        #region WELVOLIA

        /// <summary>
        /// Error and Warning map to their log4net levels; every other type is logged as Info.
        /// </summary>
        internal static void PutOUTBOXLogData(OUTBOXLogType logtype, string msg, System.Exception exception)
        {
            switch (logtype)
            {
                case OUTBOXLogType.Error: _log.Error(msg, exception); break;
                case OUTBOXLogType.Warning: _log.Warn(msg, exception); break;
                default: _log.Info(msg, exception); break;
            }
        }
        private bool _NOAHBSIntegHost_doCancelJob(string jobid)
        {
            return CancelJob(jobid);
        }
        private void _NOAHBSIntegHost_doHaltTransmitter(bool bHalt)
        {
            // Ignored when no transmitter is configured.
            if (transmitter != null)
            {
                transmitter.Halted = bHalt;
            }
        }
        private string _NOAHBSIntegHost_doBesQuery(string businesssystemuser, string data)
        {
            return BesQuery(businesssystemuser, data);
        }
        /// <summary>
        /// Answers the host's request for a patient record with the serialized record, or null.
        /// </summary>
        private byte[] _NOAHBSIntegHost_aPatientRecordTranfered(object obj, PatientRecordTransferArg e)
        {
            return PatientRecord(e.BusinessSystemPatientId);
        }


        /// <summary>
        /// The whole record of the patient with that back-end system ID, in the import's form (one entry
        /// per session, UTF-8); null for an unknown patient. Only with a valid WELVOLIA licence.
        /// </summary>
        private byte[] PatientRecord(string bespid)
        {
            // The licence is checked before any database access, so no record leaves without a
            // valid licence.
            if (!IsValidLicense)
            {
                PutOUTBOXLogData(OUTBOXLogType.Warning, "No valid WELVOLIA licence: the patient record of " + bespid + " is not sent", null);
                return null;
            }
            // 0 stands for a back-end system ID no patient has.
            int patientId = m_DatabaseCallback.GetPatientIdByBackEndSystemPatientId(bespid);
            if (patientId == 0)
            {
                return null;
            }
            Noah4Patient patient = m_DatabaseCallback.GetNoah4Patient(patientId);
            // Every entry shares the same patient object; a patient without sessions gives an
            // empty list, serialized as an empty list element rather than null.
            List<PatientSessionActions> record = m_DatabaseCallback.GetNoah4SessionsForPatient(patientId).Select(session => new PatientSessionActions
            {
                Patient = patient, Session = session, Actions = m_DatabaseCallback.GetNoah4ActionsForSession(session.ID).ToList(), Bestpid = bespid
            }).ToList();
            StringWriter writer = new StringWriter();
            // Serializes into a string first, then turns that string into UTF-8 bytes.
            new XmlSerializer(typeof(List<PatientSessionActions>)).Serialize(writer, record);
            return System.Text.Encoding.UTF8.GetBytes(writer.ToString());
        }

        /// <summary>
        /// A patient record the business system sends is kept in the inbox and imported as ImportPatients
        /// imports; returns its inbox ID.
        /// </summary>
        private int _NOAHBSIntegHost_aPatientRecordReceived(object obj, PatientRecordTransferArg e)
        {
            // The bytes are read as UTF-8 and stored in the inbox before the import runs, so the
            // data is kept even if the import fails.
            string data = System.Text.Encoding.UTF8.GetString(e.patientData);
            int inboxId = new NoahBSIntegServerDblayer().PutINBOXData("PATIENT", 1, "PATIENTDATA", data);
            // The import runs on the calling thread; the inbox ID is returned whatever its
            // outcome.
            PatientDataImport(new PatientDataReceivedArg { WebInputEnum = WebInputEnum.PatientImport, NoahLocation = e.NoahLocation, BusinessSystemUser = e.BusinessSystemUserId, Data = data, InboxId = inboxId });
            return inboxId;
        }
        private void InitialConfig4Transmit()
        {
        }
        internal static void UpdateWebServiceDefConfig(ConfigurationSettings settings)
        {
        }
        private void InitializeTransmitter()
        {
            // With no URL configured the transmitter stays null.
            if (!string.IsNullOrEmpty(WebIntegrationSettings.WebExportSettings.BusinessSystemWebServiceUrl))
            {
                transmitter = new WebTransmitter(WebIntegrationSettings.WebExportSettings.BusinessSystemWebServiceUrl);
            }
        }
        private void GetConfigurationSettingsForWELVOLIA()
        {
            // Refreshes the shared static web settings before copying them; the other three
            // settings are read from the preference table.
            WebIntegrationSettings.UpdateWebConfigSettings();
            _ConfigurationSettings = WebIntegrationSettings.WebConfigSettings;
            _ImportConfigurationSettings = (ImportConfigurationSettings)DeserializeObject(ConfigurationType.Import, NoahBSIntegServerDblayer.GetPreference((int)ConfigurationType.Import)) ?? new ImportConfigurationSettings();
            _EmailConfigurationSettings = (EmailConfigurationSettings)DeserializeObject(ConfigurationType.Email, NoahBSIntegServerDblayer.GetPreference((int)ConfigurationType.Email)) ?? new EmailConfigurationSettings();
            _PatientRecordTransferSettings = (PatientRecordTransferSettings)DeserializeObject(ConfigurationType.PatientRecordTransfer, NoahBSIntegServerDblayer.GetPreference((int)ConfigurationType.PatientRecordTransfer)) ?? new PatientRecordTransferSettings();
        }
        /// <summary>
        /// A missing preference gives null, which the caller replaces with a new default object.
        /// </summary>
        private object DeserializeObject(ConfigurationType type, byte[] preference)
        {
            return preference == null ? null : NoahBSIntegServerDblayer.Deserialize(type, preference);
        }


        /// <summary>
        /// Any other input type is ignored.
        /// </summary>
        private void NOAHBSIntegHost_PatientDataImported(object obj, PatientDataReceivedArg e)
        {
            switch (e.WebInputEnum)
            {
                case WebInputEnum.PatientImport:
                    PatientDataImport(e);
                    break;
                case WebInputEnum.PatientUpdate:
                    PatientUpdate(e);
                    break;
                case WebInputEnum.ConfigurationImport:
                    ConfigurationImport(e);
                    break;
            }
        }

        /// <summary>
        /// The business system gave a patient another ID; an ID no patient has is logged (return code 103).
        /// </summary>
        private void PatientUpdate(PatientDataReceivedArg patientDataReceivedArg)
        {
            // A result of 0 means no patient carried the old ID; the log row then holds both IDs,
            // the name "Unknown" and return code 103.
            if (m_DatabaseCallback.UpdatePatientId(patientDataReceivedArg.OldBesPid, patientDataReceivedArg.BesPid) == 0)
            {
                new NoahBSIntegServerDblayer().PutINBOXLogData(0, patientDataReceivedArg.OldBesPid, patientDataReceivedArg.BesPid, "Unknown", 103, null, null, null);
            }
        }

        /// <summary>
        /// Stores a configuration the business system sent (after checking that it reads) and takes it in.
        /// </summary>
        private void ConfigurationImport(PatientDataReceivedArg patientDataReceivedArg)
        {
            // The configuration travels as text and is stored as its UTF-8 bytes.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(patientDataReceivedArg.Data);
            // The result is not kept: the call only has to throw for data that does not read,
            // before PutPreference stores it.
            DeserializeObject(patientDataReceivedArg.TypeOfConfiguration, data);
            new NoahBSIntegServerDblayer().PutPreference((int)patientDataReceivedArg.TypeOfConfiguration, data);
            // Reloads every setting and the custom metadata, so the new configuration takes effect
            // at once.
            GetConfigurationSettingsForWELVOLIA();
            InitializeCustomMetaDataFromDatabase();
        }

        /// <summary>
        /// Takes each patient of the import in: a new one is added, a known one updated; one that cannot be
        /// matched safely is added and waits for the user to resolve it. Its session and actions follow. The
        /// inbox row is marked done and logged. Data that is no valid import is refused (return code 101);
        /// an import that fails stays in the inbox (return code 100).
        /// </summary>
        private void PatientDataImport(PatientDataReceivedArg dataReceivedArg)
        {
            NoahBSIntegServerDblayer db = new NoahBSIntegServerDblayer();
            // Validation uses the raw import text and the sending business system user.
            NOAHBSIntegValidation validation = new NOAHBSIntegValidation { Data = dataReceivedArg.Data, BsUser = dataReceivedArg.BusinessSystemUser };
            string result = null;
            // ValidateXML fills result with its message, which the 101 log row keeps together with
            // the data.
            if (!validation.ValidateXML(ref result) || !validation.ValidateBSPatientID())
            {
                db.PutINBOXLogData(dataReceivedArg.InboxId, null, null, "Invalid", 101, result, dataReceivedArg.BusinessSystemUser, dataReceivedArg.Data);
                // The refused row is marked done as well, so it is not imported again.
                db.UpdateTriggerFlagIFInbox(dataReceivedArg.InboxId, true);
                return;
            }
            try
            {
                foreach (PatientSessionActions psa in GetPatientFromImport(dataReceivedArg.Data))
                {
                    Noah4Patient patient = psa.Patient;
                    int[] patientIds = null;
                    // May fill patientIds and, for a verified match, already write the back-end
                    // system ID to the stored patient.
                    ImportPatientType ipt = GetImportPatientType(patient, ref patientIds);
                    switch (ipt)
                    {
                        case ImportPatientType.Update:
                            // Update overwrites the stored patient the matching found.
                            patient.ID = patientIds[0];
                            break;
                        case ImportPatientType.UpdateIncludingBespid:
                            // UpdateIncludingBespid overwrites the patient that already holds this
                            // back-end system ID.
                            patient.ID = m_DatabaseCallback.GetPatientIdByBackEndSystemPatientId(patient.BackEndSystemPatientId);
                            break;
                        default:
                            // Insert and Resolve both add a new patient: ID 0 makes
                            // PutNoah4Patient create one.
                            patient.ID = 0;
                            break;
                    }
                    // PutNoah4Patient returns the patient's ID, which the session and the import
                    // transaction then use.
                    patient.ID = m_DatabaseCallback.PutNoah4Patient(patient);
                    if (ipt == ImportPatientType.Resolve)
                    {
                        // A Resolve import is recorded with the new patient's ID and names so a
                        // user can resolve it later.
                        db.PutImportTransaction(dataReceivedArg.InboxId, patient.ID, patient.FirstName, patient.MiddleName, patient.LastName, true);
                    }
                    // A session is made only when actions came with the patient; its creation date
                    // is the imported one, or now when no session came.
                    if (psa.Actions != null && psa.Actions.Count > 0)
                    {
                        Noah4Session session = m_DatabaseCallback.GetPutNoah4Session(new Noah4Session { PatientID = patient.ID, CreateDate = psa.Session != null ? psa.Session.CreateDate : DateTime.Now });
                        foreach (Noah4Action action in psa.Actions)
                        {
                            // ID 0 adds every action as a new one, attached to this import's
                            // session.
                            action.ID = 0;
                            action.SessionID = session.ID;
                            m_DatabaseCallback.PutNoah4Action(action);
                        }
                    }
                    // Each patient gets a log row with return code 0 and the import type's name as
                    // its status.
                    db.PutINBOXLogData(dataReceivedArg.InboxId, patient.BackEndSystemPatientId, null, ipt.ToString(), 0, null, dataReceivedArg.BusinessSystemUser, null);
                }
                // The inbox row is marked done only after all its patients; an exception skips
                // this, so the row stays pending for the next start's inbox import.
                db.UpdateTriggerFlagIFInbox(dataReceivedArg.InboxId, true);
            }
            catch (Exception e)
            {
                _log.Error("PatientDataImport", e);
                db.PutINBOXLogData(dataReceivedArg.InboxId, null, null, "Error", 100, e.Message, dataReceivedArg.BusinessSystemUser, dataReceivedArg.Data);
            }
        }

        static private void HIPAALogInit()
        {
        }
        // Queries the Import Transaction table to retrieve Patient data
        public List<Noah4WELVOLIAPatientActions> GetPatientsToResolve()
        {
            // Builds one entry per import transaction whose status differs from the one the view
            // query excludes and whose patient still loads. Each entry is the stored patient plus
            // all of that patient's actions.
            List<Noah4WELVOLIAPatientActions> listN4WSIPA = new List<Noah4WELVOLIAPatientActions>();
            List<ImportTransactionView> its = new NoahBSIntegServerDblayer().GetImportTransactionsViewWhereNeqStatus();

            // The reads run inside one ReadUncommitted transaction scope, completed once all
            // entries are built.
            TransactionOptions ito = new TransactionOptions() { IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted };

            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required, ito))
            {
                Noah4WELVOLIAPatientActions n4WSIPA;
                foreach (ImportTransactionView it in its)
                {
                    n4WSIPA = new Noah4WELVOLIAPatientActions();

                    Noah4Patient n4Patient = m_DatabaseCallback.GetNoah4Patient(it.PatientId);
                    if (n4Patient == null)
                    {
                        // A patient the transaction names but that no longer loads is left out.
                        continue;
                    }

                    // The names and highlight come from the transaction view and replace the
                    // stored ones on the returned object only; nothing is written back.
                    n4Patient.FirstName = it.FirstName;
                    n4Patient.MiddleName = it.MiddleName;
                    n4Patient.LastName = it.LastName;
                    n4Patient.IsHighLight = it.isHighLight;
                    n4WSIPA.Noah4Patient = n4Patient;

                    List<Noah4Action> n4Actions = GetActionsByPatientId(it.PatientId);
                    n4WSIPA.Noah4Actions = n4Actions.ToArray();
                    listN4WSIPA.Add(n4WSIPA);
                }
                ts.Complete();
            }

            return listN4WSIPA;
        }
        /// <summary>
        /// The patient's imports are resolved; returns how many were waiting.
        /// </summary>
        public int UpdateResolvedPatientInWELVOLIA(int id)
        {
            return new NoahBSIntegServerDblayer().UpdateImportTransactionResolved(id);
        }


        public Boolean IsResolveNeeded()
        {
            return new NoahBSIntegServerDblayer().IsResolveNeeded();
        }

        private List<Noah4Action> GetActionsByPatientId(int patientId)
        {
            List<Noah4Action> actions = new List<Noah4Action>();
            // A null session list or action list counts as empty.
            foreach (Noah4Session session in m_DatabaseCallback.GetNoah4SessionsForPatient(patientId) ?? new Noah4Session[0])
            {
                actions.AddRange(m_DatabaseCallback.GetNoah4ActionsForSession(session.ID) ?? new Noah4Action[0]);
            }
            return actions;
        }

        /// <summary>
        /// Order: an empty back-end system ID means Insert; a known one means UpdateIncludingBespid
        /// and ends here. Otherwise the name match decides, and a single candidate must also pass
        /// CheckMatch. Example: ID "B1" unknown, one candidate with equal names, gender and birth
        /// date, no SSN, equal phones and no stored ID: "B1" is written to it, patientIds holds its
        /// ID, and the result is Update.
        /// </summary>
        private ImportPatientType GetImportPatientType(Noah4Patient noah4Patient, ref int[] patientIds)
        {
            int iType;

            DateTime? dob = ConvertToDateTime(noah4Patient.BirthDate);

            ImportPatientType ipt = string.IsNullOrEmpty(noah4Patient.BackEndSystemPatientId) ?
                                                                            ImportPatientType.Insert :
                                                                            CheckBespidForSelectedPatient(noah4Patient.BackEndSystemPatientId);

            if (ipt != ImportPatientType.UpdateIncludingBespid)
            {
                FindMatchPatients(noah4Patient.LastName, noah4Patient.FirstName, dob,
                                                            noah4Patient.HomePhone, noah4Patient.WorkPhone,
                                                            noah4Patient.MobilePhone, out patientIds, out iType);


                ipt = (ImportPatientType)iType;


                if (ipt == ImportPatientType.Update)
                {
                    // retrieve patient id by bspid
                    patientIds = new int[] { m_DatabaseCallback.GetPatientIdByBackEndSystemPatientId(noah4Patient.BackEndSystemPatientId) };
                }
                else if (ipt == ImportPatientType.UpdateIncludingBespid)
                {
                    // The single candidate is loaded again; if it is gone the import waits for a
                    // user.
                    Noah4Patient n4Patient = m_DatabaseCallback.GetNoah4Patient(patientIds[0]);
                    if (n4Patient == null)
                        return ImportPatientType.Resolve;
                    // CheckMatch compares far more fields than FindMatchPatients and returns
                    // Resolve on any difference.
                    ipt = CheckMatch(noah4Patient, n4Patient);

                    if (ipt == ImportPatientType.UpdateIncludingBespid)
                    {
                        // A verified match is only linked when the stored patient has no back-end
                        // system patient id yet. The incoming id is written to it and the result
                        // becomes an update. A stored patient that already carries an id is
                        // reported as no match, so an existing link is never replaced here.
                        if (string.IsNullOrWhiteSpace(n4Patient.BackEndSystemPatientId))
                        {
                            m_DatabaseCallback.UpdatePatientIdBackEndSystemPatientId(n4Patient.ID,
                                                                                noah4Patient.BackEndSystemPatientId);

                            return ImportPatientType.Update;
                        }
                        else
                        {
                            return ImportPatientType.Resolve;
                        }
                    }
                }
            }

            return ipt;
        }


        /// <summary>
        /// A back-end system patient id Noah already holds is a match.
        /// </summary>
        private ImportPatientType CheckBespidForSelectedPatient(string backEndSystemPatientId)
        {
            // Any ID greater than 0 means some patient already holds this back-end system ID.
            return m_DatabaseCallback.GetPatientIdByBackEndSystemPatientId(backEndSystemPatientId) > 0 ?
                ImportPatientType.UpdateIncludingBespid : ImportPatientType.Insert;
        }

        /// <summary>
        /// Candidates by first and last name, narrowed by the birth date and the phone numbers the import
        /// gives. None: a new patient; one: a match still to be verified; more: no safe match.
        /// </summary>
        private void FindMatchPatients(string lastName, string firstName, DateTime? dob, string homePhone, string workPhone, string mobilePhone, out int[] patientIds, out int iType)
        {
            // Each candidate is loaded; an incoming birth date or phone that is empty or unknown
            // does not narrow the list, and one that is given must equal the candidate's exactly.
            patientIds = (m_DatabaseCallback.GetPatientIdsByPatientFirstLastName(firstName, lastName) ?? new int[0]).Where(id =>
            {
                Noah4Patient candidate = m_DatabaseCallback.GetNoah4Patient(id);
                return candidate != null
                    && (dob == null || ConvertToDateTime(candidate.BirthDate) == dob)
                    && (string.IsNullOrEmpty(homePhone) || homePhone == candidate.HomePhone)
                    && (string.IsNullOrEmpty(workPhone) || workPhone == candidate.WorkPhone)
                    && (string.IsNullOrEmpty(mobilePhone) || mobilePhone == candidate.MobilePhone);
            }).ToArray();
            // Zero candidates give Insert, one gives UpdateIncludingBespid, two or more give
            // Resolve.
            iType = (int)(patientIds.Length == 0 ? ImportPatientType.Insert :
                          patientIds.Length == 1 ? ImportPatientType.UpdateIncludingBespid : ImportPatientType.Resolve);
        }

        /// <summary>
        /// Every comparison is exact and case-sensitive. Names, middle name and gender must be
        /// equal; the birth date only when the import gives one. With an SSN only the SSN is
        /// compared and the phones are ignored; without one all three phones must be equal, so an
        /// empty incoming home phone against a stored one is a mismatch.
        /// </summary>
        private ImportPatientType CheckMatch(Noah4Patient noah4Patient, Noah4Patient n4Patient)
        {
            if (noah4Patient.LastName != n4Patient.LastName)
                return ImportPatientType.Resolve;

            if (noah4Patient.FirstName != n4Patient.FirstName)
                return ImportPatientType.Resolve;

            if (noah4Patient.MiddleName != n4Patient.MiddleName)
                return ImportPatientType.Resolve;

            if (noah4Patient.Gender != n4Patient.Gender)
                return ImportPatientType.Resolve;

            DateTime? noah4Patientdob = ConvertToDateTime(noah4Patient.BirthDate);
            DateTime? dob = ConvertToDateTime(n4Patient.BirthDate);

            if (noah4Patientdob != null && noah4Patientdob != dob)
                return ImportPatientType.Resolve;

            if (string.IsNullOrEmpty(noah4Patient.SSNumber))
            {
                if (noah4Patient.HomePhone != n4Patient.HomePhone)
                    return ImportPatientType.Resolve;

                if (noah4Patient.MobilePhone != n4Patient.MobilePhone)
                    return ImportPatientType.Resolve;

                if (noah4Patient.WorkPhone != n4Patient.WorkPhone)
                    return ImportPatientType.Resolve;

            }
            else if (noah4Patient.SSNumber != n4Patient.SSNumber)
                return ImportPatientType.Resolve;

            return ImportPatientType.UpdateIncludingBespid;
        }

        /// <summary>
        /// An unknown birth date travels as DateTime.MinValue; it is no date.
        /// </summary>
        private DateTime? ConvertToDateTime(DateTime dateTime)
        {
            // The time part is dropped, so 1980-05-01 14:00 and 1980-05-01 00:00 compare equal.
            return dateTime == DateTime.MinValue ? (DateTime?)null : dateTime.Date;
        }

        /// <summary>
        /// The import is the XML serialization of the list: each entry a patient (Noah4Patient's element
        /// names), its session and its actions.
        /// </summary>
        private List<PatientSessionActions> GetPatientFromImport(string data)
        {
            // Data that does not deserialize throws; in PatientDataImport that ends in the 100 log
            // row.
            using (StringReader reader = new StringReader(data))
            {
                return (List<PatientSessionActions>)new XmlSerializer(typeof(List<PatientSessionActions>)).Deserialize(reader);
            }
        }




        #endregion

        /// <summary>
        /// A data type a query names by its code.
        /// </summary>
        private short GetDataTypeCode(string actionTypeEnumValue)
        {
            // The text is trimmed and parsed with the invariant culture: "  12 " gives 12.
            // Non-numeric text throws FormatException, and a value outside -32768 to 32767 throws
            // OverflowException.
            return short.Parse(actionTypeEnumValue.Trim(), CultureInfo.InvariantCulture);
        }
        public bool IsPatientExportEnabled
        {
            // These properties read the shared static settings on every call, so they follow each
            // reload.
            get { return WebIntegrationSettings.WebExportSettings.EnablePatientExport; }
        }
        public bool IsAutomaticTransmitEnabled
        {
            get { return WebIntegrationSettings.WebExportSettings.AutomaticTransmit; }
        }
        public bool IsManuelTransmitEnabled
        {
            get { return WebIntegrationSettings.WebExportSettings.ManuelTransmit; }
        }

        public Boolean IsValidDataTypeCode4Export(int datatypecode)
        {
            // Searches the configured array; with no configured types the array is empty and every
            // code is refused.
            return ValidWebExportDataTypes.Contains(datatypecode);
        }

        private List<ActionType> _ActionTypes = new List<ActionType>();
        public int[] ValidWebExportDataTypes
        {
            get { return WebIntegrationSettings.WebExportSettings.ValidWebExportDataTypes ?? new int[0]; }
        }
        public string NoahSiteID
        {
            get { return WebIntegrationSettings.WebExportSettings.NoahSiteID; }
        }

        public string DefaultBusinessSystemUserID
        {
            get { return WebIntegrationSettings.WebExportSettings.DefaultBusinessSystemUserID; }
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
        /// <summary>
        /// The custom metadata assembly the configuration tool stored.
        /// </summary>
        void InitializeCustomMetaDataFromDatabase()
        {
            // Only the first entry is used; with none the earlier values stay.
            CustomMetaData customMetaData = (CustomMetaData)NoahBSIntegServerDblayer.GetConfiguration(ConfigurationType.CustomMetaData);
            if (customMetaData != null && customMetaData.Count > 0)
            {
                _CustomMetaDataAssemblyName = customMetaData[0].AssemblyName;
                _CustomMetaDataControlName = customMetaData[0].ControlName;
                _CustomMetaDataAssemblyVersion = customMetaData[0].Version;
                // RawAssembly is Base64 text; null becomes an empty byte array.
                _CustomMetaDataAssembly = Convert.FromBase64String(customMetaData[0].RawAssembly ?? "");
            }
        }
        public string CustomMetaDataAssemblyName
        {
            get
            {
                return _CustomMetaDataAssemblyName;
            }
        }

        public string CustomMetaDataControlName
        {
            get
            {
                return _CustomMetaDataControlName;
            }
        }

        public string CustomMetadataAssemblyVersion
        {
            get
            {
                return _CustomMetaDataAssemblyVersion;
            }
        }

        public byte[] CustomMetaDataAssembly
        {
            get
            {
                return _CustomMetaDataAssembly;
            }
        }

        /// <summary>
        /// Sends the posted exports; a post waits a second, so actions saved together go as one message.
        /// </summary>
        private void ExportThread()
        {
            // Wakes every second and takes every post that has been quiet for at least one second.
            // Example: posts at 0.0 s and 0.6 s merge with LastTime 0.6 s, so the export goes at
            // the first wake from 1.6 s on.
            while (!disposed)
            {
                Thread.Sleep(1000);
                List<PendingExportAction> due;
                lock (PendingExportsLockObject)
                {
                    due = pendingexports.Where(p => p.LastTime <= DateTime.Now.AddSeconds(-1)).ToList();
                    // PendingExportAction does not override Equals, so Contains removes exactly
                    // the objects just taken, by reference.
                    pendingexports.RemoveAll(due.Contains);
                }
                // Sending happens outside the lock, so new posts are not held up by the network.
                foreach (PendingExportAction p in due)
                {
                    ExportPatientActions(p.PatientID, p.ActionIDs, p.NoahSiteID, p.NoahUserID, p.BusinessSystemUserID, p.customwebdata);
                }
            }
        }

        /// <summary>
        /// Removes the IDs from every waiting post for the patient, whatever its site or users; a
        /// post left with no IDs is still sent.
        /// </summary>
        public void RemoveExportPatientActionsPost(Int32 PatientID, int[] ActionIDs)
        {
            lock (PendingExportsLockObject)
            {
                foreach (PendingExportAction p in pendingexports.Where(p => p.PatientID == PatientID))
                {
                    p.ActionIDs = p.ActionIDs.Except(ActionIDs).ToArray();
                }
            }
        }

        public void PostExportPatient(Int32 PatientID, string BusinessSystemUserID, string noahsiteid, string NoahUserID, byte[] customwebdata = null)
        {
            // Posts with no action IDs, so it merges with any waiting post under the same key.
            PostExportPatientActions(PatientID, new int[0], noahsiteid, NoahUserID, BusinessSystemUserID, customwebdata);
        }

        /// <summary>
        /// Queues the export; a post for the same patient that still waits takes these actions in.
        /// </summary>
        public void PostExportPatientActions(Int32 PatientID, int[] ActionIDs, string noahsiteid, string NoahUserID, string BusinessSystemUserID, byte[] customwebdata = null)
        {
            PendingExportAction post = new PendingExportAction { LastTime = DateTime.Now, PatientID = PatientID, ActionIDs = ActionIDs, NoahSiteID = noahsiteid, NoahUserID = NoahUserID, BusinessSystemUserID = BusinessSystemUserID, customwebdata = customwebdata };
            lock (PendingExportsLockObject)
            {
                // A waiting post under the same key absorbs this one; otherwise the post is
                // queued.
                PendingExportAction waiting = pendingexports.FirstOrDefault(p => p.IsSame(post));
                if (waiting == null)
                {
                    pendingexports.Add(post);
                }
                else
                {
                    // Moving LastTime forward delays the send again: posts every half second keep
                    // the entry waiting until they stop.
                    waiting.LastTime = post.LastTime;
                    // Union drops duplicates: {1, 2} merged with {2, 3} gives {1, 2, 3}.
                    waiting.ActionIDs = waiting.ActionIDs.Union(ActionIDs).ToArray();
                    // The newer custom data wins unless it is null.
                    waiting.customwebdata = customwebdata ?? waiting.customwebdata;
                }
            }
        }

        public void SendDeleteAction(Int32 PatientID, int[] ActionIDs, String noahsiteid, String NoahUserID, String BusinessSystemUserID)
        {
            // Sent at once, not queued, as a delete message with no custom data.
            Transmit(PatientID, ActionIDs, noahsiteid, NoahUserID, BusinessSystemUserID, null, true);
        }

        public void ExportPatientActions(Int32 PatientID, int[] ActionIDs, string noahsiteid, string NoahUserID, string BusinessSystemUserID, byte[] customwebdata = null)
        {
            // Sends at once; the export thread also sends its due posts through here.
            Transmit(PatientID, ActionIDs, noahsiteid, NoahUserID, BusinessSystemUserID, customwebdata, false);
        }

        /// <summary>
        /// Only with a valid WELVOLIA licence: the export message goes to the business system.
        /// </summary>
        private bool Transmit(Int32 PatientID, int[] ActionIDs, string noahsiteid, string NoahUserID, string BusinessSystemUserID, byte[] customwebdata, bool b4Delete)
        {
            if (!IsValidLicense)
            {
                PutOUTBOXLogData(OUTBOXLogType.Warning, "No valid WELVOLIA licence: patient " + PatientID + " is not exported", null);
                return false;
            }
            if (transmitter == null)
            {
                PutOUTBOXLogData(OUTBOXLogType.Warning, "No business system web service configured: patient " + PatientID + " is not exported", null);
                return false;
            }
            string firstName, lastName, middleName, patientNo;
            // The message is built at the configured conformance level; the out values are used
            // only for the log line.
            string xml = ExportXmlCreator.CreateExportXml(m_DatabaseCallback, PatientID, ActionIDs, noahsiteid, NoahUserID, BusinessSystemUserID, customwebdata,
                out firstName, out lastName, out middleName, out patientNo, b4Delete, WebIntegrationSettings.WebExportSettings.WELVOLIAConformanceLevel);
            // Success and failure are both logged, as Information or Error.
            bool sent = transmitter.Send(noahsiteid, NoahUserID, BusinessSystemUserID, xml);
            PutOUTBOXLogData(sent ? OUTBOXLogType.Information : OUTBOXLogType.Error,
                string.Format("Patient {0} ({1} {2}) {3}", patientNo, firstName, lastName, sent ? "sent" : "not sent"), null);
            return sent;
        }

        /// <summary>
        /// An XML date (null for no node or an empty one).
        /// </summary>
        private static DateTime? GetDateTime(XmlNode node)
        {
            // Read in local time; text that is not an XML date throws FormatException.
            return node == null || string.IsNullOrWhiteSpace(node.InnerText) ? (DateTime?)null : XmlConvert.ToDateTime(node.InnerText.Trim(), XmlDateTimeSerializationMode.Local);
        }

        /// <summary>
        /// A back-end query: any element may carry WelvoliaConformance; StartDate and EndDate narrow the
        /// time of change, each DataType (a code or a name of Utility.DatatypeName2DatatypeCodeMapping) and
        /// BusinessSystemPatientID the actions and patients. Returns patient ID, action IDs.
        /// </summary>
        private Dictionary<int, List<int>> HandleBesQuery(string query, out int BesQueryWELVOLIAConformanceLevel)
        {
            // With no resolver no external resource is fetched while the query loads.
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(query);
            // Any element carrying WelvoliaConformance makes the query's own level count;
            // otherwise the configured level applies.
            BesQueryWELVOLIAConformanceLevel = doc.SelectSingleNode("//*[@WelvoliaConformance]") == null ? WebIntegrationSettings.WebExportSettings.WELVOLIAConformanceLevel : Utility.GetWelvoliaLevelAttribute(doc);
            List<int> dataTypes = new List<int>();
            foreach (XmlNode node in doc.SelectNodes("//*[local-name()='DataType']"))
            {
                List<int> codes;
                // A known data type name can stand for several codes; other text is parsed as a
                // number, so "12" gives code 12.
                dataTypes.AddRange(Utility.DatatypeName2DatatypeCodeMapping.TryGetValue(node.InnerText.Trim(), out codes) ? codes : new List<int> { GetDataTypeCode(node.InnerText) });
            }
            // Elements are matched by local name, so their namespace does not matter.
            string[] bespids = doc.SelectNodes("//*[local-name()='BusinessSystemPatientID']").Cast<XmlNode>().Select(node => node.InnerText.Trim()).ToArray();
            // Missing dates are passed as null and missing types or IDs as empty arrays.
            return m_DatabaseCallback.WELVOLIABesQuery(GetDateTime(doc.SelectSingleNode("//*[local-name()='StartDate']")), GetDateTime(doc.SelectSingleNode("//*[local-name()='EndDate']")),
                dataTypes.ToArray(), bespids);
        }

        /// <summary>
        /// The job (its entry made by the caller or made here) runs under the ID.
        /// </summary>
        string StartJob(Thread job, string jobid)
        {
            // Creates the entry only when the caller made none and resets the status to InProcess.
            // The lock is re-entrant, so Resend can call this while holding it.
            lock (JobListLockObject)
            {
                JobStatus status;
                if (!JobList.TryGetValue(jobid, out status))
                {
                    JobList[jobid] = status = new JobStatus();
                }
                status.thread = job;
                status.Status = (int)BesQueryResults.InProcess;
            }
            // Background, so a running job does not keep the process alive.
            job.IsBackground = true;
            job.Start();
            return jobid;
        }

        /// <summary>
        /// A running job stops and leaves the list; false for an unknown job or one that ended.
        /// </summary>
        bool CancelJob(string jobid)
        {
            JobStatus job;
            lock (JobListLockObject)
            {
                // Refused for a null ID, an unknown job, or one that is no longer InProcess.
                if (jobid == null || !JobList.TryGetValue(jobid, out job) || job.Status != (int)BesQueryResults.InProcess)
                {
                    return false;
                }
                // Set under the lock before the abort, so the job's own SetJobStatus can no longer
                // overwrite it.
                job.Status = (int)BesQueryResults.Cancelled;
            }
            // The abort raises ThreadAbortException in the job, which RunBesQuery catches.
            job.thread.Abort();
            // Removing the job drops it from Status and keeps Resend from finding it.
            RemoveJobFromJobList(jobid);
            return true;
        }

        /// <summary>
        /// The end of a running job (finished or failed); a cancelled job keeps its state.
        /// </summary>
        void SetJobStatus(string jobid, int status)
        {
            lock (JobListLockObject)
            {
                JobStatus job;
                // Only a job still InProcess changes, so the first result that arrives stays.
                if (JobList.TryGetValue(jobid, out job) && job.Status == (int)BesQueryResults.InProcess)
                {
                    job.Status = status;
                }
            }
        }
        private void RemoveJobFromJobList(string jobid)
        {
            lock (JobListLockObject)
            {
                JobList.Remove(jobid);
            }
        }

        /// <summary>
        /// The job of that ID (every job for none): pending 1 while it runs, queued the patients it has
        /// still to send.
        /// </summary>
        private NoahWebIntegration.JobStatus[] NoahbsIntegHostOnDoStatusJob(string jobid)
        {
            lock (JobListLockObject)
            {
                // A null or empty ID selects every job. NoahWebIntegration.JobStatus is the
                // namespace's type, not the nested one, which the short name would mean here.
                return JobList.Where(job => string.IsNullOrEmpty(jobid) || job.Key == jobid).Select(job => new NoahWebIntegration.JobStatus
                {
                    jobid = job.Key, pending = job.Value.Status == (int)BesQueryResults.InProcess ? 1 : 0, queued = job.Value.Queued
                }).ToArray();
            }
        }

        /// <summary>
        /// A job that ended (finished or failed) runs its query again; false for an unknown or running job.
        /// </summary>
        private bool NoahbsIntegHostOnDoResendJob(string jobid)
        {
            lock (JobListLockObject)
            {
                JobStatus job;
                // Only an ended job can run again; it reuses its stored query and business system
                // user.
                if (jobid == null || !JobList.TryGetValue(jobid, out job) || job.Status == (int)BesQueryResults.InProcess)
                {
                    return false;
                }
                StartJob(new Thread(() => RunBesQuery(jobid)), jobid);
                return true;
            }
        }

        /// <summary>
        /// A back-end query (DoQuery) runs as a job that sends the patients and actions it finds to the
        /// business system; returns the job's ID, which Status, CancelJob and Resend take.
        /// </summary>
        internal string BesQuery(string businesssystemuserid, string xml)
        {
            // The entry exists before its thread starts, so RunBesQuery finds it and StartJob
            // reuses it.
            string jobid = Guid.NewGuid().ToString();
            lock (JobListLockObject)
            {
                JobList[jobid] = new JobStatus { BusinessSystemUserID = businesssystemuserid, Query = xml };
            }
            return StartJob(new Thread(() => RunBesQuery(jobid)), jobid);
        }

        private void RunBesQuery(string jobid)
        {
            JobStatus job;
            lock (JobListLockObject)
            {
                // The entry is taken under the lock; its fields are then used without it.
                job = JobList[jobid];
            }
            try
            {
                int level;
                Dictionary<int, List<int>> found = HandleBesQuery(job.Query, out level);
                job.Queued = found.Count;
                foreach (KeyValuePair<int, List<int>> patient in found)
                {
                    // Each patient goes out with the configured site, an empty Noah user and no
                    // custom data. The first failure stops the job as Failed, leaving Queued at
                    // the patients not yet sent: 5 found, third fails, Queued stays 3.
                    if (!Transmit(patient.Key, patient.Value.ToArray(), NoahSiteID, string.Empty, job.BusinessSystemUserID, null, false))
                    {
                        SetJobStatus(jobid, (int)BesQueryResults.Failed);
                        return;
                    }
                    job.Queued--;
                }
                SetJobStatus(jobid, (int)BesQueryResults.Finished);
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                _log.Error("Back-end query job " + jobid, e);
                SetJobStatus(jobid, (int)BesQueryResults.Failed);
            }
        }

        /// <summary>
        /// False when the sender, the recipients or the server is missing, or an address fails the
        /// pattern; the port is not checked.
        /// </summary>
        private bool GetValidEmailSettings(out string eMailServer, out int eMailPort, out string[] eMailRecips, out string eMailSender)
        {
            eMailServer = null;
            eMailPort = -1;
            eMailRecips = null;
            eMailSender = null;

            string defaultEMailUserName;
            string defaultEMailPassword;

            eMailSender = _EmailConfigurationSettings.EMailSender;
            eMailRecips = _EmailConfigurationSettings.EMailRecipients;
            eMailServer = _EmailConfigurationSettings.EMailServer;
            eMailPort = _EmailConfigurationSettings.EMailServerPort;
            defaultEMailUserName = _EmailConfigurationSettings.UserName;
            defaultEMailPassword = _EmailConfigurationSettings.Password;

            if (string.IsNullOrWhiteSpace(eMailSender))
            {
               
                return false;
            }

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

            foreach (string eMailAddress in eMailRecips)
            {
                if (!regEmail.IsMatch(eMailAddress))
                {
                    
                    return false;
                }
            }

            return true;
        }



        /// <summary>
        /// An e-mail notice to the configured recipients through the configured SMTP host; nothing is sent
        /// without a valid e-mail configuration.
        /// </summary>
        public void SendEmail(string inBoxErr, string transmitErr)
        {
            string eMailServer, eMailSender;
            int eMailPort;
            string[] eMailRecips;
            if (!GetValidEmailSettings(out eMailServer, out eMailPort, out eMailRecips, out eMailSender))
            {
                _log.Warn("No valid e-mail configuration: no notice sent. " + inBoxErr + " " + transmitErr);
                return;
            }
            // A new client each time, with credentials only when a user name is configured.
            smtClient = string.IsNullOrEmpty(_EmailConfigurationSettings.UserName) ? GetSMTPObject(eMailServer, eMailPort)
                : GetSMTPObject(eMailServer, eMailPort, _EmailConfigurationSettings.UserName, _EmailConfigurationSettings.Password);
            // The body holds the non-null texts, one per line.
            MailMessage message = new MailMessage { From = new MailAddress(eMailSender), Subject = "Noah web integration", Body = string.Join(Environment.NewLine, new[] { inBoxErr, transmitErr }.Where(text => text != null)) };
            foreach (string eMailAddress in eMailRecips)
            {
                message.To.Add(eMailAddress);
            }
            // The message travels as the user state, so the completion handler can dispose it; a
            // send error shows only there.
            smtClient.SendAsync(message, message);
        }

        /// <summary>
        /// Logs a failed send and disposes the message in either case.
        /// </summary>
        private void smtClient_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                _log.Error("The e-mail notice was not sent", e.Error);
            }
            ((MailMessage)e.UserState).Dispose();
        }

        private SmtpClient GetSMTPObject(string eMailServer, int eMailServerPort, string userName, string passw)
        {
            SmtpClient client = GetSMTPObject(eMailServer, eMailServerPort);
            client.Credentials = new System.Net.NetworkCredential(userName, passw);
            return client;
        }

        /// <summary>
        /// Every client gets the completion handler, which logs failures and disposes the message.
        /// </summary>
        private SmtpClient GetSMTPObject(string eMailServer, int eMailServerPort)
        {
            SmtpClient client = new SmtpClient(eMailServer, eMailServerPort);
            client.SendCompleted += smtClient_SendCompleted;
            return client;
        }

        #region IDisposable Members
        #endregion
    }
}
