using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// What is registered with this machine's client: modules, applications, action converters and
    /// client extension DLLs; kept in ClientRegistry.xml beside the machine settings.
    /// </summary>
    public class ClientRegistry
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ClientRegistry));

        public List<Module> Modules = new List<Module>();
        public List<NoahApp> Apps = new List<NoahApp>();
        public List<ActionConverter> ActionConverters = new List<ActionConverter>();
        public List<string> ExtensionDLLs = new List<string>();

        public static string FileName
        {
            get { return Path.Combine(Path.GetDirectoryName(SettingsXML.MachineSettingsFile), "ClientRegistry.xml"); }
        }

        /// <summary>
        /// An unreadable file counts as empty (and is logged).
        /// </summary>
        public static ClientRegistry Load()
        {
            try
            {
                if (File.Exists(FileName))
                    using (FileStream f = File.OpenRead(FileName))
                        return (ClientRegistry)Serializer.Deserialize(f);
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("Client registry {0} not read: {1}", FileName, e.Message);
            }
            return new ClientRegistry();
        }

        public void Save()
        {
            lock (this)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                string temp = FileName + ".tmp";
                using (FileStream f = File.Create(temp))
                    Serializer.Serialize(f, this);
                File.Copy(temp, FileName, true);
                File.Delete(temp);
            }
        }

        public Module FindModule(int ModuleID)
        {
            lock (this)
                return Modules.Find(m => m.ModuleId == ModuleID);
        }
    }

    public class NoahApp
    {
        public string CompanyName;
        public string AppName;
        public NoahAppType AppType;
        public string ExePath;
        public string ExeStartIn;
        public string CmdLineArgs;
    }

    /// <summary>
    /// An action converter from one data format to another: a NOAH 4 assembly (Path) or a NOAH 3 COM
    /// class (CLSID).
    /// </summary>
    public class ActionConverter
    {
        public NoahVersionType VersionType;
        public string Path;
        public string CLSID;
        public short DataType;
        public short FromDataFmt;
        public short ToDataFmt;
        public bool Validate;
    }
}
