/*
 * Lets outside callers get a patient ID or a user ID by driving this app's windows on the
 * application dispatcher. To get a patient ID when a main window already exists, it activates that
 * window, subscribes to `PatientSelected` and blocks until the handler stores the ID and signals a
 * static event. Otherwise it opens a new main window modally and reads the active patient after it
 * closes. In both cases a non-empty ID list is set on the patient list beforehand and cleared
 * afterwards. User IDs come from a modal login dialog, and `CloseAllWindows` closes any login
 * windows.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BusinessSystemExternalControlsLibrary;
using log4net;
using static log4net.l;
using PatientManagerGUI;
using PatientManagerGUI.ViewModel;
using UserManager;
using UserManager.ViewModel;

namespace PatientManagerGUI
{
    public class WinHelper
    {
        #region Properties

        /// <summary>
        /// Written by the selection handler and read by the waiting thread once `autoEvent`
        /// releases it.
        /// </summary>
        private int _PatientId;
        /// <summary>
        /// Static, so every instance shares it. It starts unsignalled, and each `Set` releases one
        /// waiter.
        /// </summary>
        private static AutoResetEvent autoEvent = new AutoResetEvent(false);

        #endregion
        #region Methodes

        public void GetPatientIDFromPatientManager(out int PatientID, int[] PatientIDs)
        {
            try
            {
                Window win = null;
                // Stays -1 when the modal dialog returns false.
                var patID = -1;

                // First check if there is already a window for PatientManager, in case Activate and exit
                WPFControlThreadingExtensions.InvokeIfRequired(Application.Current.Dispatcher, () =>
                {
                    // If several main windows exist, the last one found is used; each one is
                    // activated and focused.
                    foreach (Window wnd in Application.Current.Windows)
                    {
                        if (wnd is MainWindow)
                        {
                            win = wnd;
                            if (!wnd.IsActive)
                            {
                                wnd.Activate();
                            }
                            wnd.Focus();
                        }
                    }
                }, DispatcherPriority.DataBind);
                if (win == null)
                {
                    //PatientManager needs to start as ShowDialog and get a Patient from PatientList
                    WPFControlThreadingExtensions.InvokeIfRequired(Application.Current.Dispatcher, () =>
                    {
                        win = new MainWindow();
                        // A non-empty ID array is handed to the patient list before refreshing;
                        // null or empty leaves it unchanged.
                        if (PatientIDs != null && !PatientIDs.Length.Equals(0))
                        {
                            (win as MainWindow)._mainWindowViewModel._PatientListControlViewModel.inIDs = PatientIDs;
                        }
                        (win as MainWindow)._mainWindowViewModel._PatientListControlViewModel.OnRefreshPatientList();
                        // Blocks until the window closes. The view model sets the result to true
                        // when a patient is chosen in launched mode.
                        bool? bResult = win.ShowDialog();
                        if (PatientIDs != null && !PatientIDs.Length.Equals(0))
                        {
                            (win as MainWindow)._mainWindowViewModel._PatientListControlViewModel.inIDs = null;
                        }
                        // Both true and null count as accepted, and the ID is then read from the
                        // list's active patient.
                        if (bResult != false)
                        {
                            patID = (win as MainWindow)._mainWindowViewModel._PatientListControlViewModel.ActivePatient.ID;

                        }
                    }, DispatcherPriority.DataBind);

                }
                else
                {
                    MainWindowViewModel mvvm = (win as MainWindow)._mainWindowViewModel;
                    if (mvvm != null)
                    {
                        mvvm.PatientSelected += _mvvm_PatientSelected;
                        try
                        {
                            // As PatientManager is allready started we need to wait for a Patient to he selected
                            if (PatientIDs != null && !PatientIDs.Length.Equals(0))
                            {
                                (win as MainWindow)._mainWindowViewModel._PatientListControlViewModel.inIDs = PatientIDs;
                            }
                            // Waits with no timeout, so the caller must not be the UI thread: the
                            // view model raises `PatientSelected` on that thread.
                            autoEvent.WaitOne();
                            log.Debug("Got a patient from the GUI");
                            patID = _PatientId;
                        }
                        finally
                        {
                            if (PatientIDs != null && !PatientIDs.Length.Equals(0))
                            {
                                (win as MainWindow)._mainWindowViewModel._PatientListControlViewModel.inIDs = null;
                            }
                            // Unsubscribes in `finally`, so the handler does not fire after the
                            // wait has ended or thrown.
                            mvvm.PatientSelected -= _mvvm_PatientSelected;
                        }
                    }
                    else
                    {
                        throw new ApplicationException("Could not access the PatientBrowser.ViewModel.MainWindowViewModel");
                    }
                }
                PatientID = patID;
            }
            catch (Exception ex)
            {
                // Only the message is logged, then the exception is rethrown to the caller.
                log.Error("PatientManagerGUI.WinHelper.GetPatientIDFromPatientManager() Exception caught: " + ex.Message);
                throw;
            }
        }

        //EventHandler to react on selcted Event from GUI
        void _mvvm_PatientSelected(object sender, PatientSelectedEventArgs args)
        {
            try
            {
                // The ID is stored before `Set`, so the released thread reads the new value.
                _PatientId = args.PatientId;
                autoEvent.Set();
            }
            catch (Exception ex)
            {
                log.Error("BSCallBackImp._mvvm_PatientSelected:: Exception caught: " + ex.Message);
                throw;
            }
        }

        public void GetUserIDFromUserManager(out int UserID)
        {
            try
            {
                Window win = null;
                var userID = -1;

                // First check if there is already a login window, otherwise create one
                WPFControlThreadingExtensions.InvokeIfRequired(Application.Current.Dispatcher, () =>
                {
                    // Reuses an existing login window if one is open, but attaches a new view
                    // model every time.
                    foreach (Window wnd in Application.Current.Windows)
                    {
                        if (wnd is UserLoginWindow)
                        {
                            win = wnd;
                        }
                    }
                    if (win == null)
                    {
                        win = new UserLoginWindow();
                    }
                    var viewModel = new UserLoginControlViewModel(App._businessServer, false, App._businessSystemSettings, App._bsCallback, App.AppType, false, log);
                    win.DataContext = viewModel;
                    // Modal; the user ID is read from the view model once the dialog closes.
                    win.ShowDialog();
                    userID = viewModel.UserID;
                }, DispatcherPriority.DataBind);
                UserID = userID;
            }
            catch (Exception ex)
            {
                log.Error("PatientManagerGUI.WinHelper.GetUserIDFromUserManager() Exception caught: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Closes only `UserLoginWindow` instances, on the dispatcher; other windows stay open.
        /// </summary>
        public static void CloseAllWindows()
        {
            try
            {
                WPFControlThreadingExtensions.InvokeIfRequired(Application.Current.Dispatcher, () =>
                {
                    foreach (Window win in Application.Current.Windows)
                    {
                        if (win is UserLoginWindow)
                        {
                            (win as UserLoginWindow).Close();
                        }
                    }
                }, DispatcherPriority.DataBind);
            }
            catch (Exception ex)
            {
                log.Error("PatientManagerGUI.WinHelper.GetPatientIDFromPatientManager() Exception caught: " + ex.Message);
                throw;
            }
        }
        #endregion

    }
}
