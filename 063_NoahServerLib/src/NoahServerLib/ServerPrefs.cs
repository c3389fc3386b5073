/*
 * Holds the server's process-wide settings as static properties, filled once from an XML remoting
 * configuration file the first time any ServerPrefs member is touched. If that file is missing, a
 * default one with a single TCP channel on port 8200 is written first. A setting keeps its
 * built-in default unless the file supplies a usable value, and a failure while loading is logged,
 * leaving settings not yet read at their defaults. NotifyEventArgs is a serializable event record
 * whose constructors fill different subsets of fields. DBEventsWrapper forwards backup and restore
 * progress percentages to whatever handler is subscribed.
 */
using System;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using log4net;
using System.IO;
using interop.NoahErrorDef;
using static Common.CommonSingleton;
using PRIVEVEX.Noah.CommonUtil;

namespace NoahServerLib
{
    public class ServerPrefs
    {
        /// <summary>
        /// Built once at type initialization by placing a fixed string between AESHelper's start
        /// and end markers.
        /// </summary>
        public static string SecurityKeyname = AESHelper.KEYNAME_START + "cS0vcnRvcy0+dD0tMCBIRC9LYW1zYQ==" + AESHelper.KEYNAME_END;
        /// <summary>
        /// Stays null unless the file has a non-blank dependsOnKeyValue entry.
        /// </summary>
        public static string[] ServerSeviceDependsOn { get; private set; }
        /// <summary>
        /// These defaults hold until LoadRemotingSettings overwrites them; 8200 matches the port in
        /// DefaultRemotingConfig.
        /// </summary>
        public static int ServerTCPPort { get; private set; } = 8200;
        // The address the server listens on (the channel's bindTo); null: every address.
        public static string ServerBindAddress { get; private set; }
        public static string ServerServiceName { get; private set; } = "NoahDBService";
        public static string ServerRemotingConfigFilePath { get; private set; } = Path.Combine(Util.GetNoahDataPathConfigFiles(), "RemotingSettings.cfg");
        public static bool UseIPAddressInURL { get; private set; } = true;
        public static uint RESTAPIHttpPort { get; private set; } = 8201;
        // One server per machine: the service host holds this mutex while it runs.
        public static string ServerServiceMutexName { get { return "Global\\" + ServerServiceName; } }

        /// <summary>
        /// Field and auto-property initializers run before this body, so
        /// ServerRemotingConfigFilePath already holds its path when the load starts.
        /// </summary>
        static ServerPrefs()
        {
            LoadRemotingSettings(ServerRemotingConfigFilePath);
        }

        /// <summary>
        /// Written only when the configuration file does not exist; besides the channel port it
        /// carries none of the keys LoadRemotingSettings looks up.
        /// </summary>
        private static string DefaultRemotingConfig()
        {
            return @"
<configuration>
  <system.runtime.remoting>
    <application>
      <channels>
        <channel ref=""tcp"" port=""8200"">
          <serverProviders>
            <formatter ref=""binary"" typeFilterLevel=""Full"" />
          </serverProviders>
        </channel>
      </channels>
    </application>
  </system.runtime.remoting>
</configuration>
";
        }

        private static void WriteRemotingConfigFile(string remotingCfg, string config)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.PreserveWhitespace = true;
            // LoadXml throws on malformed text before anything is written, so a bad string never
            // reaches the file.
            xmldoc.LoadXml(config);

            using (StringWriter sw = new StringWriter())
            {
                // The writer is disposed at the end of this inner block, flushing its output into
                // sw before sw.ToString() is read.
                using (XmlTextWriter w = new XmlTextWriter(sw) { Formatting = Formatting.Indented })
                {
                    xmldoc.WriteTo(w);
                }
                // Creates or overwrites the file; a missing folder makes it throw, and the
                // caller's catch logs that.
                File.WriteAllText(remotingCfg, sw.ToString());
            }
            AsyncLogger.Debug("Using Remoting Settings file: " + remotingCfg);
        }

