using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Privevex.Noah.NoahSettings
{
    /// <summary>
    /// The machine's NOAH communication settings (section "Communication" of the machine settings file).
    /// </summary>
    public class MachineSetting
    {
        /// <summary>
        /// How this machine reaches the NOAH server; same values as ClientIF.NoahServerType.
        /// </summary>
        public enum SERVERCOMMTYPE
        {
            DIRECTTCP = 0,
            WEBCONNECT = 1,
            CLOUD = 2,
        }

        public string CommServer = "localhost";
        public string AddressIP = "127.0.0.1";
        public SERVERCOMMTYPE CommType = SERVERCOMMTYPE.DIRECTTCP;
        public int CommPort = 8200;
        public int CommConnectPort = 8201;
        public int SignalRCommPort = 8202;
        public string CommDLL = "";
        public bool HighFieldMRI = false;
        public int DefaultPacsLocation = 0;
    }

    /// <summary>
    /// The part of the user settings the client keeps for reads without a connection.
    /// </summary>
    public class UserSettingMin
    {
        public int UserId = -1;
        public string UserName = "";
        public int PatId = -1;
        public string PatName = "";
    }

    /// <summary>
    /// Settings file of this machine (common application data) or of the current user (application data):
    /// &lt;NoahSettings&gt;&lt;Section&gt;&lt;Key&gt;value&lt;/Key&gt;...
    /// </summary>
    public class SettingsXML : IDisposable
    {
        public enum SettingStructure
        {
            User,
            Machine,
        }

        public static string MachineSettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PRIVEVEX", "Noah", "MachineSettings.xml");
        public static string UserSettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PRIVEVEX", "Noah", "UserSettings.xml");

        private const string CommSection = "Communication";
        private const string UserSection = "User";

        private readonly SettingStructure m_Structure;
        private XDocument m_Doc;

        public MachineSetting MachineSettingValues = new MachineSetting();
        public UserSettingMin UserSettingMinData = new UserSettingMin();

        public SettingsXML(SettingStructure structure)
        {
            m_Structure = structure;
        }

        public string FileName
        {
            get { return m_Structure == SettingStructure.Machine ? MachineSettingsFile : UserSettingsFile; }
        }

        /// <summary>
        /// Reads the file; a missing file gives the defaults.
        /// </summary>
        public void Load()
        {
            m_Doc = File.Exists(FileName) ? XDocument.Load(FileName) : new XDocument(new XElement("NoahSettings"));
            if (m_Structure == SettingStructure.Machine)
            {
                MachineSetting m = MachineSettingValues;
                m.CommServer = Read(CommSection, "CommServer", m.CommServer);
                m.AddressIP = Read(CommSection, "AddressIP", m.AddressIP);
                m.CommType = (MachineSetting.SERVERCOMMTYPE)Enum.Parse(typeof(MachineSetting.SERVERCOMMTYPE), Read(CommSection, "CommType", m.CommType.ToString()), true);
                m.CommPort = int.Parse(Read(CommSection, "CommPort", m.CommPort.ToString()), CultureInfo.InvariantCulture);
                m.CommConnectPort = int.Parse(Read(CommSection, "CommConnectPort", m.CommConnectPort.ToString()), CultureInfo.InvariantCulture);
                m.SignalRCommPort = int.Parse(Read(CommSection, "SignalRCommPort", m.SignalRCommPort.ToString()), CultureInfo.InvariantCulture);
                m.CommDLL = Read(CommSection, "CommDLL", m.CommDLL);
                m.HighFieldMRI = bool.Parse(Read(CommSection, "HighFieldMRI", m.HighFieldMRI.ToString()));
                m.DefaultPacsLocation = int.Parse(Read(CommSection, "DefaultPacsLocation", m.DefaultPacsLocation.ToString()), CultureInfo.InvariantCulture);
            }
            else
                LoadUserSettingMinData();
        }

        public void LoadUserSettingMinData()
        {
            if (m_Doc == null)
                m_Doc = File.Exists(FileName) ? XDocument.Load(FileName) : new XDocument(new XElement("NoahSettings"));
            UserSettingMin u = UserSettingMinData;
            u.UserId = int.Parse(Read(UserSection, "UserId", u.UserId.ToString()), CultureInfo.InvariantCulture);
            u.UserName = Read(UserSection, "UserName", u.UserName);
            u.PatId = int.Parse(Read(UserSection, "PatId", u.PatId.ToString()), CultureInfo.InvariantCulture);
            u.PatName = Read(UserSection, "PatName", u.PatName);
        }

        /// <summary>
        /// Loads the machine settings and returns one value of them.
        /// </summary>
        public string ReadMachineSettingsValue(string Section, string Key, string Default)
        {
            Load();
            return Read(Section, Key, Default);
        }

        /// <summary>
        /// Writes the values back (other sections of the file are kept).
        /// </summary>
        public void Save()
        {
            if (m_Doc == null)
                m_Doc = File.Exists(FileName) ? XDocument.Load(FileName) : new XDocument(new XElement("NoahSettings"));
            if (m_Structure == SettingStructure.Machine)
            {
                MachineSetting m = MachineSettingValues;
                Write(CommSection, "CommServer", m.CommServer);
                Write(CommSection, "AddressIP", m.AddressIP);
                Write(CommSection, "CommType", m.CommType.ToString());
                Write(CommSection, "CommPort", m.CommPort.ToString(CultureInfo.InvariantCulture));
                Write(CommSection, "CommConnectPort", m.CommConnectPort.ToString(CultureInfo.InvariantCulture));
                Write(CommSection, "SignalRCommPort", m.SignalRCommPort.ToString(CultureInfo.InvariantCulture));
                Write(CommSection, "CommDLL", m.CommDLL);
                Write(CommSection, "HighFieldMRI", m.HighFieldMRI.ToString());
                Write(CommSection, "DefaultPacsLocation", m.DefaultPacsLocation.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                UserSettingMin u = UserSettingMinData;
                Write(UserSection, "UserId", u.UserId.ToString(CultureInfo.InvariantCulture));
                Write(UserSection, "UserName", u.UserName);
                Write(UserSection, "PatId", u.PatId.ToString(CultureInfo.InvariantCulture));
                Write(UserSection, "PatName", u.PatName);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            string temp = FileName + ".tmp";
            m_Doc.Save(temp);
            File.Copy(temp, FileName, true);
            File.Delete(temp);
        }

        private string Read(string Section, string Key, string Default)
        {
            XElement e = SectionElement(Section)?.Element(Key);
            return e == null ? Default : e.Value;
        }

        private XElement SectionElement(string Section)
        {
            return m_Doc.Root.Elements().FirstOrDefault(x => String.Equals(x.Name.LocalName, Section, StringComparison.OrdinalIgnoreCase));
        }

        private void Write(string Section, string Key, string Value)
        {
            XElement s = SectionElement(Section);
            if (s == null)
                m_Doc.Root.Add(s = new XElement(Section));
            s.SetElementValue(Key, Value ?? "");
        }

        public void Dispose()
        {
            m_Doc = null;
        }
    }

    public static class Common
    {
        /// <summary>
        /// Index of the network adapter the machine settings name for this use (0: the first).
        /// </summary>
        public static int NetIndex(string Use)
        {
            using (SettingsXML ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
                return int.Parse(ms.ReadMachineSettingsValue(Use, "NetIndex", "0"), CultureInfo.InvariantCulture);
        }
    }
}
