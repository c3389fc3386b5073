using System;
using NoahAppSettings = NoahServerLib.Properties.Settings;

namespace NoahDatabaseBackup
{
    /// <summary>
    /// The server as the reports name it, and which reports it wants.
    /// </summary>
    public class NoahApplProperty
    {
        public string ServerName { get; set; }
        public string ServerNumber { get; set; }
        public bool ReportChecks { get; set; }
        public bool ReportFailure { get; set; }
    }

    public static class NoahSystemWorkProc
    {
        /// <summary>
        /// Read from the settings; a server without a name set goes by the machine's name.
        /// </summary>
        public static NoahApplProperty GetNoahApplProperty()
        {
            NoahAppSettings settings = NoahAppSettings.Default;
            return new NoahApplProperty
            {
                ServerName = settings.NOAH_SERVER_NAME != "" ? settings.NOAH_SERVER_NAME : Environment.MachineName,
                ServerNumber = settings.NOAH_SERVER_NUMBER,
                ReportChecks = settings.ReportChecks,
                ReportFailure = settings.ReportFailure
            };
        }

        /// <summary>
        /// The service's first check is the one made before the database was ever checked.
        /// </summary>
        public static bool IsFirstTimeInService(bool everChecked)
        {
            return !everChecked;
        }
    }
}
