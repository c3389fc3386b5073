/*
 * Holds the mobile app's permissions as a plain array of integers.
 */
namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    public class GetMobileAppPermissionsResult
    {
        public int[] AppPermissions { get; set; }
    }
}
