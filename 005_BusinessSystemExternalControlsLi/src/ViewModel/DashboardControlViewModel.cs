/*
 * View model behind an alert dashboard. It loads alerts from an IDashboardService through the
 * selected search option, drops alerts whose patient is not found, and re-sorts them by the
 * selected sort order. Selecting an alert marks it read and tries to switch the current patient to
 * the alert's patient. The session list is shown only when that switch succeeds and no module is
 * running, and then the alert's actions are highlighted in it. Many getters lazily build their
 * value and call setters, so reading a property can reload the list or raise change notifications.
 * Creating the session browser subscribes to business API events, which keep the list and patient
 * state in step until Dispose unsubscribes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Controls.SubControls;
using Privevex.Noah.BusinessAPI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BusinessSystemExternalControlsLibrary.Controls;


namespace BusinessSystemExternalControlsLibrary.ViewModel
{
    class DashboardControlViewModel : ViewModelBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Required service, checked for null in the constructor; almost every member reads it and
        /// its BusinessAPI.
        /// </summary>
        private IDashboardService _dashboardService;
        /// <summary>
        /// Optional control used only for action highlighting; every use is guarded by a null
        /// check, so a null control just skips highlighting.
        /// </summary>
        private BusinessSystemExternalControlsLibrary.Controls.SubControls.SessionListControl _sessionListControl;
        private int _languageId;
        /// <summary>
        /// True until SelectedAlertWrapper is read once; only that first read tries to pick an
        /// initial alert.
        /// </summary>
        private bool _isFirstShow = true;
        private ObservableCollection<SortOrderWrapper> _sortOrderWrappers;
        private SortOrderWrapper _selectedSortOrderWrapper;
        private ObservableCollection<SearchOptionsWrapper> _searchOptionsWrappers;
        private SearchOptionsWrapper _selectedSearchOptionsWrapper;
        private ObservableCollection<AlertWrapper> _alertWrappers;
        private AlertWrapper _selectedAlertWrapper;
        /// <summary>
        /// Starts collapsed, so the session list stays hidden until a patient switch succeeds.
        /// </summary>
        private Visibility _sessionListControlVisibility = Visibility.Collapsed;
        private Visibility _alertControlPanelVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts as default(Visibility), which in WPF is Visible, so the first SessionListCommand
        /// collapses the panel.
        /// </summary>
        private Visibility _sessionListControlPanelVisibility;
        private int _sessionListControlPanelColumn = 1;
        private ICommand _reassignAlertCommand;
        private ICommand _priorityCommand;
        private ICommand _sessionListCommand;
        private SessionBrowserControlViewModel _sessionBrowserControlViewModel;
        private ICommand _removeAlertCommand;
        private ICommand _openAlertUrlCommand;
        /// <summary>
        /// Cached icon for the URL button; the SelectedAlertWrapper setter resets it to null so the
        /// next read fetches the new alert's icon.
        /// </summary>
        private object _openAlertUrlIcon;
        /// <summary>
        /// Cached icon for the action or module button, reset the same way as _openAlertUrlIcon.
        /// </summary>
        private object _openAlertActionOrModuleIcon;
        private ICommand _openAlertActionOrModuleCommand;
        #endregion

        #region Constructors

        /// <summary>
        /// sessionListControl may be null; dashboardService may not.
        /// </summary>
        public DashboardControlViewModel(IDashboardService dashboardService, SessionListControl sessionListControl)
        {
            if (dashboardService == null)
            {
                throw new ArgumentNullException("dashboardService");
            }

            // Goes through the property setter, so PropertyChanged is raised for DashboardService
            // during construction.
            this.DashboardService = dashboardService;
            this._sessionListControl = sessionListControl;
        }
        #endregion

        #region Properties

        public IDashboardService DashboardService
        {
            set
            {
                if (value == _dashboardService)
                {
                    return;
                }
                _dashboardService = value;
                this.OnPropertyChanged("DashboardService");
            }
            get { return this._dashboardService; }
        }

        public int LanguageId
        {
            get
            {
                return this._languageId;
            }
            set
            {
                if (value == this._languageId)
                {
                    return;
                }
                this._languageId = value;
                this.OnPropertyChanged("LanguageId");
            }
        }

        /// <summary>
        /// Gets a list of availabled SortOrderWrapper, if it is not provided, default SortOrderWrappers is: RecentReverse, Lastname
        /// </summary>
        public ObservableCollection<SortOrderWrapper> SortOrderWrappers
        {
            set
            {
                if (value == this._sortOrderWrappers)
                {
                    return;
                }
                this._sortOrderWrappers = value;
                this.OnPropertyChanged("SortOrderWrappers");
            }
            get
            {
                // Built on first read when no list was assigned: index 0 is RecentReverse, which
                // the SelectedSortOrderWrapper getter uses as the default.
                if (_sortOrderWrappers == null)
                {
                    var lblRecent = DefaultConfigurationData.GetEmbeddedResourceByName("colMostRecent");
                    var lblLastnameFirstname = DefaultConfigurationData.GetEmbeddedResourceByName("fieldLastName");
                    _sortOrderWrappers = new ObservableCollection<SortOrderWrapper>();
                    _sortOrderWrappers.Add(new SortOrderWrapper(SortOrder.RecentReverse, lblRecent));
                    _sortOrderWrappers.Add(new SortOrderWrapper(SortOrder.Lastname, lblLastnameFirstname));
                }
                return _sortOrderWrappers;
            }
        }

        /// <summary>
        /// Gets or sets the SortOrderWrapper object to use when refreshing the Alerts list.
        /// </summary>
        public SortOrderWrapper SelectedSortOrderWrapper
        {
            get
            {
                // On first read, selects item 0 of SortOrderWrappers and raises the change from
                // inside the getter; assigning a list with no items would make this index throw.
                if (_selectedSortOrderWrapper == null)
                {
                    //default behaviour is to sort by most recent ordered by recently recieved
                    _selectedSortOrderWrapper = SortOrderWrappers[0];
                    OnPropertyChanged("SelectedSortOrderWrapper");
                }
                return _selectedSortOrderWrapper;
            }
            set
            {
                // The field is set before the switch so the switch reads the new value and the
                // getter's default branch is skipped.
                _selectedSortOrderWrapper = value;
                // Each case builds a new ObservableCollection in the chosen order and assigns it
                // to AlertWrappers, which raises AlertWrappers change; a sort order not listed
                // leaves the list untouched.
                switch (SelectedSortOrderWrapper.SortOrder)
                {
                    case SortOrder.Recent:
                        AlertWrappers = new ObservableCollection<AlertWrapper>(AlertWrappers.OrderBy(x => x.DashboardAlert.ReceivedUtc).ToList());
                        break;

                    case SortOrder.RecentReverse:
                        AlertWrappers = new ObservableCollection<AlertWrapper>(AlertWrappers.OrderByDescending(x => x.DashboardAlert.ReceivedUtc).ToList());
                        break;

                    case SortOrder.Lastname:
                        AlertWrappers = new ObservableCollection<AlertWrapper>(AlertWrappers.OrderByDescending(x => x.PatientLastname).ToList());
                        break;

                    case SortOrder.LastnameReverse:
                        AlertWrappers = new ObservableCollection<AlertWrapper>(AlertWrappers.OrderBy(x => x.PatientLastname).ToList());
                        break;
                }
                OnPropertyChanged("SelectedSortOrderWrapper");
            }
        }


        /// <summary>
        /// Gets a list of providers for available SearchOptions
        /// </summary>
        public ObservableCollection<SearchOptionsWrapper> SearchOptionsWrappers
        {
            get
            {
                if (_searchOptionsWrappers == null)
                {
                    var lblAllAlerts = DefaultConfigurationData.GetEmbeddedResourceByName("AllAlerts");
                    var lblMyAlerts = DefaultConfigurationData.GetEmbeddedResourceByName("MyAlerts");
                    var lblUnassignedAlerts = DefaultConfigurationData.GetEmbeddedResourceByName("UnassignedAlerts");
                    _searchOptionsWrappers = new ObservableCollection<SearchOptionsWrapper>();
                    _searchOptionsWrappers.Add(new SearchOptionsWrapper(new DashboardAlertSearchOptions(AlertAssignee.All), lblAllAlerts));
                    _searchOptionsWrappers.Add(new SearchOptionsWrapper(new DashboardAlertSearchOptions(AlertAssignee.MyUser), lblMyAlerts));
                    _searchOptionsWrappers.Add(new SearchOptionsWrapper(new DashboardAlertSearchOptions(AlertAssignee.Unassigned), lblUnassignedAlerts));
                }
                return _searchOptionsWrappers;
            }
            set
            {
                if (value == this._searchOptionsWrappers)
                {
                    return;
                }
                this._searchOptionsWrappers = value;
                this.OnPropertyChanged("SearchOptionsWrappers");
            }
        }

        /// <summary>
        /// Gets or sets the SearchOptionsWrapper object to use when refreshing the Alerts list (SearchOptionsWrapper at [0] from the SearchOptionsWrappers by default).
        /// </summary>
        public SearchOptionsWrapper SelectedSearchOptionsWrapper
        {
            get
            {
                // Goes through the setter, so the first read also clears AlertWrappers and raises
                // change notifications.
                if (_selectedSearchOptionsWrapper == null)
                {
                    this.SelectedSearchOptionsWrapper = this.SearchOptionsWrappers[0];
                }
                return _selectedSearchOptionsWrapper;
            }
            set
            {
                // The field must be set first: the setter reads SelectedAlertWrapper, which can
                // read AlertWrappers, which reads this getter again; with the field already set
                // that nested read returns at once instead of recursing.
                _selectedSearchOptionsWrapper = value;
                OnPropertyChanged("SelectedSearchOptionsWrapper");
                // The current selection is kept so it can be found again by GUID in the reloaded
                // list.
                var currentAlertWrapper = this.SelectedAlertWrapper;
                // Setting null makes the next AlertWrappers read rebuild the list from the service
                // with the new search options.
                AlertWrappers = null; //refreshes list
                if (currentAlertWrapper != null)
                {
                    // Reads AlertWrappers, which rebuilds it; if the selected alert is not in the
                    // new result, FirstOrDefault gives null and the selection is cleared, which
                    // collapses the session list.
                    this.SelectedAlertWrapper = this.AlertWrappers.FirstOrDefault(x => x.AlertGUID == currentAlertWrapper.AlertGUID);
                }
            }
        }


        /// <summary>
        /// Gets the list of Alerts that need to be displayed on the dashboard.
        /// </summary>
        public ObservableCollection<AlertWrapper> AlertWrappers
        {
            get
            {
                // Null means never loaded or cleared by SelectedSearchOptionsWrapper; the list is
                // then fetched from the service again.
                if (_alertWrappers == null)
                {
                    this._alertWrappers = new ObservableCollection<AlertWrapper>();
                    foreach (var dashboardAlert in this.DashboardService.GetAlerts(this.SelectedSearchOptionsWrapper.DashboardAlertSearchOptions))
                    {
                        var alertWrapper = new AlertWrapper(dashboardAlert, this.DashboardService);
                        // Alerts whose patient was not found are left out of the list.
                        if (alertWrapper.PatientFound)
                        {
                            this._alertWrappers.Add(alertWrapper);
                        }
                    }
                    // Assigning the property to itself runs the sort switch in its setter, which
                    // replaces _alertWrappers with a sorted copy; the field is already non-null
                    // here, so the nested AlertWrappers read does not reload. Example: three
                    // alerts received at 09:00, 11:00 and 10:00 come out 11:00, 10:00, 09:00 under
                    // the default RecentReverse.
                    this.SelectedSortOrderWrapper = this.SelectedSortOrderWrapper;
                }
                return _alertWrappers;
            }
            set
            {
                // Reference comparison, so a sorted copy always counts as a change and is
                // announced.
                if (value == this._alertWrappers)
                {
                    return;
                }
                this._alertWrappers = value;
                this.OnPropertyChanged("AlertWrappers");
            }
        }

        /// <summary>
        /// Applies business logic by cheking what Option to use to get the default selected AlertWrapper
        /// </summary>
        public AlertWrapper SelectedAlertWrapper
        {
            get
            {
                // Runs only on the very first read, and only if nothing was selected before it.
                if (_selectedAlertWrapper == null && _isFirstShow)
                {
                    //set exit patient ID immediately, otherwise exit patient ID is not set up correctly within dashboard control.
                    //This is key to making sure the business logic works properly when you start the dashboard control simply by making it visible with
                    //an exit patient loaded.
                    //One side effect is that exit patient ID could be wrong if the dashboard is visible while dashboard controls on multiple systems
                    //with different exit patients are visible.  However, other parts of the system act on patient change events, and hence wouldn't
                    //know about exit patients.  Therefore, such a usage wouldn't work correctly
                    this.DashboardService.ExitPatientID = this.DashboardService.BusinessAPI.CurrentPatient?.Id;
                    // First choice is the alert whose GUID matches the service's
                    // InitialSelectedAlertGUID; the setter call marks it read and switches
                    // patient.
                    this.SelectedAlertWrapper = this.AlertWrappers.FirstOrDefault(x => this.DashboardService.InitialSelectedAlertGUID == x.DashboardAlert.AlertGUID);
                    // Checks the field, not the property, because the property getter would skip
                    // this block anyway and return the same value.
                    if (_selectedAlertWrapper == null)
                    {
                        // Second choice is the first alert for the current patient's GUID; if
                        // there is none, the selection stays null.
                        this.SelectedAlertWrapper = this.AlertWrappers.FirstOrDefault(x => x.DashboardAlert.PatientGUID == this.DashboardService.BusinessAPI.CurrentPatient?.PatientGUID);
                    }
                }
                // Cleared on every read, so later reads never auto-select again, even after the
                // selection is set to null.
                _isFirstShow = false;
                return _selectedAlertWrapper;
            }
            set
            {
                // Setting the same alert again does nothing: no read marking, no patient switch,
                // no notifications.
                if (value == _selectedAlertWrapper)
                {
                    return;
                }
                _selectedAlertWrapper = value;

                if (_selectedAlertWrapper != null && !_selectedAlertWrapper.IsRead)
                {
                    // Set before the service call and restored if UpdateAlert returns false, so
                    // the flag matches what the service stored.
                    _selectedAlertWrapper.IsRead = true;
                    if (!this.DashboardService.UpdateAlert(_selectedAlertWrapper.DashboardAlert))
                    {
                        _selectedAlertWrapper.IsRead = false;
                    }
                }
                if (_selectedAlertWrapper != null)
                {               
                    // With a module running, the patient is not switched at all and the session
                    // list is hidden.
                    if (this.DashboardService.BusinessAPI.RunningModules.Count > 0)
                    {
                        //if a module is current, never show session list, because if a module
                        // is loaded, the chances are that it has not been exited.  Therefore
                        //the current patient will *not* be the exit patient, and therefore
                        //we should not show the session list.
                        this.SessionListControlVisibility = Visibility.Collapsed;
                    }
                    else
                    {  
                        int PatientIDE = 0;
                        // Switches the current patient to the alert's patient; only the
                        // Opened_Sucessfully result shows the session list. Any other result hides
                        // it.
                        if (this.DashboardService.BusinessAPI.SetCurrentPatientIDEx(this.DashboardService.GetPatientID(this.SelectedAlertWrapper.DashboardAlert.PatientGUID), out PatientIDE) == BusinessAPI.SwitchPatientRes.Opened_Sucessfully)
                        {
                            this.SessionListControlVisibility = Visibility.Visible;
                        }
                        else
                        {
                            this.SessionListControlVisibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    this.SessionListControlVisibility = Visibility.Collapsed;
                }

                // Runs for every selection change, including null; the first read of
                // SessionBrowserControlViewModel creates it and subscribes to business API events.
                this.SessionBrowserControlViewModel.Reload(); //restores default sort

                // Highlighting needs a control, a selected alert and a visible session list;
                // otherwise the browser is reloaded without highlights.
                if (_sessionListControl != null && _selectedAlertWrapper != null && this.SessionListControlVisibility == Visibility.Visible)
                {
                    // Direct highlights are the alert's ActionID and NotificationActionID, each
                    // added only when it has a value. Example: ActionID 12 and no notification
                    // action gives [12].
                    var actionIDsToHightLight = new List<int>();
                    if ((this.SelectedAlertWrapper.DashboardAlert.ActionID != null))
                    {
                        actionIDsToHightLight.Add((int)this.SelectedAlertWrapper.DashboardAlert.ActionID);
                    }
                    if ((this.SelectedAlertWrapper.DashboardAlert.NotificationActionID != null))
                    {
                        actionIDsToHightLight.Add((int)this.SelectedAlertWrapper.DashboardAlert.NotificationActionID);
                    }

                    var actionIDsInGrps = new List<int>();
                    // Group actions are looked up only for a group GUID that is present and not
                    // Guid.Empty.
                    if ((this._selectedAlertWrapper.DashboardAlert.Group != null))
                    {
                        if (this._selectedAlertWrapper.DashboardAlert.Group.Value != Guid.Empty)
                        {
                            actionIDsInGrps.AddRange(this.DashboardService.BusinessAPI.GetActionIDsFromDashboardGroup((Guid)this.SelectedAlertWrapper.DashboardAlert.Group.Value));
                        }
                    }
                    this._sessionListControl.HighLightActions(actionIDsToHightLight.ToArray(), actionIDsInGrps.ToArray());
                }

                // Clearing the cached icons makes their getters fetch icons for the new alert when
                // bindings re-read them.
                this.OpenAlertUrlIcon = null;
                this.OpenAlertActionOrModuleIcon = null;

                // Raises change for every property derived from the selection so bound controls
                // re-read them; several of those getters dereference SelectedAlertWrapper.
                this.OnPropertyChanged("SelectedAlertWrapper");
                this.OnPropertyChanged("AlertControlVisibility");
                this.OnPropertyChanged("ReverseAlertControlVisibility");
                this.OnPropertyChanged("SessionListControlVisibility");
                this.OnPropertyChanged("ReverseSessionListControlVisibility");
                this.OnPropertyChanged("OpenAlertUrlVisibility");
                this.OnPropertyChanged("OpenAlertActionOrModuleVisibility");
                this.OnPropertyChanged("IsOpenAlertUrlEnabled");
                this.OnPropertyChanged("IsOpenAlertActionOrModuleEnabled");
                this.OnPropertyChanged("SessionBrowserNotAvailableText");
            }
        }


        public Visibility AlertControlVisibility
        {
            get
            {
                // Hidden rather than Collapsed when nothing is selected, so the alert area keeps
                // its layout space.
                return (SelectedAlertWrapper == null) ? Visibility.Hidden : Visibility.Visible;
            }
        }
        public Visibility ReverseAlertControlVisibility
        {
            get { return this.ReverseVisibility(this.AlertControlVisibility); }
        }

        /// <summary>
        /// Maps Visible to Collapsed and both Hidden and Collapsed to Visible; for example, no
        /// selection gives AlertControlVisibility Hidden and ReverseAlertControlVisibility Visible.
        /// </summary>
        private Visibility ReverseVisibility(Visibility visibility)
        {
            if (visibility == Visibility.Visible)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public Visibility SessionListControlVisibility
        {
            get
            {
                return _sessionListControlVisibility;
            }
            set
            {
                // Raised before the equality check, so the text is re-read even when the
                // visibility does not change.
                this.OnPropertyChanged("SessionBrowserNotAvailableText"); //is a visibility trigger
                if (value == _sessionListControlVisibility)
                {
                    return;
                }
                _sessionListControlVisibility = value;
                this.OnPropertyChanged("SessionListControlVisibility");
                // The reverse property has no field of its own, so its change is raised here with
                // the source property.
                this.OnPropertyChanged("ReverseSessionListControlVisibility");
            }
        }

        public Visibility AlertControlPanelVisibility
        {
            get
            {
                return _alertControlPanelVisibility;
            }
            set
            {
                if (value == _alertControlPanelVisibility)
                {
                    return;
                }
                _alertControlPanelVisibility = value;
                OnPropertyChanged("AlertControlPanelVisibility");
            }
        }

        public Visibility ReverseSessionListControlVisibility
        {
            get
            {
                return ReverseVisibility(this.SessionListControlVisibility);
            }
        }

        public Visibility SessionListControlPanelVisibility
        {
            get
            {
                return this._sessionListControlPanelVisibility;
            }
            set
            {
                if (value == this._sessionListControlPanelVisibility)
                {
                    return;
                }
                this._sessionListControlPanelVisibility = value;
                this.OnPropertyChanged("SessionListControlPanelVisibility");
            }
        }

        public int SessionListControlPanelColumn
        {
            get
            {
                return this._sessionListControlPanelColumn;
            }
            set
            {
                if (value == _sessionListControlPanelColumn)
                {
                    return;
                }
                this._sessionListControlPanelColumn = value;
                this.OnPropertyChanged("SessionListControlPanelColumn");
            }
        }


        public ICommand ReassignAlertCommand
        {
            get
            {
                if (_reassignAlertCommand == null)
                {
                    _reassignAlertCommand = new DelegateCommand<object>(OnReassignAlertCommand);
                }
                return _reassignAlertCommand;
            }
        }

        /// <summary>
        /// Opens a modal user picker seeded with the alert's current assignee; only a true dialog
        /// result applies a change.
        /// </summary>
        private void OnReassignAlertCommand(object sender)
        {
            try
            {
                var userSelectionWindow = new UserSelectionWindow(this.DashboardService.GetUsers(),this.SelectedAlertWrapper.AssigneeUserID);
                bool? result = userSelectionWindow.ShowDialog();
                if (result == null ? false : result.Value)
                {
                    // The old assignee is kept so it can be restored if the service rejects the
                    // update.
                    int? oldID = this.SelectedAlertWrapper.AssigneeUserID;
                    this.SelectedAlertWrapper.AssigneeUserID = userSelectionWindow.AssigneeID; //update temporarily whilst updating
                    if (this.DashboardService.UpdateAlert(SelectedAlertWrapper.DashboardAlert))
                    {
                        // Stays null when the alert is now unassigned, so the shown name is
                        // cleared.
                        string userFullname = null;
                        string otherName;
                        if (this.SelectedAlertWrapper.AssigneeUserID.HasValue)
                        {
                            // Only the full name is used; the other name output is discarded.
                            this.DashboardService.GetUserFullname(this.SelectedAlertWrapper.AssigneeUserID.Value, out userFullname, out otherName);
                        }
                        this.SelectedAlertWrapper.UserFullname = userFullname;
                    }
                    else
                    {
                        this.SelectedAlertWrapper.AssigneeUserID = oldID;
                    }
                }

            }
            catch (Exception ex)
            {
                // Every command handler logs with its class and method name and rethrows, so the
                // exception still reaches the caller.
                log4net.l.log.ErrorFormat("{0}: {1}", $"{nameof(DashboardControlViewModel)}.{nameof(OnReassignAlertCommand)}", ex);
                throw;
            }
        }


        public ICommand PriorityCommand
        {
            get
            {
                if (_priorityCommand == null)
                {
                    _priorityCommand = new DelegateCommand<object>(OnPriorityCommand);
                }
                return _priorityCommand;
            }
        }

        private void OnPriorityCommand(object sender)
        {
            try
            {
                // Passes this view model as the command parameter to the selected alert's own
                // priority command; with no selection this throws and is logged.
                this.SelectedAlertWrapper.PriorityCommand.Execute(this); //delegate to AlertWrapper because of the multiple priorities
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("{0}: {1}", $"{nameof(DashboardControlViewModel)}.{nameof(OnPriorityCommand)}", ex);
                throw;
            }
        }

        public ICommand SessionListCommand
        {
            get
            {
                if (_sessionListCommand == null)
                {
                    _sessionListCommand = new DelegateCommand<object>(OnSessionListCommand);
                }
                return _sessionListCommand;
            }
        }

        private void OnSessionListCommand(object sender)
        {
            try
            {
                // Toggles the panel: Visible becomes Collapsed and any other value becomes
                // Visible.
                if (this.SessionListControlPanelVisibility == Visibility.Visible)
                {
                    this.SessionListControlPanelVisibility = Visibility.Collapsed;
                }
                else
                {
                    this.SessionListControlPanelVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("{0}: {1}", $"{nameof(DashboardControlViewModel)}.{nameof(OnSessionListCommand)}", ex);
                throw;
            }
        }

        public SessionBrowserControlViewModel SessionBrowserControlViewModel
        {
            get
            {
                // Created once, on first read; the private setter stores the field before the
                // following lines read the property again, so they reuse the instance instead of
                // recursing.
                if (_sessionBrowserControlViewModel == null)
                {
                    this.SessionBrowserControlViewModel = new SessionBrowserControlViewModel();
                    // The session browser is read-only here: data deletion and printing are off
                    // and viewing is on.
                    this.SessionBrowserControlViewModel.Init(this.DashboardService.BusinessAPI, canDeleteData: false, canPrintNoahRelatedActions: false, canViewNoahRelatedActions: true);
                    // Fast view calls go through this view model's pass-through methods to the
                    // dashboard service.
                    this.SessionBrowserControlViewModel.CreateFastViewWindowDelegate = CreateFastViewWindow;
                    this.SessionBrowserControlViewModel.GetIdsOfActionsWithFastViewDelegate = GetIdsOfActionsWithFastView;
                    this.SessionBrowserControlViewModel.ShowFastViews = true;

                    // The only subscription to business API events; it happens when the browser is
                    // first created, and Dispose removes it.
                    this.DashboardService.BusinessAPI.BusinessAPIEvent += BusinessAPI_BusinessAPIEvent;
                }
                return _sessionBrowserControlViewModel;
            }
            private set
            {
                if (value == _sessionBrowserControlViewModel)
                {
                    return;
                }
                _sessionBrowserControlViewModel = value;
                this.OnPropertyChanged("SessionBrowserControlViewModel");
            }
        }

        /// <summary>
        /// Keeps the alert list and session list in step with business API events; event types not
        /// listed are ignored.
        /// </summary>
        private void BusinessAPI_BusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            switch (arg.EventType)
            {
                case BusinessAPI.NOAHEventType.BARCODE_NOT_FOUND:
                    {
                        //first we need to work out if an alert was added that we should display in our list by checking against current search filter
                        DashboardAlert dashboardAlertToAdd = null;
                        // Runs the current search again and looks for an alert not yet in the
                        // list; if several are new, the last one enumerated is kept.
                        foreach (var dashboardAlert in this.DashboardService.GetAlerts(this.SelectedSearchOptionsWrapper.DashboardAlertSearchOptions))
                        {
                            if (this.AlertWrappers.All(x => x.AlertGUID != dashboardAlert.AlertGUID)) //check it doesn't already appear in the list
                            {
                                dashboardAlertToAdd = dashboardAlert;
                            }
                        }
                        // The collection is bound to the UI, so the insertion and reload run
                        // through the application dispatcher; InsertAlert also runs when nothing
                        // new was found, which still reloads the list.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this.InsertAlert(dashboardAlertToAdd);
                        });
                        
                    }
                    break;

                case BusinessAPI.NOAHEventType.DASHBOARDALERT_COMPLETED:
                    {
                        // Fetches the alerts still active for the current search options so the
                        // displayed list can be compared with them.
                        var dashboardAlerts = this.DashboardService.GetAlerts(this.SelectedSearchOptionsWrapper.DashboardAlertSearchOptions);

                        AlertWrapper alertWrapperToRemove = null;
                        // Finds a displayed alert that the service no longer returns; if several
                        // qualify, only the last one found is removed.
                        foreach (var alertWrapper in this.AlertWrappers)
                        {
                            if (dashboardAlerts.All(x => x.AlertGUID != alertWrapper.AlertGUID))
                            {
                                alertWrapperToRemove = alertWrapper; //just a dashboard alert not active (could have been completed or archived by another user)
                            }
                        }
                        if (alertWrapperToRemove != null)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                return this.AlertWrappers.Remove(alertWrapperToRemove);
                            });
                        }
                    }
                    break;

                case BusinessAPI.NOAHEventType.EXIT_PATIENT: //deliberate fall-through
                case BusinessAPI.NOAHEventType.PATIENT_SELECTED:
                case BusinessAPI.NOAHEventType.PATIENT_RESELECTED:
                case BusinessAPI.NOAHEventType.PATIENTERASED:
                case BusinessAPI.NOAHEventType.PATIENTMERGED:
                case BusinessAPI.NOAHEventType.MULTIPLE_BARCODE:
                case BusinessAPI.NOAHEventType.MULITPLE_BARCODE_SINGLE_ACTION:
                case BusinessAPI.NOAHEventType.UPDATED_NUMBER_OF_TESTS:
                case BusinessAPI.NOAHEventType.TEST_INCONSIST_EXIT:
                case BusinessAPI.NOAHEventType.TEST_INCONSIST_RES_GOTO_EXIT:
                    {
                        // Each of these patient-related events refreshes the exit patient ID from
                        // the business API's current patient, or null when there is none.
                        this.DashboardService.ExitPatientID = this.DashboardService.BusinessAPI.CurrentPatient?.Id;

                        if (this.SelectedAlertWrapper != null)
                        {
                            // Same rule as the SelectedAlertWrapper setter: a running module hides
                            // the session list; otherwise the alert's patient is opened and the
                            // result decides visibility.
                            if (this.DashboardService.BusinessAPI.RunningModules.Count > 0)
                            {
                                this.SessionListControlVisibility = Visibility.Collapsed;
                            }
                            else
                            {
                                int PatientIDE = 0;
                                if (this.DashboardService.BusinessAPI.SetCurrentPatientIDEx(this.DashboardService.GetPatientID(this.SelectedAlertWrapper.DashboardAlert.PatientGUID), out PatientIDE) == BusinessAPI.SwitchPatientRes.Opened_Sucessfully)
                                {
                                    this.SessionListControlVisibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.SessionListControlVisibility = Visibility.Collapsed;
                                }
                            }

                            //refresh session list to current patient with highlights
                            if (_sessionListControl != null && this.SessionListControlVisibility == Visibility.Visible)
                            {
                                // Unlike the setter, the browser is reloaded here only when the
                                // session list is shown and a control is present.
                                this.SessionBrowserControlViewModel.Reload();

                                var actionIDsToHightLight = new List<int>();
                                if ((this._selectedAlertWrapper.DashboardAlert.ActionID != null))
                                {
                                    actionIDsToHightLight.Add((int)this._selectedAlertWrapper.DashboardAlert.ActionID);
                                }
                                if ((this._selectedAlertWrapper.DashboardAlert.NotificationActionID != null))
                                {
                                    actionIDsToHightLight.Add((int)this._selectedAlertWrapper.DashboardAlert.NotificationActionID);
                                }

                                var actionIDsInGrps = new List<int>();
                                if ((this._selectedAlertWrapper.DashboardAlert.Group != null))
                                {
                                    if (this._selectedAlertWrapper.DashboardAlert.Group.Value != Guid.Empty)
                                    {
                                        actionIDsInGrps.AddRange(this.DashboardService.BusinessAPI.GetActionIDsFromDashboardGroup((Guid)this._selectedAlertWrapper.DashboardAlert.Group.Value));
                                    }
                                }

                                this._sessionListControl.HighLightActions(actionIDsToHightLight.ToArray(), actionIDsInGrps.ToArray());
                            }

                            // Both values are constant, but the change is raised so bindings
                            // re-read them after a patient event.
                            this.OnPropertyChanged("IsOpenAlertUrlEnabled");
                            this.OnPropertyChanged("IsOpenAlertActionOrModuleEnabled");
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// A null alert skips the add but still reloads.
        /// </summary>
        private void InsertAlert(DashboardAlert dashboardAlert)
        {
            if (dashboardAlert != null)
            {
                var newAlertWrapper = new AlertWrapper(dashboardAlert, this.DashboardService);
                this.AlertWrappers.Add(newAlertWrapper);
            }
            // Assigning the property to itself clears AlertWrappers and rebuilds it from the
            // service in the selected sort order, keeping the selected alert by GUID; the
            // collection the new wrapper was added to is replaced by the rebuilt one.
            this.SelectedSearchOptionsWrapper = this.SelectedSearchOptionsWrapper; //re-apply sort

        }

        /// <summary>
        /// Handed to the session browser as its fast view window factory; it passes the call
        /// through to the service.
        /// </summary>
        public IFastViewWindow CreateFastViewWindow()
        {
            return this.DashboardService.CreateFastViewWindow();
        }

        /// <summary>
        /// Returns whatever subset of the given action IDs the service reports as having a fast
        /// view.
        /// </summary>
        public Int32[] GetIdsOfActionsWithFastView(Int32[] actionIds)
        {
            return this.DashboardService.GetIdsOfActionsWithFastView(actionIds);
        }

        #region Now remove Alert
        public ICommand RemoveAlertCommand
        {
            get
            {
                if (_removeAlertCommand == null)
                {
                    _removeAlertCommand = new DelegateCommand<object>(OnRemoveAlertCommand);
                }
                return _removeAlertCommand;
            }
        }
        private void OnRemoveAlertCommand(object sender)
        {
            try
            {
                // Removes the alert from the list only when the service reports that archiving
                // succeeded; otherwise the list and selection stay as they are.
                if (DashboardService.ArchiveAlert(this.SelectedAlertWrapper.AlertGUID))
                {
                    AlertWrappers.Remove(this.SelectedAlertWrapper);
                    // Clearing the selection collapses the session list, reloads the session
                    // browser and raises all selection-dependent notifications.
                    this.SelectedAlertWrapper = null;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("{0}: {1}", $"{nameof(DashboardControlViewModel)}.{nameof(OnRemoveAlertCommand)}", ex);
                throw;
            }
        }

        #endregion

        #region Now Navigate to Alert URL
        public Visibility OpenAlertUrlVisibility
        {
            get
            {
                // Collapsed for a null, empty or whitespace-only URL, so the button only appears
                // when there is something to open.
                return string.IsNullOrWhiteSpace(this.SelectedAlertWrapper.DashboardAlert.Url) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public ICommand OpenAlertUrlCommand
        {
            get
            {
                if (_openAlertUrlCommand == null)
                {
                    _openAlertUrlCommand = new DelegateCommand<object>(OnOpenAlertUrlCommand);
                }
                return _openAlertUrlCommand;
            }
        }
        private void OnOpenAlertUrlCommand(object sender)
        {
            try
            {
                // Repeats the visibility check, so the command does nothing for an empty URL.
                if (!string.IsNullOrWhiteSpace(this.SelectedAlertWrapper.DashboardAlert.Url))
                {
                    // The service is told the alert's patient before the URL is opened.
                    this.DashboardService.PatientChanged(DashboardService.GetPatientID(this.SelectedAlertWrapper.DashboardAlert.PatientGUID));                   
                    this.DashboardService.OpenAlert(this.SelectedAlertWrapper.DashboardAlert,OpenAlertOption.Url);
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("{0}: {1}", $"{nameof(DashboardControlViewModel)}.{nameof(OnOpenAlertUrlCommand)}", ex);
                throw;
            }
        }
        #endregion

        #region Now Open Alert Action or Module
        public Visibility OpenAlertActionOrModuleVisibility
        {
            get
            {
                // Zero and null both count as "no ID". The button is hidden only when both the
                // action and the module are missing; for example ActionID 0 with ModuleID 5 is
                // Visible.
                if (this.SelectedAlertWrapper.DashboardAlert.ActionID==null || this.SelectedAlertWrapper.DashboardAlert.ActionID == 0)
                {
                    if (this.SelectedAlertWrapper.DashboardAlert.ModuleID == null || this.SelectedAlertWrapper.DashboardAlert.ModuleID == 0)
                    {
                        return Visibility.Collapsed;
                    }
                }
                return Visibility.Visible;
            }
        }
        public object OpenAlertUrlIcon
        {
            get
            {
                // No icon is produced while the URL button is hidden.
                if (this.OpenAlertUrlVisibility != Visibility.Visible)
                {
                    return null;
                }

                if (_openAlertUrlIcon == null)
                {
                   // The URL icon comes from the alert's IconUrl, with no action or module passed.
                   _openAlertUrlIcon = this.DashboardService.GetIcon(this.SelectedAlertWrapper.DashboardAlert.IconUrl, null, null);
                }

                //fallback on a default icon
                if (_openAlertUrlIcon == null)
                {
                    // Goes through the setter so bindings are notified of the fallback path; the
                    // path is a pack resource in this library's Icons folder.
                    this.OpenAlertUrlIcon = "/BusinessSystemExternalControlsLibrary;component/Icons/eye_blue.png";
                }

                return _openAlertUrlIcon;
            }
            set
            {
                _openAlertUrlIcon = value;
                this.OnPropertyChanged("OpenAlertUrlIcon");
            }
        }
        public object OpenAlertActionOrModuleIcon
        {
            get
            {
                // No icon is produced while the action or module button is hidden.
                if (this.OpenAlertActionOrModuleVisibility != Visibility.Visible)
                {
                    return null;
                }

                if (_openAlertActionOrModuleIcon == null)
                {
                    //get icon from action if it exists, otherwise get module instead
                    _openAlertActionOrModuleIcon = this.DashboardService.GetIcon(null, this.SelectedAlertWrapper.DashboardAlert.ActionID, this.SelectedAlertWrapper.DashboardAlert.ModuleID);
                    
                }

                //fallback on a default icon
                if (_openAlertActionOrModuleIcon == null)
                {
                    // Same fallback icon as the URL button, set through the setter so a change is
                    // raised.
                    this.OpenAlertActionOrModuleIcon = "/BusinessSystemExternalControlsLibrary;component/Icons/eye_blue.png";
                }
                return _openAlertActionOrModuleIcon;
            }
            set
            {
                _openAlertActionOrModuleIcon = value;
                this.OnPropertyChanged("OpenAlertActionOrModuleIcon");
            }
        }

        public ICommand OpenAlertActionOrModuleCommand
        {
            get
            {
                if (_openAlertActionOrModuleCommand == null)
                {
                    _openAlertActionOrModuleCommand = new DelegateCommand<object>(OnOpenAlertActionOrModuleCommand);
                }
                return _openAlertActionOrModuleCommand;
            }
        }
        private void OnOpenAlertActionOrModuleCommand(object sender)
        {
            try
            {
                // Opening is allowed only when the alert's patient is already the current patient;
                // nothing here switches the patient.
                int patientID = DashboardService.GetPatientID(this.SelectedAlertWrapper.DashboardAlert.PatientGUID);
                if (patientID == this.DashboardService.BusinessAPI.CurrentPatient?.Id)
                {
                    // An action takes precedence over a module; if both are missing or zero,
                    // nothing is opened and no message is shown.
                    if (this.SelectedAlertWrapper.DashboardAlert.ActionID != null && this.SelectedAlertWrapper.DashboardAlert.ActionID != 0)
                    {
                        this.DashboardService.PatientChanged(patientID);
                        this.DashboardService.OpenAlert(this.SelectedAlertWrapper.DashboardAlert, OpenAlertOption.Action);
                    }
                    else if (this.SelectedAlertWrapper.DashboardAlert.ModuleID != null && this.SelectedAlertWrapper.DashboardAlert.ModuleID != 0)
                    {
                        this.DashboardService.PatientChanged(patientID);
                        this.DashboardService.OpenAlert(this.SelectedAlertWrapper.DashboardAlert, OpenAlertOption.Module);
                    }
                }
                else if (this.DashboardService.BusinessAPI.RunningModules.Count > 0)
                {
                    var lblTitle = DefaultConfigurationData.GetEmbeddedResourceByName("CannotOpenModule");
                    string cont = DefaultConfigurationData.GetEmbeddedResourceByName("CannotOpenModuleBecauseAnotherPatient")
                        + Environment.NewLine + Environment.NewLine;

                    // Takes the names of every known module whose ModuleID matches a running
                    // module, one per line after two line breaks.
                    var modNames = this.DashboardService.BusinessAPI.Modules.Where(x => this.DashboardService.BusinessAPI.RunningModules.Select(y => y.ModuleID).Contains(x.ModuleID)).Select(z => z.Name);

                    cont += String.Join(Environment.NewLine, modNames);
                    CustomMessageBox.Show(cont, lblTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // The patient is not current and no module is running; this case is shown with
                    // the other-user message.
                    var lblTitle = DefaultConfigurationData.GetEmbeddedResourceByName("CannotOpenModule");
                    CustomMessageBox.Show(DefaultConfigurationData.GetEmbeddedResourceByName("CannotOpenModuleBecauseAnotherUser"), lblTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("{0}: {1}", $"{nameof(DashboardControlViewModel)}.{nameof(OnOpenAlertActionOrModuleCommand)}", ex);
                throw;
            }
        }
        #endregion

        public bool IsOpenAlertUrlEnabled
        {
            get
            {
                // Constant true; the enabled state is not derived from the selection.
                return true;
            }
        }

        public bool IsOpenAlertActionOrModuleEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a description of why the session list is not available. Empty string if no alert is selected.
        /// </summary>
        public string SessionBrowserNotAvailableText
        {
            get
            {
                try
                {
                    string text = "";
                    // No selection leaves the text as an empty string.
                    if (this.SelectedAlertWrapper != null)
                    {
                        int dashAlertPatID = DashboardService.GetPatientID(this.SelectedAlertWrapper.DashboardAlert.PatientGUID);
                        // The alert's patient is already current, so the module message is used,
                        // followed by the running module names.
                        if (dashAlertPatID == this.DashboardService.BusinessAPI.CurrentPatient?.Id)
                        {
                            text = DefaultConfigurationData.GetEmbeddedResourceByName("CannotViewSessionListBecauseModule") + Environment.NewLine + Environment.NewLine;
                            var modNames = this.DashboardService.BusinessAPI.Modules.Where(x => this.DashboardService.BusinessAPI.RunningModules.Select(y => y.ModuleID).Contains(x.ModuleID)).Select(z => z.Name);

                            text += String.Join(Environment.NewLine, modNames);
                        }
                        else if (this.DashboardService.BusinessAPI.RunningModules.Count > 0)
                        {
                            text = DefaultConfigurationData.GetEmbeddedResourceByName("CannotViewSessionListBecauseAnotherPatient") + Environment.NewLine + Environment.NewLine;
                            var modNames = this.DashboardService.BusinessAPI.Modules.Where(x => this.DashboardService.BusinessAPI.RunningModules.Select(y => y.ModuleID).Contains(x.ModuleID)).Select(z => z.Name);

                            text += String.Join(Environment.NewLine, modNames);
                        }
                        else
                        {
                            // Another patient is current and nothing is running, so only the
                            // other-user message is shown.
                            text = DefaultConfigurationData.GetEmbeddedResourceByName("CannotViewSessionListBecauseAnotherUser");
                        }
                    }
                    return text;
                }
                catch (Exception ex)
                {
                    log4net.l.log.ErrorFormat("{0}: {1}", $"{nameof(DashboardControlViewModel)}.{nameof(SessionBrowserNotAvailableText)}", ex);
                    throw;
                }
            }
        }


        #endregion

        #region Implement IDisposable

        /// <summary>
        /// Detaches the event handler attached when the session browser view model was created, so
        /// business API events no longer reach this instance.
        /// </summary>
        public void Dispose()
        {
            this.DashboardService.BusinessAPI.BusinessAPIEvent -= BusinessAPI_BusinessAPIEvent;
        }
        #endregion
    }
}
