/*
 * Keeps one server object that creates, owns and shuts down the server's managers. Instance()
 * builds it: the constructor sets the state to Starting and loads the licence file. A successful
 * licence load runs licenseManager_LicenseFileLoaded, which loads the data managers, wires up the
 * connection and notification managers, and records a successful startupResult. Initialize then
 * publishes the remoting connector, runs the startup checks, keeps the broadcast listener alive
 * through a timer, and starts the mobile services and the restarter. GetStartupResult waits for
 * startupResult. Cleanup disposes the instance, so the next Instance() builds a new one.
 */
using System;
using System.IO;
using System.Security;
using System.Threading;
using Microsoft.Win32;
using System.Reflection;
using System.Management;
using NOAHErrorLib;
using System.Linq;
using Belikov.GenuineChannels.Logbook;
using System.Collections.Generic;
using NoahServerCore.Core;
using NoahServerLib;
using NoahServerPublic.Model;
using System.Runtime.CompilerServices;
using NoahServerCloudProvisioning;
using NoahServerCore.Properties;
using Settings = NoahServerCore.Properties.Settings;
using NoahServerPublic;
using NoahServerPublic.Utils;
using Newtonsoft.Json;
using NoahDataObjects;
using NoahServerCore.Mobile;
using NoahLib;
using NoahServerPublic.Managers;
using NoahL;
using System.Diagnostics.Eventing.Reader;
using OwinScopedSelfHost;
using SignalREvents;
using Belikov.GenuineChannels.GenuineSharedMemory;

namespace NoahServerCore
{
    public partial class ServerManager : IDisposable
    {
        // The single instance of ServerManager
        private static volatile ServerManager instance = null;

        // Objects that must be shut down when the ServerManager is disposed
        private ServerManagerConnector serverManagerConnector = null;
        /// <summary>
        /// Assigned only in the licence handler, after every data manager has loaded. It stays null
        /// when the licence load fails, and every caller here checks for that.
        /// </summary>
        private IConnectionManager connectionManager = null;
        /// <summary>
        /// CheckBroadcastListener needs this to be non-null before it recreates the listener.
        /// </summary>
        private NoahDataManager noahDataManager = null;
        private LicenseManager licenseManager = null;
        private GlobalObjectsManager globalObjectsManager = null;
        private LockPatientManager lockPatientManager = null;
        private ServerDataManager serverDataManager = null;
        private NotificationManager notificationManager = null;
        private NoahDatabaseBackupManager noahDatabaseBackupManager = null;
        private NoahEngineDataManager noahEngineDataManager = null;
        private BroadcastListener broadcastListener = null;
        private NoahServerSideManager noahServerSideManager = null;
        private MobileServicesHost mobileServicesHost = null;
        /// <summary>
        /// Guards only the MobileServicesHost property. The start, stop and dispose methods read
        /// and write the field without it.
        /// </summary>
        private object mobileServicesHostLock = new object();
        private MobileServicesLocalHost mobileServicesLocalHost = null;


        private static string alternateConfigFile = Strings.AlternateConfigFile;
        /// <summary>
        /// A path under the machine-wide application data folder, built from the HostConfigPath
        /// format with the directory separator and the alternate config file name.
        /// </summary>
        private static string hostConfigPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(Strings.HostConfigPath, Path.DirectorySeparatorChar, alternateConfigFile));


        /// <summary>
        /// Created only in Initialize when IsOasInstallation holds. InternalDispose stops it before
        /// anything else.
        /// </summary>
        private NoahServerServiceRestarter _serviceRestarter;

        private object ServiceAppSenderLock = new object();
        private ServiceAppSender _ServiceAppSender;

        /// <summary>
        /// Cached copies refreshed only by SetServiceAppsRegistered. The count is volatile because
        /// SendServiceAppEvent can read it on other threads.
        /// </summary>
        private bool ServiceAppsEnabled = false;
        private volatile int NoOfServiceAppsRegisteredAndAccepted = 0;

        // The IP-adress of the machine that the server is running on.
        private String IPAddress = null;
        // Lock for the IP-callback. Used to make sure that update of the IP-address in the service is done
        // by only one callback thread at a time.
        private Object IPAddressChangedCallbackLock = new Object();

        // The outcome of the initialization
        private CResult startupResult = null;

        /// <summary>
        /// Watches one filtered file, non-recursively, in a folder under the machine-wide
        /// application data folder, for last-write changes only.
        /// </summary>
        private FileSystemWatcher ssfWatcher;

        private bool m_Disposed = false;

        // Eventhandler that other objects can utilize to check if a server-shutdown is imminent.
        public event ServerIsClosingHandler ServerIsClosing;
        /// <summary>
        /// Holds the very delegate added to ServerIsClosing, so InternalDispose can remove that
        /// same instance.
        /// </summary>
        private ServerIsClosingHandler cd;

        /// <summary>
        /// One-shot timer that the Elapsed handler re-arms; InternalDispose unhooks, disables and
        /// disposes it.
        /// </summary>
        private System.Timers.Timer m_CommonTimer = null;

        /// <summary>
        /// Static, so it outlives any one instance. It goes NotInitialized, then Starting in the
        /// constructor, then Started at the end of a successful Initialize.
        /// </summary>
        static volatile InitializedStateEnum _InitializedState = InitializedStateEnum.NotInitialized;

        static readonly object _InitializedStateLock = new object();

        /// <summary>
        /// Serialises creating the singleton in Instance() with tearing it down in Cleanup().
        /// </summary>
        static readonly object ServerManagerLock = new object();

        internal ServiceAppSender ServiceAppSender
        {
            get
            {
                lock (ServiceAppSenderLock)
                {
                    return _ServiceAppSender;
                }
            }

            set
            {
                lock (ServiceAppSenderLock)
                {
                    _ServiceAppSender = value;
                }
            }
        }

