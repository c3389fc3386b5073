using System.Windows.Input;
using BusinessSystemExternalControlsLibrary;

namespace PatientBrowser.ViewModel
{
    /// <summary>
    /// Raised when the X on the patient banner is clicked.
    /// </summary>
    public delegate void PatientBannerClose(object sender);

    /// <summary>
    /// The handler receives the picked patient's ID.
    /// </summary>
    public delegate void PatientSelectedDelegate(object sender, PatientSelectedEventArgs args);

    public class PatientSelectedEventArgs
    {
        public int PatientId;
    }

    /// <summary>
    /// View model of the patient banner above the content area: the active patient and the X that
    /// closes the patient.
    /// </summary>
    public class PatientBannerControlViewModel : ViewModelBase
    {
        private Patient _activePatient;
        private bool _isClosePatientBannerVisible;
        private ICommand _closePatientBannerCommand;

        public event PatientBannerClose RaisePatientBannerCloseEvent;

        public Patient ActivePatient
        {
            get { return _activePatient; }
            set { SetPropertyValue(ref _activePatient, value, () => ActivePatient); }
        }

        public bool IsClosePatientBannerVisible
        {
            get { return _isClosePatientBannerVisible; }
            set { SetPropertyValue(ref _isClosePatientBannerVisible, value, () => IsClosePatientBannerVisible); }
        }

        public ICommand ClosePatientBannerCommand
        {
            get
            {
                if (_closePatientBannerCommand == null)
                {
                    _closePatientBannerCommand = new DelegateCommand<object>(OnClosePatientBannerCommand);
                }
                return _closePatientBannerCommand;
            }
        }

        /// <summary>
        /// Shows the patient in the banner.
        /// </summary>
        public void Init(Patient patient)
        {
            ActivePatient = patient;
        }

        private void OnClosePatientBannerCommand(object obj)
        {
            PatientBannerClose handler = RaisePatientBannerCloseEvent;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
