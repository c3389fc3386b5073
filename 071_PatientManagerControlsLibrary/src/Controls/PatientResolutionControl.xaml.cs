using System.Windows;
using System.Windows.Controls;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for PatientResolutionControl.xaml
    /// </summary>
    public partial class PatientResolutionControl : UserControl
    {
        /// <summary>
        /// Content is defined entirely in the XAML; no code-behind logic.
        /// </summary>
        public PatientResolutionControl()
        {
            InitializeComponent();
        }
    }
}