        /// <summary>
        /// Maps by name. Any value not listed here, including a member added later on the data
        /// side, becomes Unknown.
        /// </summary>
        private ServiceAppEventType ConvertEvent(NoahDataObjects.ServiceAppEvent.ServiceAppEventType Event)
        {
            switch (Event)
            {
                case NoahDataObjects.ServiceAppEvent.ServiceAppEventType.BackupCreated:
                    return ServiceAppEventType.BackupCreated;
                case NoahDataObjects.ServiceAppEvent.ServiceAppEventType.BackupFinished:
                    return ServiceAppEventType.BackupFinished;
                case NoahDataObjects.ServiceAppEvent.ServiceAppEventType.BackupStarted:
                    return ServiceAppEventType.BackupStarted;
                case NoahDataObjects.ServiceAppEvent.ServiceAppEventType.BackupUploadCompleted:
                    return ServiceAppEventType.BackupUploadCompleted;
                case NoahDataObjects.ServiceAppEvent.ServiceAppEventType.DownloadBackup:
                    return ServiceAppEventType.DownloadBackup;
                case NoahDataObjects.ServiceAppEvent.ServiceAppEventType.UpdateStatus:
                    return ServiceAppEventType.UpdateStatus;
                case NoahDataObjects.ServiceAppEvent.ServiceAppEventType.UploadBackup:
                    return ServiceAppEventType.UploadBackup;
                default:
                    return ServiceAppEventType.Unknown;
            }
        }

        /// <summary>
        /// Same mapping rule: any operation not listed becomes Unknown.
        /// </summary>
        private ServiceAppOperation ConvertOperation(NoahDataObjects.ServiceAppEvent.ServiceAppOperation operation)
        {
            switch (operation)
            {
                case NoahDataObjects.ServiceAppEvent.ServiceAppOperation.Add:
                    return ServiceAppOperation.Add;
                case NoahDataObjects.ServiceAppEvent.ServiceAppOperation.Delete:
                    return ServiceAppOperation.Delete;
                case NoahDataObjects.ServiceAppEvent.ServiceAppOperation.Update:
                    return ServiceAppOperation.Update;
                default:
                    return ServiceAppOperation.Unknown;
            }
        }

        /// <summary>
        /// Copies the event into the public model type. BackupUploadSettings and BackupStateFile
        /// are read without null checks, so both must be set or a NullReferenceException follows.
        /// </summary>
        private NoahServerPublic.Model.ServiceAppEvent ConvertToModelServiceAppEvent(NoahDataObjects.ServiceAppEvent sae)
        {
            var modelServiceAppEvent = new NoahServerPublic.Model.ServiceAppEvent
            {
                Event = ConvertEvent(sae.Event),
                Operation = ConvertOperation(sae.Operation),
                ServiceSettings = sae.ServiceSettings,
                BackupFileName = sae.BackupFileName,
                BackupCode = sae.BackupCode,
                BackupUploadSettings = new BackupUploadSettings
                {
                    BackupUploadSetDestination = sae.BackupUploadSettings.BackupUploadSetDestination,
                    ConnectionPassword = sae.BackupUploadSettings.ConnectionPassword,
                    ServerAddress = sae.BackupUploadSettings.ServerAddress,
                    UploadPath = sae.BackupUploadSettings.UploadPath,
                    UploadUser = sae.BackupUploadSettings.UploadUser
                },
                BackupStateFile = new BackupStateFile
                {
                    Finished = sae.BackupStateFile.Finished,
                    Started = sae.BackupStateFile.Started,
                    FileName = sae.BackupStateFile.FileName
                }
            };

            return modelServiceAppEvent;
        }

        /// <summary>
        /// Always logs the attempt, then sends only when service apps are enabled and the cached
        /// count is above zero. That count changes only when SetServiceAppsRegistered runs, so it
        /// can lag behind registrations. The event goes to the service-app SignalR hub, tagged with
        /// this host's remote ID.
        /// </summary>
        internal void SendServiceAppEvent(NoahDataObjects.ServiceAppEvent sae)
        {
            string message = string.Format("SendServiceAppEvent: Current NoOfServiceAppsRegisteredAndAccepted={0} Event={1} Operation={2}", NoOfServiceAppsRegisteredAndAccepted, sae.Event, sae.Operation);

            NoahLib.GenericToolbox.SynchLogFile(LogType.IPC, String.Format("[{0}] {1}", (int)CustomerLog.LogStatus.STATUS_INFO, message), true);

            if (!(NoahEngineDataManager.IsServiceAppsEnabled() && NoOfServiceAppsRegisteredAndAccepted > 0))
            {
                NoahLib.GenericToolbox.SynchLogFile(LogType.IPC, String.Format("[{0}] {1}", (int)CustomerLog.LogStatus.STATUS_INFO, "NOT SENT to any apps!!!"), true);

                return;
            }

            NoahServerPublic.Managers.CProcessingHandler<NoahServerPublic.Model.ServiceAppEvent> pth = new NoahServerPublic.Managers.CProcessingHandler<NoahServerPublic.Model.ServiceAppEvent>(ConvertToModelServiceAppEvent(sae));

            NoahSignalREventsManager.Instance.SendThroughSignalR(pth, SignalRHubNames.ServiceAppEventsHubName, GetRemoteHostID());
        }

        internal void SetServiceAppsRegistered()
        {
            // Both values come from the managers at call time. This call should follow any
            // registration change so SendServiceAppEvent uses the current count.
            ServiceAppsEnabled = NoahEngineDataManager.IsServiceAppsEnabled();
            NoOfServiceAppsRegisteredAndAccepted = NoahServerSideManager.GetNumberOfRegisteredAndAcceptedServiceApps();

            NoahLib.GenericToolbox.SynchLogFile(LogType.IPC, String.Format("[{0}] {1}", (int)CustomerLog.LogStatus.STATUS_INFO, "ServiceApps enabled=" + ServiceAppsEnabled), true);
            NoahLib.GenericToolbox.SynchLogFile(LogType.IPC, String.Format("[{0}] {1}", (int)CustomerLog.LogStatus.STATUS_INFO, "Registered and accepted apps=" + NoOfServiceAppsRegisteredAndAccepted), true);
        }

        /// <summary>
        /// Queries WMI for the operating system object. It returns one property of the first object
        /// on which a checked property is non-null, and falls back to a fixed string when none
        /// qualifies.
        /// </summary>
        private static string getOSLegacy()
        {
            ManagementObjectSearcher mos =
            new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            ManagementObjectCollection os;
            try
            {
                // The WMI query runs here, when Get is called, so this is where a runtime without
                // WMI throws.
                os = mos.Get();
            }
            catch (NotImplementedException)
            {
                // No WMI here (Mono): the OS the runtime reports.
                return Environment.OSVersion.ToString();
            }

            foreach (ManagementObject managementObject in os)
            {
                if (managementObject[ProtectedStrings.Get(112)] != null)
                {
                    return managementObject[ProtectedStrings.Get(176)].ToString();
                }
            }

            return ProtectedStrings.Get(159);
        }

