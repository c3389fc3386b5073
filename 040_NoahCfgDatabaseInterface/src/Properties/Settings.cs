namespace NoahCfgDatabaseInterface.Properties
{
    /// <summary>
    /// The assembly's settings: the file name of the configuration database, kept in the server's
    /// database folder (ServerSettings.GetNoahDatabaseFolder).
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("NoahCfgDatabase.sdf")]
        public string NOAHCfgDatabaseConnectionString
        {
            get { return (string)this["NOAHCfgDatabaseConnectionString"]; }
        }
    }
}
