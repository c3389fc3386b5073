/*
 * Gives PagedCollection of PatientCategory its own non-generic class name, adding no members.
 */
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.Common.Public.Model;

namespace Velnelin.Cloud.App.ApiClient;

public class PagedCollectionOfPatientCategory : PagedCollection<PatientCategory>
{
}
