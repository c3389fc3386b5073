// Stand-in for WPFLocalizeExtension (not served), with the members the program calls:
// LocalizeDictionary.Instance.Culture, the culture the texts are shown in, and LocTextExtension,
// which resolves a ResourceIdentifierKey "Assembly:Dictionary:Key" from the resources
// (<Dictionary>.resources) of that assembly in that culture, or gives the key when there is none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Markup;

namespace WPFLocalizeExtension.Engine
{
    public sealed class LocalizeDictionary
    {
        private static readonly LocalizeDictionary instance = new LocalizeDictionary();
        private CultureInfo culture;

        public static LocalizeDictionary Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The thread's UI culture until one is set.
        /// </summary>
        public CultureInfo Culture
        {
            get { return culture ?? Thread.CurrentThread.CurrentUICulture; }
            set { culture = value; }
        }
    }
}

namespace WPFLocalizeExtension.Extensions
{
    using WPFLocalizeExtension.Engine;

    public class LocTextExtension : MarkupExtension
    {
        private static readonly Dictionary<string, ResourceManager> managers = new Dictionary<string, ResourceManager>();

        public LocTextExtension()
        {
        }

        public LocTextExtension(string key)
        {
            ResourceIdentifierKey = key;
        }

        /// <summary>
        /// "Assembly:Dictionary:Key"; without the assembly the entry assembly, without the dictionary
        /// "Resources".
        /// </summary>
        public string ResourceIdentifierKey { get; set; }

        /// <summary>
        /// False, and the key as the value, when the assembly, the dictionary or the key is not found.
        /// </summary>
        public bool ResolveLocalizedValue(out string resolvedValue)
        {
            string[] parts = (ResourceIdentifierKey ?? "").Split(':');
            string key = parts[parts.Length - 1];
            string dictionary = parts.Length > 1 ? parts[parts.Length - 2] : "Resources";
            string assemblyName = parts.Length > 2 ? parts[parts.Length - 3] : null;
            ResourceManager manager = GetManager(assemblyName, dictionary);
            resolvedValue = manager == null ? null : manager.GetString(key, LocalizeDictionary.Instance.Culture);
            if (resolvedValue != null)
                return true;
            resolvedValue = key;
            return false;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            string value;
            ResolveLocalizedValue(out value);
            return value;
        }

        private static ResourceManager GetManager(string assemblyName, string dictionary)
        {
            lock (managers)
            {
                string id = assemblyName + ":" + dictionary;
                ResourceManager manager;
                if (!managers.TryGetValue(id, out manager))
                {
                    Assembly assembly = FindAssembly(assemblyName);
                    string resources = assembly == null ? null : assembly.GetManifestResourceNames().FirstOrDefault(n => n == dictionary + ".resources" || n.EndsWith("." + dictionary + ".resources", StringComparison.Ordinal));
                    manager = resources == null ? null : new ResourceManager(resources.Substring(0, resources.Length - ".resources".Length), assembly);
                    managers[id] = manager;
                }
                return manager;
            }
        }

        private static Assembly FindAssembly(string name)
        {
            if (name == null)
                return Assembly.GetEntryAssembly();
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            if (loaded != null)
                return loaded;
            try
            {
                return Assembly.Load(name);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
