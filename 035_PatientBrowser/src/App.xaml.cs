using System;
using System.Globalization;
using System.IO;
using System.Windows;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Implementation;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Unity;
using UserManager;
using UserManager.ViewModel;

namespace PatientBrowser
{
    /// <summary>
    /// Connects BusinessAPI to the NOAH client (server of the last used profile), logs the user in,
    /// registers BusinessAPI and the PatientManager in the Unity container for MainWindow and its view
    /// model to resolve, and shows MainWindow. A file named on the command line is imported at start.
    /// </summary>
    public partial class App : Application
    {
        public static bool IsImportToLaunch;
        public static string FileNameToImport;

        void Application_Startup(object sender, StartupEventArgs e)
        {
            BusinessAPI businessServer = null;
            try
            {
                // Other arguments (the log off restart passes Util.RefreshNoahESToken) are no file.
                if (e.Args.Length > 0 && File.Exists(e.Args[0]))
                {
                    IsImportToLaunch = true;
                    FileNameToImport = e.Args[0];
                }

                BusinessSystemSettings businessSystemSettings = new BusinessSystemSettings();
                string hostServer = string.Empty;
                int? port = null;
                ServerProfile profile = businessSystemSettings.GetLastUsedProfile();
                if (profile != null)
                {
                    hostServer = profile.ServerName;
                    if (!string.IsNullOrWhiteSpace(profile.PortNo))
                        port = Convert.ToInt32(profile.PortNo);
                }

                businessServer = new BusinessAPI();
                businessServer.Initialize(hostServer, port, null, NoahAppType.CLIENT);
                businessServer.LanguageID = businessSystemSettings.GetLanguageID();
                businessServer.RegionID = businessSystemSettings.GetCountryID();
                WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = new CultureInfo(businessSystemSettings.GetLanguageID());

                // The login dialog sets the client's current user; MainWindow logs it off when it closes.
                UserLoginWindow loginWindow = new UserLoginWindow();
                loginWindow.DataContext = new UserLoginControlViewModel(businessServer, false, businessSystemSettings, null, NoahAppType.CLIENT, false, log4net.l.log);
                if (loginWindow.ShowDialog() != true || businessServer.CurrentUser == null)
                {
                    log4net.l.log.Info("PatientBrowser.App: no user logged in, program ends");
                    businessServer.Dispose();
                    Shutdown();
                    return;
                }

                PatientManagerServer.PatientManager patientManager = new PatientManagerServer.PatientManager();
                patientManager.Init(businessServer, new UserManager.UserManager(businessServer, log4net.l.log).GetAllUserNames());

                UnitySingleton.Instance.Container.RegisterInstance(businessServer);
                UnitySingleton.Instance.Container.RegisterInstance(patientManager);

                // MainWindow saves, logs off and disposes BusinessAPI when it closes.
                MainWindow window = new MainWindow();
                MainWindow = window;
                ShutdownMode = ShutdownMode.OnMainWindowClose;
                window.Show();
            }
            catch (Exception ex)
            {
                log4net.l.log.ErrorFormat("PatientBrowser.App.Application_Startup() {0}", ex);
                businessServer?.Dispose();
                Shutdown();
            }
        }
    }
}
