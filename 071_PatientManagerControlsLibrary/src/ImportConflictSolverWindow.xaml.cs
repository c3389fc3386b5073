/*
 * Blocks closing of the conflict solver until the view model reports IsFinishImportEnable, and
 * calls DoClose before allowing it. Without such a view model, closing proceeds freely.
 */
using System.ComponentModel;
using System.Windows;

namespace PatientManagerControlsLibrary
{
    /// <summary>
    /// Interaction logic for ImportConflictSolverWindow.xaml
    /// </summary>
    public partial class ImportConflictSolverWindow : Window
    {
        #region Constructors

        public ImportConflictSolverWindow()
        {
            InitializeComponent();
        }
        #endregion

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var vm = this.DataContext as ViewModel.ImportConflictSolverControlViewModel;
            if (vm != null)
            {
                if (vm.IsFinishImportEnable)
                {
                    vm.DoClose();
                    e.Cancel = false;
                }
                else
                {
                    // The window stays open while the import cannot yet be finished.
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = false;
            }
        }
    }
}
