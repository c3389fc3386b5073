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
        private readonly Dictionary<Type, WizardPage> pages = new Dictionary<Type, WizardPage>();

        private void Show<T>() where T : WizardPage, new()
        {
            WizardPage page;
            if (!pages.TryGetValue(typeof(T), out page))
            {
                pages[typeof(T)] = page = new T();
                page.Returned += Page_Return;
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

    /// <summary>
    /// A wizard page. WPF hands a page function's Return only to a calling page in the journal,
    /// so the pages' keys go to the window through this plain event instead.
    /// </summary>
    public class WizardPage : PageFunction<string>
    {
        public event ReturnEventHandler<string> Returned;

        protected override void OnReturn(ReturnEventArgs<string> e)
        {
            Returned?.Invoke(this, e);
        }
    }
}
