/*
 * Holds the plug-in's database name, command timeout and connection string. Each starts at a
 * default and can be overridden once from an optional XML file next to the assembly. Every
 * property getter calls LoadOptionalConfiguration, which reads the file only until bInitialized is
 * set, so later edits to the file are not seen by the running process. SetSuppliedConnectionString
 * changes the value in memory and writes it back into the same file, making the section and entry
 * when they are missing.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Xml;
using NoahDataInterfaces;

namespace Privevex.Noah.ActivityLogMSSQL
{
    /// <summary>
    /// The settings of the plug-in: these defaults, or the values of the section ActivityLogMSSQL
    /// (add key/value entries DatabaseName, CommandTimeout, ConnectionString) in the optional
    /// configuration file beside the plug-in, named after it with .config added.
    /// </summary>
    internal static class Settings
    {
        /// <summary>
        /// Element name of the section under the root, used both when reading and when writing.
        /// </summary>
        const string SectionName = "ActivityLogMSSQL";
        static string _databaseName = "ActivityLogDb";
        static Int32 _commandTimeoutStd = 60;
        static String _suppliedConnectionString = String.Empty;
        /// <summary>
        /// Set once the optional configuration is read.
        /// </summary>
        internal static bool bInitialized = false;

        public static string DatabaseName
        {
            get
            {
                LoadOptionalConfiguration();
                return (_databaseName);
            }
        }

        public static int CommandTimeoutStd
        {
            get
            {
                LoadOptionalConfiguration();
                return (_commandTimeoutStd);
            }
        }

        public static string SuppliedConnectionString
        {
            get
            {
                LoadOptionalConfiguration();
                return (_suppliedConnectionString);
            }
        }

        private static String GetOptionalConfigurationPath()
        {
            // The assembly path with .config added, so Plugin.dll becomes Plugin.dll.config in the
            // same folder.
            return (typeof(Settings).Assembly.Location + ".config");
        }

        /// <summary>
        /// Stores the value in the optional configuration file, which is made when missing.
        /// </summary>
        private static bool SetOptionalConfigurationParam(String attribute, String val)
        {
            try
            {
                String path = GetOptionalConfigurationPath();
                XmlDocument doc = new XmlDocument();
                if (File.Exists(path))
                    doc.Load(path);
                else
                    doc.LoadXml("<configuration/>");
                // The section is made under the root when it is missing.
                XmlNode section = doc.DocumentElement.SelectSingleNode(SectionName) ?? doc.DocumentElement.AppendChild(doc.CreateElement(SectionName));
                XmlElement add = null;
                // Looks at every entry, so if a key appears twice, the last one gets the value.
                foreach (XmlElement e in section.SelectNodes("add"))
                    if (e.GetAttribute("key") == attribute)
                        add = e;
                if (add == null)
                {
                    add = (XmlElement)section.AppendChild(doc.CreateElement("add"));
                    add.SetAttribute("key", attribute);
                }
                add.SetAttribute("value", val);
                doc.Save(path);
                return (true);
            }
            catch (Exception)
            {
                // Any failure, such as a read-only folder or unreadable XML, gives false instead
                // of an exception.
                return (false);
            }
        }

        internal static void SetSuppliedConnectionString(String value)
        {
            // Loaded first so that a later first read of the file cannot replace the value set
            // here with the stored one.
            LoadOptionalConfiguration();
            _suppliedConnectionString = value;
            // The result is not checked, so the new value is used in memory even when it cannot be
            // saved.
            SetOptionalConfigurationParam("ConnectionString", value);
        }

        private static void LoadOptionalConfiguration()
        {
            if (bInitialized)
                return;
            String path = GetOptionalConfigurationPath();
            // With no file there is no section, so every value keeps its default.
            NameValueCollection section = File.Exists(path) ? GetNameValueCollectionSection(SectionName, path) : null;
            _databaseName = getValue(section, "DatabaseName", _databaseName);
            _commandTimeoutStd = getValue(section, "CommandTimeout", _commandTimeoutStd);
            _suppliedConnectionString = getValue(section, "ConnectionString", _suppliedConnectionString);
            // Set last, after all three values are taken.
            bInitialized = true;
        }

        private static string getValue(NameValueCollection section, String key, String defaultvalue)
        {
            String val = section == null ? null : section[key];
            // An empty value counts as missing, so value="" for DatabaseName keeps ActivityLogDb.
            return (String.IsNullOrEmpty(val) ? defaultvalue : val);
        }

        /// <summary>
        /// Overloads pick by the type of defaultvalue; a missing or unreadable value gives the
        /// default.
        /// </summary>
        private static int getValue(NameValueCollection section, String key, Int32 defaultvalue)
        {
            int val;
            // A value that is not an integer, such as CommandTimeout="abc", keeps the default of
            // 60.
            return (Int32.TryParse(getValue(section, key, (String)null), out val) ? val : defaultvalue);
        }

        private static bool getValue(NameValueCollection section, String key, bool defaultvalue)
        {
            bool val;
            return (Boolean.TryParse(getValue(section, key, (String)null), out val) ? val : defaultvalue);
        }

        private static NameValueCollection GetNameValueCollectionSection(string sSection, string sfilePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(sfilePath);
            XmlNode section = doc.DocumentElement.SelectSingleNode(sSection);
            // NameValueSectionHandler turns the add key/value children into a collection; a
            // missing section gives null.
            return (section == null ? null : (NameValueCollection)new NameValueSectionHandler().Create(null, null, section));
        }
    }//public static class Settings
}
