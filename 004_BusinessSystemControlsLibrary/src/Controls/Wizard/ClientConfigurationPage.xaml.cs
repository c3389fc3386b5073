/*
 * Second wizard page. It shares the wizard's view model as its DataContext. Back returns to the
 * previous page, and Cancel ends the page with Cancel. Next creates the finish page on the same
 * view model and subscribes to its Return before navigating. Whatever result that page gives then
 * comes back here and is passed on to this page's own caller through OnReturn.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BusinessSystemControlsLibrary.ViewModel;
using CommonControlsLibrary;
using CommonControlsLibrary.Implementation;

namespace BusinessSystemControlsLibrary.Controls.Wizard
{
    public partial class ClientConfigurationPage : PageFunction<NoahWizardResult>
    {
        public ClientConfigurationPage(NoahConfigurationWizardViewModel wizardData)
        {
            InitializeComponent();
            DataContext = wizardData;
        }

        #region Event functions
        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // The same view model instance goes to the next page, so every page edits one set of
            // wizard data.
            FinishConfigurationPage page = new FinishConfigurationPage((NoahConfigurationWizardViewModel)DataContext);
            // Subscribing before navigating lets the finish page's result, such as Finish or
            // Cancel, reach this page's caller through WizardPageReturn.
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
