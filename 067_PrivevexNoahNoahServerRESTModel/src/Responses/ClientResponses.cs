using NoahDataInterfaces;

namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    // The answers as the client reads them. A route that answers a list fills Results (or the one
    // list a type has); one that answers a single value or object fills the type's other member.
    // Where the server's answer has a type of its own, the client's type derives from it and reads
    // its members under the client's names.

    public class GetActionDataResponse : GetActionDataResult
    {
        public byte[] publicData { get { return PublicData; } }
        public byte[] privateData { get { return PrivateData; } }
    }

    public class GetUnBoundDataResponse : GetUnBoundActionDataResult
    {
        public byte[] pubData { get { return PublicData; } }
        public byte[] privData { get { return PrivateData; } }
    }

    public class XmlValidationResponse : ValidateXMLFormatResponse
    {
        public bool returnValue { get { return Success; } }
        public string resultString { get { return ValidationMessage; } }
    }

    public class XmlValidationAudiogramResponse : XmlValidationResponse { }

    public class GetHIPAALogRetrieveResponse : GetHIPAALogsResponse
    {
        public string ObjNextRec { get { return ObjectNextRecord; } }
        public HIPAALogRecord[] HIPAALogRecs { get { return Logs; } }
    }

    public class LockPatientResponse : PutLockPatientResponse
    {
        public bool returnValue { get { return Locked; } }
        public int LockedByUserID { get { return LockedByUserId; } }
    }

    public class UnlockLockPatientResponse : LockPatientResponse { }

    public class UnlockPatientResponse { public bool returnValue { get; set; } }
    public class AcceptAgreementResponse { public bool returnValue { get; set; } }
    public class RevokeAgreementResponse { public bool returnValue { get; set; } }
    public class GetHIPAALogSaveArchivedPathResponse { public bool returnValue { get; set; } }
    public class GetActionCountResponse { public int count { get; set; } }
    public class GetArchivedActionCountResponse { public int count { get; set; } }
    public class QueryPatientCountResponse { public int count { get; set; } }
    public class HipaaLogRecordsResponse { public int count { get; set; } }
    public class HipaaLogBackupActivityLogResponse { public object retVal { get; set; } }
    public class HipaaLogRestoreActivityLogResponse { public object retVal { get; set; } }
    public class HIPAALogCapabilitiesResponse { public HIPAALogCapabilities capabilities { get; set; } }
    public class GetHIPAALogArchivedPathResponse { public string ArchivedPath { get; set; } }
    public class GetHIPAALogArchivedFilesResponse { public string[] ArchivedFiles { get; set; } }
    public class GetPatientSetupResponse { public byte[] vaPatientSetupData { get; set; } }
    public class PutPatientSetupResponse : Requests.UpdatePatientSetup
    {
        public byte[] vaPatientSetupData { set { PatientSetup = value == null ? null : System.Convert.ToBase64String(value); } }
    }

    public class GetUserSetupResponse { public byte[] vaUserSetupData { get; set; } }
    public class PutUserSetupResponse : Requests.UpdateUserSetup
    {
        public byte[] vaUserSetupData { set { UserSetup = value == null ? null : System.Convert.ToBase64String(value); } }
    }

    public class PutActionReferencesResponse { public int[] actionReferences { get; set; } }
    public class GetPreferenceResponse { public byte[] preference { get; set; } }
    public class GetServerVersionResponse { public ServerVersion serverVersion { get; set; } }
    public class GetServerPropertiesResponse { public ServerProperties serverProperties { get; set; } }
    public class LicenseInfoResponse { public NoahDataObjects.LicenseInfo licenseInfo { get; set; } }
    public class GetFastViewResponse { public NoahDataObjects.FastView fastView { get; set; } }
    public class GetAgreementResponse { public NoahDataObjects.DataProcessingAgreement agreement { get; set; } }
    public class LogOffResponse { }

    public class GetActionResponse
    {
        public NoahDataObjects.Action[] Results { get; set; }
        public NoahDataObjects.Action action { get; set; }
    }

    public class GetSessionResponse
    {
        public Session[] Results { get; set; }
        public Session session { get; set; }
    }

    public class GetUnboundActionResponse { public NoahDataObjects.UnBoundAction[] Results { get; set; } }
    public class QueryPatientResponse { public NoahDataObjects.Patient[] Results { get; set; } }
    public class PatientSetupResponse { public PatientSetup[] Results { get; set; } }
    public class NoahGlobalFilesResponse { public NoahGlobalFiles[] Results { get; set; } }
    public class ActionCategoriesResponse { public ActionCategory[] Results { get; set; } }
    public class DataTypesResponse { public DataType[] Results { get; set; } }
    public class ManufacturersResponse { public Manufacturer[] Results { get; set; } }
    public class ModuleCategoriesResponse { public ModuleCategory[] Results { get; set; } }
    public class ProtocolsResponse { public Protocol[] Results { get; set; } }

    // What a request carries.
    public class GetManufacturerSetupParams { public string[] keys { get; set; } }
    public class GetUnboundActionIDsParams { public int[] actionIDs { get; set; } }
}
