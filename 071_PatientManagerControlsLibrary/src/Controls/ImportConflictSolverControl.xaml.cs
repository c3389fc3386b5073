using System.Windows.Controls;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for ImportConflictSolverControl.xaml
    /// </summary>
    public partial class ImportConflictSolverControl : UserControl
    {
        /// <summary>
        /// The XAML declares an empty Grid, so this control draws nothing of its own.
        /// </summary>
        public ImportConflictSolverControl()
        {
            InitializeComponent();
        }
    }
}
