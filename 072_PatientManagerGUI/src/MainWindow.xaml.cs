/*
 * Main patient-list window. It builds its view model from the business server, patient manager and
 * style properties held in App's static fields, and subscribes to business API events. A setup
 * failure of the not-ready kind shows a message and closes the window. A MustDisconnect event
 * clears the shared server reference, shows a fatal-error message and shuts the application down.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using BusinessSystemExternalControlsLibrary.Controls;
using log4net;
using PatientManagerGUI.ViewModel;
using PatientManagerServer;
using Privevex.Noah.BusinessAPI;
using BusinessSystemExternalControlsLibrary.Implementation;

namespace PatientManagerGUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set to null after a forced disconnect.
        /// </summary>
        public MainWindowViewModel _mainWindowViewModel;
		
		#region Constructor

        /// <summary>
        /// Constructor of MainWindow
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                InitializeNoah();
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("PatientManagerGUI.MainWindow::ctor() {0}", ex);
            }
        }

        void InitializeNoah()
        {
            try
            {
                // Needs App._businessServer and App._patientManager from AppMutex.Initialize. The
                // list control's view model gets a reference to this window.
                _mainWindowViewModel = new MainWindowViewModel(App._businessServer, App._patientManager, App.StyleProperties);
                App._businessServer.BusinessAPIEvent += new BusinessAPIEventDelegate(OnNoahBusinessAPIEvent);
                this._mainWindowViewModel._PatientListControlViewModel._Window = this;
                this.DataContext = this._mainWindowViewModel;
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // This exception type is treated as the client not being ready. After the user
                // confirms the message, the window is closed through a queued call, because the
                // constructor has not returned yet.
                string message = DefaultConfigurationData.GetResourceByName(@"ErrorMessagesRes:tbNoahClientNotReady");
                string caption = "Noah 4 - " + DefaultConfigurationData.GetResourceByName(@"MiscRes:tbErrorMessage");

                MessageBoxResult result = CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new System.Threading.ThreadStart(delegate
                    {
                        if (result == MessageBoxResult.OK)
                            this.Close();
                        else
                            return;
                    }));

                l.log.ErrorFormat("PatientManagerGUI.MainWindow::InitializeNoah() {0}", ex);
            }
            catch (Exception ex)
            {
                // Other failures are only logged. If one happens before the DataContext line, the
                // window appears without its view model.
                l.log.ErrorFormat("PatientManagerGUI.MainWindow::InitializeNoah() {0}", ex);
            }
        }
		#endregion
        
        #region Noah support        
        public void OnNoahBusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            // Only MustDisconnect is handled; other event types are ignored.
            if (arg.EventType == BusinessAPI.NOAHEventType.MustDisconnect) //noahClient is closing, we need to disconnect
            {
                OnMustDisconnectNoah();
            }
        }

        private void OnMustDisconnectNoah()
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.DataBind,
                                                      new System.Threading.ThreadStart(delegate
                                                          {
                                                              // Invoke waits until the UI thread has run this
                                                              // block. App._businessServer is set to null, so
                                                              // App.Cleanup skips disposing it during the shutdown
                                                              // that follows.
                                                              this._mainWindowViewModel = null;
                                                              App._businessServer = null;

                                                              var message = DefaultConfigurationData.GetResourceByName(@"ErrorMessagesRes:tbFatalError");
                                                              CustomMessageBox.Show(message);
                                                              l.log.ErrorFormat(message);
                                                              
                                                              Application.Current.Shutdown();
                                                          }));
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("PatientBrowser.window1.OnMustDisconnectNoah {0}", ex);
            }
        }
        #endregion
    }
}
