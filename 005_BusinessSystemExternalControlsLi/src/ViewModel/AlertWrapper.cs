/*
 * Wraps a DashboardAlert so that binding code can read it, and adds patient and assignee names
 * that the constructor looks up once through IDashboardService. Most setters write straight to the
 * wrapped alert and raise PropertyChanged without saving anything. PriorityCommand is the
 * exception: it switches the priority, saves it with UpdateAlert, and puts the old value back if
 * the service reports failure. The two smaller classes each pair a search option or a sort order
 * with editable display text.
 */
using System;
using Privevex.Noah.BusinessAPI;

namespace BusinessSystemExternalControlsLibrary.ViewModel
{
  
    /// <summary>
    /// A wrapper around a PRIVEVEX Noah DashboardAlert object.
    /// This wrapper implements additional properties which are needed when the DashboardAlert is included in Noah APIs for
    /// display in the Alert Viewer Control, the DashboardAlert Details control, or the Alert Dashboard.
    /// </summary>
    internal class AlertWrapper : ViewModelBase 
    {
        /// <summary>
        /// Only OnPriorityCommand writes to this logger.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(AlertWrapper));

        /// <summary>
        /// Stored so that OnPriorityCommand can call UpdateAlert after construction; the name
        /// lookups use the constructor parameter instead.
        /// </summary>
        private IDashboardService _dashboardService;
        /// <summary>
        /// The three patient name parts are filled once, through out parameters in the constructor,
        /// and never refreshed.
        /// </summary>
        private string _patientFirstname;
        private string _patientMiddlename;
        private string _patientLastname;
        /// <summary>
        /// Stays null when the alert has no assignee; the UserFullname getter then shows
        /// "Unassigned".
        /// </summary>
        private string _userFullname;
        private string _userInitials;
        private System.Windows.Input.ICommand _priorityCommand;

        public AlertWrapper(DashboardAlert dashboardAlert, IDashboardService dashboardService)
        {
            DashboardAlert = dashboardAlert;
            _dashboardService = dashboardService;
            // The language requires the out parameters to be assigned on return, so the name
            // fields are set even when the lookup reports no patient.
            PatientFound = dashboardService.GetPatientname(DashboardAlert, out _patientFirstname, out _patientMiddlename, out _patientLastname);
            // The null check prevents the nullable cast below from throwing
            // InvalidOperationException for an unassigned alert.
            if (DashboardAlert.AssigneeUserID != null)
            {
                dashboardService.GetUserFullname((int) DashboardAlert.AssigneeUserID, out _userFullname, out _userInitials);
            }
        }

        //
        // These Properties come from a DashboardAlert object
        public bool PatientFound { get; private set; }

        public Guid AlertGUID
        {
            get { return DashboardAlert.AlertGUID; }
        }

        public int? AssigneeUserID
        {
            get { return DashboardAlert.AssigneeUserID; }
            // Changes only the in-memory alert; nothing is sent to the service here.
            set
            {
                DashboardAlert.AssigneeUserID = value;
                OnPropertyChanged("AssigneeUserID");
            }
        }
        internal DashboardAlert DashboardAlert { get; private set; }

        //
        // These Properties are initialized from a User Service object or Patient Service object
        //
        public string PatientFirstname
        {get { return _patientFirstname; } }
        public string PatientMiddlename
        {get { return _patientMiddlename; } }
        public string PatientLastname
        { get { return _patientLastname; }}

        //
        // These properties are convenience properties, derived from theother properties
        //
        public string PatientFullname
        {
            get
            {
                // Blank parts are skipped. For example, "Ann", "  ", "Lee" gives "Ann Lee", while
                // a blank first name with "Lee" as last name gives " Lee" with a leading space.
                return
                    (String.IsNullOrWhiteSpace(PatientFirstname) ? "" : PatientFirstname) +
                    (String.IsNullOrWhiteSpace(PatientMiddlename) ? "" : " " + PatientMiddlename) +
                    (String.IsNullOrWhiteSpace(PatientLastname) ? "" : " " + PatientLastname);
            }
        }

        public string UserFullname
        {
            get
            {
                return String.IsNullOrWhiteSpace(_userFullname) ? "Unassigned" : _userFullname;
            }
            // Changes only the display name; _userInitials and AssigneeUserID keep their values.
            set
            {
                _userFullname = value;
                OnPropertyChanged("UserFullname");
            }
        }

