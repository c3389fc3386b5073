/*
 * Sets up log4net once, on first use of the class, from a config file in the shared
 * application-data folder or, failing that, beside the executing assembly, and exposes one named
 * logger.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace NoahCloudRESTClientShim.Helpers
{
    internal static class ShimPerformanceLogger
    {
        private static bool enabled;
        public static ILog Log;

        static ShimPerformanceLogger()
        {
            // Only this path's file name is reused for the shared-folder lookup below.
            string configFilePath = Assembly.GetExecutingAssembly().Location + ".log4net.config";
            var logConfig = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format("Normenex{0}ODT{0}Shared Components{0}Noah Cloud REST Client{0}{1}", Path.DirectorySeparatorChar, Path.GetFileName(configFilePath))));
            if (!logConfig.Exists)
            {
                logConfig = new FileInfo(configFilePath);
            }
            if (logConfig.Exists)
            {
                // The file is watched, so edits to it take effect without a restart.
                XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), logConfig);
                enabled = true;
            }
            // The logger is fetched even when no config file exists.
            Log = LogManager.GetLogger("ShimPerformanceLogger");
            if (enabled) Log.InfoFormat("PERFORMANCE LOGGING ENABLED");
        }

        public static bool Enabled
        {
            get { return true; }
        }
    }
}
