/*
 * Keeps a small set of user settings in a file shared under the common application data folder, in
 * its "Noah" section. The static constructor opens that file and loads it once. A new file gets a
 * version, an installation GUID and, when this assembly's version is 13.0.0 or later, the legacy
 * list default. An existing file is upgraded to SettingsVersion and its values are read into
 * static fields. Persisted property setters write through SetSetting, which saves the whole file
 * at once.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;

namespace PRIVEVEX.Noah.CommonUtil
{
    public class NoahSettings
    {
        /// <summary>
        /// True only while LoadSettings runs; the finally clears it even when loading throws.
        /// </summary>
        static bool InLoadSettings = false;
        private static Privevex.Utility.SettingsCollection Settings { get; set; }
        static string SettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"PRIVEVEX\UserSettings");
        static string SettingsFileName = @"UserSettings.cfg";
        static string SettingsFilePath = Path.Combine(SettingsPath, SettingsFileName);
        static string keyVersion = "Version";
        static string keyNoahInstallationGuid = "NoahInstallationGuid";
        static string keyLegacyValidationUncheckedDT = "LegacyValidationUncheckedDT";
        /// <summary>
        /// The version the file is upgraded to; UpdateSettings reassigns it at each migration step.
        /// </summary>
        static int SettingsVersion = 4;


        static NoahSettings()
        {
            Settings = new Privevex.Utility.SettingsCollection(SettingsFilePath, "Noah");
            LoadSettings();
        }

        private static void UpdateSettings()
        {
            // Falls through from 2 to 3 by goto, so a version-2 file is stepped to 3 and then 4,
            // saving after each step; any other value is left alone. A missing key reads as 2.
            switch ((int)GetSetting(keyVersion, 2))
            {
                case 2:
                    {
                        SettingsVersion = 3;
                        LoggerManager.ProcessDataLogger.Info("Updating user settings for version 3.");
                        SetSetting(NoahSettings.keyVersion, SettingsVersion);
                        goto case 3;
                    }
                case 3:
                    {
                        SettingsVersion = 4;
                        LoggerManager.ProcessDataLogger.Info("Updating user settings for version 4.");
                        SetSetting(NoahSettings.keyVersion, SettingsVersion);
                        break;
                    }
            }

        }

        private static void LoadSettings()
        {
            InLoadSettings = true;
            try
            {
                if (Settings.AllKeys.Length == 0)
                {
                    LoggerManager.ProcessDataLogger.Info("Loaded settings: " + Settings.Count);

                    // A new file is marked version 3, not SettingsVersion, so the next start sees
                    // 3 < 4, runs UpdateSettings and stores 4.
                    SetSetting(NoahSettings.keyVersion, 3);

                    LoggerManager.ProcessDataLogger.Info("Noah user settings do not exist, new instance: " + Settings.Count);

                    // Assigning the property, not the field, saves the new GUID to the file at
                    // once.
                    NoahInstallationGuid = Guid.NewGuid().ToString();

                    //new install of 8.0.0+, add the setting
                    //settings are always new, therefore no need to test for previous usage!
                    Version legacyValidationUncheckedDTSettingVersion2 = new Version("13.0.0");
                    // Compares this assembly's own version; below 13.0.0 the legacy list stays
                    // empty.
                    if (typeof(NoahSettings).Assembly.GetName().Version >= legacyValidationUncheckedDTSettingVersion2)
                    {
                        LegacyValidationUncheckedDT = NoahSettings.DefaultLegacyValidationUncheckedDTVersion2;
                    }
                }
                else
                {
                    LoggerManager.ProcessDataLogger.Info("Loaded settings: " + Settings.Count);

                    int version = (int)GetSetting(keyVersion, 2);
                    LoggerManager.ProcessDataLogger.Info("Settings version: " + version);
                    // Example: a stored 2 runs both migration steps, and a stored 4 runs none.
                    if (SettingsVersion > version)
                        UpdateSettings();

                    string noahInstallationGuid = (string)GetSetting(keyNoahInstallationGuid, "");
                    LoggerManager.ProcessDataLogger.Info("Settings" + keyNoahInstallationGuid + ": " + noahInstallationGuid);
                    // An empty or missing GUID is replaced by a new one, which the property saves.
                    if (String.IsNullOrEmpty(noahInstallationGuid))
                    {
                        NoahInstallationGuid = Guid.NewGuid().ToString();
                        LoggerManager.ProcessDataLogger.Info("Settings" + keyNoahInstallationGuid + ": " + noahInstallationGuid);
                    }
                    else
                    {
                        LoggerManager.ProcessDataLogger.Info("Settings" + keyNoahInstallationGuid + ": " + noahInstallationGuid);
                        NoahInstallationGuid = noahInstallationGuid;
                    }
                    // Written to the field, not the property, so reading the value does not save
                    // the file again.
                    _legacyValidationUncheckedDT = (string)GetSetting(keyLegacyValidationUncheckedDT, "");
                }
            }
            finally
            {
                InLoadSettings = false;
            }
        }

        /// <summary>
        /// Removes the key and saves the file at once.
        /// </summary>
        private static void RemoveSetting(string key)
        {
            Settings.Remove(key);
            Settings.Save();
        }

        private static object GetSetting(string key, object defaultval)
        {
            return Settings.GetValue(key, defaultval);
        }

        /// <summary>
        /// Every call rewrites the file, so setting several values saves several times.
        /// </summary>
        private static void SetSetting(string key, object val)
        {
            Settings.SetValue(key, val);
            Settings.Save();
        }

        #region Noah Technician Edition leftovers!
        /// <summary>
        /// Read from memory, while the setter saves immediately; LoadSettings sets it on every
        /// start and generates one when the file has none.
        /// </summary>
        public static string NoahInstallationGuid
        {
            get { return _NoahInstallationGuid; }
            set { _NoahInstallationGuid = value; SetSetting(NoahSettings.keyNoahInstallationGuid, value); }
        }

        /// <summary>
        /// Every assignment writes through to disk; empty until it is set.
        /// </summary>
        public static string LegacyValidationUncheckedDT
        {
            get { return _legacyValidationUncheckedDT; }
            set { _legacyValidationUncheckedDT = value; SetSetting(NoahSettings.keyLegacyValidationUncheckedDT, value); }
        }

        /// <summary>
        /// Held in memory only: nothing writes it to the file, and it starts empty on each run.
        /// </summary>
        public static string NotValidatedDataTypes
        {
            get { return _notValidatedDataTypes; }
            set { _notValidatedDataTypes = value; }
        }

        public const string DefaultLegacyValidationUncheckedDT = "5,6,15,16";
        /// <summary>
        /// Same text as DefaultLegacyValidationUncheckedDT; the new-install path in LoadSettings
        /// uses this one.
        /// </summary>
        public const string DefaultLegacyValidationUncheckedDTVersion2 = "5,6,15,16";


        // Data types which were introduced post-Noah v6
        // They are 'pre-validated' during the export process as the have bespoke validation methods (use properties/block char/etc.)
        // Data Types 259, 260, 261 & 262 are blob defs added for Noah 8.0
        // Note blobs were introduced prior to 8.0, but since an additional bespoke pre-validation check was not required the definitions were not included here.
        // Data Types 300, 301 and 302 are an alternative to blob definintions offering more detail on a per element basis, and were added for CAL 1.1
        public const string DefaultNotValidatedDateTypes = "259,260,261,262,300,301,302";

        static string _NoahInstallationGuid;
        static string _legacyValidationUncheckedDT = "";
        static string _notValidatedDataTypes = "";
        #endregion

        /// <summary>
        /// Parses LegacyValidationUncheckedDT into numbers and skips parts that are not integers;
        /// int.TryParse accepts surrounding spaces, so "5, 6,x" gives [5, 6]. A null value makes
        /// Split throw, which the catch turns into an empty list.
        /// </summary>
        public static List<int> GetLegacyValidationUncheckedDT()
        {
            var ints = new List<int>();
            try
            {
                string[] str = LegacyValidationUncheckedDT.Split(',');
                foreach (string s in str)
                {
                    int i = 0;
                    if (int.TryParse(s, out i))
                        ints.Add(i);
                }
            }
            catch { }
            return ints;
        }
    }
}
