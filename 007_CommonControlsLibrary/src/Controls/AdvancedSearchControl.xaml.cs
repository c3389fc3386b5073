/*
 * Forwards UI events from the advanced search control to delegates held by the
 * AdvancedSearchControlViewModel that is its DataContext. Each handler passes a selector naming
 * one delegate, and RunAction looks up the current view model and invokes that delegate with the
 * event's sender. Nothing happens when the DataContext is another type or the chosen delegate is
 * unset.
 */
using System.Windows;
using System.Windows.Controls;
using CommonControlsLibrary.ViewModel;

namespace CommonControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for AdvancedSearchControl.xaml
    /// </summary>
    public partial class AdvancedSearchControl : UserControl
    {
        public AdvancedSearchControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires both when the pointer arrives over the category box and when it leaves, so either
        /// transition closes its drop-down.
        /// </summary>
        private void CategoryComboBox_OnIsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CategoryComboBox.IsDropDownOpen = false;
        }

        // The drop-downs, the activity type and the bone-conduction check box hand their events
        // to the view model's actions.
        private void OnCategoryDropDownOpened(object sender, System.EventArgs e)
        {
            RunAction(vm => vm.CategoryDropDownOpenedAction, sender);
        }

        private void OnManufacturerDropDownOpened(object sender, System.EventArgs e)
        {
            RunAction(vm => vm.ManufacturerDropDownOpenedAction, sender);
        }

        private void OnSessionDateTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            RunAction(vm => vm.PatientActivitySelectionChangedAction, sender);
        }

        private void OnBCChecked(object sender, RoutedEventArgs e)
        {
            RunAction(vm => vm.BCCheckBoxCheckedAction, sender);
        }

        private void OnBCUnchecked(object sender, RoutedEventArgs e)
        {
            RunAction(vm => vm.BCCheckBoxUncheckedAction, sender);
        }

        private void RunAction(System.Func<AdvancedSearchControlViewModel, System.Action<object>> action, object sender)
        {
            var vm = DataContext as AdvancedSearchControlViewModel;
            // The selector is evaluated twice, once for the null check and once to get the
            // delegate that is invoked.
            if (vm != null && action(vm) != null)
                action(vm)(sender);
        }
    }
}
