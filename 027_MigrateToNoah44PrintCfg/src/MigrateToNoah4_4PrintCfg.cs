using Privevex.Noah.BusinessAPI;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace MigrateToNoah4_4PrintCfg
{
    class MigrateToNoah4_4PrintCfg
    {
        static bool Logging = true;
        static bool Quiet = false;
       
        public static log4net.ILog Logger;
        private static void InitLogging()
        {
        }

        private static void Log(string Format, params object[] oa)
        {
        }

        private static string GetConfigurationString(BusinessAPI bs, string scope, string property)
        {
            return null;

        }

        public static void DeleteExistingConfiguration(BusinessAPI bs, string scope)
        {
        }

        // This will return  a System.Windows.Media.Imaging.BitmapImage.
        // Requires reference to PresentationCore.
        public static System.Windows.Media.Imaging.BitmapImage ImageFromBuffer(Byte[] bytes)
        {
            return null;
        }

        private static void ServicesRunning()
        {
        }

        private static void Migrate()
        {
        }

        static void Main(string[] args)
        {
            // Switches are compared in lower case, so "/QUIET" and "/quiet" both match. Order does
            // not matter, and unknown arguments are ignored.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].ToLower()=="/quiet")
                    Quiet = true;

                if (args[i].ToLower() == "/nologging")
                    Logging = false;
            }

            // This runs after all switches are parsed, so "/nologging" anywhere on the command
            // line keeps the logger from being set up before any message is written.
            if (Logging)
                InitLogging();

            // If not quiet, make 'em feel secure
            if ( ! Quiet )
            {
                // The warning is shown only when "/quiet" is absent. A quiet run skips it and gets
                // no chance to cancel.
                Log("This program will migrate an existing print configuration from Noah 4.3.6 to Noah 4.4.  Run in while Noah (and Noah Service) are NOT running.");
                Log("Hit Ctrl-C if Noah and Noah Service are running and you don't want to continue.");
            }
            else
            {
                // If quiet, migrate right away
                Migrate();
            }
        }
    }
}
