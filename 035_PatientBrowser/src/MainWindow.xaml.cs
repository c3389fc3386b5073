/*
 * Main window that resolves a business server and a main view model from a shared Unity container,
 * binds the view model as DataContext and restores saved window bounds only if they fall within
 * the virtual screen. A subscription to business events turns a must-disconnect event into an
 * error message and an application shutdown on the dispatcher thread. Closing is vetoed while
 * known modules or a single process named NOAHConsole are running, or while the view model forbids
 * it. Otherwise settings are saved, the user is logged off and the server is disposed. Routed
 * commands forward paging to the module bar view model, focus the patient search box and open
 * help.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using log4net;
using PRIVEVEX.Noah.CommonUtil;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using Unity;
using System.ComponentModel;
using SearchTextBox = Privevex.Noah.InternalComponents.SearchTextBox;

namespace PatientBrowser
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One static logger shared by every instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(MainWindow));

        /// <summary>
        /// Set in InitializeNoah and cleared to null by the must-disconnect handler.
        /// </summary>
        private Privevex.Noah.BusinessAPI.BusinessAPI _businessServer;
        /// <summary>
        /// Cleared to null on must-disconnect, which makes Window_Closing skip saving settings and
        /// logging off.
        /// </summary>
        private ViewModel.MainWindowViewModel      _mainWindowViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            // Any exception from either step is logged and swallowed, so the window is still
            // constructed, possibly with the fields left null.
            try
            {
                InitializeComponent();
                // Has to run after InitializeComponent because it reads contactInfoControl.Width,
                // a named element created there.
                InitializeNoah();
            }
            catch (Exception ex)
            {
                log.ErrorFormat("PatientBrowser.MainWindow.ctor() " + ex);
            }
        }

        /// <summary>
        /// Resolve business server and view model, add eventhandler for business events and restore the window bounds.
        /// </summary>
        private void InitializeNoah()
        {
            // The server and the view model are resolved from the same container singleton.
            _businessServer = CommonControlsLibrary.Implementation.UnitySingleton.Instance.Container.Resolve<Privevex.Noah.BusinessAPI.BusinessAPI>();

            _mainWindowViewModel = CommonControlsLibrary.Implementation.UnitySingleton.Instance.Container.Resolve<PatientBrowser.ViewModel.MainWindowViewModel>();
            // Gives the patient list view model a reference to this window.
            _mainWindowViewModel._PatientListControlViewModel._Window = this;
            _businessServer.BusinessAPIEvent += OnNoahBusinessAPIEvent;
            this.DataContext = _mainWindowViewModel;
            Rect r = _mainWindowViewModel.View.RestoreBounds;
            // check restore bounds.
            if(!(r.Width == 0 && r.Height == 0))
            {
                double vscreen_left = SystemParameters.VirtualScreenLeft;
                double vscreen_top = SystemParameters.VirtualScreenTop;
                double vscreen_width = SystemParameters.VirtualScreenWidth;
                double vscreen_height = SystemParameters.VirtualScreenHeight;
                double margin = 10;
                // The margin is the gap between the primary screen size and its full-screen client
                // area plus 10; e.g. 1080 - 1040 + 10 gives screen_height 50, while equal widths
                // give screen_width 10.
                double screen_width = (SystemParameters.PrimaryScreenWidth - SystemParameters.FullPrimaryScreenWidth) + margin;
                double screen_height = (SystemParameters.PrimaryScreenHeight - SystemParameters.FullPrimaryScreenHeight) + margin;
                // The saved rectangle must reach more than screen_width past the left edge and
                // start more than screen_width before the right edge. E.g. virtual left 0, width
                // 3840, screen_width 10: Left -100, Width 500 passes (400 > 10, -90 < 3840), while
                // Left 3835 fails (3845 < 3840 is false).
                if(r.Left + r.Width > vscreen_left + screen_width && r.Left + screen_width < vscreen_left + vscreen_width)
                {
                    // Left and Width are applied together, or neither is.
                    Left = r.Left;
                    Width = r.Width;
                }
                // The top must not lie above the virtual top, and top plus screen_height must stay
                // above its bottom. E.g. height 1080, screen_height 50: Top 1000 passes, while Top
                // 1040 fails because 1090 < 1080 is false.
                if(r.Top >= vscreen_top && r.Top + screen_height < vscreen_top + vscreen_height)
                {
                    Top = r.Top;
                    // Height itself is not range-checked; only the top edge is.
                    Height = r.Height;
                }
            }
            //To make sure the UserControlSize is updated properly.
            _mainWindowViewModel._ContactInfoControlViewModel.UserControlSize = (double)contactInfoControl.Width;
        }

        /// <summary>
       /// On NoahBusiness event.
       /// </summary>
       /// <param name="arg">The argument.</param>
        public void OnNoahBusinessAPIEvent(Privevex.Noah.BusinessAPI.IBusinessAPIEventArg arg)
        {
            // Every other event type is ignored.
            if (arg.EventType == Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType.NOAHMustDisconnect)
            {
                OnMustDisconnectNoah();
            }
        }

        /// <summary>
        ///  Show message box when Noah must disconnect and quit Noah.
        /// </summary>
        void OnMustDisconnectNoah()
        {
            try
            {
                // Invoke is synchronous, so the raising caller waits until the message box is
                // dismissed and Shutdown has been requested.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind,
                    new System.Threading.ThreadStart(delegate
                        {
                            _mainWindowViewModel = null;
                            _businessServer = null;
                            // The text comes from a resource key and is shown and logged
                            // unchanged.
                            string msg = DefaultConfigurationData.GetResourceByName("ErrorMessagesRes:tbFatalError");
                            CustomMessageBox.Show(msg);
                            log.ErrorFormat(msg);
                            Application.Current.Shutdown();
                            return;
                        }
                   ));
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the delegate are rethrown by Invoke and end up logged
                // here as well.
                log.ErrorFormat("PatientBrowser.MainWindow.OnMustDisconnectNoah " + ex);
            } 
        }

        /// <summary>
        /// Handles the Closing event of the Window1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // ReadyForClosing itself shows the message that lists the blocking programs.
                e.Cancel = !ReadyForClosing();
                if (!e.Cancel && _mainWindowViewModel != null)
                {
                    Window window = (Window)sender;
                    //check on button clicks so
                    if (!_mainWindowViewModel.bAllowed2CloseApplication)
                    {
                        // The close is cancelled even when no module is running, and the method
                        // returns before any saving, logoff or disposal.
                        e.Cancel = true;
                        return;
                    }
                    //window.WindowState will be wrong in OnClosingCommandExecute when window.WindowState = minimize.
                    if(window.WindowState == WindowState.Minimized)
                    {
                        // The window state is therefore saved as Normal, never as Minimized.
                        window.WindowState = WindowState.Normal;
                    }
                    //Save all data and UI settings before closing!
                    _mainWindowViewModel.SaveDataAndUISettings(window.RestoreBounds, window.WindowState);
                    // Runs only after the settings are saved, and passes whether the logoff button
                    // was the trigger.
                    _businessServer.LogoffCurrentUserID(_mainWindowViewModel._MenuBarControlViewModel.LogoffButtonPressed);
                    log.DebugFormat("MainWindow.Window_Closing: LogoffCurrentUserID returned, LogoffButtonPressed {0}", _mainWindowViewModel._MenuBarControlViewModel.LogoffButtonPressed);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("PatientBrowser.MainWindow::Window_Closing " + ex);
            }

            try
            {
                // Kept in a separate try so that, if saving or logoff throws after Cancel was
                // already set false, the server is still disposed.
                if (!e.Cancel)
                {
                    //Close businessServer - required for Business_UserManagerAccess.BusinessUserManagerAccess::Dispose()
                    _businessServer?.Dispose();
                }
            }
            catch (Exception exc)
            {
                log.ErrorFormat("PatientBrowser.MainWindow::Window_Closing " + exc);
            }
        }

        ///<summary>
        /// Check if all modules are closed.
        /// </summary>
        /// <returns>True, if all modules are closed or no module ever runned.</returns>
        /// 
        private bool ReadyForClosing()
        {
            // Names are gathered by matching each running module's ModuleID against every entry in
            // Modules. A name is added once for each match, so duplicates are possible. Exactly
            // one process named NOAHConsole also adds "Noah Console", while zero or several such
            // processes add nothing.
            List<string> runningModulesNames = new List<string>();
            foreach (RunningModule runningModul in _businessServer.RunningModules)
            {
                foreach (Privevex.Noah.BusinessAPI.Module modul in _businessServer.Modules)
                {
                    if (runningModul.ModuleID == modul.ModuleID)
                        runningModulesNames.Add(modul.Name);
                }
            }

            // Console lassen wir mal nicht für Triggerung des LogOffs ausreichen, wollten wir vorher aber abfragen.
            if (Process.GetProcessesByName("NOAHConsole").Length == 1)
                runningModulesNames.Add("Noah Console");

            // The message puts a blank line under the text and then each blocking name on its own
            // line; it is shown only when at least one name was found.
            if (runningModulesNames.Count > 0)
            {
                string msg = DefaultConfigurationData.GetResourceByName("MiscRes:txtYouCannotCloseNoahBeforeClosingTheFollowingPrograms");

                string caption = DefaultConfigurationData.GetResourceByName("MiscRes:txtUnableToCloseNoah");
                CustomMessageBox.Show(
                    msg + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, runningModulesNames),
                    caption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk
                    );
            }

            // True only when nothing blocks closing.
            return runningModulesNames.Count == 0;
        }

        #region RoutedCommands

        //Previous/Next-Page commands.
        private void OnPreviousPageCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Paging handlers only delegate to the module bar view model; failures are logged, not
            // rethrown.
            try
            {
                _mainWindowViewModel._ModuleBarControlViewModel.OnPreviousButtonCommand(sender, e);
            }
            catch (Exception ex)
            {
                log.Error("PatientBrowser.MainWindow::OnPreviousPageCommandExecute() " + ex);
            }
        }

        private void OnNextPageCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _mainWindowViewModel._ModuleBarControlViewModel.OnNextButtonCommand(sender, e);
            }
            catch (Exception ex)
            {
                log.Error("PatientBrowser.MainWindow::OnNextPageCommandExecute() " + ex);
            }
        }
        
        /// <summary>
        /// If the delegate throws, e.CanExecute keeps its default of false, so the command stays
        /// disabled.
        /// </summary>
        private void CanPreviousPageCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                _mainWindowViewModel._ModuleBarControlViewModel.CanPreviousPageCommandExecute(sender, e);
            }
            catch (Exception ex)
            {
                log.Error("PatientBrowser.MainWindow::CanPreviousPageCommandExecute() " + ex);
            }
        }

        private void CanNextPageCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                _mainWindowViewModel._ModuleBarControlViewModel.CanNextPageCommandExecute(sender, e);
            }
            catch (Exception ex)
            {
                log.Error("PatientBrowser.MainWindow::CanNextPageCommandExecute() " + ex);
            }
        }

        //Find command.
        private void OnFindCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Looks up the template part inside the patient list control's name scope and makes it
            // the logically focused element of this window.
            SearchTextBox searchTextBox = (SearchTextBox)this.patientListCtrl.FindName("PART_SearchTextBox");
            System.Windows.Input.FocusManager.SetFocusedElement(this, searchTextBox);
        }

        private void CanFindCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Find is always available.
            e.CanExecute = true;
        }

        //Help command
        private void OnHelpCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the help topic for the patient browser.
            PRIVEVEX.Noah.CommonUtil.Text.LoadHelpText(HelpTextID.IDH_PatientBrowser);
        }

        private void CanHelpCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion


        private void PopupAboutBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press on the about popup clears the info-button flag in the view model.
            _mainWindowViewModel.IsCheckedInfoButton = false;
        }
    }

}
