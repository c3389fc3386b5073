/*
 * Last wizard page, bound to the shared wizard view model. Back returns to the previous page.
 * Finish and Cancel end the page with that result, which then goes back through the earlier pages'
 * WizardPageReturn handlers to the launcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BusinessSystemControlsLibrary.ViewModel;
using CommonControlsLibrary;
using CommonControlsLibrary.Implementation;

namespace BusinessSystemControlsLibrary.Controls.Wizard
{
    public partial class FinishConfigurationPage : PageFunction<NoahWizardResult>
    {
        public FinishConfigurationPage(NoahConfigurationWizardViewModel wizardData)
        {
            InitializeComponent();
            DataContext = wizardData;
        }

        #region Event functions
        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(new ReturnEventArgs<NoahWizardResult>(NoahWizardResult.Cancel));
        }

        public void WizardPageReturn(object sender, ReturnEventArgs<NoahWizardResult> e)
        {
            OnReturn(e);
        }

        private void finishButton_Click(object sender, RoutedEventArgs e)
        {
            // This is the only button that produces Finish, which the dialog turns into a
            // DialogResult of true.
            OnReturn(new ReturnEventArgs<NoahWizardResult>(NoahWizardResult.Finish));
        }
        #endregion
    }
}
