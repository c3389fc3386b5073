using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace NoahLib
{
    /// <summary>
    /// The host program's settings (appSettings of its .config), e.g. License_Filename.
    /// </summary>
    public class NoahConfiguration
    {
        private static NoahConfiguration instance;
        private static readonly object instanceLock = new object();
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        private NoahConfiguration()
        {
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
                properties[key] = ConfigurationManager.AppSettings[key];
        }

        public static NoahConfiguration Instance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                    instance = new NoahConfiguration();
                return instance;
            }
        }

        // The setting's value; null when it is not configured.
        public string Property(string name)
        {
            string value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Full path of the licence file (License_Filename, relative to the program's folder); null
        /// when none is configured.
        /// </summary>
        public string LicenseFilePath
        {
            get
            {
                string name = Property("License_Filename");
                return name == null ? null : Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name));
            }
        }
    }
}
