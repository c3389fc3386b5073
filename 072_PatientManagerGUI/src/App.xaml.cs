/*
 * Starts the patient manager as a single instance, either from the desktop or as a module under a
 * host, and answers the host's callbacks. Application_Startup first handles install and uninstall
 * arguments. Then AppMutex.Start takes a global named mutex, reads the launch info, registers a
 * connect callback with NoahPreInit, and builds the shared PatientManager, BSCallBackImp and
 * BusinessAPI objects kept in App's static fields. A desktop launch shows the login window and
 * then the patient list, both modally, and then shuts down. A host launch stays up and waits for
 * BSCallBackImp calls such as SetPatientIDByInfo, which selects a patient and then closes the
 * windows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Privevex.Noah.BusinessAPI;
using log4net;
using CommonControlsLibrary.Model;
using BusinessSystemExternalControlsLibrary;
using UserManager;
using UserManager.ViewModel;
using System.Windows.Threading;
using BusinessSystemExternalControlsLibrary.Controls;
using PatientManagerServer;
using PatientManagerGUI.ViewModel;
using System.Runtime.CompilerServices;
using System.Globalization;
using BusinessSystemExternalControlsLibrary.Implementation;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using CommonUtil;
using log4net.Config;
using Privevex.Noah.ClientIF;
using Action = System.Action;

namespace PatientManagerGUI
{
    /// <summary>
    /// Owns the single-instance mutex and the startup sequence. Start must run before App's static
    /// business objects exist, and Dispose undoes both the host pre-init and the mutex hold.
    /// </summary>
    public class AppMutex
    {
        /// <summary>
        /// Null until Start runs; once it is set, later Start calls return false without doing
        /// anything.
        /// </summary>
        Mutex mutex;
        /// <summary>
        /// True only after WaitOne succeeded, so Cleanup releases the mutex only when this process
        /// owns it; ReleaseMutex on a mutex the thread does not own throws.
        /// </summary>
        bool _locked;
        /// <summary>
        /// Module ID from the launch info; when it is set, Initialize looks up that module and
        /// applies its style.
        /// </summary>
        int? _moduleID;
        BusinessSystemSettings _businessSystemSettings;
        /// <summary>
        /// The Global\ prefix puts the name in the machine-wide namespace, so an instance in
        /// another user session also counts as running.
        /// </summary>
        public const string PatientManagerGUIMutexName = @"Global\PRIVEVEXPatientManagerGUIMutex";

        public AppMutex(BusinessSystemSettings businessSystemSettings)
        {
            // Only stores the settings; Initialize reads them later for the last used server
            // profile.
            try
            {
                _businessSystemSettings = businessSystemSettings;
            }
            catch (Exception ex)
            {
                l.log.Error(ex);
            }
        }

        public bool Start(string[] args)
        {
            if (mutex == null)
            {
                try
                {
                    mutex = new Mutex(false, PatientManagerGUIMutexName);
                    // With a zero timeout the call returns at once. It returns false when another
                    // process holds the mutex, so a second instance stops here before any
                    // initialization.
                    if (!mutex.WaitOne(0))			// is already running
                        return false;
                    // Set before the remaining steps so that the catch below can release the mutex
                    // if any of them throws.
                    _locked = true;

                    LaunchInfo launchInfo = new LaunchInfo();
                    // Stored globally because App and BSCallBackImp later choose between the
                    // desktop path and the host path from this flag.
                    GlobalAppSettings.IsLaunchedFromNoah = launchInfo.StartedFromNoah;
                    _moduleID = launchInfo.StartedFromModuleID;

                    // PreInitialize registers the connect callback before Initialize builds the
                    // business objects. The callback may call Initialize again, which then finds
                    // those objects already created.
                    PreInitialize();
                    Initialize();

                    return true;
                }
                catch (Exception ex)
                {
                    // Releases the mutex and undoes pre-init before the exception goes on to
                    // Application_Startup, which logs it and shuts down.
                    Cleanup();

                    l.log.Debug(ex.Message);
                    l.log.ErrorFormat("Start: Exception caught:{0}", ex.Message);
                    throw;
                }
            }

            // Reached when Start was already called on this instance; the mutex is not touched
            // again.
            return false;
        }

        public void Dispose()
        {
            Cleanup();
        }

        /// <summary>
        /// PreUninit runs first and its failure is only logged, so the mutex is still released and
        /// closed afterwards. A second call finds mutex null and only repeats PreUninit.
        /// </summary>
        void Cleanup()
        {
            try
            {
                NoahPreInit.PreUninit();

            }
            catch (Exception ex)
            {
                l.log.Error(ex);
            }

            if (mutex == null)
                return;
            if (_locked)
            {
                mutex.ReleaseMutex();
                _locked = false;
            }
            mutex.Close();
            mutex = null;
        }

        /// <summary>
        /// Hands NoahPreInit a callback that the host can use to request a connection. Failures are
        /// logged and rethrown, so the catch in Start cleans up.
        /// </summary>
        void PreInitialize()
        {
            try
            {
                l.log.DebugFormat("PatientManagerGUI.App.PreInitialize() called");
                NoahPreInit.PreInit(new RequestBSConnectNC(ConnectRequestCallback));
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("PatientManagerGUI.App.PreInitialize() ex:{0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Reruns Initialize and then always reports success, setting connected to true even when
        /// the inner connection attempt failed and was only logged. An exception thrown by
        /// Initialize itself reaches the caller instead.
        /// </summary>
        bool ConnectRequestCallback(ref bool connected)
        {
            l.log.ErrorFormat("PatientManagerGUI.App.ConnectRequestCallback() - Noah connect callback called");
            Initialize();
            connected = true;
            return true;
        }

        /// <summary>
        /// Each block runs only while its static field is still null, so repeated calls (Start,
        /// then the connect callback) build each object once. After OnMustDisconnectNoah clears
        /// App._businessServer, the next call builds a new server.
        /// </summary>
        private void Initialize()
        {
            try
            {
                if (App._patientManager == null)
                {
                    App._patientManager = new PatientManagerServer.PatientManager();
                    // The callback is built on the same PatientManager instance that MainWindow
                    // later receives from App._patientManager.
                    App._bsCallback = new BSCallBackImp(App._patientManager);
                }

                if (App._businessServer == null)
                {
                    App._businessServer = new BusinessAPI();

                    // When no profile was saved, an empty host and a null port are passed on.
                    string hostServer = string.Empty;
                    int? post = null;

                    ServerProfile profile = _businessSystemSettings.GetLastUsedProfile();
                    if (profile != null)
                    {
                        hostServer = profile.ServerName;
                        // A blank port stays null. A value such as "8080" becomes 8080, and a
                        // non-numeric value makes Convert.ToInt32 throw, which the outer catch
                        // logs and rethrows.
                        if (!string.IsNullOrWhiteSpace(profile.PortNo))
                            post = Convert.ToInt32(profile.PortNo);
                    }

                    try
                    {
                        // A failed connection is only logged, so the module lookup and user
                        // loading below still run against this BusinessAPI object.
                        App._businessServer.Initialize(hostServer, post, App._bsCallback, App.AppType);
                    }
                    catch (Exception ex)
                    {
                        l.log.ErrorFormat("PatientManagerGUI.App::Initialize() {0}", ex);
                    }

                    Modules modules = App._businessServer.Modules;
                    Privevex.Noah.BusinessAPI.Module module = null;

                    // Without a module ID, the default style set by Application_Startup stays in
                    // place.
                    if (_moduleID.HasValue)
                    {
                        // The first module whose ID matches is used; if none matches, no style is
                        // read.
                        foreach (Privevex.Noah.BusinessAPI.Module m in modules)
                        {
                            if (m.ModuleID == _moduleID.Value)
                            {
                                module = m;
                                break;
                            }
                        }

                        if (module != null)
                        {
                            var moduleStyleReader = new CommonControlsLibrary.Implementation.ModuleStyleReader();
                            moduleStyleReader.ReadStyle(module, App.StyleProperties);
                        }
                    }

                    // Built only to read the user names, which PatientManager.Init receives
                    // together with the business server.
                    UserManager.UserManager m_userManager = new UserManager.UserManager(App._businessServer, null);

                    Dictionary<int, string> userList = m_userManager.GetAllUserNames();

                    App._patientManager.Init(App._businessServer, userList);
                }
            }
            catch (Exception ex)
            {
                // Rethrown so the catch in Start releases the mutex. A failure after
                // App._businessServer is assigned leaves that field set, so a later call skips
                // this whole block.
                l.log.ErrorFormat("PatientManagerGUI.App::Initialize() {0}", ex);
                throw;
            }
        }

    }

    /// <summary>
    /// Answers the host's requests for a patient, a patient list and a login, and reaches the UI
    /// through the application dispatcher.
    /// </summary>
    public class BSCallBackImp : MarshalByRefObject, IBSCallBack
    {
        /// <summary>
        /// Last patient ID chosen; every SetPatientIDByInfo1 call overwrites it.
        /// </summary>
        private int _patientID = 0;
        readonly WinHelper _winHelper;
        readonly PatientManagerServer.PatientManager _patientManager;
        /// <summary>
        /// Leaves _winHelper and _patientManager null, so the selection, lookup and login methods
        /// need the other constructor.
        /// </summary>
        public BSCallBackImp()
        {
        }

        public BSCallBackImp(PatientManagerServer.PatientManager patientManager)
        {
            _winHelper = new WinHelper();
            _patientManager = patientManager;
        }

        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so the host's proxy does
        /// not expire while the app waits between callbacks.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void CloseAllWindows()
        {
            // The work goes to a background thread, which does not keep the process alive. That
            // thread only queues the closing onto the dispatcher, so the caller returns before any
            // window is closed.
            Thread closeWindowThread = new Thread(new ThreadStart(CloseAllWindowsThread));

            try
            {
                closeWindowThread.IsBackground = true;
                closeWindowThread.Start();
            }
            catch (Exception ex)
            {
                l.log.Error("PatientManagerGUI.CloseAllWindows() Exception caught: " + ex);
                throw;
            }
        }

        internal delegate void Invoker();

        /// <summary>
        /// No Application or no Dispatcher means there is nothing to close, and the method returns.
        /// Only the scheduling is covered by this method's outer catch; an exception raised later
        /// inside the queued delegate is logged there and rethrown on the UI thread.
        /// </summary>
        private static void CloseAllWindowsThread()
        {
            try
            {
                try
                {
                    if (Application.Current == null)
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    return;
                }

                if (Application.Current.Dispatcher == null)
                {
                    return;
                }

                // SystemIdle puts the close behind all pending dispatcher work; the windows
                // themselves are then closed at DataBind priority.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle,
                                                            (Invoker)delegate
                                                            {
                                                                try
                                                                {
                                                                    // started as module under noah
                                                                    BusinessSystemExternalControlsLibrary.WPFControlThreadingExtensions.InvokeIfRequired(Application.Current.Dispatcher, new Action(() =>
                                                                        {
                                                                            // Only MainWindow and UserLoginWindow instances are
                                                                            // closed. Any other window is logged with the
                                                                            // login-window message and left open.
                                                                            foreach (Window wnd in Application.Current.Windows)
                                                                            {
                                                                                if (wnd is MainWindow)
                                                                                {
                                                                                    l.log.DebugFormat("MainWindow name = {0}", wnd.Name);
                                                                                    (wnd as MainWindow).Close();
                                                                                }
                                                                                else
                                                                                {
                                                                                    l.log.DebugFormat("UserLoginWindow name = {0}", wnd.Name);
                                                                                    if (wnd is UserLoginWindow)
                                                                                        (wnd as UserLoginWindow).Close();
                                                                                }
                                                                            }
                                                                        }),
                                                                                                                   DispatcherPriority.DataBind);

                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    l.log.Error("PatientManagerGUI.CloseAllWindowsThread() Exception caught: " + ex);
                                                                    throw;
                                                                }
                                                            });
            }
            catch (Exception ex)
            {
                l.log.Error(ex);
            }
        }

        /// <summary>
        /// IsCalledFromCallbackFunction is true only while the selection runs. The finally block
        /// resets it and, for a host launch, closes all windows whether the selection succeeded,
        /// found nothing or threw.
        /// </summary>
        public bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID)
        {
            try
            {
                l.log.Debug("PatientManagerGUI.BSCallBackImp.SetPatientIDByInfo");
                GlobalAppSettings.IsCalledFromCallbackFunction = true;
                return SetPatientIDByInfo1(PatientIDs, out PatientID);
            }
            finally
            {
                GlobalAppSettings.IsCalledFromCallbackFunction = false;
                if (GlobalAppSettings.IsLaunchedFromNoah)
                {
                    CloseAllWindows();
                }
            }
        }

        bool SetPatientIDByInfo1(int[] PatientIDs, out int PatientID)
        {
            try
            {
                l.log.Debug("PatientManagerGUI.BSCallBackImp.SetPatientIDByInfo1");

                // For example, PatientIDs {42} returns 42 at once without asking the user, while
                // {3, 7} or null goes to the selection UI below.
                if (SkipShowingUiForSinglePatient(PatientIDs))
                {
                    PatientID = _patientID = PatientIDs[0];
                    // Still opens and closes a MainWindow, sized zero and without border, taskbar
                    // entry or activation, so the window goes through show and close without being
                    // seen.
                    ShutdownApp();

                    return true;
                }

                // The user's choice arrives through the out parameter. A value of 0 or below
                // counts as no choice and yields PatientID -1 and false.
                _winHelper.GetPatientIDFromPatientManager(out _patientID, PatientIDs);

                if (_patientID > 0)
                {
                    PatientID = _patientID;
                    return true;
                }
                PatientID = -1;
                return false;
            }
            catch (Exception ex)
            {
                l.log.Error("PatientManagerGUI.BSCallBackImp.SetPatientIDByInfo1() Exception caught: " + ex.Message);
                throw;
            }
        }

        void ShutdownApp()
        {
            WPFControlThreadingExtensions.InvokeIfRequired(Application.Current.Dispatcher, new Action(() =>
            {
                var patientManagerWindow = new MainWindow();
                patientManagerWindow.Width = 0;
                patientManagerWindow.Height = 0;
                patientManagerWindow.WindowStyle = System.Windows.WindowStyle.None;
                patientManagerWindow.ShowInTaskbar = false;
                patientManagerWindow.ShowActivated = false;

                patientManagerWindow.Show();
                patientManagerWindow.Close();
                l.log.Debug("PatientManagerGUI.BSCallBackImp.SetPatientIDByInfo1: PatientManager opened and closed silently");
            }), DispatcherPriority.Normal);
        }
        
        /// <summary>
        /// Null and empty arrays both return false and so go to the UI; only an array of exactly
        /// one ID skips it.
        /// </summary>
        bool SkipShowingUiForSinglePatient(int[] PatientIDs)
        {
            if (PatientIDs == null)
                return false;

            return PatientIDs.Length == 1;
        }
        
        /// <summary>
        /// The patients whose number is the patient ID in the info: the last of {Service, Room, PID}
        /// (the client's SetPatientByInfo), else the info as text (a module's PID).
        /// </summary>
        public bool GetPatientIDsByInfo(object PatientInfo, out int[] PatientID)
        {
            // For example, {10, 4, 1034} gives "1034". An empty int[] makes info.Length - 1 equal
            // -1 and throws IndexOutOfRangeException. Any other object is turned into text with
            // Convert.ToString.
            int[] info = PatientInfo as int[];
            string pid = info != null ? info[info.Length - 1].ToString() : Convert.ToString(PatientInfo);
            List<BusinessSystemExternalControlsLibrary.Patient> patients;
            _patientManager.GetPatients(out patients, null);
            // A null patient list counts as empty. PatientNo is compared as exact, case-sensitive
            // text, and every match is returned, so several IDs can come back for one number.
            PatientID = (patients ?? new List<BusinessSystemExternalControlsLibrary.Patient>()).Where(p => p.PatientNo == pid).Select(p => p.ID).ToArray();
            return PatientID.Length > 0;
        }

        public bool Login(out int UserID)
        {
            try
            {
                // The host asks for a login when a module connects and no user is logged on.
                _winHelper.GetUserIDFromUserManager(out UserID);
                // A zero or negative ID means no login, and UserID still carries that value.
                return UserID > 0;
            }
            catch (Exception ex)
            {
                l.log.Error("PatientManagerGUI.BSCallBackImp.Login() Exception caught: " + ex.Message);
                throw;
            }
        }

    }
}

namespace PatientManagerGUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// These static fields are shared with AppMutex, BSCallBackImp and MainWindow.
        /// AppMutex.Initialize fills them, and Cleanup or a forced disconnect clears them.
        /// </summary>
        public static NoahAppType AppType = NoahAppType.PatientManager;
        public static int CurrentUserID;
        public static int CurrentClientID;

        public static PatientManagerServer.PatientManager _patientManager;
        public static BusinessAPI _businessServer;
        public static IBSCallBack _bsCallback;
        /// <summary>
        /// Created with the class, so its profile, language and country are available before
        /// AppMutex is built.
        /// </summary>
        public static BusinessSystemSettings _businessSystemSettings = new BusinessSystemSettings();
        public static PatientManagerStyleProperties StyleProperties;
        /// <summary>
        /// Stays null on the install and uninstall path, which is why Cleanup checks it.
        /// </summary>
        AppMutex _appMutex;

        readonly static string _exePath;
        readonly static string _exeStartIn;
        readonly static string _appName;

        const string _companyName = @"PRIVEVEX";
        const string _cmdLineArgs = "";

        /// <summary>
        /// For an executable at ...\Tools\X.exe, _exePath is the full path, _exeStartIn is
        /// ...\Tools and _appName is X. Install passes these values to RegisterNoahApp.
        /// </summary>
        static App()
        {
            _exePath = Assembly.GetExecutingAssembly().Location;
            _exeStartIn = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            _appName = Path.GetFileNameWithoutExtension(_exePath);
        }

        public App()
        {
            try
            {
                // Style properties must exist before Application_Startup uses them. Any failure
                // here is only logged, so startup continues.
                GlobalAppSettings.IsCalledFromCallbackFunction = false;
                StyleProperties = new PatientManagerStyleProperties();
                LoadConfigFile();
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("PatientManagerGUI.App::App() {0}", ex);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // These three class handlers apply to every TextBox in the app: the first click only
            // focuses the box, and both gaining focus and double-clicking select all of its text.
            EventManager.RegisterClassHandler(typeof(TextBox),
                UIElement.PreviewMouseLeftButtonDownEvent,
                new MouseButtonEventHandler(SelectivelyIgnoreMouseButton));

            EventManager.RegisterClassHandler(typeof(TextBox),
                UIElement.GotKeyboardFocusEvent,
                new RoutedEventHandler(SelectAllText));

            EventManager.RegisterClassHandler(typeof(TextBox),
                TextBox.MouseDoubleClickEvent,
                new RoutedEventHandler(SelectAllText));

            base.OnStartup(e);
        }

        void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element to the nearest TextBox. A source
            // that is not a UIElement ends the walk at once.
            DependencyObject parent = e.OriginalSource as UIElement;
            while (parent != null && !(parent is TextBox))
                parent = VisualTreeHelper.GetParent(parent);

            if (parent != null)
            {
                var textBox = (TextBox)parent;
                // Only the first click into an unfocused box is swallowed, so the caret is not
                // placed and the select-all from GotKeyboardFocus stays. Clicks in a box that
                // already has focus behave normally.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        void SelectAllText(object sender, RoutedEventArgs e)
        {
            // Only a TextBox that is itself the event's origin is selected; focus landing on any
            // other element does nothing.
            var textBox = e.OriginalSource as TextBox;
            if (textBox != null)
                textBox.SelectAll();
        }

        /// <summary>
        /// For an assembly X.exe, the file looked for is
        /// CommonApplicationData\PRIVEVEX\Noah\ConfigFiles\X.exe.config. If that file is missing, the
        /// default config and the current log4net setup stay in use.
        /// </summary>
        void LoadConfigFile()
        {
            var configFile = Path.GetFileName(Assembly.GetExecutingAssembly().Location + ".config");
            var globalAppConfigPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), $"{_companyName}{Path.DirectorySeparatorChar}Noah{Path.DirectorySeparatorChar}ConfigFiles{Path.DirectorySeparatorChar}{Path.GetFileName(configFile)}");
            FileInfo globalAppConfigFileInfo = new FileInfo(globalAppConfigPath);
            if (globalAppConfigFileInfo.Exists)
            {
                // Points the AppDomain's configuration file at the shared file. log4net is
                // configured from it now and again whenever the file changes.
                AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", globalAppConfigPath);

                XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), globalAppConfigFileInfo);
            }
        }

        void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Defaults are applied first, so a module style read during AppMutex.Start can
                // override them.
                StyleProperties.SetDefaultNoahStyleProperties();

                bool hasQuitOperation = false;

                if (e.Args != null && e.Args.Length > 0)
                {
                    // Every argument is checked case-insensitively and each match runs in order,
                    // so "install uninstall" registers and then unregisters.
                    for (int i = 0; i < e.Args.Length; ++i )
                    {
                        switch(e.Args[i].ToLower())
                        {
                            case @"-install":
                            case @"install":
                                Install(OnlySetIfNoPreferredApp:true);
                                hasQuitOperation = true;
                                break;

                            case @"-finstall":
                            case @"finstall":
                                Install(OnlySetIfNoPreferredApp: false);
                                hasQuitOperation = true;
                                break;

                            case @"-uninstall":
                            case @"uninstall":
                                Uninstall();
                                hasQuitOperation = true;
                                break;
                        }
                    }
                }

                // Any install or uninstall argument ends the run here, before the mutex is taken
                // or a connection is made.
                if (hasQuitOperation)
                {
                    Shutdown();     // Perform own shutdown operation as application stop window is not always shown - start up window is not shown at all
                    return;
                }

                _appMutex = new AppMutex(_businessSystemSettings);                
                l.log.Debug("PatientManagerGUI.Application_Startup called");
                
                // A false result means another instance holds the mutex. An exception from Start
                // lands in the catch below.
                if (!_appMutex.Start(e.Args))
                {
                    const string result ="Application_Startup: An instance of PatientManagerGUI is already running, program aborted";
                    l.log.Info(result);
                    Shutdown();
                    return;
                }

                // Relies on _businessServer having been created by Initialize during Start.
                _businessServer.LanguageID = _businessSystemSettings.GetLanguageID();
                _businessServer.RegionID = _businessSystemSettings.GetCountryID();

                // The same language ID drives both the business server and the localized UI text.
                var cultureInfo = new CultureInfo(_businessSystemSettings.GetLanguageID());
                WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = cultureInfo;

                if (!GlobalAppSettings.IsLaunchedFromNoah)
                {
                    l.log.Info("Start: PatientManagerGUI launched from desktop");

                    // On this desktop path the defaults are set again, which replaces any module
                    // style that Initialize read.
                    StyleProperties.SetDefaultNoahStyleProperties();

                    ShowUserLoginWindow();
                    // The patient list opens only for a logged-in user; a cancelled login ends here.
                    if (_businessServer.CurrentUser != null)
                        ShowPatientManagerWindow();
                    // Both windows are modal, so Shutdown is reached only after they close.
                    Shutdown();
                    return;
                }

                // A host launch opens no window here; the app waits for the host's calls on
                // BSCallBackImp.
                l.log.Info("Start: PatientManagerGUI started");
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("PatientManagerGUI.App::Application_Startup() {0}", ex);
                // No window is open yet, so the process would otherwise stay on without one.
                Shutdown();
            }
        }

        void ShowUserLoginWindow()
        {
            try
            {
                // Send is the highest dispatcher priority, so the login is scheduled ahead of
                // other queued work.
                Current.Dispatcher.InvokeIfRequired(new Action(() => { try 
                                                                    {
                                                                        UserLoginWindow m_window;

                                                                        UserLoginControlViewModel viewModel = new UserLoginControlViewModel(_businessServer, false, _businessSystemSettings, _bsCallback, AppType, false, l.log);

                                                                        // An existing UserLoginWindow is reused and made the
                                                                        // main window. A new one is shown only when the view
                                                                        // model's IsWindowVisible is false, and it is not
                                                                        // made the main window.
                                                                        foreach (Window wnd in Current.Windows)
                                                                        {
                                                                            if (wnd is UserLoginWindow)
                                                                            {
                                                                                m_window = wnd as UserLoginWindow;
                                                                                m_window.DataContext = viewModel;
                                                                                Application.Current.MainWindow = m_window;

                                                                                m_window.ShowDialog();
                                                                                return;
                                                                            }
                                                                        }

                                                                        m_window = new UserLoginWindow();
                                                                        m_window.DataContext = viewModel;

                                                                        if (viewModel.IsWindowVisible == false)
                                                                            m_window.ShowDialog();
                                                                    } 
                                                                    catch (Exception ex)
                                                                    {
                                                                        // Errors are logged and swallowed, so
                                                                        // Application_Startup goes on to check CurrentUser.
                                                                        l.log.Error(ex);
                                                                    }}),
                                                DispatcherPriority.Send);
            }
            catch (Exception ex)
            {
                l.log.Error(ex);
            }
        }

        void ShowPatientManagerWindow()
        {
            // An existing MainWindow is reused. Otherwise a new one is built, made the
            // application's main window and shown modally.
            Current.Dispatcher.InvokeIfRequired(new Action(() =>
            {
                foreach (Window wnd in Current.Windows)
                {
                    if (wnd is MainWindow)
                    {
                        Application.Current.MainWindow = wnd;
                        wnd.ShowDialog();
                        l.log.Debug("window found");
                        return;
                    }
                }

                MainWindow window = new MainWindow();
                l.log.Debug("New instance of MainWindow initialized");
                Application.Current.MainWindow = window;
                window.ShowDialog();
            }), DispatcherPriority.DataBind);
        }
     
        void Application_Exit(object sender, ExitEventArgs e)
        {
            l.log.Debug("PatientManagerGUI.Application_Exit: PatientManagerGUI Closed");

            // Cleanup allows for startup having stopped early, when _appMutex and _businessServer
            // may still be null.
            Cleanup();
        }

        /// <summary>
        /// Runs in this order: the mutex holder first (which also calls PreUninit), then the
        /// patient manager reference, then the business server. A failure is logged and skips the
        /// steps after it.
        /// </summary>
        void Cleanup()
        {
            try
            {
                if (_appMutex != null)
                {
                    l.log.Debug("_appMutex.Dispose()");
                    _appMutex.Dispose();
                }

                _patientManager = null;

                if (_businessServer != null)
                {
                    l.log.Debug("_businessServer.Dispose()");
                    _businessServer.Dispose();
                }

                _businessServer = null;
            }
            catch (Exception ex)
            {
                l.log.Error(ex);
            }
            finally
            {
                l.log.Debug("Cleanup() completed.");
            }
        }

        /// <summary>
        /// Registers this executable and its folder with the host under the PRIVEVEX company name. The
        /// result is only logged.
        /// </summary>
        public void Install(bool OnlySetIfNoPreferredApp)
        {
            // The "install" argument passes true and "finstall" passes false for
            // OnlySetIfNoPreferredApp.
            bool result = BusinessAPI.RegisterNoahApp(_companyName, _appName, AppType, _exePath, _exeStartIn, "", false, OnlySetIfNoPreferredApp);
    
            l.log.Debug(String.Format("Application '{0}' {1}\r\n", _appName, result ? "installed" : "not installed"));
        }

        public void Uninstall()
        {
            // A false result is logged as "not installed".
            bool result = BusinessAPI.UnregisterNoahApp(_companyName, _appName);

            l.log.Debug(String.Format("Application '{0}' {1}\r\n", _appName, result ? "uninstalled" : "not installed"));
        }
    }
}

namespace PatientManagerGUI
{
    /// <summary>
    /// Process-wide flags read by the windows and callbacks. IsLaunchedFromNoah is set in
    /// AppMutex.Start.
    /// </summary>
    public class GlobalAppSettings
    {
        public static bool IsLaunchedFromNoah = false;
        public static bool IsCalledFromCallbackFunction = false;
    }
}
