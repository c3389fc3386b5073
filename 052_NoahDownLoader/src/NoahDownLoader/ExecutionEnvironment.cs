using System.Linq;

namespace NoahDownLoader
{
    /// <summary>
    /// Field order and names form the data contract sent to the update service, so renaming or
    /// retyping a field changes what the service receives.
    /// </summary>
    internal struct ExecutionEnvironment
    {
        public string OSVersion;
        public string ProcessorCount;
        public string MachineName;
        public string UserDomainName;
        public string UserName;
        public string EntryAssembly;
        public string GetExecutingAssembly;
        public string DotNetRunTimeVersion;
        public string EmailAccount;
        public string EmailServer;
        public string EmailServerPort;
        public string EmailServerUser;
        /// <summary>
        /// Mail settings, including the server password, travel in plain fields of this struct to
        /// the update service.
        /// </summary>
        public string EmailServerPwd;
        public string EmailSenderAccount;
        public string LicensNumber;
        public string MacAddr;
        public bool Is64BitOs;
        public int kernalsPrProcessor;
        public string CurrentNoahVersion;   // 2015-09-16: This value si not used for pushed updates 
        public int PcMemoryGb;
        /// <summary>
        /// Reads -1 when the entry describes a remote PC rather than the local one.
        /// </summary>
        public int ConnectedClients;        // This si a local PC value. It the value is located on the Remote PC then it is -1 
        public string ScreenResolution;
        public string WelvoliaLicensSerialNo;
        public string WsilicCompany;
        public bool NoahMobileUsageIsLanEnabled; // NOAH Mobile Client Usage (local Wifi usage)
        public bool NoahMobileUsageIsInternetEnabled; // NOAH Mobile Client Usage ( Remote usage over the internet)
        public string DbType;
        public string DbSize;
        public string PCIdentifierGuid;
        public int ConnectedRemoteClients;
        public int NoahClientConnectLocal;
        public int NoahClientConnectRemote;
        /// <summary>
        /// Filled only for entries that live on a remote PC; it names the PC the entry came from.
        /// </summary>
        public string LocalLicensNumber;        // In case the item is located on the remote PC, then it contains the Licens Number of the PC the item come from
        public string RemotePCIdentifierGuid;   // In case the item is located on the remote PC, then it contains the PC Identidier GUID of the PC the item come from
        public string RemotePCIdentifierGuidArray; // In case the PC is providing a database service for other PC's on the network
    }
}
