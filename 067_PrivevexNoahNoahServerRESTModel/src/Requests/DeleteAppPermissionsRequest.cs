/*
 * Request body carrying a list of AppPermission objects from the Domain namespace.
 */
using Privevex.Noah.NoahServerRESTModel.Domain;
using System.Collections.Generic;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class DeleteAppPermissionsRequest
    {
        public List<AppPermission> AppPermissions { get; set; }
    }
}
