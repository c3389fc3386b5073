using System.Windows;
using System.Windows.Controls;
using CommonControlsLibrary.ViewModel;
using log4net;
using BusinessSystemExternalControlsLibrary;
using System.Windows.Interop;

namespace CommonControlsLibrary
{
	/// <summary>
    /// <para>PatientFieldsSetupWindow: To configure the custom patient fields.</para>
	/// </summary>
	public partial class PatientFieldsSetupWindow : Window
	{

		/// <summary>
		/// Default constructor
		/// </summary>
        public PatientFieldsSetupWindow()
		{
			InitializeComponent();

		}

		// The required check boxes of the field lists hand their field to the view model's actions.
		private void OnRequiredLoaded(object sender, RoutedEventArgs e)
		{
			RunCheckBoxAction(sender, vm => vm.CheckBoxLoadedAction);
		}

		private void OnRequiredChecked(object sender, RoutedEventArgs e)
		{
			RunCheckBoxAction(sender, vm => vm.CheckBoxCheckedAction);
		}

		private void OnRequiredUnchecked(object sender, RoutedEventArgs e)
		{
			RunCheckBoxAction(sender, vm => vm.CheckBoxUncheckedAction);
		}

		private void RunCheckBoxAction(object sender, System.Func<PatientFieldsSetupControlViewModel, System.Action<object>> action)
		{
			var vm = DataContext as PatientFieldsSetupControlViewModel;
			if (vm != null && action(vm) != null)
				action(vm)(((FrameworkElement)sender).DataContext);
		}

	}
}
