using log4net;
using RemotingTwoWay.App.Globals;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Timers;
using CommonUtil;
using NoahL;
using NoahDownLoader.ServiceReference2;
using NoahDownLoaderCfgDb;  //add using so the noah classes are visable

namespace NoahDownLoader
{

    // Noah Download Service
    public class NoahDownloadServer : MarshalByRefObject, IRemotingDistributableObject
    {
        private TimeSpan TimeOut;
        private volatile bool isStarted = false;
        private DirectoryInfo directoryInfo;
        public static bool MutexAquired = false;
        private bool UseAutoloop;
        private string DownloadDir;
        private bool UseInternetUpdate;
        private NoahDownLoader.ServiceReference2.NoahVersionData _NoahVersionData;
        private System.Threading.Thread AutoThread;
        private NoahDownLoader.ServiceReference2.NoahWebUpdateInterfaceClient NoahWebUpdate;
        private readonly List<string> _propertyInfos = new List<string> { "PauseTime", "SetNumberOfConnectedClientsInAppConfig", "SetCheckTimeStampInAppConfig", "GetLastestNoahVersion", "UseDownloadedVersion", "UseLocalNOAH", "Noosa", "checkTimeStamp" };
        private static readonly ILog log;
        private ProcessIPCCom myProcessCom;
        private ICallback _Callback;
        private NoahDownLoadHttpServer _HTTPServer;
        private readonly ServerImp serverImp = new ServerImp();
        private System.Timers.Timer timer;
        private int m_Member;
        private static readonly LicenseManager localLicenseManager = new LicenseManager(false);
        /// <summary>
        /// Scope of the Noah configuration that records the last downloaded build.
        /// </summary>
        private const string ConfigScope = "NoahDownLoader";
        private const string ConnectedClientsSection = "ConnectedClientsCount";
        private const string CheckTimeStampSection = "CheckTimeStamp";

        /// <summary>
        /// Resolves the shared configuration file once per AppDomain before any instance exists, so
        /// the logger and the settings section are ready when the constructor first reads them.
        /// </summary>
        static NoahDownloadServer()
        {
            try
            {
                var appConfigFile = Assembly.GetExecutingAssembly().Location + ".config";
                // Prefers the copy under the common application data folder, so every install on
                // the machine logs and reads settings from one place. The format string uses only
                // the separator argument; the file name argument is ignored.
                var fi = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), String.Format(@"Melvonex{0}NOAH 2{0}NoahDownLoader.exe.config", Path.DirectorySeparatorChar, Path.GetFileName(appConfigFile))));
                // Falls back to the config file next to the executable when the shared copy is
                // absent.
                if (!fi.Exists)
                {
                    fi = new FileInfo(appConfigFile);
                }

