/*
 * One wizard step that only routes. Each button returns a key that MainWindow maps to a page, a
 * null key closes the window, and the website button opens a web page with the shell's default
 * handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;



namespace MigrationUtility
{
    /// <summary>
    /// Interaction logic for ExternalMigrationStep.xaml
    /// </summary>
    public partial class ExternalMigrationStep : WizardPage
    {

        public ExternalMigrationStep()
        {
            InitializeComponent();
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            // MainWindow shows StartControl for this key.
            OnReturn(new ReturnEventArgs<string>("GoStartControl"));
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(null);
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // MainWindow shows MirgratExternalInstructions for this key.
            OnReturn(new ReturnEventArgs<string>("goMigExternalInstr"));
        }

        private void websiteButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.noah-project.example/Noah4/Noah4Beta.html");
        }
    }
}
