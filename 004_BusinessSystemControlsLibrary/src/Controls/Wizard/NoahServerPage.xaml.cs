/*
 * First wizard page, bound to the shared wizard view model, with no Back button. Next creates the
 * client configuration page on the same data, subscribes to its Return and navigates to it. Cancel
 * ends the page with Cancel. Results from the later pages come back through WizardPageReturn and
 * are passed to the launcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BusinessSystemControlsLibrary.ViewModel;
using CommonControlsLibrary;
using CommonControlsLibrary.Implementation;

namespace BusinessSystemControlsLibrary.Controls.Wizard
{
    public partial class NoahServerPage : PageFunction<NoahWizardResult>
    {
        public NoahServerPage(NoahConfigurationWizardViewModel wizardData)
        {
            InitializeComponent();
            DataContext = wizardData;
        }

        #region Event functions
        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // The page's own DataContext is cast back to the view model that the constructor
            // stored, and passed on.
            ClientConfigurationPage page = new ClientConfigurationPage((NoahConfigurationWizardViewModel)DataContext);
            page.Return += WizardPageReturn;
            NavigationService.Navigate(page);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(new ReturnEventArgs<NoahWizardResult>(NoahWizardResult.Cancel));
        }

        public void WizardPageReturn(object sender, ReturnEventArgs<NoahWizardResult> e)
        {
            OnReturn(e);
        }
        #endregion
    }
}
