using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;

namespace CommonUtil
{
    public class ActionConverterHost
    {
        /// <summary>
        /// Shared lock object for the single instance; all threads use the same one.
        /// </summary>
        private static readonly object Locker = new object();
        private AssemblySandBox _actionConverterSandBox;
        private EventHandler _updated;
        private bool _handleActionConverterRegistration = true;

        /// <summary>
        /// Handlers are kept under Locker.
        /// </summary>
        internal event EventHandler Updated
        {
            add
            {
                lock (Locker)
                    _updated += value;
            }
            remove
            {
                lock (Locker)
                    _updated -= value;
            }
        }

        /// <summary>
        /// The single host, made on first use.
        /// </summary>
        private static readonly Lazy<ActionConverterHost> _instance = new Lazy<ActionConverterHost>(() =>
        {
            return new ActionConverterHost();
        });
        public static ActionConverterHost Instance => _instance.Value;

        private ActionConverterHost()
        {

        }
       

        public int HostingSystemUpdateVersion { get; set; }

        /// <summary>
        /// Starts true; the field is set in its declaration.
        /// </summary>
        public bool HandleActionConverterRegistration
        {
            get { return _handleActionConverterRegistration; }
            set { _handleActionConverterRegistration = value; }
        }

        private void SystemUpdateEventHandler(object sender, EventArgs args)
        {
           
        }

        private bool ExtractAndRegisterActionConverterAssembly()
        {
           
            return true;
        }

        private bool ExtractAndRegisterGlobObFile()
        {
            
            return true;
        }

        private void RunNoahConfig(string arguments)
        {
           
        }

        private void RunExecutable(string file, string arguments)
        {
           
        }

        private void RegisterActionConverters(string actionconverterAssemblyFilePath)
        {
            
        }

        /// <summary>
        /// Returns null for every data type and format pair, including an empty input array.
        /// </summary>
        public byte[] ConvertData
            (Int16 dataType, Int16 fromFormat, Int16 toFormat, byte[] publicData)
        {
            return default;
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers must check for null first.
        /// </summary>
        public List<Tuple<Int16, Int16, Int16, bool>> GetActionConverterInf()
        {
           
            return null;
        }

        /// <summary>
        /// Reports success whatever the assembly bytes hold, including null.
        /// </summary>
        private bool ReloadExternalConverters(byte[] actionConverterAssemblyData)
        {
            return true;
        }
        private bool ReloadActionConverters()
        {
            return true;
        }

        private bool InternalReloadEmbeddedConverters()
        {
           
            return true;
        }
    }

}
