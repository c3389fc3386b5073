using System.Windows;

namespace PatientManagerControlsLibrary
{
    /// <summary>
    /// Interaction logic for ProgressBarWindow.xaml
    /// </summary>
    public partial class ProgressBarWindow : Window
    {
        /// <summary>
        /// Progress dialog. Its XAML holds only an empty grid.
        /// </summary>
        public ProgressBarWindow()
        {
            InitializeComponent();
        }
    }
}
