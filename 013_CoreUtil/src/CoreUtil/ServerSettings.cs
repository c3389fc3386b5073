/*
 * A single lazily created object loads the server's settings from one file under common
 * application data into private fields, and writes each later change back to that file. The
 * private constructor builds a SettingsCollection over the file and calls LoadSettings, which
 * reads each key through GetSetting with a fallback default while a flag keeps SetSetting from
 * writing. Each public setter updates its field first and then calls SetSetting, which stores the
 * value in the collection and saves the file. Callers reach the object only through Instance,
 * which creates it under a lock.
 */
using System;
using System.IO;
using NoahDataObjects;
using Privevex.Utility;
using CommonUtil;

namespace CoreUtil
{
    public class ServerSettings
    {
        /// <summary>
        /// The constructor is private, so Instance is the only way to create the object. The order
        /// matters: _mutexName is set before the collection is built, because the collection
        /// receives it. The collection must exist before LoadSettings, because GetSetting calls
        /// settings.KeyExists.
        /// </summary>
        private ServerSettings()
        {
            _mutexName = "NoahServerSettings";
            // Static field initializers have already run by the time this executes. On a machine
            // whose common application data folder is C:\ProgramData, the file is
            // C:\ProgramData\PRIVEVEX\Noah4\ServerSettings.cfg.
            settings = new SettingsCollection(Path.Combine(SettingsPath, SettingsFileName), _mutexName);
            LoadSettings();
        }

        /// <summary>
        /// The settings file sits in the server's folder under common application data, shared by
        /// the service and the configuration tools.
        /// </summary>
        private static string SettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format("PRIVEVEX{0}Noah4", Path.DirectorySeparatorChar));
        private static string SettingsFileName = "ServerSettings.cfg";
        private static readonly object instanceLock = new object();

