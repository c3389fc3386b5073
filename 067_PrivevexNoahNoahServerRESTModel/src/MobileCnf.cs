namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// The server's Noah Mobile configuration; VersionSopImports travels as a hex string.
    /// </summary>
    public class MobileCnf
    {
        public bool? MobileEnable { get; set; }
        public bool? UseLocalBackend { get; set; }
        public bool? DataProcessingAgreement { get; set; }
        public bool? INetServicesRunning { get; set; }
        public bool? LocalServicesRunning { get; set; }
        public string CloudLocation { get; set; }
        public string NoahServerPublicKey { get; set; }
        public string VersionSopImports { get; set; }
    }

    /// <summary>
    /// A mobile app registered with the server; MobileAppType and AcceptState as numbers.
    /// </summary>
    public class MobileApp
    {
        public int ModuleID { get; set; }
        public string Version { get; set; }
        public int MobileAppType { get; set; }
        public string Name { get; set; }
        public int AcceptState { get; set; }
        public string ActiveRequirements { get; set; }
        public string PendingRequirements { get; set; }
    }

    public class AppAcceptState
    {
        public int ModuleID { get; set; }
        public int AcceptState { get; set; }
    }

    public class AppDataRequirements
    {
        public class RequiredDataType
        {
            public short Code { get; set; }
        }

        public int AppId { get; set; }
        public RequiredDataType DataType { get; set; }
        public int DataTypeCardinality { get; set; }
        public int[] DataTypeFormats { get; set; }
    }

    public class DataProcessingAgreement
    {
        public int DocumentVersionNumber { get; set; }
        public int CountryLCID { get; set; }
        public int LanguageLCID { get; set; }
        public byte[] TheDocument { get; set; }
        public string AcceptCode { get; set; }
        public string Text { get; set; }
    }

    public class AcceptDataProcessingAgreement
    {
        public int DocumentVersionAccepted { get; set; }
        public int CountryLCIDAccepted { get; set; }
        public int LanguageLCIDAccepted { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string AcceptCode { get; set; }
    }
}