        private static int getOSArchitectureLegacy()
        {
            string pa =
                Environment.GetEnvironmentVariable(ProtectedStrings.Get(188), EnvironmentVariableTarget.Machine);
            // Reads a machine-level environment variable. Only an exact match with one value
            // yields 32; any other value, including a missing variable, yields 64.
            return pa == ProtectedStrings.Get(135) ? 32 : 64;
        }

        public static void SystemInformationLog()
        {
            // The version of the assembly holding this class, not of the host process.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            LogHandler.LogInfo(ProtectedStrings.Get(226) + version);
            LogHandler.LogInfo(ProtectedStrings.Get(197) + getOSLegacy());
            LogHandler.LogInfo(ProtectedStrings.Get(195) + getOSArchitectureLegacy());
        }

        /// <summary>
        /// Both the getter and the private setter take the lock, on top of the field being
        /// volatile.
        /// </summary>
        public static InitializedStateEnum InitializedState
        {
            get
            {
                lock (_InitializedStateLock)
                {
                    return _InitializedState;
                }
            }

            private set
            {
                lock (_InitializedStateLock)
                {
                    _InitializedState = value;
                }
            }
        }

        private ServerManager()
        {
            InitializedState = InitializedStateEnum.Starting;

            licenseManager = LicenseManager.Instance;
            // Subscribes before loading, so a load that raises LicenseFileLoaded straight away is
            // not missed.
            licenseManager.LicenseFileLoaded += licenseManager_LicenseFileLoaded;
            licenseManager.LoadLicenseFile();
        }

        private NoahServerPublic.Model.GeoLocation ConvertToCloudGeoLocation(NoahDataObjects.GeoLocation gl)
        {
            return new NoahServerPublic.Model.GeoLocation
            {
                CloudLocation = gl.CloudLocation,
                Longitude = gl.Longitude,
                Latitude = gl.Latitude,
                AcquiredTimeUtc = gl.AcquiredTimeUtc,
                Accuracy = gl.Accuracy
            };
        }

        /// <summary>
        /// Asks the provisioning service for the host with this ID, creating it if absent. A
        /// different ID coming back is only logged; the update still goes ahead. A null result from
        /// the update throws ApplicationException naming the host.
        /// </summary>
        public void ProvisionHost(string HostName, NoahDataObjects.GeoLocation GeoLocation, string email)
        {
            // first get the remote host info and check if host exists
            var id = GetRemoteHostID();
            // Each call builds a new ProvisioningClient; the lookup and the update below use two
            // separate clients.
            var host = NewProvisioningClient().GetOrCreateRemoteHostById(ProvisioningClient.CreateRemoteHostIdAndKey(id));
            if (!id.Equals(new Guid(host.Id)))
            {
                LogHandler.LogError(string.Format(ProtectedStrings.Get(115), host.Id, id));
            }
            var api = NewProvisioningClient();
            var newHost = api.UpdateRemoteHostInfo(HostName, ConvertToCloudGeoLocation(GeoLocation), email);
            if (newHost == null)
                throw new ApplicationException(string.Format(ProtectedStrings.Get(143), HostName));
        }

        /// <summary>
        /// Same sequence as ProvisionHost, but the location comes from GetLocationForcibly and the
        /// email from the licence info, not from the caller.
        /// </summary>
        public void UpdateHostInfo(string HostName)
        {
            // first get the remote host info and check if host exists
            var id = GetRemoteHostID();
            var host = NewProvisioningClient().GetOrCreateRemoteHostById(ProvisioningClient.CreateRemoteHostIdAndKey(id));
            if (!id.Equals(new Guid(host.Id)))
            {
                LogHandler.LogError(string.Format(ProtectedStrings.Get(180), host.Id, id));
            }
            NoahDataObjects.GeoLocation gl = GetLocationForcibly();
            var api = NewProvisioningClient();
            var newHost = api.UpdateRemoteHostInfo(HostName, ConvertToCloudGeoLocation(gl), LicenseManager.LicenseInfo.Email);
            if (newHost == null)
                throw new ApplicationException(string.Format(ProtectedStrings.Get(168), HostName));
        }

        private Guid GetRemoteHostID()
        {
            // Goes through the value's string form to a Guid; a string that is not a valid Guid
            // throws FormatException here.
            var guid = NoahEngineDataManager.LoadNoahEngineInfo().RemoteHostID;
            return new Guid(guid.ToString());
        }

        /// <summary>
        /// Builds a new client on each call from application settings. The OS string combines the
        /// WMI caption (where there is no WMI, the runtime's OS name) with the 32/64 architecture
        /// value.
        /// </summary>
        private static ProvisioningClient NewProvisioningClient()
        {
            var client = new ProvisioningClient(Settings.Default.ProvisioningProxyBaseAddress, Settings.Default.ProvisioningSubscriptionKey,
                Settings.Default.ConsumerSubscriptionKey);
            client.AppName = "Noah";
            client.AppVersion = string.Format(ProtectedStrings.Get(211), NoahServerVersion.Versions);
            client.OSVersion = string.Format(ProtectedStrings.Get(101), getOSLegacy(), getOSArchitectureLegacy());
            return client;
        }

        internal bool ReprovisioningIfNeeded(out bool isReprovioned)
        {
            isReprovioned = false;
            return true;
        }

