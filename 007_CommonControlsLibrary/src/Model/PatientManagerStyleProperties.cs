using BusinessSystemExternalControlsLibrary;
using System.Windows.Media;

namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// Bindable styling values for the patient list, raising notifications only on real changes.
    /// </summary>
    public class PatientManagerStyleProperties : ViewModelBase
    {
        private LinearGradientBrush _windowsBackground;
        /// <summary>
        /// Gets or sets the windows background.
        /// </summary>
        /// <value>The windows background.</value>
        public LinearGradientBrush WindowsBackground
        {
            get
            {
                return _windowsBackground;
            }
            set
            {
                // Brushes are compared by reference, so assigning a different brush with the same
                // colors still notifies.
                if (_windowsBackground != value)
                {
                    _windowsBackground = value;
                    OnPropertyChanged("WindowsBackground");
                }
            }
        }

        private SolidColorBrush _highlighedPatient;
        /// <summary>
        /// Gets or sets the background colour of the selected patient.
        /// </summary>
        /// <value>The background of the selected patient.</value>
        public SolidColorBrush HighlighedPatient
        {
            get
            {
                return _highlighedPatient;
            }
            set
            {
                if (_highlighedPatient != value)
                {
                    _highlighedPatient = value;
                    OnPropertyChanged("HighlighedPatient");
                }
            }
        }

        private Color _selectedPatientBackgroundGradient;
        /// <summary>
        /// Gets or sets the selected patient background gradient.
        /// </summary>
        /// <value>The selected patient background gradient.</value>
        public Color SelectedPatientBackgroundGradient
        {
            get
            {
                return _selectedPatientBackgroundGradient;
            }
            set
            {
                // Color is a struct with value equality, so assigning the same color again raises
                // no notification.
                if (_selectedPatientBackgroundGradient != value)
                {
                    _selectedPatientBackgroundGradient = value;
                    OnPropertyChanged("SelectedPatientBackgroundGradient");
                }
            }
        }

        private LinearGradientBrush _statusBarBackgroundGradient;
        /// <summary>
        /// Gets or sets the status bar background gradient.
        /// </summary>
        /// <value>The status bar background gradient.</value>
        public LinearGradientBrush StatusBarBackgroundGradient
        {
            get
            {
                return _statusBarBackgroundGradient;
            }
            set
            {
                if (_statusBarBackgroundGradient != value)
                {
                    _statusBarBackgroundGradient = value;
                    OnPropertyChanged("StatusBarBackgroundGradient");
                }
            }
        }

        private Brush _fontColor;
        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>The color of the font.</value>
        public Brush FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                if (_fontColor != value)
                {
                    _fontColor = value;
                    OnPropertyChanged("FontColor");
                }
            }
        }

        private double _fontSize;
        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>The size of the font.</value>
        public double FontSize
        {
            get 
            { 
                return _fontSize; 
            }
            set 
            {
                // This is an exact double comparison. Any difference, however small, raises a
                // notification.
                if (_fontSize != value)
                {
                    _fontSize = value;
                    OnPropertyChanged("FontSize");
                }
            }
        }

        /// <summary>
        /// Sets the default noah style properties.
        /// </summary>
        public void SetDefaultNoahStyleProperties()
        {
            // These values need a running WPF application whose resources define these keys.
            // Without one, Application.Current is null and this throws.
            WindowsBackground = System.Windows.Application.Current.Resources["ListViewBackgroundGradientBrush"] as LinearGradientBrush;
            SelectedPatientBackgroundGradient = Colors.Orange;
            // An "as" cast quietly gives null when the key is missing or holds another type. The
            // binding then gets null instead of an error.
            HighlighedPatient = System.Windows.Application.Current.Resources["_White"] as SolidColorBrush;
            StatusBarBackgroundGradient = System.Windows.Application.Current.Resources["StatusBarBackgroundGradientBrush"] as LinearGradientBrush;
            // This is a direct cast rather than "as", so a missing key or a value that is not a
            // double throws here and the properties after it are not set.
            FontSize = (double)System.Windows.Application.Current.Resources["FontSize12"];
            FontColor = System.Windows.Application.Current.Resources["_DarkBlue"] as SolidColorBrush;
        }
    }
}
