using System;
using System.Linq;
using System.Windows;



namespace MigrationUtility
{
    using System;


    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        public static string[] mArgs = null;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
        }
    }

    internal class Program
    {
        /// <summary>
        /// special handler to catch unhandled exceptions and gracefully
        /// exit from the application
        /// </summary>
        static void MyUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            log4net.l.log.Fatal("MigrationUtility: unhandled exception", args.ExceptionObject as Exception);
        }

        /// <summary>
        /// WPF requires an STA thread for its UI.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // The handler is registered before the application runs. It logs the exception; an
            // unhandled exception still terminates the process.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyUnhandledExceptionHandler);

            App app = new App();
            // This custom Main replaces the generated one, so InitializeComponent must run here to
            // apply StartupUri and the Startup and Exit handlers.
            app.InitializeComponent();

            app.Run();
        }
    }
}
