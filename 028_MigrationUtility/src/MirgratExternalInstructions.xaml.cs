using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Security.Principal;


namespace MigrationUtility
{
    /// <summary>
    /// Interaction logic for MirgratExternalInstructions.xaml
    /// </summary>
    public partial class MirgratExternalInstructions : WizardPage
    {

        public MirgratExternalInstructions()
        {
            InitializeComponent();

            // Always enabled; the checkbox on this page is not read here.
            this.nextButton.IsEnabled = true;
        }



        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // Navigation key for the caller: the external migration when its box is checked. Back
            // and Cancel return "exitMigExternalInstr" and null.
            OnReturn(new ReturnEventArgs<string>(this.migrateExternal_checkbox.IsChecked == true ? "GoExternalMigration" : "GoMigrationScreen"));
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(new ReturnEventArgs<string>("exitMigExternalInstr"));
        }

        /// <summary>
        /// event handler for clicking cancel button --> return from nav frame
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(null);
        }
    }
}
