/*
 * Imports patients from a .nha, .nhax, .enhax or .csv file on a worker thread, while a WPF window
 * lets the user settle clashes with patients already in the database. ImportPatients picks a
 * reader by file extension. Each reader path calls LocateNhaxPatientImportConflicts to collect
 * candidate matches and ResolveNhaxPatientImportConflicts to choose a NativeImportOptions value
 * for each one, then imports patient by patient. The worker and the window meet through
 * _autoEvent: the worker blocks on it, and the button commands record a choice in
 * _currentImportedPatient and signal it. Worker-side updates to bound properties and windows go
 * through Application.Current.Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BusinessSystemExternalControlsLibrary;
using PatientManagerServer;
using NoahSystemCS_SharedLib;
using NoahDataInterfaces;
using CommonControlsLibrary.Model;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using Privevex.Noah.Common;
using Privevex.Noah.BusinessAPI;
using PatientManagerServer.ImportExport;
using BusinessSystemExternalControlsLibrary.Implementation;
using Module = Privevex.Noah.BusinessAPI.Module;
using ModuleAlias = Privevex.Noah.BusinessAPI.ModuleAlias;
using static log4net.l;

namespace PatientManagerControlsLibrary.ViewModel
{
    /// <summary>
    /// View model of the import conflict window. The constructor starts the import straight away,
    /// so the bound properties below can change while the window is open, many of them from the
    /// worker thread through the dispatcher.
    /// </summary>
    public class ImportConflictSolverControlViewModel : ViewModelBase
    {
        #region Private Attributes

        /// <summary>
        /// Sessions of the candidate last chosen through ShowSessionsCheckedAction.
        /// OnShowSessionsCheckedAction sets it to null before each load, then fills it from
        /// GetSessionsData.
        /// </summary>
        private List<BindableSessionData> _sessionList;
        public List<BindableSessionData> SessionList
        {
            get { return _sessionList; }
            set
            {
                if (_sessionList != value)
                {
                    _sessionList = value;
                    OnPropertyChanged("SessionList");
                }
            }
        }
       
        /// <summary>
        /// Both codes are passed to every NHA_Import call that takes a country and a language code,
        /// both when directory entries are built and when each patient is imported.
        /// </summary>
        private const int DEFAULT_COUNTRY_CODE = 1033;
        private const int DEFAULT_LANGUAGE_CODE = 1033;
        private Privevex.Noah.BusinessAPI.BusinessAPI _businessApi;
        private PatientManager _patientmanager;

        /// <summary>
        /// Filled from the patient manager on the first call to
        /// GetPatientIDWherePatientGUIDIsTheSame and not reloaded afterwards, so patients created
        /// earlier in the same import are not in it.
        /// </summary>
        private Noah4Patient[] _cachedPatients;
        private List<PatientDetail> _patientDetails = null;
        /// <summary>
        /// IDs added by LockPatient after a successful lock. UnlockPatients releases every entry
        /// but does not empty the list, so a second call unlocks the same IDs again.
        /// </summary>
        private List<int> _lockedPatientIDs = new List<int>();
        /// <summary>
        /// Hand-off between worker and UI. The worker waits on it for a conflict choice, and the
        /// button commands, OnCancelCommand and DoClose signal it. The finally block of
        /// ResolveNhaxPatientImportConflicts closes it and sets it to null, and
        /// UpdateImportProperties then creates a fresh one for the import loop.
        /// </summary>
        private AutoResetEvent _autoEvent = null;
        /// <summary>
        /// Directory entry whose conflict is on screen. SetImportOptionForCurrentImportedPatient
        /// writes the user's choice and target ID into it, and LockPatient reads its forcedid.
        /// </summary>
        private Noah4PatientDirectory _currentImportedPatient = null;
        private Thread _importThread = null;
        private List<Noah4PatientDirectory> _nhaImportPatients;
        /// <summary>
        /// Window passed to the constructor. SetCursor changes its cursor, and
        /// CloseWindowIfRequired and the worker's error handler pass it to CancelButtonCommand.
        /// </summary>
        private Window _conflictSolverWindow = null;

        #endregion

        #region Public Attributes

        private bool _isSessionsVisible;
        public bool IsSessionsVisible
        {
            get { return _isSessionsVisible; }
            set
            {
                if (_isSessionsVisible != value)
                {
                    _isSessionsVisible = value;
                    OnPropertyChanged("IsSessionsVisible");
                }
            }
        }

        private string _internalPatientDetails;
        public string InternalPatientDetails
        {
            get { return _internalPatientDetails; }
            set
            {
                if (_internalPatientDetails != value)
                {
                    _internalPatientDetails = value;
                    OnPropertyChanged("InternalPatientDetails");
                }
            }
        }

        /// <summary>
        /// Read and written by the progress helpers from the worker thread without a null check, so
        /// it has to be assigned before they run.
        /// </summary>
        public ProgressBarControlViewModel ProgressBarControl { get; set; }

        /// <summary>
        /// Enables the Merge, Replace, New and Skip buttons. PerformMergeOrReplaceAll turns it on
        /// while it waits for a choice, then puts back the value it found.
        /// </summary>
        private bool _isConflictResolvingButtonsEnabled;
        public bool IsConflictResolvingButtonsEnabled
        {
            get { return _isConflictResolvingButtonsEnabled; }
            set
            {
                if (_isConflictResolvingButtonsEnabled != value)
                {
                    _isConflictResolvingButtonsEnabled = value;
                    OnPropertyChanged("IsConflictResolvingButtonsEnabled");
                }
            }
        }

        /// <summary>
        /// Passed to LocateNhaxPatientImportConflicts by the .nhax and .enhax path only. When true,
        /// an entry whose GUID matches no existing patient falls back to name matching. The .nha
        /// and .csv paths always pass true instead.
        /// </summary>
        private bool _bUseNhaPatternMatch = true;
        public bool UseNhaPatternMatch
        {
            get { return _bUseNhaPatternMatch; }
            set
            {
                if (_bUseNhaPatternMatch != value)
                {
                    _bUseNhaPatternMatch = value;
                    OnPropertyChanged("UseNhaPatternMatch");
                }
            }
        }

        /// <summary>
        /// The constructor sets this to false before the worker starts. The worker's finally block
        /// and OnCancelCommand set it back to true.
        /// </summary>
        private bool _isFinishImportEnable = true;
        public bool IsFinishImportEnable
        {
            get { return _isFinishImportEnable; }
            set
            {
                if (_isFinishImportEnable != value)
                {
                    _isFinishImportEnable = value;
                    OnPropertyChanged("IsFinishImportEnable");
                }
            }
        }

        /// <summary>
        /// ResolveNhaxPatientImportConflicts sets it once at least one conflict exists, and
        /// ClearOptions resets it after the last conflict has been handled.
        /// </summary>
        private bool _isConflictFound;
        public bool IsConflictFound
        {
            get { return _isConflictFound; }
            set
            {
                if (_isConflictFound != value)
                {
                    _isConflictFound = value;
                    OnPropertyChanged("IsConflictFound");
                }
            }
        }

        private bool _showProgressBar;
        public bool ShowProgressBar
        {
            get { return _showProgressBar; }
            set
            {
                if (_showProgressBar != value)
                {
                    _showProgressBar = value;
                    OnPropertyChanged("ShowProgressBar");
                }
            }
        }

        /// <summary>
        /// Set true in the constructor, set false right after the worker starts, and set true again
        /// by LocateNhaxPatientImportConflicts once the conflict search and resolution are over.
        /// </summary>
        private bool _isReadyForImport;
        public bool IsReadyForImport
        {
            get { return _isReadyForImport; }
            set
            {
                if (_isReadyForImport != value)
                {
                    _isReadyForImport = value;
                    OnPropertyChanged("IsReadyForImport");
                }
            }
        }

        /// <summary>
        /// Candidate existing patients for the current conflict. The entry with IsChecked set gives
        /// the forcedid when a choice is made. GetConflictingPatientsDetail checks the first entry
        /// to begin with.
        /// </summary>
        public List<PatientDetail> PatientDetails
        {
            get { return _patientDetails; }
            set
            {
                if (_patientDetails != value)
                {
                    _patientDetails = value;
                    OnPropertyChanged("PatientDetails");
                }
            }
        }

        private string _fileName;

        private string _importedPatientDetails;
        public string ImportedPatientDetails
        {
            get { return _importedPatientDetails; }
            set
            {
                if (_importedPatientDetails != value)
                {
                    _importedPatientDetails = value;
                    OnPropertyChanged("ImportedPatientDetails");
                }
            }
        }

        /// <summary>
        /// Status text bound to the view. UpdateDescription changes it through the dispatcher, and
        /// ResolveNhaxPatientImportConflicts appends its progress text to the value it finds on
        /// entry.
        /// </summary>
        private string _conflictResolutionDesc;
        public string ConflictResolutionDesc
        {
            get { return _conflictResolutionDesc; }
            set
            {
                if (_conflictResolutionDesc != value)
                {
                    _conflictResolutionDesc = value;
                    OnPropertyChanged("ConflictResolutionDesc");
                }
            }
        }

        private string _cancelButtonText;

        /// <summary>
        /// Set to the number of entries read from the file, before any are skipped, so the total
        /// can exceed the progress bar's MaxValue.
        /// </summary>
        private int _patientsToImport;
        public int PatientsToImport
        {
            get { return _patientsToImport; }
            set
            {
                if (_patientsToImport != value)
                {
                    _patientsToImport = value;
                    OnPropertyChanged("PatientsToImport");
                }
            }
        }

        /// <summary>
        /// Number of entries sent to manual or all-choice resolution. Entries merged automatically
        /// because their GUID matched an existing patient are not counted.
        /// </summary>
        private int _conflictedPatients;
        public int ConflictedPatients
        {
            get { return _conflictedPatients; }
            set
            {
                if (_conflictedPatients != value)
                {
                    _conflictedPatients = value;
                    OnPropertyChanged("ConflictedPatients");
                }
            }
        }

        private int _conflictResolvedPatients;
        public int ConflictResolvedPatients
        {
            get { return _conflictResolvedPatients; }
            set
            {
                if (_conflictResolvedPatients != value)
                {
                    _conflictResolvedPatients = value;
                    OnPropertyChanged("ConflictResolvedPatients");
                }
            }
        }

        /// <summary>
        /// Counts patients whose import was tried with New, Merge or Replace, failed attempts
        /// included.
        /// </summary>
        private int _patientsImported;
        public int PatientsImported
        {
            get { return _patientsImported; }
            set
            {
                if (_patientsImported != value)
                {
                    _patientsImported = value;
                    OnPropertyChanged("PatientsImported");
                }
            }
        }

        /// <summary>
        /// Incremented only in ResolveNhaxPatientImportConflicts when a conflict ends with Skip.
        /// Patients that the import loops later switch to Skip are not counted.
        /// </summary>
        private int _skippedPatients;
        public int SkippedPatients
        {
            get { return _skippedPatients; }
            set
            {
                if (_skippedPatients != value)
                {
                    _skippedPatients = value;
                    OnPropertyChanged("SkippedPatients");
                }
            }
        }

        /// <summary>
        /// Starts as the cancel resource text. LocateNhaxPatientImportConflicts switches it to the
        /// finish resource text when the search ends.
        /// </summary>
        public string CancelButtonText
        {
            get { return _cancelButtonText; }
            set
            {
                if (_cancelButtonText != value)
                {
                    _cancelButtonText = value;
                    OnPropertyChanged("CancelButtonText");
                }
            }
        }

        /// <summary>
        /// Set by the Merge All and Replace All commands and never cleared in this class.
        /// PerformMergeOrReplaceAll applies them to every later conflict.
        /// </summary>
        private bool _isMergeAll = false;
        private bool _isReplaceAll = false;
        private bool _stopImport = false;
        /// <summary>
        /// Set by OnCancelCommand, DoClose, or a Cancel answer in LockPatient. The resolution and
        /// import loops check it at the start of each patient and stop.
        /// </summary>
        private bool _isCancel;

        /// <summary>
        /// Copied from the patient manager when the worker starts. When true, patient numbers play
        /// no part in conflict matching or IsPerfectMatch, and the unique-number check is not run.
        /// </summary>
        private bool _isAutomaticNumbering;

        private bool _isPatientDetailsVisible;
        public bool IsPatientDetailsVisible
        {
            get { return _isPatientDetailsVisible; }
            set
            {
                if (_isPatientDetailsVisible != value)
                {
                    _isPatientDetailsVisible = value;
                    OnPropertyChanged("IsPatientDetailsVisible");
                }
            }
        }

        /// <summary>
        /// Assigned in the constructor. The view invokes them with the PatientDetail the user
        /// clicked.
        /// </summary>
        public Action<Object> ShowPatientDetailsCheckedAction { get; private set; }
        public Action<Object> ShowSessionsCheckedAction { get; private set; }
        public Action<Object> SelectPatientCheckedAction { get; private set; }

        #endregion

        #region ICommand's
        /// <summary>
        /// Each command is built on first access and the same instance is returned afterwards. The
        /// other command properties below follow the same pattern.
        /// </summary>
        private ICommand _mergeButtonCommand;
        public ICommand MergeButtonCommand
        {
            get
            {
                if (_mergeButtonCommand == null)
                {
                    _mergeButtonCommand = new DelegateCommand<object>(OnMergeCommand, false);
                }
                return _mergeButtonCommand;
            }
        }

        private ICommand _mergeAllButtonCommand;
        public ICommand MergeAllButtonCommand
        {
            get
            {
                if (_mergeAllButtonCommand == null)
                {
                    _mergeAllButtonCommand = new DelegateCommand<object>(OnMergeAllCommand, false);
                }
                return _mergeAllButtonCommand;
            }
        }

        private ICommand _replaceButtonCommand;
        public ICommand ReplaceButtonCommand
        {
            get
            {
                if (_replaceButtonCommand == null)
                {
                    _replaceButtonCommand = new DelegateCommand<object>(OnReplaceCommand, false);
                }
                return _replaceButtonCommand;
            }
        }

        private ICommand _replaceAllButtonCommand;
        public ICommand ReplaceAllButtonCommand
        {
            get
            {
                if (_replaceAllButtonCommand == null)
                {
                    _replaceAllButtonCommand = new DelegateCommand<object>(OnReplaceAllCommand, false);
                }
                return _replaceAllButtonCommand;
            }
        }

        private ICommand _newButtonCommand;
        public ICommand NewButtonCommand
        {
            get
            {
                if (_newButtonCommand == null)
                {
                    _newButtonCommand = new DelegateCommand<object>(OnNewCommand, false);
                }
                return _newButtonCommand;
            }
        }

        private ICommand _skipButtonCommand;
        public ICommand SkipButtonCommand
        {
            get
            {
                if (_skipButtonCommand == null)
                {
                    _skipButtonCommand = new DelegateCommand<object>(OnSkipCommand, false);
                }
                return _skipButtonCommand;
            }
        }

        private ICommand _cancelButtonCommand;
        public ICommand CancelButtonCommand
        {
            get
            {
                if (_cancelButtonCommand == null)
                {
                    _cancelButtonCommand = new DelegateCommand<object>(OnCancelCommand, false);
                }
                return _cancelButtonCommand;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// ImportPatients only starts the worker thread and returns, so the three assignments after
        /// it run while the import may already be in progress. The worker later sets
        /// IsReadyForImport and ShowProgressBar to true again once conflicts are settled. The
        /// password is not stored; it only reaches the .nhax and .enhax reader.
        /// </summary>
        public ImportConflictSolverControlViewModel(Privevex.Noah.BusinessAPI.BusinessAPI businessApi, PatientManager patientmanager,
                                                    Window window, string fileName, string password)
        {
            _fileName = fileName;
            // Created unsignalled, so the first WaitOne in PerformMergeOrReplaceAll blocks until a
            // button command or a cancel signals it.
            _autoEvent = new AutoResetEvent(false);

            _businessApi = businessApi;
            _patientmanager = patientmanager;

            IsReadyForImport = true;
            ShowProgressBar = true;
            CancelButtonText = DefaultConfigurationData.GetResourceByName("MiscRes:cmdCancel");
            _conflictSolverWindow = window;

            ShowPatientDetailsCheckedAction += OnShowPatientDetailsCheckedAction;
            ShowSessionsCheckedAction += OnShowSessionsCheckedAction;
            SelectPatientCheckedAction += OnSelectPatientCheckedAction;
            IsFinishImportEnable = false;
            ImportPatients(_fileName, password);

            IsConflictResolvingButtonsEnabled = true;
            IsReadyForImport = false;
            ShowProgressBar = false;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Ticks the details toggle of the clicked candidate. The argument has to be a
        /// PatientDetail.
        /// </summary>
        private void OnSelectPatientCheckedAction(object obj)
        {
            (obj as PatientDetail).IsCheckedPatientDetails = true;
        }

        /// <summary>
        /// Shows the candidate's Description in the details pane and hides the sessions pane. This
        /// handler and OnShowSessionsCheckedAction keep the two panes exclusive.
        /// </summary>
        private void OnShowPatientDetailsCheckedAction(object obj)
        {
            PatientDetail patient = obj as PatientDetail;
            InternalPatientDetails = patient.Description;
            IsPatientDetailsVisible = true;
            IsSessionsVisible = false;
        }

        /// <summary>
        /// Queries the database again on each click, stores the result on the PatientDetail and
        /// binds it. If the argument is not a PatientDetail, the list stays null, but the panes
        /// still switch.
        /// </summary>
        private void OnShowSessionsCheckedAction(object obj)
        {
            PatientDetail patient = obj as PatientDetail;
            SessionList = null;
            if (patient != null)
            {
                patient.SessionsData = GetSessionsData(patient.ID);
                SessionList = patient.SessionsData;
            }
            IsSessionsVisible = true;
            IsPatientDetailsVisible = false;
        }

        /// <summary>
        /// The single-choice commands all go through SetImportOption, which records the choice for
        /// the current entry and then releases the worker waiting in PerformMergeOrReplaceAll.
        /// </summary>
        private void OnMergeCommand(object obj)
        {
            SetImportOption(NativeImportOptions.Merge);
        }

        /// <summary>
        /// Answers the current conflict and also sets the merge-all flag that
        /// PerformMergeOrReplaceAll applies to every later conflict. The buttons go off here.
        /// PerformMergeOrReplaceAll turns them on again only for conflicts that still need a manual
        /// pick.
        /// </summary>
        private void OnMergeAllCommand(object obj)
        {
            _isMergeAll = true;
            SetImportOption(NativeImportOptions.Merge);
            IsConflictResolvingButtonsEnabled = false;
        }

        private void OnReplaceCommand(object obj)
        {
            SetImportOption(NativeImportOptions.Replace);
        }

        /// <summary>
        /// Same as OnMergeAllCommand but with Replace. If both all-flags end up set,
        /// PerformMergeOrReplaceAll applies Replace last, so Replace wins.
        /// </summary>
        private void OnReplaceAllCommand(object obj)
        {
            _isReplaceAll = true;
            SetImportOption(NativeImportOptions.Replace);
            IsConflictResolvingButtonsEnabled = false;
        }

        private void OnNewCommand(object obj)
        {
            SetImportOption(NativeImportOptions.New);
        }

        private void OnSkipCommand(object obj)
        {
            SetImportOption(NativeImportOptions.Skip);
        }

        /// <summary>
        /// Shared by the Cancel button, CloseWindowIfRequired and the worker's error handler,
        /// always with the window as the argument.
        /// </summary>
        private void OnCancelCommand(object obj)
        {
            Window win = obj as Window;

            // DialogResult is null while the dialog is open and is false after this method has run
            // once. So when the user has already cancelled and CloseWindowIfRequired calls in
            // again, this returns without doing the rest a second time.
            if (win.DialogResult == false)
                return;

            _isCancel = true;
            IsConflictResolvingButtonsEnabled = true;
            IsFinishImportEnable = true;

            // The event is signalled before it is closed, so a worker blocked in
            // PerformMergeOrReplaceAll wakes up, finds _isCancel set and leaves the loop.
            if (_autoEvent != null)
            {
                _autoEvent.Set();
                _autoEvent.Close();
                _autoEvent = null;
            }
            // Setting DialogResult on a window shown with ShowDialog closes that window.
            win.DialogResult = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Looks for the module whose ModuleID equals the action's. Failing that, it looks for an
        /// alias whose CanReplaceModuleID equals it and returns the module with the alias's
        /// ModuleID. It returns null when neither step finds a module.
        /// </summary>
        Module GetModuleByAction(Noah4Action act)
        {
            Module mod = new Module();

            foreach (Module each_mod in _businessApi.Modules)
            {
                if (each_mod.ModuleID == act.ModuleID)
                {
                    return each_mod;
                }
            }
            //module alias
            foreach (ModuleAlias ma in _businessApi.ModuleAliases)
            {
                if (ma.CanReplaceModuleID == act.ModuleID)
                {
                    foreach (Module each_mod in _businessApi.Modules)
                    {
                        if (each_mod.ModuleID == ma.ModuleID)
                        {
                            return each_mod;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds display rows for each session of the patient by sending two commands through
        /// DatabaseCommandHandler: one for the sessions, then one per session for its actions. A
        /// null session array gives an empty list.
        /// </summary>
        public List<BindableSessionData> GetSessionsData(int patientID)
        {
            List<BindableSessionData> listSessionData = new List<BindableSessionData>();
            Noah4Session[] sessions;
            sessions = DatabaseCommandHandler(new Noah4SystemCommand
            {
                Command = Noah4SystemCommandEnum.GetNoah4SessionsForPatient,
                Data = patientID
            }) as Noah4Session[];

            if (sessions != null)
            {
                foreach (Noah4Session session in sessions)
                {
                    BindableSessionData data = new BindableSessionData();
                    Noah4Action[] actions = DatabaseCommandHandler(new Noah4SystemCommand()
                    {
                        Command = Noah4SystemCommandEnum.GetNoah4ActionsForSession,
                        Data = session.ID
                    }) as Noah4Action[];

                    // When the actions query returns null, a BindableSessionData with default
                    // fields is still added, so the session count matches what the database
                    // returned.
                    if (actions != null)
                    {
                        //Create list of bindable actions
                        List<BindableActionData> bindingActionData = new List<BindableActionData>();
                        foreach (Noah4Action action in actions)
                        {
                            BindableActionData bindableActionData = new BindableActionData();

                            Module module = GetModuleByAction(action);
                            string set_name = "";
                            string module_name = "";

                            // When no module or alias is found, the manufacturer is looked up from
                            // the high bits of the module ID, and module_name stays empty, so the
                            // action's Description is shown instead.
                            if (module != null)
                            {
                                set_name = module.Manufacturer.Name;
                                module_name = module.Name;
                            }
                            else
                            {
                                // The manufacturer code is the module ID shifted right by 16 bits.
                                // For example, ModuleID 0x00050003 gives code 5.
                                int mnftcode = action.ModuleID >> 16;
                                foreach (Manufacturer Mnf in _businessApi.Manufactures)
                                {
                                    if (Mnf.Code == mnftcode)
                                    {
                                        set_name = Mnf.Name;
                                        break;
                                    }
                                }
                            }

                            // ActionDetails is built as initials, then ":" and the set name, then
                            // " - " and the module name or description. For example, initials
                            // "AB", set "X" and module "Y" give "AB:X - Y". With no initials or
                            // set it starts with " - ".
                            if (!string.IsNullOrWhiteSpace(action.UserInitials))
                            {
                                bindableActionData.ActionDetails += action.UserInitials;
                            }

                            if (!string.IsNullOrWhiteSpace(set_name))
                            {
                                 bindableActionData.ActionDetails += ":" + set_name;
                            }

                            if (!string.IsNullOrWhiteSpace(module_name))
                            {
                                 bindableActionData.ActionDetails += " - " + module_name;
                            }
                            else
                            {
                                 bindableActionData.ActionDetails += " - " + action.Description;
                            }

                            bindingActionData.Add(bindableActionData);
                        }
                        //Bind the list with the session object
                        data.CreateDate = session.CreateDate;
                        data.ID = session.ID;
                        data.PatientID = session.PatientID;
                        data.Actions = bindingActionData;
                    }

                    listSessionData.Add(data);
                }
            }
            return listSessionData;
        }

        /// <summary>
        /// The choice has to be stored before Set, because the released worker reads ImportOption
        /// right after WaitOne returns.
        /// </summary>
        private void SetImportOption(NativeImportOptions importOption)
        {
            SetImportOptionForCurrentImportedPatient(importOption);
            _autoEvent.Set();
        }

        /// <summary>
        /// forcedid takes the ID of the checked candidate in PatientDetails. This is the existing
        /// patient that a merge or replace will target.
        /// </summary>
        private void SetImportOptionForCurrentImportedPatient(NativeImportOptions importOption)
        {
            _currentImportedPatient.ImportOption = importOption;
            _currentImportedPatient.forcedid = PatientDetails.Find(p => p.IsChecked).ID;
        }

        /// <summary>
        /// Returns the ID of the first cached patient with the given GUID, or 0 when there is none.
        /// The cache is loaded once, without a progress callback.
        /// </summary>
        private int GetPatientIDWherePatientGUIDIsTheSame(Guid guid)
        {
            if (_cachedPatients == null)
            {
                _patientmanager.GetAllNoah4Patients(out _cachedPatients, null);
            }

            if (_cachedPatients != null)
            {
                foreach (Noah4Patient clientPatient in _cachedPatients)
                {
                    if (clientPatient.PatientGUID == guid)
                    {
                        return clientPatient.ID;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// The command object goes into HandleNoahDataWrapper by reference, and whatever the
        /// wrapper leaves in that variable is returned as the result. Without a business API the
        /// method returns null.
        /// </summary>
        private Object DatabaseCommandHandler(Object cmd)
        {
            if (_businessApi != null)
            {
                Object result = cmd;
                _businessApi.HandleNoahDataWrapper(ref result);
                return result;
            }

            return null;
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the worker waits until the UI thread has applied
        /// header and value before it continues.
        /// </summary>
        public void UpdateProgressBar(string message, double counter)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
            {
                ProgressBarControl.ProgressBarHeader = message;
                ProgressBarControl.ProgressBarValue = counter;
            }));
        }

        /// <summary>
        /// Uses Send priority so the cursor changes ahead of queued binding work. The previous
        /// cursor is captured inside the delegate, and because Invoke returns only after the
        /// delegate has run, the value is set before it is returned.
        /// </summary>
        public Cursor SetCursor(Cursor cursor)
        {
            Cursor oldcursor = Cursors.Arrow;
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(delegate
            {
                oldcursor = _conflictSolverWindow.Cursor;
                _conflictSolverWindow.Cursor = cursor;
            }));

            return oldcursor;
        }

        private void UpdateDescription(string message)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
            {
                ConflictResolutionDesc = message;
            }));
        }

        private void UpdateProgressBarDesc()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
            {
                ProgressBarControl.ProgressBarDesc = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbPatientsImportedSuccessfully");
            }));
        }

        /// <summary>
        /// Sets the progress maximum, reads the importing message through the dispatcher, and
        /// replaces _autoEvent with a new unsignalled event. That matters because
        /// ResolveNhaxPatientImportConflicts closes and nulls the previous one.
        /// </summary>
        private string UpdateImportProperties(int count)
        {
            string message = "";

            ProgressBarControl.MaxValue = count;
            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
            {
                message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbImportingPatients");
            }));

            _autoEvent = new AutoResetEvent(false);
            return message;
        }

        /// <summary>
        /// Unlocks first, then shows the success text. The import paths call it once, after the
        /// importer has been finalized.
        /// </summary>
        private void FinalizeImportSettings()
        {
            UnlockPatients();
            UpdateProgressBarDesc();
        }

        /// <summary>
        /// Runs the cancel command on the UI thread only when a cancel is pending. OnCancelCommand
        /// itself returns early if the dialog was already closed.
        /// </summary>
        private void CloseWindowIfRequired()
        {
            if (_isCancel)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                {
                    CancelButtonCommand.Execute(_conflictSolverWindow);
                }));
            }
        }

        /// <summary>
        /// Called once after the last conflict, so the comparison panes empty out before the import
        /// loop starts.
        /// </summary>
        private void ClearOptions()
        {
            ImportedPatientDetails = null;
            PatientDetails = null;
            IsConflictFound = false;
        }

        /// <summary>
        /// It waits for a button click when no all-choice is active, or when bIgnoreAll is true; it
        /// then applies any all-choice over the result. Example: Merge All is active. A single
        /// candidate that is a GUID match or a perfect match gets bIgnoreAll false, so it is merged
        /// without asking. A conflict with three candidates gets bIgnoreAll true, so the user still
        /// picks a candidate and clicks, and the option is then forced to Merge for the picked
        /// candidate.
        /// </summary>
        private void PerformMergeOrReplaceAll(bool bIgnoreAll)
        {
            if ((_isMergeAll == false && _isReplaceAll == false) || bIgnoreAll)
            {
                // The buttons are switched on only for the wait, and the earlier state comes back
                // afterwards. After an all-choice that earlier state is off.
                bool enableConflictResolvingButtons = IsConflictResolvingButtonsEnabled;
                IsConflictResolvingButtonsEnabled = true;
                _autoEvent.WaitOne();
                IsConflictResolvingButtonsEnabled = enableConflictResolvingButtons;
            }
            // Replace is applied after Merge, so if both flags are set, the entry ends up as
            // Replace.
            if (_isMergeAll == true)
            {
                SetImportOptionForCurrentImportedPatient(NativeImportOptions.Merge);
            }
            if (_isReplaceAll == true)
            {
                SetImportOptionForCurrentImportedPatient(NativeImportOptions.Replace);
            }
        }

        /// <summary>
        /// Tries to lock the target patient (forcedid). If the lock fails, a retry box comes up on
        /// the UI thread and keeps appearing until the lock works or the user answers Cancel or OK.
        /// Cancel stops the whole import and releases every lock. OK marks this entry Skip. Any
        /// other answer tries the lock again.
        /// </summary>
        private void LockPatient()
        {
            int user_id = 0;
            bool canImport = _businessApi.LockPatientIDForDelete(_currentImportedPatient.forcedid, out user_id);
            string caption = "Problem resolving conflict";
            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
            {
                // canImport is a captured local, so the lock retries inside the delegate update
                // the same variable that is tested after Invoke returns.
                while (canImport == false)
                {
                    var result = CommonControlsLibrary.Controls.CustomRetyMessageBox.Show(string.Format("Patient {0} is locked", _currentImportedPatient.FirstName), caption);
                    if (result == MessageBoxResult.Cancel)
                    {
                        _isCancel = true;
                        UnlockPatients();
                        return;
                    }
                    else if (result == MessageBoxResult.OK)
                    {
                        _currentImportedPatient.ImportOption = NativeImportOptions.Skip;
                        return;
                    }
                    canImport = _businessApi.LockPatientIDForDelete(_currentImportedPatient.forcedid, out user_id);
                }
            }));
            // Only a successful lock is recorded. A Cancel or OK answer leaves canImport false, so
            // nothing is added for that entry.
            if (canImport)
            {
                _lockedPatientIDs.Add(_currentImportedPatient.forcedid);
            }
        }

        private void UnlockPatients()
        {
            foreach (int patient in _lockedPatientIDs)
            {
                _businessApi.UnlockPatientID(patient);
            }
        }

        /// <summary>
        /// Wraps each candidate in a PatientDetail, keeping the order the caller gave. The
        /// name-match paths sort that order by MatchScore, highest first.
        /// </summary>
        private List<PatientDetail> GetConflictingPatientsDetail(List<Noah4Patient> patients)
        {
            List<PatientDetail> lst = new List<PatientDetail>();

            foreach (Noah4Patient patient in patients)
            {
                lst.Add(new PatientDetail(patient));
            }

            if (lst.Count > 0)
            {
                // The first candidate is pre-selected and its details are shown, so a choice made
                // without clicking a candidate still has a checked entry for forcedid.
                PatientDetail pd = lst[0];
                pd.IsChecked = true;
                pd.IsCheckedPatientDetails = true;
                IsPatientDetailsVisible = true;
                IsSessionsVisible = false;
                InternalPatientDetails = pd.Description;
            }

            return lst;
        }

        /// <summary>
        /// One "Name:value" line per field, each ending in a space and a newline. For example,
        /// FirstName "Ann" gives "FirstName:Ann \n". A null entry gives null.
        /// </summary>
        private string GetImportedPatientDetails(Noah4PatientDirectory patient)
        {
            if (patient == null)
            {
                return null;
            }

            return string.Format("{0}:{1} \n", "FirstName", patient.FirstName) +
                   string.Format("{0}:{1} \n", "MiddleName", patient.MiddleName) +
                   string.Format("{0}:{1} \n", "LastName", patient.LastName) +
                   string.Format("{0}:{1} \n", "PatientNo", patient.PatientNo) +
                   string.Format("{0}:{1} \n", "Gender", patient.Gender) +
                   string.Format("{0}:{1} \n", "Address1", patient.Address1) +
                   string.Format("{0}:{1} \n", "Address2", patient.Address2) +
                   string.Format("{0}:{1} \n", "Address3", patient.Address3) +
                   string.Format("{0}:{1} \n", "City", patient.City) +
                   string.Format("{0}:{1} \n", "Zip", patient.Zip) +
                   string.Format("{0}:{1} \n", "Province", patient.Province) +
                   string.Format("{0}:{1} \n", "Country", patient.Country) +
                   string.Format("{0}:{1} \n", "SSNumber", patient.SSNumber) +
                   string.Format("{0}:{1} \n", "Title", patient.Title) +
                   string.Format("{0}:{1} \n", "Salutation", patient.Salutation) +
                   string.Format("{0}:{1} \n", "Physician", patient.Physician) +
                   string.Format("{0}:{1} \n", "ActivePatient", patient.ActivePatient) +
                   string.Format("{0}:{1} \n", "BirthDate", patient.BirthDate) +
                   string.Format("{0}:{1} \n", "CreateDate", patient.CreateDate) +
                   string.Format("{0}:{1} \n", "CreatedBy", patient.CreatedBy) +
                   string.Format("{0}:{1} \n", "EMail", patient.EMail) +
                   string.Format("{0}:{1} \n", "HomePhone", patient.HomePhone) +
                   string.Format("{0}:{1} \n", "MobilePhone", patient.MobilePhone) +
                   string.Format("{0}:{1} \n", "WorkPhone", patient.WorkPhone) +
                   string.Format("{0}:{1} \n", "Insurance1", patient.Insurance1) +
                   string.Format("{0}:{1} \n", "Insurance2", patient.Insurance2) +
                   string.Format("{0}:{1} \n", "Other1", patient.Other1) +
                   string.Format("{0}:{1} \n", "Other2", patient.Other2) +
                   string.Format("{0}:{1} \n", "Referral", patient.Referral);
        }

        /// <summary>
        /// Progress callback handed to patient loading. It clears the header and sets maximum and
        /// value on the UI thread for each call.
        /// </summary>
        private void Progress(int current, int total)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind,
                                                   new ThreadStart(delegate
                                                   {
                                                       ProgressBarControl.ProgressBarHeader = "";
                                                       ProgressBarControl.MaxValue = total;
                                                       ProgressBarControl.ProgressBarValue = current;
                                                   }));
        }

        /// <summary>
        /// Returns false at the first field that differs. Gender and BirthDate are compared with
        /// !=; the patient number is compared only when automatic numbering is off; the rest use
        /// MyCompareCase. Fields outside this list, such as EMail and Country, do not affect the
        /// result.
        /// </summary>
        private bool IsPerfectMatch(Noah4Patient a, Noah4Patient b)
        {
            if (a.Gender != b.Gender)
            {
                return false;
            }
            if (a.BirthDate != b.BirthDate)
            {
                return false;
            }
            if (_isAutomaticNumbering == false && a.PatientNo.MyCompareCase(b.PatientNo) == false)
            {
                return false;
            }
            if (a.FirstName.MyCompareCase(b.FirstName) == false)
            {
                return false;
            }
            if (a.LastName.MyCompareCase(b.LastName) == false)
            {
                return false;
            }
            if (a.MiddleName.MyCompareCase(b.MiddleName) == false)
            {
                return false;
            }
            if (a.Address1.MyCompareCase(b.Address1) == false)
            {
                return false;
            }
            if (a.Address2.MyCompareCase(b.Address2) == false)
            {
                return false;
            }
            if (a.Address3.MyCompareCase(b.Address3) == false)
            {
                return false;
            }
            if (a.Salutation.MyCompareCase(b.Salutation) == false)
            {
                return false;
            }
            if (a.Zip.MyCompareCase(b.Zip) == false)
            {
                return false;
            }
            if (a.City.MyCompareCase(b.City) == false)
            {
                return false;
            }
            if (a.Title.MyCompareCase(b.Title) == false)
            {
                return false;
            }
            if (a.Province.MyCompareCase(b.Province) == false)
            {
                return false;
            }
            if (a.HomePhone.MyCompareCase(b.HomePhone) == false)
            {
                return false;
            }
            if (a.WorkPhone.MyCompareCase(b.WorkPhone) == false)
            {
                return false;
            }
            if (a.SSNumber.MyCompareCase(b.SSNumber) == false)
            {
                return false;
            }
            if (a.Insurance1.MyCompareCase(b.Insurance1) == false)
            {
                return false;
            }
            if (a.Insurance2.MyCompareCase(b.Insurance2) == false)
            {
                return false;
            }
            if (a.Referral.MyCompareCase(b.Referral) == false)
            {
                return false;
            }
            if (a.Physician.MyCompareCase(b.Physician) == false)
            {
                return false;
            }
            if (a.MobilePhone.MyCompareCase(b.MobilePhone) == false)
            {
                return false;
            }
            if (a.Other1.MyCompareCase(b.Other1) == false)
            {
                return false;
            }
            if (a.Other2.MyCompareCase(b.Other2) == false)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Functions with Conflict Resolution
        /// <summary>
        /// Loads every existing patient, then sorts each imported entry into one of three cases. An
        /// entry without a GUID is matched by name or number. An entry with a GUID that matches an
        /// existing patient is merged automatically. An entry with an unmatched GUID is matched by
        /// name only, when bForcedUseNhaPatientMatch is set. The entries that need a decision go to
        /// ResolveNhaxPatientImportConflicts, and then the window is switched to its finished
        /// state.
        /// </summary>
        private void LocateNhaxPatientImportConflicts(List<Noah4PatientDirectory> Patients2Import, bool bForcedUseNhaPatientMatch)
        {
            try
            {
                Noah4Patient[] allClientPatients;
                bool showProgress = ShowProgressBar;
                ShowProgressBar = true;
                // The progress bar is shown only while patients load with the Progress callback,
                // and its earlier visibility is then restored.
                _patientmanager.GetAllNoah4Patients(out allClientPatients, Progress);
           
                ShowProgressBar = showProgress;

                int conflictedPatients = 0;
                string message = "";
                // The conflict-found resource is appended to the checking text, and the combined
                // string is later used as a format with {0} as the conflicts found so far and {1}
                // as the number of imported entries.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                {
                    message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbCheckingPatientsForConflicts");
                }));
                UpdateDescription(message);
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                {
                    message = message + DefaultConfigurationData.GetResourceByName("PatientDataRes:tbConflictFound");
                }));

                Dictionary<Noah4PatientDirectory, List<Noah4Patient>> conflictedPatientDictionary = new Dictionary<Noah4PatientDirectory, List<Noah4Patient>>();
                foreach (Noah4PatientDirectory importedPatient in Patients2Import)
                {
                    if (importedPatient.PatientGUID == Guid.Empty)
                    {
                        // An entry without a GUID matches when first and last name both match, or,
                        // with automatic numbering off, when the patient number matches.
                        // Candidates are ordered by MatchScore, highest first. The query is
                        // deferred, so Count and ToList each run it over allClientPatients.
                        var tmpimportedPatient = importedPatient;
                        // Nha import
                        // use the name and patient number to find probable conflicts
                        var probableConflicts = (from client in allClientPatients
                                                 where (client.FirstName.MyCompareNoCase(tmpimportedPatient.FirstName) && client.LastName.MyCompareNoCase(tmpimportedPatient.LastName)) ||
                                                       (_isAutomaticNumbering == false && client.PatientNo.MyCompareNoCase(tmpimportedPatient.PatientNo))
                                                 orderby client.MatchScore(tmpimportedPatient, _isAutomaticNumbering) descending
                                                 select client);
                        // A dictionary entry is added only when there is at least one candidate,
                        // and Add would throw if the same directory object came up twice.
                        if (probableConflicts.Count() > 0)
                        {
                            conflictedPatients++;
                            conflictedPatientDictionary.Add(importedPatient, probableConflicts.ToList());
                            UpdateDescription(string.Format(message, conflictedPatients, Patients2Import.Count));
                        }
                    }
                    else
                    {
                        // nhax import
                        // use the guid to find probable conflicts
                        var guid = importedPatient.PatientGUID;
                        // A GUID match is treated as the same patient. The first match becomes the
                        // merge target, the entry gets Merge without asking the user, and neither
                        // the dictionary nor the conflict counter changes.
                        var probableConflicts = from client in allClientPatients
                                                where client.PatientGUID == guid
                                                select client;

                        if (probableConflicts.Count() > 0)
                        {
                            importedPatient.forcedid = probableConflicts.First().ID;
                            importedPatient.ImportOption = NativeImportOptions.Merge;
                            UpdateDescription(string.Format(message, conflictedPatients, Patients2Import.Count));
                        }
                        else if (bForcedUseNhaPatientMatch)
                        {
                            // Fallback for a GUID with no existing match. Only first and last name
                            // are compared here, never the patient number, and the ordering is
                            // again by MatchScore.
                            var tmpimportedPatient = importedPatient;
                            // Nha import
                            // use the name to find probable conflicts
                            var probableConflictsA = from client in allClientPatients
                                                     where (client.FirstName.MyCompareNoCase(tmpimportedPatient.FirstName) && client.LastName.MyCompareNoCase(tmpimportedPatient.LastName))
                                                     orderby client.MatchScore(tmpimportedPatient, _isAutomaticNumbering) descending
                                                     select client;
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Nhax patient not found, so trying to file via nha match, got {0} matching", probableConflictsA.Count());
                            }
                            if (probableConflictsA.Count() > 0)
                            {
                                conflictedPatients++;
                                conflictedPatientDictionary.Add(importedPatient, probableConflictsA.ToList());
                                UpdateDescription(string.Format(message, conflictedPatients, Patients2Import.Count));
                            }

                        }
                    }
                }
                // Final count shown, then stored in ConflictedPatients before resolution starts,
                // so the view shows the total while conflicts are being worked through.
                UpdateDescription(string.Format(message, conflictedPatients, Patients2Import.Count));
                ConflictedPatients = conflictedPatients;

                ResolveNhaxPatientImportConflicts(conflictedPatientDictionary);

                // Reached only after every conflict has been resolved or cancel has stopped the
                // loop, because ResolveNhaxPatientImportConflicts blocks the worker while it waits
                // for each choice.
                IsReadyForImport = true;
                ShowProgressBar = true;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                {
                    CancelButtonText = DefaultConfigurationData.GetResourceByName("PatientDataRes:cmdFinish");
                }));
            }
            catch (Exception ex)
            {
                log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.LocateNhaxPatientImportConflicts() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Takes each conflicted entry in turn, shows it next to its candidates, gets an option
        /// either from the user or from an all-choice, locks the target when the option needs one,
        /// and prompts for a new number when the patient number clashes. The finally block closes
        /// and clears _autoEvent even on the early returns, so anything that waits on the event
        /// afterwards needs UpdateImportProperties to run first.
        /// </summary>
        private void ResolveNhaxPatientImportConflicts(Dictionary<Noah4PatientDirectory, List<Noah4Patient>> conflictedPatients)
        {
            try
            {
                // With no conflicts, the method returns before IsConflictFound is set. The finally
                // block still disposes the event.
                if (conflictedPatients == null || conflictedPatients.Keys.Count <= 0)
                {
                    return;
                }

                IsConflictFound = true;
                int conflictedResolvedPatients = 0;
                string message = "";
                PatientDetails = new List<PatientDetail>();

                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                {
                    message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbResolvingConflicts");
                }));

                // The text in place on entry, the conflict summary, is kept as a prefix for each
                // progress line.
                string originalConflictResolutionStringMessage = ConflictResolutionDesc;
                foreach (KeyValuePair<Noah4PatientDirectory, List<Noah4Patient>> conflictedPatient in conflictedPatients)
                {
                    _currentImportedPatient = conflictedPatient.Key;
                    ImportedPatientDetails = GetImportedPatientDetails(_currentImportedPatient);
                    PatientDetails = GetConflictingPatientsDetail(conflictedPatient.Value);

                    // Checked after the panes are filled but before the wait, so a cancel during
                    // the previous patient stops the loop here without prompting again.
                    if (_isCancel)
                    {
                        return;
                    }
                    // Only a single candidate can skip the prompt under an all-choice. It
                    // qualifies when it carries the same non-empty GUID as the entry or when
                    // IsPerfectMatch holds. With two or more candidates the user always picks.
                    bool bIgnoreMergeOrReplaceAll = true;
                    if (conflictedPatient.Value.Count == 1)
                    {
                        if ((_currentImportedPatient.PatientGUID != Guid.Empty) && _currentImportedPatient.PatientGUID.Equals(conflictedPatient.Value[0].PatientGUID))
                        {
                            // match by guid must be the correct match - it is being updated
                            bIgnoreMergeOrReplaceAll = false;
                        }
                        if (IsPerfectMatch(_currentImportedPatient, conflictedPatient.Value[0]))
                        {
                            bIgnoreMergeOrReplaceAll = false;
                        }
                    }
                    PerformMergeOrReplaceAll(bIgnoreMergeOrReplaceAll);

                    // New and Skip do not touch an existing patient, so no lock is taken. Merge,
                    // Replace and any other value lock the target through LockPatient, which can
                    // itself turn the entry into Skip.
                    switch (_currentImportedPatient.ImportOption)
                    {
                        case NativeImportOptions.New:
                        case NativeImportOptions.Skip:
                            break;

                        default:
                            LockPatient();
                            break;
                    }


                    // check for duplicated patient numbers of new or replacing patients when auto numbering is off
                    if ((_currentImportedPatient.ImportOption == NativeImportOptions.New || _currentImportedPatient.ImportOption == NativeImportOptions.Replace) && _isAutomaticNumbering == false)
                    {
                        // The returned value is the ID of an existing patient holding this number,
                        // or 0 when none does. A New entry has its target cleared first, so any
                        // holder counts as a clash.
                        int currentpatientid = (int)DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.CheckUniquepatientNo, Data = _currentImportedPatient.PatientNo });
                        if (_currentImportedPatient.ImportOption == NativeImportOptions.New)
                        {
                            _currentImportedPatient.forcedid = 0;
                        }
                        // Example: a New entry whose number already belongs to patient 42 gives 42
                        // against forcedid 0, and the number dialog opens. Replacing patient 42
                        // itself gives 42 against 42, so no dialog opens.
                        if (currentpatientid != 0 && (currentpatientid != _currentImportedPatient.forcedid))// imported patient is not a duplicate edit of the current existing patient
                        {
                            _currentImportedPatient.ID = _currentImportedPatient.forcedid;
                            Noah4PatientDirectory patient = _currentImportedPatient;
                            // The number dialog runs modally on the UI thread while the worker
                            // waits. If the number is changed, the importer is told to use it; if
                            // it is left as it was, the entry is skipped.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                var window = new CommonControlsLibrary.PatientNoInputWindow();
                                var viewModel = new CommonControlsLibrary.ViewModel.PatientNoInputControlViewModel(_businessApi, patient);
                                window.DataContext = viewModel;
                                string oldPatientNo = patient.PatientNo;
                                window.ShowDialog();
                                if (oldPatientNo != patient.PatientNo)
                                {
                                    patient.ForceUseThisPatientNo = true;
                                }
                                else
                                {
                                    patient.ImportOption = NativeImportOptions.Skip;
                                }

                            }));
                        }
                    }

                    // A cancel raised during this patient, from the lock prompt or DoClose, closes
                    // the window before the next patient is shown.
                    CloseWindowIfRequired();

                    conflictedResolvedPatients++;
                    string messageString = "";
                    // A formatting error from the resolving-conflicts resource is caught and
                    // logged. The line then shows only the prefix.
                    try
                    {
                        messageString = string.Format(message, conflictedResolvedPatients, conflictedPatients.Keys.Count);
                    }
                    catch
                    {
                        log.DebugFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.LocateNhaxPatientImportConflicts() {0}", message);
                    }
                    UpdateDescription(originalConflictResolutionStringMessage + messageString);
                    ConflictResolvedPatients = conflictedResolvedPatients;

                    if (_currentImportedPatient.ImportOption == NativeImportOptions.Skip)
                    {
                        SkippedPatients += 1;
                    }
                }
                // Runs only when every conflict was handled. A cancel return leaves the panes as
                // they were.
                ClearOptions();

            }
            catch (Exception ex)
            {
                log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.LocateNhaxPatientImportConflicts() " + ex);
                throw;
            }
            finally
            {
                // The event is disposed on every exit from the method: normal end, early return or
                // exception.
                if (_autoEvent != null)
                {
                    _autoEvent.Close();
                    _autoEvent = null;
                }
            }
        }
        #endregion

        #region Import Methods

        /// <summary>
        /// Reads every row of the file, runs the conflict search with name fallback forced on, and
        /// then imports patients one by one through CSV_Import. CSV_ImportFinalize runs on cancel
        /// or after the loop.
        /// </summary>
        private void CsvImport(string filename)
        {
            try
            {
                using (var importer = new CSV_Import(filename, _businessApi, _isAutomaticNumbering))
                {
                    // get imported patient directory
                    List<Noah4PatientDirectory> Patients2Import = importer.readCSV();

                    // Check for imported patient directory already exist in db and get probable conflict
                    int conflictedResolvedPatients = 0;
                    string message = "";
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                    {
                        message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbCheckingPatientsForConflicts");
                    }));
                    UpdateDescription(message);

                    // The search runs before the null or empty check below, so it sees the list
                    // exactly as readCSV returned it.
                    LocateNhaxPatientImportConflicts(Patients2Import, true);
                    if (Patients2Import != null && Patients2Import.Count > 0)
                    {
                        int importErrorCount = 0;
                        foreach (Noah4PatientDirectory patient in Patients2Import)
                        {
                            // resolve conflict for imported patient directory
                            PatientsToImport = Patients2Import.Count;

                            // The visibility is set and then restored straight away, so nothing
                            // changes visibly here.
                            bool showProgress = ShowProgressBar;
                            ShowProgressBar = true;
                            ShowProgressBar = showProgress;

                            // Recomputed for every patient, and UpdateImportProperties runs each
                            // time too, so MaxValue and a fresh _autoEvent are set again on each
                            // pass. The total counts every entry not marked Skip at that moment.
                            int totalPatients = Patients2Import.Where(p => p.ImportOption != NativeImportOptions.Skip).Count();
                            message = UpdateImportProperties(totalPatients);
                            if (_stopImport)
                            {
                                _autoEvent.WaitOne();
                            }

                            // On cancel the importer is finalized with true, the locks are
                            // released, and the rest of the rows are not imported.
                            if (_isCancel)
                            {
                                importer.CSV_ImportFinalize(true);
                                UnlockPatients();
                                return;
                            }

                            // A New entry must not carry a merge or replace target left over from
                            // resolution.
                            if (patient.ImportOption == NativeImportOptions.New)
                            {
                                patient.forcedid = 0;
                            }
                            switch (patient.ImportOption)
                            {
                                case NativeImportOptions.New:
                                case NativeImportOptions.Replace:
                                case NativeImportOptions.Merge:
                                    // Counted before the attempt, so a row that then fails still
                                    // advances PatientsImported and the progress value.
                                    conflictedResolvedPatients++;

                                    bool exceptionFlag = false;
                                    try
                                    {
                                        patient.ID = importer.ImportPatient(patient);
                                    }
                                    catch (NoahExceptionEx ex)
                                    {
                                        log.Error(string.Format("CSVImport error on Patient : {0}, {1}, {2}, {3}", patient.PatientNo,
                                            patient.FirstName, patient.LastName, patient.BirthDate), ex);
                                        // A field too long for the database: the importer's
                                        // message is "field,size", both placed into the error
                                        // message. Progress is not advanced when the user
                                        // acknowledges the box.
                                        if (ex.Type == NoahExceptionType.StringTooLongForDBField)
                                        {
                                            string caption = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbErrorImportingPatients");
                                            string messageBoxMessage = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbErrorImportingCSVMessage");
                                            // Example: a message "LastName,30" gives "LastName"
                                            // and "30" for the first two placeholders, and the
                                            // patient's full name for the third.
                                            string[] parts = ex.Message.Split(new char[] { ',' });
                                            BusinessSystemExternalControlsLibrary.WPFControlThreadingExtensions.InvokeIfRequired(
                                                Application.Current.Dispatcher, () =>

                                                   {
                                                       if (BusinessSystemExternalControlsLibrary.Controls.CustomMessageBox.Show(string.Format(messageBoxMessage, parts[0], parts[1], patient.FirstName + " " + patient.LastName),
                                                         caption, MessageBoxButton.OK, MessageBoxImage.Error) == MessageBoxResult.OK)
                                                       {
                                                           exceptionFlag = true;
                                                       }
                                                   }, DispatcherPriority.Normal);
                                        }
                                        importErrorCount++;
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(string.Format("CSVImport error on Patient : {0}, {1}, {2}, {3}", patient.PatientNo,
                                            patient.FirstName, patient.LastName, patient.BirthDate), ex);
                                        importErrorCount++;
                                    }
                                    // exceptionFlag is set only in the length-error branch when
                                    // the box returns OK, so other failures still move the
                                    // progress bar.
                                    if (exceptionFlag == false)
                                    {
                                        UpdateProgressBar(string.Format(message, conflictedResolvedPatients, ProgressBarControl.MaxValue), conflictedResolvedPatients);
                                    }
                                    break;
                                case NativeImportOptions.Skip:
                                default:
                                    // no-nothing
                                    break;
                            }

                            PatientsImported = conflictedResolvedPatients;

                            // The audit entry follows the final ImportOption and is written
                            // whether or not ImportPatient threw. The .nhax path skips failed
                            // patients here.
                            if (_businessApi.HIPAALogEnabled)
                            {
                                switch (patient.ImportOption)
                                {
                                    case NativeImportOptions.New:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.NewPatientImported,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                    case NativeImportOptions.Merge:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.PatientAppendedViaImport,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                    case NativeImportOptions.Replace:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.PatientReplacedViaImport,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                }
                            }

                        }

                        // Finalize and unlock run once at the end of the file.
                        importer.CSV_ImportFinalize(true);
                        FinalizeImportSettings();

                        // The summary replaces the success text just written by
                        // FinalizeImportSettings.
                        if (importErrorCount > 0)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                            {
                                ProgressBarControl.ProgressBarDesc = String.Format("The import had {0} errors, see the log file for further information please", importErrorCount);
                            }));

                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return;
        }

        /// <summary>
        /// Handles .nhax and .enhax files. The user section is imported first, then the patient
        /// directory is read and conflicts are resolved; for .nhax files the name fallback follows
        /// UseNhaPatternMatch. Each patient is then imported on its own, with failures logged and
        /// counted. The IDs that imported without error go to NHAX_ImportFinalize, which runs even
        /// when the file held no patients.
        /// </summary>
        private void NhaxImport(string fileName, string password)
        {
            try
            {
                using (Nhax_Import importer = new Nhax_Import(fileName, _businessApi, _isAutomaticNumbering, password))
                {
                    // get imported patient directory
                    int patientsCounted = 0;
                    string message = "";
                    int importedPatientID = 0;
                    int importUserID = 0;
                    int importErrorCount = 0;

                     Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                    {
                        message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbCheckingPatientsForConflicts");
                    }));
                    UpdateDescription(message);
                    // import the user section to the local db
                    if (importUserID == 0)
                    {
                        // The user section is imported before the patient directory is read.
                        importer.NHAx_ImportUserSection();
                    }
                    // Get the imported patients
                    List<Noah4PatientDirectory> Patients2Import = importer.GetPatientDirectory();
                    List<int> importedPatientIDs = new List<int>();

                    if (Patients2Import != null && Patients2Import.Count() > 0)
                    {
                        // The conflict search and import loop run only when the directory has at
                        // least one entry. Finalize and unlock still run after this block.
                        PatientsToImport = Patients2Import.Count();
                        // Check for imported patient directory already exist in db and get probable conflict
                        LocateNhaxPatientImportConflicts(Patients2Import, _bUseNhaPatternMatch);
                        // resolve conflict for imported patient directory
                        int totalPatients = Patients2Import.Where(p => p.ImportOption != NativeImportOptions.Skip).Count();
                        // Called once, before the loop, so this path has a single fresh event and
                        // a fixed progress maximum.
                        message = UpdateImportProperties(totalPatients);
                        foreach (Noah4PatientDirectory patient in Patients2Import)
                        {
                            if (_stopImport)
                            {
                                _autoEvent.WaitOne();
                            }
                            // Patients imported before the cancel are passed to finalize. Patients
                            // after it are not imported.
                            if (_isCancel)
                            {
                                importer.NHAX_ImportFinalize(true, importedPatientIDs.ToArray());
                                UnlockPatients();
                                return;
                            }
                            bool importFailed = false;

                            if (patient.ImportOption == NativeImportOptions.New)
                            {
                                patient.forcedid = 0;
                            }

                            // check for duplicated patient numbers of new or replacing patients unless auto numbering is on
                            if ((patient.ImportOption == NativeImportOptions.New || patient.ImportOption == NativeImportOptions.Replace) && _isAutomaticNumbering == false)
                            {
                                // Same rule as in ResolveNhaxPatientImportConflicts, run again for
                                // every entry. A number changed there is normally unique now, so
                                // it passes without a second dialog.
                                int currentpatientid = (int)DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.CheckUniquepatientNo, Data = patient.PatientNo });
                                if ((currentpatientid != 0) && (currentpatientid != patient.forcedid)) // imported patient is not a duplicate edit of the current existing patient
                                {
                                    patient.ID = patient.forcedid;
                                    Noah4PatientDirectory _patient = patient;
                                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                            {
                                                var window = new CommonControlsLibrary.PatientNoInputWindow();
                                                var viewModel = new CommonControlsLibrary.ViewModel.PatientNoInputControlViewModel(_businessApi, _patient);
                                                window.DataContext = viewModel;
                                                string oldPatientNo = _patient.PatientNo;
                                                window.ShowDialog();
                                                if (oldPatientNo != _patient.PatientNo)
                                                {
                                                    _patient.ForceUseThisPatientNo = true;
                                                }
                                                else
                                                {
                                                    _patient.ImportOption = NativeImportOptions.Skip;
                                                }

                                            }));
                                }
                            }

                            switch (patient.ImportOption)
                            {
                                case NativeImportOptions.New:
                                case NativeImportOptions.Merge:
                                case NativeImportOptions.Replace:

                                    // The progress is shown before the counter goes up, so the
                                    // header reads the number already finished while this patient
                                    // imports.
                                    UpdateProgressBar(string.Format(message, patientsCounted, ProgressBarControl.MaxValue), patientsCounted);
                                    patientsCounted++;
                                    //try to import the patient, if a patient guid is not unique this will be gracefully skipped
                                    importedPatientID = GetPatientIDWherePatientGUIDIsTheSame(patient.PatientGUID);
                                    // An existing patient with the same GUID turns any New, Merge
                                    // or Replace into a merge into that patient. The GUID cache
                                    // comes from the first lookup, so patients created earlier in
                                    // this run are not seen.
                                    if (importedPatientID != 0)
                                    {
                                        patient.forcedid = importedPatientID;
                                        patient.ImportOption = NativeImportOptions.Merge;
                                    }
                                    // A wait cursor covers only the ImportPatient call, and the
                                    // finally block puts the earlier cursor back even when the
                                    // call throws.
                                    Cursor oldcursor = SetCursor(Cursors.Wait);
                                    try
                                    {
                                        // A failure is logged and counted, and the loop continues.
                                        // The patient is then left out of the audit log and the
                                        // imported list.
                                        patient.ID = importer.ImportPatient(patient);    
                                    }
                                    catch (Exception ex)
                                    {
                                        string exeption = ex.ToString();
                                        log.Error("OMITTED # Patient Exception " + exeption);
                                        importFailed = true;
                                        importErrorCount++;
                                    }
                                    finally
                                    {
                                        SetCursor(oldcursor);
                                    }
                                    UpdateProgressBar(string.Format(message, patientsCounted, ProgressBarControl.MaxValue), patientsCounted);
                                    break;
                                case NativeImportOptions.Skip:
                                    // no-nothing
                                    break;
                            }


                            PatientsImported = patientsCounted;

                            // Unlike the .csv path, a failed import writes no audit entry.
                            if (_businessApi.HIPAALogEnabled && !importFailed)
                            {
                                switch (patient.ImportOption)
                                {
                                    case NativeImportOptions.New:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.NewPatientImported,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                    case NativeImportOptions.Merge:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.PatientAppendedViaImport,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                    case NativeImportOptions.Replace:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.PatientReplacedViaImport,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                }
                            }
                            // Each patient ID is listed once. Failed imports are left out of the
                            // list given to NHAX_ImportFinalize.
                            if (!importFailed && !importedPatientIDs.Contains(patient.ID))
                            {
                                importedPatientIDs.Add(patient.ID);
                            }
                        }
                    }

                    // Runs even when the directory was empty, so the importer is finalized and the
                    // success text is shown in that case too.
                    importer.NHAX_ImportFinalize(true, importedPatientIDs.ToArray());
                    FinalizeImportSettings();

                    if (importErrorCount > 0)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                        {
                            ProgressBarControl.ProgressBarDesc = String.Format("The import had {0} errors, see the log file for further information please", importErrorCount);
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.NhaxImport() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Handles .nha files. It reads the patient info, builds directory entries with the default
        /// codes while the progress bar runs, resolves conflicts with name fallback forced on, and
        /// imports each patient. The importer's own error count is added to the errors counted here
        /// before finalizing.
        /// </summary>
        private void NhaImport(string fileName)
        {
            try
            {
                using (NHA_Import importer = new NHA_Import(fileName, _businessApi, _isAutomaticNumbering))
                {
                    // get imported patient directory
                    int patientsCounted = 0;
                    string message = "";

                    bool userSectionNotUpdated = false;

                    Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                    {
                        message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbCheckingPatientsForConflicts");
                    }));
                    UpdateDescription(message);

                    // Patient info only sizes the work and decides whether anything runs. The
                    // entries actually imported come from GetNoah4PatientDirectory.
                    PatientSectionClientInfo[] patientInfo = importer.GetPatientInfo();
                    _nhaImportPatients = new List<Noah4PatientDirectory>();
                    List<int> importedPatientIDs = new List<int>();
                    if (patientInfo != null && patientInfo.Count() > 0)
                    {
                        PatientsToImport = patientInfo.Count();

                        // Get the imported patients
                        //for a nha file, we need more information for mapping the data to the client so here we are calling the other method 
                        bool showProgress = ShowProgressBar;
                        ShowProgressBar = true;
                        // Building the entries reports through Progress, so the bar is forced
                        // visible for this call only.
                        List<Noah4PatientDirectory> Patients2Import = importer.GetNoah4PatientDirectory(DEFAULT_COUNTRY_CODE, DEFAULT_LANGUAGE_CODE, Progress);
                        ShowProgressBar = showProgress;
                        // Check for imported patient directory already exist in db and get probable conflict
                        LocateNhaxPatientImportConflicts(Patients2Import, true);

                        int importErrorCount = 0;
                        // resolve conflict for imported patient directory
                        int totalPatients = Patients2Import.Where(p => p.ImportOption != NativeImportOptions.Skip).Count();
                        message = UpdateImportProperties(totalPatients);
                        foreach (Noah4PatientDirectory patient in Patients2Import)
                        {
                            if (_stopImport)
                            {
                                _autoEvent.WaitOne();
                            }

                            if (_isCancel)
                            {
                                importer.NHA_ImportFinalize(true, importedPatientIDs.ToArray());
                                UnlockPatients();
                                return;
                            }

                            if (patient.ImportOption == NativeImportOptions.New)
                            {
                                patient.forcedid = 0;
                            }

                            // check for duplicated patient numbers of new or replacing patients unless auto numbering is on
                            if ((patient.ImportOption == NativeImportOptions.New || patient.ImportOption == NativeImportOptions.Replace) && _isAutomaticNumbering == false)
                            {
                                int currentpatientid = (int)DatabaseCommandHandler(new Noah4SystemCommand { Command = Noah4SystemCommandEnum.CheckUniquepatientNo, Data = patient.PatientNo });
                                if ((currentpatientid != 0) && (currentpatientid != patient.forcedid)) // imported patient is not a duplicate edit of the current existing patient
                                {
                                    patient.ID = patient.forcedid;
                                    Noah4PatientDirectory _patient = patient;
                                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                            {
                                                var window = new CommonControlsLibrary.PatientNoInputWindow();
                                                var viewModel = new CommonControlsLibrary.ViewModel.PatientNoInputControlViewModel(_businessApi, _patient);
                                                window.DataContext = viewModel;
                                                string oldPatientNo = _patient.PatientNo;
                                                window.ShowDialog();
                                                if (oldPatientNo != _patient.PatientNo)
                                                {
                                                    _patient.ForceUseThisPatientNo = true;
                                                }
                                                else
                                                {
                                                    _patient.ImportOption = NativeImportOptions.Skip;
                                                }

                                            }));
                                }
                            }

                            switch (patient.ImportOption)
                            {
                                case NativeImportOptions.New:
                                case NativeImportOptions.Merge:
                                case NativeImportOptions.Replace:

                                    // The user section is imported only once a patient is about to
                                    // be imported, and only for the first such patient. A file
                                    // whose patients are all skipped leaves it out.
                                    if (userSectionNotUpdated == false)
                                    {
                                        importer.NHA_ImportUserSection();
                                        userSectionNotUpdated = true;
                                    }
                                    UpdateProgressBar(string.Format(message, patientsCounted, ProgressBarControl.MaxValue), patientsCounted);
                                    patientsCounted++;
                                    try
                                    {
                                        Cursor oldcursor = SetCursor(Cursors.Wait);
                                        try
                                        {
                                            // The return value is not stored, so patient.ID keeps
                                            // whatever resolution or the number check left in it.
                                            // That value is what the audit call and
                                            // importedPatientIDs use.
                                            importer.ImportPatient(patient, DEFAULT_COUNTRY_CODE, DEFAULT_LANGUAGE_CODE);    
                                        }
                                        finally
                                        {
                                            SetCursor(oldcursor);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        log.Error(string.Format("NhaImport error on Patient : {0}, {1}, {2}, {3}", patient.PatientNo,
                                                patient.FirstName, patient.LastName, patient.BirthDate), e);
                                        importErrorCount++;
                                    }                                  
                                    UpdateProgressBar(string.Format(message, patientsCounted, ProgressBarControl.MaxValue), patientsCounted);
                                    break;
                                case NativeImportOptions.Skip:
                                    // no-nothing
                                    break;
                            }

                            PatientsImported = patientsCounted;

                            if (_businessApi.HIPAALogEnabled)
                            {
                                switch (patient.ImportOption)
                                {
                                    case NativeImportOptions.New:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.NewPatientImported,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                    case NativeImportOptions.Merge:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.PatientAppendedViaImport,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                    case NativeImportOptions.Replace:
                                        _businessApi.HIPAALogPatientActivity(HIPAPatientActivityInf.PatientReplacedViaImport,
                                                                             patient.FirstName, patient.LastName,
                                                                             patient.ID, "", null, patient.MiddleName, patient.PatientNo);
                                        break;
                                }
                            }
                            // IDs are collected whether or not the import threw. Each ID is listed
                            // once.
                            if (!importedPatientIDs.Contains(patient.ID))
                            {
                                importedPatientIDs.Add(patient.ID);
                            }
                        }
                        // Errors counted inside the NHA importer are added to those caught here,
                        // so the summary covers both.
                        importErrorCount = importErrorCount + importer.importerrors;
                        importer.NHA_ImportFinalize(true, importedPatientIDs.ToArray());
                        FinalizeImportSettings();

                        if (importErrorCount > 0)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                            {
                                ProgressBarControl.ProgressBarDesc = String.Format("The import had {0} errors, see the log file for further information please", importErrorCount);
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.NhaImport() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Starts the import on a new thread and returns at once. The thread picks the reader from
        /// the file extension, turns any error into a message box plus a cancel, and always
        /// re-enables Finish when done. Only a failure to create or start the thread reaches the
        /// outer catch.
        /// </summary>
        public void ImportPatients(string fileName, string password)
        {
            try
            {

                _importThread = new Thread(new ThreadStart(delegate
                {

                    DateTime start = DateTime.Now;
                    try
                    {
                        // An empty or blank name ends the thread without importing. The finally
                        // block still enables Finish.
                        if (string.IsNullOrWhiteSpace(fileName))
                        {
                            return;
                        }

                        // Read once per import. Every later matching and number check uses this
                        // copy.
                        _isAutomaticNumbering = _patientmanager.isAutomaticNumbering;
                        log.Info("Importing file " + fileName);

                        // The extension is lowercased, so ".NHA" and ".nha" take the same path.
                        // .nhax and .enhax share a reader.
                        switch (Path.GetExtension(fileName).ToLower())
                        {
                            case ".nha":
                                NhaImport(fileName);
                                break;
                            case ".nhax":
                                NhaxImport(fileName, password);
                                break;
                            case ".enhax":
                                NhaxImport(fileName, password);
                                break;
                            // Comma-separated files take a separate path from the native formats.
                            // They still go through the same conflict search, forced to fall back
                            // to name matching. Each patient is then imported one at a time and
                            // finalized at the end.
                            case ".csv":
                                CsvImport(fileName);
                                break;
                            default:
                                // The message is a resource key, and the catch below turns it into
                                // localized text formatted with the file name.
                                throw new ArgumentException("ErrorMessagesRes:tbInvalidImportFileExtension");
                        }
                    }
                    catch (Exception ex)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                        {
                            string msg = ex.Message;
                            // Messages containing the resource prefix are looked up and formatted
                            // with the file name. Any other exception message is shown as it is.
                            if (ex.Message.Contains("ErrorMessagesRes:"))
                            {
                                msg = DefaultConfigurationData.GetResourceByName(msg);
                                msg = string.Format(msg, fileName);
                            }
                            BusinessSystemExternalControlsLibrary.Controls.CustomMessageBox.Show(msg);
                            // The error closes the window through the cancel command and also
                            // releases any wait on _autoEvent.
                            CancelButtonCommand.Execute(_conflictSolverWindow);
                        }));
                    }
                    finally
                    {

                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("ImportConflictSolverControlViewModel.ImportPatients: Import of {0} took {1} seconds", fileName, DateTime.Now.Subtract(start).TotalSeconds);
                        }
                        // Runs after success, error or an early return, so the Finish button is
                        // always re-enabled once the thread ends.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind, new ThreadStart(delegate
                        {
                            IsFinishImportEnable = true;
                        }));
                    }
                }));


                _importThread.Start();
            }
            catch (Exception ex)
            {
                log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.ImportConflictSolverControlViewModel.ImportPatients() " + ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Flags a cancel and wakes a worker waiting for a conflict choice, without closing the
        /// event. The worker then finds _isCancel set and stops at its next check.
        /// </summary>
        public void DoClose()
        {
            _isCancel = true;
            if (_autoEvent != null)
            {
                _autoEvent.Set();
            }
        }
    }
}
