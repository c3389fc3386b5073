/*
 * Request body carrying AppPermission objects as an array rather than a list.
 */
using Privevex.Noah.NoahServerRESTModel.Domain;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class PutAppPermissionsRequest
    {
        public AppPermission[] AppPermissions { get; set; }
    }
}
