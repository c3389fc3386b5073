/*
 * Runs the server as a Windows service, or as a console process when Main gets any argument. Under
 * the service controller, OnStart loads the configuration file, clears older log files once, then
 * builds the ServerHost kept in the static serverHost; OnStop disposes it and clears the field. A
 * failed start is written to the server event log, a stop request goes out on a worker thread, and
 * OnStop runs at once. The SERVICE_STATUS struct and the advapi32 import let OnStart report its
 * own pending and running states.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Security.AccessControl;
using System.IO;
using System.Linq;
using NoahServerCore;
using NoahServerLib;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Configuration;
using log4net;
using log4net.Config;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.ExceptionServices;
using PRIVEVEX.Noah.CommonUtil;
using System.Security;

[assembly: XmlConfigurator(ConfigFile = "NoahServiceLog.config", Watch = true)]

namespace NoahServerService {
    public class Service : ServiceBase {

        private Container components = null;

        /// <summary>
        /// Values match the Win32 service state codes, since the helper casts them straight into
        /// SERVICE_STATUS.currentState.
        /// </summary>
        public enum State {
            SERVICE_STOPPED = 0x00000001,
            SERVICE_START_PENDING = 0x00000002,
            SERVICE_STOP_PENDING = 0x00000003,
            SERVICE_RUNNING = 0x00000004,
            SERVICE_CONTINUE_PENDING = 0x00000005,
            SERVICE_PAUSE_PENDING = 0x00000006,
            SERVICE_PAUSED = 0x00000007,
        }

        // Private member variables
        private static ServerHost serverHost;

        /// <summary>
        /// Sequential layout with seven ints in this order mirrors the native SERVICE_STATUS
        /// record; reordering the fields would change what the service controller reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SERVICE_STATUS {
            public int serviceType;
            public int currentState;
            public int controlsAccepted;
            public int win32ExitCode;
            public int serviceSpecificExitCode;
            public int checkPoint;
            public int waitHint;
        };

        [DllImport ("advapi32.dll")]
        private static extern bool SetServiceStatus(IntPtr hServiceStatus, ref SERVICE_STATUS lpServiceStatus);

        public Service() {

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // These flags make the base class route power and session notifications to
            // OnPowerEvent and OnSessionChange.
            this.CanHandlePowerEvent = true;
            this.CanHandleSessionChangeEvent = true;

        }

        /// <summary>
        /// Prefers the shared copy under CommonApplicationData\NoahServerLib over the config beside
        /// the assembly: for C:\App\Svc.exe the local candidate is C:\App\Svc.exe.config and the
        /// shared one is NoahServerLib\Svc.exe.config in the common data folder. When neither
        /// exists nothing changes; any exception is traced and swallowed, so startup continues with
        /// the existing settings.
        /// </summary>
        internal static void LoadConfigFile() {
            try {
                string assemblyLocation = Assembly.GetExecutingAssembly().Location;

                string serverFile = assemblyLocation + ".config";
                string sharedServerFile = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), string.Format("NoahServerLib{0}{1}", System.IO.Path.DirectorySeparatorChar, System.IO.Path.GetFileName(serverFile)));

                FileInfo info = new FileInfo(sharedServerFile);

                if (!info.Exists) {
                    info = new FileInfo(serverFile);
                }

                if (info.Exists) {
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), info);
                    AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", info.FullName);

                    // Force a reload of a changed app confing file.
                    FieldInfo fi = typeof(ConfigurationManager).GetField("s_initState", BindingFlags.Static | BindingFlags.NonPublic);
                    FieldInfo fsb = typeof(ConfigurationManager).GetField("s_configSystem", BindingFlags.Static | BindingFlags.NonPublic);

                    FieldInfo[] fields = null;
                    Type stateInfoType = typeof(ConfigurationManager).GetNestedType("InitState", BindingFlags.NonPublic);
                    if (stateInfoType != null) {
                        fields = stateInfoType.GetFields();
                    }

                    // Only when all three private members were found, the init state is set to the
                    // second field declared on InitState and the cached config system is dropped,
                    // so the next configuration read starts over from the file set above;
                    // otherwise the reset is skipped silently.
                    if (fi != null && fsb != null && fields != null) {
                        fi.SetValue(null, fields[1].GetValue(null));
                        fsb.SetValue(null, null);
                    }

                    // These reads load the configuration straight away from the file chosen above.
                    ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    ConfigurationManager.GetSection("applicationSettings/VirtEMRHIPAAServerService.ServerSettings");
                }                
            } catch (System.Exception exc) {
                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// Only logs the exception as fatal and does not keep the process alive; the attribute lets
        /// it also receive corrupted-state exceptions such as access violations.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args) {
            Exception e = (Exception)args.ExceptionObject;
            log4net.l.log.Fatal("UnhandledExceptionHandler caught: " + e.ToString());
        }

        /// <summary>
        /// Returns true at the first line where the three characters right after searchText sort
        /// before "4.8" under String.Compare; for a line with the marker followed by "4.7.1" the
        /// slice is "4.7", so the result is true. Fewer than three characters after the marker make
        /// Substring throw; that and read failures are logged and rethrown. False when no line
        /// qualifies.
        /// </summary>
        private static bool GetVersion(string fileName, string searchText) {
            string line;
            string versionStr = "";

            try {
                using (StreamReader reader = new StreamReader(fileName)) {
                    while ((line = reader.ReadLine()) != null) {
                        if (line.Contains(searchText)) {
                            int index = line.IndexOf(searchText);
                            versionStr = line.Substring(index + searchText.Length, 3);
                            if (String.Compare(versionStr, "4.8") < 0)
                                return true;
                        }
                    }
                }
            }
            catch (Exception e) {
                log4net.l.log.ErrorFormat("Failed to read log file:  {0}", e);
                throw;
            }

            return false;
        }

        /// <summary>
        /// Tries three file patterns in the common application data log folder, each paired with
        /// the marker text that precedes a version, and stops at the first file GetVersion reports
        /// as older. A missing folder makes GetFiles throw DirectoryNotFoundException, which
        /// CleanLogFiles catches.
        /// </summary>
        private static bool VersionLT48() {
            var noahEMREventLogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                   "PRIVEVEX", "EMRInterface", "Log");
            Tuple<string, string>[] matches = new[] {
                                                       Tuple.Create<string, string>("PRIVEVEX EMR Interface VERSION: ",
                                                                                    "noahEMR*.log"),
                                                       Tuple.Create<string, string>("PRIVEVEX Audit Durable Interface : ",
                                                                                    "AuditDurableLog*.log"),
                                                       Tuple.Create<string, string>("XDSAuditLog PRIVEVEX Audit Durable Interface: ",
                                                                                    "XDSLog*.log"),
                                                   };
            var dirInfo = new DirectoryInfo(noahEMREventLogPath);

            foreach (var match in matches) {
                var files = dirInfo.GetFiles(match.Item2);
                foreach (var file in files) {
                    if (GetVersion(file.FullName, match.Item1)) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks only while the Pre48LogsRemoved setting is false, and sets it after the check
        /// whether or not anything was deleted, so later starts skip the scan. If anything throws,
        /// the error is logged, the flag stays unset and the next start tries again.
        /// </summary>
        private static void CleanLogFiles() {
            try {
                if (!CoreUtil.ServerSettings.Instance.Pre48LogsRemoved) {
                    if (VersionLT48()) {
                        Util.CleanLogDir(new string[] {@"PRIVEVEX\EMRInterface\Log"});
                        if (log4net.l.log.IsDebugEnabled) {
                            log4net.l.log.DebugFormat("Logs Cleaned");
                        }
                    }
                    CoreUtil.ServerSettings.Instance.Pre48LogsRemoved = true;
                }
            }
            catch (Exception e) {
                log4net.l.log.ErrorFormat("Failed to clean log files: {0}", e);
            }
        }

        static void Main(string[] args) {
            AppDomain currentDomain = AppDomain.CurrentDomain;

            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionHandler);

            // ServerHost gets a zero handle here, which makes it skip the mutex. It runs until
            // Enter is pressed and is then disposed; if its constructor threw, the exception is
            // printed and serverHost stays null, so nothing is disposed.
            if (args.Length > 0) {
                // start the service without the services entry point so 
                // that we can run in a console and facilitate debugger 
                // attach processes
                Console.WriteLine("Starting service in console mode");

                try {
                    LoadConfigFile();
                    serverHost = new ServerHost(System.IntPtr.Zero);
                }
                catch (Exception e) {
                    Console.WriteLine(e);
                }

                Console.ReadLine();

                if (serverHost != null) {
                    serverHost.Dispose();
                }
            }
            else {
                // ServiceBase.Run hands control to the service controller and returns only once
                // the service has stopped.
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] { new Service() };
                ServiceBase.Run(ServicesToRun);
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.ServiceName = ServerPrefs.ServerServiceName;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        static void StopService() {
            Thread stopWorker = new Thread(StopThread);
            stopWorker.Start();
        }

        /// <summary>
        /// Exceptions from the stop request, such as an unknown service name or a state that cannot
        /// be stopped, go to the server event log rather than escaping this worker thread
        /// unhandled.
        /// </summary>
        static void StopThread() {
            try {
                ServiceController serviceController = new ServiceController(ServerPrefs.ServerServiceName);
                serviceController.Stop();
            }
            catch (Exception e) {
                EventLogger.NoahServerEventLog.WriteEntry("StopThread threw exception: " + e);
            }                
        }

        protected override void OnStart(string[] args) {
            try {
                // Update the service state to Start Pending.   
                if (this.ServiceHandle != IntPtr.Zero) {
                    // controlsAccepted is 0 in this report, so no control requests are offered
                    // while the start is pending.
                    SetServiceStatus(this.ServiceHandle, Service.State.SERVICE_START_PENDING, 0, 240000, 1); // 4 minutes!!!
                }

                LoadConfigFile();

                CleanLogFiles();

                // The real service handle makes ServerHost take the mutex; a core failure, a held
                // REST port or a held mutex throws into the catch below.
                serverHost = new ServerHost(this.ServiceHandle);

                // Update the service state to Running.   
                if (this.ServiceHandle != IntPtr.Zero) {
                    SetServiceStatus(this.ServiceHandle, Service.State.SERVICE_RUNNING, 0, 0, 1);
                }
            }
            catch (Exception e) {
                // MutexAquired is still false when the failure came before the mutex was taken,
                // including the exception AcquireMutex throws when another owner holds it, so such
                // failures are reported as an already running server; later failures log the
                // exception and any inner exception.
                if (!ServerHost.MutexAquired) {
                    EventLogger.NoahServerEventLog.WriteEntry("Attempt to launch server failed, server is already running", 
                                                              EventLogEntryType.Error);
                }
                else {
                    string inner = "";
                    if (e.InnerException != null) {
                        inner = e.InnerException.ToString();
                    }

                    EventLogger.NoahServerEventLog.WriteEntry(e.ToString() + Environment.NewLine + inner,
                                                              EventLogEntryType.Error);
                }
				
                // this will start a thread to tell the SCM
                // to terminate the everything because we have
                // failed to handle the start signal in the OnStart
                // method
                StopService();
                // When the ServerHost constructor threw, serverHost was never assigned from it, so
                // here OnStop only logs and clears the field.
                OnStop();
            }
        }

        /// <summary>
        /// ServerHost.Dispose stops the core, then the REST listener, then releases the mutex;
        /// clearing serverHost afterwards keeps a second OnStop from disposing it again.
        /// </summary>
        protected override void OnStop() {
            if (log4net.l.log.IsDebugEnabled) {
                log4net.l.log.DebugFormat("Server Stopping");
            }

            if (serverHost != null) {
                serverHost.Dispose();
            }

            if (log4net.l.log.IsDebugEnabled) {
                log4net.l.log.DebugFormat("Disposed Server Host");
            }

            serverHost = null;
        }

        /// <summary>
        /// Only logs the power status; the return value comes unchanged from the base class.
        /// </summary>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus) {
            try {
                log4net.l.log.DebugFormat("PowerBroadcastStatus Event: [{0}]", powerStatus.ToString());
            }
            catch (Exception e) {
                log4net.l.log.ErrorFormat("Exception on power change status change: {0}", e);
            }

            return base.OnPowerEvent(powerStatus);
        }


        /// <summary>
        /// Session changes are only logged at debug level; nothing else reacts to them.
        /// </summary>
        protected override void OnSessionChange(SessionChangeDescription ChangeDescription) {
            try {
                if (log4net.l.log.IsDebugEnabled) {
                    log4net.l.log.DebugFormat("Session Change: {0}", 
                                              ChangeDescription.Reason);
                }
            }
            catch (Exception e) {
                log4net.l.log.ErrorFormat("Exception on session status change: {0}", e);
            }
        }

        /// <summary>
        /// Fills SERVICE_STATUS for the native call: serviceType 0x10 is the Win32 own-process
        /// type, controlsAccepted is the cast ServiceControllerStatus, and both exit codes are 0.
        /// Returns false only after tracing a managed exception thrown along the way.
        /// </summary>
        private static bool SetServiceStatus(IntPtr handle, State state, 
                                             ServiceControllerStatus scc, 
                                             int waitHint, 
                                             int checkPoint) {
            try {
                // Update the service state.   
                var myServiceStatus = new SERVICE_STATUS() {  
                    currentState = (int)state,  
                    serviceType = (int)0x00000010,
                    controlsAccepted = (int)scc,
                    win32ExitCode = 0,
                    serviceSpecificExitCode = 0,
                    checkPoint = checkPoint,
                    waitHint = waitHint
                };  

                Service.SetServiceStatus(handle, ref myServiceStatus);  
                return true;  
            }  
            catch (Exception ex) {  
                Trace.WriteLine("Service Status Exception: " + ex.Message);  
            }  

            return false;  
        } 
    }
}
