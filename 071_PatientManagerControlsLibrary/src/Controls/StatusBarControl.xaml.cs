using System.Windows.Controls;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for StatusBarControl.xaml
    /// </summary>
    public partial class StatusBarControl
    {
        /// <summary>
        /// Buttons and text are declared in XAML; no code-behind logic.
        /// </summary>
        public StatusBarControl()
        {
            InitializeComponent();
        }
    }
}
