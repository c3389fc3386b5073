/*
 * Backs a WPF patient browser: it keeps a bindable list of patients, the grid columns that show
 * them, the current sort, the search state and the patient selection, and it runs the add, edit,
 * merge, delete, import, export and dashboard commands. Rows come from PatientManager queries
 * built from two strings: a comma-separated column list with "ID" always first, and a "Column
 * asc|desc" sort clause. UpdateColumns rebuilds both strings after any column or sort change, and
 * OnListViewCollectionChanged then reloads through one of several paths: simple search, advanced
 * search, a single patient, or the first 100 rows with more appended as the user scrolls. Simple
 * and advanced searches run on new threads but write Patients and the dependency properties
 * through the dispatcher. Init must run after construction, and after View and NoahUserRights are
 * assigned, because it supplies the PatientManager that every query uses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommonControlsLibrary;
using log4net;
using Microsoft.Win32;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Converters;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using CommonControlsLibrary.Converters;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using CommonControlsLibrary.ViewModel;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.Common;
using Privevex.Noah.BusinessAPI;
using Unity;
using NoahSystemCS_SharedLib;
using PatientManagerServer;
using PatientManagerServer.ImportExport;
using PatientManagerControlsLibrary.Controls;
using PatientManagerControlsLibrary.Implementation;
using PatientManagerControlsLibrary.View;
using UserManager;
using Action = System.Action;
using Patient = BusinessSystemExternalControlsLibrary.Patient;
using SearchMode = Privevex.Noah.InternalComponents.SearchMode;

namespace PatientManagerControlsLibrary.ViewModel
{
    /// <summary>
    /// Deriving from DependencyObject makes the properties bindable, but it also ties every
    /// GetValue and SetValue to the object's dispatcher thread. That is why code reached from
    /// worker threads wraps these reads and writes in Dispatcher.InvokeIfRequired.
    /// </summary>
    public class PatientListControlViewModel : DependencyObject
    {
        private static readonly ILog s_log = log4net.l.log;

        /// <summary>
        /// Starts as Instant. Unchecking show-all switches it to Delayed and checking show-all
        /// switches it back to Instant.
        /// </summary>
        public static readonly DependencyProperty SimpleSearchModeProperty = DependencyProperty.Register(
            "SimpleSearchMode", typeof (SearchMode), typeof (PatientListControlViewModel),
            new UIPropertyMetadata(SearchMode.Instant));

        /// <summary>
        /// Written only through StartStopAnimation, which makes every change on the dispatcher
        /// thread.
        /// </summary>
        public static readonly DependencyProperty IsSearchingProperty =
        DependencyProperty.Register("IsSearching", typeof (bool), typeof (PatientListControlViewModel),
            new UIPropertyMetadata(false));

        /// <summary>
        /// A collection given as a metadata default is one object shared by every instance that has
        /// not set its own value. The constructor therefore sets a fresh collection on each view
        /// model.
        /// </summary>
        public static readonly DependencyProperty PatientsProperty = DependencyProperty.Register(
            "Patients", typeof (ThreadSafeObservableCollection<Patient>),
            typeof (PatientListControlViewModel),
            new UIPropertyMetadata(new ThreadSafeObservableCollection<Patient>()));

        /// <summary>
        /// Receives every active field from CreateColumns, hidden ones included, so fields that are
        /// not shown can still be picked from the drop-down. The constructor also replaces the
        /// shared default here.
        /// </summary>
        public static readonly DependencyProperty DropDownColumnsCollectionProperty =
            DependencyProperty.Register("DropDownColumnsCollection", typeof (ThreadSafeObservableCollection<PatientField>),
                typeof (PatientListControlViewModel), new UIPropertyMetadata(new ThreadSafeObservableCollection<PatientField>()));

        /// <summary>
        /// The order of this grid's columns is the order GetVisibleColumns writes into
        /// _columnsToDisplay, so rearranging columns also changes the column list sent with each
        /// query.
        /// </summary>
        public static readonly DependencyProperty CustomGridViewProperty =
        DependencyProperty.Register("CustomGridView", typeof (GridView), typeof (PatientListControlViewModel),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsAdvancedSearchOpenProperty =
        DependencyProperty.Register("IsAdvancedSearchOpen", typeof(bool), typeof(PatientListControlViewModel),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Holds the number of unread dashboard alerts, which RefreshDashboardCounter recomputes.
        /// </summary>
        public static readonly DependencyProperty DashboardCounterProperty =
            DependencyProperty.Register("DashboardCounter", typeof(int), typeof(PatientListControlViewModel),
            new UIPropertyMetadata(0));

        /// <summary>
        /// -1 means no row is highlighted. SetHighlightedPatient stores either -1 or the index that
        /// GetPatientIndex finds.
        /// </summary>
        public static readonly DependencyProperty HighlightedIndexProperty = DependencyProperty.Register(
            "HighlightedIndex", typeof (int), typeof (PatientListControlViewModel),
            new UIPropertyMetadata(-1));

        /// <summary>
        /// The brush is read from application resources once. Assigning it to
        /// ActiveAdvanceSearchBackground marks advanced search as active, and null marks it
        /// inactive. OnListViewCollectionChanged checks for a non-null value to decide whether to
        /// rerun the advanced search.
        /// </summary>
        private LinearGradientBrush _activeAdvanceSearchBackground = Application.Current.Resources["ActiveModuleButtonBackgroundBrush"] as LinearGradientBrush;

        public static readonly DependencyProperty ActiveAdvanceSearchBackgroundProperty =
            DependencyProperty.Register("ActiveAdvanceSearchBackground", typeof (LinearGradientBrush),
                typeof (PatientListControlViewModel),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsAdvancedSearchEnabledProperty = DependencyProperty.Register(
            "IsAdvancedSearchEnabled", typeof (bool), typeof (PatientListControlViewModel), new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsSimpleSearchEnabledProperty = DependencyProperty.Register(
            "IsSimpleSearchEnabled", typeof (bool), typeof (PatientListControlViewModel), new UIPropertyMetadata(true));

        /// <summary>
        /// OnAdvancedSearch writes the advanced-search placeholder resource text into this
        /// property, and OnSearchAction returns early when it sees that exact text, so the
        /// placeholder is never searched for.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(
            "SearchText", typeof(string), typeof(PatientListControlViewModel), new UIPropertyMetadata(""));

        /// <summary>
        /// Set to true when an advanced search finishes and to false when a simple search finishes.
        /// While it is true, SortOnlyOnPatientIDs reports true, so the "most recent" sort re-sorts
        /// only the rows already shown.
        /// </summary>
        public static readonly DependencyProperty IsSimpleSearchReadOnlyProperty = DependencyProperty.Register(
            "IsSimpleSearchReadOnly", typeof (bool), typeof (PatientListControlViewModel), new UIPropertyMetadata(false));

        /// <summary>
        /// Holds the selection of the "sort by" drop-down. Its values are the same column objects
        /// that sit in CustomGridView, plus the _mostRecent pseudo-column.
        /// </summary>
        public static readonly DependencyProperty SelectedSortedColumnProperty =
            DependencyProperty.Register("SelectedSortedColumn", typeof(SortableGridViewColumn), typeof(PatientListControlViewModel),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty SortByColumnsProperty =
            DependencyProperty.Register("SortByColumns", typeof(ObservableCollection<SortableGridViewColumn>),
                                        typeof(PatientListControlViewModel),
                                        new PropertyMetadata(null));

        /// <summary>
        /// A string, so it binds directly as text. The setter raises NumberOfPatiensChangedEvent on
        /// every assignment.
        /// </summary>
        public static readonly DependencyProperty NumberOfPatientsProperty = DependencyProperty.Register(
            "NumberOfPatients", typeof (string), typeof (PatientListControlViewModel),
            new UIPropertyMetadata(string.Empty));

        public delegate void IsSearchingChanged(object sender);

        public delegate void IsShowAllPatientsChanged(object sender);

        public delegate void NumberOfPatientsChanged(object sender);

        /// <summary>
        /// Raised with the new count string passed in the sender slot.
        /// </summary>
        public event NumberOfPatientsChanged NumberOfPatiensChangedEvent;

        /// <summary>
        /// Raised with a boxed bool in the sender slot. It is true when search text or an advanced
        /// search is in effect, and false once they are cleared.
        /// </summary>
        public event IsSearchingChanged IsSearchingChangedEvent;

        /// <summary>
        /// Raised with true from the show-all checked handler and with false from the unchecked
        /// handler.
        /// </summary>
        public event IsShowAllPatientsChanged IsShowAllPatientsChangedEvent;

        public event PMActivePatientChanged ActivePatientChanged;

        public event ViewChanged ViewChanged;

        public event BSLanguageChanged BSLanguageChangedEvent;

        public event RollbackPatientSelection RollbackPatientSelectionEvent;

        public event PMPatientsDeleted PatientsDeletedEvent;

        public event PMOpenDashboard OpenDashboardEvent;

        /// <summary>
        /// Gates OnScrollBarValueChangedAction. It is false while a search or reload replaces the
        /// rows, so buffer pages are not appended to search results. OnListViewCollectionChanged
        /// restores the value it started with unless its own path turns scrolling on.
        /// </summary>
        private bool _canScroll = true;
        /// <summary>
        /// When true, the next advanced search sorts by most recent and selects _mostRecent in the
        /// drop-down, and the flag then resets itself to false.
        /// </summary>
        public bool IsComingFromMoreRecentPatient { get; set; }

        /// <summary>
        /// Holds the last text OnSearchAction accepted. While it is non-blank,
        /// OnListViewCollectionChanged reruns that simple search instead of loading pages, and
        /// SortOnlyOnPatientIDs returns true.
        /// </summary>
        private string _prevSearchString = "";

        public SearchMode SimpleSearchMode
        {
            get { return (SearchMode)GetValue(SimpleSearchModeProperty); }
            set { SetValue(SimpleSearchModeProperty, value); }
        }

        public bool IsSearching
        {
            get { return (bool)GetValue(IsSearchingProperty); }
            set { SetValue(IsSearchingProperty, value); }
        }

        public ThreadSafeObservableCollection<Patient> Patients
        {
            get { return (ThreadSafeObservableCollection<Patient>)GetValue(PatientsProperty); }
            // Assigning the collection also refreshes NumberOfPatients. OnNewPatientAdded
            // reassigns the very same collection only to get that count update.
            set
            {
                SetValue(PatientsProperty, value);
                if (value != null)
                {
                    NumberOfPatients = value.Count.ToString();
                }
            }
        }

        #region New Code related to the properties
        /// <summary>
        /// These delegates are set in the constructor and invoked by the view with raw event data:
        /// the selected items, the scrollbar value, or the search text.
        /// </summary>
        public System.Action<object> ShowAllCheckBoxCheckedAction { get; private set; }
        public System.Action<object> ShowAllCheckBoxUncheckedAction { get; private set; }
        public System.Action<object> MouseLeftButtonDownAction { get; private set; }
        public System.Action<object> KeyDownAction { get; private set; }
        public System.Action<object> ScrollBarValueChangedAction { get; private set; }
        public System.Action<object> SearchTextChangedAction { get; private set; }
        public System.Action<object> SortByDropDownOpenedAction { get; private set; }

        public ThreadSafeObservableCollection<PatientField> DropDownColumnsCollection
        {
            get
            {
                return
                    (ThreadSafeObservableCollection<PatientField>)
                    GetValue(DropDownColumnsCollectionProperty);
            }
            set
            {
                SetValue(DropDownColumnsCollectionProperty, value);
            }
        }

        public GridView CustomGridView
        {
            get { return (GridView)this.GetValue(CustomGridViewProperty); }
            set { SetValue(CustomGridViewProperty, value); }
        }

        public bool IsAdvancedSearchOpen
        {
            get { return (bool)GetValue(IsAdvancedSearchOpenProperty); }
            set { SetValue(IsAdvancedSearchOpenProperty, value); }
        }

        public int DashboardCounter
        {
            get { return (int)GetValue(DashboardCounterProperty); }
            set { SetValue(DashboardCounterProperty, value); }
        }

        /// <summary>
        /// Counts unread alerts for any assignee. A null result is treated as an empty array, so
        /// the counter becomes 0 rather than the method throwing.
        /// </summary>
        public void RefreshDashboardCounter()
        {
            var alerts = _businessApi.GetDashboardAlerts(new DashboardAlertSearchOptions
            {
                Assignee = AlertAssignee.Anyone,
                IsRead = false
            });
            alerts = alerts ?? new DashboardAlert[0];
            DashboardCounter = alerts.Length;
        }

        public void RefreshCanOpenDashboard()
        {
            // Opening the dashboard is allowed only when a mobile configuration exists and has
            // either internet or LAN access enabled. A null MobileCnf gives false.
            var mobileCnf = this._businessApi.ProvisionCreate().MobileCnf;
            View.CanOpenDashboard = (mobileCnf != null) && (mobileCnf.InternetEnabled || mobileCnf.LANEnabled);
        }


        public int HighlightedIndex
        {
            get { return (int)GetValue(HighlightedIndexProperty); }
            set { SetValue(HighlightedIndexProperty, value); }
        }

        public LinearGradientBrush ActiveAdvanceSearchBackground
        {
            get { return (LinearGradientBrush)GetValue(ActiveAdvanceSearchBackgroundProperty); }
            set { SetValue(ActiveAdvanceSearchBackgroundProperty, value); }
        }

        public bool IsAdvancedSearchEnabled
        {
            get { return (bool)GetValue(IsAdvancedSearchEnabledProperty); }
            set { SetValue(IsAdvancedSearchEnabledProperty, value); }
        }

        public bool IsSimpleSearchEnabled
        {
            get { return (bool)GetValue(IsSimpleSearchEnabledProperty); }
            set { SetValue(IsSimpleSearchEnabledProperty, value); }
        }

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        public bool IsSimpleSearchReadOnly
        {
            get { return (bool)GetValue(IsSimpleSearchReadOnlyProperty); }
            set { SetValue(IsSimpleSearchReadOnlyProperty, value); }
        }

        public SortableGridViewColumn SelectedSortedColumn
        {
            get { return (SortableGridViewColumn)GetValue(SelectedSortedColumnProperty); }
            set { SetValue(SelectedSortedColumnProperty, value); }
        }
        public ObservableCollection<SortableGridViewColumn> SortByColumns
        {
            get { return (ObservableCollection<SortableGridViewColumn>)GetValue(SortByColumnsProperty); }
            set { SetValue(SortByColumnsProperty, value); }
        }

        public UserControl UserControl { get; set; }

        public UserManager.UserManager UserManager
        {
            get { return _userManager; }
            set
            {
                if (value != _userManager)
                    _userManager = value;
            }
        }

        private UserManager.UserManager _userManager;

        /// <summary>
        /// Holds the patient IDs returned by an advanced search; later simple searches and
        /// refreshes are restricted to them. Assigning a non-null array updates the count and
        /// queues a full reload at DataBind priority, while assigning null only clears the
        /// restriction. DoAdvancedSearchInNewThread writes _inIDs directly so it does not trigger
        /// that reload.
        /// </summary>
        public int[] inIDs
        {
            get { return _inIDs; }
            set
            {
                _inIDs = value;
                if (inIDs != null)
                {
                    NumberOfPatients = inIDs.Length.ToString();
                }
                if(value!=null)
                Dispatcher.InvokeIfRequired(OnListViewCollectionChanged, DispatcherPriority.DataBind);
            }
        }

        /// <summary>
        /// Use this one for access to the browser;
        /// </summary>
        public ViewProperties View { get; set; }

        public PatientManagerStyleProperties StyleProperties { get; set; }

        public Window _Window { get; set; }

        /// <summary>
        /// Assigning a panel view model installs this class's close handler on it and subscribes
        /// OnAdvancedSearch, so the panel's results are loaded into this list.
        /// </summary>
        public AdvancedSearchControlViewModel AdvancedSearchControlViewModel
        {
            get { return _advancedSearchControlViewModel; }
            set
            {
                _advancedSearchControlViewModel = value;
                if (_advancedSearchControlViewModel != null)
                {
                    _advancedSearchControlViewModel.CloseSearchCommand = new DelegateCommand<object>(OnCloseAdvancedCommand, false);
                    _advancedSearchControlViewModel.AdvancedSearch += OnAdvancedSearch;
                }
            }
        }

        public BindableUserRights NoahUserRights { get; set; }

        public AddEditPatientViewModel _AddEditPatientViewModel { get; set; }

        /// <summary>
        /// The backing field changes at once, but the UI-bound part runs through the dispatcher.
        /// Null or ID 0 means no patient and clears _selectedPatients; otherwise the patient
        /// becomes the single selected item. Delete and merge are turned off here, and
        /// OnSelectedPatientChanged or SetHighlightedPatient turn them back on afterwards.
        /// </summary>
        public Patient ActivePatient
        {
            get { return _activePatient; }
            set
            {
                _activePatient = value;
                PatientManagerEventArgs args = new PatientManagerEventArgs(_activePatient);
                Dispatcher.InvokeIfRequired(() =>
                {
                    View.CanEditPatient = true;
                    View.CanDeletePatient = false;
                    View.CanMergePatients = false;
                    if (args.ActivePatient == null || args.ActivePatient.ID == 0)
                    {
                        _selectedPatients = null;
                    }
                    else
                    {
                        _selectedPatients = new ObservableCollection<object> { args.ActivePatient };
                    }
                    RaiseActivePatientChanged(args);
                }, DispatcherPriority.Normal);
            }
        }

        public ICommand DetailViewCommand { get; set; }

        public ICommand MixedViewCommand { get; set; }

        /// <summary>
        /// Each command below is created on its first read and cached in its backing field, so
        /// every binding receives the same instance.
        /// </summary>
        public ICommand ShowAdvancedCommand
        {
            get { return _showAdvancedCommand ?? (_showAdvancedCommand = new DelegateCommand<object>(OnShowAdvancedCommand, false)); }
        }

        public ICommand ClearAdvancedCommand
        {
            get { return _clearAdvancedCommand ?? (_clearAdvancedCommand = new DelegateCommand<object>(OnClearAdvancedCommand, false)); }
        }

        public ICommand ShowColumnCommand
        {
            get { return _showColumnCommand ?? (_showColumnCommand = new DelegateCommand<object>(OnShowColumnCommand, false)); }
        }

        public ICommand AddPatientCommand
        {
            get { return _addPatientCommand ?? (_addPatientCommand = new DelegateCommand<object>(OnAddPatientCommand, false)); }
        }

        public ICommand EditPatientCommand
        {
            get { return _editPatientCommand ?? (_editPatientCommand = new DelegateCommand<object>(OnEditPatientCommand, false)); }
        }

        public ICommand MergePatientsCommand
        {
            get { return _mergePatientsCommand ?? (_mergePatientsCommand = new DelegateCommand<object>(OnMergePatientsCommand, false)); }
        }

        public ICommand DeletePatientCommand
        {
            get { return _deletePatientCommand ?? (_deletePatientCommand = new DelegateCommand<object>(OnDeletePatientCommand, false)); }
        }

        public ICommand ImportPatientsCommand
        {
            get { return _importPatientsCommand ?? (_importPatientsCommand = new DelegateCommand<object>(OnImportPatientsCommand, false)); }
        }

        public ICommand ExportPatientsCommand
        {
            // Export is the only command with a can-execute check. It is enabled only while
            // Patients holds at least one row.
            get { return _exportPatientsCommand ?? (_exportPatientsCommand = new DelegateCommand<object>(OnExportPatientsCommand, CanExportPatientsCommand, true)); }
        }

        public ICommand ConfigureColumnsCommand
        {
            get { return _configureColumnsCommand ?? (_configureColumnsCommand = new DelegateCommand<object>(OnConfigureColumnsCommand, false)); }
        }

        public ICommand ImportPatientViaWebServiceCommand
        {
            get { return _importPatientViaWebServiceCommand ?? (_importPatientViaWebServiceCommand = new DelegateCommand<object>(OnImportPatientViaWebServiceCommand, false)); }
        }

        public ICommand DashboardCommand
        {
            get { return _dashboardCommand ?? (_dashboardCommand = new DelegateCommand<object>(OnDashboardCommand, false)); }
        }

        #endregion New Code related to the properties

        [InjectionConstructor]
        public PatientListControlViewModel(Privevex.Noah.BusinessAPI.BusinessAPI businessApi, PatientListFieldsSetupConfiguration settings)
        {
            try
            {
                _businessApi = businessApi;
                _configSettings = settings;
                // Subscribing first means row deletions, updates, dashboard changes and mobile
                // configuration changes reach the list from the moment it exists.
                _businessApi.BusinessAPIEvent += OnNoahBusinessAPIEvent;
                // The first pass through OnSortByDropDownOpenedAction or
                // OnListViewCollectionChanged consumes this flag, so the initial drop-down
                // selection does not start a second sort or reload.
                _ignoreSortBy = true;
                // These per-instance collections replace the shared metadata defaults, so two
                // lists never write into the same collection.
                SetValue(PatientsProperty, new ThreadSafeObservableCollection<Patient>());
                SetValue(DropDownColumnsCollectionProperty, new ThreadSafeObservableCollection<PatientField>());
                this.SortByColumns = new ObservableCollection<SortableGridViewColumn>();
                // The "most recent" pseudo-column is never added to the grid. It exists only in
                // SortByColumns and always sits first there.
                _mostRecent = new SortableGridViewColumn { ColumnName = "MostRecent", Header = DefaultConfigurationData.GetResourceByName("MiscRes:colMostRecent")};
                this.SortByColumns.Add(_mostRecent);
                this.CustomGridView = new GridView();
                // The handler reacts only to Move actions, so the Add calls that CreateColumns
                // makes next do not rewrite any field indexes.
                this.CustomGridView.Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(ColumnsCollectionChanged);
                CreateColumns();
                // Must follow CreateColumns, because both query strings are derived from the
                // grid's columns.
                UpdateColumns();

                MouseLeftButtonDownAction = OnMouseLeftButtonDownAction;
                KeyDownAction = OnKeyDownAction;
                SearchTextChangedAction = OnSearchAction;
                ScrollBarValueChangedAction = OnScrollBarValueChangedAction;
                ShowAllCheckBoxCheckedAction += OnShowAllCheckBoxCheckedAction;
                ShowAllCheckBoxUncheckedAction += OnShowAllCheckBoxUncheckedAction;
                SortByDropDownOpenedAction += OnSortByDropDownOpenedAction;

                RefreshDashboardCounter();
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown, so whatever is constructing this view
                // model sees that construction failed.
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::ctor() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Refreshes the rows only when the list is showing every patient unfiltered: the search
        /// box is blank, show-all is checked, and the advanced panel is absent or not waiting. The
        /// patient ID is passed on so OnListViewCollectionChanged can update that one row instead
        /// of reloading everything.
        /// </summary>
        private void UpdatePatientList(int? updatedPatientId)
        {
            try
            {
                s_log.Debug("PatientBrowser.ViewModel.MainWindowViewModel::UpdatePatientList: ");
                Dispatcher.InvokeIfRequired(() =>
                {
                    if (string.IsNullOrWhiteSpace(SearchText) && View.IsShowAllPatientsChecked)
                    {
                        if (AdvancedSearchControlViewModel == null || !this.AdvancedSearchControlViewModel.IsWaiting)
                        {
                            OnListViewCollectionChanged(updatedPatientId);
                        }
                    }
                }, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::UpdatePatientList: " + ex);
            }
        }

        /// <summary>
        /// Handles events from the business API. Work that touches Patients or the view is
        /// marshalled to the dispatcher before it runs.
        /// </summary>
        void OnNoahBusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            switch (arg.EventType)
            {
                case BusinessAPI.NOAHEventType.PatientDetailsDeleted:
                    Dispatcher.InvokeIfRequired(() =>
                    {
                        // Removes the local row and drops it from the selection. If it was the
                        // active patient, the active patient is cleared.
                        Patient patientToDelete = Patients.FirstOrDefault(x => x.ID == arg.PatientId);
                        if (patientToDelete != null)
                        {
                            this.Patients.Remove(patientToDelete);
                            _selectedPatients?.Remove(patientToDelete);
                            if (this.ActivePatient == patientToDelete)
                            {
                                this.SetNoActivePatient();
                            }
                        }
                    }, DispatcherPriority.Normal);
                    // Runs after the local removal. If the refreshed page no longer holds the
                    // deleted ID, the incremental path finds the patient in neither list and
                    // leaves the rows as they are.
                    UpdatePatientList(arg.PatientId);
                    break;
                case BusinessAPI.NOAHEventType.PatientDetailsUpdated:
                    Dispatcher.InvokeIfRequired(() =>
                    {
                        Patient patientToChange = Patients.FirstOrDefault(x => x.ID == arg.PatientId);
                        // The changed patient is made active again only if it belongs to the
                        // current selection. This re-raises ActivePatientChanged so listeners
                        // receive the new data.
                        if (patientToChange != null && (_selectedPatients != null && _selectedPatients.Contains(patientToChange)))
                        {
                            ActivePatient = patientToChange;
                        }

                        UpdatePatientList(arg.PatientId);
                    }, DispatcherPriority.Normal);
                    break;
                case BusinessAPI.NOAHEventType.DashboardOwnershipRemoved:
                case BusinessAPI.NOAHEventType.DashboardPatientTickedReady:
                case BusinessAPI.NOAHEventType.DashboardPatientTickedUnready:
                    Dispatcher.InvokeIfRequired(() =>
                    {
                        RefreshDashboardCounter();
                    }, DispatcherPriority.Normal);
                    break;
                case BusinessAPI.NOAHEventType.MobilesUserRightUpdated:
                case BusinessAPI.NOAHEventType.MobilityCnfAdded:
                case BusinessAPI.NOAHEventType.MobilityCnfUpdated:
                case BusinessAPI.NOAHEventType.MobilityCnfRemoved:
                    Dispatcher.InvokeIfRequired(() =>
                    {
                        RefreshCanOpenDashboard();
                    }, DispatcherPriority.Normal);
                    break;
                // A ResolvePatient notification enables the WELVOLIA import action and sets
                // IsResolveNeeded, which ResolveImport checks.
                case BusinessAPI.NOAHEventType.AppEvent:
                    var argNotification = arg.CustomEventData as Noah4Notification;
                    if (argNotification != null && argNotification.NotificationType ==
                        Noah4NotificationTypeEnum.ResolvePatient)
                    {
                        View.IsWELVOLIAEnabled = true;
                        this.IsResolveNeeded = true;
                    }
                    break;
                case BusinessAPI.NOAHEventType.UpdatedWELVOLIAPatientListRefreshed:
                    _welvoliaHelper.ResetIsWELVOLIAEnabled();
                    // The WELVOLIA flag is recomputed from the helper rather than just set, because the
                    // refreshed list may no longer need resolving.
                    View.IsWELVOLIAEnabled = this.IsResolveNeeded = _welvoliaHelper.IsResolveNeeded;
                    break;
            }
        }


        /// <summary>
        /// Reports whether re-sorting must be limited to the rows currently shown. That is true
        /// after a simple search (the search string is non-blank) or after an advanced search
        /// (IsSimpleSearchReadOnly is true).
        /// </summary>
        private bool SortOnlyOnPatientIDs()
        {
            if (!String.IsNullOrWhiteSpace(_prevSearchString))
            {
                if (s_log.IsDebugEnabled)
                    s_log.DebugFormat("PatientListControlViewModel.SortOnlyOnPatientIDs: has prevSearchString, so SortByPatientIDs returns true");
                return true;
            }
            bool tmpIsSimpleSearchReadOnly = true;
            // Dependency properties can only be read on the dispatcher thread, so the value is
            // copied out through it.
            Dispatcher.InvokeIfRequired(() =>
            {
              tmpIsSimpleSearchReadOnly = IsSimpleSearchReadOnly;
            }, DispatcherPriority.DataBind);
            if (tmpIsSimpleSearchReadOnly)
            {
                if (s_log.IsDebugEnabled)
                    s_log.DebugFormat("PatientListControlViewModel.SortOnlyOnPatientIDs: has tmpIsSimpleSearchReadOnly, so SortByPatientIDs returns true");
                return true;
            }
            if (s_log.IsDebugEnabled)
                s_log.DebugFormat("PatientListControlViewModel.SortOnlyOnPatientIDs: SortByPatientIDs returns false");
            return false;
        }

        /// <summary>
        /// True only when the drop-down selection is the "MostRecent" pseudo-column. A null
        /// selection gives false.
        /// </summary>
        private bool SortByMostRecent()
        {
            bool ret = false;
            Dispatcher.InvokeIfRequired(() =>
            {
                if (SelectedSortedColumn == null)
                    return;
                ret = (SelectedSortedColumn.ColumnName == "MostRecent");
                
            }, DispatcherPriority.DataBind);
            if (s_log.IsDebugEnabled)
                s_log.DebugFormat("PatientListControlViewModel.SortByMostRecent: returns {0}", ret);
            return ret;
        }

        /// <summary>
        /// Applies the choice made in the "sort by" drop-down. While _ignoreSortBy is set, the call
        /// only clears the flag and returns, which absorbs selections made by code rather than by
        /// the user.
        /// </summary>
        private void OnSortByDropDownOpenedAction(object args)
        {
            try
            {
                if (_ignoreSortBy)
                {
                    _ignoreSortBy = false;
                    return;
                }
                if (SelectedSortedColumn == null)
                    return;

                SortableGridViewColumn selectedColumn = SelectedSortedColumn;
                if (selectedColumn.ColumnName == "MostRecent")
                {
                    // "ID" always leads the column list. For example, _columnsToDisplay
                    // "FirstName,LastName" becomes "ID,FirstName,LastName".
                    string columnsToDisplay = "ID";
                    if (!String.IsNullOrEmpty(_columnsToDisplay))
                        columnsToDisplay += "," + _columnsToDisplay;

                    // A "most recent" order is not a column sort, so _sortInfo is emptied here.
                    // Further down, the last header's arrow is reset and the saved sort is
                    // cleared.
                    _sortInfo = null;
                    List<Patient> finalPatients;
                    if (SortOnlyOnPatientIDs())
                    {
                        // Collects the IDs of the rows now shown so the server re-sorts only
                        // those. For example, rows with IDs 7, 12 and 3 give searchedIds [7, 12,
                        // 3].
                        int[] searchedIds = new int[Patients.Count];
                        int n = 0;
                        foreach (Patient p in Patients)
                        {
                            searchedIds[n] = p.ID;
                            n++;
                        }
                        _patientManager.GetPatientSorted(0, 0, columnsToDisplay, "", out finalPatients, true, 0, searchedIds);
                    }
                    else
                    {
                        // When the list is not restricted and show-all is unchecked, there is
                        // nothing to show, so the result is an empty list.
                        if (!View.IsShowAllPatientsChecked)
                            finalPatients = new List<Patient>();
                        else
                            _patientManager.GetPatientSorted(0, 0, columnsToDisplay, "", out finalPatients, true, 0, null);
                    }
                    Patients.Clear();
                    Patients.AddRange(finalPatients);
                    NumberOfPatients = finalPatients.Count.ToString(CultureInfo.InvariantCulture);
                    if (_lastColumnClicked != null)
                        _lastColumnClicked.HeaderTemplate = Application.Current.FindResource("HeaderTemplateSortNon") as DataTemplate;
                    _configSettings.ClearSortValues();
                }
                else
                {
                    // For a real column, passing false keeps the current direction instead of
                    // toggling it.
                    GetSortedData(selectedColumn, false);
                }
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnSortByDropDownOpenedAction " + ex);
            }
        }

        
        /// <summary>
        /// Sets the sort column and direction, shows the matching header arrow, saves the sort into
        /// the field configuration, and reloads the rows. Clicking the column that was last clicked
        /// toggles the direction unless changeSortDirection is false; clicking a new column starts
        /// ascending.
        /// </summary>
        private void GetSortedData(SortableGridViewColumn selectedColumn, bool changeSortDirection = true)
        {
            ListSortDirection direction;
            string headerTemplateName = "";
            string directionString = "";
            if (_lastColumnClicked != null)
            {
                if (selectedColumn == _lastColumnClicked)
                {
                    // For example, if LastName was last sorted ascending and is clicked again, it
                    // becomes descending.
                    direction = _lastDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    if (!changeSortDirection)
                    {
                        direction = _lastDirection;
                    }
                }
                else
                {
                    direction = ListSortDirection.Ascending;
                    // Only one header shows an arrow at a time, so the previously sorted column is
                    // reset to the neutral template.
                    _lastColumnClicked.HeaderTemplate = Application.Current.FindResource("HeaderTemplateSortNon") as DataTemplate;
                }
            }
            else
            {
                direction = ListSortDirection.Ascending;
            }

            if (direction == ListSortDirection.Ascending)
            {
                headerTemplateName = "HeaderTemplateSortAsc";
                directionString = "asc";
            }
            else if (direction == ListSortDirection.Descending)
            {
                headerTemplateName = "HeaderTemplateSortDesc";
                directionString = "desc";
            }

            selectedColumn.HeaderTemplate = Application.Current.FindResource(headerTemplateName) as DataTemplate;
            this._lastColumnClicked = selectedColumn;
            this._lastDirection = direction;
            // Clearing every saved sort first leaves at most one field marked as sorted.
            this._configSettings.ClearSortValues();
            // UpdateColumns rebuilds _sortInfo from _lastColumnClicked, for example "LastName
            // desc", before the reload uses it.
            UpdateColumns();
            OnListViewCollectionChanged();
            
            string header = this._lastColumnClicked.ColumnName;
            PatientField selectedField = this._configSettings.PatientFields.FirstOrDefault(f => f.ID == header);

            if (selectedField != null)
            {
                selectedField.IsSorted = true;
                selectedField.SortValue = directionString;
                this._configSettings.UpdateField(selectedField);
            }
        }

        private void OnShowAllCheckBoxCheckedAction(object obj)
        {
            // Clears any pending ignore from OnAdvancedSearch. The empty search then goes through
            // OnClearAdvancedCommand, which reloads the full list.
            _canIgnore = false;
            SimpleSearchMode = SearchMode.Instant;
            OnSearchAction("");
            if (IsShowAllPatientsChangedEvent != null)
                IsShowAllPatientsChangedEvent(true);
        }

        /// <summary>
        /// The last scrollbar value for which rows were loaded. It is reset to 0 whenever the list
        /// is replaced.
        /// </summary>
        private int _oldValue;

        private void OnShowAllCheckBoxUncheckedAction(object obj)
        {
            // Delayed mode, an empty box and no rows: with show-all off, the list stays empty
            // until the user types a search.
            SimpleSearchMode = SearchMode.Delayed;
            SearchText = "";
            Patients.Clear();
            if (IsShowAllPatientsChangedEvent != null)
                IsShowAllPatientsChangedEvent(false);
        }

        /// <summary>
        /// Reacts only when the user drags a column header to a new position. Each active field's
        /// Index is set to its column's current position, the field is saved, and the column list
        /// is rebuilt so queries return columns in the new order.
        /// </summary>
        private void ColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                int count = ((GridViewColumnCollection)sender).Count; // Or _CustomGridView.Columns.Count

                List<PatientField> configuredFields = this._configSettings.GetActiveFields();
                for (int i = 0; i < count; i++)
                {
                    string headerName = ((SortableGridViewColumn)((GridViewColumnCollection)sender)[i]).
                                            ColumnName;
                    foreach (PatientField field in configuredFields)
                    {
                        if (field.ID == headerName)
                        {
                            // For example, dragging the third column to the front saves Index 0
                            // for that field and shifts the other two to 1 and 2.
                            field.Index = i;
                            this._configSettings.UpdateField(field);
                        }
                    }
                }
                UpdateColumns();
            }
        }

        /// <summary>
        /// Set when OnAdvancedSearch clears a non-empty search box. The next call that passes
        /// allowIgnore true consumes it and returns without searching; a call that passes false
        /// clears it.
        /// </summary>
        private bool _canIgnore;

        private void OnClearAdvancedCommand(object obj)
        {
            // Assigning null through the property only drops the ID restriction. The reload is
            // queued separately just below.
            inIDs = null;
            Dispatcher.InvokeIfRequired(() =>
            {
                IsSimpleSearchEnabled = true;
                IsComingFromMoreRecentPatient = false;
                OnListViewCollectionChanged();
            }, DispatcherPriority.DataBind);

            AdvancedSearchControlViewModel.ClearButtonCommand.Execute("all");
            if(IsSearchingChangedEvent != null)
                IsSearchingChangedEvent(false);

        }

        /// <summary>
        /// Decides what the text from the search box means: an empty box with show-all off, the
        /// advanced-search placeholder, blank text, or a real query. Only the last one starts a
        /// threaded search.
        /// </summary>
        private void OnSearchAction(object obj)
        {
            // With show-all off and an empty box there is nothing to list, so the rows are
            // cleared.
            if (!this.View.IsShowAllPatientsChecked && SearchText == "")
            {
                SimpleSearchMode = SearchMode.Delayed;

                Patients.Clear();
                return;
            }

            // The text comes from the parameter the view passes, not from the SearchText property.
            _prevSearchString = obj.ToString();
            string advancedSearchText = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbAdvancedSearch");
            if (_prevSearchString == advancedSearchText)
                return;
            // Blank text ends any search: the advanced restriction is cleared, the full list is
            // reloaded, and the rows no longer count as a search result.
            if (string.IsNullOrWhiteSpace(_prevSearchString))
            {
                OnClearAdvancedCommand(null);
                _isSearchResult = false;
                return;
            }

            // While this flag is true, export and delete use the count of rows shown instead of
            // the server's total.
            _isSearchResult = true;
            OnSearchTextChangedAction(_prevSearchString);
        }

        /// <summary>
        /// Recomputes both query strings. It must run after any change to the columns or the sort
        /// and before the next reload reads them.
        /// </summary>
        private void UpdateColumns()
        {
            this._columnsToDisplay = GetVisibleColumns();
            this._sortInfo = GetSortOrder();
        }

        /// <summary>
        /// Builds a sort clause such as "BirthDate asc". If no header has been clicked, it falls
        /// back to the sorted field saved in the configuration and restores that column's arrow,
        /// drop-down selection and _lastColumnClicked, so a saved sort reappears on the next start.
        /// It returns an empty string when nothing is saved.
        /// </summary>
        private string GetSortOrder()
        {
            StringBuilder str = new StringBuilder();
            if (this._lastColumnClicked != null)
            {
                string sortby = this._lastColumnClicked.ColumnName;
                str.Append(sortby);
                if (this._lastDirection == ListSortDirection.Ascending)
                {
                    str.Append(" asc");
                }
                else
                {
                    str.Append(" desc");
                }
            }
            else
            {
                PatientField sortColumn = this._configSettings.GetSortedField();
                if (sortColumn == null)
                {
                    // No saved sort means the drop-down shows no selection.
                    SelectedSortedColumn = null;
                }
                else
                {
                    // Any saved value other than "desc" is treated as ascending. If the saved
                    // field has no grid column, the clause is still built but no column is
                    // selected.
                    string sortDirection = sortColumn.SortValue;
                    SortableGridViewColumn sortableGridViewColumn =
                        (SortableGridViewColumn)
                        this.CustomGridView.Columns.FirstOrDefault(f => ((SortableGridViewColumn)f).ColumnName == sortColumn.ID);
                    if (sortableGridViewColumn != null)
                    {
                        SelectedSortedColumn = sortableGridViewColumn;
                        string headerTemplateName;
                        if (sortDirection == "desc")
                        {
                            headerTemplateName = "HeaderTemplateSortDesc";
                            _lastDirection = ListSortDirection.Descending;
                        }
                        else
                        {
                            headerTemplateName = "HeaderTemplateSortAsc";
                            _lastDirection = ListSortDirection.Ascending;
                        }

                        sortableGridViewColumn.HeaderTemplate =
                            Application.Current.FindResource(headerTemplateName) as DataTemplate;
                        this._lastColumnClicked = sortableGridViewColumn;
                    }
                    str.Append(sortColumn.ID);
                    str.Append(" ");
                    str.Append(sortDirection);
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Joins the grid's column names in display order. For example, columns FirstName, LastName
        /// and City give "FirstName,LastName,City".
        /// </summary>
        private string GetVisibleColumns()
        {
            StringBuilder str = new StringBuilder();
            string result = string.Empty;

            // Get visible columns:
            foreach (SortableGridViewColumn gridViewColumn in this.CustomGridView.Columns)
            {
                str.Append(gridViewColumn.ColumnName);
                str.Append(",");
            }

            if (!str.Length.Equals(0))
            {
                result = str.ToString();
                // Removes the trailing comma that the loop leaves after the last name. An empty
                // grid gives an empty string.
                result = result.Substring(0, result.LastIndexOf(','));
            }

            return result;
        }

        /// <summary>
        /// Every new column starts with the neutral (unsorted) header template and is bound to the
        /// patient property that has the same name as the field ID.
        /// </summary>
        private SortableGridViewColumn CreateGridViewColumn(string columnName, string header)
        {
            SortableGridViewColumn column =
                new SortableGridViewColumn
                {
                    Header = header,
                    ColumnName = columnName,
                    HeaderTemplate = Application.Current.FindResource("HeaderTemplateSortNon") as DataTemplate
                };

            // Bind to sourceADO.net table column header
            Binding columnBinding = this.GetBinding(columnName);
            column.DisplayMemberBinding = columnBinding;

            return column;
        }

        private Binding GetBinding(string columnName)
        {
            // The binding path is the field ID, so a field ID must match a Patient property name.
            // Date, gender and status columns use converters with the current thread's culture.
            Binding columnBinding = new Binding(columnName);

            if (columnName == "BirthDate" || columnName == "CreateDate")
            {
                columnBinding.Converter = new BirthDateConverter();
                columnBinding.ConverterCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            }
            if (columnName == "Gender")
            {
                columnBinding.Converter = new GenderConverter();
                columnBinding.ConverterCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            }

            if (columnName == "ActivePatient")
            {
                columnBinding.Converter = new PatientStatusConverter();
                columnBinding.ConverterCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            }
            return columnBinding;
        }

        /// <summary>
        /// Every active field goes into the drop-down, but only visible fields become grid columns.
        /// The same column object is also added to SortByColumns, so choosing it in the drop-down
        /// refers to the grid column itself. An exception is logged and leaves the columns built so
        /// far in place.
        /// </summary>
        private void CreateColumns()
        {
            try
            {
                foreach (PatientField field in this._configSettings.GetActiveFields())
                {
                    if (field.IsVisble)
                    {
                        SortableGridViewColumn gridViewColumn = this.CreateGridViewColumn(field.ID, field.TranslatedName);
                        this.CustomGridView.Columns.Add(gridViewColumn);
                        // re-use the same columns to fill the SortByColumns, so that we can SetActive when clicking
                        SortByColumns.Add(gridViewColumn);
                    }

                    this.DropDownColumnsCollection.Add(field);
                }
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::CreateColumns() " + ex);
            }
        }

        public string NumberOfPatients
        {
            get { return (string) GetValue(NumberOfPatientsProperty); }
            set
            {
                // The event is raised on every assignment, even when the count string has not
                // changed.
                SetValue(NumberOfPatientsProperty, value);
                if (NumberOfPatiensChangedEvent != null)
                    NumberOfPatiensChangedEvent(value);
            }
        }

        /// <summary>
        /// Setting IsSearching through the dispatcher lets worker threads start and stop the search
        /// animation.
        /// </summary>
        private void StartStopAnimation(bool isSearching)
        {
            Dispatcher.InvokeIfRequired(() => IsSearching = isSearching, DispatcherPriority.DataBind);
        }

        private void OnActivePatientChanged(Patient patient)
        {
            this.ActivePatient = patient;
        }

        /// <summary>
        /// Appends rows as the list scrolls down. The scrollbar value is parsed, truncated to an
        /// int, and compared with _oldValue. Only growth loads rows: going from 100 to 120 loads 20
        /// more from the buffer and appends them, while scrolling back up does nothing.
        /// </summary>
        private void OnScrollBarValueChangedAction(object obj)
        {
            try
            {
                if (!_canScroll)
                    return;
                int value = (int) double.Parse(obj.ToString());
                if (_oldValue < value)
                {
                    int newRecordsToRetrieve = value - (this._oldValue);

                    this._patientList.LoadFromBuffer(Convert.ToInt32(newRecordsToRetrieve));

                    foreach (Patient currentPatient in this._patientList.patientsToAdd)
                    {
                        this.Patients.Add(currentPatient);
                    }

                    this._oldValue = value;
                }
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnScrollBarValueChangedAction() " + ex);
            }

        }

        /// <summary>
        /// Opening the advanced panel disables the simple search box so that only one search is
        /// edited at a time.
        /// </summary>
        private void OnShowAdvancedCommand(object param)
        {
            IsAdvancedSearchOpen = true;
            Dispatcher.InvokeIfRequired(() => IsSimpleSearchEnabled = false, DispatcherPriority.DataBind);
        }

        private void OnCloseAdvancedCommand(object param)
        {
            IsAdvancedSearchOpen = false;
            Dispatcher.InvokeIfRequired(() => IsSimpleSearchEnabled = true, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Shows or hides the grid column for the PatientField ticked in the drop-down, according
        /// to that field's IsVisble value. The field is then saved, the query strings are rebuilt,
        /// the change is written to the HIPAA activity log when that log is enabled, and the rows
        /// are reloaded if show-all is checked.
        /// </summary>
        private void OnShowColumnCommand(object param)
        {
            try
            {

                PatientField patientField = param as PatientField;
                if (patientField != null)
                {
                    string columnName = patientField.ID;
                    string header = patientField.TranslatedName;
                    bool columnExist = false;
                    // Placeholder that is replaced below if a column with this name is already in
                    // the grid.
                    SortableGridViewColumn selectedColumn = new SortableGridViewColumn();
                    foreach (SortableGridViewColumn column in this.CustomGridView.Columns)
                    {
                        if (column.ColumnName == columnName)
                        {
                            columnExist = true;
                            selectedColumn = column;
                            break;
                        }
                    }
                    if (columnExist)
                    {
                        if (!patientField.IsVisble)
                        {
                            // The last remaining column cannot be hidden. The user sees a message
                            // and the field's visibility is set back to true.
                            if (CustomGridView.Columns.Count <= 1)
                            {
                                CustomMessageBox.Show(DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbPatientListUncheckLastField"), "", MessageBoxButton.OK,
                                    MessageBoxImage.Hand);
                                patientField.IsVisble = true;
                            }
                            else
                            {
                                CustomGridView.Columns.Remove(selectedColumn);
                                SortByColumns.Remove(selectedColumn);
                                // A hidden field gets Index 50 and loses any sort on it. The
                                // grid's sort state also goes back to no column with ascending as
                                // the next default.
                                patientField.Index = 50;
                                patientField.IsSorted = false;
                                patientField.SortValue = "";
                                _lastColumnClicked = null;
                                _lastDirection = ListSortDirection.Ascending;
                            }
                        }
                    }
                    else
                    {
                        if (patientField.IsVisble)
                        {
                            // A newly shown column is placed at the end. For example, with 4
                            // columns shown, the field gets Index 5.
                            patientField.Index = CustomGridView.Columns.Count + 1;
                            SortableGridViewColumn column = CreateGridViewColumn(columnName, header);
                            CustomGridView.Columns.Add(column);
                            SortByColumns.Add(column);
                        }
                    }

                }
                this._configSettings.UpdateField(patientField);
                UpdateColumns();
                if (_businessApi.HIPAALogEnabled)
                {
                    string logMessage = "Patient Browser columns changed, now showing: " + this._columnsToDisplay;
                    _businessApi.HIPAALogSystemActivity(HIPAASystemActivityInf.ConfigurationChanged, logMessage);
                }
                if (View.IsShowAllPatientsChecked)
                    OnListViewCollectionChanged();
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::OnShowColumnCommand() " + ex);
            }

        }

        /// <summary>
        /// Reads the "most recent" choice on the calling thread and stores it in lSortByMostRecent,
        /// because the worker thread uses it. Each call starts a new thread and records it in
        /// _lastThread, so threads started earlier see that they are stale and do nothing.
        /// </summary>
        private void OnSearchTextChangedAction(object param)
        {
            _canScroll = false;
            lSortByMostRecent = this.SortByMostRecent();
            var aThread = new Thread(DoSearchInNewThread);
            _lastThread = aThread;
            aThread.Start(param);
        }

        private Thread _lastThread;

        private void OnAdvancedSearch(object sender, PatientManagerEventArgs args)
        {
            // Calls coming from the panel's AdvancedSearch event pass allowIgnore false, which
            // clears any pending _canIgnore.
            OnAdvancedSearch(sender, args, false);
        }

        /// <summary>
        /// Null args are ignored. Null PatientIDs means the advanced search was cleared: the list
        /// goes back to an unfiltered simple search and the panel background is reset. A list of
        /// IDs puts the placeholder text in the search box, marks advanced search as active, and
        /// loads those patients on a new thread.
        /// </summary>
        private void OnAdvancedSearch(object sender, PatientManagerEventArgs args, bool allowIgnore)
        {
            try
            {
                if (args != null)
                {
                    if (args.PatientIDs == null)
                    {
                        // The flag survives only if it was already set and this call allows
                        // ignoring, so only a call from OnListViewCollectionChanged can consume
                        // it.
                        _canIgnore &= allowIgnore;
                        if (_canIgnore)
                        {
                            _canIgnore = false;
                            return;
                        }

                        Dispatcher.InvokeIfRequired(() =>
                        {
                            IsSimpleSearchEnabled = true;
                            // Clearing a non-empty box sets _canIgnore, so the next re-run that
                            // passes allowIgnore true is skipped once.
                            if (SearchText != "")
                            {
                                SearchText = "";
                                _canIgnore = true;
                            }
                        }, DispatcherPriority.DataBind);
                        // An empty search makes DoSearchInNewThread drop inIDs and, when show-all
                        // is checked, load the first page.
                        OnSearchTextChangedAction("");
                        _isSearchResult = false;
                        SetAdvanceSearchInactive();
                        return;
                    }

                    _isSearchResult = true;
                    Dispatcher.InvokeIfRequired(() =>
                    {
                        IsSimpleSearchEnabled = true;
                        SearchText = DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbAdvancedSearch");
                    }, DispatcherPriority.DataBind);
                    SetAdvanceSearchActive();

                    var aThread = new Thread(DoAdvancedSearchInNewThread);
                    _lastThread = aThread;
                    aThread.Start(args.PatientIDs);
                }
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnAdvancedSearch() " + ex);
            }
        }

        private void SetAdvanceSearchActive()
        {
            Dispatcher.InvokeIfRequired(() => ActiveAdvanceSearchBackground = _activeAdvanceSearchBackground, DispatcherPriority.DataBind);
        }

        private void SetAdvanceSearchInactive()
        {
            Dispatcher.InvokeIfRequired(() => ActiveAdvanceSearchBackground = null, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Runs on a new thread, but the query and the row replacement run inside the dispatcher
        /// call, so the work happens on the UI thread. Only the animation and the
        /// IsSearchingChangedEvent are raised from the worker thread.
        /// </summary>
        private void DoAdvancedSearchInNewThread(object searchedIDs)
        {
            try
            {
                StartStopAnimation(true);

                if (IsSearchingChangedEvent != null)
                    this.IsSearchingChangedEvent(true);

                Dispatcher.InvokeIfRequired(() =>
                {
                    _canScroll = false;
                    _oldValue = 0;
                    List<int> aList = searchedIDs as List<int>;
                    int[] aListID = null;
                    if (aList != null)
                    {
                        // An empty ID list becomes a one-element array holding 0, so the query is
                        // still restricted to a list rather than given null. For example, IDs {5,
                        // 9} give [5, 9].
                        aListID = aList.Count == 0 ? new int[1] : aList.ToArray();
                        // Writes the field rather than the inIDs property, so the property's
                        // queued reload does not fire.
                        _inIDs = aListID;
                    }

                    string columnsToDisplay = "ID";
                    if (!String.IsNullOrEmpty(_columnsToDisplay))
                        columnsToDisplay += "," + _columnsToDisplay;

                    // Kept true while the rows and the drop-down are updated, so selection changes
                    // made by code are not treated as user sorts.
                    _ignoreSortBy = true;
                    List<Patient> finalPatients;
                    // Sorts by most recent when the caller asked for it or when the drop-down
                    // already shows "most recent".
                    bool sortByRecent = IsComingFromMoreRecentPatient || (SelectedSortedColumn != null && SelectedSortedColumn.ColumnName == _mostRecent.ColumnName);
                    _patientManager.GetPatientBySearchField(columnsToDisplay, "", "", _sortInfo,
                                                                    out finalPatients, sortByRecent, 0, aListID);

                    Patients.Clear();
                    Patients.AddRange(finalPatients);
                    if (IsComingFromMoreRecentPatient)
                    {
                        SelectedSortedColumn = this._mostRecent;
                        IsComingFromMoreRecentPatient = false;
                    }
                    // After an advanced search no header arrow is shown and the saved column sort
                    // is cleared.
                    if (_lastColumnClicked != null)
                        _lastColumnClicked.HeaderTemplate = Application.Current.FindResource("HeaderTemplateSortNon") as DataTemplate;
                    _configSettings.ClearSortValues();
                    _ignoreSortBy = false;
                    NumberOfPatients = finalPatients.Count.ToString(CultureInfo.InvariantCulture);

                // Marks the shown rows as an advanced result, so "most recent" re-sorting stays
                // within them.
                IsSimpleSearchReadOnly = true;
                }, DispatcherPriority.DataBind);

                StartStopAnimation(false);
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.DoAdvancedSearchInNewThread() " + ex);
            }
        }

        /// <summary>
        /// The column sort now in effect. A null value makes GetSortOrder fall back to the sort
        /// saved in the configuration.
        /// </summary>
        private SortableGridViewColumn _lastColumnClicked;
        private ListSortDirection _lastDirection;
        /// <summary>
        /// Assigned only by Init. Every method that queries patients relies on Init having run
        /// first.
        /// </summary>
        private PatientManager _patientManager;
        /// <summary>
        /// The last page result. Its buffer is what OnScrollBarValueChangedAction draws further
        /// rows from.
        /// </summary>
        private PatientList _patientList;
        private PatientListFieldsSetupConfiguration _configSettings;
        private Privevex.Noah.BusinessAPI.BusinessAPI _businessApi;
        /// <summary>
        /// True while a simple search thread is querying. The next thread polls it before starting
        /// its own query.
        /// </summary>
        private bool _aThreadIsWorking;
        /// <summary>
        /// True when the rows shown are a search result. Export and delete use it to choose between
        /// the shown count and the server total.
        /// </summary>
        private bool _isSearchResult;
        private Patient _activePatient;
        private AdvancedSearchControlViewModel _advancedSearchControlViewModel;
        /// <summary>
        /// Comma-separated names of the visible columns, without "ID"; each query prepends "ID".
        /// </summary>
        private string _columnsToDisplay;
        /// <summary>
        /// A sort clause such as "BirthDate asc", or empty for no column sort.
        /// </summary>
        private string _sortInfo;
        /// <summary>
        /// Set by the second Init. When it is greater than 0, the list shows only that patient.
        /// </summary>
        private int _patientID;
        private int[] _inIDs;
        /// <summary>
        /// Created in Init. It reports whether imported patients still need resolving.
        /// </summary>
        private GPDPForWELVOLIA _welvoliaHelper;
        /// <summary>
        /// The pseudo-column that stands for the "most recent" order in the drop-down.
        /// </summary>
        private SortableGridViewColumn _mostRecent;
        /// <summary>
        /// While true, the next drop-down or reload pass treats sort selection changes as coming
        /// from code. That pass also copies the sort column into the drop-down.
        /// </summary>
        private bool _ignoreSortBy;
        /// <summary>
        /// True when WELVOLIA patients are waiting to be resolved. ResolveImport only opens its
        /// window while this is true.
        /// </summary>
        private bool IsResolveNeeded;
        /// <summary>
        /// Holds the items currently selected in the list view. It is null after no patient, or an
        /// ID 0 patient, is made active.
        /// </summary>
        public ObservableCollection<object> _selectedPatients;
        private ICommand _showAdvancedCommand;
        private ICommand _clearAdvancedCommand;
        private ICommand _showColumnCommand;
        private ICommand _addPatientCommand;
        private ICommand _editPatientCommand;
        private ICommand _mergePatientsCommand;
        private ICommand _deletePatientCommand;
        private ICommand _importPatientsCommand;
        private ICommand _exportPatientsCommand;
        private ICommand _configureColumnsCommand;
        private ICommand _importPatientViaWebServiceCommand;
        private ICommand _dashboardCommand;

        /// <summary>
        /// The method which runs search in other thread.
        /// </summary>
        /// <param name="search"> The text to be searched.</param>
        private void DoSearchInNewThread(object search)
        {
            try
            {
                StartStopAnimation(true);
                var searchText = search as string;
                // Only the most recently started search thread runs the query. Earlier threads
                // whose search was superseded fall through and do nothing.
                if (Thread.CurrentThread == _lastThread)
                {
                    // Waits at most 50 × 100 ms = 5 seconds for the previous search to finish,
                    // then continues whether or not it has finished.
                    for (int i = 0; i < 50; i++) //incremented this loop to wait longer for previous thread to finish.
                    {
                        if (!_aThreadIsWorking)
                            break;
                        Thread.Sleep(100);
                    }
                    try
                    {
                        _aThreadIsWorking = true;
                        string columnsToDisplay = "ID";
                        if (!String.IsNullOrEmpty(_columnsToDisplay))
                            columnsToDisplay += "," + _columnsToDisplay;
                        List<Patient> finalPatients = new List<Patient>();
                        if (string.IsNullOrWhiteSpace(searchText))
                        {
                            finalPatients.Clear();
                            // Assigning null through the property drops the advanced restriction
                            // without queuing a reload.
                            inIDs = null;
                            if (this.View.IsShowAllPatientsChecked)
                            {
                                // Loads a first page of 100 rows. Resetting _canScroll and
                                // _oldValue then lets scrolling pull the rest from _patientList's
                                // buffer.
                                _patientList = this._patientManager.GetPatientList(100, columnsToDisplay, _sortInfo, lSortByMostRecent, 0);
                                if (this._patientList.patientsToAdd != null)
                                    finalPatients.AddRange(_patientList.patientsToAdd);
                            }
                            _canScroll = true;
                            _oldValue = 0;
                        }
                        else
                        {
                            // Non-blank text is passed with "PatientNo" as the search field and is
                            // restricted to inIDs when an advanced search set them.
                            _patientManager.GetPatientBySearchField(columnsToDisplay, "PatientNo", searchText, _sortInfo, out finalPatients,
                                lSortByMostRecent, 0, inIDs);
                        }

                        Dispatcher.InvokeIfRequired(() =>
                        {
                            Patients.Clear();
                            // A null result leaves the list empty and shows "0".
                            if (finalPatients != null)
                            {
                                Patients.AddRange(finalPatients);
                                NumberOfPatients = finalPatients.Count.ToString();
                            }
                            else
                                NumberOfPatients = "0";
                            // Clears the advanced-result mark, since the rows now come from a
                            // simple search.
                            IsSimpleSearchReadOnly = false;
                        }, DispatcherPriority.DataBind);

                        StartStopAnimation(false);
                        if (IsSearchingChangedEvent != null)
                        {
                            if (!string.IsNullOrEmpty(searchText))
                                IsSearchingChangedEvent(true);
                            else
                                IsSearchingChangedEvent(false);
                        }
                    }
                    finally
                    {
                        // Clears the flag even if the query threw, so the next search does not
                        // wait the full 5 seconds.
                        _aThreadIsWorking = false;
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.DoSearchInNewThread() " + ex);
            }
        }

        private void OnAddPatientCommand(object obj)
        {
            try
            {
                if (s_log.IsDebugEnabled)
                {
                    s_log.DebugFormat("Enter: OnAddPatient, Number of running modules: {0}, Business System mode: {1} ", _businessApi.RunningModules.Count(), this.View.IsBusinessSystemMode);
                }
                // Adding is refused in business-system mode while any module is running.
                if (this.View.IsBusinessSystemMode && _businessApi.RunningModules.Count > 0) //this returns the count of all running modules and not only PM
                {

                    CustomMessageBox.Show(_Window,
                        DefaultConfigurationData.GetResourceByName("MiscRes:tbCannotAddPatient"), "",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                _AddEditPatientViewModel = new AddEditPatientViewModel(_patientManager, false, null, this._businessApi, StyleProperties, this.NoahUserRights);
                // OnNewPatientAdded puts the saved patient at the top of the list and makes it
                // active.
                _AddEditPatientViewModel.PatientDataChangedEvent += OnNewPatientAdded;
                AddEditPatientWindow window = new AddEditPatientWindow
                                                  {
                                                      DataContext = _AddEditPatientViewModel
                                                      };

                window.Owner = _Window;
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::OnAddPatientCommand() " + ex);
                // The error is logged and rethrown to the caller.
                throw;
            }
            // Makes WPF re-query each command's CanExecute, so, for example, Export becomes
            // enabled once the list is no longer empty.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Edits the current ActivePatient in a modal window. A saved change comes back through
        /// OnPatientDataChanged.
        /// </summary>
        public void OnEditPatientCommand(object param)
        {
            try
            {
                Patient selectedPatient = this.ActivePatient;
                _AddEditPatientViewModel = new AddEditPatientViewModel(_patientManager, true, selectedPatient, this._businessApi, StyleProperties, this.NoahUserRights);
                _AddEditPatientViewModel.PatientDataChangedEvent += OnPatientDataChanged;
                AddEditPatientWindow window = new AddEditPatientWindow
                                                  {
                                                      DataContext = _AddEditPatientViewModel
                                                      };

                window.Owner = _Window;
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::OnEditPatientCommand() " + ex);
            }
        }

        public void OnMergePatientsCommand(object param)
        {
            int[] patientIDs = null;
            try
            {
                // Every selected patient is locked before the merge window opens.
                patientIDs = _selectedPatients.Select(x => ((Patient)x).ID).ToArray();
                PatientLockFail[] unlockPatientIDs = _businessApi.LockPatientIDsForDelete(patientIDs);
                // A null or empty failure list means every patient was locked.
                if (unlockPatientIDs == null || unlockPatientIDs.Length == 0)
                {
                    MergeWindow window = new MergeWindow { Owner = _Window };

                    var vm = new MergeWindowViewModel(_businessApi, window, _selectedPatients.Select(x => ((Patient)x).ID).ToList(), false);
                    window.DataContext = vm;
                    vm.MergeFinished += MergeWindowViewModel_MergeFinished;
                    window.ShowDialog();
                }
                else
                {
                    // The message names the first selected patient whose ID is among the lock
                    // failures.
                    var lockedPatient = (from x in _selectedPatients.Select(x => (Patient)x) where unlockPatientIDs.Select(y => y.PatientID).ToArray().Contains(x.ID) select x).First();
                    CustomMessageBox.Show(string.Format(DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbMergePatientsLocked"), lockedPatient.FirstName, lockedPatient.LastName),
                    DefaultConfigurationData.GetResourceByName("MiscRes:cmdMergePatientsToolTip"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::OnMergePatientsCommand() " + ex);
            }
            finally
            {
                // Unlocks every patient that was locked once the modal merge window closes or an
                // error occurs. This runs only if the IDs were collected.
                if (patientIDs != null)
                {
                    _businessApi.UnlockPatientIDs(patientIDs);
                }
            }
        }

        /// <summary>
        /// Unlocks the selected patients and closes the merge window, which ends the ShowDialog
        /// call in OnMergePatientsCommand.
        /// </summary>
        private void MergeWindowViewModel_MergeFinished(MergeWindow mergeWindow, int masterPatientId, int[] duplicatePatientIds)
        {
            try
            {
                _businessApi.UnlockPatientIDs(_selectedPatients.Select(x => ((Patient)x).ID).ToArray());
                mergeWindow.Close();
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::MergeWindowViewModel_MergeFinished() " + ex);
            }
        }

        private void OnNewPatientAdded(object sender, PatientManagerEventArgs args)
        {
            try
            {
                ThreadSafeObservableCollection<Patient> patientThreadSafeObservableCollection = Patients;
                // The new patient goes to row 0. Reassigning the same collection then refreshes
                // NumberOfPatients through the setter.
                patientThreadSafeObservableCollection.Insert(0, args.ActivePatient);
                Patients = patientThreadSafeObservableCollection;
                OnActivePatientChanged(args.ActivePatient);
                // Other listeners are told that a patient was added.
                this._businessApi.SendNotification(new Noah4Notification {NotificationType = Noah4NotificationTypeEnum.PatientAdded});
            }
            catch(Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::OnNewPatientAdded() " + ex);
                throw;
            }
        }

        private void OnDeletePatientCommand(object param)
        {
            try
            {
                // This local keeps the loop on the collection taken at the start, even if the
                // ActivePatient setter replaces _selectedPatients during a deletion.
                IEnumerable<object> selectedPatientsList = _selectedPatients;
                string deleteMessage = DefaultConfigurationData.GetResourceByName("MiscRes:tbConfirmDelete");
                var allOrSearchedPatients = GetAllOrSearchedPatients();
                // The confirmation shows "selected/total". For example, 2 selected out of 150
                // gives "2/150"; the total comes from GetAllOrSearchedPatients.
                string deleteMessageText = string.Format(deleteMessage, (_selectedPatients.Count + "/" + allOrSearchedPatients));
                MessageBoxResult result = CustomMessageBox.Show(_Window, deleteMessageText
                                                                , DefaultConfigurationData.GetResourceByName("MiscRes:cmdDeletePatientsToolTip"),
                                                                  MessageBoxButton.OKCancel, MessageBoxImage.Question);
                ObservableCollection<Patient> patientsToDelete = new ObservableCollection<Patient>();

                if (result == MessageBoxResult.OK)
                {
                    int errorLockCode;
                    foreach (Patient patient in selectedPatientsList)
                    {
                        // Each patient is locked, deleted and unlocked on its own. A lock failure
                        // shows a message and the loop moves on to the next patient.
                        if (_businessApi.LockPatientIDForDelete(patient.ID, out errorLockCode))
                        {
                            this._patientManager.DeletePatient(patient);
                            if ((this._activePatient != null) && patient.ID == this._activePatient.ID)
                            {
                                SetNoActivePatient();
                            }
                            patientsToDelete.Add(patient);
                            _businessApi.UnlockPatientID(patient.ID);
                            
                        }
                        else
                        {
                            deleteMessageText = string.Format(DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbPatientLocked"), patient.FirstName, patient.LastName);
                            CustomMessageBox.Show(deleteMessageText,
                                DefaultConfigurationData.GetResourceByName("MiscRes:cmdDeletePatientsToolTip"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    // Rows are removed only after the loop, because changing a collection while
                    // foreach walks it throws.
                    foreach (Patient patient in patientsToDelete)
                    {
                        this.Patients.Remove(patient);
                    }
                    foreach (Patient patient in patientsToDelete)
                    {
                        _selectedPatients?.Remove(patient);
                    }

                    // Only when something was deleted are the highlight cleared and the edit,
                    // delete and merge buttons turned off.
                    if (patientsToDelete.Count > 0 )
                    {
                        SetHighlightedPatient(null);
                        View.CanDeletePatient = false;
                        View.CanEditPatient = false;
                        View.CanMergePatients = false;
                    }

                    CommandManager.InvalidateRequerySuggested();

                    PatientManagerEventArgs patientDeleteEventArg = new PatientManagerEventArgs
                                                                        {
                                                                        RemovedPatients = patientsToDelete
                                                                        };
                    // The event carries only the patients actually deleted. The list is empty if
                    // every lock failed.
                    RaisePatientsDeleted(patientDeleteEventArg);

                }
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::OnDeletePatientCommand() " + ex);
            }
        }
        private void OnImportPatientsCommand(object obj)
        {
            try
            {
                bool canImportNativeFormat = this.NoahUserRights.ImpExpNativeNoahFormat;

                // In launch mode the file comes from View.FileNameToImport and needs the
                // native-format right. The mode is reset after the import.
                if (View.IsImportLaunchMode)
                {
                    if (!canImportNativeFormat)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind,
                            new ThreadStart(() => CustomMessageBox.Show( DefaultConfigurationData.GetResourceByName("MiscRes:tbInsufficientPrevilages"), "", 
                            MessageBoxButton.OK, MessageBoxImage.Hand)));
                        return;
                    }
                    string password = null; // Password
                    // .enhax files need a password; cancelling the password dialog aborts the
                    // import.
                    if (Path.GetExtension(View.FileNameToImport).ToLower().EndsWith("enhax".ToLower()))
                    {
                        if(!GetImportPassword(out password))
                        {
                            return;
                        }
                    }
                    this.LaunchImport(View.FileNameToImport, password);
                    View.IsImportLaunchMode = false;
                    View.FileNameToImport = "";
                }
                else
                {
                    bool canImportOtherFormat = this.NoahUserRights.ImpExpOtherFormat;
                    String filter = null;
                    // The dialog's filters depend on the user's rights. .nha files are offered
                    // only when the server type is not the cloud type.
                    if ( canImportNativeFormat && canImportOtherFormat )
                    {
                        //the types that are not in the filter must be separately handled
                        if (Privevex.Noah.BusinessAPI.BusinessAPI.GetNoahProperties().ServerType != Privevex.Noah.ClientIF.NoahServerType.NoahCloud)
                            filter = "All Files (*.enhax ,*.nhax , *.nha, *.csv)|*.enhax;*.nhax;*.nha;*.csv|" +
                            "ENHAX files (*.enhax)|*.enhax|NHAX files (*.nhax)|*.nhax|NOAH 3 Native Files (*.nha)|*.nha|CSV files (*.csv)|*.csv";
                        else
                            filter = "All Files (*.enhax ,*.nhax , *.csv)|*.enhax;*.nhax;*.csv|" +
                            "ENHAX files (*.enhax)|*.enhax|NHAX files (*.nhax)|*.nhax|CSV files (*.csv)|*.csv";
                    }
                    else if ( canImportNativeFormat )
                    {
                        if (Privevex.Noah.BusinessAPI.BusinessAPI.GetNoahProperties().ServerType != Privevex.Noah.ClientIF.NoahServerType.NoahCloud)
                            filter = "ENHAX files (*.enhax)|*.enhax|NHAX files (*.nhax)|*.nhax|NHA files (*.nha)|*.nha";
                        else
                            filter = "ENHAX files (*.enhax)|*.enhax|NHAX files (*.nhax)|*.nhax";
                    }
                    else if ( canImportOtherFormat )
                    {
                            filter = "CSV files(*.csv)|*.csv";
                    }

                    OpenFileDialog openFileDialog1 = new OpenFileDialog();
                    openFileDialog1.Multiselect = false;
                    openFileDialog1.Filter = filter;
                    bool? result;
                    // An extension that does not appear in the filter text reopens the dialog, and
                    // on a cloud server a .nha choice does too. A cancelled dialog leaves an empty
                    // file name, which LaunchImport ignores.
                    while (true)
                    {
                        result = openFileDialog1.ShowDialog();
                        if (!result.HasValue)
                            continue;
                        var ext = Path.GetExtension(openFileDialog1.FileName).ToLower();
                        if (!filter.Contains(ext))
                            continue;
                        if (Privevex.Noah.BusinessAPI.BusinessAPI.GetNoahProperties().ServerType != Privevex.Noah.ClientIF.NoahServerType.NoahCloud || ext != ".nha")
                            break;
                    }

                    string password = null; // Password
                    if (Path.GetExtension(openFileDialog1.FileName).ToLower().EndsWith("enhax".ToLower()))
                    {
                        if( !GetImportPassword(out password))
                        {
                            return;
                        }
                    }

                    Boolean tryAgain;
                    // If the exception chain has a message starting with "invalid password", the
                    // user is told and asked for the password again. Cancelling that prompt, or
                    // any other exception, ends the loop.
                    do
                    {
                        tryAgain = false;
                        try
                        {
                            this.LaunchImport(openFileDialog1.FileName, password);
                            break;  // exit loop if the import succeeded.

                        }
                        catch (Exception ex)
                        {
                            if (FlattenHierarchy(ex).Any(exception => exception.Message.StartsWith("invalid password", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnImportPatientsCommand() - Invalid password");
                                tryAgain = true;
                                String name = "Noah 4";
                                CustomMessageBox.Show(DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbInvalidPasswordForDecryption"),
                                name, MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                    } while (tryAgain && GetImportPassword(out password));
                }

            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnImportPatientsCommand() " + ex);
                throw;
            }
            // Re-queries command states after the import.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Lazily yields the exception, then its inner exception, then that one's inner exception,
        /// and so on. A null argument yields nothing. This lets a wrapped "Invalid password" error
        /// still be recognised.
        /// </summary>
        private static IEnumerable<Exception> FlattenHierarchy(Exception ex)
        {
            if (ex == null) yield break;
            var innerException = ex;
            do
            {
                yield return innerException;
                innerException = innerException?.InnerException;
            } while (innerException != null);
        }

        /// <summary>
        /// Returns true only when the dialog was confirmed. Otherwise recipient and reason stay
        /// null.
        /// </summary>
        private bool GetExportReason(out string recipient, out string reason)
        {
            recipient = null;
            reason = null;
            ExportReasonWindow window = new ExportReasonWindow();
            bool? result = window.ShowDialog();
            if (result == true)
            {
                recipient = window.Recipient;
                reason = window.Reason;
            }
            result = window.DialogResult;
            return result == true;
        }

        /// <summary>
        /// Returns true only when the dialog was confirmed. Otherwise the password stays null.
        /// </summary>
        private bool GetImportPassword(out string password)
        {
            password = null;
            ImportPasswordWindow window = new ImportPasswordWindow();
            bool? result = window.ShowDialog();
            if (result == true)
            {
                password = window.Password;
            }
            result = window.DialogResult;
            return result == true;
        }

        private void OnImportPatientViaWebServiceCommand(object obj)
        {
            try
            {
                ResolveImport();
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnImportPatientViaWebServiceCommand() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Raises OpenDashboardEvent with null args, then recounts unread alerts.
        /// </summary>
        private void OnDashboardCommand(object obj)
        {
            try
            {
                OpenDashboardEvent?.Invoke(this, null);
                RefreshDashboardCounter();
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnDashboardCommand() " + ex);
                throw;
            }
        }
        /// <summary>
        /// Shows the resolve window only while IsResolveNeeded is true. Afterwards it takes the new
        /// state from the helper and rebuilds the columns and rows.
        /// </summary>
        private void ResolveImport()
        {
            if (IsResolveNeeded)
            {
                PatientsToImportControlViewModel viewModel = new PatientsToImportControlViewModel(this._businessApi, this._patientManager, this._welvoliaHelper);
                PatientsToImportWindow window = new PatientsToImportWindow { DataContext = viewModel };

                window.ShowDialog();

                View.IsWELVOLIAEnabled = this.IsResolveNeeded = _welvoliaHelper.IsResolveNeeded;
                OnPatientListUpdated();
            }
        }

        /// <summary>
        /// Counts the patients in a .nha, .nhax or .enhax file before importing. Above 5000 it asks
        /// the user: Yes returns false and the import stops, No continues. For example, 6000
        /// patients shows the question, while 4000 goes straight on. Any other extension is not
        /// counted and returns true.
        /// </summary>
        private bool CheckNumberofPatients(string fileName, string password)
        {
            int limit = 5000;
            int count = 0;
            // Lowercasing the name lets "FILE.NHA" match the ".nha" check.
            fileName = fileName.ToLower();
            if (fileName.EndsWith(".nha"))
            {
                using (NHA_Import nha = new NHA_Import(fileName, _businessApi, true))
                {
                    PatientSectionClientInfo[] dir = nha.GetPatientInfo();
                    if (dir != null)
                        count = dir.Length;
                }
            }
            else if (fileName.EndsWith(".nhax") || fileName.EndsWith(".enhax"))
            {
                using (Nhax_Import nhax = new Nhax_Import(fileName,  _businessApi, true, password))
                {
                    // The user section is read before the patient directory is counted.
                    nhax.NHAx_ImportUserSection();
                    count = nhax.GetPatientDirectory().Count;
                }
            }
            else // nateo, csv, nca, etc.
            {
                return true;
            }
            if (s_log.IsDebugEnabled)
                s_log.DebugFormat("PatientListControlViewModel.CheckNumberofPatients: file '{0}' contains {1} patients", fileName, count);
            if (count > limit)
            {
                string name = "Noah 4";
                if (CustomMessageBox.Show(DefaultConfigurationData.GetResourceByName("PatientDataRes:tbImportNumberTooHigh"),
                    name, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            return true;
        }

        private void LaunchImport(string fileName, string password)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                if (!this.CheckNumberofPatients(fileName, password))
                    return;
                Dispatcher.InvokeIfRequired( () =>
                                             {
                                                 ImportConflictSolverWindow window = new ImportConflictSolverWindow();
                                                 ImportConflictSolverControlViewModel viewModel = new ImportConflictSolverControlViewModel(_businessApi, _patientManager, window, fileName, password);
                                                 // The progress bar receives the current selection
                                                 // and a count of 0.
                                                 viewModel.ProgressBarControl = new ProgressBarControlViewModel(this._businessApi, null, this.UserManager, this._selectedPatients, 0, false, false);
                                                 viewModel.UpdateProgressBar("", 0);
                                                 window.DataContext = viewModel;
                                                 window.ShowDialog();
                                             }, DispatcherPriority.Normal );
            }
        }

        /// <summary>
        /// Forces a saved export file's extension to match the filter the user picked, with a
        /// 1-based filterIndex. When both kinds of right are held, the name is left unchanged.
        /// </summary>
        private void ChangeFileExtension(ref string fileName, bool canExportInNativeFormats, 
                                         bool canExportInOtherFormats, int filterIndex)
        {
            if (String.IsNullOrWhiteSpace(fileName))
                return;
            string extension = Path.GetExtension(fileName).ToLower();
            if (canExportInNativeFormats)
            {
                if (canExportInOtherFormats)
                    return;

                if (extension == ".enhax" || extension == ".nhax" || extension == ".nha")
                {
                    // the user selected some kind of native format extension, either it is ok or it is overwriting a .enhax file with .nhax
                }
                else
                {
                    // user selected some other extension. Fix it to the one from the filter
                    switch (filterIndex)
                    {
                        // For example, "report.txt" saved with native filter 2 becomes
                        // "report.nhax".
                        case 1:  fileName = Path.ChangeExtension(fileName, ".enhax"); break;
                        case 2:  fileName = Path.ChangeExtension(fileName, ".nhax"); break;
                        case 3:  fileName = Path.ChangeExtension(fileName, ".nha"); break; // never occurs when Noahcloud
                    }
                }
            }
            if (canExportInOtherFormats)
            {
                if (extension == ".csv" || extension == ".xml")
                {
                    // the user selected a supported extension, either it is ok or it is overwriting a file
                }
                else
                {
                    // user selected some other extension. Fix it to the one from the filter
                    switch (filterIndex)
                    {
                        // For example, "list.dat" saved with filter 1 becomes "list.csv".
                        case 1:  fileName = Path.ChangeExtension(fileName, ".csv"); break;
                        case 2:  fileName = Path.ChangeExtension(fileName, ".xml"); break;
                    }
                }
            }
        }

        private void OnExportPatientsCommand(object obj)
        {

            try
            {
                int allOrSearchedPatients = GetAllOrSearchedPatients();
                bool canExportNativeFormat = this.NoahUserRights.ImpExpNativeNoahFormat;
                bool canExportOtherFormat = this.NoahUserRights.ImpExpOtherFormat;

                // The options window reopens until it is confirmed and, if the login settings
                // require one, an export reason is given. Cancelling the options window ends the
                // export.
                bool continueExporting = false;
                string password = null; // Password
                string recipient = null; // Reason for exporting
                string reason = null; // Reason for exporting

                ProgressBarControlViewModel pBarControlViewModel = new ProgressBarControlViewModel(_businessApi, this._patientManager, this.UserManager,
                                                                                                   _selectedPatients, allOrSearchedPatients, canExportNativeFormat, canExportOtherFormat);
                pBarControlViewModel.ColumnsToDisplay = this._columnsToDisplay; 
                
                while (!continueExporting)
                {
                    // Each round starts from defaults: "another installation" if native export is
                    // allowed, otherwise "other use".
                    pBarControlViewModel.IsExportDataForOtherUse = false;
                    pBarControlViewModel.IsExportInXmlFormat = false;
                    pBarControlViewModel.IsExportUseOnAnotherInstallation = false;
                    if (canExportNativeFormat)
                    {
                        pBarControlViewModel.IsExportUseOnAnotherInstallation = true;
                    }
                    else if (canExportOtherFormat)
                    {
                        pBarControlViewModel.IsExportDataForOtherUse = true;
                    }

                    ExportOptionsWindow exportWindow = new ExportOptionsWindow();
                    exportWindow.DataContext = pBarControlViewModel;
                    if (exportWindow.ShowDialog() == false)
                    {
                        return;
                    }
                    // A password is used only when its checkbox is ticked.
                    if (exportWindow.passwordCheckBox.IsCheckedReal)
                    {
                        password = exportWindow.passwordTextBox.Text;
                    }

                    // Check if Login page requires that reason is included
                    if (this._userManager.GetLoginSystemInf().RequireExportNote)
                    {
                        // Get reason from dialog
                        continueExporting = this.GetExportReason(out recipient, out reason);
                    }
                    else
                    {
                        continueExporting = true;
                    }
                }

                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.OverwritePrompt = true;
                // The purpose chosen in the options window becomes the starting filter index.
                int filterIndex = pBarControlViewModel.PurposeOptionIndex;

                String extensions = "";
                if (Privevex.Noah.BusinessAPI.BusinessAPI.GetNoahProperties().ServerType != Privevex.Noah.ClientIF.NoahServerType.NoahCloud)
                    extensions = "|NHA files (*.nha)|*.nha";
                if(canExportNativeFormat && canExportOtherFormat)
                {
                    saveFileDialog1.Filter = "ENHAX files (*.enhax)|*.enhax|NHAX files (*.nhax)|*.nhax" + extensions + "|CSV files(*.csv)|*.csv|XML files (*.xml)|*.xml";
                }
                else if(canExportNativeFormat)
                {
                    saveFileDialog1.Filter = "ENHAX files (*.enhax)|*.enhax|NHAX files (*.nhax)|*.nhax" + extensions;
                }
                else if (canExportOtherFormat)
                {
                    saveFileDialog1.Filter = "CSV files(*.csv)|*.csv|XML files (*.xml)|*.xml";
                    // The combined filter puts CSV at 4 and XML at 5, but this shorter filter has
                    // them at 1 and 2, so the index is remapped.
                    if (filterIndex == 4)
                        filterIndex = 1;
                    if (filterIndex == 5)
                        filterIndex = 2;
                }
                saveFileDialog1.FilterIndex = filterIndex;
                bool? result = saveFileDialog1.ShowDialog();

                if ((result == true) && !String.IsNullOrEmpty(saveFileDialog1.FileName))
                {
                    string fileName = saveFileDialog1.FileName;
                    ChangeFileExtension( ref fileName, canExportNativeFormat, canExportOtherFormat, saveFileDialog1.FilterIndex );

                    Dispatcher.InvokeIfRequired(() =>
                                                {
                                                    ProgressBarWindow window = new ProgressBarWindow();
                                                    window.DataContext = pBarControlViewModel;

                                                    ThreadSafeObservableCollection<object> patients = new ThreadSafeObservableCollection<object>();
                                                    // Exports copies of the selected patients, or copies
                                                    // of the shown rows when they are a search result,
                                                    // or copies of every patient loaded from the server.
                                                    if (pBarControlViewModel.IsExportSelectedPatients)
                                                    {
                                                        patients = Copy(_selectedPatients);
                                                    }
                                                    else
                                                    {
                                                        if (_isSearchResult)
                                                        {
                                                            foreach (Patient patient in Patients)
                                                            {
                                                                patients.Add(Copy(patient));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            List<Patient> allPatients;
                                                            this._patientManager.GetPatients(out allPatients, null);
                                                            foreach (Patient patient in allPatients)
                                                            {
                                                                patients.Add(Copy(patient));
                                                            }
                                                        }
                                                    }

                                                    // Starts the export with the progress window as its
                                                    // target and then shows that window modally.
                                                    pBarControlViewModel.ExportPatients(fileName, patients, _isSearchResult, window, password, recipient, reason);

                                                    window.ShowDialog();
                                                }, DispatcherPriority.Normal );
                }
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnExportPatientsCommand() " + ex);
                // On failure the user gets an error box built from the "tbExportException" text.
                Dispatcher.InvokeIfRequired(() => {
                                                      int errorCode;
                                                      string errorTitle;
                                                      string errorText;
                                                      PRIVEVEX.Noah.CommonUtil.Text.GetError("tbExportException", out errorCode, out errorTitle, out errorText);
                                                      CustomMessageBox.Show(
                                                          $"{errorCode} {errorText}",
                                                          $"Noah 4 - {errorTitle}",
                                                          MessageBoxButton.OK, MessageBoxImage.Hand);
                                                  }, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Builds a new Patient field by field, so the export works on objects separate from the
        /// rows the list view shows.
        /// </summary>
        private Patient Copy(Patient patient)
        {
            return new Patient
                    {
                        MobileTelephone = patient.MobileTelephone,
                        Physician = patient.Physician,
                        Referral = patient.Referral,
                        Insurance2 = patient.Insurance2,
                        Insurance1 = patient.Insurance1,
                        EMail = patient.EMail,
                        SSNumber = patient.SSNumber,
                        WorkTelephone = patient.WorkTelephone,
                        HomeTelephone = patient.HomeTelephone,
                        Country = patient.Country,
                        Province = patient.Province,
                        Title = patient.Title,
                        CreatedBy = patient.CreatedBy,
                        City = patient.City,
                        Other1 = patient.Other1,
                        ZipCode = patient.ZipCode,
                        UserID = patient.UserID,
                        CreateDate = patient.CreateDate,
                        Address3 = patient.Address3,
                        Address2 = patient.Address2,
                        Address1 = patient.Address1,
                        BirthDate = patient.BirthDate,
                        Gender = patient.Gender,
                        MiddleName = patient.MiddleName,
                        LastName = patient.LastName,
                        FirstName = patient.FirstName,
                        PatientNo = patient.PatientNo,
                        PatientGUID = patient.PatientGUID,
                        ActivePatient = patient.ActivePatient,
                        ID = patient.ID,
                        Salutation = patient.Salutation,
                        Other2 = patient.Other2,
                    };
        }

        private ThreadSafeObservableCollection<object> Copy(ObservableCollection<object> patients)
        {
            ThreadSafeObservableCollection<object> list = new ThreadSafeObservableCollection<object>();
            // Every item in the collection is cast to Patient.
            foreach (Patient item in patients)
            {
                list.Add( Copy(item) );
            }
            return list;
        }

        private bool CanExportPatientsCommand(object obj)
        {
            return this.Patients.Count != 0;
        }

        /// <summary>
        /// Returns the number of rows shown when they are a search result; otherwise it returns the
        /// server's count of all patients.
        /// </summary>
        private int GetAllOrSearchedPatients()
        {
            int allOrSearchedPatients;
            if (_isSearchResult)
            {
                allOrSearchedPatients = this.Patients.Count;
            }
            else
            {
                allOrSearchedPatients = this._patientManager.GetPatientCountBySearchField(null, null);
            }
            return allOrSearchedPatients;
        }

        private void OnConfigureColumnsCommand(object obj)
        {
            try
            {
                // The setup window works on a new configuration object. On PatientListUpdated,
                // this list rebuilds its columns from the saved settings.
                PatientListFieldsSetupControlViewModel viewModel = new PatientListFieldsSetupControlViewModel(new PatientListFieldsSetupConfiguration(this._businessApi), StyleProperties);
                viewModel.PatientListUpdated += OnPatientListUpdated;

                PatientListFieldsSetupWindow window = new PatientListFieldsSetupWindow();
                window.DataContext = viewModel;

                window.Owner = _Window;
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnConfigureColumnsCommand() " + ex);
                throw;
            }
        }

        private void OnPatientListUpdated()
        {
            Dispatcher.InvokeIfRequired(() =>
            {
                // The configuration is reloaded from the business API so saved changes take
                // effect. The three collections are then cleared and rebuilt before the rows
                // reload.
                this._configSettings = new PatientListFieldsSetupConfiguration(this._businessApi);
                this.DropDownColumnsCollection.Clear();
                this.CustomGridView.Columns.Clear();
                this.SortByColumns.Clear();
                CreateColumns();
                UpdateColumns();
                OnListViewCollectionChanged();
            }, DispatcherPriority.Normal);
        }

        void OnPatientDataChanged(object sender, PatientManagerEventArgs args)
        {
            try
            {
                if (args != null)
                {
                    // The edited patient replaces the old row at the same index, found by matching
                    // IDs.
                    int index = GetPatientIndex(args.ActivePatient);

                    this.Patients.RemoveAt(index);
                    this.Patients.Insert(index, args.ActivePatient);

                    if (args.ActivePatient.ID == this._activePatient.ID)
                    {
                        this.OnActivePatientChanged(args.ActivePatient);
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::OnPatientDataChanged() " + ex);
            }
        }

        public void OnKeyDownAction(object param)
        {
            OnSelectedPatientChanged(param);
        }

        private void OnMouseLeftButtonDownAction(object param)
        {
            OnSelectedPatientChanged(param);
        }

        private void OnSelectedPatientChanged(object param)
        {
            try
            {
                // Anything that is not a collection of selected items is ignored.
                ObservableCollection<object> patientListSelectedItems = param as ObservableCollection<object>;
                if (patientListSelectedItems == null)
                    return;

                // Several rows selected: the active patient is cleared with the ID 0 marker,
                // delete is allowed, edit is not, and merge is allowed for 2 or 3 rows only. For
                // example, 3 rows allow merge and 4 do not.
                if (patientListSelectedItems.Count > 1)
                {
                    if (_activePatient != null)
                    {
                        OnActivePatientChanged(new Patient {ID = 0});
                    }

                    View.CanDeletePatient = true;
                    View.CanEditPatient = false;
                    View.CanMergePatients = patientListSelectedItems.Count <= 3;
                    // Assigned after clearing the active patient, because the ActivePatient setter
                    // sets _selectedPatients to null.
                    _selectedPatients = patientListSelectedItems;
                }
                else if (Equals(patientListSelectedItems.Count, 1))
                {
                    if (_activePatient != null)
                    {
                        // Selecting the patient who is already active does not raise the change
                        // again.
                        if (_activePatient.ID != ((Patient) patientListSelectedItems[0]).ID)
                        {
                            OnActivePatientChanged((Patient) patientListSelectedItems[0]);
                        }
                    }
                    else
                    {
                        OnActivePatientChanged((Patient) patientListSelectedItems[0]);
                    }

                    View.CanDeletePatient = true;
                    View.CanEditPatient = true;
                    View.CanMergePatients = false;
                    _selectedPatients = patientListSelectedItems;
                }
            }
            catch (Exception ex)
            {
                s_log.Error("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::SelectedPatientChanged() " + ex);
            }
        }

        /// <summary>
        /// Raises the Business System Mode ViewModel wide PatientChanged event, which is listened to by the view model.
        /// </summary>
        /// <param name="args"></param>
        private void RaiseActivePatientChanged (PatientManagerEventArgs args)
        {
            if (ActivePatientChanged != null)
            {
                ActivePatientChanged(this, args);
            }
        }

        private void RaisePatientsDeleted (PatientManagerEventArgs args)
        {
            if (PatientsDeletedEvent != null)
            {
                PatientsDeletedEvent(this, args);
            }
        }

        public void RaiseRollbackPatientSelectionEvent()
        {
            if (RollbackPatientSelectionEvent != null)
                RollbackPatientSelectionEvent();
        }

        /// <summary>
        /// Runs ResolveImport on the dispatcher. Errors are logged and rethrown.
        /// </summary>
        public void ResolveFromLogin()
        {
            Dispatcher.InvokeIfRequired(() =>
                                        {
                                            try
                                            {
                                                ResolveImport();
                                            }
                                            catch (Exception ex)
                                            {
                                                s_log.Error(
                                                    "PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.ResolveFromLogin() " + ex);
                                                throw;
                                            }
                                        }, DispatcherPriority.Normal);
        }

        public void Init(PatientManager patientManager)
        {
            try
            {
                // Init must run after View and NoahUserRights are assigned, since both are used
                // here.
                _patientManager = patientManager;
                this._welvoliaHelper = new GPDPForWELVOLIA(this._businessApi);
                // The WELVOLIA helper needs the business API and is created here, not in the
                // constructor, so ResolveImport and the WELVOLIA events must not run before Init.
                View.IsWELVOLIAEnabled = this.IsResolveNeeded = _welvoliaHelper.IsResolveNeeded;
                // Sets dashboard availability and the import and export buttons, then loads the
                // first rows.
                RefreshCanOpenDashboard();
                EnableImport();
                EnableExport();
                OnListViewCollectionChanged();
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.Init(PatientManager patientManager) " + ex);
            }
        }

        public void Init(PatientManager patientManager, int patientID)
        {
            try
            {
                _patientManager = patientManager;
                // With a patient ID, the list shows only that patient. This overload does not set
                // IsResolveNeeded or dashboard availability.
                _patientID = patientID;
                this._welvoliaHelper = new GPDPForWELVOLIA(this._businessApi);
                EnableImport();
                EnableExport();
                OnListViewCollectionChanged();
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.Init(PatientManager patientManager, int patientID) " + ex);
            }
        }

        private void EnableImport()
        {
            // Import is enabled when the user has either the native-format right or the
            // other-format right.
            if (!NoahUserRights.ImpExpNativeNoahFormat && !NoahUserRights.ImpExpOtherFormat)
                View.IsImportEnabled = false;
            else
                View.IsImportEnabled = true;
        }

        private void EnableExport()
        {
            if (!NoahUserRights.ImpExpNativeNoahFormat && !NoahUserRights.ImpExpOtherFormat)
                View.IsExportEnabled = false;
            else
                View.IsExportEnabled = true;
        }

        public void OnListViewCollectionChanged()
        {
            OnListViewCollectionChanged(null);
        }
        /// <summary>
        /// The main reload. It reruns the simple search, reruns the advanced search, shows the
        /// single Init patient, or loads the first 100 rows. With an updatedPatientId it changes
        /// only that one row in the page.
        /// </summary>
        public void OnListViewCollectionChanged(int? updatedPatientId)
        {
            var previousValueOfCanScroll = _canScroll;
            try
            {
                // A null ID compares as false and stays null. An ID of 0 or below is turned into
                // null, so it means a full reload.
                if (updatedPatientId <= 0)
                {
                    updatedPatientId = null;
                }
                // Scroll loading is paused while rows change. The finally block restores the
                // earlier value unless a page-loading branch turns it on.
                _canScroll = false;
                string columnsToDisplay = "ID";
                if (!String.IsNullOrEmpty(_columnsToDisplay))
                    columnsToDisplay += "," + _columnsToDisplay;
                string sortInfo = _sortInfo;
                _oldValue = 0;
                if (!String.IsNullOrWhiteSpace(_prevSearchString))
                {
                    Patients.Clear();
                    OnSearchTextChangedAction(_prevSearchString);
                    return;
                }
                // A non-null background means advanced search is active. Passing allowIgnore true
                // lets a pending _canIgnore skip this re-run once.
                if (ActiveAdvanceSearchBackground != null)
                {
                    Patients.Clear();
                    OnAdvancedSearch(null, new PatientManagerEventArgs (inIDs==null? null: inIDs.ToList()), true);
                    return;
                }
                if (_patientID <= 0)
                {
                    // When the rows are a restricted result, they are left as they are.
                    if (!SortOnlyOnPatientIDs())
                    {
                        if (updatedPatientId != null)
                        {
                            if (View.IsShowAllPatientsChecked)
                            {
                                _patientList = _patientManager.GetPatientList(100, columnsToDisplay, sortInfo, SortByMostRecent(), 0);
                                if (_patientList.patientsToAdd != null)
                                {
                                    var patientInCollection =
                                        Patients.SingleOrDefault(x => x.ID == (updatedPatientId ?? 0));
                                    var patientInList =
                                        _patientList.patientsToAdd.SingleOrDefault(x => x.ID == (updatedPatientId ?? 0));
                                    if (patientInCollection == null)
                                    {
                                        if (patientInList != null)
                                        {
                                            var newPosition = _patientList.patientsToAdd.IndexOf(patientInList);
                                            // A patient missing from the list is inserted at its
                                            // position in the fresh page. For example, position 5
                                            // is inserted only if the list already holds at least
                                            // 5 rows.
                                            if (newPosition <= Patients.Count)
                                            {
                                                Patients.Insert(newPosition, patientInList);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A patient already listed is replaced at its old position
                                        // by the fresh copy, or simply removed if the page no
                                        // longer holds it.
                                        var oldPosition = Patients.IndexOf(patientInCollection);
                                        Patients.Remove(patientInCollection);
                                        if (patientInList != null)
                                        {
                                            Patients.Insert(oldPosition, patientInList);
                                        }
                                    }
                                }
                            }
                            _canScroll = true;
                            previousValueOfCanScroll = _canScroll;
                        }
                        else
                        {
                            // Full reload. The active patient is kept if its ID is still among the
                            // rows; otherwise ActivePatient becomes null and the selection is
                            // cleared.
                            Patient oldActivePatient = ActivePatient;
                            Patients.Clear();
                            if (View.IsShowAllPatientsChecked)
                            {
                                _patientList = _patientManager.GetPatientList(100, columnsToDisplay, sortInfo, SortByMostRecent(), 0);
                                if (_patientList.patientsToAdd != null)
                                {
                                    Patients.AddRange(_patientList.patientsToAdd);
                                    NumberOfPatients = _patientList.patientsToAdd.Count.ToString();
                                }
                            }
                            ActivePatient = Patients.SingleOrDefault(x => oldActivePatient != null && x.ID == oldActivePatient.ID);
                            _canScroll = true;
                            previousValueOfCanScroll = _canScroll;
                        }
                    }
                }
                else
                {
                    Patients.Clear();
                    Patient selectedPatient = null;

                    _patientManager.GetPatient(_patientID, ref selectedPatient);
                    // If the Init patient is not found, the first page is shown instead.
                    if (selectedPatient == null)
                    {
                        _patientList = _patientManager.GetPatientList(100, columnsToDisplay, sortInfo, SortByMostRecent(), 0);
                        if (_patientList.patientsToAdd != null)
                        {
                            Patients.AddRange(_patientList.patientsToAdd);
                            NumberOfPatients = _patientList.patientsToAdd.Count.ToString();
                        }
                        return;
                    }
                    Patients.Add(selectedPatient);
                }


                SetHighlightedPatient(ActivePatient);

                // If the user entered doubble search, that is within more than one of:
                // {advanced seach, simple search of both types, or selecting from the call / recent calls}
                // then we need to clear the "sort by" combo because there are no columns to sort on.
                if (_ignoreSortBy)
                {
                    // Copies the sort column into the drop-down from the first word of the clause.
                    // For example, "LastName desc" selects LastName; a name with no grid column
                    // gives null.
                    if (!string.IsNullOrWhiteSpace(sortInfo))
                    {
                        string sortby = _sortInfo.Split(new[] { ' ' })[0];
                        SortableGridViewColumn sortableGridViewColumn =
                            (SortableGridViewColumn)
                            this.CustomGridView.Columns.FirstOrDefault(f => ((SortableGridViewColumn)f).ColumnName == sortby);
                        SelectedSortedColumn = sortableGridViewColumn;
                    }
                    _ignoreSortBy = false;
                }
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel::OnListViewCollectionChanged() " + ex);
            }
            finally
            {
                _canScroll = previousValueOfCanScroll;
            }
        }
        /// <summary>
        /// The "most recent" choice copied on the UI thread for DoSearchInNewThread to use.
        /// </summary>
        bool lSortByMostRecent;

        /// <summary>
        /// This would be invoked when the TE calls, and its promptly forwarded to the view.
        /// </summary>
        public void LanguageChanged()
        {
            try
            {
                // Rebuilds the columns and rows so headers pick up translated names from a fresh
                // configuration, then raises BSLanguageChangedEvent.
                OnPatientListUpdated();
                if (BSLanguageChangedEvent != null)
                    BSLanguageChangedEvent();
            }
            catch(Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.LanguageChanged " + ex);
            }
        }

       
        /// <summary>
        /// Reloads with the "%" pattern, no sort clause, and the current inIDs restriction,
        /// replacing all rows in one call on the dispatcher.
        /// </summary>
        public void OnRefreshPatientList()
        {
            try
            {
                StartStopAnimation(true);

                string columnsToDisplay = "ID";
                if (!String.IsNullOrEmpty(_columnsToDisplay))
                    columnsToDisplay += "," + _columnsToDisplay;

                // any search a column will do as no search is performed (*).
                string searchedCol = "FirstName";
                
                Dispatcher.InvokeIfRequired(() =>
                {
                    List<Patient> patients;
                    _patientManager.GetPatientBySearchField(columnsToDisplay, searchedCol, "%", "", out patients, false, 0, inIDs);
                    Patients.Clear();
                    Patients.AddRange(patients);
                    if (Patients != null)
                        NumberOfPatients = Patients.Count.ToString();
                }, DispatcherPriority.DataBind);

                StartStopAnimation(false);
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnRefreshPatientList " + ex);
            }
        }

        public void OnColumnHeaderClick(RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader column = e.OriginalSource as GridViewColumnHeader;
                if (column != null)
                {
                    // Raising _ignoreSortBy makes OnListViewCollectionChanged copy the new sort
                    // column into SelectedSortedColumn.
                    _ignoreSortBy = true;
                    GetSortedData((SortableGridViewColumn)column.Column, true);
                    _ignoreSortBy = false;
                }
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.OnColumnHeaderClick " + ex);
            }
        }

        public void SetNoActivePatient()
        {
            try
            {
                // The ID 0 patient is the "no patient" marker that the ActivePatient setter
                // recognises.
                if (_activePatient != null)
                {
                    OnActivePatientChanged(new Patient { ID = 0 });

                }
                View.CanDeletePatient = false;
                View.CanEditPatient = false;
                View.CanMergePatients = false;
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.SetNoActivePatient " + ex);
            }
        }

        public void SetHighlightedPatient(Patient patient)
        {
            // Dispatcher.Invoke blocks until the index is set. A null patient sets -1 and leaves
            // the buttons unchanged.
            Dispatcher.Invoke( new Action(() => {
                if (patient == null)
                {
                    HighlightedIndex = -1;
                    return;
                }

                HighlightedIndex = GetPatientIndex(patient);
                View.CanDeletePatient = true;
                View.CanEditPatient = true;
                View.CanMergePatients = false;
            }), DispatcherPriority.DataBind);
        }
        /// <summary>
        /// Gets patient's index in the Patients
        /// </summary>
        /// <param name="patient">The object whose index is required.</param>
        /// <returns>The index of the given patient</returns>
        private int GetPatientIndex(Patient patient)
        {
            int index = -1;
            if (patient == null)
            {
                return index;
            }
            // Rows are matched by ID rather than by reference, because reloads create new Patient
            // objects. The first match wins.
            List<Patient> temp = Patients.Where(p => p.ID == patient.ID).ToList();
            if (temp.Count > 0)
            {
                index = Patients.IndexOf(temp[0]);
            }

            return index;
        }

        public void InvokeViewChanged(ViewTypeEnum viewType)
        {
            var handler = ViewChanged;
            if (handler != null)
                handler(viewType);
        }

        /// <summary>
        /// Loads every patient in one query with no sort, then turns scroll loading off because
        /// nothing is left to append.
        /// </summary>
        public void LoadAllPatients()
        {
            try
            {
                string columnsToDisplay = "ID";
                if (!String.IsNullOrEmpty(_columnsToDisplay))
                    columnsToDisplay += "," + _columnsToDisplay;

                _patientManager.GetPatientBySearchField(columnsToDisplay, "", "", "", out List<Patient> patients, false, 0, null);
                Dispatcher.InvokeIfRequired(() =>
                {
                    Patients.Clear();
                    Patients.AddRange(patients);
                    if (Patients != null) NumberOfPatients = Patients.Count.ToString();
                }, DispatcherPriority.DataBind);

                _canScroll = false;
            }
            catch (Exception ex)
            {
                s_log.ErrorFormat("PatientManagerControlsLibrary.ViewModel.PatientListControlViewModel.LoadAllPatients " + ex);
            }
        }
    }
}
