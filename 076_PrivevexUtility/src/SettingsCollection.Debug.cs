using System;
using System.Collections.Generic;
using System.Collections;

namespace Privevex.Utility
{
    public sealed partial class SettingsCollection : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Guards the two dictionaries within this process; the named mutex guards the settings
        /// file across processes.
        /// </summary>
        private readonly System.Object _objectLock = new Object();

        /// <summary>
        /// Kept apart from the file name so the folder can be created and files written beside the
        /// settings file.
        /// </summary>
        private readonly string _settingsPath;
        private readonly string _settingsFileName;
        private readonly string _settingsFilePath;
        private readonly string _mutexName;

        // _internalDataItemDictionary 包含從註冊表導出的所有數據項。
        // 如果導出的數據被修改或刪除，_internalDataItem 的副本將添加到 _modifiedDataItemDictionary。
        private readonly Dictionary<string, DataItem> _internalDataItemDictionary;
        // _modifiedDataItemDictionary 將包含對導出的數據項的修改，其中 `Removed == false`。
        // 如果專案被刪除，則專案的 `Removed` 屬性將設置為 true；
        private readonly Dictionary<string, DataItem> _modifiedDataItemDictionary;
    }
}
