using NoahDataObjects;
using Privevex.Utility;
using CommonUtil;

namespace CoreUtil
{
    public class ServerSettings
    {
        /// <summary>
        /// The constructor is private, so code outside this class cannot create instances; the
        /// static instance field below holds the one this class creates for itself.
        /// </summary>
        private ServerSettings() { }

        /// <summary>
        /// A UITypeEditor lets a settings grid open a file chooser for a property instead of plain
        /// text entry.
        /// </summary>
        public class FileSelectorTypeEditor : System.Drawing.Design.UITypeEditor
        {
        }

        /// <summary>
        /// Like the file editor, but for choosing a folder.
        /// </summary>
        public class FolderSelectorTypeEditor : System.Drawing.Design.UITypeEditor
        {
        }

        public enum InstallationType
        {
            /// <summary>
            /// Undefined is -1 so it stays apart from the real kinds, which count up from 0.
            /// </summary>
            Undefined = -1,
            Server = 0,
            Client = 1,
            NonNetwork = 2,
            ClientServer = 3
        }

        /// <summary>
        /// Says whether a free-space value is read as a percentage or as a byte count.
        /// </summary>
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
        /// Set while settings are being loaded.
        /// </summary>
        private bool bInLoadSettings;
        private static ServerSettings instance;
        private InstallationType _engineInstallationType;
    }
}
