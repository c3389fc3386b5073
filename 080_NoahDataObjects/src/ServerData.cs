using System;

namespace NoahDataObjects
{
    /// <summary>
    /// Server-wide settings blobs stored in the database.
    /// </summary>
    [Serializable]
    public class DatabaseBlobs
    {
        public string defaultGlobalAttributorNames;
        public string serverGlobalAttributorNames;
        public string serverGlobalStageFile;
        public string serverSettings;
        /// <summary>
        /// Tagged server properties, e.g. "&lt;PwExpDurInDays&gt;90&lt;/PwExpDurInDays&gt;".
        /// </summary>
        public string serverSpecificSet;
        public string globalCHRSettings;
        public string globalMDBDicomHapiFile;
        public string globalOAxDicomHapiFile;
    }

    /// <summary>
    /// Schema version of the Noah database.
    /// </summary>
    [Serializable]
    public class DatabaseVersion
    {
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
    }

    [Serializable]
    public class DbSettings
    {
        public bool AutomaticServerRestart { get; set; }
    }

    /// <summary>
    /// The object a create-or-put call stored, as the database returns it.
    /// </summary>
    [Serializable]
    public class PutResult<T>
    {
        public T Object { get; set; }
    }

    /// <summary>
    /// Noah Mobile configuration kept by the server; a null flag was never set.
    /// </summary>
    [Serializable]
    public class MobileCnf
    {
        public bool? MobileEnable { get; set; }
        public bool? UseLocalBackend { get; set; }
        public bool? DataProcessingAgreement { get; set; }
        public bool? INetServicesRunning { get; set; }
        public bool? LocalServicesRunning { get; set; }
        public string CloudLocation { get; set; }
        public string NoahServerPublicKey { get; set; }
        public byte[] VersionSopImports { get; set; }
        public string VersionSopImportsString { get; set; }
    }

    [Serializable]
    public class GeoLocation
    {
        public string CloudLocation { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public DateTime AcquiredTimeUtc { get; set; }
        public double Accuracy { get; set; }
    }

    /// <summary>
    /// What the licence file grants and how much of it is in use.
    /// </summary>
    [Serializable]
    public class LicenseInfo
    {
        public LicenseInfo(int numberLicense, int runningLicenses, string lastReadLine, string issuer, string issued, string expiration, int licenseType, string intersectionList, string fieldList)
        {
            NumberLicense = numberLicense;
            RunningLicenses = runningLicenses;
            LastReadLine = lastReadLine;
            Issuer = issuer;
            Issued = issued;
            Expiration = expiration;
            LicenseType = licenseType;
            IntersectionList = intersectionList;
            FieldList = fieldList;
        }

        public int NumberLicense { get; set; }
        public int RunningLicenses { get; set; }
        public string LastReadLine { get; set; }
        public string Issuer { get; set; }
        public string Issued { get; set; }
        public string Expiration { get; set; }
        public int LicenseType { get; set; }
        /// <summary>
        /// Entries each followed by ';'.
        /// </summary>
        public string IntersectionList { get; set; }
        public string FieldList { get; set; }
    }

    /// <summary>
    /// The data a service app asks for: one data type, how many of it and in which formats.
    /// </summary>
    [Serializable]
    public class AppDataRequirements
    {
        [Serializable]
        public class RequiredDataType
        {
            public short Code { get; set; }
        }

        public int AppId { get; set; }
        public RequiredDataType DataType { get; set; }
        public int DataTypeCardinality { get; set; }
        public int[] DataTypeFormats { get; set; }
    }

    [Serializable]
    public class AppAcceptState
    {
        public int ModuleID { get; set; }
        public AcceptState AcceptState { get; set; }
    }

    public enum AlertAssignee { All, MyUser, Unassigned, MyUnresolved, Anyone }

    [Serializable]
    public class DashboardAlertSearchOptions
    {
        public DashboardAlertSearchOptions()
        {
        }

        public DashboardAlertSearchOptions(AlertAssignee assignee)
        {
            Assignee = assignee;
        }

        public AlertAssignee Assignee { get; set; }
    }

    public enum NoahProductDataCollectType
    {
    }

    /// <summary>
    /// One record of the product data log.
    /// </summary>
    [Serializable]
    public class NoahProductData
    {
        public DateTime DateTime { get; set; }
        public NoahProductDataCollectType CollectType { get; set; }
        public string Data { get; set; }
    }
}
