using System;
using System.Windows;
using System.Windows.Controls;
using PatientManagerControlsLibrary.ViewModel;

namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for PatientResolutionControl.xaml
    /// </summary>
    public partial class PatientResolutionControl : UserControl
    {
        /// <summary>
        /// The resolution view: the patient sent by the back-end system, the patients here it may
        /// be, their details or sessions, and the Resolve/New/Skip choices.
        /// </summary>
        public PatientResolutionControl()
        {
            InitializeComponent();
        }

        // The check boxes of a candidate patient hand it to the view model's actions.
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

        private void RunAction(object sender, Func<PatientResolutionControlViewModel, Action<object>> action)
        {
            var vm = DataContext as PatientResolutionControlViewModel;
            if (vm != null && action(vm) != null)
                action(vm)(((FrameworkElement)sender).DataContext);
        }
    }
}
