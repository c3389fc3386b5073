/*
 * Acts as the main window's view model: it builds the status-bar and patient-list child view
 * models from a business API object and a patient manager, then keeps them in step with server
 * events and with list selection. Only the three-argument constructor runs this setup; the
 * parameterless one leaves every member null. `PatientUpdated` notifications only set a
 * lock-guarded flag, and a 30-second timer later clears that flag and refreshes the list on the
 * dispatcher. `UpdatePatientList` refreshes at once. When the list selection changes, the patient
 * is reloaded and the status bar updated. In standalone mode the patient is then made current on
 * the server. Otherwise the choice goes back to the caller through `PatientSelected`, or the
 * dialog is closed.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using CommonControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using log4net;
using static log4net.l;
using PatientManagerControlsLibrary.ViewModel;
using PatientManagerServer;
using UserManager;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;

namespace PatientManagerGUI.ViewModel
{
    /// <summary>
    /// Signature of `PatientSelected`, which hands the chosen patient's ID to whoever is waiting
    /// for a selection.
    /// </summary>
    public delegate void PatientSelectedDelegate(object sender, PatientSelectedEventArgs args);

    /// <summary>
    /// Carries only the ID of the patient picked in the list.
    /// </summary>
    public class PatientSelectedEventArgs
    {
        public int PatientId;
    }

    /// <summary>
    /// Derives from `DependencyObject` so it can expose bindable dependency properties and use its
    /// `Dispatcher` to move work onto the UI thread.
    /// </summary>
    public class MainWindowViewModel : DependencyObject
    {
        #region Events

        /// <summary>
        /// Raised from `OnActivePatientChanged` only when the app was launched from outside or
        /// called back. If nothing is subscribed, the dialog result is set instead.
        /// </summary>
        public event PatientSelectedDelegate PatientSelected;

        #endregion 

        #region Data Members

        /// <summary>
        /// Typed as object with a null default, so any value can be bound.
        /// </summary>
        public static readonly DependencyProperty ActivePatientProperty = DependencyProperty.Register("ActivePatient", typeof(object), typeof(MainWindowViewModel), new UIPropertyMetadata(null));
        /// <summary>
        /// Drives the busy indicator and defaults to false; `StartStopProgressBar` sets it on the
        /// UI thread.
        /// </summary>
        public static readonly DependencyProperty IsProcessingProperty = DependencyProperty.Register("IsProcessing", typeof(bool), typeof(MainWindowViewModel), new UIPropertyMetadata(false));

        #region Noah Members

        /// <summary>
        /// Loads full patient records by ID for the status bar and for server-driven patient
        /// changes.
        /// </summary>
        private PatientManager _patientManager;
        private BusinessAPI _businessServer;
        /// <summary>
        /// Created once in `InitializeNoah` and passed into the patient-list view model.
        /// </summary>
        private PatientListFieldsSetupConfiguration _patientListFieldsSetupConfiguration;
        private UserManager.UserManager _userManager;
        /// <summary>
        /// Filled by `SetUserRights` and shared by reference with the patient-list view model, so
        /// the list binds to these values.
        /// </summary>
        private BindableUserRights _noahUserRights;
        #endregion

        #endregion
        #region Properties

        /// <summary>
        /// Shared by reference with both child view models, so the layout commands below change
        /// what all of them display.
        /// </summary>
        public ViewProperties View { get; set; }
        public PatientManagerStyleProperties StyleProperties { get; set; }

        #region Noah
        /// <summary>
        /// Built in `InitializeNoah`; its command properties are wired to this class's handlers.
        /// </summary>
        public StatusBarControlViewModel _StatusBarControlViewModel { get; set; }
        public PatientListControlViewModel _PatientListControlViewModel { get; set; }
        #endregion
        #region MVVM

        public object ActivePatient
        {
            get { return (object)GetValue(ActivePatientProperty); }
            set { SetValue(ActivePatientProperty, value); }
        }

        public bool IsProcessing
        {
            get { return (bool)GetValue(IsProcessingProperty); }
            set { SetValue(IsProcessingProperty, value); }
        }

        #endregion

        #endregion

        /// <summary>
        /// Leaves `View`, the child view models and the timer unset; callers that need a working
        /// window must use the other constructor.
        /// </summary>
        public MainWindowViewModel()
        {
        }

        public MainWindowViewModel(BusinessAPI businessServer, PatientManager patientManager,
            PatientManagerStyleProperties styleProperties)
        {
            InitializeNoah(businessServer, patientManager, styleProperties);
        }

        #region Noah
        /// <summary>
        /// Set when a `PatientUpdated` notification arrives; read and cleared by the timer handler
        /// and by `UpdatePatientList`.
        /// </summary>
        bool bPatientListShouldUpdate = false;
        /// <summary>
        /// Guards the flag, because notifications and the `System.Timers.Timer` callback can run on
        /// different threads.
        /// </summary>
        object bPatientListShouldUpdateLock = new object();

        /// <summary>
        /// Any exception is logged and swallowed here. The object can then be left half-built, for
        /// example with no timer running or no child view models.
        /// </summary>
        private void InitializeNoah(BusinessAPI businessServer, PatientManager patientManager,PatientManagerStyleProperties styleProperties)
        {
            try
            {
                _businessServer = businessServer;
                _patientManager = patientManager;
                View = new ViewProperties();
                View.IsBusinessSystemMode = false;
                View.IsPatientManagerMode = true;
                View.IsShowAllPatientsChecked = true;
                // Advanced search is switched on only when the server type is not `NoahServer`.
                View.IsAdvancedSearchEnabled = BusinessAPI.GetNoahProperties().ServerType != NoahServerType.NoahServer;
                StyleProperties = styleProperties;
                _userManager = new UserManager.UserManager(_businessServer, null);
                var userInfo = _userManager.GetUser(_businessServer.CurrentUser.UserID);
                // Must exist before `SetUserRights` runs, which writes into it.
                _noahUserRights = new BindableUserRights();
                SetUserRights(userInfo);
                _patientListFieldsSetupConfiguration = new PatientListFieldsSetupConfiguration(_businessServer);

                _businessServer.BusinessAPIEvent += OnNoahBusinessAPIEvent;
                string localName = _businessServer.ServerLocation;
                // Compared after trimming and lower-casing, so " LocalHost " also becomes the
                // machine name shown in the status bar.
                if ((localName.Trim().ToLower()).CompareTo("localhost") == 0)
                {
                    localName = System.Environment.MachineName;
                }
                // The initial caption is "First Last"; later updates from `SetStatusBar` use
                // "Last, First".
                String caption = _businessServer.CurrentPatient == null
                    ? DefaultConfigurationData.GetResourceByName("MiscRes:tbNoActivePatient")
                    : _businessServer.CurrentPatient.FirstName + " " +
                      _businessServer.CurrentPatient.LastName;
                
                var noahProperties = BusinessAPI.GetNoahProperties();
                bool isNoahES = noahProperties != null && noahProperties.ServerType == NoahServerType.NoahServer;


                var no4GetPatients = new Noah4GetPatients();
                // Patient count is a command run through `DatabaseCommandHandler` with
                // `SkipSendEvent` set. Its returned object is converted to int and shown as text.
                var numPats = Convert.ToInt32(DatabaseCommandHandler(new Noah4SystemCommand()
                    {Command = Noah4SystemCommandEnum.GetPatientsCount, Data = no4GetPatients, SkipSendEvent = true}));
                _StatusBarControlViewModel = new StatusBarControlViewModel
                {
                    IsConnectedToNoahES = isNoahES,
                    UserName = userInfo.UserName,
                    UserInitials = userInfo.Initials,
                    UserFullName = userInfo.Name,
                    ServerName = localName,
                    PatientName = caption,
                    NumberOfPatients = numPats.ToString(),
                    View = View,
                    StyleProperties = StyleProperties,
                    
                };
                // Each status-bar button is bound to a layout or dialog handler in this class.
                _StatusBarControlViewModel.ListViewCommand = new DelegateCommand<object>(OnListViewCommand);
                _StatusBarControlViewModel.MixedViewCommand = new DelegateCommand<object>(OnMixedViewCommand);
                _StatusBarControlViewModel.DetailViewCommand = new DelegateCommand<object>(OnDetailViewCommand);
                _StatusBarControlViewModel.MessagePluginOpenCommand = new DelegateCommand<object>(OnMessagePluginOpenCommand);
                _StatusBarControlViewModel.AboutNoahPopupCommand = new DelegateCommand<object>(OnMenuAboutNoah);
                _StatusBarControlViewModel.HelpCommand = new DelegateCommand<object>(OnNoahHelp);

                // GetTooltip
                if (isNoahES)
                {
                    // Asks the server for exactly this one user's GUID. The tooltip is filled only
                    // when exactly one user comes back.
                    var guids = new Guid[1];
                    guids[0] = userInfo.UserGUID;
                    var esUser = _businessServer.GetNoahESUsers(guids);
                    if (esUser != null && esUser.Length == 1)
                    {
                        _StatusBarControlViewModel.TooltipUserNotes = esUser[0].Notes;
                        _StatusBarControlViewModel.TooltipUserPhoneNumber = esUser[0].PhoneNumber;

                        if (esUser[0].Image != null)
                        {
                            // The image arrives as a Base64 string and is decoded to bytes here. A
                            // malformed string throws `FormatException`, which the catch above
                            // logs.
                            _StatusBarControlViewModel.TooltipUserImageSource =
                             Convert.FromBase64String(esUser[0].Image);
                        }
                        else
                        {
                            _StatusBarControlViewModel.TooltipUserImageSource = null;
                        }

                        // First letter of each non-blank name part, upper-cased on the next line.
                        // For example "anna", "" and "smith" give "as", then "AS".
                        _StatusBarControlViewModel.TooltipUserInitials =
                            (string.IsNullOrWhiteSpace(esUser[0].FirstName) ? "" : esUser[0].FirstName[0].ToString()) +
                            (string.IsNullOrWhiteSpace(esUser[0].MiddleName) ? "" : esUser[0].MiddleName[0].ToString()) +
                            (string.IsNullOrWhiteSpace(esUser[0].LastName) ? "" : esUser[0].LastName[0].ToString());
                        _StatusBarControlViewModel.TooltipUserInitials = _StatusBarControlViewModel.TooltipUserInitials.ToUpper();
                    }
                }

                // Child events are subscribed and the shared settings are assigned before `Init`
                // is called. `ActivePatientChanged` is hooked only after `Init`.
                _PatientListControlViewModel = new PatientListControlViewModel(_businessServer, _patientListFieldsSetupConfiguration);
                _PatientListControlViewModel.NumberOfPatiensChangedEvent += _PatientListControlViewModel_NumberOfPatiensChangedEvent;
                _PatientListControlViewModel.IsSearchingChangedEvent += _IsSearchingChanged;
                _PatientListControlViewModel.StyleProperties = styleProperties;
                _PatientListControlViewModel.NoahUserRights = _noahUserRights;
                _PatientListControlViewModel.View = View;
                _PatientListControlViewModel.AdvancedSearchControlViewModel = new AdvancedSearchControlViewModel(_businessServer, _userManager.GetAllUserNames());
                _PatientListControlViewModel.Init(_patientManager, App.CurrentClientID);
                _PatientListControlViewModel.ActivePatientChanged += OnActivePatientChangedEventHandler;
                View.IsCheckedMixedView = true;
                View.IsCheckedNormalListView = true;
                // 30000 ms means pending patient updates are applied at most about every 30
                // seconds. `Elapsed` runs on a thread-pool thread, hence the lock and the
                // dispatcher calls in its handler.
                PatientListUpdateEvent = new System.Timers.Timer(30000); 
                PatientListUpdateEvent.Elapsed += PatientListUpdateEvent_Elapsed;
                PatientListUpdateEvent.Start();
                
                log.DebugFormat("InitializeNoah Leave", new object[] { });
            }
            catch (Exception e)
            {
                log.Error("PatientManagerGUI.ViewModel.MainWindowViewModel.InitializeNoah() " + e);
            }
        }

        /// <summary>
        /// The child passes the new count as a string in `sender`. Any other type gives null.
        /// </summary>
        private void _PatientListControlViewModel_NumberOfPatiensChangedEvent(object sender)
        {
            _StatusBarControlViewModel.NumberOfPatients = sender as string;
        }

        /// <summary>
        /// `sender` must be a boxed bool, or the cast throws. `Hidden` keeps the element's layout
        /// space, unlike `Collapsed`.
        /// </summary>
        private void _IsSearchingChanged(object sender)
        {
            if ((bool)sender)
            {
                _StatusBarControlViewModel.ShowPatientsInList = Visibility.Visible;
            }
            else
            {
                _StatusBarControlViewModel.ShowPatientsInList = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Passes the command by `ref`, so the business API can replace it with its result; that
        /// replacement is what is returned. Without a business server this throws instead.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            var obj = cmd;
            if (_businessServer != null)
            {
                _businessServer.HandleNoahDataWrapper(ref obj);
            }
            else
            {
                throw new ApplicationException("BusinessAPI object not set in PatientManager");
            }
            return obj;
        }

        /// <summary>
        /// Rights the view hides or shows are stored as `Visible` or `Collapsed`; the others are
        /// stored as bools. If the user or role lookup throws, the error is logged and the rights
        /// set so far are kept.
        /// </summary>
        private void SetUserRights(UserManager.User user)
        {
            try
            {
                _noahUserRights.SetUserPassword =
                    user.Role.HasRight(UserRights.SetUserPassword);
                _noahUserRights.ImpExpNativeNoahFormat =
                    user.Role.HasRight(UserRights.ImpExpNativeNoahFormat);
                _noahUserRights.ImpExpOtherFormat =
                    user.Role.HasRight(UserRights.ImpExpOtherFormat);
                _noahUserRights.DeleteData =
                    user.Role.HasRight(UserRights.DeleteData) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.PrintClientDemographicData =
                    user.Role.HasRight(UserRights.PrintClientDemographicData) ? Visibility.Visible : Visibility.Collapsed ;
                _noahUserRights.ViewNoahRelatedActions =
                    user.Role.HasRight(UserRights.ViewNoahRelatedActions);
                _noahUserRights.PrintNoahRelatedActions =
                    user.Role.HasRight(UserRights.PrintNoahRelatedActions) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.InstUInstModules =
                    user.Role.HasRight(UserRights.InstUInstModules) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.DBAdm =
                    user.Role.HasRight(UserRights.DBAdm) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.SetupClientDemographicData =
                    user.Role.HasRight(UserRights.SetupClientDemographicData) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.ViewActivityLogFile =
                   user.Role.HasRight(UserRights.ViewActivityLogFile) ? Visibility.Visible : Visibility.Collapsed;
                _noahUserRights.SetupClientDemographicData = user.Role.HasRight(UserRights.SetupClientDemographicData) ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                log.Error("PatientBrowser.ViewModelMainWindowViewModel.SetUserRights() " + ex);
            }
        }

        /// <summary>
        /// Only patient changes and custom notifications trigger any action. The four listed types
        /// are ignored silently, and any other type is only logged at debug level.
        /// </summary>
        public void OnNoahBusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("MainWindowViewModel.OnNoahBusinessAPIEvent: Event {0}", arg.EventType);
            }
            switch (arg.EventType)
            {
                case BusinessAPI.NOAHEventType.NOAHEVENT_PATIENT_CHANGED:
                    OnPatientChanged(arg);
                    break;
                case BusinessAPI.NOAHEventType.NOAHEVENT_GPDP_EVENT_RECEIVED:
                    OnGPDPEventReceived(arg);
                    break;
                case BusinessAPI.NOAHEventType.NOAHEVENT_LANGUAGECHANGED:
                case BusinessAPI.NOAHEventType.NOAHEVENT_CURRENT_USER_CHANGED:
                case BusinessAPI.NOAHEventType.NOAHEVENT_NOAHDB_CHANGED:
                case BusinessAPI.NOAHEventType.NOAHEVENT_DS_CODES_CHANGED:
                    break;
                default:
                    log.Debug(
                        "PatientManagerGUI.ViewModel.MainWindowViewModel.OnNoahBusinessAPIEvent(): Unknown event type for PatientManagerGUI :" +
                        arg.EventType);
                    break;
            }
            
        }

        /// <summary>
        /// Unlike most handlers here, this one logs and then rethrows, so errors reach the business
        /// API's event caller.
        /// </summary>
        private void OnGPDPEventReceived(IBusinessAPIEventArg arg)
        {
            try
            {
                var cstmEvnt = arg.CustomEventData as Noah4Notification;
                if (cstmEvnt != null)
                {
                    log.DebugFormat("PatientManagerGUI.ViewModel.MainWindowViewModel::OnGPDPEventReceived({0}):",
                        cstmEvnt.NotificationType);

                    switch (cstmEvnt.NotificationType)
                    {
                        case Noah4NotificationTypeEnum.PatientUpdated:
                            
                            // Only marks the list as stale; the timer does the refresh. Many
                            // updates within one 30-second tick therefore cause a single refresh.
                            lock (bPatientListShouldUpdateLock)
                            { bPatientListShouldUpdate = true; }

                            break;

                        case Noah4NotificationTypeEnum.UpdatePatientList:
                            // Clears the pending flag first, because the immediate refresh below
                            // already covers those updates.
                            lock (bPatientListShouldUpdateLock)
                            { bPatientListShouldUpdate = false; }
                            this.Dispatcher.InvokeIfRequired(() =>
                            {
                                _PatientListControlViewModel.OnListViewCollectionChanged();
                            }, DispatcherPriority.Normal);                            
                            break;

                        default:
                            log.DebugFormat("Unknown CustomEvent.NotificationType received {0}", cstmEvnt.NotificationType);
                            break;
                    }
                }
                else
                {
                    log.DebugFormat("Unknown CustomEventData parameter received");
                }

                
                
            }
            catch (Exception ex)
            {
                log.Error("PatientManagerGUI.ViewModel.MainWindowViewModel::OnGPDPEventReceived() " + ex);
                throw;
            }
            
        }

        private System.Timers.Timer PatientListUpdateEvent;
        /// <summary>
        /// Test and clear happen inside one lock, so an update arriving just after the check stays
        /// flagged for the next tick.
        /// </summary>
        private void PatientListUpdateEvent_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            bool updateView = false;
            lock (bPatientListShouldUpdateLock)
            {
                if (bPatientListShouldUpdate)
                {
                    bPatientListShouldUpdate = false;
                    updateView = true;
                }
            }
            if (updateView)
            {
                // Disabled while refreshing so ticks cannot overlap; `finally` turns the timer
                // back on even if the refresh throws.
                PatientListUpdateEvent.Enabled = false;
                try
                {
                    this.Dispatcher.InvokeIfRequired(() =>
                    {
                        _PatientListControlViewModel.OnListViewCollectionChanged();
                    }, DispatcherPriority.Normal);                    
                }
                catch (Exception ex)
                {
                    log.Error("PatientManagerGUI.ViewModel.MainWindowViewModel::PatientListUpdateEvent_Elapsed", ex);
                }
                finally
                {
                    PatientListUpdateEvent.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Another application changed the current patient: the list follows it.
        /// </summary>
        private void OnPatientChanged(IBusinessAPIEventArg arg)
        {
            try
            {
                // Runs on the UI thread. It reloads the server's current patient by ID into a
                // fresh object; with no current patient, it clears both the active and highlighted
                // entries.
                this.Dispatcher.InvokeIfRequired(() =>
                {
                    if (_businessServer.CurrentPatient != null)
                    {
                        BusinessSystemExternalControlsLibrary.Patient newPatient = new BusinessSystemExternalControlsLibrary.Patient();
                        _patientManager.GetPatient(_businessServer.CurrentPatient.Id, ref newPatient);
                        _PatientListControlViewModel.ActivePatient = newPatient;
                    }
                    else
                    {
                        _PatientListControlViewModel.SetNoActivePatient();
                        _PatientListControlViewModel.SetHighlightedPatient(null);
                    }
                }, DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                log.Error("PatientManagerGUI.ViewModel.MainWindowViewModel.OnPatientChanged() " + e);
            }
        }

        /// <summary>
        /// List-only layout: star widths 1 and 0 give the patient list the whole width.
        /// </summary>
        private void OnListViewCommand(object obj)
        {
            View.PatientListColumnWidth = new GridLength(1, GridUnitType.Star);
            View.ContentAreaColumnWidth = new GridLength(0, GridUnitType.Star);
            View.IsCheckedListView = true;
            View.IsCheckedCompactListView = false;
            View.IsCheckedNormalListView = true;
        }

        /// <summary>
        /// Mixed layout: 1 to 3.5 stars gives the list about 22% of the width (1 / 4.5).
        /// </summary>
        private void OnMixedViewCommand(object obj)
        {
            View.PatientListColumnWidth = new GridLength(1, GridUnitType.Star);
            View.ContentAreaColumnWidth = new GridLength(3.5, GridUnitType.Star);
            View.IsCheckedMixedView = true;
            View.IsCheckedCompactListView = false;
            View.IsCheckedNormalListView = true;
        }

        /// <summary>
        /// Detail layout: 0.1 to 3.5 stars shrinks the list to about 2.8% (0.1 / 3.6) and switches
        /// it to compact form.
        /// </summary>
        private void OnDetailViewCommand(object obj)
        {
            View.PatientListColumnWidth = new GridLength(0.1, GridUnitType.Star);
            View.ContentAreaColumnWidth = new GridLength(3.5, GridUnitType.Star);
            View.IsCheckedDetailView = true;
            View.IsCheckedCompactListView = true;
            View.IsCheckedNormalListView = false;
        }

        /// <summary>
        /// Opens the console's page for the message's group; with no message, its message board.
        /// </summary>
        private void OnMessagePluginOpenCommand(object obj)
        {
            var message = obj as Noah4MessageModel;
            BusinessAPI.NoahConsoleAction noahConsoleAction;
            // A missing message maps to -1 and opens the message board. Groups 1 and 3 open web
            // integration, group 2 opens mobile sync, and any other group opens the general page.
            switch (message == null ? -1 : message.MessageGroup)
            {
                case -1:
                    noahConsoleAction = BusinessAPI.NoahConsoleAction.MessageBoard;
                    break;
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
            _businessServer.NoahConsoleActionRequest(noahConsoleAction, BusinessAPI.NoahConsoleActionIcon.Information, "", -1);
        }

        /// <summary>
        /// Modal dialog owned by the main window, showing the business server's licence
        /// information.
        /// </summary>
        private void OnMenuAboutNoah(object obj)
        {
            new BusinessSystemControlsLibrary.AboutNoahWindow
            {
                Owner = Application.Current.MainWindow,
                DataContext = new BusinessSystemControlsLibrary.ViewModel.AboutNoahWindowViewModel(_businessServer.LicenseInfo)
            }.ShowDialog();
        }

        private void OnNoahHelp(object obj)
        {
            PRIVEVEX.Noah.CommonUtil.Text.LoadHelpText(PRIVEVEX.Noah.CommonUtil.HelpTextID.IDH_Welcome);
        }
        
        /// <summary>
        /// Notifications with no active patient are ignored. Errors are logged at debug level and
        /// then rethrown.
        /// </summary>
        void OnActivePatientChangedEventHandler(object sender, PatientManagerEventArgs args)
        {
            try
            {
                // Check if we really got an Activepatient, if not leave
                if (args.ActivePatient != null)
                {
                    OnActivePatientChanged(args.ActivePatient);
                }
            }
            catch (Exception ex)
            {
                log.Debug("PatientManagerGUI.ViewModel.MainWindowViewModel.OnActivePatientChangedEventHandler():" + ex);
                throw;
            }
        }
        
        /// <summary>
        /// Marshals the change to the UI thread at `DataBind` priority, because callers may run on
        /// other threads.
        /// </summary>
        private void StartStopProgressBar(bool isAnimate)
        {
            this.Dispatcher.InvokeIfRequired(() => { IsProcessing = isAnimate; }, DispatcherPriority.DataBind);
        }
        
        private void SetStatusBar(PatientManagerEventArgs args)
        {
                 // ID 0 counts as no patient. Otherwise the name shows as "Last, First", for
                 // example "Smith, Anna".
                 this._StatusBarControlViewModel.PatientName =
                    args.ActivePatient == null || args.ActivePatient.ID == 0 ? DefaultConfigurationData.GetResourceByName("MiscRes:tbNoActivePatient") :
                     String.Format("{0}, {1}", args.ActivePatient.LastName, args.ActivePatient.FirstName);
        }

        /// <summary>
        /// `param` must be a `Patient` or the cast throws; the catch only logs it. The record is
        /// reloaded by ID before the UI work is queued.
        /// </summary>
        public void OnActivePatientChanged(Object param)
        {
            try
            {
                if (param == null)
                {
                    return;
                }
                int patientID = ((BusinessSystemExternalControlsLibrary.Patient) param).ID;
                BusinessSystemExternalControlsLibrary.Patient patient = new BusinessSystemExternalControlsLibrary.Patient();
                _patientManager.GetPatient(patientID, ref patient);

                this.Dispatcher.InvokeIfRequired(() =>
                {
                    SetStatusBar(new PatientManagerEventArgs(patient));
                    // The status bar is updated even for ID 0, but nothing more happens for it.
                    if (patientID == 0)
                    {
                        return;
                    }
                    // In standalone mode the selection is pushed to the server as the current
                    // patient. Failure means the patient is locked, and `outid` says by whom.
                    if (!GlobalAppSettings.IsLaunchedFromNoah && !GlobalAppSettings.IsCalledFromCallbackFunction)
                    {
                        int outid;
                        if (!_businessServer.SetCurrentPatientID(patientID, out outid))
                        {
                            int iErr;
                            string strMsgI;
                            string strMsgIII;
                            string text;
                            // `outid` 0 means another module holds the lock. Any other value is a
                            // user ID whose name is inserted into the message format.
                            if (outid == 0)
                            {
                                PRIVEVEX.Noah.CommonUtil.Text.GetError("tbPatientLockedByModule", out iErr, out strMsgI, out strMsgIII);
                                text = iErr + " " + strMsgIII;
                            }
                            else
                            {
                                PRIVEVEX.Noah.CommonUtil.Text.GetError("tbPatientLockedByUser", out iErr, out strMsgI, out strMsgIII);
                                String userName = GetUserName(outid);
                                text = iErr + " " + String.Format(strMsgIII, userName);
                            }
                            String _caption = ("Noah 4 - " + strMsgI);
                            CustomMessageBox.Show(text, _caption, MessageBoxButton.OK, MessageBoxImage.Stop);
                            log.Info("PatientBrowser.ViewModelMainWindowViewModel::OnActivePatientChanged() " + text);

                        }
                    }
                    else
                    {
                        // In launched or callback mode, with no subscriber the dialog is closed
                        // with a true result, which the modal caller reads back. Otherwise the ID
                        // is handed to the `PatientSelected` subscribers.
                        if (PatientSelected == null || PatientSelected.GetInvocationList().Length == 0)
                        {
                            _PatientListControlViewModel._Window.DialogResult = true;
                        }
                        else
                        {
                            PatientSelected(this, new PatientSelectedEventArgs() { PatientId = patientID });
                        }
                    }

                }, DispatcherPriority.DataBind);
            }
            catch (Exception ex)
            {
                log.Error("PatientManagerGUI.ViewModel.MainWindowViewModel::OnActivePatientChanged() " + ex);
            }
        }
        /// <summary>
        /// Returns an empty string for zero or negative IDs, without asking the user manager.
        /// </summary>
        private string GetUserName(int userID)
        {
            var userName = String.Empty;
            
            if (userID > 0)
            {
                UserManager.User user = _userManager.GetUser(userID);
                userName = user.UserName;
            }
            return userName;
        }
        #endregion
    }
}
