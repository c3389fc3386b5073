using System;

namespace Noah4DataObjects
{   
    /// <summary>
    /// PatientIdentification class for the PatientIdentification table 
    /// </summary>
    public class PatientIdentification
    {
        public int PatientID { get; set; }
        public int ManufactureID { get; set; }
        public string IdentificationData { get; set; }
    }

    /// <summary>
    /// Preferences class for the Preferences table 
    /// </summary>
    public class Preferences
    {
        public int ID { get; set; }
        public byte[] Preference { get; set; }
    }

    /// <summary>
    /// Session class for the Session table 
    /// </summary>
    public class Session
    {
        public int ID { get; set; }
        public int PatientID { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// UnboundAction class for the UnboundActions table 
    /// </summary>
    public class UnboundAction
    {
        public int ID { get; set; }
        public int VersionNo { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int UserID { get; set; }
        public int ModuleID { get; set; }
        public int DevTypeCode { get; set; }
        public int DataTypeCode { get; set; }
        public int DataFmtCodeStd { get; set; }
        public int DataFmtCodePriv { get; set; }
        public string Description { get; set; }
        public byte[] PublicData { get; set; }
        public byte[] PrivateData { get; set; }
        public bool Removed { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// A DateTime, not an ID, and a non-nullable one: a row without a value arrives as
        /// DateTime.MinValue unless the reader handles it.
        /// </summary>
        public DateTime ActionGroup { get; set; }
        public bool IsArchived { get; set; }
        /// <summary>
        /// Set when PublicData is stored compressed; the flag and the blob must be carried over
        /// together or readers will misinterpret the bytes.
        /// </summary>
        public bool CompressedPublicBlob { get; set; }
        /// <summary>
        /// Same pairing rule as CompressedPublicBlob, applied to PrivateData.
        /// </summary>
        public bool CompressedPrivateBlob { get; set; }
        /// <summary>
        /// UserGUID and ActionGroupGUID are public fields, not properties, so code that discovers
        /// members through properties only (reflection over GetProperties, most data binding) will
        /// skip them; they must be copied by hand.
        /// </summary>
        public Guid UserGUID;
        /// <summary>
        /// Nullable, unlike the rest of this class, so an action may have no group GUID; null must
        /// be written as a database null rather than Guid.Empty.
        /// </summary>
        public Guid? ActionGroupGUID;
    }

    /// <summary>
    /// UnboundActionReference class for the UnboundActionReferences table 
    /// </summary>
    public class UnboundActionReference
    {
        /// <summary>
        /// Refers to UnboundAction.ID and has no key of its own, so one action can carry several
        /// references.
        /// </summary>
        public int ActionID { get; set; }
        public int Reference { get; set; }
    }

    /// <summary>
    /// UnboundActionArchive class for the UnboundActionArchive table 
    /// </summary>
    public class UnboundActionArchive
    {
        /// <summary>
        /// Links an action to the action that replaced it; both IDs refer to UnboundAction.ID, so
        /// those rows must exist in the target first.
        /// </summary>
        public int OriginalActionId { get; set; }
        public int ModifiedActionId { get; set; }
    }

    /// <summary>
    /// User class for the Users table 
    /// </summary>
    public class User
    {
        public int ID { get; set; }
        public string Initials { get; set; }
        public string Password { get; set; }
        public DateTime CreateDate { get; set; }
        public string Name { get; set; }
        public int Rights { get; set; }
        public string UserName { get; set; }
        public DateTime LastChangedPswd { get; set; }
        public int UserState { get; set; }
        public bool UserActive { get; set; }
        public string WebExportSignature { get; set; }
        public string BackEndSystemUserId { get; set; }
        public Guid UserGUID { get; set; }
    }

    /// <summary>
    /// UserSetup class for the UserSetups table 
    /// </summary>
    public class UserSetup
    {
        public int UserID { get; set; }
        public int ModuleID { get; set; }
        public byte[] SetupData { get; set; }
    }

    /// <summary>
    /// UserLoginInfo class for the UserLoginInfo table 
    /// </summary>
    public class UserLoginInfo
    {
        public int UserID { get; set; }
        public int Provider { get; set; }
        public string ProviderKey { get; set; }
    }
}
