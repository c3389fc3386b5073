using Microsoft.Win32;

namespace Privevex.Utility
{
    /// <summary>
    /// 這個類的目的是導出註冊表中所有的數據，然後將它保存在
    /// SettingsCollection内。
    /// </summary>
    public class RegistryExporter
    {
        #region Fields
        /// <summary>
        /// The collection the exported registry values are written into; ExportSettings returns it.
        /// </summary>
        private SettingsCollection _storage;

        /// <summary>
        /// Length of the root key name, cut from each full registry path so stored key names are
        /// relative to the root.
        /// </summary>
        private int _rootKeyLength;

        /// <summary>
        /// The registry key below HKEY_LOCAL_MACHINE whose keys and values are exported.
        /// </summary>
        private const string RootKeyName = @"SOFTWARE\PRIVEVEX";
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryExporter"/> class.
        /// </summary>
        public RegistryExporter() : this("", "") { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryExporter"/> class with a storage path.
        /// </summary>
        /// <param name="settingsFilePath">
        /// The path of the xml's settings file.
        /// </param>
        /// <param name="mutexName">
        /// The unique name of the global mutex.
        /// </param>
        public RegistryExporter(string settingsFilePath, string mutexName)
        {
            _storage = new SettingsCollection(settingsFilePath, mutexName);
        }
        #endregion

        #region Private/Protected Methods
        /// <summary>
        /// Retrieves the specified key passed in and will recurssively
        /// search each sub key of this key until all sub keys are expanded
        /// and the remaining keys are only values.
        /// </summary>
        /// <param name="key">
        /// The key to be exported.
        /// </param>
        private void ExportSubKeys(RegistryKey key)
        {
            string keyPath = key.Name.Substring(_rootKeyLength);
            foreach (string valueName in key.GetValueNames())
                _storage[keyPath + "\\" + valueName] = key.GetValue(valueName);
            foreach (string subKeyName in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(subKeyName, false))
                {
                    if (subKey != null)
                        ExportSubKeys(subKey);
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The ExportSettings method will expand all keys of the root key and
        /// store these values in a settings collection.
        /// </summary>
        /// <returns>
        /// The settings collection holding the data that was exported.
        /// </returns>
        public SettingsCollection ExportSettings(bool Save)
        {
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey(RootKeyName, false))
            {
                if (root != null)
                {
                    _rootKeyLength = root.Name.Length;
                    ExportSubKeys(root);
                }
            }
            if (Save)
                _storage.Save(false);
            return _storage;
        }
        #endregion
    }
}
