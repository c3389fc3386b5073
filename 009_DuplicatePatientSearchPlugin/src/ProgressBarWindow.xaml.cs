using System.Windows;

namespace DuplicatePatientSearchPlugin
{
    /// <summary>
    /// Interaction logic for ProgressBarWindow.xaml
    /// </summary>
    public partial class ProgressBarWindow : Window
    {
        /// <summary>
        /// Its control binds to the DataContext set by the caller, usually a
        /// ProgressBarControlViewModel.
        /// </summary>
        public ProgressBarWindow()
        {
            InitializeComponent();
        }
    }
}
