/*
 * Holds the state a status bar binds to: the connection flags, the signed-in user's name, initials
 * and tooltip details, the server and patient names, the patient count, the messages, and commands
 * for switching views, opening messages, the about popup and help. Every setter that has a backing
 * field sends a change notification through inherited methods, and all of them except
 * ShowPatientsInList first skip values that are unchanged. The connection flag also keeps its
 * inverse flag in step.
 */
using BusinessSystemExternalControlsLibrary;
using CommonControlsLibrary.Model;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace PatientManagerControlsLibrary.ViewModel
{
    public class StatusBarControlViewModel : ViewModelBase
    {
        /// <summary>
        /// An auto-property like the command properties below, so assigning it raises no change
        /// notification.
        /// </summary>
        public ViewProperties View { get; set; }

        public PatientManagerStyleProperties StyleProperties { get; set; }

        /// <summary>
        /// The commands are assigned from outside; none of them is created or executed in this
        /// class.
        /// </summary>
        public ICommand ListViewCommand { get; set; }

        public ICommand MixedViewCommand { get; set; }

        public ICommand DetailViewCommand { get; set; }

        public ICommand MessagePluginOpenCommand { get; set; }

        public ICommand AboutNoahPopupCommand { get; set; }

        public ICommand HelpCommand { get; set; }

        private bool _isConnectedToNoahES;

        public bool IsConnectedToNoahES
        {
            get { return _isConnectedToNoahES; }
            // The inverse flag is written before the equality check, so it is refreshed even when
            // the value repeats; for example, setting true makes IsNotConnectedToNoahES false.
            // Until this is first assigned, both flags read false.
            set
            {
                IsNotConnectedToNoahES = !value;

                if (_isConnectedToNoahES == value)
                    return;

                _isConnectedToNoahES = value;
                RaisePropertyChanged("IsConnectedToNoahES");
            }
        }

        private bool _isNotConnectedToNoahES;

        /// <summary>
        /// Setting this property directly leaves IsConnectedToNoahES unchanged, so the two stay
        /// opposite only when they are written through IsConnectedToNoahES.
        /// </summary>
        public bool IsNotConnectedToNoahES
        {
            get { return _isNotConnectedToNoahES; }
            set
            {
                if (_isNotConnectedToNoahES == value)
                    return;

                _isNotConnectedToNoahES = value;
                RaisePropertyChanged("IsNotConnectedToNoahES");
            }
        }

        private string _userName;

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                // Strings are compared by value, and null and an empty string count as different,
                // so switching between them sends a notification.
                if (_userName != value)
                {
                    _userName = value;
                    // UserName, ServerName, PatientName, NumberOfPatients and Messages notify
                    // through OnPropertyChanged, and the other properties through
                    // RaisePropertyChanged; both methods are inherited from ViewModelBase.
                    OnPropertyChanged("UserName");
                }
            }
        }

        private string _userInitials;

        public string UserInitials
        {
            get { return _userInitials; }
            set
            {
                if (_userInitials == value)
                    return;

                _userInitials = value;
                RaisePropertyChanged("UserInitials");
            }
        }

        private string _userFullName;

        public string UserFullName
        {
            get { return _userFullName; }
            set
            {
                if (_userFullName == value)
                    return;

                _userFullName = value;
                RaisePropertyChanged("UserFullName");
            }
        }

        private string _serverName;

        public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                if (_serverName != value)
                {
                    _serverName = value;
                    OnPropertyChanged("ServerName");
                }
            }
        }

        private string _patientName;

        public string PatientName
        {
            get
            {
                return _patientName;
            }
            set
            {
                if (_patientName != value)
                {
                    _patientName = value;
                    OnPropertyChanged("PatientName");
                }
            }
        }

        private string _numberOfPatients;

        /// <summary>
        /// The count is held as text, so any formatting of the number is done by the caller before
        /// it assigns the value.
        /// </summary>
        public string NumberOfPatients
        {
            get
            {
                return _numberOfPatients;
            }
            set
            {
                if (_numberOfPatients != value)
                {
                    _numberOfPatients = value;
                    OnPropertyChanged("NumberOfPatients");
                }
            }
        }

        private Visibility _showPatientsInList;

        public Visibility ShowPatientsInList
        {
            get { return _showPatientsInList; }
            // There is no equality check, so every assignment raises a notification, even when the
            // Visibility value is the same.
            set
            {
                _showPatientsInList = value;
                OnPropertyChanged("ShowPatientsInList");
            }
        }

        private string _tooltipUserInitials;

        public string TooltipUserInitials
        {
            get { return _tooltipUserInitials; }
            set
            {
                if (_tooltipUserInitials == value)
                    return;

                _tooltipUserInitials = value;
                RaisePropertyChanged("TooltipUserInitials");
            }
        }

        private byte[] _tooltipUserImageSource;

        public byte[] TooltipUserImageSource
        {
            get { return _tooltipUserImageSource; }
            set
            {
                // Arrays are compared by reference: a new array with identical bytes sends a
                // notification, but bytes changed inside the current array do not.
                if (_tooltipUserImageSource == value)
                    return;

                _tooltipUserImageSource = value;
                RaisePropertyChanged("TooltipUserImageSource");
            }
        }

        private string _tooltipUserPhoneNumber;

        public string TooltipUserPhoneNumber
        {
            get { return _tooltipUserPhoneNumber; }
            set
            {
                if (_tooltipUserPhoneNumber == value)
                    return;

                _tooltipUserPhoneNumber = value;
                RaisePropertyChanged("TooltipUserPhoneNumber");
            }
        }

        private string _tooltipServerName;

        public string TooltipServerName
        {
            get { return _tooltipServerName; }
            set
            {
                if (_tooltipServerName == value)
                    return;

                _tooltipServerName = value;
                RaisePropertyChanged("TooltipServerName");
            }
        }

        private string _tooltipUserNotes;

        public string TooltipUserNotes
        {
            get { return _tooltipUserNotes; }
            set
            {
                if (_tooltipUserNotes == value)
                    return;

                _tooltipUserNotes = value;
                RaisePropertyChanged("TooltipUserNotes");
            }
        }

        private ObservableCollection<Noah4MessageModel> _messages;

        public ObservableCollection<Noah4MessageModel> Messages
        {
            get { return _messages; }
            // Only replacing the whole collection sends a notification here; items added to or
            // removed from it are reported by ObservableCollection's own change events.
            set
            {
                if (_messages != value)
                {
                    _messages = value;
                    OnPropertyChanged("Messages");
                }
            }
        }

    }
}
