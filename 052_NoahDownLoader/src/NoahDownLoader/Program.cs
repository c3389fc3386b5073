using System;
using System.Collections.Specialized;
using System.Configuration.Install;
using System.Reflection;
using System.Management;
using System.ServiceProcess;
using System.Security.Principal;

using System.Windows.Forms;
using log4net;

namespace NoahDownLoader
{
    static class Program
    {
        /// <summary>
        /// An example of retrieving command line arguments 
        /// that follow the following pattern: 
        /// 
        /// /Argument=Value
        /// </summary>
        static void Main(string[] Args)
        {
            Arguments arg = new Arguments(Args);

            if (arg["RunAptive"] != null)
            {
                MessageBox.Show("Holla");
            }

            if (arg["Install"] != null)
            {
                if (log4net.l.log.IsDebugEnabled)
                {
                    log4net.l.log.DebugFormat("Install");
                }
                SelfInstaller.InstallMe();
            }

            if (arg["Uninstall"] != null)
            {
                if (log4net.l.log.IsDebugEnabled)
                {
                    log4net.l.log.DebugFormat("Uninstall");
                }
                SelfInstaller.UninstallMe();
            }

            if (arg["AppConsole"] != null)
            {
                NoahDownLoadService service = new NoahDownLoadService();
                service.Open();
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ServiceForm());
                service.Close();
            }

            if (arg.Count == 0)
            {
                ServiceBase.Run(new ServiceBase[] { new NoahDownLoadService() });
            }


        }
        public class Arguments
        {

            // Variables
            private StringDictionary Parameters;

            // Constructor
            public Arguments(string[] Args)
            {
                Parameters = new StringDictionary();

                string[] Parts;
                string Param = null;

                foreach (string Txt in Args)
                {
                    var Spliter = new System.Text.RegularExpressions.Regex("^-{1,2}|^/|=|:",
                          System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                    Parts = Spliter.Split(Txt, 3);
                    switch (Parts.Length)
                    {
                        // Found just a parameter? 
                        case 2:
                            // The last parameter is still waiting. 
                            // With no value, set it to true.
                            if (Param != null)
                            {
                                if (!Parameters.ContainsKey(Param))
                                {
                                    Parameters.Add(Param, "true");
                                }
                            }
                            Param = Parts[1];
                            break;
                        // Found a parameter with a value 
                        case 3:
                            // The last parameter is still waiting. 
                            // With no value, set it to true.
                            if (Param != null)
                            {
                                if (!Parameters.ContainsKey(Param))
                                {
                                    Parameters.Add(Param, "true");
                                }
                            }
                            Param = Parts[1];
                            if (!Parameters.ContainsKey(Param))
                            {
                                Parameters.Add(Param, Parts[2]);
                            }
                            Param = null;

                            break;

                    }
                }
                // In case a parameter is 
                // still waiting 
                if (Param != null)
                {
                    if (!Parameters.ContainsKey(Param))
                        Parameters.Add(Param, "true");
                }
            }

            // Retrieve a parameter value if it exists 
            public string this[string Param]
            {
                get
                {
                    return (Parameters[Param]);
                }
            }

            // Porperty Count
            public int Count
            {
                get
                {
                    return Parameters.Count;
                }
            }
        }


        public static class SelfInstaller
        {
            private static readonly string _exePath;

            #region InstallMe 

            public static bool InstallMe()
            {
                try
                {
                    ManagedInstallerClass.InstallHelper(new string[] { _exePath });
                }
                catch (Exception ex)
                {
                    log4net.l.log.ErrorFormat("Install: {0}", ex.Message);
                    return false;
                }
                return true;
            }
            #endregion

            #region UninstallMe 

            public static bool UninstallMe()
            {
                try
                {
                    ManagedInstallerClass.InstallHelper(new string[] { "/u", _exePath });
                }
                catch (Exception ex)
                {
                    log4net.l.log.ErrorFormat("Uninstall: {0}", ex.Message);
                    return false;
                }
                return true;
            }

            #endregion

            static SelfInstaller()
            {
                _exePath = Assembly.GetExecutingAssembly().Location;
            }
        }
    }



}
