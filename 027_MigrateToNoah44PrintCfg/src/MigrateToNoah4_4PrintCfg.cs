using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Privevex.Noah.InternalComponents;
using NoahSystemCS_SharedLib;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace MigrateToNoah4_4PrintCfg
{
    class MigrateToNoah4_4PrintCfg
    {
        static bool Logging = true;
        static bool Quiet = false;

        /// <summary>
        /// The print configurations are the manufacturer data of PRIVEVEX (055's
        /// ManufacturerData.PRIVEVEXManufacturerID).
        /// </summary>
        const int PrivevexManufacturerID = 1;

        /// <summary>
        /// Noah 4.3.6 kept a component's print configuration in this configuration scope (the
        /// component's name follows), under the property "PrintConfiguration", Base64-coded.
        /// </summary>
        const string ScopePrefix = "NoahInternalComponent/";

        /// <summary>
        /// The services the migration talks through: the server and the client service.
        /// </summary>
        static readonly string[] NoahServices = { NoahClientConnect.NoahServerServiceName, "NoahClient" };
       
        public static log4net.ILog Logger;
        /// <summary>
        /// The log goes where the log4net section of the program's .config says.
        /// </summary>
        private static void InitLogging()
        {
            log4net.Config.XmlConfigurator.Configure();
            Logger = log4net.LogManager.GetLogger(typeof(MigrateToNoah4_4PrintCfg));
        }

        /// <summary>
        /// To the console, and to the log unless /nologging.
        /// </summary>
        private static void Log(string Format, params object[] oa)
        {
            string s = oa.Length == 0 ? Format : string.Format(Format, oa);
            Console.WriteLine(s);
            if (Logger != null)
                Logger.Info(s);
        }

        /// <summary>
        /// The value of the property in the configuration scope; null when it has none.
        /// </summary>
        private static string GetConfigurationString(BusinessAPI bs, string scope, string property)
        {
            object o = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetAllConfigurationDataByScope, Data = new Noah4ConfigurationDataByPropertyValue { Scope = scope } };
            bs.HandleNoahDataWrapper(ref o);
            Noah4SystemCommand answer = o as Noah4SystemCommand;
            Noah4ConfigurationDataByPropertyValue[] values = (answer != null ? answer.Data : o) as Noah4ConfigurationDataByPropertyValue[];
            if (values == null)
                return null;
            return values.Where(v => v != null && v.Property == property).Select(v => v.Value).FirstOrDefault();

        }

        public static void DeleteExistingConfiguration(BusinessAPI bs, string scope)
        {
            object o = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.DeleteConfigurationDatabyScope, Data = new Noah4ConfigurationDataByPropertyValue { Scope = scope } };
            bs.HandleNoahDataWrapper(ref o);
        }

        // This will return  a System.Windows.Media.Imaging.BitmapImage.
        // Requires reference to PresentationCore.
        public static System.Windows.Media.Imaging.BitmapImage ImageFromBuffer(Byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return null;
            System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes))
            {
                image.BeginInit();
                image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
            }
            return image;
        }

        /// <summary>
        /// Starts the Noah services that are stopped and waits for them; where the services cannot
        /// be controlled (no service manager) the migration goes on with what runs.
        /// </summary>
        private static void ServicesRunning()
        {
            foreach (string name in NoahServices)
            {
                try
                {
                    using (System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController(name))
                    {
                        if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                        {
                            Log("Starting {0}", name);
                            sc.Start();
                            sc.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, TimeSpan.FromMinutes(2));
                        }
                    }
                }
                catch (Exception e)
                {
                    Log("Service {0} not controlled: {1}", name, e.Message);
                }
            }
        }

        /// <summary>
        /// Each component's print configuration moves from its configuration scope to the
        /// manufacturer data (the default configuration's key); the scope is then deleted. A
        /// configuration that cannot be moved keeps its scope.
        /// </summary>
        private static void Migrate()
        {
            ServicesRunning();
            using (BusinessAPI bs = new BusinessAPI())
            {
                bs.Initialize(null, NoahAppType.CLIENT);
                PrintManufacturerDataAccess access = new PrintManufacturerDataAccess(bs);
                foreach (ComponentName component in Enum.GetValues(typeof(ComponentName)))
                {
                    string scope = ScopePrefix + component;
                    try
                    {
                        string cfg = GetConfigurationString(bs, scope, ManufacturerDataType.PrintConfiguration.ToString());
                        if (cfg == null)
                            continue;
                        string key = Privevex.Noah.InternalComponents.Util.MakeManufacturerSetupKey(ManufacturerDataType.PrintConfiguration, component, new[] { "Default" });
                        access.PutData(PrivevexManufacturerID, key, Convert.FromBase64String(cfg));
                        DeleteExistingConfiguration(bs, scope);
                        Log("Migrated the print configuration of {0} to {1}", component, key);
                    }
                    catch (Exception e)
                    {
                        Log("The print configuration of {0} is not migrated: {1}", component, e.Message);
                    }
                }
            }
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
                Log("Hit Enter to continue.");
                Console.ReadLine();
            }

            // If quiet, migrate right away
            Migrate();
        }
    }
}
