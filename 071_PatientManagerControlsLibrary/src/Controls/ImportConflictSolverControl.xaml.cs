using System;
using System.Windows;
using System.Windows.Controls;
using PatientManagerControlsLibrary.ViewModel;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for ImportConflictSolverControl.xaml
    /// </summary>
    public partial class ImportConflictSolverControl : UserControl
    {
        /// <summary>
        /// The conflict view: the imported patient, the existing patients it may be, their details
        /// or sessions, and the Merge/Replace/New/Skip choices.
        /// </summary>
        public ImportConflictSolverControl()
        {
            InitializeComponent();
        }

        // The check boxes of a conflicting patient hand it to the view model's actions.
        private void OnSelectPatientChecked(object sender, RoutedEventArgs e)
        {
            RunAction(sender, vm => vm.SelectPatientCheckedAction);
        }

        private void OnShowPatientDetailsChecked(object sender, RoutedEventArgs e)
        {
            RunAction(sender, vm => vm.ShowPatientDetailsCheckedAction);
        }

        private void OnShowSessionsChecked(object sender, RoutedEventArgs e)
        {
            RunAction(sender, vm => vm.ShowSessionsCheckedAction);
        }

        private void RunAction(object sender, Func<ImportConflictSolverControlViewModel, Action<object>> action)
        {
            var vm = DataContext as ImportConflictSolverControlViewModel;
            if (vm != null && action(vm) != null)
                action(vm)(((FrameworkElement)sender).DataContext);
        }
    }
}
