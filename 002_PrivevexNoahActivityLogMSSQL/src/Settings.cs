using System;
using System.Collections.Specialized;
using NoahDataInterfaces;

namespace Privevex.Noah.ActivityLogMSSQL
{
    internal static class Settings
    {
        /// <summary>
        /// These fields hold defaults, but the property getters below never read them.
        /// </summary>
        static string _databaseName = "ActivityLogDb";
        static Int32 _commandTimeoutStd = 60;
        static String _suppliedConnectionString = String.Empty;
        /// <summary>
        /// Never set to true in this class.
        /// </summary>
        internal static bool bInitialized = false;

        public static string DatabaseName
        {
            get
            {
                // Returns null instead of the default database name.
                return (null);
            }
        }

        public static int CommandTimeoutStd
        {
            get
            {
                // A command timeout of 0 means no limit in ADO.NET if this value is ever applied.
                return (0);
            }
        }

        public static string SuppliedConnectionString
        {
            get
            {
                return (null);
            }
        }

        private static String GetOptionalConfigurationPath()
        {
            return (null);
        }

        /// <summary>
        /// Reports success for any attribute and value without storing them.
        /// </summary>
        private static bool SetOptionalConfigurationParam(String attribute, String val)
        {
            return (true);
        }

        internal static void SetSuppliedConnectionString(String value)
        {
        }

        private static void LoadOptionalConfiguration()
        {
        }

        private static string getValue(NameValueCollection section, String key, String defaultvalue)
        {
            return (null);
        }

        /// <summary>
        /// Overloads pick by the type of defaultvalue, yet each returns a fixed value and ignores
        /// section, key and default.
        /// </summary>
        private static int getValue(NameValueCollection section, String key, Int32 defaultvalue)
        {
            return (0);
        }

        private static bool getValue(NameValueCollection section, String key, bool defaultvalue)
        {
            return (true);
        }

        private static NameValueCollection GetNameValueCollectionSection(string sSection, string sfilePath)
        {
            return (null);
        }
    }//public static class Settings
}
