using System.Windows;

namespace BusinessSystemControlsLibrary
{
    /// <summary>
    /// Edits the administrator's e-mail address; the menu bar sets an AdminEmailWindowViewModel as
    /// DataContext.
    /// </summary>
    public partial class AdminEmailWindow : Window
    {
        public AdminEmailWindow()
        {
            InitializeComponent();
        }
    }
}
