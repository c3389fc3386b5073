/*
 * Lets the user pick a backup file and migrate its patient data on a BackgroundWorker, then
 * reports the outcome and moves on in the wizard. The click handler captures the UI dispatcher and
 * the chosen path and sets MainWindow.bMigrationBusy so the window refuses to close. The worker
 * then stops the background service and the widget and dashboard hosts, runs
 * Global.Instance.PatientDataMigration and restarts them. Progress arrives through the
 * evProgressUpdate event and is marshalled onto the UI thread. The result field carries the
 * outcome from the worker to the completion handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Security.Principal;
using System.Windows.Threading;


using log4net;

using MigrationLogic;


namespace MigrationUtility
{
    /// <summary>
    /// Interaction logic for ExternalMigration.xaml
    /// </summary>
    public partial class ExternalMigration : WizardPage
    {
        /// <summary>
        /// Overall percentage and current table name, taken only from migrationHead progress events
        /// and redrawn on every event.
        /// </summary>
        private int totalpct = 0;
        private string currenttable = "";
        private int tablepct = 0;
        /// <summary>
        /// Outcome of the last run. It is written on the worker thread and read by dispOp_Completed
        /// after the worker ends.
        /// </summary>
        private bool result = false;

        public ExternalMigration ()
        {
            InitializeComponent();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // A null result makes MainWindow close the window, unless a migration is still marked
            // busy.
            OnReturn(null);
        }
        
        /// <summary>
        /// event handler for clicking browse button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "NOAH 4 Backup|*.backup|All Files|*.*";

            if (ofd.ShowDialog() == true)
            {
                MigFileLocation.Text = ofd.FileName;
                // Migrate stays disabled until a file has been picked.
                MigrateButton.IsEnabled = true;
            }
        }

        private void DatabaseProgress (object sender, ProgressEventArgs e)
        {
            // Progress events can be raised on the worker thread. Invoke is synchronous, so the
            // worker waits until the controls are updated.
            if (!Dispatcher.CheckAccess())
            {
                Action<object, ProgressEventArgs> fn = DatabaseProgress;
                Dispatcher.Invoke(fn, new object[] {sender, e});
            }
            else
            {
                switch (e.operation)
                {
                    case ProgressEventArgs.migrationState.migrationHead:
                        tablepct = e.completionPct;
                        this.totalpct = e.totalcompletionPct;
                        this.currenttable = e.progress;
                        break;
                    case ProgressEventArgs.migrationState.migrationTable:
                        tablepct = e.completionPct;
                        break;
                    default:
                        break;
                }


                migrationProgress.Value = this.totalpct;
                // Each event puts the current table name in front of the existing text, so the
                // label builds up a history with the newest entry first.
                ProgressText.Content = this.currenttable + " -> " + ProgressText.Content;
            }
        }

        private void MigrateButton_Click(object sender, RoutedEventArgs e)
        {
            // This is reset before each run, so an empty path or an exception shows the failure
            // message rather than a previous success.
            result = false;
            this.MigrateButton.IsEnabled = false;

            // The dispatcher is captured here on the UI thread so the worker can queue control
            // updates back to it.
            Dispatcher dispOp = Dispatcher.CurrentDispatcher;
            MainWindow.bMigrationBusy = true;

            // The text box is read before the worker starts, because WPF controls can only be
            // touched on their own thread.
            var source = MigFileLocation.Text;

            // create thread to perform migration
            BackgroundWorker migThread = new BackgroundWorker();
            migThread.DoWork += delegate
            {
                if (string.IsNullOrEmpty(source))
                {
                    System.Windows.MessageBox.Show("no file");
                }
                else
                {
                    // take down noahService.exe if it is running and restart it
                    ProcessController pctl = MigrationUtility.GlobalProcessController.ProcessController;

                    // A failure to stop the service is ignored, and the migration still runs.
                    try
                    {
                        pctl.DisableNoahService();
                    }
                    catch (Exception ex)
                    {
                    }

                    try
                    {
                        pctl.DisableWidgetHost();
                        pctl.DisableDashboardHost();

                        result = MigrationUtility.Global.Instance.PatientDataMigration(source, false);
                    }
                    catch (Exception)
                    {
                        result = false;
                    }

                    try
                    {
                        pctl.EnableNoahService();
                    }
                    catch { }
                    pctl.EnableDashboardHost();
                    pctl.EnableWidgetHost();

                }
                if (result == false)
                {
                    // MessageBox.Show is modal, so DoWork, and with it the completion handler,
                    // waits until the user closes this box.
                    System.Windows.MessageBox.Show("Migration failed. Original database remains.  Make sure program is not in use, then try again", "NOAH-4 Migration",
                        MessageBoxButton.OK);
                }
                else
                {
                    System.Windows.MessageBox.Show("Migration succussful", "NOAH-4 Migration", MessageBoxButton.OK);
                }

                // Migrate and Back are disabled and Next is enabled after every run. On failure,
                // dispOp_Completed turns Back on again.
                dispOp.BeginInvoke(new Action(() => MigrateButton.IsEnabled = false));
                dispOp.BeginInvoke(new Action(() => backButton.IsEnabled = false));
                dispOp.BeginInvoke(new Action(() => nextButton.IsEnabled = true));

                dispOp.BeginInvoke(new Action(() => migrationProgress.Value = this.totalpct));
                dispOp.BeginInvoke(new Action(() => this.ProgressText.Content = ""));
            };
            migThread.RunWorkerCompleted += dispOp_Completed;
            migThread.RunWorkerAsync();
        }

        private void dispOp_Completed(object sender, EventArgs e)
        {
            MainWindow.bMigrationBusy = false;

            if (result == false)
            {
                backButton.IsEnabled = true;
                nextButton.IsEnabled = true;
            }
        }

        private void Grid_Initialized(object sender, EventArgs e)
        {
            // MainWindow keeps one instance of each page, so this subscription is made once for
            // this page.
            MigrationUtility.Global.Instance.evProgressUpdate += DatabaseProgress;
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // The local migration's page follows (modules and settings).
            OnReturn(new ReturnEventArgs<string>("GoMigrationScreen"));
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            // MainWindow maps this key back to the instructions page.
            OnReturn(new ReturnEventArgs<string>("exitExternalMigration"));
        }
    }
}