                // When neither file exists, logging stays unconfigured and the logger below is
                // still created.
                if (fi.Exists)
                {
                    // ConfigureAndWatch reloads log4net whenever the file changes, so logging
                    // levels can be edited without restarting the service.
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(log4net.LogManager.GetRepository(), fi);
                    // Stores the chosen path in the AppDomain data so other code in the process
                    // can find the same config file.
                    AppDomain.CurrentDomain.SetData(Global.gLog4NetConfigFileName, fi.FullName);

                    FieldInfo[] fis = null;
                    // Reads private members of ConfigurationManager through reflection; any of
                    // these lookups may return null on another framework build, so each result is
                    // checked before use.
                    var nestedType = typeof(ConfigurationManager).GetNestedType("ClientConfigPaths", BindingFlags.NonPublic);
                    if (nestedType != null)
                    {
                        fis = nestedType.GetFields();
                    }
                    var s_current = typeof(ConfigurationManager).GetField("s_current", BindingFlags.NonPublic | BindingFlags.Static);
                    var s_initState = typeof(ConfigurationManager).GetField("s_initState", BindingFlags.NonPublic | BindingFlags.Static);

                    // The reset runs only when all three members were found; otherwise
                    // ConfigurationManager keeps its cached configuration.
                    if ((s_current != null) && (s_initState != null) && fis != null)
                    {
                        // Replaces the cached client config paths and clears the init state, so
                        // the next ConfigurationManager call rebuilds its configuration instead of
                        // reusing cached values. This depends on the field order returned by
                        // GetFields, with index 1 taken as the instance holder.
                        s_current.SetValue(null, fis[1].GetValue(null));
                        s_initState.SetValue(null, null);
                    }

                    // Opening the configuration and reading the settings section right away forces
                    // the rebuild to happen here rather than on some later first access.
                    ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                    ConfigurationManager.GetSection(@"NoahDownLoaderSettingsGroup/NoahDownLoaderSettings");
                }
                // If an exception is thrown before this line, the catch below assigns log
                // instead.
                log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            }
            catch (Exception ex)
            {
                log = log4net.LogManager.GetLogger(typeof(NoahDownloadServer));
                // Creating an event source needs administrative rights, so a service running under
                // a restricted account can fail here as well.
                if (!EventLog.SourceExists(@"Noah 2 Download Manager"))
                {
                    EventLog.CreateEventSource(@"Noah 2 Download Manager", @"Application");
                }

                var eventLog = new EventLog { Source = @"Noah 2 Download Manager" };
                // Errors are written with the Information type, so a filter on Error entries will
                // not show them.
                eventLog.WriteEntry(ex.Message, EventLogEntryType.Information);
                if (ex.InnerException != null)
                {
                    eventLog.WriteEntry(ex.InnerException.ToString(), EventLogEntryType.Information);
                }
            }
        }

        /// <summary>
        /// Keeps the caller's callback for the status of the downloads it asks for, tells it how the
        /// service runs and returns how many calls it had.
        /// </summary>
        public int CallServerMethod(ICallback Callback)
        {
            _Callback = Callback;
            Callback.Callback(string.Format("Noah download service: internet update {0}, auto mode {1}", UseInternetUpdate ? "on" : "off", UseAutoloop ? "on" : "off"));
            return ++m_Member;
        }

        /// <summary>
        /// A value of the section NoahDownLoaderSettingsGroup/NoahDownLoaderSettings; null when it is not set.
        /// </summary>
        private static string Setting(string key)
        {
            NameValueCollection settings = ConfigurationManager.GetSection(@"NoahDownLoaderSettingsGroup/NoahDownLoaderSettings") as NameValueCollection;
            return settings == null ? null : settings[key];
        }

        public NoahDownloadServer()
        {
            // Changes the working directory first so relative paths used by the HTTP server and
            // the settings resolve from a known location.
            GlobalHelpers.ChangeWorkingDirectory();

            _HTTPServer = new NoahDownLoadHttpServer();

            // The HTTP server starts before the environment is read or remoting is set up, so it
            // already accepts requests while the rest of construction runs.
            this._HTTPServer.StartHttp(ConfigurationManager.AppSettings["LocalHttpPath"]);

            GetExecutionEnviroment();

            UseInternetUpdate = false;

            serverImp.MessageRecived += serverImp_MessageRecived;
            serverImp.Start();

            // Only the flag on applog4net decides whether this message is written, not the log
            // level configured for this logger.
            if (applog4net.Debug)
            {
                log.InfoFormat("{0} - GetClientCountFromApp", System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            SettingUpInterProcesscomm();
        }

        public void WriteEventToWindowsLog(string strMyApp, string strEvent)
        {
        }

        /// <summary>
        /// True when the Noah client service (and the server behind it) answers, so Noah's values can be read.
        /// </summary>
        private bool CanConnectToServer()
        {
            try
            {
                using (new NoahCfgDatabaseIF())
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.DebugFormat("Noah not reached: {0}", ex.Message);
                return false;
            }
        }

        public void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// The service's thread: reads the settings, then runs the auto mode until the service stops.
        /// </summary>
        public void Start()
        {
            AutoThread = GetCurrentTread;
            ReInitDownloadService();
            AutoMode();
        }

        public bool StopLocalHttpServer()
        {
            _HTTPServer.StopHttp();
            return true;
        }

        /// <summary>
        /// Starts the local http server again at httpPath (e.g. "http://+:8092/").
        /// </summary>
        public bool StartLocalHttpServer(string httpPath)
        {
            try
            {
                _HTTPServer.StopHttp();
                _HTTPServer.StartHttp(httpPath);
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Local http server not started at {0}: {1}", httpPath, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads the settings again, makes the download folder and the update server's client, and
        /// asks whether the update server answers.
        /// </summary>
        public bool ReInitDownloadService()
        {
            try
            {
                PauseTime = ServerHost.GetTimeSpan(Setting("PauseTime"), TimeSpan.FromHours(1));
                UseAutoloop = !"false".Equals(Setting("UseAutoloop"), StringComparison.OrdinalIgnoreCase);
                DownloadDir = Setting("DownloadDir") ?? "Download";
                NoahWebUpdate = new NoahWebUpdateInterfaceClient();
                CreateDownloadDirectory();
                UseInternetUpdate = IsWebServiceRunning();
                return true;
            }
            catch (Exception ex)
            {
                log.Error("The download service is not initialized", ex);
                return false;
            }
        }

        /// <summary>
        /// Downloads the file at remoteUrl as the given build of program; the callback hears how it
        /// goes. False when the download could not start.
        /// </summary>
        public bool DownloadSpecifBuild(string buildNumber, string remoteUrl, string program, ICallback callback)
        {
            _Callback = callback;
            try
            {
                StartdownloadSpecific(buildNumber, remoteUrl, program);
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Download of {0} not started: {1}", remoteUrl, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Downloads the build the update server names for buildNumber ("auto": the latest one for this
        /// PC, when it is newer than the current one).
        /// </summary>
        public bool DownloadSpecifBuild(string buildNumber, ICallback Callback)
        {
            _Callback = Callback;
            try
            {
                StartdownloadSpecific(buildNumber);
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Download of build {0} not started: {1}", buildNumber, ex.Message);
                return false;
            }
        }

        public bool DownloadSpecifBuild(string buildNumber, string program, ICallback Callback)
        {
            _Callback = Callback;
            try
            {
                StartdownloadSpecific(buildNumber, program);
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Download of build {0} of {1} not started: {2}", buildNumber, program, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Downloads the latest build for this PC in the background; the last callback given hears the
        /// result.
        /// </summary>
        public bool DownloadRequest()
        {
            new System.Threading.Thread(() => DownloadSpecifBuild("auto", _Callback)) { IsBackground = true }.Start();
            return true;
        }

        public bool IsWebServiceRunning()
        {
            try
            {
                return NoahWebUpdate.IsUpAndRunning();
            }
            catch (Exception ex)
            {
                log.WarnFormat("The update server at {0} does not answer: {1}", NoahWebUpdate?.Endpoint.Address, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Asks the update server which version each installed or pushed module should have and
        /// downloads those that differ from the installed one. Returns the number of downloads started,
        /// -1 on an error.
        /// </summary>
        public int CheckForNewUpdates()
        {
            try
            {
                NoahDownLoader.ServiceReference2.ExecutionEnvironment environment = FormatExecutionEnvironment(GetExecutionEnviroment());
                List<NoahModule> installed = GetNoahModules();
                int updates = 0;
                foreach (NoahModule module in MergeNoahModules(installed, NoahWebUpdate.GetNoahVersionDataForPushedModules(environment)))
                {
                    NoahVersionData noahVersionData = NoahWebUpdate.GetNumberOfModuleVersion(environment, module);
                    NoahModule current = installed.Find(m => m.ModuleId == module.ModuleId);
                    if (noahVersionData == null || string.IsNullOrEmpty(noahVersionData.RemoteUrl) || !UseDownloadedVersion(current == null ? null : current.ModuleVersion, noahVersionData.BuildNumber))
                    {
                        continue;
                    }
                    _NoahVersionData = noahVersionData;
                    StartdownloadSpecific(noahVersionData.BuildNumber, noahVersionData.RemoteUrl, module.ModuleName);
                    updates++;
                }
                // The client counts went to the update server with the environment.
                SetNumberOfConnectedClientsInAppConfig(true);
                return updates;
            }
            catch (Exception ex)
            {
                log.Error("Check for new updates failed", ex);
                return -1;
            }
        }

        /// <summary>
        /// Switches the auto mode (regular checks for updates) on or off; returns the new state.
        /// </summary>
        public bool ToggleOperationMode()
        {
            UseAutoloop = !UseAutoloop;
            return UseAutoloop;
        }

        #region " Get Noah Moduleinformation "

        /// <summary>
        /// The installed modules, and each pushed module that is not installed.
        /// </summary>
        private List<NoahModule> MergeNoahModules(List<NoahModule> noahModules, NoahModule[] noahPushedModules)
        {
            List<NoahModule> merged = new List<NoahModule>(noahModules);
            foreach (NoahModule pushed in noahPushedModules ?? new NoahModule[0])
            {
                if (!merged.Exists(m => m.ModuleId == pushed.ModuleId))
                {
                    merged.Add(pushed);
                }
            }
            return merged;
        }

        /// <summary>
        /// The modules installed in Noah, from the Noah client; none when Noah cannot be reached.
        /// </summary>
        private List<NoahModule> GetNoahModules()
        {
            try
            {
                using (NoahCfgDatabaseIF noahCfgDatabase = new NoahCfgDatabaseIF())
                {
                    return noahCfgDatabase.GetModules().Select(m => new NoahModule { ModuleId = m.ModuleId, ModuleName = m.Name, ModuleVersion = m.Version }).ToList();
                }
            }
            catch (Exception ex)
            {
                log.WarnFormat("Noah modules not read: {0}", ex.Message);
                return new List<NoahModule>();
            }
        }


        #endregion

        /// <summary>
        /// The most clients seen connected since the last report (section ConnectedClientsCount of the
        /// program's configuration); remoteCount gets those of other PCs.
        /// </summary>
        private int GetClientCountFromApp(ref int remoteCount)
        {
            int count = 0;
            AppConfigConnectedClientsCount section = ConfigurationManager.GetSection(ConnectedClientsSection) as AppConfigConnectedClientsCount;
            if (section != null)
            {
                int.TryParse(section.Count, out count);
                int.TryParse(section.RemoteCount, out remoteCount);
            }
            return count;
        }

        /// <summary>
        /// True when no check is recorded, or the last one (section CheckTimeStamp) is PauseTime ago.
        /// </summary>
        private bool TestForLastIntervalTime()
        {
            AppConfigDataSectionDateTime lastCheck = ConfigurationManager.GetSection(CheckTimeStampSection) as AppConfigDataSectionDateTime;
            return lastCheck == null || DateTime.Now - lastCheck.DateTimeCheck >= PauseTime;
        }

        private System.Threading.Thread GetCurrentTread
        {
            get { return System.Threading.Thread.CurrentThread; }
        }

        /// <summary>
        /// The build number of the newest Noah version on the update server; null when it does not answer.
        /// </summary>
        private string GetLastestNoahVersion()
        {
            NoahVersionData noahVersionData = GetLastNoahVersion();
            return noahVersionData == null ? null : noahVersionData.BuildNumber;
        }

        private void GetEnvironmentFromCommon(ref ExecutionEnvironment environment)
        {
            environment.OSVersion = GetOsVersion();
            environment.ProcessorCount = Environment.ProcessorCount.ToString();
            environment.MachineName = Environment.MachineName;
            environment.UserDomainName = Environment.UserDomainName;
            environment.UserName = Environment.UserName;
            environment.EntryAssembly = Assembly.GetEntryAssembly() == null ? "" : Assembly.GetEntryAssembly().FullName;
            environment.GetExecutingAssembly = Assembly.GetExecutingAssembly().FullName;
            environment.DotNetRunTimeVersion = Environment.Version.ToString();
            environment.Is64BitOs = Environment.Is64BitOperatingSystem;
            environment.kernalsPrProcessor = Environment.ProcessorCount;
        }

        /// <summary>
        /// What the update server is told about this PC, its mail settings, licences and Noah. Without
        /// a Noah client service (or a server behind it) the Noah values stay empty.
        /// </summary>
        private ExecutionEnvironment GetExecutionEnviroment()
        {
            ExecutionEnvironment environment = new ExecutionEnvironment();
            GetEnvironmentFromCommon(ref environment);
            environment.MacAddr = GetNetworkInfoforClient();
            environment.PCIdentifierGuid = GetPCIdentifierGuid();
            environment.PcMemoryGb = GetPcMemoryAmountInGb();
            environment.ScreenResolution = GetScreenResolution();
            int remoteCount = 0;
            environment.ConnectedClients = GetClientCountFromApp(ref remoteCount);
            environment.ConnectedRemoteClients = remoteCount;
            environment.EmailAccount = Setting("EmailAccount");
            environment.EmailServer = Setting("EmailServer");
            environment.EmailServerPort = Setting("EmailServerPort");
            environment.EmailServerUser = Setting("EmailServerUser");
            environment.EmailServerPwd = Setting("EmailServerPwd");
            environment.EmailSenderAccount = Setting("EmailSenderAccount");
            environment.LocalLicensNumber = GetNoahLocalLicensInfo();
            try
            {
                using (NoahCfgDatabaseIF noahCfgDatabase = new NoahCfgDatabaseIF())
                {
                    string daysToGo = "";
                    environment.LicensNumber = GetNoahLicensInfo(noahCfgDatabase);
                    environment.EmailAccount = GetEmailAccount(noahCfgDatabase) ?? environment.EmailAccount;
                    environment.CurrentNoahVersion = GetCurrentNoahVersion(noahCfgDatabase);
                    noahCfgDatabase.GetWELVOLIALicensInfo(ref environment.WsilicCompany, ref environment.WelvoliaLicensSerialNo, ref daysToGo);
                    noahCfgDatabase.GetNoahMobileInforef(ref environment.NoahMobileUsageIsLanEnabled, ref environment.NoahMobileUsageIsInternetEnabled);
                    noahCfgDatabase.GetDbProperties(ref environment.DbType, ref environment.DbSize);
                }
                GetNoahClientConnectInfo(ref environment.NoahClientConnectLocal, ref environment.NoahClientConnectRemote, ref environment.RemotePCIdentifierGuid);
            }
            catch (Exception ex)
            {
                log.WarnFormat("Noah information not read: {0}", ex.Message);
            }
            LogEnvironment(environment);
            return environment;
        }

        private string GetOsVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// Clients connected now, from this PC and from others, and the identifier of the PC that holds
        /// the Noah database. Throws when Noah cannot be reached.
        /// </summary>
        private void GetNoahClientConnectInfo(ref int noahClientConnectLocal, ref int noahClientConnectRemote, ref string pcIdents)
        {
            using (NoahCfgDatabaseIF noahCfgDatabase = new NoahCfgDatabaseIF())
            {
                noahClientConnectLocal = noahCfgDatabase.GetNumberOfConnectedClients(ref noahClientConnectRemote);
                pcIdents = GetRemotePCIdentifierGuid(noahCfgDatabase);
            }
        }

        /// <summary>
        /// The same on every run on this PC: made from its name and MAC address.
        /// </summary>
        private string GetPCIdentifierGuid()
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + GetNetworkInfoforClient()))).ToString();
            }
        }

        /// <summary>
        /// "width x height" of the primary screen; empty where there is no screen.
        /// </summary>
        private string GetScreenResolution()
        {
            try
            {
                System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                return bounds.Width + "x" + bounds.Height;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Physical memory in GB, from WMI; 0 where WMI is missing.
        /// </summary>
        private int GetPcMemoryAmountInGb()
        {
            try
            {
                using (WMIHelper wmi = new WMIHelper("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem"))
                {
                    return (int)Math.Round(Convert.ToDouble(wmi["TotalPhysicalMemory"]) / (1024 * 1024 * 1024));
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// MAC address of the first network interface that is up and not the loopback.
        /// </summary>
        private string GetNetworkInfoforClient()
        {
            NetworkInterface networkInterface = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return networkInterface == null ? "" : networkInterface.GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// Logs the environment, the mail password left out.
        /// </summary>
        private void LogEnvironment(ExecutionEnvironment executionEnvironment)
        {
            foreach (FieldInfo field in typeof(ExecutionEnvironment).GetFields().Where(f => f.Name != "EmailServerPwd"))
            {
                log.InfoFormat("{0}: {1}", field.Name, field.GetValue(executionEnvironment));
            }
        }


        /// <summary>
        /// Serial number of the Noah licence the Noah client reports.
        /// </summary>
        private string GetNoahLicensInfo(NoahCfgDatabaseIF NoahCfgDatabase)
        {
            string endUserCompany = "", serialNo = "";
            NoahCfgDatabase.GetLicensInfo(ref endUserCompany, ref serialNo);
            return serialNo;
        }

        /// <summary>
        /// The number of licences of this PC's licence file (License_Filename); empty unless the
        /// licence manager accepts the licence.
        /// </summary>
        private string GetNoahLocalLicensInfo()
        {
            lock (localLicenseManager)
            {
                if (localLicenseManager.LicenseStatus == 99)
                {
                    localLicenseManager.LoadLicenseFile();
                }
                return localLicenseManager.LicenseStatus == 0 || localLicenseManager.LicenseStatus == 4 ? localLicenseManager.LicenseInfo.NumberLicense.ToString() : "";
            }
        }

        private string GetRemotePCIdentifierGuid(NoahCfgDatabaseIF NoahCfgDatabase)
        {
            return NoahCfgDatabase.GetRemotePCIdentifierGuid();
        }

        /// <summary>
        /// The build the Noah configuration records as the last one downloaded; null when none is.
        /// </summary>
        private string GetCurrentNoahVersion(NoahCfgDatabaseIF NoahCfgDatabase)
        {
            NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue[] values = NoahCfgDatabase.GetConfiguration(ConfigScope, "BuildNumber");
            return values != null && values.Length > 0 ? values[0].Value : null;
        }

        /// <summary>
        /// The version the update server was last updated with; null when it does not answer.
        /// </summary>
        private NoahVersionData GetLastNoahVersion()
        {
            try
            {
                return NoahWebUpdate.GetLastUpdatedVersion();
            }
            catch (Exception ex)
            {
                log.WarnFormat("The update server's last version not read: {0}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The administrator's mail address kept in the Noah configuration (NoahDownLoader, EmailAccount);
        /// null when none is.
        /// </summary>
        private string GetEmailAccount(NoahCfgDatabaseIF NoahCfgDatabase)
        {
            NoahSystemCS_SharedLib.Noah4ConfigurationDataByPropertyValue[] values = NoahCfgDatabase.GetConfiguration(ConfigScope, "EmailAccount");
            return values != null && values.Length > 0 ? values[0].Value : null;
        }

        #region NoahDownloadUpdateHandeling

        /// <summary>
        /// Records a finished download in the Noah configuration and tells the caller's callback each
        /// step of the download.
        /// </summary>
        private void noahBITSDownloader_HandleDownloadEvent(object obj, TransferreArg arg)
        {
            NoahBITSDownloader noahBITSDownloader = (NoahBITSDownloader)obj;
            string status = string.Format("{0}: {1} {2}", noahBITSDownloader.FileToDownload, arg.EventType, arg.Error).Trim();
            log.Info(status);
            NoahVersionData noahVersionData = _NoahVersionData;
            if (arg.EventType == TransferreArg.TransEventTypes.DownLoadFinsihedOk && noahVersionData != null && noahVersionData.FileName == noahBITSDownloader.FileToDownload)
            {
                PutNoahVersionData(noahVersionData);
            }
            serverImp.RespondToMessage(status);
        }

        /// <summary>
        /// The service's messages go to the caller's callback (the tray program).
        /// </summary>
        private void serverImp_MessageRecived(object sender, MessageEventArgs e)
        {
            string status = e.Message;
            ICallback callback = _Callback;
            if (callback != null)
            {
                try
                {
                    callback.Callback(status);
                }
                catch (Exception ex)
                {
                    log.WarnFormat("The caller's callback is gone: {0}", ex.Message);
                    _Callback = null;
                }
            }
        }

        #endregion

        #region DownLoadService

        /// <summary>
        /// Publishes this server for the tray program over .NET Remoting TCP (setting RemotingPort,
        /// default 8093) as NoahDownloadServer.
        /// </summary>
        private void SettingUpInterProcesscomm()
        {
            int port;
            if (!int.TryParse(Setting("RemotingPort"), out port))
            {
                port = 8093;
            }
            try
            {
                TwoWaysServerTerminal.StartListening(port, Constants.RemotingChannelName, this, Constants.remoteableObjectUri);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Remoting at port {0} not set up: {1}", port, ex.Message);
            }
        }

        /// <summary>
        /// Returning null gives the remoted object an infinite lease, so clients keep their proxy
        /// without the object being collected.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null; //Infinite lifetime   
        }

        #endregion

        #region specific download

        private void StartdownloadSpecific(string buildNumber)
        {
            NoahDownLoader.ServiceReference2.ExecutionEnvironment environment = FormatExecutionEnvironment(GetExecutionEnviroment());
            NoahVersionData noahVersionData;
            if (buildNumber == "auto")
            {
                noahVersionData = NoahWebUpdate.GetVersionInfo(environment);
                if (noahVersionData != null && !CompareData(noahVersionData))
                {
                    throw new InvalidOperationException("Build " + noahVersionData.BuildNumber + " is not newer than the current one");
                }
            }
            else
            {
                environment.CurrentNoahVersion = buildNumber;
                noahVersionData = NoahWebUpdate.GetVersionInfoForBuild(environment);
            }
            if (noahVersionData == null || string.IsNullOrEmpty(noahVersionData.RemoteUrl))
            {
                throw new InvalidOperationException("The update server has no build " + buildNumber);
            }
            _NoahVersionData = noahVersionData;
            StartdownloadSpecific(noahVersionData.BuildNumber, noahVersionData.RemoteUrl, noahVersionData.ProductName);
        }

        /// <summary>
        /// Starts the download of remoteUrl into the download folder, named as the update server's
        /// version data says, else as the url's file.
        /// </summary>
        private void StartdownloadSpecific(string buildNumber, string remoteUrl, string program)
        {
            if (_NoahVersionData == null || _NoahVersionData.RemoteUrl != remoteUrl)
            {
                _NoahVersionData = new NoahVersionData { BuildNumber = buildNumber, RemoteUrl = remoteUrl, ProductName = program };
            }
            if (string.IsNullOrEmpty(_NoahVersionData.FileName))
            {
                _NoahVersionData.FileName = Path.GetFileName(new Uri(remoteUrl).LocalPath);
            }
            ExecutionEnvironment environment = GetExecutionEnviroment();
            NoahBITSDownloader noahBITSDownloader = new NoahBITSDownloader(remoteUrl, _NoahVersionData.FileName, buildNumber, DownloadDir, environment.EmailAccount, environment.EmailServer,
                environment.EmailSenderAccount, environment.EmailServerPort, environment.EmailServerPwd, environment.EmailServerUser);
            noahBITSDownloader.HandleDownloadEvent += noahBITSDownloader_HandleDownloadEvent;
            noahBITSDownloader.Download();
        }

        private void StartdownloadSpecific(string buildNumber, string program)
        {
            NoahDownLoader.ServiceReference2.ExecutionEnvironment environment = FormatExecutionEnvironment(GetExecutionEnviroment());
            environment.ProgramName = GetModuleIdFor(program);
            environment.CurrentNoahVersion = buildNumber;
            NoahVersionData noahVersionData = NoahWebUpdate.GetVersionInfoForModuleDownload(environment);
            if (noahVersionData == null || string.IsNullOrEmpty(noahVersionData.RemoteUrl))
            {
                throw new InvalidOperationException("The update server has no build " + buildNumber + " of " + program);
            }
            _NoahVersionData = noahVersionData;
            StartdownloadSpecific(noahVersionData.BuildNumber, noahVersionData.RemoteUrl, program);
        }

        /// <summary>
        /// The module id of an installed module named program; else program itself.
        /// </summary>
        private string GetModuleIdFor(string program)
        {
            NoahModule module = GetNoahModules().Find(m => m.ModuleName == program);
            return module == null ? program : module.ModuleId.ToString();
        }

        #endregion

        #region ConfigandAutoSupport

        /// <summary>
        /// Keeps the most clients seen connected in the program's configuration; reset starts again
        /// from none. The file is written only when the numbers change.
        /// </summary>
        private void SetNumberOfConnectedClientsInAppConfig(bool reset)
        {
            int local = 0, remote = 0, storedRemote = 0;
            string pcIdents = "";
            if (!reset)
            {
                try
                {
                    GetNoahClientConnectInfo(ref local, ref remote, ref pcIdents);
                }
                catch (Exception ex)
                {
                    log.DebugFormat("Connected clients not read: {0}", ex.Message);
                    return;
                }
            }
            int stored = GetClientCountFromApp(ref storedRemote);
            if (reset ? stored == 0 && storedRemote == 0 : local <= stored && remote <= storedRemote)
            {
                return;
            }
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppConfigConnectedClientsCount section = config.GetSection(ConnectedClientsSection) as AppConfigConnectedClientsCount;
                if (section == null)
                {
                    section = new AppConfigConnectedClientsCount();
                    config.Sections.Add(ConnectedClientsSection, section);
                }
                section.Name = "ConnectedClients";
                section.Count = (reset ? 0 : Math.Max(local, stored)).ToString();
                section.RemoteCount = (reset ? 0 : Math.Max(remote, storedRemote)).ToString();
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection(ConnectedClientsSection);
            }
            catch (Exception ex)
            {
                log.WarnFormat("Connected clients not saved: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Records the time of this check in the program's configuration.
        /// </summary>
        private void SetCheckTimeStampInAppConfig()
        {
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppConfigDataSectionDateTime section = config.GetSection(CheckTimeStampSection) as AppConfigDataSectionDateTime;
                if (section == null)
                {
                    section = new AppConfigDataSectionDateTime();
                    config.Sections.Add(CheckTimeStampSection, section);
                }
                section.Name = "CheckTimeStamp";
                section.DateTimeCheck = DateTime.Now;
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection(CheckTimeStampSection);
            }
            catch (Exception ex)
            {
                log.WarnFormat("Time of the check not saved: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Until the service stops: in auto mode, checks for updates once PauseTime has passed since the
        /// last check (while the update server answers); counts the connected clients; pauses.
        /// </summary>
        private void AutoMode()
        {
            while (RunService)
            {
                if (UseAutoloop)
                {
                    if (!UseInternetUpdate)
                    {
                        UseInternetUpdate = IsWebServiceRunning();
                    }
                    if (UseInternetUpdate && TestForLastIntervalTime())
                    {
                        CheckForNewUpdates();
                        SetCheckTimeStampInAppConfig();
                    }
                }
                SetNumberOfConnectedClientsInAppConfig(false);
                DoPause();
            }
        }

        private bool PutNoahVersionData(NoahVersionData noahVersionData)
        {
            return PutNoahVersionData(noahVersionData, ConfigScope);
        }

        /// <summary>
        /// Records the version data in the Noah configuration under scope; false when Noah cannot be
        /// reached.
        /// </summary>
        private bool PutNoahVersionData(NoahVersionData noahVersionData, string scope)
        {
            try
            {
                using (NoahCfgDatabaseIF noahCfgDatabase = new NoahCfgDatabaseIF())
                {
                    noahCfgDatabase.SaveConfiguration(scope, "BuildNumber", noahVersionData.BuildNumber);
                    noahCfgDatabase.SaveConfiguration(scope, "FileName", noahVersionData.FileName);
                    noahCfgDatabase.SaveConfiguration(scope, "ProductName", noahVersionData.ProductName);
                    noahCfgDatabase.SaveConfiguration(scope, "RemoteUrl", noahVersionData.RemoteUrl);
                }
                return true;
            }
            catch (Exception ex)
            {
                log.WarnFormat("Version data of build {0} not recorded: {1}", noahVersionData.BuildNumber, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the build of noahVersionData is newer than the one the Noah configuration records
        /// (or none is recorded, or Noah cannot be reached).
        /// </summary>
        private bool CompareData(NoahVersionData noahVersionData)
        {
            string currentVersion = null;
            try
            {
                using (NoahCfgDatabaseIF noahCfgDatabase = new NoahCfgDatabaseIF())
                {
                    currentVersion = GetCurrentNoahVersion(noahCfgDatabase);
                }
            }
            catch (Exception ex)
            {
                log.WarnFormat("Current build not read: {0}", ex.Message);
            }
            return UseDownloadedVersion(currentVersion, noahVersionData.BuildNumber);
        }

        /// <summary>
        /// True when downloadedVersion is newer than currentVersion (as versions "a.b.c.d" where both
        /// are, else as text), or there is no current version.
        /// </summary>
        private bool UseDownloadedVersion(string currentVersion, string downloadedVersion)
        {
            if (string.IsNullOrEmpty(currentVersion))
            {
                return !string.IsNullOrEmpty(downloadedVersion);
            }
            Version current, downloaded;
            if (Version.TryParse(currentVersion, out current) && Version.TryParse(downloadedVersion, out downloaded))
            {
                return downloaded > current;
            }
            return string.CompareOrdinal(downloadedVersion, currentVersion) > 0;
        }


        #endregion

        #region Helpers

        /// <summary>
        /// Waits PauseTime, or until the service stops.
        /// </summary>
        private void DoPause()
        {
            DateTime until = DateTime.Now + PauseTime;
            while (RunService && DateTime.Now < until)
            {
                System.Threading.Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Makes the download folder (DownloadDir, relative to the program's folder) and lets the local
        /// http server serve it.
        /// </summary>
        private void CreateDownloadDirectory()
        {
            directoryInfo = Directory.CreateDirectory(DownloadDir);
            DownloadDir = directoryInfo.FullName;
            _HTTPServer.Folder = DownloadDir;
        }

        private NoahDownLoader.ServiceReference2.ExecutionEnvironment FormatExecutionEnvironment(ExecutionEnvironment environment)
        {
            return new NoahDownLoader.ServiceReference2.ExecutionEnvironment
            {
                OsVersion = environment.OSVersion,
                ProcessorCount = environment.ProcessorCount,
                MachineName = environment.MachineName,
                UserDomainName = environment.UserDomainName,
                UserName = environment.UserName,
                EntryAssembly = environment.EntryAssembly,
                GetExecutingAssembly = environment.GetExecutingAssembly,
                DotNetRunTimeVersion = environment.DotNetRunTimeVersion,
                EmailAccount = environment.EmailAccount,
                EmailServer = environment.EmailServer,
                EmailServerPort = environment.EmailServerPort,
                EmailServerUser = environment.EmailServerUser,
                EmailServerPwd = environment.EmailServerPwd,
                EmailSenderAccount = environment.EmailSenderAccount,
                LicensNumber = environment.LicensNumber,
                MacAddress = environment.MacAddr,
                Is64BitOsversion = environment.Is64BitOs,
                Kernals = environment.kernalsPrProcessor,
                CurrentNoahVersion = environment.CurrentNoahVersion,
                PcMemoryGb = environment.PcMemoryGb,
                ConnectedClients = environment.ConnectedClients,
                ScreenResolution = environment.ScreenResolution,
                WelvoliaLicensSerialNo = environment.WelvoliaLicensSerialNo,
                WelvoliaLicCompany = environment.WsilicCompany,
                NoahMobileUsageIsLanEnabled = environment.NoahMobileUsageIsLanEnabled,
                NoahMobileUsageIsInternetEnabled = environment.NoahMobileUsageIsInternetEnabled,
                DbType = environment.DbType,
                DBSize = environment.DbSize,
                PCIdentifierGuid = environment.PCIdentifierGuid,
                ConnectedRemoteClients = environment.ConnectedRemoteClients,
                NoahClientConnectLocal = environment.NoahClientConnectLocal,
                NoahClientConnectRemote = environment.NoahClientConnectRemote,
                LocalLicensNumber = environment.LocalLicensNumber,
                RemotePCIdentifierGuid = environment.RemotePCIdentifierGuid,
                RemotePCIdentifierGuidArray = environment.RemotePCIdentifierGuidArray
            };
        }

        #endregion

        /// <summary>
        /// The service's messages: once started, each message it responds with is raised as MessageRecived.
        /// </summary>
        public class ServerImp
        {
            private volatile bool started;

            public event EventHandler<MessageEventArgs> MessageRecived;

            public void Start()
            {
                started = true;
            }

            public void RespondToMessage(string p_mes)
            {
                EventHandler<MessageEventArgs> handler = MessageRecived;
                if (started && handler != null)
                {
                    handler(this, new MessageEventArgs(p_mes));
                }
            }
        }

        public class MessageEventArgs : EventArgs
        {
            private readonly string m_mes;

            public MessageEventArgs(string p_mes)
            {
                m_mes = p_mes;
            }

            public string Message
            {
                get { return m_mes; }
            }
        }

        /// <summary>
        /// The property names listed in _propertyInfos include PauseTime, so renaming this property
        /// breaks the match with that list.
        /// </summary>
        public System.TimeSpan PauseTime
        {
            get { return TimeOut; }

            set { TimeOut = value; }
        }

        public bool RunService { get { return isStarted; } set { isStarted = value; } }
    }

    public partial class NoahDownLoadService : ServiceBase
    {
        private static readonly ILog log;
        /// <summary>
        /// The name the installer gives the service.
        /// </summary>
        internal const string NoahServiceName = "NoahDownLoadService";

        /// <summary>
        /// The name of the group Everyone (SID S-1-1-0) on this PC; off Windows its plain name.
        /// </summary>
        internal static string EveryoneSIDName()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT ? ProcessIPCCom.GetSIDName("S-1-1-0") : "Everyone";
        }

        static NoahDownLoadService()
        {
            var appConfigFile = Assembly.GetExecutingAssembly().Location + ".config";
            // Unlike the server's static constructor, there is no fallback to the local config
            // file here, so the service class logs only when the shared copy exists.
            var fi = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), String.Format(@"Melvonex{0}NOAH 2{0}NoahDownLoader.exe.config", Path.DirectorySeparatorChar, Path.GetFileName(appConfigFile))));
            if (fi.Exists)
            {
                log4net.Config.XmlConfigurator.ConfigureAndWatch(log4net.LogManager.GetRepository(), fi);
            }
            log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        internal void Open()
        {
            // Open and Close let the service run outside the service control manager by calling
            // the same start and stop code paths directly.
            OnStart(null);
        }

        internal void Close()
        {
            OnStop();
        }

        protected override void OnStart(string[] args)
        {
            // The whole server, including its HTTP listener and worker thread, is built
            // synchronously inside OnStart, so slow startup counts against the service start
            // timeout.
            serverHost = new ServerHost();
        }

        protected override void OnStop()
        {
            serverHost.StopService();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnContinue()
        {
            base.OnContinue();
        }

        /// <summary>
        /// Shutdown goes through the same path as Stop so the host is released the same way in both
        /// cases.
        /// </summary>
        protected override void OnShutdown()
        {
            OnStop();
        }

        protected override void OnCustomCommand(int command)
        {
            base.OnCustomCommand(command);
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            return base.OnPowerEvent(powerStatus);
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            base.OnSessionChange(changeDescription);
        }
    }
}