        public string UserInitials
        {
            get
            {
                return _userInitials;
            }
        }
        public string TimeReceived
        {
            get
            {
                // ToLocalTime treats a DateTime whose Kind is Unspecified as UTC, and the text
                // uses the current culture's format.
                DateTime dateTime = DashboardAlert.ReceivedUtc;
                dateTime = dateTime.ToLocalTime();
                return dateTime.ToString();
            }
        }

        public string DateReceived
        {
            get
            {
                DateTime dateTime = DashboardAlert.ReceivedUtc;
                dateTime = dateTime.ToLocalTime();
                return dateTime.ToShortDateString();
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged but does not save; OnPriorityCommand is the path that
        /// persists a change.
        /// </summary>
        public Priority Priority
        {
            get { return DashboardAlert.Priority; }
            set
            {
                DashboardAlert.Priority = value;
                OnPropertyChanged("Priority");
            }
        }

        /// <summary>
        /// Maps each known category name to the embedded resource with the same key, and
        /// "Undefined" to an empty string. Any other value throws, so a binding that reads this
        /// property fails for a category not listed here.
        /// </summary>
        public string CategoryAsText
        {
            get
            {
                switch (DashboardAlert.Category)
                {
                    case "Undefined":
                        return "";
                    case "RemoteFittingStatus":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("RemoteFittingStatus");
                    case "HearingPerformance":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("HearingPerformance");
                    case "UsageStatus":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("UsageStatus");
                    case "DevicePerformance":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("DevicePerformance");
                    case "Message":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("Message");
                    case "RequestForAssistance":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("RequestForAssistance");
                    case "SoundQuality":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("SoundQuality");
                    case "Satisfaction":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("Satisfaction");
                    case "Other":
                        return Implementation.DefaultConfigurationData.GetEmbeddedResourceByName("Other");
                    default:
                        throw new Exception("Unknown category: " + DashboardAlert.Category);
                }
            }
        }
       
        public string Description
        {
            get { return DashboardAlert.Description; }
        }

        public bool IsRead
        {
            get { return DashboardAlert.IsRead; }
            set
            {
                DashboardAlert.IsRead = value;
                OnPropertyChanged("IsRead");
            }
        }
        /// <summary>
        /// Created on first read; later reads return the same command instance.
        /// </summary>
        public System.Windows.Input.ICommand PriorityCommand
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
                Priority oldPriority = Priority;
                // A toggle: Priority1 becomes Priority2, and any other value becomes Priority1.
                // The value is written to the alert directly, so no notification is raised yet.
                DashboardAlert.Priority = Priority == Priority.Priority1 ? Priority.Priority2 : Priority.Priority1;
                // UpdateAlert receives the alert that already carries the new priority;
                // PropertyChanged is raised only once the service reports success.
                if (_dashboardService.UpdateAlert(DashboardAlert))
                {
                    OnPropertyChanged("Priority");
                }
                else
                {
                    // Goes through the property setter, so the restored value also raises
                    // PropertyChanged.
                    Priority = oldPriority;
                }
            }
            catch (Exception e)
            {
                // If UpdateAlert throws, the switched priority stays on the alert with no
                // notification; the exception is logged and rethrown.
                Log.ErrorFormat("AlertWrapper.OnPriorityCommand: {0}", e);
                throw;
            }
        }

    }

    /// <summary>
    /// A wrapper around a PRIVEVEX DashboardAlertSearchOptions, with a user-readable description.
    /// To be used as a user entry in a drop-down list.
    /// </summary>
    internal class SearchOptionsWrapper : ViewModelBase
    {
        /// <summary>
        /// Holds a search option with its text for one entry in a drop-down list.
        /// </summary>
        public SearchOptionsWrapper(DashboardAlertSearchOptions dashboardAlertSearchOptions, string description)
        {
            DashboardAlertSearchOptions = dashboardAlertSearchOptions;
            Description = description;
        }

        internal DashboardAlertSearchOptions DashboardAlertSearchOptions { get; private set; }
        /// <summary>
        /// The text can be changed later; the wrapped options are fixed once the object is
        /// constructed.
        /// </summary>
        public string Description { get; set; }

    }

    /// <summary>
    /// Works the same way as SearchOptionsWrapper, but for a SortOrder value.
    /// </summary>
    internal class SortOrderWrapper : ViewModelBase
    {
        public SortOrderWrapper(SortOrder sortOrder, string description)
        {
            SortOrder = sortOrder;
            Description = description;
        }

        internal SortOrder SortOrder { get; private set; }
        public string Description { get; set; }
    }

}
