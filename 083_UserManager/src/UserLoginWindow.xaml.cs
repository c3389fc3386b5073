using System.Windows;
using UserManager.ViewModel;

namespace UserManager
{
    /// <summary>
    /// The login dialog; its DataContext is a UserLoginControlViewModel. It closes with
    /// DialogResult true once the server accepts the login.
    /// </summary>
    public partial class UserLoginWindow : Window
    {
        public UserLoginWindow()
        {
            InitializeComponent();
            IsVisibleChanged += (s, e) =>
            {
                UserLoginControlViewModel vm = DataContext as UserLoginControlViewModel;
                if (vm != null)
                {
                    vm.IsWindowVisible = IsVisible;
                }
            };
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            UserLoginControlViewModel vm = DataContext as UserLoginControlViewModel;
            if (vm != null && vm.Login(passwordBox.Password))
            {
                DialogResult = true;
            }
        }
    }
}
