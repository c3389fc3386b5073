// The resources and requests of the cloud App API that the API client (031) sends and reads. The data
// members are those the Noah server's cloud database (051) writes and reads; the other types are only
// named by the code here. Legacy ids are the Noah database's integer ids.
using System;

namespace Velnelin.Cloud.App.Public.Model
{
    public class Action : ActionBase
    {
        public Guid ActionId { get; set; }
        public int LegacyActionId { get; set; }
    }
    public class ActionPreviewInfo { }
    /// <summary>The preview of an action (Format: 1 PDF, 2 RTF, 3 JPG, 4 flow document).</summary>
    public class ActionFastView
    {
        public DateTime CreateDate { get; set; }
        public byte[] Data { get; set; }
        public int Format { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int Version { get; set; }
    }
    public class ActivityLogRecord : ActivityLogBase
    {
        public Guid Id { get; set; }
    }
    public class AppPermission : AppPermissionBase
    {
        public Guid Id { get; set; }
        public int LegacyId { get; set; }
    }
    public class IPAdressFilterRule { }
    public class Manufacturer
    {
        public Guid Id { get; set; }
        public int MasterId { get; set; }
        public string Name { get; set; }
    }
    public class ManufacturerSetup { }
    public class Metadata : MetadataBase { }
    public class Patient : PatientBase
    {
        public Guid PatientGuid { get; set; }
        public int LegacyPatientId { get; set; }
    }
    public class PatientCategory { }
    public class PatientComment { }
    public class PatientFieldRequirements { }
    public class PatientGroup { }
    public class PatientMetadata : MetadataBase { }
    public class PatientPatientCategory { }
    public class PatientPatientGroup { }
    public class PatientSetup : PatientSetupBase
    {
        public Guid Id { get; set; }
        public Guid PatientId { get; set; }
        public int LegacyPatientId { get; set; }
        public DateTime CreateDate { get; set; }
    }
    public class Session
    {
        public Guid SessionId { get; set; }
        public int LegacySessionId { get; set; }
        public Guid PatientId { get; set; }
        public int LegacyPatientId { get; set; }
        public DateTime CreateDate { get; set; }
    }
    public class TenantIntegrationClientInfo { }
    public class TenantSsoMethod { }
    public class UnBoundAction
    {
        public Guid UnBoundActionId { get; set; }
        public int LegacyId { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int UserID { get; set; }
        public string UserInitials { get; set; }
        public int ModuleID { get; set; }
        public string Description { get; set; }
        public short DeviceType { get; set; }
        public short DataTypeCode { get; set; }
        public short DataFmtStd { get; set; }
        public short DataFmtExt { get; set; }
        public bool Removed { get; set; }
        public bool Hidden { get; set; }
        public DateTime ActionGroup { get; set; }
        public int VersionNo { get; set; }
        public Guid UserGUID { get; set; }
        public Guid? ActionGroupGUID { get; set; }
        public byte[] PublicData { get; set; }
    }
    public class UserAccount
    {
        public int? LegacyId { get; set; }
        public Guid UserGUID { get; set; }
        /// <summary>The name the user signs in with.</summary>
        public string Name { get; set; }
        public string Initials { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int Rights { get; set; }
        public bool UserActive { get; set; }
    }
    public class UserMetadata : MetadataBase { }
    public class UserRole { }
    public class VelnelinGlobalFiles { }

    // The lookup lists of the tenant (action categories, data types, module categories, protocols).
    public class ActionCategory { }
    public class DataType { }
    public class ModuleCategory { }
    public class Protocol { }

    public class ChangeEmailFromKeyRequest { }
    public class ChangeEmailFromKeyResponse { }
    public class ChangeEmailRequest { }
    public class ChangeEmailResponse { }
    public class CreateActivityLogRequest : ActivityLogBase { }
    public class CreateAppPermissionRequest : AppPermissionBase
    {
        public int LegacyId { get; set; }
    }
    public class CreatePatientSetupRequest : PatientSetupBase { }
    public class CreateSessionLegacyRequest
    {
        /// <summary>0 lets the service number the session.</summary>
        public int LegacySessionId { get; set; }
        public DateTime CreateDate { get; set; }
    }
    public class CreateSessionRequest { }
    public class CreateTenantSsoMethodRequest { }
    public class CreateUpdateAppPermissionRequest : AppPermissionBase { }
    public class PatientCommentLegacyRequest { }
    public class UpdateActionRequest : ActionBase { }
    public class UpdateAppPermissionLegacyRequest : AppPermissionBase { }
    public class UpdateAppPermissionRequest { }
    public class UpdateIPAdressFilterRuleRequest { }
    public class UpdatePatientLegacyRequest : PatientBase { }
    public class UpdatePatientMetadataRequest { }
    public class UpdatePatientSetupRequest : PatientSetupBase { }
    public class UpdateUserMetadataRequest { }

    public enum VelnelinGlobalFilesType { }
}

namespace Velnelin.Cloud.App.Public.Model.AdvancedSearch
{
    /// <summary>The patients searched for: every word of SearchText begins the first, middle or last name (none: all).</summary>
    public class AdvancedSearchInput
    {
        public string SearchText { get; set; }
    }
}

namespace Velnelin.Cloud.Common.Public.Model
{
    public class PagedCollectionOfTenantSsoMethod : PagedCollection<Velnelin.Cloud.App.Public.Model.TenantSsoMethod> { }
}

namespace Velnelin.Cloud.App.Public.Model.Events
{
    public class EventSubscription { }

    public class CreateEventSubscriptionRequest { }

    public class UpdateEventSubscriptionRequest { }

    public class ExternalEventRequest { }
}
