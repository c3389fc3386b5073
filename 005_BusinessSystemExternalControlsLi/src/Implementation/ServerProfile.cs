namespace BusinessSystemExternalControlsLibrary.Implementation
{
    /// <summary>
    /// A server the applications can connect to, as BusinessSystemSettings keeps it (PortNo is
    /// empty when the server's default port is used).
    /// </summary>
    public class ServerProfile
    {
        public string ProfileName { get; set; }
        public string ServerName { get; set; }
        public string PortNo { get; set; }
        public string BPIToken { get; set; }
        public bool IsLastUsedProfile { get; set; }
        public bool IsLoginSystemEnabled { get; set; }
        public bool UseTorreRexin { get; set; }
        public bool UseActiveDirectory { get; set; }
        public bool UseOpenID { get; set; }
    }
}
