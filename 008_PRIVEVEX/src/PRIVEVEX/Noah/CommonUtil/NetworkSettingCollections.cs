/*
 * Reads network load settings from a shared settings file and turns them into threshold values.
 * GetNetworkSettingsCollection builds a fresh instance whose ReadValues opens the file, reads the
 * Load1 and ShowMessages keys through GetSetting, and fills the first five Thresshold entries with
 * CalcThressHold. Any missing key is written back with its default, so reading also fills the
 * collection. Save needs ReadValues to have set _SettingsCollection first.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Privevex.Utility;

namespace PRIVEVEX.Noah.CommonUtil
{
    public class NetworkSettingCollections
    {
        /// <summary>
        /// Every instance uses the same Settings.provider file inside a PRIVEVEX folder of the
        /// machine-wide application data directory.
        /// </summary>
        private static readonly string SettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PRIVEVEX");
        private static readonly string NetworkSettingsFilePath = Path.Combine(SettingsPath, "Settings.provider");

        /// <summary>
        /// Offsets indexed by the WAN branch of CalcThressHold; ReadValues swaps in a larger
        /// nine-entry table when ShowMessages is false.
        /// </summary>
        public uint[] LoadPreDef = { 3500, 4500, 6500, 10000, 20000, 30000, 40000, 50000, 65000 };
        /// <summary>
        /// Load percentages; only Load[0] is persisted, as Load1, and the rest come from this
        /// initializer or the overrides in ReadValues.
        /// </summary>
        public uint?[] Load = { 0, 25, 50, 75, 100 };
        //[(WANSpeed * PreDefLoad * Load) / EthernetSpeed] + Offset
        public uint?[] Thresshold = { 3500, 4500, 6500, 10000, 20000, 30000, 40000, 50000, 65000 };
        public uint NetworkSpeed = 12000;  //max WAN speed + Gigabit LAN Speed
        public bool ShowMessages;
        /// <summary>
        /// Waittime in seconds
        /// </summary>
        public uint WaitTime = 120;     
        /// <summary>
        /// Packets will stall and wait 3 sec to send packets
        /// </summary>
        public uint ReconnectWaitTime = 3;
        /// <summary>
        /// time to receive ping packet in seconds
        /// </summary>
        public uint PingWaitTime = 15;   
        public bool WAN = false;

        

        /// <summary>
        /// Settings and preferences
        /// </summary>
        private SettingsCollection _SettingsCollection;

        /// <summary>
        /// Default construktor
        /// </summary>
        public NetworkSettingCollections()
        {
        }

        /// <summary>
        /// The computed thresholds stay on this temporary instance; the caller gets only the
        /// collection, including any defaults just seeded into it.
        /// </summary>
        internal static SettingsCollection GetNetworkSettingsCollection()
        {
            NetworkSettingCollections netPara = new NetworkSettingCollections();
            netPara.ReadValues();
            return netPara._SettingsCollection;
        }

        /// <summary>
        /// Upgrades the repository with new settings
        /// </summary>
        private void UpgradeRepository()
        {

        }

        /// <summary>
        /// Reads the values from current settings file
        /// </summary>
        private void ReadValues()
        {
            _SettingsCollection = new SettingsCollection(NetworkSettingsFilePath);
            // The boxed default has runtime type UInt32, so a stored value goes through
            // UInt32.Parse; a missing key is stored and its default returned.
            Load[0] = (uint)GetSetting("Load1", Load[0]);

            bool ShowMessages = (bool)GetSetting("ShowMessages", false);

            // False is also the seeded default, so a new file takes this branch, which overwrites
            // every Load entry including the Load1 value just read.
            if (ShowMessages == false)
            {
                this.NetworkSpeed = 1000000;
                uint[] loadHolder = { 3500, 25000, 32500, 50000, 75000, 97500, 117500, 250000, 450000 };
                this.LoadPreDef = loadHolder;

                Load[0] = 0;
                Load[1] = 50;
                Load[2] = 75;
                Load[3] = 95;
                Load[4] = 99;
            }
            // Always the non-WAN formula; Thresshold[5] to [8] keep their initializer values. With
            // the overrides, Load 50 gives 1000000 * 50 / 1000 = 50000.
            this.Thresshold[0] = this.CalcThressHold(this.NetworkSpeed, Load[0], false);
            this.Thresshold[1] = this.CalcThressHold(this.NetworkSpeed, Load[1], false);
            this.Thresshold[2] = this.CalcThressHold(this.NetworkSpeed, Load[2], false);
            this.Thresshold[3] = this.CalcThressHold(this.NetworkSpeed, Load[3], false);
            this.Thresshold[4] = this.CalcThressHold(this.NetworkSpeed, Load[4], false);
        }

        public uint CalcThressHold(uint NetworkSpeed, uint? Load, bool IsWAN)
        {
            // A zero or missing load returns the smallest threshold, 3500, in both branches.
            if (Load == null || Load == 0)
            {
                return 3500;
            }
            else
            {
                if (IsWAN)
                {
                    // Index is one step per 1000 above 3000, so NetworkSpeed 5000 picks
                    // LoadPreDef[2]; speeds under 3000 use the first entry, and higher speeds
                    // stop at the last entry.
                    uint index = NetworkSpeed < 3000 ? 0 : Math.Min((NetworkSpeed - 3000) / 1000, (uint)(this.LoadPreDef.Length - 1));
                    uint Offset = this.LoadPreDef[index];
                    // Load / 100 is integer division, so any Load under 100 zeroes the product and
                    // leaves just Offset; NetworkSpeed 5000 with Load 100 gives 2000 * 6500 * 1 /
                    // 1000000 = 13, plus 6500 = 6513.
                    return (uint)((NetworkSpeed - 3000) * this.LoadPreDef[index] * (Load / 100) / 1000000) + Offset;
                }
                else
                {
                    // With NetworkSpeed 12000 and Load 25 this yields 300; in uint, 1000000 * 99
                    // still fits.
                    return (uint)(NetworkSpeed * Load / 1000);
                }
            }
        }

        /// <summary>
        /// Gets the setting
        /// </summary>
        /// <param name="Key">The key</param>
        /// <param name="DefaultValue">The default value</param>
        /// <returns></returns>
        private object GetSetting(String Key, object DefaultValue)
        {
            //not in repository yet
            if (_SettingsCollection.GetSetting(Key) == null)
            {
                // The key is added under the Preferences category so the next read finds it.
                _SettingsCollection.SetSetting(Key, DefaultValue, "Preferences");
                return DefaultValue;
            }

            // The default's runtime type picks the parser, so DefaultValue must be non-null; a
            // stored string that does not parse makes Parse throw.
            switch (DefaultValue.GetType().ToString())
            {
                case "System.Int32":
                    return Int32.Parse(_SettingsCollection.GetSetting(Key).Value);
                case "System.UInt32":
                    return UInt32.Parse(_SettingsCollection.GetSetting(Key).Value);
                case "System.String":
                    return _SettingsCollection.GetSetting(Key).Value;
                case "System.Boolean":
                    return bool.Parse(_SettingsCollection.GetSetting(Key).Value);
                case "System.Collections.Hashtable":
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Sets the setting
        /// </summary>
        /// <param name="Settings">The settings</param>
        /// <param name="Key">The key</param>
        /// <param name="o">The object</param>
        private void SetSetting(SettingsCollection Settings, String Key, object o)
        {
            if (Settings == null || Key == null || o == null)
                return;

            if (o.GetType().ToString() == "System.Collections.Hashtable")
            {

                // Each table entry becomes its own setting under its own key, through the overload
                // without a category; Key is ignored here and the keys must be strings for the
                // cast.
                foreach (String k in ((Hashtable)o).Keys)
                {
                    Settings.SetSetting(k, ((Hashtable)o)[k]);
                }
            }
            else if (o is System.Enum)
                Settings.SetSetting(Key, ((Enum)o).ToString(), "Preferences");
            else
                Settings.SetSetting(Key, o, "Preferences");
        }

        public void Save()
        {
            // Load1 is the only value written back; no other field is persisted.
            SetSetting(_SettingsCollection, "Load1", Load[0]);

            _SettingsCollection.Save();
            _SettingsCollection.Provider.ApplyValues();
        }

    }
}
