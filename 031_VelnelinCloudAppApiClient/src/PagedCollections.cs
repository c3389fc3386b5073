using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.App.Public.Model.Events;
using Velnelin.Cloud.Common.Public.Model;

namespace Velnelin.Cloud.App.ApiClient
{
    // The API's pages of each resource under their non-generic names, as PagedCollectionOfPatientCategory.
    public class PagedCollectionOfAction : PagedCollection<Action> { }
    public class PagedCollectionOfActivityLogRecord : PagedCollection<ActivityLogRecord> { }
    public class PagedCollectionOfActionPreviewInfo : PagedCollection<ActionPreviewInfo> { }
    public class PagedCollectionOfAppPermission : PagedCollection<AppPermission> { }
    public class PagedCollectionOfEventSubscription : PagedCollection<EventSubscription> { }
    public class PagedCollectionOfManufacturer : PagedCollection<Manufacturer> { }
    public class PagedCollectionOfManufacturerSetup : PagedCollection<ManufacturerSetup> { }
    public class PagedCollectionOfPatient : PagedCollection<Patient> { }
    public class PagedCollectionOfPatientMetadata : PagedCollection<PatientMetadata> { }
    public class PagedCollectionOfPatientPatientGroup : PagedCollection<PatientPatientGroup> { }
    public class PagedCollectionOfPatientSetup : PagedCollection<PatientSetup> { }
    public class PagedCollectionOfSession : PagedCollection<Session> { }
    public class PagedCollectionOfUnBoundAction : PagedCollection<UnBoundAction> { }
    public class PagedCollectionOfUserAccount : PagedCollection<UserAccount> { }
    public class PagedCollectionOfUserMetadata : PagedCollection<UserMetadata> { }
    public class PagedCollectionOfUserRole : PagedCollection<UserRole> { }
}
