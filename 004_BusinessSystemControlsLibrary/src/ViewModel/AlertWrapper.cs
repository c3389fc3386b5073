/*
 * Wraps a DashboardAlert for binding in a view. It looks up the patient's and the assignee's names
 * through IDashboardService once, at construction, and exposes the alert's fields as display-ready
 * properties. Setters write straight into the wrapped alert and raise change notifications.
 * PriorityCommand toggles the priority and saves it through the same service, rolling back if the
 * service reports failure.
 */
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.ViewModel;

using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using log4net;
using System;
using System.Windows.Input;

namespace BusinessSystemControlsLibrary.ViewModel
{
    public class AlertWrapper : ViewModelBase
    {
        private IDashboardService _dashboardService;
        private string _patientFirstname;
        private string _patientMiddlename;
        private string _patientLastname;
        private string _userFullname;
        private string _userInitials;
        private ICommand _priorityCommand;

        /// <summary>
        /// Names are fetched only here, so later changes to the patient or assignee are not
        /// reflected. The assignee lookup runs only when AssigneeUserID has a value; otherwise the
        /// user name fields stay null.
        /// </summary>
        public AlertWrapper(DashboardAlert dashboardAlert, IDashboardService dashboardService)
        {
            DashboardAlert = dashboardAlert;
            _dashboardService = dashboardService;
            // PatientFound keeps the boolean that the service returns for the patient lookup.
            PatientFound = dashboardService.GetPatientname(DashboardAlert,
                                        out _patientFirstname,
                                        out _patientMiddlename,
                                        out _patientLastname);

            if (DashboardAlert.AssigneeUserID.HasValue)
            {
                dashboardService.GetUserFullname(DashboardAlert.AssigneeUserID.Value,
                                                 out _userFullname,
                                                 out _userInitials);
            }
        }

        public bool PatientFound
        {
            get;
            private set;
        }

        public Guid AlertGUID { get { return DashboardAlert.AlertGUID; } }

        /// <summary>
        /// Setting this changes only the in-memory alert. It does not call the service and does not
        /// refresh UserFullname or UserInitials.
        /// </summary>
        public int? AssigneeUserID
        {
            get { return DashboardAlert.AssigneeUserID; }
            set
            {
                DashboardAlert.AssigneeUserID = value;
                OnPropertyChanged("AssigneeUserID");
            }
        }

        internal DashboardAlert DashboardAlert
        {
            get;
            private set;
        }

        public string PatientFirstname { get { return _patientFirstname; } }
        public string PatientMiddlename { get { return _patientMiddlename; } }
        public string PatientLastname { get { return _patientLastname; } }
        /// <summary>
        /// Blank parts are dropped and the rest joined with single spaces, so first "Ann", a blank
        /// middle name and last "Lee" give "Ann Lee".
        /// </summary>
        public string PatientFullname
        {
            get
            {
                return (string.IsNullOrWhiteSpace(PatientFirstname) ? "" : PatientFirstname) +
                       (string.IsNullOrWhiteSpace(PatientMiddlename) ? "" : " " + PatientMiddlename) +
                       (string.IsNullOrWhiteSpace(PatientLastname) ? "" : " " + PatientLastname);
            }
        }

        public string UserFullname
        {
            get
            {
                // A blank or whitespace name shows as the literal "Unassigned", which is not taken
                // from resources.
                if (!string.IsNullOrWhiteSpace(_userFullname))
                {
                    return _userFullname;
                }
                else
                {
                    return "Unassigned";
                }
            }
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
                // Converts the stored UTC time to local time and formats date and time together
                // with the current culture; DateReceived below keeps only the short date.
                return DashboardAlert.ReceivedUtc.ToLocalTime().ToString();
            }
        }

        public string DateReceived
        {
            get
            {
                return DashboardAlert.ReceivedUtc.ToLocalTime().ToShortDateString();
            }
        }

        public Priority Priority
        {
            get { return DashboardAlert.Priority; }
            set
            {
                DashboardAlert.Priority = value;
                OnPropertyChanged("Priority");
            }
        }

        public string CategoryAsText
        {
            get
            {
                // Maps each known category name to its localized resource text, with Undefined
                // shown as empty. Any other value, including null, throws.
                switch (DashboardAlert.Category)
                {
                    case "Undefined": return "";
                    case "RemoteFittingStatus": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:RemoteFittingStatus");
                    case "HearingPerformance": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:HearingPerformance");
                    case "UsageStatus": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:UsageStatus");
                    case "DevicePerformance": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:DevicePerformance");
                    case "Message": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:Message");
                    case "RequestForAssistance": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:RequestForAssistance");
                    case "SoundQuality": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:SoundQuality");
                    case "Satisfaction": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:Satisfaction");
                    case "Other": return BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName("MiscRes:Other");
                }
                throw new Exception("Unknown category: " + DashboardAlert.Category);
            }
        }

        public string Description
        {
            get { return DashboardAlert.Description; }
        }

        /// <summary>
        /// Like the other setters, this changes IsRead only locally; nothing here saves it through
        /// the service.
        /// </summary>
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
        /// Created on first read and reused afterwards, so every binding shares one command
        /// instance.
        /// </summary>
        public ICommand PriorityCommand
        {
            get
            {
                if (_priorityCommand == null)
                {
                    _priorityCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<object>(OnPriorityCommand, false);
                }
                return _priorityCommand;
            }
        }

        private void OnPriorityCommand(object sender)
        {
            try
            {
                Priority orgPriority = Priority;
                // The new value goes straight into the alert, bypassing the Priority setter, so no
                // change notification fires until the service confirms the update.
                DashboardAlert.Priority = Priority == Priority.Normal ? Priority.High : Priority.Normal;
                if(_dashboardService.UpdateAlert(DashboardAlert))
                {
                    OnPropertyChanged("Priority");
                }
                else
                {
                    // On a failed update the setter restores the original value and raises the
                    // notification, so the view stays in step with the alert.
                    Priority = orgPriority;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("AlertWrapper.OnPriorityCommand: {0}", ex);
                throw;
            }
        }
    }
}
