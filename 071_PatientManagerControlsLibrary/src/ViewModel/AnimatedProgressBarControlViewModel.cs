/*
 * Holds the bindable state of a busy-progress dialog: a busy flag, header and description text,
 * and whether its OK button is enabled. Each of these raises a property-change notification
 * through ViewModelBase, but only when the value actually changes. The OK command is created on
 * first access. When run, it closes the window passed as its parameter with a false dialog result.
 */
using BusinessSystemExternalControlsLibrary;
using System.Windows.Input;

namespace PatientManagerControlsLibrary.ViewModel
{
    public class AnimatedProgressBarControlViewModel : ViewModelBase
    {
        #region PrivateVariable

        /// <summary>
        /// These fields back the public properties below. Writing them directly skips
        /// OnPropertyChanged, so bound views would not refresh.
        /// </summary>
        private bool _IsBusy;
        private string _ProgressBarDesc;
        private string _ProgressBarHeader;
        private bool _IsOkButtonEnabled;


        private ICommand _okButtonCommand;

        #endregion

        #region ConstructorRegion
        public AnimatedProgressBarControlViewModel()
        {

        }
        #endregion
        #region PublicPropertyRegion

        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                // Setting the same value again raises no PropertyChanged, which avoids redundant
                // UI updates. This pattern repeats in each setter of this class.
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    OnPropertyChanged("IsBusy");
                }
            }
        }
        /// <summary>
        /// Gets or sets ProgressBarDesc
        /// </summary>
        public string ProgressBarDesc
        {
            get
            {
                return _ProgressBarDesc;
            }
            set
            {
                if (_ProgressBarDesc != value)
                {
                    _ProgressBarDesc = value;
                    OnPropertyChanged("ProgressBarDesc");
                }
            }
        }
        /// <summary>
        /// Gets or sets ProgressBarHeader
        /// </summary>
        public string ProgressBarHeader
        {
            get
            {
                return _ProgressBarHeader;
            }
            set
            {
                if (_ProgressBarHeader != value)
                {
                    _ProgressBarHeader = value;
                    OnPropertyChanged("ProgressBarHeader");
                }
            }
        }
        /// <summary>
        /// Gets or sets IsOkButtonEnabled
        /// </summary>
        public bool IsOkButtonEnabled
        {
            get
            {
                return _IsOkButtonEnabled;
            }
            set
            {
                if (_IsOkButtonEnabled != value)
                {
                    _IsOkButtonEnabled = value;
                    OnPropertyChanged("IsOkButtonEnabled");
                }
            }
        }
        /// <summary>
        /// The command is built lazily and cached, so every binding that reads this property gets
        /// the same instance.
        /// </summary>
        public ICommand OkButtonCommand
        {
            get
            {
                if (_okButtonCommand == null)
                {
                    _okButtonCommand = new DelegateCommand<object>(OnOkCommand, false);
                }
                return _okButtonCommand;
            }
        }


        #endregion
        # region Private Methods

        /// <summary>
        /// Expects the command parameter to be the dialog's Window. Setting DialogResult on a
        /// window opened with ShowDialog closes it and makes ShowDialog return false.
        /// </summary>
        private void OnOkCommand(object obj)
        {
            (obj as System.Windows.Window).DialogResult = false;
        }
        #endregion
    }
}
