/*
 * Backs a WPF menu bar. It exposes bindable toggles, lists and ICommand properties, and routes
 * each menu action to the shared BusinessAPI instance, to modal dialog windows, or to external
 * processes. Some commands are built lazily around private handlers in this class; others are
 * plain settable properties that the owning code assigns. Several toggles pass straight through to
 * BusinessAPI state, so reading one queries the server object and writing one changes it. The
 * module list loads in the constructor, is marked stale by module-related BusinessAPI events, and
 * reloads only when the view invokes FileOpenSubmenuOpenedAction; the language list is replaced
 * from LanguageSettings each time LanguageSubmenuOpenedAction runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

using BusinessSystemControlsLibrary.ViewModel;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using CommonControlsLibrary;
using CommonControlsLibrary.Model;
using CommonControlsLibrary.ViewModel;
using CommonUtil;

using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using Privevex.Noah.Exceptions;
using PRIVEVEX.Noah.CommonUtil;

using Microsoft.Win32;

using PatientManagerServer;
using Module = Privevex.Noah.BusinessAPI.Module;
using NoahServerType = Privevex.Noah.ClientIF.NoahServerType;

using UserManager.ViewModel;

namespace BusinessSystemControlsLibrary.ViewModel
{
    /// <summary>
    /// Every handler depends on the BusinessAPI passed to the constructor for modules, language,
    /// user, license and server settings. Most handler failures are logged and shown as a localized
    /// error box instead of being propagated to the caller.
    /// </summary>
    public class MenuBarControlViewModel: ViewModelBase
    {
        /// <summary>
        /// Assigned only in the constructor. It is passed to each dialog view model created here
        /// and backs the pass-through toggle properties, so all of them see one shared server
        /// state.
        /// </summary>
        private BusinessAPI              _businessServer;
        /// <summary>
        /// Supplies the full language list each time the language submenu opens; the constructor's
        /// seed list is only used until then.
        /// </summary>
        LanguageSettings                 _languageSettings;
        List <Language>                  _languages;
        Language                         _selectedLanguage;
        private List<Module>             _installedModules;
        private bool _isShowArchivedActionsChecked;
        private bool _isShowFastViewsChecked;       
        /// <summary>
        /// Records whether InstalledModules matches the server's module list. Module events set it
        /// to false, and GetModules sets it to true after a successful reload.
        /// </summary>
        private bool _isModuleListPopulated;
        /// <summary>
        /// Computed once in the constructor from the process's OS information; nothing else here
        /// changes it.
        /// </summary>
        private bool _isNot64BitOperatingSystem;
        private bool _isPatientReportOneEnabled;
        private bool _isPatientReportTwoEnabled;
        private bool _isPatientDataPrintEnabled;
        private bool _isPatientReportSpeechEnabled;
        private bool _isHipaaEnabled;
        /// <summary>
        /// Set once in the constructor from the server properties; nothing here refreshes it if the
        /// server type changes later.
        /// </summary>
        private bool _isConnectedToNoahES;
        public ViewProperties          View                              { get; set;}
        /// <summary>
        /// The view calls these when a submenu opens. They refresh the data at that moment instead
        /// of on every change.
        /// </summary>
        public Action<object>          LanguageSubmenuOpenedAction       { get; private set;}
        public Action<object>          FileOpenSubmenuOpenedAction       { get; private set;}
        public BindableUserRights      NoahUserRights                    { get; private set;}
        /// <summary>
        /// Set to true by the logoff handler before it starts a new process and shuts the
        /// application down; nothing in this class resets it.
        /// </summary>
        public bool                    LogoffButtonPressed               { get; private set; }
        /// <summary>
        /// Raises a change only when a different list instance is assigned. GetModules refills the
        /// existing instance in place, so that path raises no InstalledModules notification;
        /// IsModuleListPopulated changes instead.
        /// </summary>
        public List <Module>           InstalledModules
        {
            get => _installedModules;
            set
            {
                if (_installedModules != value)
                {
                    _installedModules = value;
                    OnPropertyChanged("InstalledModules");
                }
            }
        }

        /// <summary>
        /// Replaced wholesale by the language submenu handler, which hands bindings the list owned
        /// by LanguageSettings rather than a copy made here.
        /// </summary>
        public List <Language> Languages
        {
            get => _languages;
            set
            {
                if (_languages != value)
                {
                    _languages = value;
                    OnPropertyChanged("Languages");
                }
            }
        }

        public Language SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                if (_selectedLanguage != value){
                    _selectedLanguage = value;
                    OnPropertyChanged("SelectedLanguage");
                }
            }
        }

        public bool IsModuleListPopulated
        {
            get => _isModuleListPopulated;
            set
            {
                if (_isModuleListPopulated != value)
                {
                    _isModuleListPopulated = value;
                    OnPropertyChanged("IsModuleListPopulated");
                }
            }
        }

        public bool IsShowArchivedActionsChecked
        {
            get => _isShowArchivedActionsChecked;
            set
            {
                if (_isShowArchivedActionsChecked != value)
                {
                    _isShowArchivedActionsChecked = value;
                    OnPropertyChanged("IsShowArchivedActionsChecked");
                }
            }
        }

        /// <summary>
        /// Computed on every read by querying BusinessAPI.GetNoahProperties, and no change
        /// notification is raised for it. The result is Visible only for the ES server type; null
        /// properties or any other type give Collapsed.
        /// </summary>
        public Visibility ShowArchivedActionsVisibility
        {
            get
            {
                var noahProperties = BusinessAPI.GetNoahProperties();
                if (noahProperties?.ServerType == NoahServerType.ES)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public bool IsShowFastViewsChecked
        {
            get => _isShowFastViewsChecked;
            set
            {
                // The stored value is masked by IsEnableFastViewsChecked, so setting true while
                // fast views are disabled stores false. The setter raises a notification even when
                // nothing changed, which lets the enable toggle reuse it to push the masked value
                // to bindings.
                _isShowFastViewsChecked = value && IsEnableFastViewsChecked;
                OnPropertyChanged("IsShowFastViewsChecked");
            }
        }

        /// <summary>
        /// Pass-through with nothing cached here. The getter reads the server's current HIPAA log
        /// state, and the setter calls HIPAALogEnable only when the new value differs from it.
        /// </summary>
        public bool IsEnableHIPAALoggingChecked
        {
            get => _businessServer.HIPAALogEnabled;
            set
            {
                if (_businessServer.HIPAALogEnabled != value)
                {
                    _businessServer.HIPAALogEnable(value);
                    OnPropertyChanged("IsEnableHIPAALoggingChecked");
                }
            }
        }

        /// <summary>
        /// Pass-through to the server's EditOldActionsAllowed flag; a notification is raised only
        /// when the server value actually changes.
        /// </summary>
        public bool IsEditOldActionsAllowed
        {
            get => _businessServer.EditOldActionsAllowed;
            set
            {
                if (_businessServer.EditOldActionsAllowed != value)
                {
                    _businessServer.EditOldActionsAllowed = value;
                    OnPropertyChanged("IsEditOldActionsAllowed");
                }
            }
        }

        /// <summary>
        /// Reads and writes the server's FastViewsEnabled flag directly, so its state lives in the
        /// BusinessAPI and not in this view model.
        /// </summary>
        public bool IsEnableFastViewsChecked
        {
            get
            {
                return _businessServer.FastViewsEnabled;
            }
            set
            {
                if(_businessServer.FastViewsEnabled != value)
                {
                    _businessServer.FastViewsEnabled = value;
                    OnPropertyChanged("IsEnableFastViewsChecked");
                    // Re-applies the mask after the enable state changes. Example: show is true
                    // and enable is set to false, so show becomes true && false = false. Setting
                    // enable back to true gives false && true = false, so the show option stays
                    // off until it is set again.
                    IsShowFastViewsChecked = IsShowFastViewsChecked;
                }
            }
        }

        /// <summary>
        /// True when the process reports a 32-bit OS; the constructor can force it to false for one
        /// OS version.
        /// </summary>
        public bool IsNot64BitOperatingSystem
        {
            get => _isNot64BitOperatingSystem;
            set
            {
                if (_isNot64BitOperatingSystem != value)
                {
                    _isNot64BitOperatingSystem = value;
                    OnPropertyChanged("IsNot64BitOperatingSystem");
                }
            }
        }

        public bool IsPatientReportOneEnabled
        {
            get => _isPatientReportOneEnabled;
            set
            {
                if (_isPatientReportOneEnabled != value)
                {
                    _isPatientReportOneEnabled = value;
                    OnPropertyChanged("IsPatientReportOneEnabled");
                }
            }
        }

        public bool IsPatientDataPrintEnabled
        {
            get => _isPatientDataPrintEnabled;
            set
            {
                if (_isPatientDataPrintEnabled != value)
                {
                    _isPatientDataPrintEnabled = value;
                    OnPropertyChanged("IsPatientDataPrintEnabled");
                }
            }
        }

        public bool IsPatientReportTwoEnabled
        {
            get => _isPatientReportTwoEnabled;
            set
            {
                if (_isPatientReportTwoEnabled != value)
                {
                    _isPatientReportTwoEnabled = value;
                    OnPropertyChanged("IsPatientReportTwoEnabled");
                }
            }
        }

        public bool IsHipaaEnabled
        {
            get => _isHipaaEnabled;
            set
            {
                if (_isHipaaEnabled != value)
                {
                    _isHipaaEnabled = value;
                    OnPropertyChanged("IsHipaaEnabled");
                }
            }
        }

        public bool IsPatientReportSpeechEnabled
        {
            get => _isPatientReportSpeechEnabled;
            set
            {
                if (_isPatientReportSpeechEnabled != value)
                {
                    _isPatientReportSpeechEnabled = value;
                    OnPropertyChanged("IsPatientReportSpeechEnabled");
                }
            }
        }

        public bool IsConnectedToNoahES
        {
            get => _isConnectedToNoahES;
            set
            {
                // The early return keeps repeated assignments of the same value from raising
                // notifications.
                if (value == _isConnectedToNoahES)
                {
                    return;
                }
                
                _isConnectedToNoahES = value;
                base.RaisePropertyChanged("IsConnectedToNoahES");
            }
        }

        /// <summary>
        /// This command and the other backed commands below are created on first read and then
        /// cached, so every binding receives the same instance.
        /// </summary>
        private ICommand _menuNoahHelpCommand;

        public ICommand MenuNoahHelpCommand
        {
            get
            {
                if (_menuNoahHelpCommand == null)
                {
                    _menuNoahHelpCommand = new DelegateCommand<object>(OnMenuNoahHelpCommand);
                }

                return _menuNoahHelpCommand;
            }
        }

        private ICommand _menuOnlineSupportCommand;

        public ICommand MenuOnlineSupportCommand
        {
            get
            {
                if (_menuOnlineSupportCommand == null)
                {
                    _menuOnlineSupportCommand = new DelegateCommand<object>(OnMenuOnlineSupportCommand);
                }

                return _menuOnlineSupportCommand;
            }
        }

        private ICommand _menuCheckForUpdateCommand;

        public ICommand MenuCheckForUpdateCommand
        {
            get
            {
                if (_menuCheckForUpdateCommand == null)
                {
                    _menuCheckForUpdateCommand = new DelegateCommand<object>(OnMenuCheckForUpdateCommand);
                }

                return _menuCheckForUpdateCommand;
            }
        }

        private ICommand _menuChangePasswordCommand;

        public ICommand MenuChangePasswordCommand
        {
            get
            {
                if (_menuChangePasswordCommand == null)
                {
                    _menuChangePasswordCommand = new DelegateCommand<object>(OnMenuChangePasswordCommand);
                }

                return _menuChangePasswordCommand;
            }
        }

        private ICommand _menuNetworkDiagnosticsCommand;

        public ICommand MenuNetworkDiagnosticsCommand
        {
            get
            {
                if (_menuNetworkDiagnosticsCommand == null)
                {
                    _menuNetworkDiagnosticsCommand = new DelegateCommand<object>(OnMenuNetworkDiagnosticsCommand);
                }

                return _menuNetworkDiagnosticsCommand;
            }
        }

        private ICommand _menuDatabaseBackupCommand;

        public ICommand MenuDatabaseBackupCommand
        {
            get
            {
                if (_menuDatabaseBackupCommand == null)
                {
                    _menuDatabaseBackupCommand = new DelegateCommand<object>(OnMenuDatabaseBackupCommand);
                }

                return _menuDatabaseBackupCommand;
            }
        }

        private ICommand _menuUserAdministrationCommand;

        public ICommand MenuUserAdministrationCommand
        {
            get
            {
                if (_menuUserAdministrationCommand == null)
                {
                    _menuUserAdministrationCommand = new DelegateCommand<object>(OnMenuUserAdministrationCommand);
                }

                return _menuUserAdministrationCommand;
            }
        }

        private ICommand _menuServerProfilesCommand;

        public ICommand MenuServerProfilesCommand
        {
            get
            {
                if (_menuServerProfilesCommand == null)
                {
                    _menuServerProfilesCommand = new DelegateCommand<object>(OnMenuServerProfilesCommand);
                }

                return _menuServerProfilesCommand;
            }
        }

        private ICommand _menuLogViewerCommand;

        public ICommand MenuLogViewerCommand
        {
            get
            {
                if (_menuLogViewerCommand == null)
                {
                    _menuLogViewerCommand = new DelegateCommand<object>(OnMenuLogViewerCommand);
                }

                return _menuLogViewerCommand;
            }
        }

        private ICommand _menuNoahConsoleCommand;

        public ICommand MenuNoahConsoleCommand
        {
            get
            {
                if (_menuNoahConsoleCommand == null)
                {
                    _menuNoahConsoleCommand = new DelegateCommand<object>(OnMenuNoahConsoleCommand);
                }

                return _menuNoahConsoleCommand;
            }
        }

        private ICommand _menuAboutNoahCommand;

        public ICommand MenuAboutNoahCommand
        {
            get
            {
                if (_menuAboutNoahCommand == null)
                {
                    _menuAboutNoahCommand = new DelegateCommand<object>(OnMenuAboutNoahClick);
                }

                return _menuAboutNoahCommand;
            }
        }

        /// <summary>
        /// Settable commands like this one are not wired in this class; they stay null until the
        /// owning code assigns them.
        /// </summary>
        public ICommand MenuAboutNoahPopupCommand
        {
            get;
            set;
        }
        private ICommand _menuInstallNoah2ModuleCommand;

        public ICommand MenuInstallNoah2ModuleCommand
        {
            get
            {
                if (_menuInstallNoah2ModuleCommand == null)
                {
                    _menuInstallNoah2ModuleCommand = new DelegateCommand<object>(OnInstallNoah2ModuleClick);
                }

                return _menuInstallNoah2ModuleCommand;
            }
        }

        private ICommand _menuNotImplementedCommand;

        /// <summary>
        /// Its handler shows a fixed notice box and does nothing else.
        /// </summary>
        public ICommand MenuNotImplementedCommand
        {
            get
            {
                if (_menuNotImplementedCommand == null)
                {
                    _menuNotImplementedCommand = new DelegateCommand<object>(OnMenuNotImplementedClick);
                }

                return _menuNotImplementedCommand;
            }
        }

        private ICommand _menuCloseNoahCommand;

        public ICommand MenuCloseNoahCommand
        {
            get
            {
                if (_menuCloseNoahCommand == null)
                {
                    _menuCloseNoahCommand = new DelegateCommand<object>(OnMenuCloseNoahClick);
                }

                return _menuCloseNoahCommand;
            }
        }

        public ICommand MenuShowArchivedActionsCommand
        {
            get;
            set;
        }
        public ICommand MenuShowFastViewsCommand
        {
            get;
            set;
        }
        public ICommand MenuEnableFastViewsCommand
        {
            get;
            set;
        }

        public ICommand MenuConfigModuleBarCommand
        {
            get;
            set;
        }

        public ICommand MenuMixedViewCommand
        {
            get;
            set;
        }

        public ICommand MenuNoahConfigWizardCommand
        {
            get;
            set;
        }

        public ICommand MenuNoahMobileConfiguration
        {
            get;
            set;
        }

        public ICommand MenuListViewCommand
        {
            get;
            set;
        }

        public ICommand MenuDetailViewCommand
        {
            get;
            set;
        }

        public ICommand MenuPatientDataSetupCommand
        {
            get;
            set;
        }

        public ICommand MenuCustomReportText
        {
            get;
            set;
        }

        public ICommand MenuPrintPatientReportLogo
        {
            get;
            set;
        }

        public ICommand MenuRemovePrintPatientReportLogo
        {
            get;
            set;
        }

        private ICommand _menuAdminEmailCommand;

        public ICommand MenuAdminEmailCommand
        {
            get
            {
                if (_menuAdminEmailCommand == null)
                {
                    _menuAdminEmailCommand = new DelegateCommand<object>(OnMenuAdminEmailClick);
                }

                return _menuAdminEmailCommand;
            }
        }

        /// <summary>
        /// Assigned by the owning code. The language list and its checked state come from
        /// OnLanguageSubmenuOpenedAction and SetLanguageMenuAsSelected.
        /// </summary>
        public ICommand MenuLanguageChangedCommand
        {
            get;
            set;
        }

        public ICommand MenuAddPatientCommand
        {
            get;
            set;
        }

        public ICommand MenuEditPatientCommand
        {
            get;
            set;
        }

        public ICommand MenuDeletePatientCommand
        {
            get;
            set;
        }

        public ICommand MenuMergePatientsCommand
        {
            get;
            set;
        }

	public ICommand MenuPrintPatientDataCommand
	{
		get;
		set;
	}

        public ICommand MenuPrintPatientReportSeparateCommand
        {
            get;
            set;
        }

        public ICommand MenuPrintPatientReportBineuralCommand
        {
            get;
            set;
        }

        public ICommand MenuPrintPatientReportSpeechCommand
        {
            get;
            set;
        }

        private ICommand _menuModuleLaunchCommand;
        /// <summary>
        /// Defaults to launching the Module passed as the command parameter. The setter lets owning
        /// code swap in another command; assigning null makes the next read build the default
        /// again.
        /// </summary>
        public ICommand MenuModuleLaunchCommand
        {
            get
            {
                if (_menuModuleLaunchCommand == null)
                {
                    _menuModuleLaunchCommand = new DelegateCommand<object>(OnMenuModuleLaunchClick);
                }

                return _menuModuleLaunchCommand;
            }
            set
            {
                if (_menuModuleLaunchCommand != value)
                {
                    _menuModuleLaunchCommand = value;
                }
            }
        }

        public ICommand MenuImportPatientsCommand
        {
            get;
            set;
        }

        public ICommand MenuExportPatientsCommand
        {
            get;
            set;
        }

        private ICommand _menuLogOffCommand;

        public ICommand MenuLogOffCommand
        {
            get
            {
                if (_menuLogOffCommand == null)
                {
                    _menuLogOffCommand = new DelegateCommand<object>(OnMenuLogOffCommand);
                }

                return _menuLogOffCommand;
            }
        }


        /// <summary>
        /// businessServer must be non-null because it is dereferenced at once to subscribe
        /// OnNoahBusinessAPIEvent. GetModules runs here so the File menu has data before the first
        /// time it is opened.
        /// </summary>
        public MenuBarControlViewModel(BusinessAPI businessServer, LanguageSettings languageSettings, 
                                       BindableUserRights noahUserRights)
        {
            _businessServer   = businessServer;
            _businessServer.BusinessAPIEvent += new BusinessAPIEventDelegate(OnNoahBusinessAPIEvent);
            _languageSettings = languageSettings;
            NoahUserRights    = noahUserRights;

            Languages = new List<Language>();

            // Seeds one fixed entry so the language menu has content before
            // LanguageSubmenuOpenedAction first replaces the list from LanguageSettings.
            Languages.Add(new Language { Name = "English (United States)", ID = 1033 });

            // Must be created before GetModules, which clears and fills the existing list instead
            // of assigning a new one.
            InstalledModules  = new List<Module>();
            GetModules();
            LanguageSubmenuOpenedAction = OnLanguageSubmenuOpenedAction;
            FileOpenSubmenuOpenedAction = OnFileOpenSubmenuOpenedAction;

            var os = Environment.OSVersion;
            IsNot64BitOperatingSystem = !Environment.Is64BitOperatingSystem;

            // On OS version 6.2 the 32-bit flag is forced to false. Example: a 32-bit system
            // reporting 6.2 ends with false; one reporting 6.1 keeps true.
            if (os.Version.Major == 6 && os.Version.Minor == 2)
            {
               if(IsNot64BitOperatingSystem)
                    IsNot64BitOperatingSystem = false;
            }
                
            // Read once here, so IsConnectedToNoahES reflects the server type at construction time
            // only.
            var noahProperties = BusinessAPI.GetNoahProperties();
            IsConnectedToNoahES = noahProperties?.ServerType == NoahServerType.ES;
        }

        /// <summary>
        /// Only the three module-related event types are handled; every other event type is
        /// ignored. The list is not reloaded here, only marked stale, so the next opening of the
        /// File Open submenu reloads it.
        /// </summary>
        public void OnNoahBusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            switch (arg.EventType)
            {
                case BusinessAPI.NOAHEventType.ModuleListChanged:
                case BusinessAPI.NOAHEventType.ModuleDatabaseChanged:
                case BusinessAPI.NOAHEventType.ModuleServerChanged:
                    IsModuleListPopulated = false;
                    break;
            }
        }

        private void OnMenuNotImplementedClick(object obj)
        {
            CustomMessageBox.Show("This functionality is NOT IMPLEMENTED YET.");
        }

        /// <summary>
        /// Reloads modules only when the list is marked stale, so repeated openings cost nothing
        /// while it is current. Errors are logged and shown in the generic error box.
        /// </summary>
        private void OnFileOpenSubmenuOpenedAction(object obj)
        {
            try
            {
                if (IsModuleListPopulated)
                    return;

                GetModules();
            }
            catch (Exception e)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnFileOpenSubmenuOpenedAction()" + e);
                ShowExceptionErrorMessage();
            }
        }

        /// <summary>
        /// Copies the server's module collection into InstalledModules. A null collection returns
        /// early, leaving both the old list and IsModuleListPopulated unchanged. An empty
        /// collection clears the list and still marks it populated.
        /// </summary>
        void GetModules()
        {
            var modules = _businessServer.Modules;
            if (modules == null)
                return;

            InstalledModules.Clear();

            if (modules.Count != 0)
            {
                foreach (Module module in modules)
                {
                    InstalledModules.Add(module);
                }
            }
            // Marks the list as current; only a later module event sets it back to false.
            IsModuleListPopulated = true;
        }

        /// <summary>
        /// Replaces the whole list from LanguageSettings each time the submenu opens, then re-marks
        /// the current server language as checked.
        /// </summary>
        private void OnLanguageSubmenuOpenedAction(object obj)
        {
            try
            {
                Languages      = new List<Language>();
                Languages      = _languageSettings.Languages;

                SetLanguageMenuAsSelected();
            }
            catch (Exception e)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnLanguageSubmenuOpenedAction()" + e);
                ShowExceptionErrorMessage();
            }
        }

        /// <summary>
        /// The prompt offers only an OK button, and the install runs only if the box returns OK.
        /// Each specific exception type maps to its own error resource key; any other exception
        /// falls back to the generic message.
        /// </summary>
        private void OnInstallNoah2ModuleClick(object obj)
        {
            try
            {
                if (CustomMessageBox.Show(DefaultConfigurationData.GetResourceByName("MenuBarRes:tbTextMessageBeforeInstallModulesScreen"), "", MessageBoxButton.OK,
                       MessageBoxImage.Warning) == MessageBoxResult.OK)
                {
                    _businessServer.Modules.InstallNoah2Module();
                }
            }
            catch (Win32Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel::OnInstallNoah4ModuleClick()" + err);
                ShowExceptionErrorMessage("noah4GuiWin32Exception");
            }
            catch (ObjectDisposedException err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel::OnInstallNoah4ModuleClick()" + err);
                ShowExceptionErrorMessage("noah4GuiobjectDisposedException");
            }
            catch (FileNotFoundException err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel::OnInstallNoah4ModuleClick()" + err);
                ShowExceptionErrorMessage("noah4GuifileNotFoundException");
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel::OnInstallNoah4ModuleClick()" + err);
                ShowExceptionErrorMessage();
            }
        }

        /// <summary>
        /// Sends the UserAdmin console action with no icon and the same fixed remaining arguments
        /// used by the other console handlers. Failures are only logged, with no error box.
        /// </summary>
        private void OnMenuUserAdministrationCommand(object obj)
        {
            try
            {
                _businessServer.NoahConsoleActionRequest(BusinessAPI.NoahConsoleAction.UserAdmin,
                                                        BusinessAPI.NoahConsoleActionIcon.None, "", -1);
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuUserAdministrationCommand()" + err);
            }
        }

        /// <summary>
        /// Same request pattern as user administration, but a failure also shows the generic error
        /// box.
        /// </summary>
        private void OnMenuDatabaseBackupCommand(object obj)
        {
            try
            {
                _businessServer.NoahConsoleActionRequest(BusinessAPI.NoahConsoleAction.DatabaseBackup,
                                                        BusinessAPI.NoahConsoleActionIcon.None, "", -1);
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuDatabaseBackupCommand()" + err);
                ShowExceptionErrorMessage();
            }
        }

        /// <summary>
        /// For the ES server type it opens a web page derived from the server location; otherwise
        /// it requests the MessageBoard console action from the server. A null properties object
        /// throws and lands in the general catch.
        /// </summary>
        private void OnMenuNoahConsoleCommand(object obj)
        {
            try
            {
                var noahProperties = BusinessAPI.GetNoahProperties();
                if (noahProperties.ServerType == NoahServerType.ES)
                {
                    var web = _businessServer.ServerLocation.Replace("api.", "portal.");
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://" + web));
                }
                else
                {
                    _businessServer.NoahConsoleActionRequest(BusinessAPI.NoahConsoleAction.MessageBoard,
                        BusinessAPI.NoahConsoleActionIcon.None, "", -1);
                }
            }
            catch (Win32Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuNoahConsoleCommand() " + err);
                ShowExceptionErrorMessage("noah4GuiWin32Exception");
            }
            catch (ObjectDisposedException err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuNoahConsoleCommand() " + err);
                ShowExceptionErrorMessage("noah4GuiobjectDisposedException");
            }
            catch (FileNotFoundException err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuNoahConsoleCommand() " + err);
                ShowExceptionErrorMessage("noah4GuifileNotFoundException");
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuNoahConsoleCommand() " + err);
            }
        }

        /// <summary>
        /// Requests the LogViewer console action; failures are only logged.
        /// </summary>
        private void OnMenuLogViewerCommand(object obj)
        {
            try
            {
                _businessServer.NoahConsoleActionRequest(BusinessAPI.NoahConsoleAction.LogViewer,
                                                        BusinessAPI.NoahConsoleActionIcon.None, "", -1);
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuLogViewerCommand() " + err);
            }
        }

        /// <summary>
        /// Requests the NetworkDiagnostic console action; failures are only logged.
        /// </summary>
        private void OnMenuNetworkDiagnosticsCommand(object obj)
        {
            try
            {
                _businessServer.NoahConsoleActionRequest(BusinessAPI.NoahConsoleAction.NetworkDiagnostic,
                                                         BusinessAPI.NoahConsoleActionIcon.None, "", -1);
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuNetworkDiagnosticsCommand() " + err);
            }
        }

        /// <summary>
        /// Looks for the file next to the executing assembly first and falls back to the install
        /// directory read from the registry. Any failure, including a null directory from the
        /// registry, is logged and rethrown so the caller decides how to report it.
        /// </summary>
        void LaunchProcess(string filename)
        {
            try
            {
                var noah4InstallDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (!File.Exists(Path.Combine(noah4InstallDir, filename)))
                {
                    // try from registry
                    noah4InstallDir = GetNoah4InstallDir();
                }
                System.Diagnostics.Process.Start(Path.Combine(noah4InstallDir, filename));
            }
            catch (Exception exc)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel::LaunchProcess() " + exc);
                throw;
            }
        }

        /// <summary>
        /// Opens the HKLM subkey read-only and returns null when the key or its value is absent, or
        /// when the value is not a string. The using block releases the key handle.
        /// </summary>
        private static string GetNoah4InstallDir()
        {
            string noah4InstallDir = null;

            using (RegistryKey noah4Key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PRIVEVEX\NOAH\Version 4"))
            {
                if (noah4Key != null)
                {
                    noah4InstallDir = noah4Key.GetValue("NoahInstallDir") as string;
                }
            }
            return noah4InstallDir;
        }

        /// <summary>
        /// The command parameter is expected to be the owner window; any other object gives a null
        /// owner and the dialog still opens. The dialog view model receives the server's license
        /// info.
        /// </summary>
        private void OnMenuAboutNoahClick(object obj)
        {
            try
            {
                Window ownerWindow = obj as Window;

                AboutNoahWindow aboutNoahWindow = new AboutNoahWindow() { Owner = ownerWindow };
                AboutNoahWindowViewModel aboutNoahWindowViewModel = new AboutNoahWindowViewModel(_businessServer.LicenseInfo);

                aboutNoahWindow.DataContext = aboutNoahWindowViewModel;
                // ShowDialog blocks until the dialog closes; any error along the way is only
                // logged.
                aboutNoahWindow.ShowDialog();
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel::OnMenuAboutNoahClick()" + err);
            }
        }

        /// <summary>
        /// Closing needs the command parameter to be a Window; any other value, including null, is
        /// logged and nothing closes.
        /// </summary>
        private void OnMenuCloseNoahClick(object obj)
        {
            Window ownerWindow = obj as Window;
            if (ownerWindow != null)
            {
                ownerWindow.Close();
            }
            else
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel::OnMenuCloseNoahClick(): object passed was null ");
            }
        }

        /// <summary>
        /// Checks the entry whose ID equals the server's LanguageID and unchecks all the others. If
        /// no entry matches, the existing checks are left as they are. If Languages is null, the
        /// resulting exception is caught and logged.
        /// </summary>
        public void SetLanguageMenuAsSelected()
        {
            try
            {
                Language selectedLanguage = Languages.Find(x => x.ID == _businessServer.LanguageID);

                if(selectedLanguage != null)
                {
                     foreach(Language language in Languages)
                    {
                        language.IsChecked = false;
                    }

                    selectedLanguage.IsChecked = true;
                }
            }
            catch (Exception e)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.SetLanguageMenuAsSelected()" + e);
            }
        }

        /// <summary>
        /// The admin email dialog shares this view model's server instance and takes its owner from
        /// the command parameter, as the About dialog does. Failures show the generic error box.
        /// </summary>
        private void OnMenuAdminEmailClick(object obj)
        {
            try
            {
                Window ownerWindow = obj as Window;

                AdminEmailWindowViewModel adminEmailWindowViewModel = new AdminEmailWindowViewModel(_businessServer);

                AdminEmailWindow adminEmailWindow = new AdminEmailWindow()
                            { DataContext = adminEmailWindowViewModel, Owner=ownerWindow};
                adminEmailWindow.ShowDialog();
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuAdminEmailClick()" + err);
                ShowExceptionErrorMessage();
            }
        }

        private void OnMenuModuleLaunchClick(object obj)
        {
            // Any parameter that is not a Module is ignored silently.
            Module module = obj as Module;
            if (module == null)
            {
                return;
            }

            // Dispatcher.Invoke runs the launch synchronously on the UI thread at DataBind
            // priority, and the caller waits for it. Exceptions are handled inside the delegate,
            // so none reach Invoke's caller.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, 
                                            new System.Threading.ThreadStart(() => 
                                                { 
                                                    try
                                                    {
                                                        module.LaunchWithAction(null, null);
                                                    }
                                                    catch(Noah_E_Module_Already_LaunchedException)
                                                    {
                                                        int errorNumber;
                                                        string errorTitle;
                                                        string errorMessage;
                                                        DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_Already_LaunchedException", out errorNumber, out errorTitle, out errorMessage, _businessServer.LanguageID);
                                                        CustomMessageBox.Show(errorMessage, errorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                                                    }
                                                    catch(Exception err)
                                                    {
                                                        // Other launch failures show the generic box and are
                                                        // logged at Debug level rather than Error.
                                                        ShowExceptionErrorMessage();
                                                        log4net.l.log.Debug("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuModuleLaunchClick " + err);
                                                    }
                                                }));
        }

        /// <summary>
        /// The server profiles window gets its own new view model and is shown modally without an
        /// owner; failures are only logged.
        /// </summary>
        private void OnMenuServerProfilesCommand(object obj)
        {
            try
            {
                ServerProfilesControlViewModel serverProfilesControlViewModel = new ServerProfilesControlViewModel();

                Window serverProfilesControlWindow = new ServerProfilesWindow()
                    { DataContext = serverProfilesControlViewModel };
                serverProfilesControlWindow.ShowDialog();
            }

            catch (Exception e)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuAdminEmailClick()" + e);
            }
        }

        /// <summary>
        /// For the ES server type it opens the portal Users page, derived from ServerLocation as in
        /// the console handler. Otherwise it shows a modal change-password dialog for the current
        /// user's ID. Failures are only logged.
        /// </summary>
        private void OnMenuChangePasswordCommand(object obj)
        {
            try
            {
                var noahProperties = BusinessAPI.GetNoahProperties();
                if (noahProperties.ServerType == NoahServerType.ES)
                {
                    var web = _businessServer.ServerLocation.Replace("api.", "portal.");
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://" + web + "/Users"));
                }
                else
                {
                    var changePasswordWindowViewModel = new ChangePasswordWindowViewModel(_businessServer, _businessServer.CurrentUser.UserID);
                    Window changePasswordWindow = new UserManager.ChangePasswordWindow(_businessServer.ServerLocation) { DataContext = changePasswordWindowViewModel };
                    changePasswordWindow.ShowDialog();
                }
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuChangePasswordCommand()" + err);
            }
        }

        /// <summary>
        /// Passes a fixed web address to Process.Start; a failure shows the generic error box.
        /// </summary>
        private void OnMenuCheckForUpdateCommand(object obj)
        {
            try
            {
                 System.Diagnostics.Process.Start("http://updates.example");
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuCheckForUpdateCommand()" + err);
                ShowExceptionErrorMessage();        
            }
        }

        /// <summary>
        /// Same pattern as the update check, using a different fixed address.
        /// </summary>
        private void OnMenuOnlineSupportCommand(object obj)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.support.example/Support/NOAHknowledgebase/Noah4Support/tabid/2179/Default.aspx");
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuOnlineSupportCommand()" + err);
                ShowExceptionErrorMessage();
            }
        }

        /// <summary>
        /// Opens the welcome help topic. A false return from LoadHelpText shows a dedicated
        /// localized error, while an exception shows the generic one.
        /// </summary>
        private void OnMenuNoahHelpCommand(object obj)
        {
            try
            {
                if (!Text.LoadHelpText(HelpTextID.IDH_Welcome))
                {
                    string errorTitle;
                    string errorMessage;
                    int errorNumber;
                    PRIVEVEX.Noah.CommonUtil.Text.GetError("noah4GUIHelpFileFailedToOpen", out errorNumber, out errorTitle, out errorMessage);
                    CustomMessageBox.Show(errorMessage, errorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuNoahHelpCommand()" + err);
                ShowExceptionErrorMessage();
            }
        }

        /// <summary>
        /// Logging off restarts the application: it starts a new process from the resource
        /// assembly's path with the token-refresh argument, then shuts the current application
        /// down. If the start throws, Shutdown is skipped and the error box appears, while
        /// LogoffButtonPressed stays true.
        /// </summary>
        private void OnMenuLogOffCommand(object obj)
        {
            try
            {
                LogoffButtonPressed = true;
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Application.ResourceAssembly.Location)
                    { Arguments = Util.RefreshNoahESToken } );
                Application.Current.Shutdown();
            }
            catch (Exception err)
            {
                log4net.l.log.Error("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.OnMenuLogOffCommand()" + err);
                ShowExceptionErrorMessage();
            }
        }

        /// <summary>
        /// Hands cmd to HandleNoahDataWrapper by reference and returns whatever the call leaves in
        /// that variable, which may be a different object. It returns null when there is no server.
        /// Exceptions are logged and rethrown.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            try
            {
                if (_businessServer != null)
                {
                    object res = cmd;
                    _businessServer.HandleNoahDataWrapper(ref res);
                    return res;

                }

                return null;
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("BusinessSystemControlsLibrary.Controls.MenuBarControlViewModel.DatabaseCommandHandler: {0}", e);
                throw;
            }
        }

        /// <summary>
        /// Shows the generic error box built from the noah4GUIEncounteredAnException resource
        /// entry; the overload below shows the entry for any given key.
        /// </summary>
        private void ShowExceptionErrorMessage()
        {
            string errorTitle;
            string errorMessage;
            int errorNumber;
            PRIVEVEX.Noah.CommonUtil.Text.GetError("noah4GUIEncounteredAnException", out errorNumber, out errorTitle, out errorMessage);
            CustomMessageBox.Show(errorMessage, errorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// The key picks the localized title and message; the handlers above pass
        /// exception-specific keys such as noah4GuiWin32Exception.
        /// </summary>
        private void ShowExceptionErrorMessage(string errorMessageToShow)
        {
            string errorTitle;
            string errorMessage;
            int errorNumber;
            PRIVEVEX.Noah.CommonUtil.Text.GetError(errorMessageToShow, out errorNumber, out errorTitle, out errorMessage);
            CustomMessageBox.Show(errorMessage, errorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
