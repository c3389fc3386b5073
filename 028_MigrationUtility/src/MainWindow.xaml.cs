using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.ComponentModel;


using BusinessAPI;
using BusinessAPI._Classes;
using BusinessAPI._Classes._Util;
using BusinessAPI._Classes._Util._Logger;
using BusinessAPI.DAO;
using BusinessAPI.SettingsAPI;
using BusinessAPI.SmartMirror;
using MigrationLogic;
using NoahSystemSettingsAPI;




namespace MigrationUtility
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : NavigationWindow
    {
        /// <summary>
        /// Shared by every page. It is set while a migration worker runs and cleared in that page's
        /// completion handler.
        /// </summary>
        public static bool bMigrationBusy = false;

        public MainWindow()
        {
            InitializeComponent();

            // Runs once, before any page is shown.
            Noah4Migration.ReadDataSource();
        }

        private void NavigationWindow_Closing(object sender, CancelEventArgs e)
        {
            if (bMigrationBusy)
            {
                MessageBox.Show("Migration attempt in progress.  Please wait until attempt is done", "NOAH-4 Migration", MessageBoxButton.OK);
                // Cancelling the close keeps the window open until the busy flag is cleared.
                e.Cancel = true;
            }
        }
    }
}