        /// <summary>
        /// An existing host is disposed first. It is not set to null before the MobileEnable check,
        /// so if MobileEnable is null or false, the field keeps the disposed object and the status
        /// is set offline.
        /// </summary>
        public void StartNoahMobileInternetService()
        {
            if (mobileServicesHost != null)
            {
                mobileServicesHost.Dispose();
            }

            var noahEngineInfo = NoahEngineDataManager.LoadNoahEngineInfo();
            var mobileCnf = NoahEngineDataManager.LoadMobileCnf();
            if (!mobileCnf.MobileEnable.GetValueOrDefault(false))
            {
                NoahLib.LogHandler.LogInfo(ProtectedStrings.Get(137));

                NoahEngineDataManager.SetConnectionStatus(false);
                return;
            }

            // The log line is formatted with a masked placeholder, not a real value.
            LogHandler.LogInfo(string.Format(ProtectedStrings.Get(157),
                "***"));

            try
            {
                var messageConsumer = new IOTHubMessageConsumer();
                var messageHandler = new MobileServicesCallback();
                mobileServicesHost = new MobileServicesHost(messageConsumer, messageHandler);
                mobileServicesHost.Start();

                // Online is reported only after Start returns. Any exception from creating or
                // starting the host is logged and reported as offline, not rethrown.
                SetConnectionStatusForHost(true, mobileCnf);

                LogHandler.LogInfo(string.Format(ProtectedStrings.Get(154), noahEngineInfo.HostName));
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ProtectedStrings.Get(233), ex);
                SetConnectionStatusForHost(false, mobileCnf);
            }
        }

        /// <summary>
        /// Always writes offline status, even when no host was running.
        /// </summary>
        public void StopNoahMobileInternetService()
        {
            if (mobileServicesHost != null)
            {
                mobileServicesHost.Dispose();
                mobileServicesHost = null;
            }

            var mobileCnf = NoahEngineDataManager.LoadMobileCnf();
            SetConnectionStatusForHost(false, mobileCnf);
        }

        public void StartNoahMobileLocalService()
        {
            NoahLib.LogHandler.LogInfo(ProtectedStrings.Get(136));

            var noahEngineInfo = NoahEngineDataManager.LoadNoahEngineInfo();
            var mobileCnf = NoahEngineDataManager.LoadMobileCnf();
            // Needs both flags to be exactly true; null counts as false, so nothing starts and the
            // field is left as it was.
            if (!(mobileCnf.MobileEnable == true) || !(mobileCnf.UseLocalBackend == true))
            {
                NoahLib.LogHandler.LogInfo(ProtectedStrings.Get(186));

                return;
            }

            NoahLib.LogHandler.LogInfo(ProtectedStrings.Get(169));

            mobileServicesLocalHost = new MobileServicesLocalHost();
            mobileServicesLocalHost.Start();

            NoahLib.LogHandler.LogInfo(ProtectedStrings.Get(158));
        }

        public void StopNoahMobileLocalService()
        {
            if (mobileServicesLocalHost != null)
            {
                mobileServicesLocalHost.Dispose();
                mobileServicesLocalHost = null;
            }
        }

        /// <summary>
        /// Stops the chosen services, saves their running flags as true, then starts them again. A
        /// service that then fails to start still has its flag saved as true. Example: INet true,
        /// local false: only the internet service restarts, and only INetServicesRunning is
        /// written.
        /// </summary>
        public void RestartMobileServices(bool INet, bool local)
        {
            if (INet)
            {
                StopNoahMobileInternetService();
            }

            if (local)
            {
                StopNoahMobileLocalService();
            }

            // Passing null leaves that service's saved flag untouched, so a service that is not
            // being restarted keeps its saved flag.
            SetMobileServicesRunningState(INet ? (bool?)true : null, local ? (bool?)true : null);

            if (INet)
            {
                StartNoahMobileInternetService();
            }

            if (local)
            {
                StartNoahMobileLocalService();
            }
        }

        /// <summary>
        /// Loads the config, changes only the non-null arguments, and saves it back, so the other
        /// flags are kept.
        /// </summary>
        public void SetMobileServicesRunningState(bool? INetStart, bool? localStart)
        {
            var mobileCnf = NoahEngineDataManager.LoadMobileCnf();

            if (INetStart != null)
            {
                mobileCnf.INetServicesRunning = INetStart;
            }

            if (localStart != null)
            {
                mobileCnf.LocalServicesRunning = localStart;
            }

            NoahEngineDataManager.SaveMobileCnf(mobileCnf);
        }

        public void GetMobileServicesRunningState(out bool INETRunning, out bool localRunning)
        {
            var mobileCnf = NoahEngineDataManager.LoadMobileCnf();

            // A flag never saved reads as false.
            INETRunning = mobileCnf.INetServicesRunning ?? false;
            localRunning = mobileCnf.LocalServicesRunning ?? false;
        }

        /// <summary>
        /// Loads the mobile config itself when none is given. The finally block writes the
        /// connection status even if loading throws. In that case the exception still propagates,
        /// so null is never returned.
        /// </summary>
        public static ConnectionKeys SetConnectionStatusForHost(bool isOnline, MobileCnf mobileCnf = null)
        {
            ConnectionKeys connectionKeys = null;

            try
            {
                var noahEngineInfo = NoahEngineDataManager.LoadNoahEngineInfo();

                if (mobileCnf == null)
                {
                    mobileCnf = NoahEngineDataManager.LoadMobileCnf();
                }
                connectionKeys = new ConnectionKeys
                {
                    DataProcessingAgreement = mobileCnf.DataProcessingAgreement ?? false,
                    MobileEnable = mobileCnf.MobileEnable ?? false,
                    CloudLocation = mobileCnf.CloudLocation,
                    HostNames = noahEngineInfo.HostName,
                    AESKey = noahEngineInfo.AESKey,
                    AESIV = noahEngineInfo.AESIV,
                    HostRSAPublicKey = mobileCnf.NoahServerPublicKey
                };
            }
            finally
            {
                NoahEngineDataManager.SetConnectionStatus(isOnline);
            }

            return connectionKeys;
        }

        private void InstallXSDSchemaFilesFromResource()
        {
            // A host that runs the server in a domain of its own has no entry assembly there.
            var version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            var filesFolder = ConfigFile.Values.DataFolder;

            AssemblyCulture.Manager.InstallXSDSchemaFilesFromResource(ProtectedStrings.Get(206), filesFolder, version);
        }

        /// <summary>
        /// Runs once, inside Instance()'s lock, after the constructor. When the data manager fails
        /// to load, a failed startupResult is set and everything below is skipped. The state then
        /// stays Starting, and no timer, broadcast listener, mobile service or restarter is set up.
        /// </summary>
        private void Initialize()
        {
            LogHandler.LogDebug("ServerManager.Initialize()");

            // We don't want to take any chances. Hook these watchers up before
            // doing anything else.
            ssfWatcher = new FileSystemWatcher(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + ProtectedStrings.Get(0));
            ssfWatcher.NotifyFilter = NotifyFilters.LastWrite;
            ssfWatcher.Filter = ProtectedStrings.Get(22);
            ssfWatcher.IncludeSubdirectories = false;

            ssfWatcher.EnableRaisingEvents = true;

            // Since this method is loaded inside the local .NET-context, ServerManagerConnector
            // is safely initialized here. This enables ISR1CCF-applications to communicate with
            // the server.
            serverManagerConnector = new ServerManagerConnector();

            // Load ServerDataManager
            if (!LoadNoahDatamanager())
            {
                // Setting startupResult here ends GetStartupResult's wait with this failure.
                startupResult = new CResult(false, ProtectedStrings.Get(65),
                    NOAHErrorType.LoadingManagerError);
                return;
            }

            CheckStartupConditions();
            var isReprovisioned = false;
            bool success = ReprovisioningIfNeeded(out isReprovisioned);

            // A failed reprovisioning is recorded as a licence error and also stops the rest of
            // initialization.
            if (!success)
            {
                LogHandler.LogError(ProtectedStrings.Get(190));
                startupResult = new CResult(false, ProtectedStrings.Get(114), NOAHErrorType.LicenseError);
                return;
            }

            CheckConfigFile();

            // Installing the XSD-schema file from the ISR1CCF-engine resources.
            InstallXSDSchemaFilesFromResource();

            // On ServerIsClosing, clients are told to log out through the connection manager.
            cd = new ServerIsClosingHandler(ServerIsClosingBroadCast);
            ServerIsClosing += cd;

            m_CommonTimer = new System.Timers.Timer();
            m_CommonTimer.AutoReset = false;
            m_CommonTimer.Enabled = false;
            // One-shot after 10 s because AutoReset is false; the handler checks the broadcast
            // listener and starts the timer again.
            m_CommonTimer.Interval = 10000;
            m_CommonTimer.Elapsed += m_CommonTimer_Elapsed;

            // Enabled only after Interval and the handler are set. The first broadcast check comes
            // ten seconds from here.
            m_CommonTimer.Enabled = true;

            // Only works out and logs the host name. The listener object is created by
            // CheckBroadcastListener on the first timer tick.
            StartBroadcastListener();

            // Set before the mobile services start, so the state reads Started even if those
            // services fail.
            InitializedState = InitializedStateEnum.Started;

            StartNoahMobileInternetService();
            StartNoahMobileLocalService();

            if (IsOasInstallation()) // if the setup (MSI) has detected OAS
            {
                _serviceRestarter = new NoahServerServiceRestarter(NoahDataManager.Backup);
                _serviceRestarter.Run();
            }

            // Fills the cached service-app count that SendServiceAppEvent checks.
            SetServiceAppsRegistered();
        }

        private void m_CommonTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            CheckBroadcastListener();

            // Copied to a local because InternalDispose may null the field on another thread. A
            // null means the server is shutting down, so the timer is not re-armed.
            var timer = m_CommonTimer;
            if (timer != null)
            {
                // Re-armed only after the check finishes, so two checks never overlap.
                timer.Enabled = true;
            }
        }

        private void IPAddressChangedCallback(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Polls every 100 ms for startupResult. The loop gives up once count passes 100, after
        /// about 101 waits or roughly 10 seconds, and returns a NoAlreadyStartedResult failure.
        /// </summary>
        public void GetStartupResult(out CResult result)
        {
            int count = 0;
            int maxWaitSeconds = 100; // 10[sec]
            result = null;

            while (startupResult == null)
            {
                Thread.CurrentThread.Join(100);
                count++;

                if (count > maxWaitSeconds)
                {
                    result = new CResult(false, ProtectedStrings.Get(173),
                        NOAHErrorType.NoAlreadyStartedResult);
                    return;
                }
            }

            result = startupResult;
        }

        /// <summary>
        /// Releases resources in order. The restarter goes first so it cannot start a restart
        /// during shutdown. Clients then get the shutdown notice while the connection manager still
        /// exists. Then come the timer, the remoting connector, offline status, the broadcast
        /// listener, the connection manager and the mobile hosts. m_Disposed is set even when
        /// disposing is false.
        /// </summary>
        private void InternalDispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    if (_serviceRestarter != null)
                    {
                        _serviceRestarter.Stop();
                        _serviceRestarter = null;
                    }

                    if (connectionManager != null)
                    {
                        // Log that the server is shutting down
                        connectionManager.RunBySSF1_ServerShuttingDown();
                    }

                    ServerIsClosing -= cd;

                    if (m_CommonTimer != null)
                    {
                        m_CommonTimer.Elapsed -= m_CommonTimer_Elapsed;
                        m_CommonTimer.Enabled = false;
                        m_CommonTimer.Dispose();
                        m_CommonTimer = null;
                    }

                    if (serverManagerConnector != null)
                    {
                        // Dispose of our remote object connector
                        serverManagerConnector.Dispose();
                        serverManagerConnector = null;
                    }

                    if (NoahEngineDataManager != null)
                    {
                        // Connection status is set offline before the listener and connection
                        // manager are disposed.
                        NoahEngineDataManager.SetConnectionStatus(false);
                    }

                    if (broadcastListener != null)
                    {
                        broadcastListener.Dispose();
                        broadcastListener = null;
                    }

                    if (connectionManager != null)
                    {
                        connectionManager.Dispose();
                        connectionManager = null;
                    }

                    if (mobileServicesHost != null)
                    {
                        mobileServicesHost.Dispose();
                        mobileServicesHost = null;
                    }

                    if (mobileServicesLocalHost != null)
                    {
                        mobileServicesLocalHost.Dispose();
                        mobileServicesLocalHost = null;
                    }
                }
            }

            m_Disposed = true;
        }

        public void Dispose()
        {
            InternalDispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Setting instance to null under the lock means the next Instance() builds and initializes
        /// a new object.
        /// </summary>
        public static void Cleanup()
        {
            lock (ServerManagerLock)
            {
                if (instance != null)
                {
                    instance.Dispose();
                    instance = null;
                }
            }
        }

        /// <summary>
        /// Double-checked locking on a volatile field. instance is assigned before Initialize runs.
        /// A caller outside the lock that sees it non-null can therefore get it while Initialize is
        /// still running. Callers inside the lock wait until it finishes.
        /// </summary>
        public static ServerManager Instance()
        {
            if (instance == null)
            {
                lock (ServerManagerLock)
                {
                    if (instance == null)
                    {
                        instance = new ServerManager();
                        instance.Initialize();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Any exception here is logged and not rethrown, so Initialize goes on. This includes one
        /// from a connection manager that is not yet set.
        /// </summary>
        private void StartBroadcastListener()
        {
            String remHostName = null;
            String ism1VersionString = null;

            try
            {
                // First check if it is OK to start.
                if (!BroadcastEnable)
                {
                    return;
                }

                remHostName = ConnectionManager.RunBySSF1_GetRemotingHostName();

                // Falls back to the remote host key when the connection manager gives no host
                // name.
                if (remHostName == null && NoahEngineDataManager != null)
                {
                    remHostName = NoahEngineDataManager.GetRemoteHostKey();
                }

                if (remHostName == null)
                {
                    LogHandler.LogError(ProtectedStrings.Get(238));
                }
                else
                {
                    ism1VersionString = NoahServerVersion.Versions;
                    LogHandler.LogInfo(ProtectedStrings.Get(11) + remHostName + ProtectedStrings.Get(57) + ism1VersionString);
                    GenuineEventSource.LogInfo(ProtectedStrings.Get(32) + remHostName + ProtectedStrings.Get(83) + ism1VersionString);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ProtectedStrings.Get(235), ex);
            }
        }

        /// <summary>
        /// Keeps the current listener only if broadcasting is enabled and its socket check passes.
        /// Otherwise the listener is disposed. A new one is made only when broadcasting is enabled
        /// and noahDataManager is set. If creation fails, the field stays null, and the next timer
        /// tick tries again.
        /// </summary>
        public void CheckBroadcastListener()
        {
            if (BroadcastEnable &&
                broadcastListener != null &&
                broadcastListener.CheckSocketListeners())
            {
                return;
            }

            if (broadcastListener != null)
            {
                broadcastListener.Dispose();
                broadcastListener = null;
            }

            if (BroadcastEnable && noahDataManager != null)
            {
                LogHandler.LogWarning(ProtectedStrings.Get(17));

                try
                {
                    broadcastListener = new BroadcastListener(NoahServerPublic.ServerUtils.ServerSetting.BroadcastPort);
                }
                catch (Exception ex)
                {
                    broadcastListener = null;
                    LogHandler.LogError(ProtectedStrings.Get(225), ex);
                }
            }
        }

        /// <summary>
        /// Each Load method reuses a manager already held; otherwise it takes the manager's shared
        /// instance.
        /// </summary>
        private bool LoadGlobalobjectManager()
        {
            if (globalObjectsManager != null)
            {
                return true;
            }

            globalObjectsManager = GlobalObjectsManager.Instance;

            return true;
        }

        private bool LoadLockPatientManager()
        {
            if (lockPatientManager != null)
            {
                return true;
            }

            lockPatientManager = LockPatientManager.Instance;

            return true;
        }

        private bool LoadServerDataManager()
        {
            if (serverDataManager != null)
            {
                return true;
            }

            serverDataManager = ServerDataManager.Instance;

            return true;
        }

        private bool LoadNoahDatamanager()
        {
            return LoadNoahDataManagerInterface();
        }

        /// <summary>
        /// All or nothing. Any missing file other than a files.flag entry cancels the backup. So
        /// does any file name containing a set marker. Copies go into a per-day folder under the
        /// data folder, in a subfolder named by timestamp.
        /// </summary>
        private bool BackupSettingsFiles()
        {
            // A backup is made only if/when we can generate complete set of files as defined in Settings.Default.FilesToBackup.
            List<string> filesFullPath = new List<string>();

            foreach (var f in Settings.Default.FilesToBackup)
            {
                if (!File.Exists(f))
                {
                    if (f.ToLower().Contains("files.flag"))
                    {
                        continue;
                    }

                    LogHandler.LogWarning(string.Format(ProtectedStrings.Get(147), f));

                    return false;
                }

                filesFullPath.Add(f);
            }

            // Deferred queries: they run first at Count() and again in the copy loop.
            var fileNames = from f in filesFullPath select new FileInfo(f).Name;
            var isIgnore = from f in fileNames where f.ToLower().Contains(ProtectedStrings.Get(123)) select f;

            if (isIgnore.Count() >= 1)
            {
                LogHandler.LogInfo(ProtectedStrings.Get(151));

                return false;
            }

            // We now have an array with full path names and the fileNames variable with just the names. Create
            // a timestamp and create (if necessary) subdirectories.
            var now = DateTime.Now;
            var day = now.ToString(ProtectedStrings.Get(171));
            var timestamp = now.ToString(ProtectedStrings.Get(126));

            // Creating the day folder is guarded separately. Failure returns false, and nothing is
            // copied.
            string destinationPath = ConfigFile.Values.DataFolder + string.Format(ProtectedStrings.Get(242), Path.DirectorySeparatorChar, day);

            try
            {
                if (Directory.Exists(destinationPath) == false)
                {
                    Directory.CreateDirectory(destinationPath);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(string.Format(ProtectedStrings.Get(77), destinationPath), ex);
                return false;
            }

            // We're ready to make a copy.
            var sourceFilePath = Path.GetDirectoryName(filesFullPath[0]);

            if (sourceFilePath == null)
            {
                return false;
            }

            var destinationFilePath = destinationPath + string.Format(ProtectedStrings.Get(16), timestamp, ProtectedStrings.Get(119));

            try
            {
                NoahLib.FileUtils.FileCopier copier = new NoahLib.FileUtils.FileCopier(sourceFilePath, destinationFilePath);

                foreach (var f in fileNames)
                {
                    copier.AddFile(f);
                }

                copier.DoTheCopy();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ProtectedStrings.Get(189), ex);
                return false;
            }

            return true;
        }

        private bool LoadNoahEngineDatabaseMgr()
        {
            if (noahEngineDataManager != null)
            {
                return true;
            }

            noahEngineDataManager = NoahEngineDataManager.Instance;

            return true;
        }

        private bool LoadNoahDatabaseBackupmanager()
        {
            // Reused only when both the instance field and the static validNoahDatabaseMgr are
            // set; otherwise a new manager is created.
            if (noahDatabaseBackupManager != null && NoahDatabaseBackupManager.validNoahDatabaseMgr != null)
            {
                return true;
            }

            noahDatabaseBackupManager = Core.NoahDatabaseBackupManager.CreateNoahDatabaseBackupManager();
            return true;
        }

        public void NoahDatabaseBackupManagerReInit()
        {
            // Replaces the held backup manager with whatever the re-initialization returns, with
            // no null check.
            noahDatabaseBackupManager = Core.NoahDatabaseBackupManager.ReinitializeNoahDatabaseBackupManager();
        }

        public MobileServicesHost MobileServicesHost
        {
            get
            {
                lock (mobileServicesHostLock)
                {
                    return mobileServicesHost;
                }
            }
            set
            {
                lock (mobileServicesHostLock)
                {
                    mobileServicesHost = value;
                }
            }
        }

        public NoahDataManager NoahDataManager
        {
            get
            {
                return noahDataManager;
            }
        }

        public NoahEngineDataManager NoahEngineDataManager
        {
            get
            {
                return noahEngineDataManager;
            }
        }

        public GlobalObjectsManager GlobalObjectsManager
        {
            get
            {
                return globalObjectsManager;
            }
        }

        public LockPatientManager LockPatientManager
        {
            get
            {
                return lockPatientManager;
            }
        }

        public ServerDataManager ServerDataManager
        {
            get
            {
                return serverDataManager;
            }
        }

        public LicenseManager LicenseManager
        {
            get
            {
                return licenseManager;
            }
        }

        /// <summary>
        /// Null until the licence handler finishes. GetNewStub refuses clients while it is null.
        /// </summary>
        public IConnectionManager ConnectionManager
        {
            get
            {
                return connectionManager;
            }
        }

        public NotificationManager NotificationManager
        {
            get
            {
                return notificationManager;
            }
        }

        public NoahServerSideManager NoahServerSideManager
        {
            get
            {
                return noahServerSideManager;
            }
        }

        // What clients connect through (GetNewStub); the REST API connects its clients there too.
        public ServerManagerConnector ServerManagerConnector
        {
            get
            {
                return serverManagerConnector;
            }
        }

        // Help-function for when the server is being closed
        private void ServerIsClosingBroadCast()
        {
            // Has no effect before a successful licence load, because no clients can be connected
            // then.
            if (connectionManager != null)
            {
                connectionManager.RunBySSF1_ExecuteOnClientsLogOut();
            }
        }

        // Eventhandler for when the license file has been loaded
        private void licenseManager_LicenseFileLoaded(bool Succeeded, NOAHErrorLib.NOAHErrorType error)
        {
            // A failed licence load leaves startupResult unset, so GetStartupResult waits out its
            // timeout unless Initialize records a failure first.
            if (!Succeeded)
            {
                return;
            }

            // The order matters: the global objects, lock patient, engine data and server data
            // managers load first. The settings backup and the backup manager follow, and the
            // connection manager comes last, since it needs the others.
            if (LoadGlobalobjectManager() == false)
            {
                throw new Exception(ProtectedStrings.Get(48));
            }

            if (LoadLockPatientManager() == false)
            {
                throw new Exception(ProtectedStrings.Get(58));
            }

            if (LoadNoahEngineDatabaseMgr() == false)
            {
                throw new Exception(ProtectedStrings.Get(67));
            }

            if (LoadServerDataManager() == false)
            {
                throw new Exception(ProtectedStrings.Get(74));
            }

            // A failed settings backup is logged only and does not stop startup.
            if (BackupSettingsFiles() == false)
            {
                LogHandler.LogDebug(ProtectedStrings.Get(34));
            }

            if (LoadNoahDatabaseBackupmanager() == false)
            {
                throw new Exception(ProtectedStrings.Get(46));
            }

            // All data-managers have been loaded - the ConnectionManager can now be initialized safely.
            connectionManager = NoahServerPublic.Managers.ConnectionManager.Instance;

            // The notification and server-side managers are built here and handed back to the
            // connection manager, so they exist before startupResult reports success.
            notificationManager = new NotificationManager(connectionManager, serverDataManager, noahDataManager);
            connectionManager.NotificationManager = notificationManager;

            noahServerSideManager = new NoahServerSideManager();
            connectionManager.NoahServerSideManager = noahServerSideManager;

            // Success is recorded last, once every manager is wired up.
            startupResult = new CResult(true, ProtectedStrings.Get(63), NOAHErrorType.NoError);
        }

        private string LockedMessage { get; set; }
        private bool ServerLocked;
        private readonly object LockServerLocked = new object();

        /// <summary>
        /// Under the lock, stores the message and queues one DisableServerAccess broadcast per
        /// current connection, each wrapping the same message object. It then tells the mobile
        /// host's clients, if a host exists, and sets the flag. It always returns true.
        /// </summary>
        public bool LockServer(string lockMessage)
        {

            lock (LockServerLocked)
            {
                LockedMessage = lockMessage;

                NoahDataObjects.DisableServerAccess Msg = new NoahDataObjects.DisableServerAccess()
                {
                    Message = lockMessage,
                    DisableServerAccessEnum = NoahDataObjects.DisableServerAccess.DisableServerAccessType.LockServer
                };

                //Skickar ut min nya EventMessage-klass till alla klienter som är inloggade
                foreach (Guid id in NoahServerPublic.Managers.ConnectionManager.Instance.Connections.Keys)
                {
                    NoahServerPublic.Managers.CProcessingHandler<NoahDataObjects.DisableServerAccess> pth =
                       new NoahServerPublic.Managers.CProcessingHandler<NoahDataObjects.DisableServerAccess>(Msg);

                    NoahServerPublic.Managers.ConnectionManager.Instance.AddBroadcast(EventType.DisableServerAccess, id, pth);
                }


                // Goes through the locked property. No host means no mobile clients are told.
                MobileServicesHost?.LockConnectedClients(lockMessage);

                ServerLocked = true;

                return true;
            }
        }

        /// <summary>
        /// Only clears the stored message and the flag; no unlock message is broadcast to clients.
        /// </summary>
        public bool UnlockServer()
        {
            lock (LockServerLocked)
            {
                LockedMessage = null;

                ServerLocked = false;

                return true;

            }
        }

        /// <summary>
        /// True while the server is locked; message is the lock message then.
        /// </summary>
        public bool IsServerLocked(out string message)
        {
            lock (LockServerLocked)
            {
                message = LockedMessage;
                return ServerLocked;
            }
        }

        public bool BroadcastNoahMobileEnable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Stored in the shared server settings object, not on this instance, so it holds across a
        /// rebuilt ServerManager.
        /// </summary>
        public bool BroadcastEnable
        {
            get
            {
                return CoreUtil.ServerSettings.Instance.BroadCastEnabled;
            }
            set
            {
                CoreUtil.ServerSettings.Instance.BroadCastEnabled = value;
            }
        }

        /// <summary>
        /// Makes sure this host exists on the same client before asking whether the alias is free.
        /// </summary>
        public bool IsCustomerNameAvailable(string hostName)
        {
            var api = NewProvisioningClient();
            api.GetOrCreateRemoteHostById(ProvisioningClient.CreateRemoteHostIdAndKey(GetRemoteHostID()));
            return api.IsRemoteHostAliasAvailable(hostName);
        }

        public void AddNameToRemoteHost(string customerName)
        {
            var id = GetRemoteHostID();
            var api = NewProvisioningClient();
            // No lookup call comes first on this client. The update result alone decides success,
            // and null throws ApplicationException.
            var newHost = api.UpdateRemoteHostAlias(customerName);
            if (newHost == null)
                throw new ApplicationException(string.Format(ProtectedStrings.Get(67, 27), customerName));
        }

        public void DeleteNameForRemoteHost(string customerName)
        {
            var id = GetRemoteHostID();
            var api = NewProvisioningClient();
            // The false argument is the only difference from AddNameToRemoteHost's call.
            var newHost = api.UpdateRemoteHostAlias(customerName, false);
            if (newHost == null)
                throw new ApplicationException(string.Format(ProtectedStrings.Get(35, 87), customerName));
        }

        public IEnumerable<string> GetNamesForRemoteHost()
        {
            var api = NewProvisioningClient();
            var host = api.GetOrCreateRemoteHostById(ProvisioningClient.CreateRemoteHostIdAndKey(GetRemoteHostID()));
            // Returns the aliases of the host found or created for this server's remote ID.
            return host.Aliases;
        }

        public IEnumerable<string> ClaimRemoteHostNames(string ownershipKey)
        {
            var api = NewProvisioningClient();
            var host = api.GetOrCreateRemoteHostById(ProvisioningClient.CreateRemoteHostIdAndKey(GetRemoteHostID()));
            // The host lookup runs first on this client; the aliases come back from the update
            // call made with the ownership key.
            var aliases = api.UpdateRemoteHostAliases(ownershipKey);
            return aliases;
        }

        public void ChangeEmail(string email)
        {
            var id = GetRemoteHostID();
            var api = NewProvisioningClient();
            // The location goes on the client, while the update itself passes null for location
            // and uses the licence's host name.
            api.RemoteHostInfo = GetLocationForcibly();
            var newHost = api.UpdateRemoteHostInfo(LicenseManager.LicenseInfo.HostName, null, email);
            if (newHost == null)
                throw new ApplicationException(string.Format(ProtectedStrings.Get(65, 13), email));
        }

        /// <summary>
        /// A null request returns null. A request whose code differs from AcceptDataProcessingCode
        /// has its AcceptCode cleared. Any non-null request gets the text of the downloaded
        /// agreement, or null text when the download returns nothing.
        /// </summary>
        public NoahServerLib.DataProcessingAgreement GetAgreement(NoahServerLib.DataProcessingAgreement agreement)
        {
            var dataAgreement = new DataProcessingAgreement();

            if (agreement != null)
            {
                if (agreement.AcceptCode != AcceptDataProcessingCode)
                {
                    NoahLib.LogHandler.LogWarning("Faulty dataProcessingCode when accepting agreement");
                    agreement.AcceptCode = null;
                }
                dataAgreement = DataProcessingAgreement.GetDataProcessingAgreement();
            }

            if (agreement != null)
            {
                agreement.Text = dataAgreement?.Text;
            }

            return agreement;
        }

        /// <summary>
        /// Three cases: no downloaded agreement means not accepted, the matching code means
        /// accepted, and anything else is logged and not accepted. The result is saved either way.
        /// When it is not accepted, the internet mobile service is stopped.
        /// </summary>
        public bool AcceptAgreement(NoahServerLib.AcceptDataProcessingAgreement acceptedAgreement)
        {
            var dataAgreement = DataProcessingAgreement.GetDataProcessingAgreement();
            var mobileCnf = NoahEngineDataManager.LoadMobileCnf();
            if (dataAgreement == null) // in case of download problems?
            {
                mobileCnf.DataProcessingAgreement = false;
            }
            else if (acceptedAgreement != null && acceptedAgreement.AcceptCode == AcceptDataProcessingCode)
            {
                mobileCnf.DataProcessingAgreement = true;
            }
            else
            {
                NoahLib.LogHandler.LogWarning("Faulty dataProcessingCode when accepting agreement");
                mobileCnf.DataProcessingAgreement = false;
            }
            NoahEngineDataManager.SaveMobileCnf(mobileCnf);

            if (mobileCnf.DataProcessingAgreement != true)
            {
                StopNoahMobileInternetService();
            }

            return mobileCnf.DataProcessingAgreement ?? false;
        }

        /// <summary>
        /// Always saves the refusal and stops the internet mobile service; it always returns true.
        /// </summary>
        public bool RevokeAgreement()
        {
            var mobileCnf = NoahEngineDataManager.LoadMobileCnf();
            mobileCnf.DataProcessingAgreement = false;
            NoahEngineDataManager.SaveMobileCnf(mobileCnf);

            StopNoahMobileInternetService();

            return true;
        }

        public void PutServiceAppDataRequirements(int moduleId, NoahDataObjects.AppDataRequirements appDataRequirements)
        {
            ServiceAppManager.Instance().InsertOrUpdateServiceApp(moduleId, appDataRequirements);
        }
    }
}