        public static ServerSettings Instance
        {
            get
            {
                // The lock makes the null check and the creation one step. Without it, two threads
                // could both see null, each build an object with its own collection over the same
                // file, and one of them would be lost.
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new ServerSettings();
                    return instance;
                }
            }
        }

        public class FileSelectorTypeEditor : System.Drawing.Design.UITypeEditor
        {
        }

        public class FolderSelectorTypeEditor : System.Drawing.Design.UITypeEditor
        {
        }

        /// <summary>
        /// The explicit numbers fix each member's integer value even if members are reordered.
        /// Undefined is -1, outside the 0 to 3 range of the other members.
        /// </summary>
        public enum InstallationType
        {
            Undefined = -1,
            Server = 0,
            Client = 1,
            NonNetwork = 2,
            ClientServer = 3
        }

        public enum enumFreeSpaceValueTypes
        {
            PctValue,
            BytesValue
        }

        private readonly string _mutexName;
        private SettingsCollection settings;
        private int SettingsVersion;
        private string _ManagedDatabaseInterface;
        private string _StgPath;
        private string _HIPAALogInterface;
        private bool _broadCastEnabled;
        private int _WMIServiceTimeout;
        private int _XSDSchemaFilesVersion;
        private string _BestNICDomainName;
        private int _BroadcastPort;
        private int _ClientTimeout;
        private bool _ActionGUIDAdded;
        private bool _UserGUIDAdded;
        private bool _TotalTimeSet;
        private bool _TotalTimeSetSecondary;
        private bool _AllowCreateUserAtLogon;
        private int _DeaultUserRole;
        private bool _RESTCommunication;
        private string _PublicCaTLSCertFriendlyName;
        private int _TCPPort;
        private int _SignalRTCPPort;
        private string _LegacyValidation;
        private string _legacyValidationUncheckedDTEncoded;
        private bool _UseCloudCallContext;
        private int _ServiceAppUserTTLMinutes;
        private bool _Cert2017Updated;
        private bool _Pre48LogFilesRemoved;
        private int _RestartMobileServicesRetryTime;
        private int _TopicErrorRetryTime;
        private int _TopicKeepFilesTime;
        private bool _GenuineChannelsLog;
        private bool _GenuineChannelsLogUseServer;
        private string _HipaaLogArchivePath;
        private long _HipaaLogMaxFileSizeKb;
        private int _HipaaLogFileSizeCheckCounter;
        private string _NotificationCategories;
        private bool _MobileAppEditPatientsEnabled;
        private bool _HIPAALogEnabled;
        private bool _HIPAALogTempDisabled;
        private int _PingTime;
        private LoginSystemInf _LoginSystemInf;
        private MobileCnf _MobileCnf;
        /// <summary>
        /// This flag is true only while LoadSettings runs, and SetSetting checks it before writing
        /// anything.
        /// </summary>
        private bool bInLoadSettings;
        /// <summary>
        /// This field is assigned only inside Instance, under instanceLock, and is never cleared
        /// afterwards.
        /// </summary>
        private static ServerSettings instance;
        private InstallationType _engineInstallationType;

        private string _AuthorizeServerBaseAddress;
        private string _ResourceServerBaseAddres;
        private string _TokenPath;
        private bool _StartMobileServices;
        private bool _AppSenderEnabled;

        /// <summary>
        /// bInLoadSettings is set during the load and cleared in finally, so the reads below do
        /// not write back. A missing key keeps its default.
        /// </summary>
        private void LoadSettings()
        {
            bInLoadSettings = true;
            try
            {
                _ManagedDatabaseInterface = GetSetting("ManagedDatabaseInterface", "");
                _HIPAALogInterface = GetSetting("HIPAALogInterface", "");
                _HIPAALogEnabled = GetSetting("HIPAALogEnabled", false);
                _RESTCommunication = GetSetting("RESTCommunication", false);
                _broadCastEnabled = GetSetting("BroadCastEnabled", true);
                // The default places the databases beside the settings file, for example
                // C:\ProgramData\PRIVEVEX\Noah4\Database.
                _StgPath = GetSetting("StgPath", Path.Combine(SettingsPath, "Database"));
                _TotalTimeSet = GetSetting("TotalTimeSet", false);
                _TotalTimeSetSecondary = GetSetting("TotalTimeSetSecondary", false);
                _Pre48LogFilesRemoved = GetSetting("Pre48LogFilesRemoved", false);
                // The default of 60000 milliseconds is one minute.
                _RestartMobileServicesRetryTime = GetSetting("RestartMobileServicesRetryTime", 60000);
                _StartMobileServices = GetSetting("StartMobileServices", true);
                _AppSenderEnabled = GetSetting("AppSenderEnabled", true);
                _HipaaLogArchivePath = GetSetting("HipaaLogArchivePath", "");
                // The L suffix makes GetSetting infer T as long, so the stored value is converted
                // to long. Writing a plain 2000 would infer int and then fail to compile against
                // the long field.
                _HipaaLogMaxFileSizeKb = GetSetting("HipaaLogMaxFileSizeKb", 2000L);
                _HipaaLogFileSizeCheckCounter = GetSetting("HipaaLogFileSizeCheckCounter", 100);
                // The cloud servers default to this machine until a setting names them.
                _AuthorizeServerBaseAddress = GetSetting("AuthorizeServerBaseAddress", "http://localhost/");
                _ResourceServerBaseAddres = GetSetting("ResourceServerBaseAddres", "http://localhost/");
                _TokenPath = GetSetting("TokenPath", "connect/token");
                _BroadcastPort = GetSetting("BroadcastPort", 8300);
                _MobileAppEditPatientsEnabled = GetSetting("MobileAppEditPatientsEnabled", false);
            }
            finally
            {
                // Clearing the flag in finally matters because GetSetting can throw while
                // converting a value. If the flag stayed set, every later setter would return from
                // SetSetting without writing, and changes would be silently lost.
                bInLoadSettings = false;
            }
        }

        /// <summary>
        /// T is inferred from defaultValue. A missing key returns the default, and so does a key
        /// whose stored value is null. Any other value goes through Convert.ChangeType with the
        /// invariant culture, so parsing does not depend on the machine's locale. For example, a
        /// stored "8300" read with default 8300 yields the int 8300. A value that cannot convert
        /// throws, and the exception leaves LoadSettings and the constructor.
        /// </summary>
        private T GetSetting<T>(string key, T defaultValue)
        {
            if (!settings.KeyExists(key))
                return defaultValue;
            object o = settings[key];
            return o == null ? defaultValue : (T)Convert.ChangeType(o, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Every change is written through to the settings file at once; hidden values are stored
        /// unreadable.
        /// </summary>
        private void SetSetting(string key, object value, bool hidden = false)
        {
            // This returns during LoadSettings, so a load never saves the file again.
            if (bInLoadSettings)
                return;
            // The hidden flag is passed to the collection together with the value. Only the
            // TotalTimeSet and TotalTimeSetSecondary setters pass true.
            settings[key, hidden] = value;
            // The whole collection is saved after each single change. Setting several properties
            // in a row therefore saves once per property.
            settings.Save(true);
        }

        public string ManagedDatabaseInterface
        {
            get { return _ManagedDatabaseInterface; }
            // The field is updated before SetSetting runs. If the save throws, the getter already
            // returns the new value, but the file still holds the old one.
            set { _ManagedDatabaseInterface = value; SetSetting("ManagedDatabaseInterface", value); }
        }

        public string HIPAALogInterface
        {
            get { return _HIPAALogInterface; }
            set { _HIPAALogInterface = value; SetSetting("HIPAALogInterface", value); }
        }

        public bool HIPAALogEnabled
        {
            get { return _HIPAALogEnabled; }
            set { _HIPAALogEnabled = value; SetSetting("HIPAALogEnabled", value); }
        }

        public bool RESTCommunication
        {
            get { return _RESTCommunication; }
            set { _RESTCommunication = value; SetSetting("RESTCommunication", value); }
        }

        public bool BroadCastEnabled
        {
            get { return _broadCastEnabled; }
            set { _broadCastEnabled = value; SetSetting("BroadCastEnabled", value); }
        }

        public bool TotalTimeSet
        {
            get { return _TotalTimeSet; }
            // The value is written hidden, unlike most other settings, which use the default of
            // false.
            set { _TotalTimeSet = value; SetSetting("TotalTimeSet", value, true); }
        }

        public bool TotalTimeSetSecondary
        {
            get { return _TotalTimeSetSecondary; }
            set { _TotalTimeSetSecondary = value; SetSetting("TotalTimeSetSecondary", value, true); }
        }

        public bool Pre48LogsRemoved
        {
            get { return _Pre48LogFilesRemoved; }
            // The property name differs from the stored key. The key here must stay
            // "Pre48LogFilesRemoved" so that it matches the one LoadSettings reads.
            set { _Pre48LogFilesRemoved = value; SetSetting("Pre48LogFilesRemoved", value); }
        }

        /// <summary>
        /// In milliseconds.
        /// </summary>
        public int RestartMobileServicesRetryTime
        {
            get { return _RestartMobileServicesRetryTime; }
            set { _RestartMobileServicesRetryTime = value; SetSetting("RestartMobileServicesRetryTime", value); }
        }

        public bool StartMobileServices
        {
            get { return _StartMobileServices; }
            set { _StartMobileServices = value; SetSetting("StartMobileServices", value); }
        }

        public bool AppSenderEnabled
        {
            get { return _AppSenderEnabled; }
            set { _AppSenderEnabled = value; SetSetting("AppSenderEnabled", value); }
        }

        public string HipaaLogArchivePath
        {
            get { return _HipaaLogArchivePath; }
            set { _HipaaLogArchivePath = value; SetSetting("HipaaLogArchivePath", value); }
        }

        public long HipaaLogMaxFileSizeKb
        {
            get { return _HipaaLogMaxFileSizeKb; }
            // The value is stored as a long, which matches the long default LoadSettings uses to
            // read it back.
            set { _HipaaLogMaxFileSizeKb = value; SetSetting("HipaaLogMaxFileSizeKb", value); }
        }

        public int HipaaLogFileSizeCheckCounter
        {
            get { return _HipaaLogFileSizeCheckCounter; }
            set { _HipaaLogFileSizeCheckCounter = value; SetSetting("HipaaLogFileSizeCheckCounter", value); }
        }

        public string AuthorizeServerBaseAddress
        {
            get { return _AuthorizeServerBaseAddress; }
            set { _AuthorizeServerBaseAddress = value; SetSetting("AuthorizeServerBaseAddress", value); }
        }

        public string ResourceServerBaseAddres
        {
            get { return _ResourceServerBaseAddres; }
            // This key must be spelled exactly like the one read in LoadSettings. Otherwise a
            // saved value would be ignored on the next load, and the localhost default would
            // return.
            set { _ResourceServerBaseAddres = value; SetSetting("ResourceServerBaseAddres", value); }
        }

        public string TokenPath
        {
            get { return _TokenPath; }
            set { _TokenPath = value; SetSetting("TokenPath", value); }
        }

        // The UDP port the server answers clients' discovery broadcasts on.
        public int BroadcastPort
        {
            get { return _BroadcastPort; }
            // A new port takes effect only for code that reads the property afterwards. This class
            // notifies nothing when the value changes.
            set { _BroadcastPort = value; SetSetting("BroadcastPort", value); }
        }

        public bool MobileAppEditPatientsEnabled
        {
            get { return _MobileAppEditPatientsEnabled; }
            set { _MobileAppEditPatientsEnabled = value; SetSetting("MobileAppEditPatientsEnabled", value); }
        }

        public string ApplicationDataDirectory
        {
            // This returns the folder that holds the settings file, not the file's path.
            get { return SettingsPath; }
        }

        /// <summary>
        /// The folder of the server's databases (the stored StgPath); it is created when missing.
        /// </summary>
        public string GetNoahDatabaseFolder()
        {
            // Directory.CreateDirectory does nothing when the folder already exists, so calling
            // this on every access is harmless. It creates any missing parent folders too, and it
            // throws if the stored path is invalid or cannot be created.
            Directory.CreateDirectory(_StgPath);
            return _StgPath;
        }
    }
}
