/*
 * Drives the main patient browser window. InitializeNoah wires a BusinessAPI session and a patient
 * manager into a set of child view models: patient list, menu bar, status bar, session browser,
 * sidebar panels and start page. All of them share one ViewProperties instance and one rights
 * object. Patient selection goes through OnActivePatientChanging, which either raises
 * PatientSelected or, on a worker thread, locks the patient on the server and then refreshes the
 * banner, contact info, comments and session browser on the dispatcher. Server notifications
 * arrive in OnNoahBusinessAPIEvent and are routed by type, mostly to new threads that marshal UI
 * work back through Dispatcher.InvokeIfRequired. A 30-second timer reloads the patient list only
 * after a patient-updated notification has set a lock-guarded flag, and the class also covers
 * report printing, manual web export of actions, the configuration wizard, language changes and
 * the about box.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Exceptions;
using Microsoft.Win32;
using NoahSystemCS_SharedLib;
using UserManager;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using CommonControlsLibrary.ViewModel;
using System.Threading;
using System.Windows.Threading;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.ViewModel;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemPrintLibrary;
using PatientManagerControlsLibrary;
using PatientManagerControlsLibrary.ViewModel;
using BusinessSystemControlsLibrary;
using BusinessSystemControlsLibrary.ViewModel;
using PatientManagerControlsLibrary.View;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BusinessSystemControlsLibrary.Controls;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Xml;
using System.IO;
using CommonControlsLibrary;
using System.Linq;
using BusinessSystemControlsLibrary.Implementation;
using Unity;
using System.Timers;
using System.Configuration;
using CommonUtil;
using Privevex.Noah.Common;
using Privevex.Noah.ClientIF;
using System.Globalization;

namespace PatientBrowser.ViewModel
{
    /// <summary>
    /// View model for patient manager main window
    /// </summary>
    public class MainWindowViewModel : DependencyObject
    {
        #region Private Fields
        // businessserver
        private PatientManagerServer.PatientManager _patientManager;
        /// <summary>
        /// The server session and the patient manager are handed in by the constructor, and nearly
        /// every method reads _businessServer. The MustDisconnect handler sets it to null, after
        /// which DatabaseCommandHandler returns null instead of calling the server.
        /// </summary>
        private BusinessAPI _businessServer;

        /// <summary>
        /// Backing field for _PatientBannerControlViewModel. Writes that go through the property
        /// also subscribe the banner's close event, so InitializeNoah assigns through the property
        /// before using this field directly.
        /// </summary>
        private PatientBannerControlViewModel _patientBannerControlViewModel;

        /// <summary>
        /// Built in InitializeNoah from the current user's name. The same instance is passed to the
        /// module bar view model and to the module bar configuration window opened from the menu.
        /// </summary>
        private ModuleBarConfiguration _moduleBarConfiguration;

        /// <summary>
        /// Overwritten by OnWindowStateChangedAction with the window's current state each time that
        /// action runs.
        /// </summary>
        private WindowState _winOldState;
        /// <summary>
        /// Per-user layout settings loaded for the current user ID in InitializeNoah.
        /// SetViewProperties copies them into View, and SaveDataAndUISettings copies View back into
        /// them and saves.
        /// </summary>
        private NoahBusinessSystemUISettingsDB _viewSettingsFromDB;

        /// <summary>
        /// Resolved from the Unity container and passed on to the menu bar and to the configuration
        /// wizard view model.
        /// </summary>
        private LanguageSettings _languageSettings;
        /// <summary>
        /// Looks users up by ID for the status bar, the export dialog and lock messages. It also
        /// supplies the user-name list that every new AdvancedSearchControlViewModel receives.
        /// </summary>
        private UserManager.UserManager _userManager;
        /// <summary>
        /// Filled once by SetUserRights from the current user's role and shared by reference with
        /// the patient list, menu bar and patient field setup models. Several flags are Visibility
        /// values, so the print and delete checks in this class compare them with
        /// Visibility.Visible rather than reading a bool.
        /// </summary>
        private BindableUserRights _noahUserRights;
        /// <summary>
        /// Reads and writes the stored language, country, installation type, server profiles and
        /// fast-view flag. The wizard handler replaces this instance with a fresh one before
        /// filling the wizard.
        /// </summary>
        private BusinessSystemSettings _businessSystemSettings;
        /// <summary>
        /// Fires every 30 seconds on a thread-pool thread. Its handler reloads the patient list
        /// only when bPatientListShouldUpdate has been set since the last tick.
        /// </summary>
        private System.Timers.Timer PatientListUpdateEvent;
        /// <summary>
        /// Manual web export configuration fetched from the server at startup. It stays null when
        /// the command throws or returns another type, and the export button and context-menu
        /// builders return early while it is null.
        /// </summary>
        private Noah4WELVOLIAConfiguration wsiconfig;
        /// <summary>
        /// Source of the most recent active-patient event. OnActivePatientChanged and the banner
        /// close handler test whether it is the patient list view model to decide on rollback,
        /// highlighting or clearing.
        /// </summary>
        private object _sender;
        /// <summary>
        /// Backing fields for the lazily created command properties near the end of the class.
        /// </summary>
        private ICommand _updatePatientListCommand;
        private ICommand _showAdvancedSearchCommand;
        private ICommand _openLatestAudiogramCommand;
        private ICommand _shiftToLeftViewCommand;
        private ICommand _shiftToRightViewCommand;
        private ICommand _printPatientDataCommand;
        private ICommand _addNewPatientCommand;
        private ICommand _launchModuelUsingShortCutKeyCommand;
        private ICommand _selectPatientFromBrowserCommand;
        /// <summary>
        /// The server's current patient, captured just before the dashboard opens. When it was
        /// null, the dashboard's Closing handler sets the server's current patient back to 0.
        /// </summary>
        private Privevex.Noah.BusinessAPI.Patient _currentPatientBeforeDashboard;
        /// <summary>
        /// Set by a PatientUpdated notification and consumed by the timer handler. Every read and
        /// write of it in this class happens under bPatientListShouldUpdateLock, because the
        /// notification thread and the timer thread differ.
        /// </summary>
        private bool bPatientListShouldUpdate;
        /// <summary>
        /// Holds the latest audiogram, the left and right device actions and the remote-control
        /// action of the current patient. UpdateUI rebuilds it on a patient change, and
        /// UpdateUIOnActionEvent replaces single entries as actions arrive.
        /// </summary>
        private LatestActions _latestActions = new LatestActions();

        /// <summary>
        /// Dependency properties back the about-box and info-button values so the window can bind
        /// to them. GetValue and SetValue on this DependencyObject must run on the dispatcher
        /// thread that created it.
        /// </summary>
        private static readonly DependencyProperty _isCheckedInfoButtonProperty =
            DependencyProperty.Register("IsCheckedInfoButton", typeof(bool), typeof(MainWindowViewModel),
                new PropertyMetadata(false));

        private static readonly DependencyProperty _NoahVersionProperty =
            DependencyProperty.Register("NoahVersion", typeof(string), typeof(MainWindowViewModel),
                new PropertyMetadata(string.Empty));

        private static readonly DependencyProperty _CopyrightProperty =
            DependencyProperty.Register("Copyright", typeof(string), typeof(MainWindowViewModel),
                new PropertyMetadata(string.Empty));

        private static readonly DependencyProperty _NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(MainWindowViewModel),
                new PropertyMetadata(string.Empty));

        private static readonly DependencyProperty _CompanyProperty =
            DependencyProperty.Register("Company", typeof(string), typeof(MainWindowViewModel),
                new PropertyMetadata(string.Empty));

        private static readonly DependencyProperty _SerialNoProperty =
            DependencyProperty.Register("SerialNo", typeof(string), typeof(MainWindowViewModel),
                new PropertyMetadata(string.Empty));

        private static readonly DependencyProperty _LicenseTypeProperty =
            DependencyProperty.Register("LicenseType", typeof(string), typeof(MainWindowViewModel),
                new PropertyMetadata(string.Empty));

        private static readonly DependencyProperty _DaysLeftProperty =
            DependencyProperty.Register("DaysLeft", typeof(string), typeof(MainWindowViewModel),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Starts as Hidden. InitializeAboutBox later sets it to Visible for a NoahES server and to
        /// Collapsed otherwise.
        /// </summary>
        private static readonly DependencyProperty _NoahESLogoVisibility =
            DependencyProperty.Register("NoahESLogoVisibility", typeof(Visibility), typeof(MainWindowViewModel),
                new PropertyMetadata(Visibility.Hidden));

        /// <summary>
        /// Maps a region code to the audiogram profile file name that SetNoahAudiogramProfile
        /// copies. A region code missing here is replaced by 2057 before the lookup.
        /// </summary>
        private static Dictionary<int, string> noahaud3profiles = new Dictionary<int, string>
        {
            {3081, "Australian Default.Profile"},
            {1046, "Brazilian Default.Profile"},
            {4105, "Canadian Default.Profile"},
            {2052, "Chinese Default.Profile"},
            {1030, "Danish Default.Profile"},
            {1043, "Dutch Default.Profile"},
            {1035, "Finnish Default.Profile"},
            {1036, "French Default.Profile"},
            {1031, "German Default.Profile"},
            {1038, "Hungarian Default.Profile"},
            {1040, "Italian Default.Profile"},
            {1041, "Japanese Default.Profile"},
            {5129, "New Zealand Default.Profile"},
            {1044, "Norwegian Default.Profile"},
            {1045, "Polish Default.Profile"},
            {2070, "Portuguese Default.Profile"},
            {1049, "Russian Default.Profile"},
            {1034, "Spanish Default.Profile"},
            {1053, "Swedish Default.Profile"},
            {2055, "Swiss Default.Profile"},
            {2057, "UK Default.Profile"},
            {1033, "US Default.Profile"}
        };

        /// <summary>
        /// License-type codes shown in the about box. Codes 0–7 and 10–17 carry the same names in
        /// the same order, and 18 has no counterpart in the lower range. A code that is not listed
        /// yields a null name from GetLicenseType.
        /// </summary>
        private readonly Dictionary<long, string> _licenseTypeDict = new Dictionary<long, string>
         {
             {0,"Demo"},
	         {1,"NOAHSystem"},
	         {2,"NOAHEngine"},
	         {3,"Research"},
             {4,"Sales"},
             {5,"Developer"},
	         {6,"NOAHSystemENT"},
	         {7,"NOAHEngineENT"},
	         {10,"Demo"},
	         {11,"NOAHSystem"},
	         {12,"NOAHEngine"},
	         {13,"Research"},
             {14,"Sales"},
             {15,"Developer"},
	         {16,"NOAHSystemENT"},
	         {17,"NOAHEngineENT"},
             {18,"NoahSystemLocalLock"}
         };

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// When at least one handler is attached, choosing a patient only raises this event with
        /// the patient ID. The patient switch is then left to the subscriber; with no handler, the
        /// switch is done here on a worker thread.
        /// </summary>
        public event PatientSelectedDelegate PatientSelected;

        /// <summary>
        /// A single layout-and-state object created in InitializeNoah. It is handed by reference to
        /// the patient list, menu bar, status bar, comment box, devices and contact-info models, so
        /// a flag changed by any of them is seen by all.
        /// </summary>
        public ViewProperties View { get; set; }

        public PatientManagerStyleProperties StyleProperties { get; set; }

        public StatusBarControlViewModel _StatusBarControlViewModel { get; set; }

        public CommentBoxControlViewModel _CommentBoxControlViewModel { get; set; }

        public LatestAudiogramControlViewModel _LatestAudiogramControlViewModel { get; set; }

        public DevicesControlViewModel _DevicesControlViewModel { get; set; }

        public ContactInfoControlViewModel _ContactInfoControlViewModel { get; set; }

        public SessionBrowserControlViewModel _SessionBrowserControlViewModel { get; set; }

        public MenuBarControlViewModel _MenuBarControlViewModel { get; set; }

        public ModuleBarControlViewModel _ModuleBarControlViewModel { get; set; }

        public PatientListControlViewModel _PatientListControlViewModel { get; set; }

        /// <summary>
        /// Each assignment of a non-null instance subscribes OnPatientBannerCloseEventHandler to
        /// that instance's close event.
        /// </summary>
        public PatientBannerControlViewModel _PatientBannerControlViewModel
        {
            get { return _patientBannerControlViewModel; }
            set
            {
                _patientBannerControlViewModel = value;
                if (_patientBannerControlViewModel != null)
                {
                    _patientBannerControlViewModel.RaisePatientBannerCloseEvent += new PatientBannerClose(OnPatientBannerCloseEventHandler);
                }
            }
        }

        public WelcomeScreenControlViewModel _WelcomeScreenControlViewModel { get; set; }

        public StartPageControlViewModel _StartPageControlViewModel { get; set; }

        /// <summary>
        /// Set to true by the about commands of the menu bar and the status bar. Nothing else in
        /// this class opens or closes the about information.
        /// </summary>
        public bool IsCheckedInfoButton
        {
            get { return (bool)GetValue(_isCheckedInfoButtonProperty); }
            set { SetValue(_isCheckedInfoButtonProperty, value); }
        }

        public string NoahVersion
        {
            get { return (string)GetValue(_NoahVersionProperty); }
            set { SetValue(_NoahVersionProperty, value); }
        }

        public string Copyright
        {
            get { return (string)GetValue(_CopyrightProperty); }
            set { SetValue(_CopyrightProperty, value); }
        }

        public string Name
        {
            get { return (string)GetValue(_NameProperty); }
            set { SetValue(_NameProperty, value); }
        }

        public string Company
        {
            get { return (string)GetValue(_CompanyProperty); }
            set { SetValue(_CompanyProperty, value); }
        }

        public string SerialNo
        {
            get { return (string)GetValue(_SerialNoProperty); }
            set { SetValue(_SerialNoProperty, value); }
        }

        public string LicenseType
        {
            get { return (string)GetValue(_LicenseTypeProperty); }
            set { SetValue(_LicenseTypeProperty, value); }
        }

        public string DaysLeft
        {
            get { return (string)GetValue(_DaysLeftProperty); }
            set { SetValue(_DaysLeftProperty, value); }
        }

        /// <summary>
        /// Derived on each read from NoahESLogoVisibility. It is Collapsed while that logo is
        /// Visible and Visible in every other case, including the initial Hidden state.
        /// </summary>
        public Visibility TorreRexoVisibility
        {
            get
            {
                if (NoahESLogoVisibility == Visibility.Visible)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility NoahESLogoVisibility
        {
            get { return (Visibility)GetValue(_NoahESLogoVisibility); }
            set { SetValue(_NoahESLogoVisibility, value); }
        }

        /// <summary>
        /// Raises PropertyChanged for the given name when someone listens. The dependency
        /// properties above notify through the WPF property system instead.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// constructor only for designtime visualization
        /// </summary>
        public MainWindowViewModel()
        {

        }

        /// <summary>
        /// Creates a new instance of the modau
        /// </summary>
        [InjectionConstructor]
        public MainWindowViewModel(BusinessAPI businessServer, PatientManagerServer.PatientManager patientManager)
        {

            // All real setup happens in InitializeNoah. The parameterless constructor leaves every
            // field at its default for design-time use.
            InitializeNoah(businessServer, patientManager);
        }
        #endregion Public Constructors

        #region Management of UI
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="businessServer">The NOAH BusinessAPI instance.</param>
        /// <param name="patientManager">The Patient Manager instance.</param>
        private void InitializeNoah(BusinessAPI businessServer, PatientManagerServer.PatientManager patientManager)
        {
            // One try block covers the whole setup. An exception at any step is only logged, every
            // later step is skipped, and the view models that would have been created after that
            // point stay null.
            try
            {
                _businessServer = businessServer;
                _patientManager = patientManager;

                // Subscribed first so that server events reach OnNoahBusinessAPIEvent while the
                // rest of the setup is still running.
                _businessServer.BusinessAPIEvent += OnNoahBusinessAPIEvent;

                // The stored language and region are pushed to the server before any view model is
                // created. Resources and region-specific configuration read afterwards therefore
                // match the stored choice.
                _businessSystemSettings = new BusinessSystemSettings();
                // Set language and region in Noah to registry values
                _businessServer.LanguageID = _businessSystemSettings.GetLanguageID();
                _businessServer.RegionID = _businessSystemSettings.GetCountryID();

                // Get Workflow settings
                GetWELVOLIAConfiguration();

                // The shared View starts in business-system mode. Advanced search is switched off
                // when the server type is NoahES.
                View = new ViewProperties();
                View.IsBusinessSystemMode = true;
                View.IsPatientManagerMode = false;
                View.IsAdvancedSearchEnabled = BusinessAPI.GetNoahProperties().ServerType != NoahServerType.NoahES;

                StyleProperties = new PatientManagerStyleProperties();
                StyleProperties.SetDefaultNoahStyleProperties();

                // The current user is looked up by the server's user ID. SetUserRights needs this
                // user, and so do the status bar and session browser further down.
                _userManager = new UserManager.UserManager(_businessServer);
                var currentUser = _userManager.GetUser(_businessServer.CurrentUser.UserID);

                // Rights are filled before the patient list and the menu bar are created, because
                // both receive this same object.
                _noahUserRights = new BindableUserRights();
                SetUserRights(currentUser);

                // The layout settings are keyed by the current user's ID.
                _viewSettingsFromDB = new NoahBusinessSystemUISettingsDB(_businessServer, _businessServer.CurrentUser.UserID, 0);

                _languageSettings = UnitySingleton.Instance.Container.Resolve<LanguageSettings>();

                // Exposed through WindowStateChangedAction for the window to invoke.
                // OnWindowStateChangedAction expects the window itself as its argument.
                WindowStateChangedAction = OnWindowStateChangedAction;

                // The about-box texts need the license info and the server properties, so they are
                // filled as soon as the server is set.
                InitializeAboutBox(_businessServer);

                // menubar
                _PatientListControlViewModel =
                    UnitySingleton.Instance.Container.Resolve<PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel>();
                // Every collaborator is assigned before Init is called with the patient manager.
                _PatientListControlViewModel.UserManager = _userManager;
                _PatientListControlViewModel.NoahUserRights = _noahUserRights;
                _PatientListControlViewModel.View = View;
                _PatientListControlViewModel.StyleProperties = StyleProperties;
                _PatientListControlViewModel.AdvancedSearchControlViewModel = new AdvancedSearchControlViewModel(_businessServer, _userManager.GetAllUserNames());
                _PatientListControlViewModel.Init(_patientManager);

                // Event forwarding from PatientListControl.
                _PatientListControlViewModel.ActivePatientChanged += new PMActivePatientChanged(OnActivePatientChangedEventHandler);
                // The patient list and the session browser both route active-patient changes to
                // OnActivePatientChangedEventHandler. The list also reports view switches,
                // deletions, patient-count changes, search state, dashboard requests and the
                // show-all toggle to this class.
                _PatientListControlViewModel.ViewChanged += new ViewChanged(OnViewChanged);
                _PatientListControlViewModel.DetailViewCommand = new DelegateCommand<object>(OnDetailViewCommand);
                _PatientListControlViewModel.MixedViewCommand = new DelegateCommand<object>(OnMixedViewCommand);
                _PatientListControlViewModel.PatientsDeletedEvent += new PMPatientsDeleted(OnPatientsDeleted);
                _PatientListControlViewModel.NumberOfPatiensChangedEvent += _PatientListControlViewModel_NumberOfPatiensChangedEvent;
                _PatientListControlViewModel.IsSearchingChangedEvent += IsSearchingChanged;
                _PatientListControlViewModel.OpenDashboardEvent += OnOpenDashboard;
                _PatientListControlViewModel.IsShowAllPatientsChangedEvent += IsShowAllPatientsChanged;

                // The menu bar shares the same View and rights objects as the patient list.
                _MenuBarControlViewModel = new MenuBarControlViewModel(_businessServer, _languageSettings, _noahUserRights);
                _MenuBarControlViewModel.View = View;
                View.IsCheckedMixedView = true; // make sure Mixed view is what we also have in our menu.
                View.IsCheckedNormalListView = true;
                _MenuBarControlViewModel.MenuConfigModuleBarCommand = new DelegateCommand<object>(OnMenuConfigModuleBarCommand);

                // Attach methods directly to viewmodels events for menu commands
                _MenuBarControlViewModel.MenuPatientDataSetupCommand = new DelegateCommand<object>(OnMenuPatientDataSetupCommand);
                _MenuBarControlViewModel.MenuCustomReportText = new DelegateCommand<object>(OnMenuCustomReportText);
                _MenuBarControlViewModel.MenuLanguageChangedCommand = new DelegateCommand<object>(OnMenuLanguageChangedCommand);

                _MenuBarControlViewModel.MenuMixedViewCommand = new DelegateCommand<object>(OnMixedViewCommand);
                _MenuBarControlViewModel.MenuListViewCommand = new DelegateCommand<object>(OnListViewCommand);
                _MenuBarControlViewModel.MenuDetailViewCommand = new DelegateCommand<object>(OnDetailViewCommand);

                _MenuBarControlViewModel.MenuNoahConfigWizardCommand = new DelegateCommand<object>(OnMenuNoahConfigWizardCommand);
                _MenuBarControlViewModel.MenuNoahMobileConfiguration = new DelegateCommand<object>(OnMenuNoahMobileConfiguration);

                _MenuBarControlViewModel.MenuShowArchivedActionsCommand = new DelegateCommand<Object>(OnMenuShowArchivedActionsCommand);

                _MenuBarControlViewModel.MenuShowFastViewsCommand = new DelegateCommand<Object>(OnMenuShowFastViewsCommand);
                _MenuBarControlViewModel.MenuEnableFastViewsCommand = new DelegateCommand<Object>(OnMenuEnableFastViewsCommand);

                // The add, edit, delete, merge, import and export menu entries reuse the patient
                // list's own command instances. Menu and list therefore run the same handlers.
                _MenuBarControlViewModel.MenuAddPatientCommand = _PatientListControlViewModel.AddPatientCommand;
                _MenuBarControlViewModel.MenuEditPatientCommand = _PatientListControlViewModel.EditPatientCommand;
                _MenuBarControlViewModel.MenuDeletePatientCommand = _PatientListControlViewModel.DeletePatientCommand;
                _MenuBarControlViewModel.MenuMergePatientsCommand = _PatientListControlViewModel.MergePatientsCommand;
                _MenuBarControlViewModel.MenuImportPatientsCommand = _PatientListControlViewModel.ImportPatientsCommand;
                _MenuBarControlViewModel.MenuExportPatientsCommand = _PatientListControlViewModel.ExportPatientsCommand;
                _MenuBarControlViewModel.MenuAboutNoahPopupCommand = new DelegateCommand<object>(OnMenuAboutNoah);

                // report
                _MenuBarControlViewModel.MenuPrintPatientReportBineuralCommand = new DelegateCommand<object>(OnPrintPatientReportBineuralCommand);
                _MenuBarControlViewModel.MenuPrintPatientReportSeparateCommand = new DelegateCommand<object>(OnPrintPatientReportSeparateCommand);
                _MenuBarControlViewModel.MenuPrintPatientReportSpeechCommand = new DelegateCommand<object>(OnPrintPatientReportSpeechCommand);
                _MenuBarControlViewModel.MenuPrintPatientDataCommand = new DelegateCommand<object>(OnPrintPatientDataCommand);

                // The fast-view menu check mirrors the stored setting, and the session browser
                // receives the same value further down.
                _MenuBarControlViewModel.IsShowFastViewsChecked = _businessSystemSettings.GetShowFastViews();

                // HIPAA logging can not be changed manually while NoahMobile access via LAN or Internet is enabled
                MobileCnf mobCnf = _businessServer.ProvisionCreate().MobileCnf;
                // Together, the two conditions cover every combination. If either mobile access
                // path is on, the HIPAA menu entry is disabled and checked; if both are off, it is
                // enabled and its checked state is left as it was.
                if (mobCnf.InternetEnabled || mobCnf.LANEnabled)
                {
                    _MenuBarControlViewModel.IsHipaaEnabled = false;
                    _MenuBarControlViewModel.IsEnableHIPAALoggingChecked = true;
                }
                if (!mobCnf.InternetEnabled && !mobCnf.LANEnabled)
                {
                    _MenuBarControlViewModel.IsHipaaEnabled = true;
                }
                // Assigned through the property so the banner's close event gets subscribed. The
                // next line then writes the backing field directly.
                _PatientBannerControlViewModel = new PatientBannerControlViewModel();
                _patientBannerControlViewModel.IsClosePatientBannerVisible = true;

                //Showing no of patients in the box
                var noah4GetPatients = new Noah4GetPatients();
                // True only when server properties are available and report the NoahES server
                // type. GetServerNameFormatted repeats the same test.
                bool isConnectedToNoahES = BusinessAPI.GetNoahProperties() != null && BusinessAPI.GetNoahProperties().ServerType == NoahServerType.NoahES;
                // The command's result object is converted to int. Convert.ToInt32 turns a null
                // result into 0, so a missing server answer shows 0 patients.
                int noOfPatients = Convert.ToInt32(DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetPatientsCount,
                    Data = noah4GetPatients,
                    SkipSendEvent = true
                }));


                //StatusBar
                _StatusBarControlViewModel = new StatusBarControlViewModel
                {
                    IsConnectedToNoahES = isConnectedToNoahES,
                    UserName = currentUser.UserName,
                    UserInitials = currentUser.Initials,
                    UserFullName = currentUser.Name,
                    ServerName = GetServerNameFormatted(),

                    PatientName = DefaultConfigurationData.GetResourceByName("MiscRes:tbNoActivePatient"),
                    NumberOfPatients = noOfPatients.ToString(),
                    Messages = GetLastUnresolvedCriticalAndSevereMessages()
                };

                // The status bar's view buttons use the same three layout handlers as the menu, so
                // both places change the layout identically.
                _StatusBarControlViewModel.View = View;
                _StatusBarControlViewModel.ListViewCommand = new DelegateCommand<object>(OnListViewCommand);
                _StatusBarControlViewModel.MixedViewCommand = new DelegateCommand<object>(OnMixedViewCommand);
                _StatusBarControlViewModel.DetailViewCommand = new DelegateCommand<object>(OnDetailViewCommand);
                _StatusBarControlViewModel.MessagePluginOpenCommand = new DelegateCommand<object>(OnMessagePluginOpenCommand);
                _StatusBarControlViewModel.AboutNoahPopupCommand = new DelegateCommand<object>(OnMenuAboutNoah);
                _StatusBarControlViewModel.HelpCommand = new DelegateCommand<object>(OnNoahHelp);

                if (isConnectedToNoahES)
                {
                    var users = _businessServer.GetNoahESUsers(new[] { currentUser.UserGUID });

                    // Tooltip details are filled only when exactly one user record comes back for
                    // the current user's GUID.
                    if (users != null && users.Length == 1)
                    {
                        _StatusBarControlViewModel.TooltipUserNotes = users[0].Notes;
                        _StatusBarControlViewModel.TooltipUserPhoneNumber = users[0].PhoneNumber;

                        if (users[0].Image != null)
                        {
                            // The image arrives as a base64 string and is decoded to bytes here. A
                            // malformed string makes Convert.FromBase64String throw, which ends
                            // InitializeNoah through the outer catch.
                            _StatusBarControlViewModel.TooltipUserImageSource =
                                Convert.FromBase64String(users[0].Image);
                        }
                        else
                        {
                            _StatusBarControlViewModel.TooltipUserImageSource = null;
                        }

                        // The initials are the first character of each non-blank name part, in
                        // first, middle, last order. A first name "Anna", no middle name and a
                        // last name "Berg" give "AB"; all three blank give "".
                        _StatusBarControlViewModel.TooltipUserInitials =
                            ((!string.IsNullOrWhiteSpace(users[0].FirstName)) ? users[0].FirstName[0].ToString() : "") +
                            ((!string.IsNullOrWhiteSpace(users[0].MiddleName)) ? users[0].MiddleName[0].ToString() : "") +
                            ((!string.IsNullOrWhiteSpace(users[0].LastName)) ? users[0].LastName[0].ToString() : "");
                    }
                    // The tooltip server name is built only for NoahES, because it includes the
                    // tenant friendly name read from the portal info.
                    _StatusBarControlViewModel.TooltipServerName = GetTooltipServerName();
                }

                // The comment panel's visibility follows the Active flag of the patient field with
                // ID "Comments". The same check runs again on every event handled by
                // OnActivePatientChangedEventHandler.
                _CommentBoxControlViewModel = new CommentBoxControlViewModel(_businessServer, _patientManager, this.View);
                if (!IsPatientCommentsActive())
                {
                    _CommentBoxControlViewModel.CommentsVisible = false;
                }
                else
                {
                    _CommentBoxControlViewModel.CommentsVisible = true;
                }
                _LatestAudiogramControlViewModel = new LatestAudiogramControlViewModel(_businessServer);
                _DevicesControlViewModel = new DevicesControlViewModel(this.View);
                _ContactInfoControlViewModel = new ContactInfoControlViewModel(this.View);
                _ContactInfoControlViewModel.EditPatientCommand = new DelegateCommand<object>(OnEditPatientCommand);
                // The session browser gets delegates, so it can create fast-view windows and ask
                // which actions have a fast view without holding a reference to this class.
                _SessionBrowserControlViewModel = new SessionBrowserControlViewModel
                {
                    IsConnectedToNoahES = isConnectedToNoahES,
                    UserName = currentUser.UserName,
                    UserInitials = currentUser.Initials,
                    UserFullName = currentUser.Name,
                    CreateFastViewWindowDelegate = CreateFastViewWindow,
                    GetIdsOfActionsWithFastViewDelegate = GetIdsOfActionsWithFastView
                };
                _SessionBrowserControlViewModel.ActivePatientChanged += new PMActivePatientChanged(OnActivePatientChangedEventHandler);
                _SessionBrowserControlViewModel.AddCustomContextMenu += OnAddCustomContextMenu;
                // The export-button hook is attached only when manual transmission was enabled at
                // startup. The context-menu hook above is attached in every case and checks the
                // configuration itself on each call.
                if (wsiconfig != null && wsiconfig.IsManuelTransmissionEnabled)
                {
                    _SessionBrowserControlViewModel.AddCustomActionGroupButton += OnAddCustomActionGroupButton;
                }

                _SessionBrowserControlViewModel.ShowFastViews = _businessSystemSettings.GetShowFastViews();

                // The module bar layout is stored per user name.
                _moduleBarConfiguration = new ModuleBarConfiguration(currentUser.UserName);
                _ModuleBarControlViewModel = new ModuleBarControlViewModel(_moduleBarConfiguration);
                _ModuleBarControlViewModel.Init(_businessServer);

                // The window starts with the welcome screen shown and the content area collapsed.
                // The stored layout is applied right after.
                HideContents();

                SetViewProperties();

                // The stored show-all choice is replayed into the patient list so its filter
                // matches the restored check box.
                if (View.IsShowAllPatientsChecked)
                    this._PatientListControlViewModel.ShowAllCheckBoxCheckedAction(null);
                else
                    this._PatientListControlViewModel.ShowAllCheckBoxUncheckedAction(null);

                // Detail view wins when both stored flags are true. With neither flag set, mixed
                // view is used.
                if (View.IsCheckedDetailView)
                    OnDetailViewCommand(null);
                else if (View.IsCheckedListView)
                    OnListViewCommand(null);
                else
                    OnMixedViewCommand(null);

                // The welcome screen's buttons reuse the patient list's add and import commands
                // and this class's select-patient command.
                _WelcomeScreenControlViewModel = new WelcomeScreenControlViewModel();
                _WelcomeScreenControlViewModel.AddPatientCommand = _PatientListControlViewModel.AddPatientCommand;
                _WelcomeScreenControlViewModel.ImportPatientsCommand = _PatientListControlViewModel.ImportPatientsCommand;
                _WelcomeScreenControlViewModel.SelectPatientCommand = SelectPatientFromBrowserCommand;

                // The dashboard service uses the main-window fast-view factory. The two null
                // arguments are passed through unchanged.
                IDashboardService dashboardService = new DashboardService(_businessServer, _userManager, CreateFastViewWindow, null, null);

                // The start page receives OpenDashboard as a callback, so opening the dashboard
                // from there goes through the same single-window check.
                _StartPageControlViewModel = new StartPageControlViewModel(
                _patientManager,
                _businessServer.CurrentUser.UserID,
                dashboardService,
                OpenDashboard,
                _businessServer);

                _StartPageControlViewModel.MoreRecentPatients += OnMoreRecentPatients;
                _StartPageControlViewModel.ActivePatientChanged += OnRecentActivePatientChangedEventHandler;
                _StartPageControlViewModel.StyleProperties = StyleProperties;
                // News loads on a separate thread, and InitializeNoah continues without waiting
                // for it.
                LoadNewsContents();
                // Passing null shows the server's current patient if one is already set, and
                // clears the patient views otherwise.
                OnPatientChanged(null);

                // A file named at application start is imported immediately through the patient
                // list's import command.
                if (App.IsImportToLaunch)
                {
                    LaunchImport(App.FileNameToImport);
                }

                // The interval is 30 × 1000 ms = 30 s. AutoReset keeps its default of true, so the
                // timer keeps firing until it is stopped or disabled.
                PatientListUpdateEvent = new System.Timers.Timer(30 * 1000);
                PatientListUpdateEvent.Elapsed += PatientListUpdateEvent_Elapsed;
                PatientListUpdateEvent.Start();

                //Noah4 backend is on the same machine as we are running our GUI. 
                if (wsiconfig != null && businessServer.ServerLocation.ToLower() == "localhost")
                {
                    // Runs only when the web export configuration was loaded and the server
                    // location is "localhost" in any case. The method returns early once its batch
                    // file already exists.
                    RegisterNoahClientPlugin();
                }

                //If first time or unresolved patients, then open Client id matching.
                if (GetPatientToResolve().Count > 0 && (ShowUnresolvedWelvoliaImports() == MessageBoxResult.OK))
                {
                    // The prompt appears only when the server reports patients to resolve. Only an
                    // OK answer starts resolution in the patient list.
                    _PatientListControlViewModel.ResolveFromLogin();
                }
            }
            catch (Exception e)
            {            
                log4net.l.log.Error("PatientBrowser.ViewModelMainWindowViewModel::InitializeNoah() " + e);
            }
        }

        /// <summary>
        /// Reads the patient field setup XML for the current region and returns the Active flag of
        /// the field with ID "Comments". An empty setup, or one without that field, counts as
        /// active.
        /// </summary>
        private bool IsPatientCommentsActive()
        {
            XmlNodeList fields;
            // The default setup chosen for the region is passed to
            // ConfigurationBase.GetConfigDataByCountry, and the returned data is loaded as an XML
            // document.
            XmlDocument configXml = ObjectConverter.GetXmlDocument(new ConfigurationBase(this._businessServer, "PFS", 0, this._businessServer.RegionID).GetConfigDataByCountry(GetDefaultConfigDataByCountry(this._businessServer.RegionID)));
            fields = configXml.GetElementsByTagName("Field");
            if (fields.Count == 0)
                return true;
            foreach (XmlNode node in fields)
            {
                PatientField pf = new PatientField();
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    switch (attribute.Name)
                    {
                        case "ID":
                            pf.ID = attribute.Value;
                            break;
                        case "TranslatedName":
                            // The translated name is looked up from the resource for the ID read
                            // so far, so it depends on ID preceding TranslatedName in the element.
                            // The attribute's own value is not used.
                            pf.TranslatedName = DefaultConfigurationData.GetResourceByName("PatientDataRes:field" + pf.ID);
                            break;
                        case "Active":
                            // Convert.ToBoolean accepts "True" or "False" in any letter case. Any
                            // other text throws, and the exception leaves this method.
                            pf.IsActive = Convert.ToBoolean(attribute.Value);
                            break;
                        case "Required":
                            pf.IsRequired = Convert.ToBoolean(attribute.Value);
                            break;
                        case "NormalView":
                            pf.NormalView = Convert.ToInt32(attribute.Value);
                            break;
                        case "AdvancedView":
                            pf.AdvancedView = Convert.ToInt32(attribute.Value);
                            break;
                        case "Customizable":
                            pf.IsCustomizable = Convert.ToBoolean(attribute.Value);
                            break;
                    }
                }
                // Returns at the first field whose ID is "Comments". Fields after it are not read.
                if (pf.ID == "Comments")
                    return pf.IsActive;
            }
            return true;
        }
        /// <summary>
        /// Check required attribute in  patient fields setup
        /// </summary>
        /// <param name="listField">string containing node name</param>
        /// <returns>Boolean: true if node containing required attribute false if not</returns> 
        private bool IsAttributeInNode(XmlNode listField, string name)
        {
            // Linear scan that stops at the first attribute whose name matches exactly, with
            // case-sensitive comparison.
            bool found = false;
            foreach (XmlAttribute attribute in listField.Attributes)
            {
                if (attribute.Name == name)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Returns the patient field setup stored for the current region. It writes the given
        /// default when nothing is stored, and upgrades a differing stored setup in place. After
        /// either write, the data is read back from the database so the result is what the database
        /// holds.
        /// </summary>
        protected byte[] GetConfigDataByCountry(string defaultConfigData)
        {
            try
            {
                ConfigDataFromDbViaGPDP configReader = new ConfigDataFromDbViaGPDP(this._businessServer);
                // "PFS" with index 0 and the region ID identify the setup record. The same key is
                // used for every read and write below.
                byte[] patientFieldSetup = configReader.GetConfigData("PFS", 0, this._businessServer.RegionID);
                byte[] defaultSetup = ObjectConverter.ConvertToByeArray(defaultConfigData);
                bool result = false;
                // With nothing stored, result stays false and the empty-data branch below writes
                // the default.
                if (patientFieldSetup != null)
                {
                    result = defaultSetup.SequenceEqual(patientFieldSetup);
                }

                // A stored setup identical to the default is returned unchanged without any write.
                if (result == false)
                {
                    // Missing or zero-length data is replaced by the default bytes.
                    if ((patientFieldSetup == null) || (patientFieldSetup.Length == 0))
                    {
                        configReader.PutConfigData("PFS", 0, this._businessServer.RegionID, defaultSetup);
                        patientFieldSetup = configReader.GetConfigData("PFS", 0, this._businessServer.RegionID);
                    }
                    else
                    {
                        // A stored setup that differs from the default is parsed and upgraded
                        // rather than overwritten, so the fields it already contains are kept.
                        XmlDocument defaultXml = new XmlDocument();
                        MemoryStream readStream = new MemoryStream(patientFieldSetup);
                        defaultXml.Load(readStream);
                        XmlNodeList listFields = defaultXml.GetElementsByTagName("Fields");
                        string fields = null;
                        //Try to insert category data field into patient setting database
                        if (listFields.Count == 1)
                        {
                            // Only the case of exactly one Fields element is edited. Any other
                            // count returns the stored setup untouched.
                            XmlNode input = listFields[0];
                            // The two fields are appended only when neither "Category" nor "Image"
                            // appears anywhere in the Fields XML. A setup that already has one of
                            // them gets neither.
                            if (!input.InnerXml.Contains("Category") && !input.InnerXml.Contains("Image"))
                            {
                                input.InnerXml += "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0'  Customizable='False' /><Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0'  Customizable='False' />";
                            }
                            // The document is rebuilt around the Fields content, so the Field list
                            // read next includes any appended entries.
                            defaultXml.InnerXml = "<Patients><Patient><Fields>" + input.InnerXml + "</Fields></Patient></Patients>";
                            XmlNodeList fieldList = defaultXml.GetElementsByTagName("Field");
                            // One Customizable attribute object is created once, and its value is
                            // reset for each field that lacks the attribute.
                            XmlAttribute modifiedAttr = defaultXml.CreateAttribute("Customizable");
                            for (int counter = 0; counter < fieldList.Count; counter++)
                            {
                                var fieldNode = fieldList[counter];
                                if (!IsAttributeInNode(fieldList[counter], "Customizable"))
                                {
                                    ConfigurationBase config = new ConfigurationBase(this._businessServer, "PFS", 0, this._businessServer.RegionID);
                                    // A field without Customizable gets "True" when
                                    // ConfigurationBase.IsAttributeContainsInNodeValue reports a
                                    // match for "Other", and "False" otherwise.
                                    modifiedAttr.Value = config.IsAttributeContainsInNodeValue(fieldList[counter], "Other") ? "True" : "False";
                                    if (fieldNode.Attributes != null)
                                        fieldNode.Attributes.Append(modifiedAttr);
                                }
                                // fields starts as null. Concatenating null with a string yields
                                // the string, so the first field needs no special case.
                                fields += fieldNode.OuterXml;
                            }
                            defaultXml.InnerXml = "<Patients><Patient><Fields>" + fields + "</Fields></Patient></Patients>";
                            // The upgraded XML is written and then read back, so the returned
                            // bytes match the stored record.
                            patientFieldSetup = ObjectConverter.ConvertToByeArray(defaultXml.InnerXml);
                            configReader.PutConfigData("PFS", 0, this._businessServer.RegionID, patientFieldSetup);
                            patientFieldSetup = configReader.GetConfigData("PFS", 0, this._businessServer.RegionID);
                        }
                    }
                }

                return patientFieldSetup;
            }
            catch (Exception e)
            {
                log4net.l.log.Error("CommonControlsLibrary.ConfigurationBase.GetConfigDataByCountry() " + e);
                // Logged, then rethrown to the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Picks the default patient field setup string by region code. Any code without its own
        /// case, including 0, gets the United States default.
        /// </summary>
        private string GetDefaultConfigDataByCountry(int countryID)
        {
            string defaultConfigData = "";

            switch (countryID)
            {             
                case 3081:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultAustralia;
                    break;                         
                case 1046:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultBrazil;
                    break;            
                case 4105:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultCanada;
                    break;          
                case 2052:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultChina;
                    break;          
                case 1030:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultDenmark;
                    break;           
                case 1035:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultFinland;
                    break;          
                case 1036:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultFrance;
                    break;         
                case 1031:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultGermany;
                    break;        
                case 1038:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultHungary;
                    break;           
                case 1040:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultItaly;
                    break;           
                case 1041:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultJapan;
                    break;           
                case 1042:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultKorea;
                    break;          
                case 1043:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultNetherlands;
                    break;             
                case 5129:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultNewZealand;
                    break;          
                case 1044:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultNorway;
                    break;           
                case 1045:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultPoland;
                    break;         
                case 2070:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultPortugal;
                    break;          
                case 1049:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultRussia;
                    break;           
                case 1051:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultSlovakia;
                    break;           
                case 1034:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultSpain;
                    break;           
                case 1053:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultSweden;
                    break;          
                case 4108:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultSwitzerland;
                    break;          
                case 1028:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultTaiwan;
                    break;          
                case 1055:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultTurkey;
                    break;       
                case 2057:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultUnitedKingdom;
                    break;            
                default:
                    defaultConfigData = DefaultConfigurationData.PatientFieldsSetupDefaultUnitedStates;
                    break;
            }

            return defaultConfigData;
        }

        /// <summary>
        /// Patient-list event handler that opens the dashboard with no alert preselected.
        /// </summary>
        private void OnOpenDashboard(object sender, PatientManagerEventArgs args)
        {
            OpenDashboard(null);
        }

        /// <summary>
        /// Opens the dashboard as a modal window when none exists or the last one was closed. The
        /// optional alert GUID is handed to the new window.
        /// </summary>
        private void OpenDashboard(Guid? selectedAlertGUID)
        {
            try
            {
                // IsClosed keeps a closed window from being reused, because a WPF window cannot be
                // shown again once it has been closed.
                if (_noahDashboardWindow == null || _noahDashboardWindow.IsClosed)
                {
                    _noahDashboardWindow = new NoahDashboardWindow(
                        _businessServer, _patientManager, _userManager, 
                        CreateDashboardFastViewWindow, 
                        selectedAlertGUID, 
                        NoahDashboardWindow_PatientChanged,
                        NoahDashboardWindow_AlertUpdated
                        );

                    _noahDashboardWindow.Closing += _noahDashboardWindow_Closing;

                    // The gray overlay covers the main window while the dashboard is open and is
                    // removed in the Closing handler.
                    View.IsGrayOutLayerVisible = Visibility.Visible;

                    // Captured before ShowDialog so the Closing handler can tell whether a patient
                    // was current before the dashboard opened.
                    _currentPatientBeforeDashboard = _businessServer.CurrentPatient;

                    // ShowDialog blocks here until the dashboard closes, so the Focus and counter
                    // refresh below run after closing.
                    _noahDashboardWindow.ShowDialog();
                }

                // Reached after the dialog closes, or immediately when a dashboard is already
                // open. The counter refresh follows in both cases.
                _noahDashboardWindow.Focus();

                _PatientListControlViewModel.RefreshDashboardCounter();
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("MainWindowViewModel.OnOpenDashboard: Exception caught: {0}", ex);
            }
        }

        /// <summary>
        /// Dashboard callback. The patient ID argument is ignored, and the views re-read the
        /// server's current patient instead.
        /// </summary>
        private void NoahDashboardWindow_PatientChanged(int patientID)
        {
            OnPatientChanged(null);
        }

        /// <summary>
        /// Passes an alert update or archive on to the start page so its alert list stays in step
        /// with the dashboard.
        /// </summary>
        private void NoahDashboardWindow_AlertUpdated(Guid alertGUID, bool wasArchived)
        {
            _StartPageControlViewModel.AlertUpdated(alertGUID, wasArchived);
        }

        /// <summary>
        /// Removes the overlay. If no patient was current before the dashboard opened, the server's
        /// current patient is set to 0, so a patient opened from the dashboard does not stay
        /// selected; the locking-user output is ignored.
        /// </summary>
        private void _noahDashboardWindow_Closing(object sender, CancelEventArgs e)
        {
            View.IsGrayOutLayerVisible = Visibility.Collapsed;

            if (_currentPatientBeforeDashboard == null)
            {
                int lockingUserId;
                _businessServer.SetCurrentPatientIDEx(0, out lockingUserId);
            }
        }

        private NoahDashboardWindow _noahDashboardWindow;

        /// <summary>
        /// Factory handed to the session browser and the dashboard service. Each window is parented
        /// to the patient list's user control, and its open event launches the file with the shell.
        /// </summary>
        public IFastViewWindow CreateFastViewWindow()
        {
            FastViewWindow fvw = new FastViewWindow(_PatientListControlViewModel.UserControl);

            fvw.OpenEvent += FastViewWindow_OpenEvent;

            return fvw;
        }

        /// <summary>
        /// Dashboard variant, parented to the dashboard's user control. It has no open handler, and
        /// it needs _noahDashboardWindow to exist when called.
        /// </summary>
        public IFastViewWindow CreateDashboardFastViewWindow()
        {
            FastViewWindow fvw = new FastViewWindow(_noahDashboardWindow.UserControl);
            return fvw;
        }

        /// <summary>
        /// Asks the server which of the given action IDs have a fast view. It returns null when the
        /// server object is gone, and the cast throws if the response has another type.
        /// </summary>
        public int[] GetIdsOfActionsWithFastView(int[] actionIds)
        {
            return (int[])DatabaseCommandHandler(new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.GetActionIDsWithFastView,
                Data = actionIds,
            });
        }

        /// <summary>
        /// Process.Start with a file name opens it with the program registered for its type.
        /// Failures are only logged.
        /// </summary>
        void FastViewWindow_OpenEvent(string filename)
        {
            try
            {
                Process.Start(filename);
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("MainWindowViewModel.FastViewWindow_OpenEvent: Exception caught: {0}", ex);
            }
        }

        /// <summary>
        /// After patients are deleted, the start page reloads its recent patients and its alerts.
        /// </summary>
        void OnPatientsDeleted(object sender, PatientManagerEventArgs args)
        {
            _StartPageControlViewModel.LoadPatients();
            _StartPageControlViewModel.RefreshAlerts();
        }


        /// <summary>
        /// Turns the start page's request for more recent patients into an advanced search. The
        /// steps are: clear all criteria, flag the origin, open advanced search, switch to the
        /// UserActivity tab, select the current user, and pick the second session-date type.
        /// </summary>
        private void OnMoreRecentPatients(object o, object o1)
        {
            _PatientListControlViewModel.AdvancedSearchControlViewModel.ClearButtonCommand.Execute("all");
            _PatientListControlViewModel.IsComingFromMoreRecentPatient = true;
            _PatientListControlViewModel.ShowAdvancedCommand.Execute(null);
            _PatientListControlViewModel.AdvancedSearchControlViewModel.TopNavigationCommand.Execute("UserActivity");
            // Find returns null when the current user is not in the list, and that null is then
            // set as the selected user.
            var user = _PatientListControlViewModel.AdvancedSearchControlViewModel.Users.Find(u => u.ID == _businessServer.CurrentUser.UserID);

            _PatientListControlViewModel.AdvancedSearchControlViewModel.SelectedUser = user;
            // Index 1 requires at least two session-date types.
            var sessionDateType = _PatientListControlViewModel.AdvancedSearchControlViewModel.SessionDateTypes[1];
            _PatientListControlViewModel.AdvancedSearchControlViewModel.SelectedSessionDateType = sessionDateType;
        }

        /// <summary>
        /// Adds the button for manual web export of an action group.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnAddCustomActionGroupButton(object sender, SessionBrowserControlViewModel.AddCustomActionGroupButtonEventArgs args)
        {
            // No button is added without a configuration, without manual transmission, or without
            // at least one exportable data type code.
            if (wsiconfig == null || !wsiconfig.IsManuelTransmissionEnabled || wsiconfig.ValidExportDataTypeCodes == null || wsiconfig.ValidExportDataTypeCodes.Length == 0)
            {
                return;
            }

            // The tag carries the action group. Any other type gives null, and nothing is added.
            var group = args.tag as List<Privevex.Noah.BusinessAPI.Action>;
            // IDs of actions already referenced by a module-0 meta-data action; such actions count
            // as exported already.
            var list = GetWelvoliaActionLockReferences();

            if (group != null)
            {
                bool found = false;
                bool locked = false;
                // found becomes true when any action has an exportable data type code. The scan
                // stops at the first exportable action that is already in the lock list, and that
                // disables the button.
                foreach (var itm in group)
                {
                    if (itm != null && itm.DataType != null)
                    {
                        foreach (var validmetatype in wsiconfig.ValidExportDataTypeCodes)
                        {
                            if (validmetatype == itm.DataType.Code)
                            {
                                found = true;
                                if (list.Contains(itm.ID))
                                {
                                    locked = true;
                                    break;
                                }
                            }
                        }
                        if (locked)
                        {
                            break;
                        }
                    }
                }

                if (found)
                {
                    var uri = new Uri(string.Format("pack://application:,,,/{0};component/{1}",
                              GetType().Assembly.GetName().Name, @"Resources/Arrow next.png"));
                    var bmi = new BitmapImage(uri);
                    var img = new System.Windows.Controls.Image();
                    img.Source = bmi;

                    var bt = new Button();
                    // TryFindResource returns null when no "ImageButtonStyle" resource exists,
                    // which leaves the button with its default style.
                    bt.Style = Application.Current.TryFindResource("ImageButtonStyle") as Style;
                    bt.Content = img;
                    // The group travels on the button's Tag, so OnWebExportActionsCommand can read
                    // it back on click.
                    bt.Tag = args.tag;
                    if (!locked)
                        bt.Click += OnWebExportActionsCommand;
                    else
                        bt.IsEnabled = false;

                    // Setting CustomElement hands the button to the session browser. Leaving it
                    // unset means this group gets no button.
                    args.CustomElement = bt;
                }

            }

            return;
        }

        /// <summary>
        /// Same scan as the button builder, with one difference: the web export menu item is added
        /// only when the group is exportable and none of its exportable actions is locked. A locked
        /// group gets no entry rather than a disabled one.
        /// </summary>
        private void OnAddCustomContextMenu(object sender, SessionBrowserControlViewModel.AddCustomContextMenuEventArgs args)
        {
            if (wsiconfig == null || !wsiconfig.IsManuelTransmissionEnabled || wsiconfig.ValidExportDataTypeCodes == null || wsiconfig.ValidExportDataTypeCodes.Length == 0)
            {
                return;
            }

            var list = GetWelvoliaActionLockReferences();
            ContextMenu cm = args.cm;
            var group = args.tag as List<Privevex.Noah.BusinessAPI.Action>;
            if (group != null)
            {
                bool found = false;
                bool locked = false;
                foreach (var itm in group)
                {
                    if (itm != null && itm.DataType != null)
                    {
                        foreach (var validmetatype in wsiconfig.ValidExportDataTypeCodes)
                        {
                            if (validmetatype == itm.DataType.Code)
                            {
                                found = true;
                                if (list.Contains(itm.ID))
                                {
                                    locked = true;
                                    break;
                                }
                            }
                        }
                        if (locked)
                        {
                            break;
                        }
                    }
                }

                if (found && !locked)
                {
                    var mi = new MenuItem();
                    mi.Header = DefaultConfigurationData.GetResourceByName("MiscRes:cmiWebExport");
                    mi.IsEnabled = true;
                    mi.Tag = args.tag;
                    mi.Click += OnWebExportActionsCommand;
                    cm.Items.Add(mi);
                }

            }
        }

        /// <summary>
        /// Handles both the context menu and the buttons for manuel export to web
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWebExportActionsCommand(object sender, RoutedEventArgs e)
        {
            // Shared click handler for the export button and the export menu item. Everything sits
            // in one try, so failures are logged, and the routed event is still marked handled at
            // the end.
            try
            {
                object tag = null;
                // The group is read from the Tag of whichever control raised the click. Any other
                // sender leaves tag null, and nothing happens.
                if (sender is MenuItem)
                {
                    tag = (sender as MenuItem).Tag;
                }
                if (sender is Button)
                {
                    tag = (sender as Button).Tag;
                }

                if (tag != null && tag is List<Privevex.Noah.BusinessAPI.Action>)
                {
                    var group = tag as List<Privevex.Noah.BusinessAPI.Action>;

                    // Each exportable action ID is added once, even when several configured codes
                    // match it. actions2Ref keeps the same actions for the reference record
                    // created after the export.
                    var ids = new List<int>();
                    List<Privevex.Noah.BusinessAPI.Action> actions2Ref = new List<Privevex.Noah.BusinessAPI.Action>();
                    foreach (var itm in group)
                    {
                        if (itm != null && itm.DataType != null)
                        {
                            foreach (var validmetatype in wsiconfig.ValidExportDataTypeCodes)
                            {
                                if (validmetatype == itm.DataType.Code && !ids.Contains(itm.ID))
                                {
                                    ids.Add(itm.ID);
                                    actions2Ref.Add(itm);
                                }
                            }
                        }
                    }
                    // Without exportable actions, no dialog is shown.
                    if (ids.Count > 0)
                    {
                        var dlg = new ManuelWebExportCustomDataWindow();
                        dlg.DataContext = new ManuelWebExportCustomDataViewModel(_businessServer);

                        // The current user's business-system user ID is preset in the dialog when
                        // the user can be found.
                        if (_businessServer != null && _businessServer.CurrentUser != null)
                        {
                            var user = _userManager.GetUser(_businessServer.CurrentUser.UserID);
                            if (user != null)
                            {
                                dlg.BusinessSystemUserID = user.BusinessSystemUserID;
                            }
                        }
                        // An optional custom metadata control is loaded from an assembly next to
                        // this executable. The type name is the assembly file name without its
                        // extension plus the configured control name; "Custom.dll" with "Panel"
                        // gives "Custom.Panel".
                        var customAssemblyFullPath = wsiconfig.CustomMetaDataAssemblyName;
                        if (!string.IsNullOrWhiteSpace(customAssemblyFullPath))
                        {
                            var typeName = string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(customAssemblyFullPath), wsiconfig.CustomMetaDataControlName);
                            var customAssemblyPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), customAssemblyFullPath);

                            // The assembly is fetched from the server when the file is missing, or
                            // when it is older than the configured version.
                            bool reLoadCustomMetaDataAssembly = false;
                            if (!File.Exists(customAssemblyPath))
                            {
                                reLoadCustomMetaDataAssembly = true;
                            }
                            else
                            {
                                var fileVers = FileVersionInfo.GetVersionInfo(customAssemblyPath);
                                if (!string.IsNullOrWhiteSpace(wsiconfig.CustomMetadataAssemblyVersion))
                                {
                                    Version configVers = new Version(wsiconfig.CustomMetadataAssemblyVersion);
                                    Version assemblyVers = new Version(string.Format("{0}.{1}.{2}.{3}", fileVers.FileMajorPart, fileVers.FileMinorPart, fileVers.FileBuildPart, fileVers.FilePrivatePart));
                                    if (configVers > assemblyVers)
                                    {
                                        reLoadCustomMetaDataAssembly = true;
                                    }
                                }
                            }
                            if (reLoadCustomMetaDataAssembly)
                            {
                                // The server returns the assembly bytes. A null response leaves
                                // any existing file in place.
                                var asm = DatabaseCommandHandler(new Noah4SystemCommand
                                {
                                    Command = Noah4SystemCommandEnum.GetCustomMetaDataAssembly,
                                    Data = null,
                                }) as byte[];
                                if (asm != null)
                                {
                                    try
                                    {
                                        // FileMode.Create overwrites an existing file. A failed
                                        // write is only logged, and the File.Exists check below
                                        // decides whether a control is loaded.
                                        using (var fs = new FileStream(customAssemblyPath, FileMode.Create))
                                        {
                                            fs.Write(asm, 0, asm.Length);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        log4net.l.log.Error("Saving CustomMetaData assembly {0}", ex);
                                    }
                                }
                            }
                            // The control is loaded only if a file exists after the refresh
                            // attempt.
                            if (File.Exists(customAssemblyPath))
                            {
                                dlg.LoadCustomMetadataControl(customAssemblyPath, typeName);
                            }
                        }

                        // The export runs only when the dialog returns true. Cancelling or closing
                        // gives false or null.
                        var dlgResult = dlg.ShowDialog();
                        if (dlgResult.HasValue && dlgResult.Value == true)
                        {
                            // The progress window is modal. The worker thread below updates its
                            // view model and re-enables OK when the job ends.
                            var progressbardlg = new AnimatedProgressBarWindow();
                            var dc = new AnimatedProgressBarControlViewModel();
                            dc.ProgressBarHeader = DefaultConfigurationData.GetResourceByName("MiscRes:pbhWebTransmission");
                            dc.ProgressBarDesc = DefaultConfigurationData.GetResourceByName("MiscRes:pbdWebTransmission");
                            dc.IsBusy = true;
                            progressbardlg.DataContext = dc;

                            dc.IsOkButtonEnabled = false;

                            // Background worker so the modal progress dialog stays responsive
                            // while the job runs. IsBackground lets the process exit without
                            // waiting for it.
                            new Thread(() =>
                            {
                                try
                                {
                                    // Start time of the job, used further down to decide whether
                                    // the finished text needs an extra pause.
                                    DateTime stoptime = DateTime.Now;// min. time we hope the user can read the Done text

                                    // Starts the export job on the server and receives its request
                                    // ID. An empty or null ID means the job did not start.
                                    string reqid = DatabaseCommandHandler(new Noah4SystemCommand
                                    {
                                        Command = Noah4SystemCommandEnum.WebExportNoah4Action,
                                        Data = new Noah4WebExportNoah4Action
                                        {
                                            PatientID = _businessServer.CurrentPatient.Id,
                                            ActionIDs = ids.ToArray(),
                                            NoahUserID = _businessServer.CurrentUser.Initials,
                                            BusinessSystemUserID = dlg.BusinessSystemUserID,
                                            customwebdata = dlg.CustomMetaData,
                                        }
                                    }) as string;

                                    if (!string.IsNullOrWhiteSpace(reqid))
                                    {
                                        int currpercentage = 0;
                                        // Polls the job status once per second until it reports
                                        // 100 or more.
                                        while (currpercentage < 100)
                                        {
                                            currpercentage = (int)DatabaseCommandHandler(new Noah4SystemCommand
                                            {
                                                Command = Noah4SystemCommandEnum.JobStatus,
                                                Data = reqid
                                            });
                                            if (currpercentage < 100)
                                            {
                                                Thread.Sleep(1000);
                                            }
                                        }
                                        // Once polling ends, the server is told that the job is
                                        // finished.
                                        DatabaseCommandHandler(new Noah4SystemCommand
                                        {
                                            Command = Noah4SystemCommandEnum.FinishJob,
                                            Data = reqid
                                        });

                                        // The extra 2-second wait happens only when less than 2 s
                                        // have passed since the start. A job done in 1 s gets the
                                        // pause, while one that took 5 s does not.
                                        if (stoptime.Add(new TimeSpan(0, 0, 2)) > DateTime.Now)
                                        {
                                            Thread.Sleep(new TimeSpan(0, 0, 2));// make sure "Done" text is visible for X seconds. 
                                        }

                                        dc.ProgressBarDesc = DefaultConfigurationData.GetResourceByName("MiscRes:pdbWebTransmissionDoneOk");

                                        // Records the export as a module-0 meta-data action that
                                        // references the exported actions. That is exactly the
                                        // pattern GetWelvoliaActionLockReferences collects, so
                                        // those actions show as locked from then on.
                                        var act = new Privevex.Noah.BusinessAPI.Action();
                                        act.DataType.Code = ((short)DataTypeEnum.MetaData);
                                        act.DataType.Format = ((short)MetaDataFormatEnum.Other);
                                        act.DataType.FormatExt = ((short)MetaDataFormatExtEnum.ManuelWebTransmission);
                                        act.ModuleID = (0);
                                        act.Description = DefaultConfigurationData.GetResourceByName("MiscRes:txtManuelWebExportActionDescription");
                                        act.ReferencedActions.AddActions(actions2Ref.ToArray());
                                        _businessServer.CurrentSession.Actions.AddAction(act);
                                        // The session browser reloads so the new reference action
                                        // and the now-disabled button appear.
                                        _SessionBrowserControlViewModel.Reload();
                                    }
                                    else
                                    {
                                        dc.ProgressBarDesc = DefaultConfigurationData.GetResourceByName("MiscRes:pdbWebTransmissionErrorStartingJob");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any failure during the job is logged, and the error text is
                                    // shown in the progress window.
                                    log4net.l.log.Error(ex);
                                    dc.ProgressBarDesc = DefaultConfigurationData.GetResourceByName("MiscRes:pdbWebTransmissionDoneError");
                                }

                                // Reached on success and on failure alike, so the OK button is
                                // always re-enabled.
                                dc.IsBusy = false;
                                dc.IsOkButtonEnabled = true;

                            })
                            { IsBackground = true }.Start();
                            // Blocks this click handler until the user closes the progress window.
                            progressbardlg.ShowDialog();
                        }


                    }

                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.SessionBrowserControl.OnMenuDeleteActionCommand {0}", ex);
            }
            // Marks the routed click as handled so it does not bubble further up the element tree.
            e.Handled = true;
        }

        /// <summary>
        /// Start the Noah4 config - thus get the Noah4 backend.
        /// </summary>
        private void RegisterNoahClientPlugin()
        {
            // Registers the web integration plugin once per machine through an elevated helper,
            // then offers a restart. The batch file in the common application data folder is the
            // marker that the registration has run.
            string head = Text.Get("MiscRes:txtRestartPC");
            string msg = Text.Get("InternetUpdatePlugInRes:Question");

            // The common application data folder is shared by all users of the machine, so the
            // marker applies to every user.
            string programdatafolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            //didnt see a great folder to put this in. LocalAppData is horrible place - App need to be admin to use it.
            if (File.Exists(programdatafolder + @"\Privevex\Noah\BatchNoahConfigPlugin.bat"))
            {
                //dont ask again - we dont know if admin clicked "yes" or "no" the first time, but its a safe bet.
                return;
            }

            // The batch file is written before it is started, and its presence is also the marker
            // checked above.
            StreamWriter Txwr = new StreamWriter(programdatafolder + @"\Privevex\Noah\BatchNoahConfigPlugin.bat");
            string configexe = PRIVEVEX.Noah.CommonUtil.Util.GetNoah4InstallationPath() + "NoahConfig";
            using (Txwr)
            {
                StringBuilder sb = new StringBuilder();

                string ethernetnamecmd = "\"" + configexe + "\"";
                string pluginNoahConfigpathcmd = "\"" + PRIVEVEX.Noah.CommonUtil.Util.GetNoah4InstallationPath() +
                                                 "NoahWebIntegrationGUIStart.dll" + "\"";
                // The result is a single command line of the form "<install>NoahConfig"
                // -rncedll="<install>NoahWebIntegrationGUIStart.dll", with both paths quoted.
                sb.Append(ethernetnamecmd + " -rncedll=" + pluginNoahConfigpathcmd);
                Txwr.Write(sb.ToString());
            }
            // The "runas" verb asks the shell to start the batch file elevated, with a hidden
            // window. If the user declines elevation, Process.Start throws, and since this runs
            // inside InitializeNoah's try, setup stops there.
            var procex = Process.Start(new ProcessStartInfo
            {
                WorkingDirectory = programdatafolder + @"\Privevex\Noah\",
                Verb = "runas",
                FileName = @"BatchNoahConfigPlugin.bat",
                WindowStyle = ProcessWindowStyle.Hidden
            });
            //we should never wait for dialogs to close (IE: like messgaebox), but this is a custom simple dialog, which no one is allowed to touch, before its closed.

            if (procex != null)
            {
                // Waits for the helper to finish before asking about a restart.
                procex.WaitForExit();
            }
            if (CustomMessageBox.Show(msg, head, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {

                // Restarts the computer at once: /r requests a restart and /t 0 sets no delay.
                Process.Start("shutdown", "/r /t 0"); //restart pc
            }


        }

        /// <summary>
        /// Get Web Integration Settings for client and server from NoahAcquire
        /// </summary>
        private void GetWELVOLIAConfiguration()
        {
            // wsiconfig stays null if the call throws or the server answers with another type. A
            // failure is only logged.
            try
            {
                //get from server, if running on server.
                wsiconfig = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetWELVOLIAConfiguration,
                    Data = null,
                }) as Noah4WELVOLIAConfiguration;
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModelMainWindowViewModel::GetWELVOLIAConfiguration() " + e);
            }
        }

        /// <summary>
        /// gets all lockreferences from all actions in current patient
        /// </summary>
        /// <returns></returns>
        private List<int> GetWelvoliaActionLockReferences()
        {
            // Collects the referenced action IDs of every module-0 meta-data action in every
            // session of the current patient. Duplicates are kept, which only affects the Contains
            // checks that use this list.
            var list = new List<int>();
            foreach (var s in _businessServer.CurrentPatient.Sessions)
            {
                foreach (var action in s.Actions)
                {
                    if (action.ModuleID == 0 && action.DataType != null && action.DataType.Code == ((short)DataTypeEnum.MetaData))
                    {
                        //check the noahmobilehook integration
                        foreach (Privevex.Noah.BusinessAPI.Action child in action.ReferencedActions)
                        {
                            list.Add(child.ID);//remote action
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Asks the server for imported patients that still need matching. A null answer becomes an
        /// empty list, but an exception returns null.
        /// </summary>
        public List<Noah4WELVOLIAPatientActions> GetPatientToResolve()
        {
            try
            {
                var patientsToResolve = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetPatientsToResolve,
                    SkipSendEvent = true
                }) as List<Noah4WELVOLIAPatientActions>;

                return patientsToResolve ?? new List<Noah4WELVOLIAPatientActions>();
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModelMainWindowViewModel::GetPatientToResolve(): " + e);
                return null;
            }
        }

        /// <summary>
        /// Launch Import function directly.
        /// </summary>
        /// <param name="fileNameToImport"></param>
        void LaunchImport(string fileNameToImport)
        {
            // Runs on the dispatcher at DataBind priority. The import-mode flag and the file name
            // are set on View first, and then the import command runs with argument true.
            this.Dispatcher.InvokeIfRequired(() =>
            {
                _PatientListControlViewModel.View.IsImportLaunchMode = true;
                _PatientListControlViewModel.View.FileNameToImport = fileNameToImport;
                _PatientListControlViewModel.ImportPatientsCommand.Execute(true);
            }, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Switches to mixed view and fires the standard Find command with no parameter or target.
        /// Any exception is swallowed.
        /// </summary>
        private void OnSelectPatientFromBrowserCommand(object obj)
        {
            try
            {
                OnMixedViewCommand(null);
                ApplicationCommands.Find.Execute(null, null);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Invoked when a new view option in the patient list control is selected
        /// </summary>
        /// <param name="viewType"></param>
        void OnViewChanged(ViewTypeEnum viewType)
        {
            // View types outside the three known ones are ignored.
            switch (viewType)
            {
                case ViewTypeEnum.Mixed:
                    OnMixedViewCommand(null);
                    break;
                case ViewTypeEnum.List:
                    OnListViewCommand(null);
                    break;
                case ViewTypeEnum.Detail:
                    OnDetailViewCommand(null);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Set user rights for components in Client
        /// </summary>
        private void SetUserRights(UserManager.User user)
        {
            // Bool rights drive enabled states, while the Visibility rights show or hide controls
            // directly. Administration depends only on the role ID, not on a right.
            try
            {
                _noahUserRights.SetUserPassword = user.Role.HasRight(UserRights.SetUserPassword);
                _noahUserRights.ImpExpNativeNoahFormat = user.Role.HasRight(UserRights.ImpExpNativeNoahFormat);
                _noahUserRights.ImpExpOtherFormat = user.Role.HasRight(UserRights.ImpExpOtherFormat);
                _noahUserRights.DeleteData = user.Role.HasRight(UserRights.DeleteData) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.PrintClientDemographicData = user.Role.HasRight(UserRights.PrintClientDemographicData) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.ViewNoahRelatedActions = user.Role.HasRight(UserRights.ViewNoahRelatedActions);
                _noahUserRights.PrintNoahRelatedActions = user.Role.HasRight(UserRights.PrintNoahRelatedActions) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.AdministrationEnabled = user.Role.RoleID == RoleID.Administrator;
                _noahUserRights.InstUInstModules = user.Role.HasRight(UserRights.InstUInstModules) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.DBAdm = user.Role.HasRight(UserRights.DBAdm) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.SetupClientDemographicData = user.Role.HasRight(UserRights.SetupClientDemographicData) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.ViewActivityLogFile = user.Role.HasRight(UserRights.ViewActivityLogFile) ? Visibility.Visible : Visibility.Collapsed;

            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModelMainWindowViewModel.SetUserRights() " + e);
            }
        }
        #endregion Management of UI

        #region ReportPrinting
        /// <summary>
        /// Called when the user clicks Patient-Data from the menu to print out the data
        /// </summary>
        private void OnPrintPatientDataCommand(object obj)
        {
            // One print dialog, then one printout per selected patient. A null selection returns
            // at once, and an empty selection shows the dialog but prints nothing.
            var selectectedItems = _PatientListControlViewModel._selectedPatients;
            if (selectectedItems == null) return;
            try
            {
                var printDlg = new PrintDialog();
                var isPrinting = printDlg.ShowDialog();
                if (isPrinting == true)
                {
                    foreach (BusinessSystemExternalControlsLibrary.Patient tmppat in selectectedItems)
                    {
                        BusinessSystemExternalControlsLibrary.Patient patient = null;
                        // Each patient is read again by ID before printing. When HIPAA logging is
                        // on, one entry is written per printed patient.
                        _patientManager.GetPatient(tmppat.ID, ref patient);

                        var printer = new PatientPrint();
                        printer.Print(patient, ref printDlg);
                        if (_businessServer.HIPAALogEnabled)
                        {
                            _businessServer.HIPAALogPatientActivity(HIPAPatientActivityInf.Patient_Data_Printout, patient.FirstName, patient.LastName, patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("ViewModelMainWindowViewModel.OnPrintPatientDataCommand: " + ex);
            }
        }

        /// <summary>
        /// Method will verify the list of supported LCIDs in controls. Control will decide which to show.
        /// </summary>
        bool IsTable()
        {
            // Returns true when the current region is in the speech audio table's LCID list, which
            // selects the table report. The speech chart's list is only written to the debug log.
            List<int> ltMadden = AudiogramChartControl.SpeechAudioTable.SupportedLCIDs;
            List<int> ltSpeaudiograph = AudiogramChartControl.SpeechChart.SupportedLCIDs;

            foreach (int i in ltMadden)
                log4net.l.log.Debug("PatientBrowser MainWindowViewModel ... Print. SpeechAudioTable LCID support " + Convert.ToString(i));
            foreach (int s in ltSpeaudiograph)
                log4net.l.log.Debug("PatientBrowser MainWindowViewModel ... Print. SpeechAudioGraph LCID support " + Convert.ToString(s));

            int iCurrentLCID = _businessServer.RegionID;
            log4net.l.log.Debug("PatientBrowser MainWindowViewModel ... Print. Current LCID " + Convert.ToString(iCurrentLCID));

            if (ltMadden.Contains(iCurrentLCID))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Called when the user clicks ReportTypeAudiogramSpeech from the Reports menu
        /// </summary>
        private void OnPrintPatientReportSpeechCommand(object obj)
        {
            // Speech report for the active patient, using the latest audiogram action held in
            // _latestActions. Without a patient or an audiogram, the method returns silently.
            var tmppat = _PatientListControlViewModel.ActivePatient;
            if (tmppat == null) return;
            try
            {
                BusinessSystemExternalControlsLibrary.Patient patient = null;
                _patientManager.GetPatient(tmppat.ID, ref patient);

                var action = _latestActions.LatestAudiogramAction;
                if (action == null) return;
                // The comment dialog comes first. Only an explicit false result cancels, and the
                // entered text goes into the report.
                ReportComments o_Dlg = new ReportComments(ref _businessServer);
                var commentDialogResult = o_Dlg.ShowDialog();
                string Comment = o_Dlg._Comment;
                if (commentDialogResult == false)
                    return;

                var printDlg = new PrintDialog();
                var isPrinting = printDlg.ShowDialog();
                if (isPrinting == true)
                {

                    var PatientDataSpeechTable = new PatientDataSpeechTable();
                    var _printSetting = new PrintCfgManager(_businessServer);

                    // The table report is used for regions in the table's LCID list, and the
                    // speech graph report for all others.
                    if (IsTable()) // Table Madden
                    {
                        PatientDataSpeechTable.Print(_businessServer.RegionID, patient,
                                               _businessServer.CurrentUser.Name, action, ref printDlg, Comment, ref _printSetting);
                    }
                    else // Speech Graph
                    {
                        var ReportTypeAudiogramSpeech = new PatientDataSpeechGraph();
                        ReportTypeAudiogramSpeech.Print(_businessServer.RegionID, patient,
                                               _businessServer.CurrentUser.Name, action, ref printDlg, Comment, ref _printSetting);
                    }
                    if (_businessServer.HIPAALogEnabled)
                    {
                        _businessServer.HIPAALogPatientActivity(HIPAPatientActivityInf.Report_Printout, patient.FirstName, patient.LastName, patient.ID, "Speech", null, patient.MiddleName, patient.PatientNo);
                    }
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("ViewModelMainWindowViewModel.OnPrintPatientReportSeparateCommand:: Exception. Error " + ex);
                return;
            }
        }

        /// <summary>
        /// Called when the user clicks ReportTypeAudiogramBineural from the Reports menu
        /// </summary>
        private void OnPrintPatientReportBineuralCommand(object obj)
        {
            // Single-graph audiogram report. It follows the same flow as the speech report but
            // prints with PatientDataOneAudiogram.
            var tmppat = _PatientListControlViewModel.ActivePatient;
            if (tmppat == null) return;
            try
            {
                BusinessSystemExternalControlsLibrary.Patient patient = null;
                _patientManager.GetPatient(tmppat.ID, ref patient);

                var action = _latestActions.LatestAudiogramAction;
                if (action == null) return;
                ReportComments o_Dlg = new ReportComments(ref _businessServer);
                var commentDialogResult = o_Dlg.ShowDialog();
                string Comment = o_Dlg._Comment;
                if (commentDialogResult == false)
                    return;

                var printDlg = new PrintDialog();
                var isPrinting = printDlg.ShowDialog();
                if (isPrinting == true)
                {
                    var patientDataOneAudiogram = new PatientDataOneAudiogram();
                    var _printSetting = new PrintCfgManager(_businessServer);

                    patientDataOneAudiogram.Print(_businessServer.RegionID, patient,
                                           _businessServer.CurrentUser.Name, action, ref printDlg, Comment, ref _printSetting);
                    if (_businessServer.HIPAALogEnabled)
                    {
                        _businessServer.HIPAALogPatientActivity(HIPAPatientActivityInf.Report_Printout, patient.FirstName, patient.LastName, patient.ID, "Single graph", null, patient.MiddleName, patient.PatientNo);
                    }
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("ViewModelMainWindowViewModel.OnPrintPatientReportBineuralCommand:: Exception. Error " + ex);
                return;
            }
        }

        /// <summary>
        /// Called when the user clicks ReportTypeAudiogramsSeparate from the Reports menu
        /// </summary>
        private void OnPrintPatientReportSeparateCommand(object obj)
        {
            // Report with separate left and right graphs. It follows the same flow as the other
            // reports but prints with PatientDataTwoAudiograms.
            var tmppat = _PatientListControlViewModel.ActivePatient;
            if (tmppat == null) return;
            try
            {
                BusinessSystemExternalControlsLibrary.Patient patient = null;
                _patientManager.GetPatient(tmppat.ID, ref patient);

                var action = _latestActions.LatestAudiogramAction;
                if (action == null) return;
                ReportComments o_Dlg = new ReportComments(ref _businessServer);
                var commentDialogResult = o_Dlg.ShowDialog();
                string Comment = o_Dlg._Comment;
                if (commentDialogResult == false)
                    return;

                var printDlg = new PrintDialog();
                var isPrinting = printDlg.ShowDialog();
                if (isPrinting == true)
                {
                    var patientDataTwoAudiograms = new PatientDataTwoAudiograms();
                    var _printSetting = new PrintCfgManager(_businessServer);

                    patientDataTwoAudiograms.Print(_businessServer.RegionID, patient,
                                               _businessServer.CurrentUser.Name, action, ref printDlg, Comment, ref _printSetting);

                    if (_businessServer.HIPAALogEnabled)
                    {
                        _businessServer.HIPAALogPatientActivity(HIPAPatientActivityInf.Report_Printout, patient.FirstName, patient.LastName, patient.ID, "Left and right graphs", null, patient.MiddleName, patient.PatientNo);
                    }
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("ViewModelMainWindowViewModel.OnPrintPatientReportSeparateCommand:: Exception. Error " + ex);
                return;
            }
        }
        #endregion ReportPrinting

        #region Event handlers for viewmodels and commands
        /// <summary>
        /// invoked when menu option for setting list view option
        /// </summary>
        private void OnListViewCommand(object obj)
        {
            // Layout uses star widths. List view gives the list 1* and the content area 0*, so the
            // list fills the whole row.
            View.PatientListColumnWidth = new GridLength(1, GridUnitType.Star);
            View.ContentAreaColumnWidth = new GridLength(0, GridUnitType.Star);
            View.IsCheckedListView = true;
            View.IsCheckedCompactListView = false;
            View.IsCheckedNormalListView = true;

            // An open fast-view window is closed, because list view shows no content area.
            if (_SessionBrowserControlViewModel.FastViewWindow != null && !_SessionBrowserControlViewModel.FastViewWindow.IsClosed)
            {
                _SessionBrowserControlViewModel.FastViewWindow.Window.Close();
            }
        }

        /// <summary>
        /// invoked when menu option for setting mixed mode view option
        /// </summary>
        private void OnMixedViewCommand(object obj)
        {
            // Mixed view splits the row 1 : 3.5, so the list gets 1/4.5 ≈ 22% of the width and the
            // content area the rest. The list is switched back to normal rows.
            View.PatientListColumnWidth = new GridLength(1, GridUnitType.Star);
            View.ContentAreaColumnWidth = new GridLength(3.5, GridUnitType.Star);
            View.IsCheckedMixedView = true;
            View.IsCheckedCompactListView = false;
            View.IsCheckedNormalListView = true;
        }

        /// <summary>
        /// invoked when menu option for setting detail view option
        /// </summary>
        private void OnDetailViewCommand(object obj)
        {
            // Detail view shrinks the list to 0.1 : 3.5, about 2.8% of the width, and switches it
            // to the compact list.
            View.PatientListColumnWidth = new GridLength(0.1, GridUnitType.Star);
            View.ContentAreaColumnWidth = new GridLength(3.5, GridUnitType.Star);
            View.IsCheckedDetailView = true;
            View.IsCheckedCompactListView = true;
            View.IsCheckedNormalListView = false;
        }

        private void OnMessagePluginOpenCommand(object obj)
        {
            try
            {
                if (obj is Noah4MessageModel)
                {
                    var noah4MessageModel = (Noah4MessageModel)obj;
                    BusinessAPI.NoahConsoleAction noahConsoleAction;
                    // Message groups 1 and 3 open web integration, group 2 opens mobile sync, and
                    // any other group opens the general system and plugin console.
                    switch (noah4MessageModel.MessageGroup)
                    {
                        case 1:
                        case 3:
                            noahConsoleAction = BusinessAPI.NoahConsoleAction.WebIntegration;
                            break;
                        case 2:
                            noahConsoleAction = BusinessAPI.NoahConsoleAction.NoahMobileSync;
                            break;
                        default:
                            noahConsoleAction = BusinessAPI.NoahConsoleAction.GeneralSystemAndPlugin;
                            break;
                    }

                    // The console request is made on the dispatcher. The empty text and -1 are
                    // passed through unchanged.
                    this.Dispatcher.InvokeIfRequired(() =>
                    {
                        _businessServer.NoahConsoleActionRequest(
                            noahConsoleAction, BusinessAPI.NoahConsoleActionIcon.Information, "" , -1);
                    }, DispatcherPriority.DataBind);
                }

            }
            catch (Exception ex)
            {
                log4net.l.log.Error("MainWindowViewModel.OnMessagePluginOpenCommand: ",ex);
                throw;
            }
        }

        /// <summary>
        /// Event handler called from PatientListControlViewModel.
        /// </summary>
        /// <param name="obj"></param>
        private void OnShowAdvancedSearchCommand(object obj)
        {

            // Keyboard-shortcut target that opens advanced search through the patient list's
            // command, on the dispatcher.
            this.Dispatcher.InvokeIfRequired(() =>
            {
                _PatientListControlViewModel.ShowAdvancedCommand.Execute(null);
            }, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Updates the patient list, when no search text is entered and all patients are shown.
        /// </summary>
        /// <param name="obj"></param>
        private void OnUpdatePatientListCommand(object obj)
        {
            this.Dispatcher.InvokeIfRequired(() =>
            {
                // Manual refresh runs only when the search box is empty and all patients are
                // shown. UpdatePatientList then checks the same conditions again.
                if (string.IsNullOrWhiteSpace(_PatientListControlViewModel.SearchText) && View.IsShowAllPatientsChecked)
                {
                    UpdatePatientList();
                }
            }, DispatcherPriority.DataBind);
        }

        private void OnOpenLatestAudiogramCommand(object obj)
        {
            this.Dispatcher.InvokeIfRequired(() =>
            {
                // Opens the latest audiogram only when a current patient exists.
                if (_businessServer.CurrentPatient != null)
                {
                    _LatestAudiogramControlViewModel.LaunchModuleWithActionCommand.Execute(null);
                }
            }, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Invoked from keyboard shortcut.
        /// </summary>
        private void OnShiftToLeftViewCommand(object obj)
        {
            this.Dispatcher.InvokeIfRequired(() =>
            {
                // Left moves detail → list → mixed; mixed stays where it is. The flag is set
                // first, and then the status bar command applies the matching widths.
                if (View.IsCheckedDetailView)
                {
                    View.IsCheckedListView = true;
                    _StatusBarControlViewModel.ListViewCommand.Execute(null);
                }
                else if (View.IsCheckedListView)
                {
                    View.IsCheckedMixedView = true;
                    _StatusBarControlViewModel.MixedViewCommand.Execute(null);
                }
            }, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Invoked from keyboard shortcut.
        /// </summary>
        private void OnShiftToRightViewCommand(object obj)
        {
            this.Dispatcher.InvokeIfRequired(() =>
            {
                // Right moves mixed → list → detail; detail stays where it is.
                if (View.IsCheckedMixedView)
                {
                    View.IsCheckedListView = true;
                    _StatusBarControlViewModel.ListViewCommand.Execute(null);
                }
                else if (View.IsCheckedListView)
                {
                    View.IsCheckedDetailView = true;
                    _StatusBarControlViewModel.DetailViewCommand.Execute(null);
                }
            }, DispatcherPriority.DataBind);
        }

        private void OnLaunchModuelUsingShortCutKeyCommand(object obj)
        {
            this.Dispatcher.InvokeIfRequired(() =>
            {
                // obj is the shortcut number as a string, and "1" selects module index 0.
                // Non-numeric text throws FormatException on the dispatcher. Values below 1 or
                // above 10 return, and an index past the module count does nothing.
                int i = int.Parse((string)obj);
                i--;

                if (i < 0 || i > 9)
                {
                    return;
                }
                // First usage of Ctrl-0 shortcut will result in i == 9.
                var modulesCount = _ModuleBarControlViewModel.NoahModules.Count;
                if (i < modulesCount)
                {
                    var noahModule = _ModuleBarControlViewModel.NoahModules[i];
                    if (noahModule != null)
                    {
                        try
                        {
                            noahModule.Module.LaunchWithAction(null, null);
                        }
                        catch (Noah_E_Module_Already_LaunchedException)
                        {
                            int id;
                            string gettexttitle;
                            string gettext;
                            // A module that is already running gets a localized error box in the
                            // current language. Other exceptions show the generic error box.
                            DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_Already_LaunchedException", out id, out gettexttitle, out gettext, _businessServer.LanguageID);
                            CustomMessageBox.Show(gettext, gettexttitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        catch (Exception ex)
                        {
                            ShowExceptionErrorMessage();
                            log4net.l.log.Debug("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuModuleLaunchClick " + ex);
                        }
                    }
                }
            }, DispatcherPriority.DataBind);
        }

        private void OnAddNewPatientCommand(object obj)
        {
            // Runs the patient list's add command on the dispatcher.
            this.Dispatcher.InvokeIfRequired(() => _PatientListControlViewModel.AddPatientCommand.Execute(null), DispatcherPriority.DataBind);
        }

        private void OnEditPatientCommand(object obj)
        {
            try
            {
                // Edits the patient shown in contact info through the patient list. Errors are
                // logged and rethrown.
                var tmppatient = _ContactInfoControlViewModel.ActivePatient;
                _PatientListControlViewModel.OnEditPatientCommand(tmppatient);
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModelMainWindowViewModel.OnEditPatientCommand() " + e);
                throw;
            }
        }

        /// <summary>
        /// Called when application properties are changed.
        /// Should be used by each viewmodel, that need to hide "content" when minimizing the application window.
        /// 
        /// </summary>
        private void OnWindowStateChangedAction(object obj)
        {
            // A minimized window returns without touching the module bar. Other states
            // re-initialize the module bar with the window's state, and a non-Window argument is
            // ignored.
            Window window = obj as Window;
            if (window != null)
            {
                WindowState ws = window.WindowState;
                _winOldState = ws;
                switch (ws)
                {
                    case WindowState.Minimized:
                        return; //messages will continue to arrive while app is minimized. Dont update UI
                    case WindowState.Normal:
                    case WindowState.Maximized:
                        if (_winOldState == WindowState.Minimized)
                        {
                            return;
                        }
                        break;
                }

                _ModuleBarControlViewModel.Init(ws);
            }
        }

        /// <summary>
        /// Event handler called from menubarcontrolviewmodel, when Patient Data Setup should be opened.
        /// </summary>
        private void OnMenuPatientDataSetupCommand(object obj)
        {
            // Opens patient field setup as a modal dialog with the current rights.
            var patientFieldsSetupWindow = new PatientFieldsSetupWindow();
            var patientFieldViewModel = new PatientFieldsSetupControlViewModel(this._businessServer, null, 0, false, _noahUserRights);
            patientFieldsSetupWindow.DataContext = patientFieldViewModel;
            patientFieldsSetupWindow.ShowDialog();
        }

        private void OnMenuAboutNoah(object obj)
        {
            // Only sets IsCheckedInfoButton. The same handler serves the menu bar and the status
            // bar.
            this.IsCheckedInfoButton = true;
        }

        private void OnNoahHelp(object obj)
        {
            // Opens the help topic for the welcome page.
            PRIVEVEX.Noah.CommonUtil.Text.LoadHelpText(HelpTextID.IDH_Welcome);
        }

        private void OnMenuCustomReportText(object obj)
        {
            // Modal editor for custom report text. The server object is passed by ref.
            var customReportTextWindow = new CustomReportText(ref _businessServer);
            customReportTextWindow.ShowDialog();
        }

        private void OnMenuConfigModuleBarCommand(object obj)
        {
            try
            {
                // Modal module bar configuration. When it reports an update, the module bar is
                // re-initialized from the server.
                var moduleBarConfigWindow = new ModuleBarConfigWindow();

                var moduleBarConfigControlViewModel = new ModuleBarConfigControlViewModel(_ModuleBarControlViewModel.NoahModules,
                    _moduleBarConfiguration);
                moduleBarConfigControlViewModel.MuduleBarUpdated += OnModuleBarUpdated;

                moduleBarConfigWindow.DataContext = moduleBarConfigControlViewModel;
                moduleBarConfigWindow.ShowDialog();
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModelMainWindowViewModel::OnMenuConfigModuleBarCommand() " + e);
                throw;
            }
        }

        private void OnModuleBarUpdated()
        {
            try
            {
                // The re-initialization runs through the dispatcher at Normal priority. Errors are
                // logged and rethrown.
                this.Dispatcher.InvokeIfRequired(() => {
                    _ModuleBarControlViewModel.Init(_businessServer);
                },DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModel.MainWindowViewModel::OnModuleAdded() " + e);
                throw;
            }
        }

        /// <summary>
        /// Occurs when a new culture id is selected from the Menu Bar Control way of selecting language.
        /// </summary>
        /// <param name="obj">The object containing culture id for the new culture.</param>
        private void OnMenuLanguageChangedCommand(object obj)
        {
            try
            {
                // obj must be a boxed int culture ID. Any other type throws InvalidCastException,
                // which is logged and rethrown below.
                var cultureID = (int)obj;
                var res = SetCulture(cultureID); // Set the language depending on sender

                // Only a successful SetCulture refreshes the views. That covers the module bar, a
                // new advanced-search model, the patient list, status bar and session browser, the
                // banner and contact info when a patient is active, and finally the news.
                if (res) //ok language has changed. Lets try to update other Views
                {
                    _ModuleBarControlViewModel.Init(_businessServer);
                    _PatientListControlViewModel.AdvancedSearchControlViewModel =
                        new AdvancedSearchControlViewModel(_businessServer, _userManager.GetAllUserNames());
                    _PatientListControlViewModel.LanguageChanged();
                    SetStatusBar(new PatientManagerEventArgs(""));
                    _SessionBrowserControlViewModel.Reload();
                    if (_PatientListControlViewModel.ActivePatient != null)
                    {
                        BusinessSystemExternalControlsLibrary.Patient patient =
                            new BusinessSystemExternalControlsLibrary.Patient();
                        _patientManager.GetPatient(_PatientListControlViewModel.ActivePatient.ID, ref patient);
                        _PatientBannerControlViewModel.Init(patient);

                        _ContactInfoControlViewModel.ActivePatient = patient;
                        PatientFieldsSetupControlViewModel vm = new PatientFieldsSetupControlViewModel(this._businessServer, null, 0, false, _noahUserRights);

                        _ContactInfoControlViewModel.GetFieldsValues(vm.NormalPatientFields);
                        _ContactInfoControlViewModel.CategoriesSelected = vm.GetCategoriesForPatient(patient.ID);
                    }
                    LoadNewsContents();
                }
                // The region is re-checked even when the language did not change, so a region
                // stored by the wizard takes effect here.
                OnRegionChanged(_businessSystemSettings.GetCountryID()); //Automatically check region, if culture is changed
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModel.MainWindowViewModel.OnMenuLanguageChangedCommand() " + e);
                throw;
            }
        }

        /// <summary>
        /// Sets the application culture using culture id
        /// </summary>
        /// <param name="cultureID">Culture ID</param>
        /// <returns>Boolean that indicates if a new language was set or not</returns>
        private bool SetCulture(int cultureID)
        {
            // IDs of zero or below change nothing and report false.
            if (cultureID <= 0)
            {
                return false;
            }

            // CultureInfo throws for an ID the system does not know. The exception reaches the
            // catch in OnMenuLanguageChangedCommand.
            CultureInfo cultureInfo = new CultureInfo(cultureID);

            // Set the global language for the application.
            // This is done by changing the content of the global RESX class.
            // The pages do not always have to be refreshed, since the binding
            // runtime will update automatically.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = cultureInfo;

            log4net.l.log.InfoFormat("Culture Changed:{0} , LCID:{1}", cultureInfo.Name, cultureInfo.LCID);

            // The new LCID goes to the server and to the stored settings, and then the menu marks
            // the matching language.
            _businessServer.LanguageID = cultureInfo.LCID;
            _businessSystemSettings.UpdateLanguageID(cultureInfo.LCID);

            _MenuBarControlViewModel.SetLanguageMenuAsSelected();
            return true;
        }

        #region Member - Make Wizards available from menu

        /// <summary>
        /// Loads the Noah configuration wizard when selected from the menu
        /// </summary>
        /// <param name="obj"></param>
        private void OnMenuNoahConfigWizardCommand(object obj)
        {
            try
            {
                // The wizard view model gets the language settings. Its data is filled from the
                // current configuration before the dialog is shown.
                var myDialog = new BusinessSystemControlsLibrary.Controls.Wizard.NoahWizardDialogBox
                                   (new NoahConfigurationWizardViewModel(_languageSettings));

                var configurationData = myDialog.WizardData;
                // A fresh settings object is created, so the wizard is filled from what is stored
                // at this moment.
                _businessSystemSettings = new BusinessSystemSettings();
                SetWizardDataFromConfig(configurationData);

                // The wizard's choices are written only when the dialog returns true.
                var dialogResult = myDialog.ShowDialog();
                if (dialogResult == true)
                {
                    SetConfigDataFromWizard(configurationData);
                }

                // Runs whether or not the wizard was accepted, and reapplies the stored language
                // and region.
                OnMenuLanguageChangedCommand(_businessSystemSettings.GetLanguageID());
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModel.MainWindowViewModel.OnMenuNoahConfigWizardCommand() " + e);
            }
        }

        /// <summary>
        /// Event handler called from MenuBarcontrolviewmodel, when a NoahMobilConfigDialogBox should be opened.
        /// </summary>
        /// <param name="obj">param</param>
        private void OnMenuNoahMobileConfiguration(object obj)
        {
            // Opens the mobile configuration through a console request on the server.
            _businessServer.NoahConsoleActionRequest(BusinessAPI.NoahConsoleAction.NoahMobileConfiguration, BusinessAPI.NoahConsoleActionIcon.Information, "", -1);
        }

        #endregion Member - Make Wizards available from menu

        private void SetLatestAudiogramAction()
        {
            // Actions in these formats are shown as they are. Any other format is first converted
            // to NoahApplicationOption.
            short[] supportedFormats = { (short)MetaDataFormatEnum.BusinessWindowsSetting, (short)MetaDataFormatEnum.AssyA, (short)MetaDataFormatEnum.NoahApplicationOption };
            var action = _latestActions.LatestAudiogramAction;
            if (action != null && !supportedFormats.Contains(action.DataType.Format))
            {
                Privevex.Noah.BusinessAPI.Action convertedAction = null;
                try
                {
                    // An ArgumentException from the conversion leaves convertedAction null, and
                    // that is then handled as an unsupported format.
                    action.ConvertData((short)MetaDataFormatEnum.NoahApplicationOption, out convertedAction);
                }
                catch (ArgumentException)
                {
                }

                // When conversion is not possible, the panel shows the unsupported-format text and
                // no audiogram.
                if (convertedAction == null)
                {
                    _LatestAudiogramControlViewModel.NoAudiogramCustomText = DefaultConfigurationData.GetResourceByName("MiscRes:UnsupportedDataFormat");
                    _LatestAudiogramControlViewModel.LatestAudiogramAction = null;
                    if (log4net.l.log.IsDebugEnabled)
                    {
                        if (action != null && action.DataType != null)
                            log4net.l.log.DebugFormat("MainWindowViewModel.SetLatestAudiogramAction: Unable to convert from format '{0}' to '{1}'", action.DataType.Format, (short)MetaDataFormatEnum.NoahApplicationOption);
                    }
                }
                else
                {
                    _LatestAudiogramControlViewModel.LatestAudiogramAction = convertedAction;
                }
            }
            else
            {
                // For a supported format or no action, the custom text is cleared and the action,
                // possibly null, is shown as it is.
                _LatestAudiogramControlViewModel.NoAudiogramCustomText = null;
                _LatestAudiogramControlViewModel.LatestAudiogramAction = action;
            }
        }

        /// <summary>
        /// Invoked when the region may have changed. Updates the region and the latest audiogram.
        /// </summary>
        /// <param name="countryID"></param>
        private void OnRegionChanged(int countryID)
        {
            // Only an actual change updates the server region, re-evaluates the audiogram and sets
            // the panel's country code.
            if (countryID != _businessServer.RegionID)
            {
                _businessServer.RegionID = countryID;

                SetLatestAudiogramAction();

                _LatestAudiogramControlViewModel.CountryCode = countryID;
            }
        }

        private void SetConfigDataFromWizard(NoahConfigurationWizardViewModel wizardData)
        {
            // Writes the wizard's choices back to the settings. That covers installation type and
            // server name by mode, the audiogram profile for the region, language, region, server
            // profiles and the broadcast flag.
            int languageID = wizardData.SelectedLanguage.ID;
            int regionID = wizardData.SelectedRegion.ID;

            int installationType = 0;
            string serverName = string.Empty;

            // Name of the last used profile, which is updated or created further down.
            string defaultprofilename = _businessSystemSettings.GetLastUsedProfile().ProfileName;

            string defaultlocalprofile = "Local Noah Server";

            // The first true mode flag wins. With none set, the installation type stays 0 and the
            // server name stays empty.
            if (wizardData.IsStandalone)
            {
                installationType = (int)InstallationEnum.Standalone;
                serverName = Environment.MachineName;
                if (wizardData.UseInternetUpdate)
                {
                    SetUseInternetupdate();
                }
            }
            else if (wizardData.IsRemoteNoahServer)
            {
                installationType = (int)InstallationEnum.RemoteNoahServer;
                serverName = wizardData.NoahServerName;
            }
            else if (wizardData.IsLocalOrRemoteNoahServer)
            {
                installationType = (int)InstallationEnum.LocalOrRemoteNoahServer;
                // Local-or-remote mode falls back to this machine's name when no server name was
                // entered.
                serverName = string.IsNullOrWhiteSpace(wizardData.NoahServerName) ? Environment.MachineName : wizardData.NoahServerName;
                if (wizardData.UseInternetUpdateServer)
                {
                    SetUseInternetupdate();
                }
            }
            else if (wizardData.IsNoahES)
            {
                installationType = (int)InstallationEnum.NoahESProxyServer;
                serverName = Environment.MachineName;
                if (wizardData.UseInternetUpdate)
                {
                    SetUseInternetupdate();
                }
            }


            // The region's audiogram profile is copied into place before the settings are updated.
            SetNoahAudiogramProfile(regionID);
            _businessSystemSettings.UpdateLanguageID(languageID);
            _businessSystemSettings.UpdateCountryID(regionID);
            _businessSystemSettings.UpdateInstallationType(installationType);

            //Create a local noah profile name that is independent of the machinename.
            if (installationType == (int)InstallationEnum.LocalOrRemoteNoahServer && !_businessSystemSettings.IsProfileAlreadyExists(defaultlocalprofile))
            {
                // The "Local Noah Server" profile points at this machine and is created only if it
                // does not exist yet.
                _businessSystemSettings.AddServerProfile(defaultlocalprofile, Environment.MachineName, false, false, true, false, false);
            }


            // The last used profile is pointed at the chosen server, or created under the same
            // name when it no longer exists.
            if (_businessSystemSettings.IsProfileAlreadyExists(defaultprofilename))
            {
                _businessSystemSettings.UpdateServerProfile(defaultprofilename, defaultprofilename, serverName, true, null, true, false, false);
            }
            else
            {
                _businessSystemSettings.AddServerProfile(defaultprofilename, serverName, true, false, true, false, false);
            }


            // Broadcast is enabled only for standalone installations.
            if (installationType == (int)InstallationEnum.Standalone)
            {
                CoreUtil.ServerSettings.Instance.BroadCastEnabled = true;
            }
            else
            {
                CoreUtil.ServerSettings.Instance.BroadCastEnabled = false;
            }
        }

        /// <summary>
        /// Sets the inet update flag
        /// </summary>
        public void SetUseInternetupdate()
        {
            // Scope and property are joined into "UseInternetUpdate_UseInternetUpdate" as the
            // configuration key.
            string scope = "UseInternetUpdate";
            string property = "UseInternetUpdate";

            try
            {
                // The first command reads all configuration data for that scope, and its response
                // is not used. Errors are only logged.
                this.Dispatcher.InvokeIfRequired(() =>
                {
                    var cmd = new Noah4SystemCommand();
                    cmd.Command = Noah4SystemCommandEnum.GetAllConfigurationDataByScope;
                    var req = new Noah4ConfigurationDataByPropertyValue();
                    req.Scope = scope + "_" + property;
                    cmd.Data = req;

                    object dataObj = cmd;
                    _businessServer.HandleNoahDataWrapper(ref dataObj);

                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("SaveConfiguration {0}", ex);
            }

            try
            {
                if (log4net.l.log.IsDebugEnabled)
                {
                    log4net.l.log.DebugFormat("Enter: {0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
                    log4net.l.log.DebugFormat("Arguments: {0} {1} {2}", scope, property, "True");
                }
                // The second command writes the value "True" under that key. A failure is logged
                // and shows the BusinessAPI error box.
                this.Dispatcher.InvokeIfRequired(() =>
                {
                    var cmd = new Noah4SystemCommand();
                    cmd.Command = Noah4SystemCommandEnum.PutConfigurationDataByPropertyValue;
                    var req = new Noah4ConfigurationDataByPropertyValue();
                    req.Scope = scope + "_" + property;
                    req.Property = property;
                    req.Value = "True";
                    cmd.Data = req;

                    object dataObj = cmd;
                    _businessServer.HandleNoahDataWrapper(ref dataObj);

                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("SaveConfiguration {0}", e);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }
        }

        private void SetWizardDataFromConfig(NoahConfigurationWizardViewModel wizardData)
        {
            // Fills the wizard from the current settings. Find returns null when the current
            // language or region is not in the wizard's lists.
            wizardData.NoahServerName = _businessSystemSettings.GetLastUsedProfile().ServerName;
            wizardData.SelectedLanguage = wizardData.Languages.Find(x => x.ID == _businessServer.LanguageID);
            wizardData.SelectedRegion = wizardData.Regions.Find(x => x.ID == _businessServer.RegionID);
            switch (_businessSystemSettings.GetInstallationType())
            {
                case (int)InstallationEnum.Standalone:
                    {
                        wizardData.IsStandalone = true;
                        break;
                    }

                case (int)InstallationEnum.RemoteNoahServer:
                    {
                        wizardData.IsRemoteNoahServer = true;
                        break;
                    }

                case (int)InstallationEnum.LocalOrRemoteNoahServer:
                    { //if localhost, then we dont know the servername in advance.
                        // A stored server name equal to this machine's name is shown as empty.
                        if (wizardData.NoahServerName == Environment.MachineName)
                        {
                            //Default to empty
                            wizardData.NoahServerName = "";
                        }

                        wizardData.IsLocalOrRemoteNoahServer = true;
                        break;
                    }

                case (int)InstallationEnum.NoahESProxyServer:
                    {
                        wizardData.IsNoahES = true;
                        break;
                    }
            }
        }
        #endregion Event handlers for viewmodels and commands

        #region Noah Related Events

        /// <summary>
        /// Hook to listen for events from BusinessAPI
        /// </summary>
        public void OnNoahBusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            if (log4net.l.log.IsDebugEnabled)
            {
                log4net.l.log.DebugFormat("MainWindowViewModel.OnNoahBusinessAPIEvent: Event {0}", arg.EventType);
            }
            // Routes each server event by type. Most handlers start a new thread and return, so
            // this method itself returns quickly.
            switch (arg.EventType)
            {
                case BusinessAPI.NOAHEventType.MetaDataInserted:
                    // Changes to the Noah database via BusinessAPI will be communicated back to us by events.
                    // If new data is to be inserted, it already is in BusinessAPI inserted and therefore can be found by a lookup in BusinessAPI.
                    // Each GUI handles the BusinessAPI event in separate classes that takes their viewmodel as argument - so we pass contol down the chain of event calls.
                    OnActionAdded(arg);
                    break;
                case BusinessAPI.NOAHEventType.MetaDataDeleted:
                    OnActionRemoved(arg);
                    break;
                case BusinessAPI.NOAHEventType.MetaDataUpdated:
                    OnActionUpdated(arg);
                    break;
                // Position changes and session deletions are handled like a deleted action, which
                // reloads the session browser for the current patient.
                case BusinessAPI.NOAHEventType.MetaDataPositionChanged:
                    OnActionRemoved(arg);
                    break;
                case BusinessAPI.NOAHEventType.PatientChanged:
                    OnPatientChanged(arg);
                    break;
                case BusinessAPI.NOAHEventType.SessionDeleted:
                    OnActionRemoved(arg); // same event as actiondeleted general event.
                    break;
                case BusinessAPI.NOAHEventType.DatabaseCommandHandlerEvent:
                    OnGPDPEventReceived(arg);
                    break;
                case BusinessAPI.NOAHEventType.NoahMobileSettingsChanged:
                    OnNoahMobileChanged(arg);
                    break;
                case BusinessAPI.NOAHEventType.NoahMobileSettingsAdded:
                    OnNoahMobileChanged(arg);
                    break;
                case BusinessAPI.NOAHEventType.NoahMobileSettingsRemoved:
                    OnNoahMobileChanged(arg);
                    break;
                case BusinessAPI.NOAHEventType.NoahMobileLogReceived:
                    OnNoahMobileChanged(arg);
                    break;
                case BusinessAPI.NOAHEventType.MustDisconnect:
                    // Invoke blocks until the dispatcher has cleared the server reference, shown
                    // the fatal message and started shutdown. With _businessServer null, later
                    // DatabaseCommandHandler calls return null.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind,
                    new ThreadStart(delegate
                    {
                        _businessServer = null;
                        var ms = DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbFatalError");
                        CustomMessageBox.Show(ms);
                        log4net.l.log.ErrorFormat("MainWindowViewModel.OnNoahBusinessAPIEvent: NOAHEventType.MustDisconnect: {0}", ms);
                        Application.Current.Shutdown();
                    }));
                    break;
                case BusinessAPI.NOAHEventType.GlobalClientSettingChanged:
                    OnGlobalClientSettingsChanged(arg);
                    break;
                //do nothing: 
                case BusinessAPI.NOAHEventType.HandshakeComplete:
                case BusinessAPI.NOAHEventType.PatientAdded:
                case BusinessAPI.NOAHEventType.UserAdded:
                case BusinessAPI.NOAHEventType.UserUpdated:
                case BusinessAPI.NOAHEventType.UserDeleted:
                case BusinessAPI.NOAHEventType.PatientDeleted:
                case BusinessAPI.NOAHEventType.BackupAdded:
                case BusinessAPI.NOAHEventType.BackupDeleted:
                case BusinessAPI.NOAHEventType.BackupUpdated:
                case BusinessAPI.NOAHEventType.ModuleAdded:
                case BusinessAPI.NOAHEventType.ModuleRemoved:
                case BusinessAPI.NOAHEventType.GetBackupLogs:
                case BusinessAPI.NOAHEventType.ModuleStarted:
                case BusinessAPI.NOAHEventType.ModuleStopped:
                case BusinessAPI.NOAHEventType.ConfigurationAdded:
                case BusinessAPI.NOAHEventType.ConfigurationRemoved:
                case BusinessAPI.NOAHEventType.ConfigurationUpdated:
                case BusinessAPI.NOAHEventType.PatientLocked:
                case BusinessAPI.NOAHEventType.PatientUnLocked:
                case BusinessAPI.NOAHEventType.RoleAdded:
                case BusinessAPI.NOAHEventType.RoleRemoved:
                case BusinessAPI.NOAHEventType.RoleUpdated:
                case BusinessAPI.NOAHEventType.RightsAdded:
                case BusinessAPI.NOAHEventType.RightsRemoved:
                case BusinessAPI.NOAHEventType.RightsUpdated:
                case BusinessAPI.NOAHEventType.LostConnection:
                case BusinessAPI.NOAHEventType.RestoreCompleted:
                case BusinessAPI.NOAHEventType.Msg_LoginLogoutFailed:
                case BusinessAPI.NOAHEventType.ServerAdded:
                case BusinessAPI.NOAHEventType.ServerDeleted:
                case BusinessAPI.NOAHEventType.ServerChanged:
                case BusinessAPI.NOAHEventType.PluginActivated:
                case BusinessAPI.NOAHEventType.PluginDeactivated:
                case BusinessAPI.NOAHEventType.PluginInstalled:
                case BusinessAPI.NOAHEventType.PluginUninstalled:
                case BusinessAPI.NOAHEventType.GlobalRightChanged:
                case BusinessAPI.NOAHEventType.EngineDatabaseSynchronized:
                case BusinessAPI.NOAHEventType.NoahESSynchronizeStarted:
                case BusinessAPI.NOAHEventType.NoahESSynchronizeSendProgress:
                case BusinessAPI.NOAHEventType.NoahESSynchronizeReceiveProgress:
                    break;
                case BusinessAPI.NOAHEventType.NoahModuleDatabaseUpdateNotification:
                    // Not implemented.
                    break;

                // NotAnEvent and any type not listed above are logged as errors.
                case BusinessAPI.NOAHEventType.NotAnEvent:
                default:
                    log4net.l.log.ErrorFormat("MainWindowViewModel.OnNoahBusinessAPIEvent: Unknown event {0}", arg.EventType);
                    break;
            }
        }

        /// <summary>
        /// Method called when the current patient has been deleted.
        /// </summary>
        /// <param name="eventArgs">arguments contain information on patientid, sessionid and actionid</param>
        private void OnCurrentPatientDeleted(IBusinessAPIEventArg eventArgs)
        {
            log4net.l.log.ErrorFormat("OnCurrentPatientDeleted() called ");
            // Acts only when the event is for the current patient. It then clears the active
            // patient by assigning an ID-0 patient and refreshes the list.
            if (eventArgs.PatientId == _businessServer.CurrentPatient.Id)
            {
                if (_PatientListControlViewModel.ActivePatient.ID > 0)
                {
                    _PatientListControlViewModel.ActivePatient = new BusinessSystemExternalControlsLibrary.Patient { ID = 0 };
                    UpdatePatientList();
                }
            }
        }

        /// <summary>
        /// handle patient added update
        /// </summary>
        /// <param name="args"></param>
        private void UpdateUIOnActionEvent(object args)
        {
            // Runs on a worker thread. The busy indicator is set before the dispatcher work and
            // cleared after it.
            StartStopProgressBar(true);
            this.Dispatcher.InvokeIfRequired(() =>
            {
                // do not show the session if it does not pertain to the active patient
                var actualargs = ((IBusinessAPIEventArg)args);
                // Events for any other patient are ignored, apart from a debug log entry.
                if (_businessServer.CurrentPatient != null && _businessServer.CurrentPatient.Id == actualargs.PatientId)
                {
                    // get Action from session Purpose here is to handle special data latestactions, rs232, and Devices and remote controls
                    var action = GetActionFromSession(actualargs);
                    // Device and remote-control actions update _latestActions and mark the devices
                    // panel for a refresh.
                    bool refreshSideBar = false;
                    if (action != null)
                    {
                        switch (action.DataType.Code)
                        {
                            case (short)DataTypeEnum.TypeA_Left_RS232:
                                _latestActions.LeftSelection = action;
                                refreshSideBar = true;
                                break;
                            case (short)DataTypeEnum.TypeA_Right_RS232:
                                _latestActions.RightSelection = action;
                                refreshSideBar = true;
                                break;
                            case (short)DataTypeEnum.TypeB:
                                _latestActions.RemoteControl = action;
                                refreshSideBar = true;
                                break;
                            case (short)DataTypeEnum.AudioConfig:
                                // A new audiogram replaces the stored one only when it is at least
                                // as new, so an older action arriving later does not override it.
                                if (_latestActions.LatestAudiogramAction == null || action.CreateDate >= _latestActions.LatestAudiogramAction.CreateDate)
                                {
                                    _latestActions.LatestAudiogramAction = action;
                                }
                                // The panel is set to null and then to the latest action, so the
                                // second assignment differs from the stored value even when it is
                                // the same object.
                                _LatestAudiogramControlViewModel.LatestAudiogramAction = null;
                                _LatestAudiogramControlViewModel.LatestAudiogramAction = _latestActions.LatestAudiogramAction;
                                _LatestAudiogramControlViewModel.CountryCode = _businessServer.RegionID;
                                _LatestAudiogramControlViewModel.LanguageCode = _businessServer.LanguageID;

                                //fix: enable/disable patent reports and data from other actions becuase current patient change. 
                                if (_PatientListControlViewModel._selectedPatients == null)
                                {
                                    break;
                                }
                                // Patient-data printing is enabled only with a non-empty selection
                                // and the print right.
                                if (_PatientListControlViewModel._selectedPatients.Count > 0 && _noahUserRights.PrintClientDemographicData == Visibility.Visible)
                                {
                                    _MenuBarControlViewModel.IsPatientDataPrintEnabled = true;
                                }
                                if (_noahUserRights.PrintNoahRelatedActions == Visibility.Visible && _noahUserRights.PrintNoahRelatedActions == Visibility.Visible)
                                {
                                    // The report menus follow whether the current patient has any
                                    // audiogram action.
                                    if (HasPatientAudiogramAction())
                                    {
                                        _MenuBarControlViewModel.IsPatientReportTwoEnabled = true;
                                        _MenuBarControlViewModel.IsPatientReportOneEnabled = true;
                                        _MenuBarControlViewModel.IsPatientReportSpeechEnabled = true;
                                    }
                                    else
                                    {
                                        _MenuBarControlViewModel.IsPatientReportTwoEnabled = false;
                                        _MenuBarControlViewModel.IsPatientReportOneEnabled = false;
                                        _MenuBarControlViewModel.IsPatientReportSpeechEnabled = false;
                                    }
                                }
                                break;
                        }
                    }

                    if (refreshSideBar)
                    {
                        _DevicesControlViewModel.InitDevices(_latestActions);
                    }
                    // The session browser reloads for every event about the current patient,
                    // whatever the action type.
                    _SessionBrowserControlViewModel.Reload();
                }
                else if (log4net.l.log.IsDebugEnabled)
                {
                    log4net.l.log.DebugFormat("MainWindowViewModel.OnNoahBusinessAPIEvent: No update of GUI because there is a mistmatch between current patient {0} and patient id in event {1}", _businessServer.CurrentPatient == null ? "(null)" : _businessServer.CurrentPatient.Id.ToString(), actualargs.PatientId);
                }
            }, DispatcherPriority.DataBind);
            StartStopProgressBar(false);
        }

        private void UpdateUIOnNoahMobileChangedEvent(object args)
        {
            StartStopProgressBar(true);
            this.Dispatcher.InvokeIfRequired(() =>
            {
                var actualargs = ((IBusinessAPIEventArg)args);

                //fairly aggressive ui updates, but we do want NoahMobile Settings Panel to "Flash" when something is changed, etc. 
                //HIPAA logging can not be changed manually while NoahMobile access via LAN or Internet is enabled
                var mobCnf = _businessServer.ProvisionCreate().MobileCnf;
                // Same HIPAA menu rule as at startup, applied again on each mobile-settings event.
                if (mobCnf.InternetEnabled || mobCnf.LANEnabled)
                {
                    _MenuBarControlViewModel.IsHipaaEnabled = false;
                    _MenuBarControlViewModel.IsEnableHIPAALoggingChecked = true;
                }
                if (!mobCnf.InternetEnabled && !mobCnf.LANEnabled)
                {
                    _MenuBarControlViewModel.IsHipaaEnabled = true;
                }
            }, DispatcherPriority.DataBind);
            StartStopProgressBar(false);
        }

        private void UpdateUIOnGlobalClientSettingsChanged(object args)
        {
            StartStopProgressBar(true);
            this.Dispatcher.InvokeIfRequired(() =>
            {
                var actualargs = ((IBusinessAPIEventArg)args);
                // Copies the server's edit-old-actions flag into the menu.
                _MenuBarControlViewModel.IsEditOldActionsAllowed = _businessServer.EditOldActionsAllowed;
            }, DispatcherPriority.DataBind);
            StartStopProgressBar(false);
        }

        private void UpdateUI(object args)
        {
            StartStopProgressBar(true);
            this.Dispatcher.InvokeIfRequired(() =>
            {
                // Full refresh for a new patient: latest actions, audiogram panel, devices, and
                // the session browser with the delete and print rights turned from Visibility into
                // bool.
                _latestActions.Init(_businessServer.CurrentPatient);
                SetLatestAudiogramAction();
                _LatestAudiogramControlViewModel.CountryCode = _businessServer.RegionID;
                _LatestAudiogramControlViewModel.LanguageCode = _businessServer.LanguageID;

                _DevicesControlViewModel.InitDevices(_latestActions);

                var deleteAllowed = _noahUserRights.DeleteData == Visibility.Visible ? true : false;
                var printAllowed = _noahUserRights.PrintNoahRelatedActions == Visibility.Visible ? true : false;
                _SessionBrowserControlViewModel.Init(_businessServer, deleteAllowed, printAllowed, _noahUserRights.ViewNoahRelatedActions);
            }, DispatcherPriority.DataBind);
            StartStopProgressBar(false);
        }

        private void UpdatePatientList()
        {
            try
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel::UpdatePatientList: ");
                // The check runs on the dispatcher at Normal priority. The reload is skipped while
                // search text is entered, while show-all is off, or while advanced search is
                // waiting.
                this.Dispatcher.InvokeIfRequired(() =>
                   {
                       //Verify that user is not searching for a patient while Show All Patients is active. It this is not checked, it will mess the search window every 30 sec
                       if (string.IsNullOrWhiteSpace(_PatientListControlViewModel.SearchText) && View.IsShowAllPatientsChecked)
                       {
                           //Added extra safe guard.. check if user has been searching. If so, ignore update.
                           if ((_PatientListControlViewModel.AdvancedSearchControlViewModel == null || !_PatientListControlViewModel.AdvancedSearchControlViewModel.IsWaiting))
                           {
                               _PatientListControlViewModel.OnListViewCollectionChanged();
                           }
                       }

                   }, DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModel.MainWindowViewModel::UpdatePatientList: " + e);
            }
        }

        private void OnPatientChanged(IBusinessAPIEventArg args)
        {
            try
            {
                this.Dispatcher.InvokeIfRequired(() =>
                    {
                        // A current patient is read again by ID and made the list's active
                        // patient. Without one, the patient views are cleared.
                        if (_businessServer.CurrentPatient != null)
                        {
                            BusinessSystemExternalControlsLibrary.Patient newPatient = new BusinessSystemExternalControlsLibrary.Patient();
                            _patientManager.GetPatient(_businessServer.CurrentPatient.Id, ref newPatient);
                            _PatientListControlViewModel.ActivePatient = newPatient;
                        }
                        else
                        {
                            NoActivePatient();
                        }
                    }
                    , DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModel.MainWindowViewModel.OnPatientChanged() " + e);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }
        }

        private void SetViewProperties()
        {
            try
            {
                // Copies the stored layout into View on the dispatcher. The start page width is
                // 650 with show-all and 350 without.
                this.Dispatcher.InvokeIfRequired(() =>
                {
                    View.IsCommentsControlExpanded = _viewSettingsFromDB.IsCommentBoxExpanded;
                    View.CommentBoxControlHeight = _viewSettingsFromDB.GetCommentBoxControlHeight();
                    View.IsContactInfoControlExpanded = _viewSettingsFromDB.IsContactInfoBoxExpanded;
                    View.ContactInfoControlHeight = _viewSettingsFromDB.GetContactInfoControlHeight();
                    View.IsDevicesControlExpanded = _viewSettingsFromDB.IsDevicesBoxExpanded;
                    View.DevicesControlHeight = _viewSettingsFromDB.GetDevicesControlHeight();
                    View.WinState = _viewSettingsFromDB.WinState;
                    View.RestoreBounds = _viewSettingsFromDB.RestoreBounds;
                    View.IsShowAllPatientsChecked = _viewSettingsFromDB.IsShowAllPatientsChecked;
                    View.StartPageWidth = View.IsShowAllPatientsChecked ? 650 : 350;
                    View.IsCheckedDetailView = _viewSettingsFromDB.IsCheckedDetailView;
                    View.IsCheckedListView = _viewSettingsFromDB.IsCheckedListView;
                }, DispatcherPriority.DataBind);
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModel.MainWindowViewModel.SetViewProperties() " + e);
            }
        }

        private void ShowContents()
        {
            // ShowContents and HideContents swap the content area and the welcome screen.
            // HideContents also resets the widths to 1 : 3.5.
            View.IsContentAreaVisible = Visibility.Visible;
            View.IsWelcomeScreenVisible = Visibility.Collapsed;
        }

        private void HideContents()
        {
            View.IsContentAreaVisible = Visibility.Collapsed;
            View.IsWelcomeScreenVisible = Visibility.Visible;
            View.ContentAreaColumnWidth = new GridLength(3.5, GridUnitType.Star);
            View.PatientListColumnWidth = new GridLength(1, GridUnitType.Star);
        }

        #endregion Noah Related Events

        #region Events triggered from patientlistcontrol directly

        private void PatientListUpdateEvent_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The flag is read and cleared under the lock, and the reload runs outside it. Several
            // update notifications between two ticks therefore lead to a single reload.
            var requiresUpdate = false;
            lock (bPatientListShouldUpdateLock)
            {
                if (bPatientListShouldUpdate) //only update list, if something has actually changed. Gui slows down too much in search context otherwise. 
                {
                    bPatientListShouldUpdate = false;
                    requiresUpdate = true;
                }
            }
            if (requiresUpdate)
            {
                try
                {
                    // Disabling stops further Elapsed events while this reload runs, and finally
                    // re-enables the timer even after an exception.
                    PatientListUpdateEvent.Enabled = false;
                    UpdatePatientList();
                }
                catch (Exception ex)
                {
                    log4net.l.log.Error("PatientBrowser.ViewModel.MainWindowViewModel::PatientListUpdateEvent_Elapsed", ex);
                }
                finally
                {
                    PatientListUpdateEvent.Enabled = true;
                }
            }
        }
        #endregion

        #region Noah Callback handlers
        /// <summary>
        /// Invoked when a gpdp command completes.
        /// Data from BAPI can contain a Noah4Notification object, showing what should be updated
        /// </summary>
        /// <param name="arg"></param>
        private void OnGPDPEventReceived(IBusinessAPIEventArg arg)
        {
            try
            {
                // Only Noah4Notification payloads are handled. Anything else is logged at debug
                // level.
                var noah4NotificationObject = arg.CustomEventData as Noah4Notification;
                if (noah4NotificationObject != null)
                {
                    log4net.l.log.DebugFormat("PatientBrowser.ViewModel.MainWindowViewModel::OnGPDPEventReceived({0}):", noah4NotificationObject.NotificationType);
                    switch (noah4NotificationObject.NotificationType)
                    {
                        case Noah4NotificationTypeEnum.NoahCfgValuesAdded:
                            {
                                break; // Not implemented
                            }
                        // A patient update only sets the flag, and the 30-second timer performs
                        // the reload.
                        case Noah4NotificationTypeEnum.PatientUpdated:
                            {
                                var objLock = bPatientListShouldUpdateLock;
                                lock (objLock)
                                {
                                    bPatientListShouldUpdate = true;
                                }
                                break;
                            }
                        // A deletion clears any pending flag and reloads at once, so the timer
                        // does not reload again for updates received earlier.
                        case Noah4NotificationTypeEnum.PatientDeleted:
                            {
                                {
                                    var objLock = bPatientListShouldUpdateLock;
                                    lock (objLock)
                                    {
                                        bPatientListShouldUpdate = false;
                                    }
                                }
                                UpdatePatientList();
                                break;
                            }
                        case Noah4NotificationTypeEnum.InitiateImport:
                            {
                                log4net.l.log.DebugFormat("InitiateImport with file: {0}", noah4NotificationObject.Command);
                                // For an import request, the notification's Command holds the file
                                // name.
                                LaunchImport(noah4NotificationObject.Command);
                                break;
                            }
                        case Noah4NotificationTypeEnum.LaunchConfigWizard:
                            {
                                log4net.l.log.DebugFormat("LaunchConfigWizard from outside Noah4 system");
                                this.Dispatcher.InvokeIfRequired(() =>
                                {
                                    OnMenuNoahConfigWizardCommand(null);
                                }, DispatcherPriority.Normal);
                                break;
                            }
                        case Noah4NotificationTypeEnum.MessageAdded:
                        case Noah4NotificationTypeEnum.MessageIssueResolved:
                        case Noah4NotificationTypeEnum.MessageDeleted:
                            {
                                log4net.l.log.DebugFormat("Message event received: {0}", noah4NotificationObject.NotificationType);
                                // Message events rebuild the status bar's message list on the
                                // dispatcher.
                                this.Dispatcher.InvokeIfRequired(() =>
                                {
                                    _StatusBarControlViewModel.Messages = GetLastUnresolvedCriticalAndSevereMessages();
                                }, DispatcherPriority.Normal);
                                break;
                            }
                        default:
                            {
                                log4net.l.log.DebugFormat("Unknown CustomEvent.NotificationType received {0}", noah4NotificationObject.NotificationType);
                                break;
                            }
                    }
                }
                else
                {
                    log4net.l.log.DebugFormat("Unknown CustomEventData parameter received");
                }
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModel.MainWindowViewModel::OnGPDPEventReceived() " + e);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }
        }

        /// <summary>
        /// Method called when the NoahMobile settings have changed.
        /// </summary>
        /// <param name="args"></param>
        private void OnNoahMobileChanged(IBusinessAPIEventArg args)
        {
            try
            {
                // The UI work runs on its own thread, which marshals to the dispatcher. A failure
                // to start the thread shows the BusinessAPI error box.
                Thread syncthread = new Thread(UpdateUIOnNoahMobileChangedEvent);
                syncthread.Start(args);
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnNoahMobileChanged(): " + ex);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }

        }

        private void OnGlobalClientSettingsChanged(IBusinessAPIEventArg args)
        {
            try
            {
                Thread syncthread = new Thread(UpdateUIOnGlobalClientSettingsChanged);
                syncthread.Start(args);
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnGlobalClientSettingsChanged(): " + ex);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }
        }

        /// <summary>
        /// Method called when an action has been added.
        /// </summary>
        /// <param name="args"></param>
        private void OnActionAdded(IBusinessAPIEventArg args)
        {
            try
            {
                Thread syncthread = new Thread(UpdateUIOnActionEvent);
                syncthread.Start(args);
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnActionAdded(): " + ex);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }
        }

        /// <summary>
        /// Helper method to avoid a lot of foreach, and 5 BusinessAPI calls every time something minor occurs
        /// </summary>
        /// <param name="args">arguments containing the ids of relevant items</param>
        /// <returns>Action</returns>
        private Privevex.Noah.BusinessAPI.Action GetActionFromSession(IBusinessAPIEventArg args)
        {
            try
            {
                // Searches the current patient's sessions for the event's session ID and action
                // ID. It returns null when nothing matches, or after an error, which also shows an
                // error box.
                foreach (Session session in _businessServer.CurrentPatient.Sessions)
                {
                    if (session.ID == args.SessionId)
                    {
                        foreach (Privevex.Noah.BusinessAPI.Action action in session.Actions)
                        {
                            if (action.ID == args.ActionId)
                            {
                                return action;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.GetActionFromSession(): " + ex);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }
            return null;
        }

        /// <summary>
        /// Method called when an Action has been deleted.
        /// </summary>
        /// <param name="args"></param>
        private void OnActionRemoved(IBusinessAPIEventArg args)
        {
            try
            {
                // Uses the same handler as added actions. When the action can no longer be found,
                // action is null and only the session browser reloads.
                Thread syncthread = new Thread(UpdateUIOnActionEvent);
                syncthread.Start(args);
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel::OnActionRemoved():" + ex);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }
        }

        /// <summary>
        /// Method called when an action has been updated.
        /// </summary>
        /// <param name="args"></param>
        private void OnActionUpdated(IBusinessAPIEventArg args)
        {
            try
            {
                Thread syncthread = new Thread(UpdateUIOnActionEvent);
                syncthread.Start(args);
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnActionUpdated():" + ex);
                ShowExceptionErrorMessage("noah4GuiExceptionReceivedFromBAPI");
            }
        }
        #endregion Noah Callback handlers
        /// <summary>
        /// Called when current patient is no longer relevant.
        /// 
        /// Will ensure all GUI is hidden from the user.
        /// </summary>
        private void NoActivePatient()
        {
            // Clears the list's active and highlighted patient, reloads the start page, and closes
            // any open fast-view window.
            _PatientListControlViewModel.SetNoActivePatient();
            _PatientListControlViewModel.SetHighlightedPatient(null);
            _StartPageControlViewModel.LoadPatients();

            if (_SessionBrowserControlViewModel.FastViewWindow != null && !_SessionBrowserControlViewModel.FastViewWindow.IsClosed)
            {
                _SessionBrowserControlViewModel.FastViewWindow.Window.Close();
            }
        }

        /// <summary>
        /// Called when X on patientbanner control is clicked
        /// </summary>
        /// <param name="sender">The object triggering the event raise</param>
        private void OnPatientBannerCloseEventHandler(object sender)
        {
            try
            {
                // Tests the stored _sender of the last patient-change event, not the sender
                // argument. When that change came from the patient list, only the patient is
                // cleared.
                if (_sender as PatientListControlViewModel != null) //Event called from patientlist control
                {
                    NoActivePatient();
                }
                else
                {
                    // Otherwise an ID-0 patient is sent through the normal change path. That
                    // releases the server patient and hides the patient views, and the start page
                    // then drops its highlight and reloads.
                    PatientManagerEventArgs args =
                        new PatientManagerEventArgs(
                            new BusinessSystemExternalControlsLibrary.Patient() { ID = 0 });//entire point of calling this with a nonvalid patientid is to unload the banner and conact info control
                    OnRecentActivePatientChangedEventHandler(this._sender, args);
                    _StartPageControlViewModel.HighlightedIndex = -1;
                    _StartPageControlViewModel.LoadPatients();
                }
            }
            catch (Exception e)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnPatientBannerCloseEventHandler():" + e);
            }
        }

        private void OnRecentActivePatientChangedEventHandler(object sender, PatientManagerEventArgs args)
        {
            try
            {
                // Start-page selection handler: null arguments or a null patient are ignored. The
                // sender is remembered for OnActivePatientChanged.
                if (args == null)
                    return;

                if (args.ActivePatient == null)
                    return;

                this._sender = sender;
                OnActivePatientChanging(args);
            }
            catch (Exception e)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnRecentActivePatientChanged():" + e);

                throw;
            }
        }

        private void OnActivePatientChangedEventHandler(object sender, PatientManagerEventArgs args)
        {
            try
            {
                if (args == null)
                    return;

                this._sender = sender;

                // A missing patient falls back to the list's active patient. The comment panel's
                // visibility is then read again from the field setup.
                if (args.ActivePatient == null)
                    args.ActivePatient = _PatientListControlViewModel.ActivePatient;

                if (args.ActivePatient != null)
                    OnActivePatientChanging(args);

                if (!IsPatientCommentsActive())
                {
                    _CommentBoxControlViewModel.CommentsVisible = false;
                }
                else
                {
                    _CommentBoxControlViewModel.CommentsVisible = true;
                }

            }
            catch (Exception e)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel::OnActivePatientChangedEventHandler():" + e);

                throw;
            }
        }

        /// <summary>
        /// Raises PatientSelected, or changes the active patient in a separate thread if no one listens.
        /// </summary>
        /// <param name="args"></param>
        private void OnActivePatientChanging(PatientManagerEventArgs args)
        {
            // With no subscriber, the switch is done here on a new thread. With subscribers, they
            // receive only the patient ID, and nothing else happens here.
            if (PatientSelected == null || PatientSelected.GetInvocationList().Length == 0)
            {

                Thread syncthread = new Thread(OnActivePatientChanged);
                syncthread.Start(args);
            }
            else
            {
                PatientSelected?.Invoke(this, new PatientSelectedEventArgs() { PatientId = args.ActivePatient.ID });
            }
        }

        /// <summary>
        /// called from when an active patient is changed event is received.
        /// </summary>
        /// <param name="param">contains the active patient</param>
        private void OnActivePatientChanged(object param)
        {
            try
            {
                // Runs on a worker thread. The order is: disable the report menus, save pending
                // comments, show busy, fetch the patient, take the server lock, then update the
                // views on the dispatcher.
                var args = param as PatientManagerEventArgs;

                if (args == null)
                    return;

                //PatientListChanged
                var isPatientListChanged = (_sender as PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel != null);

                // Comments are saved before the server switches patient, while the comment box
                // still belongs to the patient being left.
                DisablePrintReportMenus();
                SaveComments();
                StartStopProgressBar(true);

                //get new patient, but only if different patient is requested.
                BusinessSystemExternalControlsLibrary.Patient patient = new BusinessSystemExternalControlsLibrary.Patient();
                int newPatientId = args.ActivePatient.ID;
                // ID 0 means deselect. No patient is fetched, and the empty Patient object is
                // used.
                if (newPatientId != 0)
                {
                    _patientManager.GetPatient(newPatientId, ref patient);
                }
                //test get patient lock before changing patientdata. 
                int lockingUserId = 0;
                bool openPatientDataIsOk;
                // The lock is requested only on a real change. From none to 0 nothing happens;
                // none to N and A to N request N; the same patient keeps its lock. Going from a
                // patient to 0 calls SetCurrentPatientID(0).
                if (_businessServer.CurrentPatient == null)
                {
                    if (newPatientId == 0)
                    {
                        openPatientDataIsOk = true;
                    }
                    else
                    {
                        openPatientDataIsOk = _businessServer.SetCurrentPatientID(newPatientId, out lockingUserId);
                    }
                }
                else if (_businessServer.CurrentPatient.Id != newPatientId)
                {
                    openPatientDataIsOk = _businessServer.SetCurrentPatientID(newPatientId, out lockingUserId);
                }
                else
                {
                    openPatientDataIsOk = true;
                }

                this.Dispatcher.InvokeIfRequired(() =>
                {
                    // If the lock is refused, the user is told who holds it, and the list's
                    // selection is rolled back when the list started the change. Nothing else is
                    // updated.
                    if (openPatientDataIsOk == false)
                    {
                        //the user clicked an patient in a context that is not the patientlistcontrol (fx: in the session browser). We need to rollback the patientlist. We just need one event (bussines event always called when server lock the patient)

                        ShowMesssageOnPatientLocked(lockingUserId);
                        if (isPatientListChanged)
                        {
                            this._PatientListControlViewModel.RaiseRollbackPatientSelectionEvent();
                        }
                        return;
                    }

                    //be carefull, as this clears selection on normal patientlist, and hides the ability to do multi-deletes, etc. 
                    if (!isPatientListChanged)
                    {
                        // Only a change started outside the list rewrites the list's active
                        // patient.
                        _PatientListControlViewModel.ActivePatient = patient;
                    }

                    SetStatusBar(args);

                    // Deselecting hides the patient views and stops the busy indicator.
                    if (newPatientId == 0) //is deselecting patient, then just hide all patient data.
                    {

                        HidePatientData();
                        StartStopProgressBar(false);


                    }
                    else
                    {
                        // For a new patient, the sequence is: banner, content area, full refresh,
                        // comments, contact fields and categories, and then the list highlight
                        // when the list started the change.
                        SetPatientBanner(patient);
                        ShowContents();
                        UpdateUI(null);
                        if (_CommentBoxControlViewModel != null)
                        {
                            _CommentBoxControlViewModel.LoadComments();
                        }
                        _ContactInfoControlViewModel.ActivePatient = patient;
                        var patientFieldSetup = new PatientFieldsSetupControlViewModel(this._businessServer, null, 0, false, _noahUserRights);

                        _ContactInfoControlViewModel.GetFieldsValues(patientFieldSetup.NormalPatientFields);
                        _ContactInfoControlViewModel.CategoriesSelected = patientFieldSetup.GetCategoriesForPatient(patient.ID);

                        if (isPatientListChanged)
                        {
                            _PatientListControlViewModel.SetHighlightedPatient(patient);
                        }
                    }
                }, DispatcherPriority.DataBind);
                // Runs after the dispatcher step: stop busy, enable printing by rights and
                // audiogram presence, and allow audiogram launch by the view right.
                StartStopProgressBar(false);
                EnablePrinting();
                _LatestAudiogramControlViewModel.CanLaunchAudiogramAction = _noahUserRights.ViewNoahRelatedActions;
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModelMainWindowViewModel.OnActivePatientChanged() " + e);
            }
        }

        /// <summary>
        /// Simplify syntax across several methods
        /// </summary>
        /// <param name="isAnimate"></param>
        private void StartStopProgressBar(bool isAnimate)
        {
            // Marshals the busy flag to the dispatcher so that worker threads can call this
            // method.
            this.Dispatcher.InvokeIfRequired(() =>
            {
                View.IsProcessing = isAnimate;
            }, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// allow to update the banner from an external context. I.e: To correct issue with virtual lists, and sessionbrowser not being able to play nicely with the "detail" view in the patient list control. (Show patient details, but this sets the patient banner as well, and we need to know this)
        /// </summary>
        private void SetPatientBanner(BusinessSystemExternalControlsLibrary.Patient patient)
        {
            // A null patient leaves the banner as it was.
            if (patient != null)
            {
                _patientBannerControlViewModel.Init(patient);
            }
        }

        /// <summary>
        /// Changes the text on the statusbar to the active patient.
        /// </summary>
        /// <param name="args"></param>
        private void SetStatusBar(PatientManagerEventArgs args)
        {
            // No patient, or ID 0, shows the localized no-active-patient text. Otherwise the
            // status bar shows "LastName, FirstName".
            if (args.ActivePatient == null || args.ActivePatient.ID == 0)
            {
                _StatusBarControlViewModel.PatientName = DefaultConfigurationData.GetResourceByName("MiscRes:tbNoActivePatient");
            }
            else
            {
                _StatusBarControlViewModel.PatientName = string.Format("{0}, {1}", args.ActivePatient.LastName, args.ActivePatient.FirstName);
            }
        }

        /// <summary>
        /// Method used to force saving of comments in separate thread
        /// </summary>
        private void SaveComments()
        {
            // The comment box saves on the dispatcher, and nothing happens before it has been
            // created.
            this.Dispatcher.InvokeIfRequired(() =>
            {
                if (_CommentBoxControlViewModel != null)
                {
                    _CommentBoxControlViewModel.SaveComments();
                }
            }, DispatcherPriority.DataBind);

        }

        /// <summary>
        /// Sets ui property
        /// </summary>
        /// <param name="obj"></param>
        private void OnMenuShowArchivedActionsCommand(object obj)
        {
            try
            {
                // Copies the menu's check state into the session browser and reloads it.
                _SessionBrowserControlViewModel.ShowArchivedActions = _MenuBarControlViewModel.IsShowArchivedActionsChecked;
                _SessionBrowserControlViewModel.Reload();
            }
            catch (Exception e)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnMenuShowArchivedActionsCommand():" + e);
                ShowExceptionErrorMessage();
            }

        }

        /// <summary>
        /// Event handler for setting for Show Fast Views
        /// </summary>
        private void OnMenuShowFastViewsCommand(object obj)
        {
            try
            {
                // Applies the fast-view setting and also stores it in the settings.
                _SessionBrowserControlViewModel.ShowFastViews = _MenuBarControlViewModel.IsShowFastViewsChecked;
                _SessionBrowserControlViewModel.Reload();
                _businessSystemSettings.UpdateShowFastViews(_MenuBarControlViewModel.IsShowFastViewsChecked);
            }
            catch (Exception e)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnMenuShowFastViewsCommand():" + e);
                ShowExceptionErrorMessage();
            }
        }


        /// <summary>
        /// Event handler for setting for Enable Fast Views
        /// test if enable ... then perform sideffect for show 
        /// </summary>
        private void OnMenuEnableFastViewsCommand(object obj)
        {
            try
            {
                // Enabling fast views reuses the show handler.
                OnMenuShowFastViewsCommand(null);
            }
            catch (Exception e)
            {
                log4net.l.log.Debug("PatientBrowser.ViewModel.MainWindowViewModel.OnMenuEnableFastViewsCommand():" + e);
                ShowExceptionErrorMessage();
            }
        }

        private void IsShowAllPatientsChanged(object sender)
        {
            if (_StartPageControlViewModel == null)
                return;

            // sender is the new check state as a boxed bool. The start page width follows it: 650
            // when checked, 350 when not.
            if ((bool)sender)
            {
                _StartPageControlViewModel.StartPageWith = 650;
            }
            else
            {
                _StartPageControlViewModel.StartPageWith = 350;
            }
        }

        private void IsSearchingChanged(object sender)
        {
            // The patient count is shown while searching and hidden otherwise.
            if ((bool)sender)
            {
                _StatusBarControlViewModel.ShowPatientsInList = Visibility.Visible;
            }
            else
            {
                _StatusBarControlViewModel.ShowPatientsInList = Visibility.Hidden;
            }
        }

        private void _PatientListControlViewModel_NumberOfPatiensChangedEvent(object sender)
        {
            // sender carries the count text. A non-string sender gives null.
            _StatusBarControlViewModel.NumberOfPatients = sender as string;
        }

        /// <summary>
        /// Background load of newscontents.
        /// </summary>
        private void LoadNewsContents()
        {
            // The worker thread sets the width, requests the live news, and then chooses the
            // online stream or the offline file on the dispatcher.
            new Thread(() =>
            {
                // Called on the worker thread; it reads View and writes the start page model.
                SetStartPageWidth();

                var newsAddress = new NoahNewsAddress(_businessServer.LanguageID);
                var responseStream = RequestNewsContentsStream(newsAddress);

                // The stream is handed over on the dispatcher. A null stream selects the offline
                // contents.
                this.Dispatcher.InvokeIfRequired(() =>
                {
                    if (AreOnlineContentsAvailable(responseStream))
                    {
                        SetOnlineContents(responseStream);
                    }
                    else
                    {
                        SetOfflineContents(newsAddress);
                    }
                }, DispatcherPriority.Normal);
            }).Start();
        }

        /// <summary>
        /// Get offline news contents.
        /// </summary>
        /// <param name="newsAddress"></param>
        private void SetOfflineContents(NoahNewsAddress newsAddress)
        {
            _StartPageControlViewModel.IsOnline = false;

            var newsPath = newsAddress.OfflineNewsPath;
            // When the language-specific offline file is missing, the English (US) news file from
            // the install folder is used instead.
            if (!File.Exists(newsPath))
            {
                newsPath = LoadFallbackOfflineNewsPath();
            }

            _StartPageControlViewModel.NewsPathOrUrl = newsPath;

            log4net.l.log.DebugFormat("LoadNewsContents(): Internet connection problem");
        }

        /// <summary>
        /// Set online contents.
        /// </summary>
        /// <param name="stream"></param>
        private void SetOnlineContents(System.IO.Stream stream)
        {
            _StartPageControlViewModel.IsOnline = true;
            _StartPageControlViewModel.NewsPathOrUrl = stream;
        }

        /// <summary>
        /// Sets view width
        /// </summary>
        private void SetStartPageWidth()
        {
            // 650 with show-all, 350 without.
            _StartPageControlViewModel.StartPageWith = View.IsShowAllPatientsChecked ? 650 : 350;
        }

        /// <summary>
        /// Special case used when Internet and offline news contents are not available.
        /// </summary>
        /// <returns></returns>
        private string LoadFallbackOfflineNewsPath()
        {
            return Path.Combine(PRIVEVEX.Noah.CommonUtil.Util.GetNoah4InstallationPath(), NoahNewsFileNameConstants.ENGLISH_UNITED_STATES);
        }

        private bool AreOnlineContentsAvailable(System.IO.Stream responseStream)
        {
            // A null response stream is the only condition treated as offline.
            return responseStream != null;
        }

        /// <summary>
        /// Requests the live news contents as a stream.
        /// </summary>
        /// <param name="newsAddress"></param>
        /// <returns></returns>
        private Stream RequestNewsContentsStream(NoahNewsAddress newsAddress)
        {
            // Requests the live news URL together with the fixed news identifier constant.
            var newsWebRequest = new NoahNewsWebRequest();
            return newsWebRequest.RequestStream(newsAddress.LiveNewsUrl, NoahNewsIdentifierConstants.PRIVEVEX_NEWS_IDENTIFIER);
        }

        /// <summary>
        /// Hide all controls not part of welcome screen.
        /// </summary>
        private void HidePatientData()
        {
            // Unlike HideContents, this leaves the column widths unchanged.
            View.IsContentAreaVisible = Visibility.Collapsed;
            View.IsWelcomeScreenVisible = Visibility.Visible;
        }

        private ThreadSafeObservableCollection<Noah4MessageModel> GetLastUnresolvedCriticalAndSevereMessages()
        {
            try
            {
                var setReturnNrOfMessagesTo0 = 0;
                var criticalOrSevereMessages = DatabaseCommandHandler(new Noah4SystemCommand
                {
                    Command = Noah4SystemCommandEnum.GetActiveMessagesByMessageGroup,
                    Data = setReturnNrOfMessagesTo0
                }) as List<Noah4Message>;

                // Keeps severities 1 and 2 only. A null answer becomes an empty list.
                var unresolvedCriticalAndSevereMessages = criticalOrSevereMessages?.Where(m => m.Severity == 1 || m.Severity == 2).ToList() ?? new List<Noah4Message>();

                string fileName = BusinessAPI.GetNoahProperties().ManagedDbName;
                // The database-size message is kept only when the database file name contains
                // NOAHDATABASECORECE.DLL, in any letter case. Otherwise its first occurrence is
                // removed.
                if (fileName == null || !fileName.ToUpper().Contains("NOAHDATABASECORECE.DLL"))
                {
                    foreach (var item in unresolvedCriticalAndSevereMessages)
                    {
                        if (item.MessageID.Equals("DbSizeCriticalMessage"))
                        {
                            // The loop breaks right after Remove, because continuing a foreach
                            // over a list that has just changed throws InvalidOperationException.
                            unresolvedCriticalAndSevereMessages.Remove(item);
                            break;
                        }
                    }
                }
                return ConvertToNoah4MessageModelCollection(unresolvedCriticalAndSevereMessages);
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("MainWindowViewModel.GetLastUnresolvedCriticalAndSevereMessages: ", ex);
                // Rethrown; at startup this ends setup through the catch in InitializeNoah.
                throw;
            }
        }

        private ThreadSafeObservableCollection<Noah4MessageModel> ConvertToNoah4MessageModelCollection(List<Noah4Message> criticalOrSevereMessages)
        {
            var models = new ThreadSafeObservableCollection<Noah4MessageModel>();
            foreach (var criticalOrSevereMessage in criticalOrSevereMessages)
            {
                models.Add(ConvertToNoah4MessageModel(criticalOrSevereMessage));
            }
            return models;
        }

        private Noah4MessageModel ConvertToNoah4MessageModel(Noah4Message noah4Message)
        {
            // The message and short-message IDs are turned into localized text.
            return new Noah4MessageModel
            {
                ID = noah4Message.ID,
                MessageID = GetText(noah4Message.MessageID),
                MessageGroup = noah4Message.MessageGroup,
                ShortMessageID = GetText(noah4Message.ShortMessageID),
                ReportDateTime = noah4Message.ReportDateTime,
                Severity = noah4Message.Severity
            };
        }

        private string GetText(string resourceId)
        {
            // Text containing a bracketed token has it replaced from the server configuration.
            // "Used [value] of space" becomes "Used " + value + " of space"; only "value" and
            // "link" are known, and other tokens become empty.
            string value = Text.Get("MessageRes:" + resourceId);
            if (value.Contains("["))
            {
                char[] delimiterChars = { '[', ']' };
                var tokens = value.Split(delimiterChars);
                value = tokens[0] + GetValueFromConfig(tokens[1]) + tokens[2];
            }
            return value;
        }

        private string GetValueFromConfig(string str)
        {
            var profile = "NoahServerService.exe.config";
            // Reads the ProcentageSettings section from the server service's config file in the
            // common application data folder, opened as a mapped exe configuration.
            var configPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(@"PRIVEVEX" + Path.DirectorySeparatorChar + "Noah" + Path.DirectorySeparatorChar + "ConfigFiles" + Path.DirectorySeparatorChar + "{0}", profile));
            var configMap = new ExeConfigurationFileMap { ExeConfigFilename = configPath };
            Configuration configFile = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
            var procentageSettings = (AppConfigProcentage)configFile.Sections.Get("ProcentageSettings");

            if (str == "value")
                return procentageSettings.Value;

            if (str == "link")
                return procentageSettings.Link;

            return string.Empty;
        }


        /// <summary>
        /// Handles communication with BusinessAPI using DatabaseCommandHandler in BAPI.
        /// </summary>
        /// <param name="cmd">The Noah4SystemCommand to send to Server</param>
        /// <returns>response or error object from BAPI</returns>
        object DatabaseCommandHandler(object cmd)
        {
            // HandleNoahDataWrapper replaces the passed object with the response, which is
            // returned. Without a server object, the result is null.
            if (_businessServer != null)
            {
                var dataObj = cmd;
                _businessServer.HandleNoahDataWrapper(ref dataObj);

                return dataObj;
            }
            return null;
        }

        string GetUserName(int userID)
        {
            var username = string.Empty;
            // IDs of 0 or below give an empty name. Any other ID goes to the user manager.
            if (userID > 0)
            {
                username = _userManager.GetUser(userID).UserName;
            }
            return username;
        }

        /// <summary>
        /// Replace the noahaudiogram profile with a version that matches the language resources.
        /// This is because the noah 3 audiogram sets some decimal rules that are region language specific
        /// This function was written because Audiogram had to use Noah 3 version of NoahAud rather than just the version containing the language resources of Noah 3.
        /// Alternatively Noah 3 - 3.6 - serves plugin components to Noah4, which may be odd... The plugin command queue in Noah 3 is not 100% thread senstive.
        /// </summary>
        /// <param name="regioncode"></param>
        internal static void SetNoahAudiogramProfile(int regioncode)
        {
            try
            {
                // The install directory comes from the local-machine registry. A missing key or
                // value is logged, and nothing is copied.
                using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PRIVEVEX\NOAH\Version 4"))
                {
                    if (k != null)
                    {
                        string noahinstalldir = k.GetValue("NoahInstallDir") as string;

                        if (noahinstalldir != null)
                        {
                            // Unknown region codes use the profile stored under 2057.
                            if (!noahaud3profiles.ContainsKey(regioncode))
                            {
                                regioncode = 2057; //didnt find matching language, fallback to UK
                            }

                            noahinstalldir = Path.Combine(noahinstalldir, "NoahAudiogramProfiles", noahaud3profiles[regioncode]);

                            if (File.Exists(noahinstalldir))
                            {
                                // On 64-bit Windows, the 32-bit Common Files folder is used.
                                string commonprogramfilespath = Environment.Is64BitOperatingSystem ? Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86) : Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                                commonprogramfilespath = Path.Combine(commonprogramfilespath, "Privevex Shared", "Profiles", "Default.Profile");
                                // The profile is copied only over an existing Default.Profile. A
                                // missing destination is logged at debug level.
                                if (File.Exists(commonprogramfilespath))
                                {
                                    File.Copy(noahinstalldir, commonprogramfilespath, true);
                                }
                                else
                                {
                                    if (log4net.l.log.IsDebugEnabled)
                                    {
                                        log4net.l.log.DebugFormat("MainWindowViewModel.SetNoahAudiogramProfile: Destination path dont exist.  {0}", commonprogramfilespath);
                                    }
                                }
                            }
                            else
                            {
                                if (log4net.l.log.IsDebugEnabled)
                                {
                                    log4net.l.log.DebugFormat("MainWindowViewModel.SetNoahAudiogramProfile: No NoahAud 3 on this installation. : {0}", noahinstalldir);
                                }
                            }
                        }
                        else
                        {
                            log4net.l.log.Error("MainWindowViewModel.SetNoahAudiogramProfile: Missing Registry Value : HKEY_LOCALMACHINE\\SOFTWARE\\PRIVEVEX\\NOAH\\Version 4 : NoahInstallDir");
                        }
                    }
                    else
                    {
                        log4net.l.log.Error(@"MainWindowViewModel.SetNoahAudiogramProfile: Missing Registry key : HKEY_LOCALMACHINE\SOFTWARE\PRIVEVEX\NOAH\Version 4");
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, for example denied file access, is logged only at debug level.
                if (log4net.l.log.IsDebugEnabled)
                {
                    log4net.l.log.DebugFormat("MainWindowViewModel.SetNoahAudiogramProfile: Exception {0}", e);
                }
            }
        }

        /// <summary>
        /// Enables the print menus, depending on the user rights and the selected patients.
        /// </summary>
        private void EnablePrinting()
        {
            // This method only enables menus; DisablePrintReportMenus turns them off at the start
            // of each patient change. A null selection enables nothing.
            if (_PatientListControlViewModel._selectedPatients != null)
            {
                if (_PatientListControlViewModel._selectedPatients.Count > 0 && _noahUserRights.PrintClientDemographicData == Visibility.Visible)
                {
                    _MenuBarControlViewModel.IsPatientDataPrintEnabled = true;
                }
                if (_noahUserRights.PrintNoahRelatedActions == Visibility.Visible && HasPatientAudiogramAction())
                {
                    _MenuBarControlViewModel.IsPatientReportTwoEnabled = true;
                    _MenuBarControlViewModel.IsPatientReportOneEnabled = true;
                    _MenuBarControlViewModel.IsPatientReportSpeechEnabled = true;
                }
            }
        }

        /// <summary>
        /// Checks whether the current patient has an audiogram action.
        /// </summary>
        private bool HasPatientAudiogramAction()
        {
            bool found = false;
            // No patient, or ID 0, gives false. Otherwise the scan stops at the first AudioConfig
            // action.
            if (_businessServer.CurrentPatient == null || _businessServer.CurrentPatient.Id == 0)
            {
                return found;
            }
            if (_businessServer.CurrentPatient.Sessions != null)
            {
                foreach (Session session in _businessServer.CurrentPatient.Sessions)
                {
                    if (session.Actions != null)
                    {
                        foreach (Privevex.Noah.BusinessAPI.Action action in session.Actions)
                        {
                            if (action.DataType.Code == (short)DataTypeEnum.AudioConfig)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }
            return found;
        }

        private void DisablePrintReportMenus()
        {
            _MenuBarControlViewModel.IsPatientReportTwoEnabled = false;
            _MenuBarControlViewModel.IsPatientReportOneEnabled = false;
            _MenuBarControlViewModel.IsPatientDataPrintEnabled = false;
            _MenuBarControlViewModel.IsPatientReportSpeechEnabled = false;
        }

        private string GetServerNameFormatted()
        {
            // NoahES gives "NoahES " plus the tenant friendly name, a remote server gives its
            // location, and localhost gives this machine's name.
            bool isConnectedToNoahES = BusinessAPI.GetNoahProperties() != null && BusinessAPI.GetNoahProperties().ServerType == NoahServerType.NoahES;
            if (isConnectedToNoahES)
            {
                return "NoahES " + GetFriendlyName();
            }
            if (_businessServer.ServerLocation.ToLower() != "localhost")
            {
                return _businessServer.ServerLocation;
            }
            return Environment.MachineName;
        }

        private string GetFriendlyName()
        {
            // The portal info list is scanned for TenantFriendlyName, and the result is empty when
            // it is absent.
            object result = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPortalInfos };
            result = DatabaseCommandHandler(result);
            foreach (PortalInfo info in (List<PortalInfo>)result)
            {
                if (info.Name == "TenantFriendlyName")
                {
                    return info.Value;
                }
            }
            return "";
        }

        private string[] GetRunningModulesNames()
        {
            var runningModules = _businessServer.RunningModules;
            var modules = _businessServer.Modules;
            // Each running module gets its name by matching module IDs. Modules without a match
            // stay null in the array and are logged.
            string[] names = new string[runningModules.Count];
            for (int i = 0; i < runningModules.Count; i++)
            {
                int j;
                for (j = 0; j < modules.Count; j++)
                {
                    if (modules.Item(j).ModuleID == runningModules[i].ModuleID)
                    {
                        names[i] = modules.Item(j).Name;
                        break;
                    }
                }
                if (j == modules.Count)
                {
                    log4net.l.log.ErrorFormat("MainWindowViewModel.GetRunningModulesNames: Failed to find moduleid {0}in installed modules", runningModules[i].ModuleID);
                }
            }
            return names;
        }

        /// <summary>
        /// Shows who is locking the patient: the running modules or another user.
        /// </summary>
        private void ShowMesssageOnPatientLocked(int userID)
        {
            int errorId;
            string errorText;
            string errorTitle;
            string message;
            // User ID 0 from the lock request means modules hold the patient, so the message lists
            // the running modules. Any other ID names that user.
            if (userID == 0)
            {
                PRIVEVEX.Noah.CommonUtil.Text.GetError("tbPatientLockedByModule", out errorId, out errorTitle, out errorText);
                message = string.Format("{0} {1}", errorId, errorText);
                message = message + Environment.NewLine + Environment.NewLine;
                string[] moduleNames = GetRunningModulesNames();
                for (int i = 0; i < moduleNames.Length; i++)
                {
                    message = message + "    " + moduleNames[i] + Environment.NewLine;
                }
            }
            else
            {
                PRIVEVEX.Noah.CommonUtil.Text.GetError("tbPatientLockedByUser", out errorId, out errorTitle, out errorText);
                string userName = GetUserName(userID);
                // The error text holds a {0} placeholder that receives the user name.
                message = errorId.ToString() + " " + string.Format(errorText, userName);
            }
            string title = "Noah 4 - " + errorTitle;
            CustomMessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
            log4net.l.log.Info("PatientBrowser.ViewModelMainWindowViewModel::OnActivePatientChanged() " + message);
            // Also stops the busy indicator, since the patient change is abandoned.
            StartStopProgressBar(false);
        }

        private string GetTooltipServerName()
        {
            // Builds "<part1> <friendly name> <part2> <server>", with localhost replaced by this
            // machine's name.
            return string.Format("{0} {1} {2} {3}",
                DefaultConfigurationData.GetResourceByName("MiscRes:txtServerNamePart1"),
                GetFriendlyName(),
                DefaultConfigurationData.GetResourceByName("MiscRes:txtServerNamePart2"),
                _businessServer.ServerLocation.ToLower() == "localhost" ? Environment.MachineName : _businessServer.ServerLocation);
        }

        /// <summary>
        /// Fills the about box with version and license information.
        /// </summary>
        private void InitializeAboutBox(BusinessAPI businessApi)
        {
            // Each about-box text is "<label>: <value>", with the label taken from resources.
            LicenseInfo licenseInfo = businessApi.LicenseInfo;
            Copyright = GetCopyright();
            NoahVersion = GetNoahVersion();
            Name = string.Format("{0}: {1} {2}", DefaultConfigurationData.GetResourceByName("MiscRes:tbName"), licenseInfo.EndUserFirstName, licenseInfo.EndUserLastName);
            Company = string.Format("{0}: {1}", DefaultConfigurationData.GetResourceByName("MiscRes:tbCompany"), licenseInfo.EndUserCompany);
            SerialNo = string.Format("{0}: {1}", DefaultConfigurationData.GetResourceByName("MiscRes:tbSerialNo"), licenseInfo.N3SerialNumber);
            LicenseType = string.Format("{0}: {1}", DefaultConfigurationData.GetResourceByName("MiscRes:tbLicenseType"), GetLicenseType(licenseInfo.N3LicenseType));
            // Days left is set only when it is non-zero. Otherwise it keeps its empty default.
            if (licenseInfo.N3DaysLeft != 0)
            {
                DaysLeft = string.Format("{0}: {1}", DefaultConfigurationData.GetResourceByName("MiscRes:tbDaysLeft"), licenseInfo.N3DaysLeft);
            }
            if (BusinessAPI.GetNoahProperties().ServerType == NoahServerType.NoahES)
            {
                NoahESLogoVisibility = Visibility.Visible;
            }
            else
            {
                NoahESLogoVisibility = Visibility.Collapsed;
            }
        }

        private string GetNoahVersion()
        {
            NoahProperties noahProperties = BusinessAPI.GetNoahProperties();
            string versionFormat = DefaultConfigurationData.GetResourceByName("MiscRes:tbNoahVersion");
            // The version is "major.minor.build", with the private part as the build number. Both
            // go into the resource string's two placeholders.
            string version = noahProperties.ClientVersion.FileMajorPart.ToString() + "." + noahProperties.ClientVersion.FileMinorPart.ToString() + "." + noahProperties.ClientVersion.FileBuildPart.ToString();
            string build = noahProperties.ClientVersion.FilePrivatePart.ToString();
            return string.Format(versionFormat, version, build);
        }

        private string GetCopyright()
        {
            // The fixed year literal in the resource text is replaced with the current year.
            string copyrightYear = "2010";
            return DefaultConfigurationData.GetResourceByName("MiscRes:tbCopyright").Replace(copyrightYear, DateTime.Now.Year.ToString());
        }

        private string GetLicenseType(short licenseType)
        {
            string licenseTypeName;
            // A missing code leaves licenseTypeName null, which appears empty in the formatted
            // text.
            _licenseTypeDict.TryGetValue(licenseType, out licenseTypeName);
            return licenseTypeName;
        }

        /// <summary>
        /// Saves the view settings of the user and the comments.
        /// </summary>
        public void SaveDataAndUISettings(Rect restoreBounds, WindowState winState)
        {
            try
            {
                // The layout is written only when View reports a change. Comments are saved in
                // every case.
                if (View.IsViewChanged && _viewSettingsFromDB != null)
                {
                    _viewSettingsFromDB.IsContactInfoBoxExpanded = View.IsContactInfoControlExpanded;
                    _viewSettingsFromDB.IsDevicesBoxExpanded = View.IsDevicesControlExpanded;
                    _viewSettingsFromDB.IsCommentBoxExpanded = View.IsCommentsControlExpanded;
                    _viewSettingsFromDB.IsShowAllPatientsChecked = View.IsShowAllPatientsChecked;
                    _viewSettingsFromDB.IsCheckedDetailView = View.IsCheckedDetailView;
                    _viewSettingsFromDB.IsCheckedListView = View.IsCheckedListView;
                    _viewSettingsFromDB.WinState = winState;
                    _viewSettingsFromDB.RestoreBounds = restoreBounds;
                    _viewSettingsFromDB.Save();
                }
                SaveComments();
            }
            catch (Exception e)
            {
                log4net.l.log.Error("PatientBrowser.ViewModelMainWindowViewModel.SaveUISettings() " + e);
            }
        }

        /// <summary>
        /// Shows the generic localized error box. The overload below takes the error key as a
        /// parameter.
        /// </summary>
        private void ShowExceptionErrorMessage()
        {
            int errorId;
            string errorTitle;
            string errorText;
            PRIVEVEX.Noah.CommonUtil.Text.GetError("noah4GUIEncounteredAnException", out errorId, out errorTitle, out errorText);
            CustomMessageBox.Show(errorText, errorTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void ShowExceptionErrorMessage(string errorMessageToShow)
        {
            int errorId;
            string errorTitle;
            string errorText;
            PRIVEVEX.Noah.CommonUtil.Text.GetError(errorMessageToShow, out errorId, out errorTitle, out errorText);
            CustomMessageBox.Show(errorText, errorTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Command that updates the patient list.
        /// </summary>
        public ICommand UpdatePatientListCommand
        {
            get
            {
                // Created on first access and reused afterwards. Each command property below
                // follows the same pattern.
                if (_updatePatientListCommand == null)
                {
                    _updatePatientListCommand = new DelegateCommand<object>(OnUpdatePatientListCommand);
                }

                return _updatePatientListCommand;
            }
        }

        public ICommand ShowAdvancedSearchCommand
        {
            get
            {
                if (_showAdvancedSearchCommand == null)
                {
                    _showAdvancedSearchCommand = new DelegateCommand<object>(OnShowAdvancedSearchCommand);
                };

                return _showAdvancedSearchCommand;
            }
        }

        public ICommand OpenLatestAudiogramCommand
        {
            get
            {
                if (_openLatestAudiogramCommand == null)
                {
                    _openLatestAudiogramCommand = new DelegateCommand<object>(OnOpenLatestAudiogramCommand);
                };

                return _openLatestAudiogramCommand;
            }
        }

        public ICommand ShiftToLeftViewCommand
        {
            get
            {
                if (_shiftToLeftViewCommand == null)
                {
                    _shiftToLeftViewCommand = new DelegateCommand<object>(OnShiftToLeftViewCommand);
                };

                return _shiftToLeftViewCommand;
            }
        }

        public ICommand ShiftToRightViewCommand
        {
            get
            {
                if (_shiftToRightViewCommand == null)
                {
                    _shiftToRightViewCommand = new DelegateCommand<object>(OnShiftToRightViewCommand);
                };

                return _shiftToRightViewCommand;
            }
        }

        public ICommand PrintPatientDataCommand
        {
            get
            {
                if (_printPatientDataCommand == null)
                {
                    _printPatientDataCommand = new DelegateCommand<object>(OnPrintPatientDataCommand);
                }
                return _printPatientDataCommand;
            }
        }

        public ICommand AddNewPatientCommand
        {
            get
            {
                if (_addNewPatientCommand == null)
                {
                    _addNewPatientCommand = new DelegateCommand<object>(OnAddNewPatientCommand);
                };

                return _addNewPatientCommand;
            }
        }

        public ICommand LaunchModuelUsingShortCutKeyCommand
        {
            get
            {
                if (_launchModuelUsingShortCutKeyCommand == null)
                {
                    _launchModuelUsingShortCutKeyCommand = new DelegateCommand<object>(OnLaunchModuelUsingShortCutKeyCommand);
                };

                return _launchModuelUsingShortCutKeyCommand;
            }
        }

        public ICommand SelectPatientFromBrowserCommand
        {
            get
            {
                if (_selectPatientFromBrowserCommand == null)
                {
                    _selectPatientFromBrowserCommand = new DelegateCommand<object>(OnSelectPatientFromBrowserCommand);
                };

                return _selectPatientFromBrowserCommand;
            }
        }



        /// <summary>
        /// Action used for battery conservation
        /// </summary>
        public Action<object> WindowStateChangedAction { get; private set; }

        public bool bAllowed2CloseApplication = true;

        /// <summary>
        /// Asks the user whether the conflicting imported patients should be resolved.
        /// </summary>
        /// <returns></returns>
        public MessageBoxResult ShowUnresolvedWelvoliaImports()
        {
            // Returns the user's OK or Cancel choice; only OK starts resolution in InitializeNoah.
            string MessageText = PRIVEVEX.Noah.CommonUtil.Text.Get("MiscRes:txtPatientImportConflict");
            string Title = PRIVEVEX.Noah.CommonUtil.Text.Get("MiscRes:tbPatientImportConflict");
            return CustomMessageBox.Show(MessageText, Title, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);

        }
        /// <summary>
        /// Field initializers run before the constructor body, so this lock object exists before
        /// InitializeNoah starts the timer.
        /// </summary>
        private object bPatientListShouldUpdateLock = new object();
    }
}
