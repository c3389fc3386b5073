using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BusinessSystemControlsLibrary.ViewModel;
using CommonControlsLibrary;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;

namespace BusinessSystemControlsLibrary.Controls.Wizard
{
    public delegate void NoahWizardReturnEventHandler(object sender, NoahWizardReturnEventArgs e);

    /// <summary>
    /// This page function is used to setup the wizard as the modal dialog. When the wizard return result is arriving the page raise the WizardReturn event.
    /// </summary>
    public class NoahWizardLauncher : PageFunction<NoahWizardResult>
    {
        public event NoahWizardReturnEventHandler WizardReturn;

        private NoahConfigurationWizardViewModel _wizardData;

        public NoahWizardLauncher(NoahConfigurationWizardViewModel wizardData)
        {
            _wizardData = wizardData;
        }

        /// <summary>
        /// Initial wizard page.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // Keep this page function alive, when modeless dialog.
            this.KeepAlive = true;

            NoahServerPage page = new NoahServerPage(_wizardData);
            page.Return += PageReturn;
            NavigationService.Navigate(page);
        }

        /// <summary>
        /// Raises WizardReturn first so the dialog can read the result, then ends the launcher with
        /// a null return.
        /// </summary>
        private void PageReturn(object sender, ReturnEventArgs<NoahWizardResult> e)
        {
            if(WizardReturn != null)
                WizardReturn(this, new NoahWizardReturnEventArgs(e.Result, _wizardData));
            OnReturn(null);
        }
    }
}
