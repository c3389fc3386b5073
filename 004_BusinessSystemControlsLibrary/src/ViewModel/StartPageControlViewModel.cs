/*
 * Drives a start page with two parts: a list of up to twenty recent patients for one user, and a
 * list of the user's unresolved alerts. Recent patients are loaded by posting work to the UI
 * dispatcher, and a selection in that list is passed on as ActivePatientChanged. Alerts are built
 * lazily from the dashboard service the first time AlertWrappers is read. They are rebuilt through
 * ReloadAlerts whenever the business API reports data, exam, result or alert changes. While the
 * page is hidden, that rebuild is deferred through _alertReloadNeeded until IsVisible turns true.
 * StartPageWith switches the layout properties between two fixed sets of values.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using BusinessSystemExternalControlsLibrary;
using log4net;
using PatientManagerServer;
using CommonControlsLibrary.Model;

using HO = Privevex.Noah.BusinessAPI;
using CommonControlsLibrary;

namespace BusinessSystemControlsLibrary.ViewModel
{
    public class StartPageControlViewModel : ViewModelBase
    {
        #region Delegate

        /// <summary>
        /// Invoked from the SelectedAlertWrapper setter with the GUID of the picked alert.
        /// </summary>
        public delegate void OpenDashboardDelegate(Guid? selectedAlertGUID);
        /// <summary>
        /// Raised by MoreRecentPatientsCommand with this instance as the sender and null as the
        /// second argument.
        /// </summary>
        public event Action<object, object> MoreRecentPatients;
        #endregion

        #region Member

        private readonly PatientManager _patientManager;
        private int _userID;
        int _startPageWith = 650;
        /// <summary>
        /// Upper bound on recent patients. It is passed to GetPatientSorted and also enforced with
        /// Take, so at most 20 are shown even if more come back.
        /// </summary>
        int recentPatientCount = 20;
        private const string _columnsToDisplay = "ID,FirstName,LastName";

        private bool _showAllPatientByDefault;
        private Visibility _collapsRecentPatients;
        private int _columnSpan;
        private int _rowStart;
        private ICommand _moreRecentPatientsCommand;
        private int _highlightedIndex;
        private object _newsPathOrUrl;
        private bool _isOnline;
        private ThreadSafeObservableCollection<Patient> _recentPatients;
        private HorizontalAlignment _alignement;
        private OpenDashboardDelegate OpenDashboard;
        private IDashboardService _dashboardService;
        private bool _isVisible = true;
        private ObservableCollection<AlertWrapper> _alertWrappers;
        private AlertWrapper _selectedAlertWrapper;
        /// <summary>
        /// Set when alert data may be stale while the page is hidden. ReloadAlerts clears it, and
        /// IsVisible checks it when the page is shown again.
        /// </summary>
        private bool _alertReloadNeeded;
        #endregion

        #region Member
        public Action<object> ScrollBarValueChangedAction { get; private set; }
        public Action<object> RecentPatientsSelectionChangedAction { get; private set; }

        public ICommand MoreRecentPatientsCommand
        {
            get
            {
                if (_moreRecentPatientsCommand == null)
                {
                    _moreRecentPatientsCommand = new DelegateCommand<object>(param => this.OnMoreRecentPatientsCommand(param), false);
                }

                return _moreRecentPatientsCommand;
            }
        }
        public int HighlightedIndex
        {
            get { return _highlightedIndex; }
            set
            {
                if (_highlightedIndex != value)
                {
                    _highlightedIndex = value;
                    OnPropertyChanged("HighlightedIndex");
                }
            }
        }

        public PatientManagerStyleProperties StyleProperties { get; set; }

        public object NewsPathOrUrl
        {
            get { return _newsPathOrUrl; }
            set
            {
                if (_newsPathOrUrl != value)
                {
                    _newsPathOrUrl = value;
                    OnPropertyChanged("NewsPathOrUrl");
                }
            }

        }

        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                if (_isOnline != value)
                {
                    _isOnline = value;
                    OnPropertyChanged("IsOnline");
                }
            }

        }
        public ThreadSafeObservableCollection<Patient> RecentPatients
        {
            get
            {
                return _recentPatients;
            }
            set
            {
                if (_recentPatients != value)
                {
                    _recentPatients = value;
                    OnPropertyChanged("RecentPatients");
                }

            }
        }

        /// <summary>
        /// Every assignment, even of the same width, recomputes the layout and notifies. Until this
        /// is first set, the layout properties keep their defaults (Visible, 0, 0, Left), which
        /// differ from the 650 branch only in ColumnStart.
        /// </summary>
        public int StartPageWith
        {
            get { return _startPageWith; }
            set
            {
                _startPageWith = value;
                SetValuesForControl();
                this.OnPropertyChanged("StartPageWith");
            }
        }
        /// <summary>
        /// A width of exactly 650 shows the recent-patient list with ColumnStart 1, ColumnSpan 0
        /// and left alignment. Any other width, for example 651 or 900, collapses the list, spans 2
        /// columns starting from column 0 and centres the content.
        /// </summary>
        void SetValuesForControl()
        {
            if (StartPageWith == 650)
            {
                this.CollapsRecentPatients = Visibility.Visible;
                this.ColumnSpan = 0;
                this.ColumnStart = 1;
                this.Alignement = HorizontalAlignment.Left;
            }
            else
            {
                this.CollapsRecentPatients = Visibility.Collapsed;
                this.ColumnSpan = 2;
                this.ColumnStart = 0;
                this.Alignement = HorizontalAlignment.Center;
            }
        }
        public HorizontalAlignment Alignement
        {
            get { return _alignement; }
            set
            {
                _alignement = value;
                this.OnPropertyChanged("Alignement");
            }
        }

        public bool ShowAllPatientByDefault
        {
            get { return _showAllPatientByDefault; }
            set
            {
                _showAllPatientByDefault = value;
                this.OnPropertyChanged("ShowAllPatientByDefault");
            }
        }

        public Visibility CollapsRecentPatients
        {
            get { return _collapsRecentPatients; }
            set
            {
                _collapsRecentPatients = value;
                this.OnPropertyChanged("CollapsRecentPatients");
            }
        }

        public int ColumnSpan
        {
            get { return _columnSpan; }
            set
            {
                _columnSpan = value;
                this.OnPropertyChanged("ColumnSpan");
            }
        }
        public int ColumnStart
        {
            get { return _rowStart; }
            set
            {
                _rowStart = value;
                this.OnPropertyChanged("ColumnStart");
            }
        }
        #endregion

        #region Events

        public event PMActivePatientChanged ActivePatientChanged;
        #endregion

        #region Construction
        /// <summary>
        /// patientManager is used by LoadPatients, which is started here before the
        /// dashboardService check. businessApi must not be null because its event is subscribed to
        /// directly, and that event then drives alert reloads.
        /// </summary>
        public StartPageControlViewModel(PatientManager patientManager, int userID, IDashboardService dashboardService, OpenDashboardDelegate openDashboardDelegate, HO.BusinessAPI businessApi)
        {
            this.HighlightedIndex = -1;
            _userID = userID;
            _patientManager = patientManager;
            this.RecentPatientsSelectionChangedAction = new Action<object>(this.OnRecentPatientsSelectionChangedAction);
            this.RecentPatients = new ThreadSafeObservableCollection<Patient>();
            LoadPatients();
            if (dashboardService == null)
            {
                throw new ArgumentNullException("dashboardService");
            }

            this.DashboardService = dashboardService;
            this.OpenDashboard = openDashboardDelegate;
            businessApi.BusinessAPIEvent += BusinessApi_BusinessAPIEvent;
        }


        #endregion

        #region Methods

        /// <summary>
        /// The new thread only posts the load to the UI dispatcher with BeginInvoke.
        /// GetPatientSorted, Clear and AddRange therefore all run later on the UI thread, and the
        /// caller returns at once. The try block covers only creating and starting the thread, so
        /// exceptions inside the posted action are raised on the dispatcher and not caught here.
        /// </summary>
        public void LoadPatients()
        {
            try
            {
                Action recentPatientsDataLoad = new Action(() =>
                {
                    List<Patient> patients;
                    _patientManager.GetPatientSorted(recentPatientCount, 0, _columnsToDisplay, "", out patients, true, _userID, null);
                    var recentPatients = patients.Take(recentPatientCount).ToList();
                    // Clear followed by AddRange replaces the contents of the same collection
                    // instance, so bindings to RecentPatients keep working without a property
                    // change.
                    RecentPatients.Clear();
                    RecentPatients.AddRange(recentPatients);
                });
                Thread threadLoadData = new Thread(new ThreadStart(() =>
                {
                    Application.Current.Dispatcher.BeginInvoke(recentPatientsDataLoad);
                }));
                threadLoadData.Start();
            }
            catch (Exception ex) { l.log.ErrorFormat("BusinessSystemControlsLibrary.ViewModel.StartPageControlViewModel.LoadAllPatients " + ex); }
        }

        /// <summary>
        /// An argument that is not a Patient becomes null through as, and the event is still raised
        /// with those args.
        /// </summary>
        private void OnRecentPatientsSelectionChangedAction(object obj)
        {
            PatientManagerEventArgs args = new PatientManagerEventArgs(obj as Patient);
            this.RaiseActivePatientChanged(args);
        }


        #endregion

        #region Raise Event

        private void RaiseActivePatientChanged(PatientManagerEventArgs args)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            PMActivePatientChanged tmp = this.ActivePatientChanged;
            if (tmp != null)
            {
                tmp(this, args);
            }
        }
        #endregion

        #region Commands
        private void OnMoreRecentPatientsCommand(Object obj)
        {
            // Handler exceptions are caught and logged here instead of reaching the command
            // caller.
            try
            {
                if (this.MoreRecentPatients != null)
                {
                    MoreRecentPatients(this, null);
                }
            }
            catch (Exception ex) { l.log.ErrorFormat("BusinessSystemControlsLibrary.ViewModel.StartPageControlViewModel.LoadAllPatients " + ex); }
        }
        #endregion

        #region New Alert Notifications

        public IDashboardService DashboardService
        {
            get { return _dashboardService; }
            set
            {
                if (value == _dashboardService)
                {
                    return;
                }
                _dashboardService = value;
                this.OnPropertyChanged("DashboardService");
            }
        }

        /// <summary>
        /// Reading this builds the alert list through the AlertWrappers getter if it has not been
        /// loaded yet.
        /// </summary>
        public Visibility RecentAlertNotificationsVisibility
        {
            get
            {
                return this.AlertWrappers.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        public ObservableCollection<AlertWrapper> AlertWrappers
        {
            get
            {
                // Lazy load: alerts matching the MyUnresolved option are fetched and wrapped. A
                // wrapper is kept only when it found its patient.
                if (_alertWrappers == null)
                {

                    _alertWrappers = new ObservableCollection<AlertWrapper>();

                    var alerts = this.DashboardService.GetAlerts(new HO.DashboardAlertSearchOptions(HO.AlertAssignee.MyUnresolved));

                    foreach (var alert in alerts)
                    {
                        var wrapper = new AlertWrapper(alert, this.DashboardService);

                        if (wrapper.PatientFound)
                        {
                            _alertWrappers.Add(wrapper);
                        }
                    }

                    // Assigning through the setter swaps in a new collection sorted by
                    // ReceivedUtc, newest first. It raises notifications for both AlertWrappers
                    // and RecentAlertNotificationsVisibility, and the getter then returns that
                    // sorted instance.
                    this.AlertWrappers = new ObservableCollection<AlertWrapper>(_alertWrappers.OrderByDescending(x => x.DashboardAlert.ReceivedUtc).ToList());
                }

                return _alertWrappers;
            }
            set
            {
                if (value == _alertWrappers)
                {
                    return;
                }
                _alertWrappers = value;
                this.OnPropertyChanged("AlertWrappers");
                this.OnPropertyChanged("RecentAlertNotificationsVisibility");
            }
        }

        public AlertWrapper SelectedAlertWrapper
        {
            get
            {
                return _selectedAlertWrapper;
            }
            set
            {

                // This is a reference check. Because the field is reset to null after each pick,
                // choosing the same alert again still gets through.
                if (value == _selectedAlertWrapper)
                {
                    return;
                }

                _selectedAlertWrapper = value;

                if (this.SelectedAlertWrapper != null)
                {
                    // A non-null pick opens the dashboard for that alert. A null assignment skips
                    // this step but still notifies and reloads.
                    this.OpenDashboard.Invoke(this.SelectedAlertWrapper.AlertGUID);
                }

                this.OnPropertyChanged("SelectedAlertWrapper");
                // Cleared without a notification so the selection acts as a one-shot trigger. The
                // reload below then replaces the list the selected item came from.
                _selectedAlertWrapper = null;

                this.ReloadAlerts();

            }
        }

        /// <summary>
        /// Runs synchronously on the UI dispatcher, so it can be called from the business API event
        /// thread, and the caller waits until the rebuild finishes. Setting the list to null and
        /// then reading the property forces the getter's lazy load, which assigns and notifies the
        /// rebuilt sorted list. The outer assignment then matches the stored value and returns
        /// early.
        /// </summary>
        private void ReloadAlerts()
        {

            Application.Current.Dispatcher.Invoke
                (
                     () =>
                     {
                         this.AlertWrappers = null;
                         this.AlertWrappers = this.AlertWrappers;
                         _alertReloadNeeded = false;
                     }
                );

        }

        public bool IsVisible
        {
            get { return _isVisible; }
            // A pending reload runs only when the value is set to true. Setting false just records
            // the value, and no change notification is raised.
            set
            {
                _isVisible = value;

                if (_isVisible && _alertReloadNeeded)
                {
                    this.ReloadAlerts();
                }

            }
        }

        public void AlertUpdated(Guid alertGUID, bool wasArchived)
        {
            // The list is marked stale first, so if the page is hidden the next IsVisible = true
            // rebuilds it. When the page is visible, the reload runs now and clears the flag.
            _alertReloadNeeded = true;

            if (_isVisible)
            {
                this.ReloadAlerts();
            }

        }

        public void RefreshAlerts()
        {
            // Caches are cleared before the reload, so the getter's next GetAlerts call starts
            // from cleared caches.
            this.DashboardService.ClearCaches();
            _alertReloadNeeded = true;

            if (_isVisible)
            {
                this.ReloadAlerts();
            }
        }

        private void BusinessApi_BusinessAPIEvent(HO.IBusinessAPIEventArg arg)
        {
            // Each listed data, exam, result and alert event clears the service caches. It then
            // reloads immediately when the page is visible, or marks a pending reload when it is
            // hidden. Every other event type is ignored.
            switch (arg.EventType)
            {
                case HO.BusinessAPI.NOAHEventType.DataReceived:
                case HO.BusinessAPI.NOAHEventType.DataSent:
                case HO.BusinessAPI.NOAHEventType.ExamModified:
                case HO.BusinessAPI.NOAHEventType.NewResultPosted:
                case HO.BusinessAPI.NOAHEventType.ExamResultsModified:
                case HO.BusinessAPI.NOAHEventType.ResultDeleted:
                case HO.BusinessAPI.NOAHEventType.AlertAssigned:
                case HO.BusinessAPI.NOAHEventType.AlertReceived:
                case HO.BusinessAPI.NOAHEventType.AlertClosed:
                case HO.BusinessAPI.NOAHEventType.AlertReopened:
                case HO.BusinessAPI.NOAHEventType.AlertArchived:


                    this.DashboardService.ClearCaches();

                    if (_isVisible)
                    {
                        this.ReloadAlerts();
                    }
                    else
                    {
                        _alertReloadNeeded = true;
                    }

                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
