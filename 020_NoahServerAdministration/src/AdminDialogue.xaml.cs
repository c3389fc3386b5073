using System.Windows;

namespace NoahServerAdministration
{
    /// <summary>
    /// Interaction logic for AdminDialogue.xaml
    /// </summary>
    public partial class AdminDialogue : Window
    {
        public AdminDialogue()
        {
            InitializeComponent();
        }

        private void Cancelbutton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Stores the entered credentials in globalClass for the caller to read, then sets
        /// DialogResult so ShowDialog returns true.
        /// </summary>
        private void OKbutton_Click(object sender, RoutedEventArgs e)
        {
            // here save the username and password for the alias to globalClass vars for use in calling function
            globalClass.UserInput = this.adminUserBox.Text;
            globalClass.PasswordInput = adminPasswordBox.Password.ToString();

        this.DialogResult = true;
            this.Close();
        }
    }
}