        internal static void LoadRemotingSettings(string remotingCfg)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlNode root = null;
                // A missing file is first created from the default text, so both paths then parse
                // the settings from disk.
                if (!File.Exists(remotingCfg))
                {
                    WriteRemotingConfigFile(remotingCfg, DefaultRemotingConfig());
                }
                doc.Load(remotingCfg);
                root = doc.DocumentElement;

                // When no matching channel is found, port and bind address keep their earlier
                // values.
                XmlNode channel = root.GetNodesByName("channel", "tcp", "port");
                if (channel != null)
                {
                    // 8200 is passed here as the fallback value.
                    ServerTCPPort = channel.GetIntAttribute(attribute: "port", defaultValue: 8200);
                    // Null when the channel has no bindTo attribute.
                    ServerBindAddress = channel.Attributes["bindTo"]?.Value;
                }

                // Blank or whitespace-only values are ignored here and for noahDBServicePath,
                // keeping the current values.
                string serviceName = root.GetValueForKey("serviceName");
                if (!string.IsNullOrWhiteSpace(serviceName))
                    ServerServiceName = serviceName;

                string noahDBServicePath = root.GetValueForKey("noahDBServicePath");
                if (!string.IsNullOrWhiteSpace(noahDBServicePath))
                    ServerRemotingConfigFilePath = noahDBServicePath;

                UseIPAddressInURL = root.GetBoolValueForKey(key: "UseIPAddressInURL", defaultValue: true);

                uint restPort;
                // TryParse fails on null, empty, negative, non-numeric or too-large text, e.g.
                // "-1" or "8201a", leaving 8201 in place; "9000" sets 9000.
                if (uint.TryParse(root.GetValueForKey("RESTAPIHttpPort"), out restPort))
                    RESTAPIHttpPort = restPort;

