/*
 * Runs the local migration on a BackgroundWorker in three steps. First, module, widget and
 * dashboard files are copied from staging into the deployed folders, but only when the deployed
 * folders hold no database yet. Second, if chosen and the SQL Server check passes, patient data
 * and local history databases go to the database server. Third, if chosen, settings are converted.
 * The services and UI hosts are then started again. Choices are read on the UI thread before the
 * worker starts, progress returns through the captured dispatcher, and dispOp_Completed restores
 * the form and clears MainWindow.bMigrationBusy.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.IO;
using System.Data.SqlClient;
using System.Windows.Threading;
using System.ComponentModel;



using log4net;

using MigrationLogic;
using PRIVEVEX.Noah.CommonUtil;

namespace MigrationUtility
{
    /// <summary>
    /// Interaction logic for MirgrationScreen.xaml
    /// </summary>
    public partial class MirgrationScreen : WizardPage
    {
        private bool bRestartServices = false;

        /// <summary>
        /// Outcomes of the last run, written on the worker thread. Only migrateModulessresult feeds
        /// the final success check.
        /// </summary>
        private bool migrateModulessresult = false;
        private bool migratePatientsresult = false;
        private bool applySettings_result = false;

        public MirgrationScreen()
        {
            InitializeComponent();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // A null result closes the window through MainWindow, unless a migration is marked
            // busy.
            OnReturn(null);
        }
        
        private void migrateButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate box counts as unchecked. The
            // modules step has no checkbox test and runs on every click.
            bool bMigrateDatabase = ((this.migratePatients_checkbox.IsChecked != null) && ((bool)((this.migratePatients_checkbox.IsChecked))));
            bool bMigrateSettings = ((this.migrateSettings_checkbox.IsChecked != null) && ((bool)((this.migrateSettings_checkbox.IsChecked))));

            // These are reset before each run so a previous run's true cannot carry over.
            migrateModulessresult = false;
            migratePatientsresult = false;
            applySettings_result = false;

            this.applySettings_result = true;

            // The options and buttons are hidden or disabled for the whole run, and
            // dispOp_Completed brings them back.
            this.label2.Visibility = System.Windows.Visibility.Hidden;
            this.migrateModulesCheckBox.Visibility = System.Windows.Visibility.Hidden;
            this.modulesMigrated.Visibility = System.Windows.Visibility.Hidden;
            this.MigrateModulesDescription.Visibility = System.Windows.Visibility.Hidden;
            this.migrateSettings_checkbox.Visibility = System.Windows.Visibility.Hidden;
            this.SettingsMigratedOK.Visibility = System.Windows.Visibility.Hidden;
            this.MigrateSettingsDescription.Visibility = System.Windows.Visibility.Hidden;
            this.migratePatients_checkbox.Visibility = System.Windows.Visibility.Hidden;
            this.PatientsMigratedLabel.Visibility = System.Windows.Visibility.Hidden;
            this.MigrateDatabaseDescription.Visibility = System.Windows.Visibility.Hidden;
            this.migrateButton.IsEnabled = false;
            this.migrationProgress.Value = 0;
            this.migrateButton.IsEnabled = false;
            this.backButton.IsEnabled = false;
            this.cancelButton.IsEnabled = false;
            this.migrateButton.Visibility = System.Windows.Visibility.Hidden;

            // Captured on the UI thread so the worker can queue control updates through
            // BeginInvoke.
            Dispatcher dispOp = Dispatcher.CurrentDispatcher;
            // While this flag is set, MainWindow cancels any attempt to close the window.
            MainWindow.bMigrationBusy = true;

            BackgroundWorker migThread = new BackgroundWorker();
            migThread.DoWork += delegate
            {
                if (true)
                {
                    bool bResult = false;

                    // take down noah services
                    
                    ProcessController pctl = GlobalProcessController.ProcessController;
                    // The service is stopped before files are copied. The finally block re-enables
                    // it whatever happens to the copy.
                    pctl.DisableNoahService();

                    dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 5));
                    dispOp.BeginInvoke(new Action(() => ProgressText.Content = "Updating module database..."));

                    try
                    {
                        string NoahRoot = MigrationUtility.Global.Instance.NOAHRootDirectory;

                                       
                        bool inSrcWidgetDB = false;
                        bool inSrcDashDB = false;
                        bool inOutputWidgetDB = false;
                        bool inOutputDashDB = false;

                        string destWidgetDirectory = null;
                        string destDashDirectory = null;
                        string srcWidgetDirectory = null;
                        string srcDashDirectory = null;
                        string srcModDirectory = null;
                        string destModDirectory = null;
                        string srcStaging = null;
                        string destStaging = null;

                        // The controller derives every source staging folder and deployed folder
                        // from the root directory.
                        WidgetDashboardDeployment.WidgetDashboardDeploymentController wc = 
                            new WidgetDashboardDeployment.WidgetDashboardDeploymentController();

                        srcWidgetDirectory = wc.LocalWidgetStagingDirectory(NoahRoot);
                        srcDashDirectory = wc.LocalDashboardStagingDirectory(NoahRoot);
                        srcModDirectory = wc.LocalModulesDirectory(NoahRoot);
                        destWidgetDirectory = wc.DeployedWidgetsDirectory(NoahRoot);
                        destDashDirectory = wc.DeployedDashboardsDirectory(NoahRoot);
                        destModDirectory = wc.DeployedModulesDirectory(NoahRoot);
                        srcStaging = wc.LocalStagingDirectory(NoahRoot); 
                        destStaging = wc.DeployedStagngDirectory(NoahRoot); 

                        // Both database files are looked for in the Modules subfolder of the
                        // widget folders, once in the deployed tree and once in the staging tree.
                        if (File.Exists(Path.Combine(destWidgetDirectory, "Modules", "WidgetDatabase")))
                        {
                            inOutputWidgetDB = true;
                        }
                        if (File.Exists(Path.Combine(destWidgetDirectory, "Modules", "DashboardDatabase.sdf")))
                        {
                            inOutputDashDB = true;
                        }

                        if (File.Exists(Path.Combine(srcWidgetDirectory, "Modules", "WidgetDatabase")))
                        {
                            inSrcWidgetDB = true;
                        }
                        if (File.Exists(Path.Combine(srcWidgetDirectory, "Modules", "DashboardDatabase.sdf")))
                        {
                            inSrcDashDB = true;
                        }

                        // Files are copied only when neither database is deployed and at least one
                        // is staged. For example, nothing deployed and only WidgetDatabase staged
                        // copies the three trees plus WidgetDatabase. If either database is
                        // already deployed, nothing is copied and the step still counts as
                        // successful.
                        if (!(inOutputWidgetDB || inOutputDashDB) && (inSrcWidgetDB || inSrcDashDB))
                        {
                            // migrate contents of widgets/modules to NOAH/widgets
                            if (Directory.Exists(destWidgetDirectory) == false)
                                Directory.CreateDirectory(destWidgetDirectory);

                            Util.CopyDirectory(destWidgetDirectory, srcWidgetDirectory, true);
                            // copy from widgets/modules to NOAH/modules
                            Util.CopyDirectory(destModDirectory, srcModDirectory, true);
                            // Staging
                            Util.CopyDirectory(destStaging, srcStaging, true);
                            // update dashboard DB
                            if (inSrcDashDB && (inOutputDashDB == false))
                            {
                                // Inside this branch both deployed flags are false, so each file
                                // copy depends only on whether that database is staged.
                                File.Copy(Path.Combine(srcWidgetDirectory, "Modules", "DashboardDatabase.sdf"),
                                    Path.Combine(destWidgetDirectory, "Modules", "DashboardDatabase.sdf"), true);
                            }
                            // additionally update widgetDB if present (may not all be installed within module framework)
                            if (inSrcWidgetDB && (inOutputWidgetDB == false))
                            {
                                File.Copy(Path.Combine(srcWidgetDirectory, "Modules", "WidgetDatabase"),
                                    Path.Combine(destWidgetDirectory, "Modules", "WidgetDatabase"), true);
                            }
                        }

                        // This is reached only if nothing above threw; an exception leaves the
                        // step marked as failed.
                        bResult = true;

                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                        pctl.EnableNoahService();
                    }

                    if (bResult)
                    {
                        dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 15));
                        this.migrateModulessresult = true;
                    }
                    else
                    {
                        // The message is queued to the UI thread, and the failed module step later
                        // triggers the overall error message.
                        dispOp.BeginInvoke(new Action(() =>
                            System.Windows.MessageBox.Show("Unable to migrate modules.", "NOAH-4 Migration",
                                MessageBoxButton.OK)));
                    }
                }

                // second database migration handling - migrate to database server handled by database integration
                // layer and NoahLink
                bool bNLMigrationResult = false;
                if (bMigrateDatabase)
                {
                    bool bSetMigrateDatabase = bMigrateDatabase;

                    // If the SQL Server check fails, both database blocks are skipped and
                    // bNLMigrationResult stays false. The run then ends with the error message.
                    bool bAllowMigrateDatabase = SqlServerDetection.IsVersionOk();

                    if (bSetMigrateDatabase && bAllowMigrateDatabase)
                    {
                        dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 5));

                        try
                        {
                            // The program data directory is the source here, with true as the
                            // second argument. The external page passes the chosen backup file and
                            // false.
                            bNLMigrationResult =
                                MigrationUtility.Global.Instance.PatientDataMigration(
                                    MigrationUtility.Global.Instance.NOAHProgramDataDirectory, true);
                        }
                        catch
                        {
                            // An exception leaves bNLMigrationResult false, so the final check
                            // reports an error as well.
                            dispOp.BeginInvoke(new Action(() =>
                                    System.Windows.MessageBox.Show("Error migrating patient data to database server.", "NOAH-4 Migration",
                                        MessageBoxButton.OK)));
                        }
                    }

                    //History DB Handling 
                    if (bSetMigrateDatabase && bAllowMigrateDatabase)
                    {
                        string HistoryMigLog;
                        Privevex.Noah.BusinessAPI._Classes._Util.LocalDBInfo ldi = new Privevex.Noah.BusinessAPI._Classes._Util.LocalDBInfo();

                        // This runs under the same checks even when the patient migration failed.
                        // It returns its log lines and, through the out parameter, the path of the
                        // log file.
                        List<string> lMigrationLog  =MigrationUtility.Global.Instance.MigrateLocalHistoryDBs(
                            ldi.CreateNew(),MigrationUtility.Global.Instance.GetNewLocalDBInfo(), out HistoryMigLog);

                        // With a null path, no log file is written.
                        if (HistoryMigLog != null)
                        {
                            if (File.Exists(HistoryMigLog))
                            {
                                // Any earlier log at this path is replaced by the new one.
                                File.Delete(HistoryMigLog);
                            }

                           

                            using (FileStream sw = File.Create(HistoryMigLog))
                            {
                                using (StreamWriter swriter = new StreamWriter(sw))
                                {
                                    if (lMigrationLog != null)
                                    {
                                        foreach (string s in lMigrationLog)
                                        {
                                            swriter.WriteLine(s);
                                        }
                                    }
                                    else
                                    {
                                        // A null list of log lines is recorded as a single
                                        // placeholder line.
                                        swriter.WriteLine("No user local databases detected.");
                                    }
                                }
                            }
                        }
                    }
                }

                //Settings migration
                bool bMigrateSettingsResult = false;
                if (bMigrateSettings)
                {
                    // If no settings can be migrated, conversion is skipped and only a status text
                    // is shown.
                    bool bAllowMigrateSettings = SettingsMigration.CanMigrateSettings();

                    if (bAllowMigrateSettings)
                    {
                        try
                        {
                            dispOp.BeginInvoke(new Action(() => ProgressText.Content = "Migrating settings..."));
                            dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 40));


                            // The settings outcome is not part of the final success check. A
                            // failure or exception here shows at most its own message.
                            bMigrateSettingsResult = SettingsMigration.ConvertSettings();

                            if (bMigrateSettingsResult)
                            {
                                dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 45));

                                applySettings_result = bMigrateSettingsResult;
                                dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 50));
                                this.applySettings_result = true;
                            }
                            else
                            {
                                dispOp.BeginInvoke(new Action(() =>
                                            System.Windows.MessageBox.Show("NOAH 4 Settings could not be migrated due to error",
                                                "NOAH-4 Migration", MessageBoxButton.OK)));
                            }
                            dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 55));
                        }
                        catch
                        { }
                    }
                    else
                    {
                        dispOp.BeginInvoke(new Action(() => 
                            ProgressText.Content = "No settings found to migrate."));
                        bMigrateSettingsResult = false;
                        dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 55));
                    }
                }

                dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 55));
                dispOp.BeginInvoke(new Action(() => ProgressText.Content = "Restarting services..."));

                // restart Noah Service
                dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 60));


                // The service and hosts are started after all steps, whatever their outcome.
                // Failures to start the hosts are ignored.
                ProcessController pctl1 = GlobalProcessController.ProcessController;
                pctl1.StartNoahService();

                dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 80));

                dispOp.BeginInvoke(new Action(() => ProgressText.Content = "Restarting UIs..."));

                try
                {
                    pctl1.StartDashboardHost();
                    pctl1.StartWidgetHost();
                }
                catch { }

                // check for issues
                if ((migrateModulessresult == false) ||
                    ((bMigrateDatabase == true) && (bNLMigrationResult == false)))
                {
                    // The final box is modal and shown before DoWork returns, so dispOp_Completed
                    // runs only after it is dismissed.
                    System.Windows.MessageBox.Show("An error occurred while migrating the Database.",
                        "NOAH-4 Migration",
                        MessageBoxButton.OK);
                }
                else
                {
                    dispOp.BeginInvoke(new Action(() => migrationProgress.Value = 100));
                    dispOp.BeginInvoke(new Action(() => ProgressText.Content = "Migration is completed."));

                    System.Windows.MessageBox.Show("Migration is complete.", "NOAH-4 Migration", MessageBoxButton.OK);
                }
            };
            migThread.RunWorkerCompleted += dispOp_Completed;
            migThread.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread after the worker ends. It clears the busy flag, re-enables Back
        /// and Cancel, unchecks every option and shows the form again, while Migrate is left
        /// disabled.
        /// </summary>
        private void dispOp_Completed(object sender, EventArgs e)
        {
            this.migrationProgress.Value = 0;
            this.ProgressText.Content = "";

            MainWindow.bMigrationBusy = false;

            this.backButton.IsEnabled = true;
            this.cancelButton.IsEnabled = true;

            this.migrateButton.IsEnabled = false;
            this.migratePatients_checkbox.IsChecked = false;
            this.migrateModulesCheckBox.IsChecked = false;
            this.migrateSettings_checkbox.IsChecked = false;
            this.applySettings_result = false;
            this.migrateButton.Visibility = Visibility.Visible;

            this.label2.Visibility = System.Windows.Visibility.Visible;
            this.migrateModulesCheckBox.Visibility = System.Windows.Visibility.Visible;
            this.modulesMigrated.Visibility = System.Windows.Visibility.Visible;
            this.MigrateModulesDescription.Visibility = System.Windows.Visibility.Visible;
            this.migrateSettings_checkbox.Visibility = System.Windows.Visibility.Visible;
            this.SettingsMigratedOK.Visibility = System.Windows.Visibility.Visible;
            this.MigrateSettingsDescription.Visibility = System.Windows.Visibility.Visible;
            this.migratePatients_checkbox.Visibility = System.Windows.Visibility.Visible;
            this.PatientsMigratedLabel.Visibility = System.Windows.Visibility.Visible;
            this.MigrateDatabaseDescription.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Maps progress states from the shared migration event to fixed bar values. BeginInvoke is
        /// asynchronous, so the raising thread does not wait. The previous-settings state adds 10
        /// to the current value, for example 40 becomes 50.
        /// </summary>
        private void DatabaseProgress(object sender, ProgressEventArgs e)
        {
            Dispatcher d = this.Dispatcher;
            d.BeginInvoke(new Action(() =>
            {
                switch (e.operation)
                {
                    case ProgressEventArgs.migrationState.migrateDatabaseState:
                        ProgressText.Content = "Migration database";
                        break;
                    case ProgressEventArgs.migrationState.migratePreviousSettingsState:
                        ProgressText.Content = "Migration previous settings";
                        this.applySettings_result = false;
                        migrationProgress.Value += 10;
                        break;
                    case ProgressEventArgs.migrationState.noahDatabaseUpgradeMigration:
                        ProgressText.Content = "Migrating previous variables to standard";
                        migrationProgress.Value = 30;
                        break;
                    case ProgressEventArgs.migrationState.patientMigrationHead:
                        ProgressText.Content = "Migration Patient Tables...";
                        migrationProgress.Value = 95;
                        break;
                    default:
                        break;
                }
            }));
        }

        private void Grid_Initialized(object sender, EventArgs e)
        {
            // The external page subscribes to the same event, so once both pages exist each event
            // reaches both handlers. Each handler reacts only to the states in its own switch.
            MigrationUtility.Global.Instance.evProgressUpdate += DatabaseProgress;
        }

        /// <summary>
        /// event handler for clicking backbutton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            // MainWindow maps this key to the instructions page.
            OnReturn(new ReturnEventArgs<string>("exitMigrationScreen"));
        }

        
    }
}
