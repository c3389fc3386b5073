// The resources and requests of the cloud App API that the API client (031) sends and reads. Their
// data members are the API's; only the types are named by the code here.
namespace Velnelin.Cloud.App.Public.Model
{
    public class Action { }
    public class ActionPreviewInfo { }
    public class ActivityLogRecord { }
    public class AppPermission { }
    public class IPAdressFilterRule { }
    public class Manufacturer { }
    public class ManufacturerSetup { }
    public class Metadata { }
    public class Patient { }
    public class PatientCategory { }
    public class PatientComment { }
    public class PatientFieldRequirements { }
    public class PatientGroup { }
    public class PatientMetadata { }
    public class PatientPatientCategory { }
    public class PatientPatientGroup { }
    public class PatientSetup { }
    public class Session { }
    public class TenantIntegrationClientInfo { }
    public class TenantSsoMethod { }
    public class UnBoundAction { }
    public class UserAccount { }
    public class UserMetadata { }
    public class UserRole { }
    public class VelnelinGlobalFiles { }

    public class ChangeEmailFromKeyRequest { }
    public class ChangeEmailFromKeyResponse { }
    public class ChangeEmailRequest { }
    public class ChangeEmailResponse { }
    public class CreateActivityLogRequest { }
    public class CreateAppPermissionRequest { }
    public class CreatePatientSetupRequest { }
    public class CreateSessionLegacyRequest { }
    public class CreateSessionRequest { }
    public class CreateTenantSsoMethodRequest { }
    public class CreateUpdateAppPermissionRequest { }
    public class PatientCommentLegacyRequest { }
    public class UpdateActionRequest { }
    public class UpdateAppPermissionLegacyRequest { }
    public class UpdateAppPermissionRequest { }
    public class UpdateIPAdressFilterRuleRequest { }
    public class UpdatePatientLegacyRequest { }
    public class UpdatePatientMetadataRequest { }
    public class UpdatePatientSetupRequest { }
    public class UpdateUserMetadataRequest { }

    public enum VelnelinGlobalFilesType { }
}

namespace Velnelin.Cloud.App.Public.Model.AdvancedSearch
{
    public class AdvancedSearchInput { }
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
