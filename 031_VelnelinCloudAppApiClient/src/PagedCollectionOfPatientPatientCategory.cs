/*
 * Gives PagedCollection of PatientPatientCategory its own non-generic class name, adding no
 * members.
 */
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.Common.Public.Model;

namespace Velnelin.Cloud.App.ApiClient;

public class PagedCollectionOfPatientPatientCategory : PagedCollection<PatientPatientCategory>
{
}
