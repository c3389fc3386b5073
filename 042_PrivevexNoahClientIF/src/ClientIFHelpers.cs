using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Privevex.Noah.NoahSettings;
using Privevex.Utility;

namespace Privevex.Noah.ClientIF
{
    /// <summary>
    /// A TCP connect that gives up after a timeout.
    /// </summary>
    internal class WinSockSyncClient
    {
        private TcpClient m_Client;

        public void Connect(string Server, string Port, int Timeout)
        {
            m_Client = new TcpClient();
            IAsyncResult r = m_Client.BeginConnect(Server, int.Parse(Port), null, null);
            if (r.AsyncWaitHandle.WaitOne(Timeout) == false)
                throw new TimeoutException(String.Format("No answer from {0}:{1} within {2} ms", Server, Port, Timeout));
            m_Client.EndConnect(r);
        }

        public void Close()
        {
            if (m_Client != null)
                m_Client.Close();
            m_Client = null;
        }
    }

    /// <summary>
    /// The requests for the NOAH Console (one line each: action, icon, timeout, text) in a file beside the
    /// machine settings; the console waits on ActionEventName and reads them with
    /// NoahClientConnect.NoahConsoleActionRetrieveNoConnectCall.
    /// </summary>
    public static class NoahConsoleActionCommunication
    {
        public const string ActionEventName = "Privevex\\Noah\\ClientIF\\NoahConsoleAction";
        private static readonly Mutex WriteMutex = new Mutex(false, Common.MakeWaitHandleName("Privevex\\Noah\\ClientIF\\NoahConsoleActionLock"));

        private static string FileName
        {
            get { return Path.Combine(Path.GetDirectoryName(SettingsXML.MachineSettingsFile), "NoahConsoleActions.txt"); }
        }

        internal static void BP_WriteLock()
        {
            WriteMutex.WaitOne();
        }

        internal static void BP_WriteUnlock()
        {
            WriteMutex.ReleaseMutex();
        }

        internal static void BP_Clear()
        {
            if (File.Exists(FileName))
                File.Delete(FileName);
        }

        internal static void BP_Write(NoahConsoleAction Action, NoahConsoleActionIcon Icon, string Text, int Timeout)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            File.AppendAllLines(FileName, new string[] { String.Join("\t", (int)Action, (int)Icon, Timeout, Uri.EscapeDataString(Text ?? "")) });
        }

        /// <summary>
        /// Takes the oldest request; Action None when there is none. More: others wait.
        /// </summary>
        internal static void BP_Read(out NoahConsoleAction Action, out NoahConsoleActionIcon Icon, out string Text, out int Timeout, out Boolean More)
        {
            List<string> lines = File.Exists(FileName) ? File.ReadAllLines(FileName).Where(l => l.Length > 0).ToList() : new List<string>();
            Action = NoahConsoleAction.None;
            Icon = NoahConsoleActionIcon.None;
            Text = "";
            Timeout = -1;
            More = false;
            if (lines.Count == 0)
                return;

            string[] f = lines[0].Split('\t');
            Action = (NoahConsoleAction)int.Parse(f[0]);
            Icon = (NoahConsoleActionIcon)int.Parse(f[1]);
            Timeout = int.Parse(f[2]);
            Text = Uri.UnescapeDataString(f[3]);
            lines.RemoveAt(0);
            File.WriteAllLines(FileName, lines);
            More = lines.Count > 0;
        }

        internal static void BP_SignalProcess()
        {
            using (EventWaitHandle ev = new EventWaitHandle(false, EventResetMode.AutoReset, Common.MakeWaitHandleName(ActionEventName)))
                ev.Set();
        }
    }
}

namespace Privevex.Noah.ClientIF.noahDataInterface
{
    public static class NoahDataInterfaceClass
    {
        /// <summary>
        /// Server settings of this machine (CoreUtil.ServerSettings): file and mutex name.
        /// </summary>
        private static readonly string ServerSettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PRIVEVEX", "Noah4", "ServerSettings.cfg");
        private const string ServerSettingsMutex = "NoahServerSettings";

        /// <summary>
        /// Names the database interface assembly the NOAH server loads (ManagedDatabaseInterface).
        /// </summary>
        public static bool RegisterNoahDataInterfaceFile(string file)
        {
            if (String.IsNullOrEmpty(file) || File.Exists(file) == false)
                return false;
            SetServerSetting("ManagedDatabaseInterface", Path.GetFullPath(file));
            return true;
        }

        /// <summary>
        /// Writes one value of the NOAH server's settings; the server reads it when it starts.
        /// </summary>
        public static void SetServerSetting(string Key, object Value)
        {
            SettingsCollection settings = new SettingsCollection(ServerSettingsFile, ServerSettingsMutex);
            settings.SetValue(Key, Value);
            settings.Save();
        }

        public static void ExitProcess()
        {
            NoahClientConnect.CloseChannel();
        }
    }
}

namespace Privevex.Noah.ClientIF.NoaclientServerRemote
{
    public static class NoahClientInstantiatingProcess
    {
        /// <summary>
        /// The program that started NOAH for a client application (machine settings, section "CPA",
        /// key "InstantiatedProcess"); null when NOAH runs on its own (BridgeIt).
        /// </summary>
        public static string GetInstantiatedProcessName()
        {
            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                string name = ms.ReadMachineSettingsValue("CPA", "InstantiatedProcess", "");
                return name.Length == 0 ? null : name;
            }
        }
    }

    public static class FileInformationOperations
    {
        public static readonly object FileChangeHandlerLocker = new object();

        /// <summary>
        /// Connections made in this process.
        /// </summary>
        public static int FileChangeHandlers { get; private set; }

        public static void FileChangeHandlerConstructorCalled()
        {
            FileChangeHandlers++;
        }
    }
}
