using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;



namespace MigrationUtility
{
    /// <summary>
    /// Interaction logic for WelcomeScreen.xaml
    /// </summary>
    public partial class WelcomeScreen : WizardPage
    {
        private bool isNoah3Present = false;

        public WelcomeScreen()
        {
            InitializeComponent();
        }

        public void Init()
        {
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // This is the first page the window shows. Its Back button is disabled in
            // XAML, so Next and Cancel are the only exits.
            OnReturn(new ReturnEventArgs<string>("GoStartControl"));
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(null);
        }
    }
}
