using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.ServiceProcess;
using Microsoft.Win32;
using Privevex.Noah.NoahSettings;

namespace Privevex.Noah.ClientIF
{
    public partial class NoahClientConnect
    {
        /// <summary>
        /// One NOAH call at a time per machine (NoConnect calls, Connect, Disconnect).
        /// </summary>
        private const string CallMutexName = "Privevex\\Noah\\ClientIF\\CallMutex";
        private const int CallMutexWaitMillis = 5000;

        /// <summary>
        /// Service that hosts the NOAH server (NoahServerLib.ServerPrefs.ServerServiceName).
        /// </summary>
        public const string NoahServerServiceName = "NoahDBService";

        private const string LicenseRegistryKey = "SOFTWARE\\PRIVEVEX\\Noah";

        private int m_MainInstanceID = Common.InstanceIDNotSet;

        public static NoahProperties GetNoahProperties()
        {
            int actionConverterPackageVersion;
            NoahServerType serverType;
            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                ms.Load();
                serverType = (NoahServerType)ms.MachineSettingValues.CommType;
                actionConverterPackageVersion = GetActionConverterPackageVersionFromLicense(GetLicenseStringFromRegistry(ms.MachineSettingValues.CommType), ms.MachineSettingValues.CommServer, ms.MachineSettingValues.CommPort);
            }
            return new NoahProperties(ServerVersion, Common.NoahClientVersion, actionConverterPackageVersion, DatabaseBlobs, ManagedDbAssemblyName, ServerMachineName,
                GetModulesCanSetPatientFromLicense(GetLicenseStringFromRegistry()), serverType);
        }

        /// <summary>
        /// Drops the client's own remoting objects once the server no longer calls them.
        /// </summary>
        private void Disconnect(int InstanceID, EventHandlerWrap EventWrap, Object CallBackWrap)
        {
            if (EventWrap != null)
            {
                EventWrap.ResetEventFct();
                RemotingServices.Disconnect(EventWrap);
            }
            if (CallBackWrap != null)
                RemotingServices.Disconnect((MarshalByRefObject)CallBackWrap);

            lock (ConnectLocker)
            {
                if (m_MainInstanceID == InstanceID)
                    m_MainInstanceID = Common.InstanceIDNotSet;
            }
        }

        internal static void CloseChannel()
        {
            if (Channel != null)
            {
                ChannelServices.UnregisterChannel(Channel);
                Channel = null;
            }
        }

        private static bool ControlNoahServerService(bool Start)
        {
            try
            {
                using (ServiceController sc = new ServiceController(NoahServerServiceName))
                {
                    ServiceControllerStatus wanted = Start ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
                    if (sc.Status != wanted)
                    {
                        if (Start)
                            sc.Start();
                        else
                            sc.Stop();
                    }
                    sc.WaitForStatus(wanted, TimeSpan.FromMinutes(4));
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Logger.ErrorFormat("{0} {1}: {2}", Start ? "Start" : "Stop", NoahServerServiceName, e);
                return false;
            }
        }

        #region Licence
        /// <summary>
        /// The licence string the installation stored (HKLM\SOFTWARE\PRIVEVEX\Noah, value "License", or
        /// "License" + comm type for a server reached otherwise than over TCP); null when there is none.
        /// </summary>
        private static string GetLicenseStringFromRegistry(MachineSetting.SERVERCOMMTYPE CommType = MachineSetting.SERVERCOMMTYPE.DIRECTTCP)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(LicenseRegistryKey))
                    return key?.GetValue(CommType == MachineSetting.SERVERCOMMTYPE.DIRECTTCP ? "License" : "License" + CommType) as string;
            }
            catch (Exception e)
            {
                Log.Logger.WarnFormat("Licence not readable: {0}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// A value of the licence string "Name=Value;Name=Value"; null when absent.
        /// </summary>
        private static string GetLicenseValue(string License, string Name)
        {
            if (String.IsNullOrEmpty(License))
                return null;
            foreach (string pair in License.Split(';'))
            {
                int i = pair.IndexOf('=');
                if (i > 0 && String.Equals(pair.Substring(0, i).Trim(), Name, StringComparison.OrdinalIgnoreCase))
                    return pair.Substring(i + 1).Trim();
            }
            return null;
        }

        /// <summary>
        /// 1 unless the licence names a package version.
        /// </summary>
        private static int GetActionConverterPackageVersionFromLicense(string License, string ServerName, int Port)
        {
            int version;
            if (int.TryParse(GetLicenseValue(License, "ActionConverterPackageVersion"), out version))
                return version;
            Log.Logger.DebugFormat("No action converter package version in the licence for {0}:{1}", ServerName, Port);
            return 1;
        }

        /// <summary>
        /// Null unless the licence says.
        /// </summary>
        private static bool? GetModulesCanSetPatientFromLicense(string License)
        {
            bool canSet;
            if (bool.TryParse(GetLicenseValue(License, "ModulesCanSetPatient"), out canSet))
                return canSet;
            return null;
        }
        #endregion
    }

    public static partial class NoahPreInit
    {
        private const string ConnectEventName = "Privevex\\Noah\\ClientIF\\BSConnectEvent";

        /// <summary>
        /// Set by the business system's answer to ReqBSConnect.
        /// </summary>
        private static bool PreInitBsConnected;
    }

    /// <summary>
    /// A short business-system connection, made when the NOAH client asks for one (NoahPreInit).
    /// </summary>
    internal class NoahApi
    {
        private readonly NoahClientConnect m_Connect = new NoahClientConnect();
        private INoahClient m_Client;
        private int m_InstanceID;

        public void BSConnectNC(NoahAppType ConnectType)
        {
            m_Client = m_Connect.Connect(null, ConnectType, out m_InstanceID);
        }

        public void BSDisconnect()
        {
            if (m_Client != null)
                m_Connect.Disconnect(m_InstanceID);
            m_Client = null;
        }
    }

    /// <summary>
    /// One connection per process for the callers that only need an INoahClient.
    /// </summary>
    public static class NoahClientUtils
    {
        private static readonly object Locker = new object();
        private static NoahClientConnect s_Connect;
        private static INoahClient s_Client;
        private static int s_InstanceID;

        public static int InstanceID
        {
            get { return s_InstanceID; }
        }

        public static INoahClient GetNoahClient()
        {
            lock (Locker)
            {
                if (s_Client == null)
                {
                    NoahClientConnect connect = new NoahClientConnect();
                    s_Client = connect.Connect(null, NoahAppType.USER5, out s_InstanceID);
                    s_Connect = connect;
                }
                return s_Client;
            }
        }

        public static void Disconnect()
        {
            lock (Locker)
            {
                if (s_Client != null)
                    s_Connect.Disconnect(s_InstanceID);
                s_Client = null;
                s_Connect = null;
            }
        }
    }
}
