/*
 * Sets up log4net once for the class and then saves the log archive where the user chooses. The
 * static constructor picks a config file, preferring the copy under the common application data
 * folder over the assembly's own .config. It loads logging from that file, points APP_CONFIG_FILE
 * at it and resets private ConfigurationManager fields before reopening the configuration.
 * zipAndSave has gatherAndZip build the zip in the temp folder, then copies it to the path the
 * user picks.
 */
using System;
using System.Reflection;
using System.IO;
using System.Configuration;
using log4net;
using log4net.Config;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    internal class zipper
    {
        /// <summary>
        /// The _log.
        /// </summary>
        private static readonly ILog log;

        /// <summary>
        /// Runs once, before the first zipper is created. Any exception is swallowed, so a failure
        /// leaves logging unconfigured and log null rather than stopping the zip.
        /// </summary>
        static zipper()
        {
            // logging library is configured by framework config file
            try
            {
                string clientConfigFile = System.Reflection.Assembly.GetExecutingAssembly().Location + ".config";

                // Allow override of the config file if mono's deployment structure is required
                var configFile = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), $"Noah{Path.DirectorySeparatorChar}{Path.GetFileName(clientConfigFile)}"));
                // The file named like the assembly's config under CommonApplicationData\Noah wins;
                // only when it is missing is the file beside the assembly used.
                if (!configFile.Exists)
                    configFile = new FileInfo(clientConfigFile);

                if (configFile.Exists)
                {
                    // ConfigureAndWatch also reloads the logging setup whenever this file changes
                    // on disk.
                    XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), configFile);
                    AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", configFile.FullName);

                    System.Reflection.FieldInfo[] configSystemField = null;
                    var configType = typeof(System.Configuration.ConfigurationManager).GetNestedType("ClientConfigPaths", System.Reflection.BindingFlags.NonPublic);
                    if (configType != null)
                        configSystemField = configType.GetFields();

                    System.Reflection.FieldInfo s_initStateField = typeof(System.Configuration.ConfigurationManager).GetField("s_initState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                    System.Reflection.FieldInfo s_configSystemField = typeof(System.Configuration.ConfigurationManager).GetField("s_configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                    // The private fields are changed only when all three members were found.
                    // s_initState takes the value of the second ClientConfigPaths field, and
                    // s_configSystem is cleared.
                    if (s_initStateField != null && s_configSystemField != null && configSystemField != null)
                    {
                        s_initStateField.SetValue(null, configSystemField[1].GetValue(null));
                        s_configSystemField.SetValue(null, null);
                    }

                    System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                    System.Configuration.ConfigurationManager.GetSection("system.runtime.remoting");

                }
                // The logger is named after the zipper type.
                log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            }
            catch (Exception)
            {
            }
        }

        public void zipAndSend()
        {
        }

        /// <summary>
        /// Gathers and zips the logs, then copies the zip where the user chooses.
        /// </summary>
        public void zipAndSave()
        {
            // The returned path points at Noah.zip inside the temp folder, and that file stays
            // there after the copy.
            string zipPath = new gatherAndZip().GatherAndZip();
            var dialog = new Microsoft.Win32.SaveFileDialog { FileName = Path.GetFileName(zipPath), Filter = "Zip (*.zip)|*.zip" };
            if (dialog.ShowDialog() == true)
            {
                // With overwrite set to true, an existing file at the chosen path is replaced; a
                // cancelled dialog copies nothing.
                File.Copy(zipPath, dialog.FileName, true);
            }
        }
    }
}
