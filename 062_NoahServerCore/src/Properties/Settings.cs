using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using CoreUtil;

namespace NoahServerCore.Properties
{
    /// <summary>
    /// The server core's settings (applicationSettings of the host's .config, else these defaults).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        // The cloud provisioning service and its keys.
        [ApplicationScopedSetting, DefaultSettingValue("http://localhost/provisioning/")]
        public string ProvisioningProxyBaseAddress
        {
            get { return (string)this["ProvisioningProxyBaseAddress"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string ProvisioningSubscriptionKey
        {
            get { return (string)this["ProvisioningSubscriptionKey"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string ConsumerSubscriptionKey
        {
            get { return (string)this["ConsumerSubscriptionKey"]; }
        }

        // The settings files backed up at start-up; they lie in one folder.
        public StringCollection FilesToBackup
        {
            get
            {
                string folder = ServerSettings.Instance.ApplicationDataDirectory;
                return new StringCollection { Path.Combine(folder, "ServerSettings.cfg"), Path.Combine(folder, "files.flag") };
            }
        }

        // The daily service restart on OAS installations.
        [ApplicationScopedSetting, DefaultSettingValue("00:05:00")]
        public TimeSpan DefaultServiceRestartCheckInterval
        {
            get { return (TimeSpan)this["DefaultServiceRestartCheckInterval"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("02:00:00")]
        public TimeSpan DefaultServiceRestartTime
        {
            get { return (TimeSpan)this["DefaultServiceRestartTime"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("30")]
        public int MinimumTimeDifferenceBetweenBackupTimeAndRequestedRestartTimeMinutes
        {
            get { return (int)this["MinimumTimeDifferenceBetweenBackupTimeAndRequestedRestartTimeMinutes"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool IsOasInstalled
        {
            get { return (bool)this["IsOasInstalled"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("NoahServerRestart")]
        public string RestartService
        {
            get { return (string)this["RestartService"]; }
        }
    }
}

namespace NoahServerCore
{
    // The server core's fixed texts.
    internal static class Strings
    {
        public const string AlternateConfigFile = "RemoteHost.config";
        // {0} the folder separator, {1} the file name.
        public const string HostConfigPath = "PRIVEVEX{0}Noah4{0}{1}";
    }
}
