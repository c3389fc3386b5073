using System;
using System.Configuration;

namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// The client's configuration (this assembly's .config: appSettings restCommCheck, the seconds
    /// between connection checks, and the client's settings) and its log.
    /// </summary>
    internal static class Program
    {
        private static Configuration noahConfig;

        internal static Configuration NoahConfig
        {
            get
            {
                if (noahConfig == null)
                {
                    noahConfig = ConfigurationManager.OpenExeConfiguration(typeof(Program).Assembly.Location);
                }
                return noahConfig;
            }
        }

        internal static bool Logging
        {
            get { return log4net.l.log.IsDebugEnabled; }
        }

        internal static void LogWriteLine(string line)
        {
            log4net.l.log.Debug(line);
        }
    }

    /// <summary>
    /// A setting of the client by name, null where it is not set.
    /// </summary>
    internal class ClientSettings
    {
        internal string GetSetting(string key)
        {
            KeyValueConfigurationElement setting = Program.NoahConfig.AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }
    }

    /// <summary>
    /// The REST connection's own states, as the shim's connection checks move between them.
    /// </summary>
    internal enum ConnectionStateType
    {
        Connected,
        WCFDisconnected,
        NetPerfNotice,
        Disconnected
    }

    /// <summary>
    /// The user id a login reports when it names no user.
    /// </summary>
    internal enum NoahUser
    {
        UnknownUserID = 0
    }
}
