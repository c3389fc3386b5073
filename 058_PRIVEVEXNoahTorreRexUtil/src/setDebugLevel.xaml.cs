using System;
using System.Windows.Controls;
using log4net;
using System.Reflection;
using System.Windows;
using System.IO;
using log4net.Config;
using PRIVEVEX.Noah.TorreRexUtil.ViewModel;
using System.Diagnostics;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    /// <summary>
    /// Interaktionslogik für setDebugLevel.xaml
    /// Logging enabled
    /// </summary>
    public partial class setDebugLevel : Window
    {
        private SetDebugLevelViewModel vm;
               
        /// <summary>
        /// Initializes a new instance of the <see cref="setDebugLevel"/> class.
        /// </summary>
        public setDebugLevel()
        {

            try
            {
                // logging library is configured by framework config file
                string clientConfigFile = System.Reflection.Assembly.GetExecutingAssembly().Location + ".config";

                // Allow override of the config file if mono's deployment structure is required
                var configFile = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), $"Noah{Path.DirectorySeparatorChar}{Path.GetFileName(clientConfigFile)}"));
                if (!configFile.Exists)
                    configFile = new FileInfo(clientConfigFile);

                if (configFile.Exists)
                {
                    // The file is watched, so later edits, such as a new debugLevel, reload the
                    // log setup while the program runs.
                    XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), configFile);
                    // Points the AppDomain at this file; ConfigurationManager reads it only after
                    // its cached state is reset below.
                    AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", configFile.FullName);

                    System.Reflection.FieldInfo[] configSystemField = null;
                    // Reads private fields of ConfigurationManager by name; if a runtime lacks
                    // them, the null checks skip the reset.
                    var configType = typeof(System.Configuration.ConfigurationManager).GetNestedType("ClientConfigPaths", System.Reflection.BindingFlags.NonPublic);
                    if (configType != null)
                        configSystemField = configType.GetFields();

                    System.Reflection.FieldInfo s_initStateField = typeof(System.Configuration.ConfigurationManager).GetField("s_initState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                    System.Reflection.FieldInfo s_configSystemField = typeof(System.Configuration.ConfigurationManager).GetField("s_configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                    if (s_initStateField != null && s_configSystemField != null && configSystemField != null)
                    {
                        // Copies the value of the second public field of ClientConfigPaths into
                        // s_initState, which relies on that field's order.
                        s_initStateField.SetValue(null, configSystemField[1].GetValue(null));
                        s_configSystemField.SetValue(null, null);
                    }

                    System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                    // Reading one section makes ConfigurationManager load the new file now.
                    System.Configuration.ConfigurationManager.GetSection("system.runtime.remoting");

                   
                }

            }
            catch (Exception)
            {
            }

            // logging system can now be used...

            InitializeComponent();
                   
            vm = new SetDebugLevelViewModel();

            //Fills object and contains parameters that change the log-levels
            vm.Init();
           
            // The binding will be done to itemscollection/listobjects
            this.DataContext = vm;
            
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            vm.Save();
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();

            // Opens Explorer at the folder of the row's log file (relative to its config file).
            DebugLevelObject row = (DebugLevelObject)((FrameworkElement)sender).DataContext;
            startInfo.FileName = "explorer.exe";
            startInfo.Arguments = "/root," + Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(row.ConfigFileName), row.LogFileName));

            Process.Start(startInfo);
        }


    }


}
