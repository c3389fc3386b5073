using System.Windows;
using UserManager.ViewModel;

namespace UserManager
{
    /// <summary>
    /// The change-password dialog for the server at serverLocation; its DataContext is a
    /// ChangePasswordWindowViewModel.
    /// </summary>
    public partial class ChangePasswordWindow : Window
    {
        public ChangePasswordWindow(string serverLocation)
        {
            InitializeComponent();
            serverText.Text = serverLocation;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            ChangePasswordWindowViewModel vm = DataContext as ChangePasswordWindowViewModel;
            if (vm != null && vm.ChangePassword(oldPasswordBox.Password, newPasswordBox.Password, confirmPasswordBox.Password))
            {
                DialogResult = true;
            }
        }
    }
}