                var dependsOnKeyValue = root.GetValueForKey("dependsOnKeyValue");
                if (!string.IsNullOrWhiteSpace(dependsOnKeyValue))
                {
                    // Entries are not trimmed: "A, B" gives "A" and " B" with a leading space, and
                    // "A,,B" keeps an empty middle entry.
                    string[] services = dependsOnKeyValue.Split(',');
                    if (services != null && services.Length > 0)
                    {
                        ServerSeviceDependsOn = services;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps the static constructor from throwing, which would make
                // ServerPrefs unusable for the rest of the process as a
                // TypeInitializationException; settings assigned before the failure stay.
                AsyncLogger.Error(ex, "Error reading RemotingSettings.cfg");
            }

        }
    }
    /// <summary>
    /// Each constructor fills only its own subset of fields; every Int32 it skips stays 0 and
    /// Param4 stays null. Properties with private setters can be given only through a constructor,
    /// while EventType, ModuleID, UserID, PatientID, ActionID, SessionID, Param4 and the routing
    /// properties can be changed afterwards.
    /// </summary>
    [Serializable]
    public class NotifyEventArgs : INotifyEventArgs
    {
        public NotifyEventArgs(EventType eventtype)
        {
            EventType = eventtype;
        }
        public NotifyEventArgs(EventType eventtype, Int32 patientid, Int32 sessionid, Int32 actionid,
            Int32 bunbound, Int32 moduleid, Int32 manufacturerid, Int32 reason, Int32 success, Int32 cookie,
            Int32 transactionid, Int32 transactionitemid, Int32 statusupdateid, Int32 param1, Int32 param2,
            Int32 param3)
        {
            EventType = eventtype;
            PatientID = patientid;
            SessionID = sessionid;
            ActionID = actionid;
            bUnBound = bunbound;
            ModuleID = moduleid;
            ManufacturerID = manufacturerid;
            Reason = reason;
            Success = success;
            Cookie = cookie;
            TransactionID = transactionid;
            TransactionItemID = transactionitemid;
            StatusUpdateID = statusupdateid;
            Param1 = param1;
            Param2 = param2;
            Param3 = param3;
            Param4 = null;
        }
        /// <summary>
        /// Transaction form: bUnBound, ModuleID, ManufacturerID, Reason, Success, Cookie, UserID,
        /// ActionID and SessionID stay 0.
        /// </summary>
        public NotifyEventArgs(EventType eventtype, Int32 patientid, Int32 transactionid, Int32 itemid, Int32 updateid,
            Int32 param1, Int32 param2, Int32 param3)
        {
            EventType = eventtype;
            PatientID = patientid;
            TransactionID = transactionid;
            TransactionItemID = itemid;
            StatusUpdateID = updateid;
            Param1 = param1;
            Param2 = param2;
            Param3 = param3;
        }

        /// <summary>
        /// Only the event type and the three generic parameters; PatientID and all other ids stay
        /// 0.
        /// </summary>
        public NotifyEventArgs(EventType eventType, Int32 param1, Int32 param2, Int32 param3)
        {
            EventType = eventType;
            Param1 = param1;
            Param2 = param2;
            Param3 = param3;
        }

        public NotifyEventArgs(EventType eventType, Int32 patientid, Int32 userid, Int32 param1, Int32 param2, Int32 param3)
        {
            EventType = eventType;
            PatientID = patientid;
            UserID = userid;
            Param1 = param1;
            Param2 = param2;
            Param3 = param3;
        }
        /// <summary>
        /// Leaves every field at 0 or null, EventType included, so callers set what they need
        /// through the public setters.
        /// </summary>
        public NotifyEventArgs() { }

        public EventType EventType { get; set; }
        public Int32 bUnBound { get; private set; }
        public Int32 ModuleID { get; set; }
        public Int32 ManufacturerID { get; private set; }
        public Int32 Reason { get; private set; }
        public Int32 Success { get; private set; }
        public Int32 Cookie { get; private set; }
        public Int32 UserID { get; set; }
        public Int32 PatientID { get; set; }
        public Int32 ActionID { get; set; }
        public Int32 SessionID { get; set; }
        public Int32 Param1 { get; private set; }
        public Int32 Param2 { get; private set; }
        public Int32 Param3 { get; private set; }
        public object Param4 { get; set; }
        public Int32 TransactionID { get; private set; }
        public Int32 TransactionItemID { get; private set; }
        public Int32 StatusUpdateID { get; private set; }

        public enum NotifyState
        {
            /// <summary>
            /// State has a protected setter, so only a derived class can give it this value.
            /// </summary>
            BackupFailures = 1
        }

        // Set for notices with a state of their own (NoahBackupFaileurs); 0 for ordinary events.
        public NotifyState State { get; protected set; }

        // Routing of a notice raised by the backup: which client method, how urgent, whether it is
        // still to be sent and which client (by name) it skips.
        public string MethodToCall { get; set; }
        public EventParams NotifyLevel { get; set; }
        public bool ToBeSent { get; set; }
        public string ClientToExclude { get; set; }
    }
    public class DBEventsWrapper : MarshalByRefObject
    {

        // Pass on a DBProgressNotify event
        public event BackupRestoreProgressNotify ProgressNotifyForwarder;

        // Pass progress notify to the local event from the Noah DB Service.
        // This just invokes the local copy of event ProgressNotifyForwarder
        // to send a real event call on the server side.  It is at this
        // point that the calling thread crosses the remoting boundary.  It
        // is from this thread that the proper DBProgressNotify message will be
        // sent to the client.
        public void BackupRestoreProgressLocally(Int32 Pct)
        {
            // With no subscriber, the percentage is dropped without error; the ?. reads the
            // delegate once, so an unsubscribe racing this call cannot cause a
            // NullReferenceException.
            ProgressNotifyForwarder?.Invoke(Pct);
        }
    }
}
