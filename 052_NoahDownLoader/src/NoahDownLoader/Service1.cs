using log4net;
using RemotingTwoWay.App.Globals;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Timers;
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
        private System.Timers.Timer timer;
        private int m_Member;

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
                // If an exception is thrown before this line, log is never assigned and stays
                // null, and later log calls will fail.
                log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            }
            catch (Exception ex)
            {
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

        public int CallServerMethod(ICallback Callback)
        {
            return 0;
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

            ServerImp serverImp = new ServerImp();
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

        private bool CanConnectToServer()
        {
            return true;
        }

        public void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        public void Start()
        {
        }

        public bool StopLocalHttpServer()
        {
            return true;
        }

        public bool StartLocalHttpServer(string httpPath)
        {
            return true;
        }

        public bool ReInitDownloadService()
        {
            return true;
        }

        public bool DownloadSpecifBuild(string buildNumber, string remoteUrl, string program, ICallback callback)
        {
            return true;
        }

        public bool DownloadSpecifBuild(string buildNumber, ICallback Callback)
        {
            return true;
        }

        public bool DownloadSpecifBuild(string buildNumber, string program, ICallback Callback)
        {
            return true;
        }

        public bool DownloadRequest()
        {
            return true;
        }

        public bool IsWebServiceRunning()
        {
            return true;
        }

        public int CheckForNewUpdates()
        {
            return 0;
        }

        public bool ToggleOperationMode()
        {
            return true;
        }

        #region " Get Noah Moduleinformation "

        private List<NoahModule> MergeNoahModules(List<NoahModule> noahModules, NoahModule[] noahPushedModules)
        {
            return null;
        }

        private List<NoahModule> GetNoahModules()
        {
            return null;
        }


        #endregion

        private int GetClientCountFromApp(ref int remoteCount)
        {
            return 0;
        }

        private bool TestForLastIntervalTime()
        {
            return true;
        }

        private System.Threading.Thread GetCurrentTread
        {
            get { return null; }
        }

        private string GetLastestNoahVersion()
        {
            return null;
        }

        private void GetEnvironmentFromCommon(ref ExecutionEnvironment environment)
        {
        }

        private ExecutionEnvironment GetExecutionEnviroment()
        {
            return null;
        }

        private string GetOsVersion()
        {
            return null;
        }

        private void GetNoahClientConnectInfo(ref int noahClientConnectLocal, ref int noahClientConnectRemote, ref string pcIdents)
        {
        }

        private string GetPCIdentifierGuid()
        {
            return null;
        }

        private string GetScreenResolution()
        {
            return null;
        }

        private int GetPcMemoryAmountInGb()
        {
            return 0;
        }

        private string GetNetworkInfoforClient()
        {
            return null;
        }

        private void LogEnvironment(ExecutionEnvironment executionEnvironment)
        {
        }


        private string GetNoahLicensInfo(NoahCfgDatabaseIF NoahCfgDatabase)
        {
            return null;
        }

        private string GetNoahLocalLicensInfo()
        {
            return null;
        }

        private string GetRemotePCIdentifierGuid(NoahCfgDatabaseIF NoahCfgDatabase)
        {
            return null;
        }

        private string GetCurrentNoahVersion(NoahCfgDatabaseIF NoahCfgDatabase)
        {
            return null;
        }

        private NoahVersionData GetLastNoahVersion()
        {
            return null;
        }

        private string GetEmailAccount(NoahCfgDatabaseIF NoahCfgDatabase)
        {
            return null;
        }

        #region NoahDownloadUpdateHandeling

        private void noahBITSDownloader_HandleDownloadEvent(object obj, TransferreArg arg)
        {
        }

        #endregion

        #region DownLoadService

        private void SettingUpInterProcesscomm()
        {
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
        }

        private void StartdownloadSpecific(string buildNumber, string remoteUrl, string program)
        {
        }

        private void StartdownloadSpecific(string buildNumber, string program)
        {
        }

        private string GetModuleIdFor(string program)
        {
            return null;
        }

        #endregion

        #region ConfigandAutoSupport

        private void SetNumberOfConnectedClientsInAppConfig(bool reset)
        {
        }

        private void SetCheckTimeStampInAppConfig()
        {
        }

        private void AutoMode()
        {
        }

        private bool PutNoahVersionData(NoahVersionData noahVersionData)
        {
            return true;
        }

        private bool PutNoahVersionData(NoahVersionData noahVersionData, string scope)
        {
            return true;
        }

        private bool CompareData(NoahVersionData noahVersionData)
        {
            return true;
        }

        private bool UseDownloadedVersion(string currentVersion, string downloadedVersion)
        {
            return true;
        }


        #endregion

        #region Helpers

        private void DoPause()
        {
        }

        private void CreateDownloadDirectory()
        {
        }

        private NoahDownLoader.ServiceReference2.ExecutionEnvironment FormatExecutionEnvironment(ExecutionEnvironment environment)
        {
            return null;
        }

        #endregion

        public class ServerImp
        {
            public event EventHandler<MessageEventArgs> MessageRecived;

            public void Start()
            {
            }

            public void RespondToMessage(string p_mes)
            {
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
                get { return null; }
            }
        }

        /// <summary>
        /// The property names listed in _propertyInfos include PauseTime, so renaming this property
        /// breaks the match with that list.
        /// </summary>
        public System.TimeSpan PauseTime
        {
            get { return default(TimeSpan); }

            set { }
        }

        public bool RunService { get { return true; } set { } }
    }

    public partial class NoahDownLoadService : ServiceBase
    {
        private static readonly ILog log;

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
