using System;
using System.Text;
using log4net;
using NoahCfgDatabaseInterface;
using NoahDataInterfaces;
using NoahSystemCS_SharedLib;

namespace NoahDatabaseBackup
{
    /// <summary>
    /// The backup's properties in the server's configuration database: one value a property of a
    /// scope (group). A value written encoded is kept Base64, the form Util.Decode reads back.
    /// </summary>
    public static class SettingsMgr
    {
        public const string GroupAdministrator = "Administrator";

        public const string NoahPropAutomatic = "Automatic";
        public const string NoahPropLastbackup = "Lastbackup";
        public const string NoahPropLocation = "Location";
        public const string NoahPropTimeSpan = "TimeSpan";
        public const string NoahPropPassWord = "PassWord";
        public const string NoahPropUserName = "UserName";
        public const string NoahPropBackupFastViews = "BackupFastViews";
        public const string NoahPropScheduleTime = "ScheduleTime";

        public const string NoahSettingTrue = "True";

        private static readonly ILog log = LogManager.GetLogger(typeof(SettingsMgr));
        private static INoah4CfgDatabase cfgDatabase;

        public static bool AddProperty(string scope, string property, string value, bool encode)
        {
            return UpdateProperty(scope, property, value, encode);
        }

        /// <summary>
        /// Writes the property's value (the scope's entry of the property is replaced, else added);
        /// false when the configuration database cannot be written.
        /// </summary>
        public static bool UpdateProperty(string group, string property, string value, bool encode)
        {
            try
            {
                if (cfgDatabase == null)
                {
                    cfgDatabase = new NoahCfgDatabaseIF();
                }
                object cmd = new Noah4EngineCommand
                {
                    Command = Noah4EngineCommandEnum.PutConfigurationDataByPropertyValue,
                    Data = new Noah4ConfigurationDataByPropertyValue
                    {
                        Scope = group,
                        Property = property,
                        Value = encode ? Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? "")) : value
                    }
                };
                cfgDatabase.HandleNoahEngineDataObject(ref cmd);
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return false;
            }
        }
    }
}
