/*
 * Reads and writes the client's server name as the "Server" string value under a fixed
 * HKEY_LOCAL_MACHINE subkey. Neither method creates the key: when it is absent, setting does
 * nothing and getting returns an empty string. Any exception, such as denied write access or a
 * non-string value, is logged and swallowed.
 */
using Microsoft.Win32;
using System;
using log4net;

namespace CommonControlsLibrary.Implementation
{
    public class NoahRegistry
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NoahRegistry));
        private const string registryServerNamePath = "Software\\PRIVEVEX\\Noah\\Version 3.0\\Client";
        private const string registryServerNameKey = "Server";

        public static void SetServerName(string serverName)
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(registryServerNamePath, true);
                if (key != null)
                {
                    // Writes only when the stored value differs, so an unchanged name causes no
                    // registry write; a missing value compares as empty.
                    if (!((string)key.GetValue(registryServerNameKey, "")).Equals(serverName))
                    {
                        key.SetValue(registryServerNameKey, serverName);
                    }
                    key.Close();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("CommonControlsLibrary.Implementation.NoahRegistryReadWrite.SetServerName() {0}", ex);
            }
        }

        public static string GetServerName()
        {
            String serverName = "";
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(registryServerNamePath, false);
                if (key != null)
                {
                    serverName = (string)key.GetValue(registryServerNameKey, "");
                    key.Close();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("CommonControlsLibrary.Implementation.NoahRegistryReadWrite.GetServerName() {0}", ex);
            }

            return serverName;
        }
    }
}
