using CoreUtil;

namespace NoahServerPublic
{
    public static class NoahServerVersion
    {
        // The server's version, as it reports it.
        public static string Versions
        {
            get { return typeof(NoahServerVersion).Assembly.GetName().Version.ToString(); }
        }
    }

    /// <summary>
    /// The server's configured folders.
    /// </summary>
    public static class ConfigFile
    {
        public static ConfigValues Values { get; } = new ConfigValues();

        public class ConfigValues
        {
            // The server's data folder (settings, backups of them, schemas).
            public string DataFolder
            {
                get { return ServerSettings.Instance.ApplicationDataDirectory; }
            }
        }
    }
}

namespace NoahServerPublic.ServerUtils
{
    public static class ServerSetting
    {
        // The UDP port clients broadcast to when they look for a server (server setting, 8300).
        public static int BroadcastPort
        {
            get { return CoreUtil.ServerSettings.Instance.BroadcastPort; }
        }
    }
}

namespace NoahServerPublic.Utils
{
    public static class SignalRHubNames
    {
        public const string ServiceAppEventsHubName = "ServiceAppEventsHub";
    }
}
