/*
 * First page of the migration path, reached from the welcome screen. Next goes to the external
 * migration step, Back returns to the welcome screen, and Cancel returns null, which closes the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;



namespace MigrationUtility
{
    /// <summary>
    /// Interaction logic for StartControl.xaml
    /// </summary>
    public partial class StartControl : WizardPage
    {

        public StartControl()
        {
            InitializeComponent();
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // MainWindow shows ExternalMigrationStep for this key.
            OnReturn(new ReturnEventArgs<string>("GoInstructions"));
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            // MainWindow shows WelcomeScreen for this key.
            OnReturn(new ReturnEventArgs<string>("GoWelcomeScreen"));
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(null);
        }

        private void Grid_Initialized(object sender, EventArgs e)
        {
        }
    }
}
