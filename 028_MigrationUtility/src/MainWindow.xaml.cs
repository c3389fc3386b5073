using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.ComponentModel;


using MigrationLogic;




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

            Show<WelcomeScreen>();
        }

        /// <summary>
        /// One page of each kind, made when first shown; the window follows the key it returns.
        /// </summary>
        private readonly Dictionary<Type, PageFunction<string>> pages = new Dictionary<Type, PageFunction<string>>();

        private void Show<T>() where T : PageFunction<string>, new()
        {
            PageFunction<string> page;
            if (!pages.TryGetValue(typeof(T), out page))
            {
                pages[typeof(T)] = page = new T();
                page.Return += Page_Return;
            }
            Navigate(page);
        }

        /// <summary>
        /// Cancel (no key) ends the wizard.
        /// </summary>
        private void Page_Return(object sender, ReturnEventArgs<string> e)
        {
            switch (e == null ? null : e.Result)
            {
                case "GoWelcomeScreen": Show<WelcomeScreen>(); break;
                case "GoStartControl": Show<StartControl>(); break;
                case "GoInstructions":
                case "exitMigExternalInstr": Show<ExternalMigrationStep>(); break;
                case "goMigExternalInstr":
                case "exitMigrationScreen":
                case "exitExternalMigration": Show<MirgratExternalInstructions>(); break;
                case "GoMigrationScreen": Show<MirgrationScreen>(); break;
                case "GoExternalMigration": Show<ExternalMigration>(); break;
                default: Close(); break;
            }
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
