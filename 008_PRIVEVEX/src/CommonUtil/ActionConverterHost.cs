using System;
using System.Collections.Generic;
using System.IO;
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

        /// <summary>
        /// The converter assembly (037) that comes with this one, in the same folder.
        /// </summary>
        internal const string ActionConverterAssemblyFileName = "Privevex.Noah.ActionConverters.dll";

        private static string AssemblyDirectory
        {
            get { return Path.GetDirectoryName(typeof(ActionConverterHost).Assembly.Location); }
        }

        /// <summary>
        /// Loads the converters once, when the host is first used.
        /// </summary>
        private ActionConverterHost()
        {
            ReloadActionConverters();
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
        /// The loaded converter's IConvert.ConvertData: null for a pair it does not handle, and
        /// null while no converter assembly is loaded. Its exceptions come back wrapped in a
        /// TargetInvocationException.
        /// </summary>
        public byte[] ConvertData
            (Int16 dataType, Int16 fromFormat, Int16 toFormat, byte[] publicData)
        {
            AssemblySandBox sandBox = _actionConverterSandBox;
            if (sandBox == null)
                return null;
            return sandBox.InvokeMethod<byte[]>("ConvertData", new object[] { dataType, fromFormat, toFormat, publicData });
        }

        /// <summary>
        /// The (data type, from format, to format, validate) entries of the loaded converter's
        /// install attributes; empty while no converter assembly is loaded.
        /// </summary>
        public List<Tuple<Int16, Int16, Int16, bool>> GetActionConverterInf()
        {
            AssemblySandBox sandBox = _actionConverterSandBox;
            if (sandBox == null)
                return new List<Tuple<Int16, Int16, Int16, bool>>();
            return sandBox.GetActionConverterInf();
        }

        /// <summary>
        /// Loads a converter assembly given as bytes; false when it cannot be loaded or holds no
        /// converter, and the converters loaded before stay.
        /// </summary>
        private bool ReloadExternalConverters(byte[] actionConverterAssemblyData)
        {
            var sandBox = new AssemblySandBox("ActionConverters", null);
            return UseConverters(sandBox, sandBox.LoadAssembly(actionConverterAssemblyData, new[] { AssemblyDirectory }));
        }

        private bool ReloadActionConverters()
        {
            return InternalReloadEmbeddedConverters();
        }

        /// <summary>
        /// Loads the converter assembly that comes with this one, by its path.
        /// </summary>
        private bool InternalReloadEmbeddedConverters()
        {
            string path = Path.Combine(AssemblyDirectory, ActionConverterAssemblyFileName);
            if (!File.Exists(path))
            {
                PRIVEVEX.Noah.CommonUtil.LoggerManager.ProcessDataLogger.Warn("No action converter assembly at " + path);
                return false;
            }
            var sandBox = new AssemblySandBox("ActionConverters", null);
            return UseConverters(sandBox, sandBox.LoadAssembly(path, new[] { AssemblyDirectory }));
        }

        /// <summary>
        /// Creates the converter in the new sandbox, puts it in place of the old one (which is
        /// unloaded) and raises Updated. A sandbox whose assembly did not load, or holds no
        /// converter, is closed.
        /// </summary>
        private bool UseConverters(AssemblySandBox sandBox, bool loaded)
        {
            try
            {
                if (loaded)
                    sandBox.InstantiateObject(null, null);
            }
            catch (Exception e)
            {
                PRIVEVEX.Noah.CommonUtil.LoggerManager.ProcessDataLogger.Error("The action converter assembly holds no converter.", e);
                loaded = false;
            }
            if (!loaded)
            {
                sandBox.Close();
                return false;
            }

            AssemblySandBox old;
            EventHandler updated;
            lock (Locker)
            {
                old = _actionConverterSandBox;
                _actionConverterSandBox = sandBox;
                updated = _updated;
            }
            if (old != null)
                old.Close();
            if (updated != null)
                updated(this, EventArgs.Empty);
            return true;
        }
    }

}
