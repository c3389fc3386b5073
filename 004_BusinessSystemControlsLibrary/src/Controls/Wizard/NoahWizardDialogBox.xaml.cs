/*
 * Window that hosts the wizard. It creates a NoahWizardLauncher on the given view model and
 * navigates to it. When the launcher reports the result, the window stores the returned data and
 * sets DialogResult: true for Finish and false for every other result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using CommonControlsLibrary;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using BusinessSystemControlsLibrary;
using BusinessSystemControlsLibrary.ViewModel;

namespace BusinessSystemControlsLibrary.Controls.Wizard
{
    public partial class NoahWizardDialogBox : NavigationWindow
    {
        private NoahConfigurationWizardViewModel _wizardData;
        public NoahConfigurationWizardViewModel WizardData
        {
            get { return _wizardData; }
        }

        public NoahWizardDialogBox(NoahConfigurationWizardViewModel wizardData)
        {
            InitializeComponent();
            _wizardData = wizardData;
            NoahWizardLauncher launcher = new NoahWizardLauncher(_wizardData);
            launcher.WizardReturn += WizardLauncherWizardReturn;
            Navigate(launcher);
        }

        private void WizardLauncherWizardReturn(object sender, NoahWizardReturnEventArgs e)
        {
            // If the returned data is not a NoahConfigurationWizardViewModel, WizardData becomes
            // null.
            _wizardData = e.Data as NoahConfigurationWizardViewModel;
            // The check keeps an already set DialogResult from being overwritten. For a window
            // shown with ShowDialog, setting it closes the window.
            if (!DialogResult.HasValue)
                DialogResult = e.Result == NoahWizardResult.Finish ? true : false;
        }
    }
}
