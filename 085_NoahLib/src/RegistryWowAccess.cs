using Microsoft.Win32;

namespace NoahLib
{
    /// <summary>
    /// Registry reads in a chosen view, so a 64-bit process can read the 32-bit keys.
    /// </summary>
    public static class RegistryWowAccess
    {
        // The value, or defaultValue when the key or value is missing.
        public static object GetRegistryValue(RegistryHive hive, RegistryView view, string keyName, string valueName, object defaultValue)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
            using (var key = baseKey.OpenSubKey(keyName))
            {
                return key == null ? defaultValue : key.GetValue(valueName, defaultValue);
            }
        }
    }
}
