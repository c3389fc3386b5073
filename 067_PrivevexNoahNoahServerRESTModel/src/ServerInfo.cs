namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// The server's licence as the clients see it.
    /// </summary>
    public class LicenseInfo
    {
        public int NumberLicense { get; set; }
        public int RunningLicenses { get; set; }
        public string LastReadLine { get; set; }
        public string Issuer { get; set; }
        public string Issued { get; set; }
        public string Expiration { get; set; }
        public int LicenseType { get; set; }
        public string IntersectionList { get; set; }
        public string FieldList { get; set; }
    }

    /// <summary>
    /// A client connected to the server; ClientType 0 client, 1 communication test.
    /// </summary>
    public class ConnectedClientInfo
    {
        public string ComputerName { get; set; }
        public string IPAddress { get; set; }
        public int ProcessID { get; set; }
        public int PatientId { get; set; }
        public int ClientType { get; set; }
    }

    /// <summary>
    /// How often (ms) a client pings the server.
    /// </summary>
    public class ClientRemotingConfig
    {
        public int PingTime { get; set; }
    }
}
