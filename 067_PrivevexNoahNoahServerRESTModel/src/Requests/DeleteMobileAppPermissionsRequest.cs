/*
 * Request body carrying the permissions as a plain array of integers.
 */
namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class DeleteMobileAppPermissionsRequest
    {
        public int[] AppPermissions { get; set; }
    }
}
