/*
 * Plain data holder linking an integer ModuleID to an integer PermissionID under its own ID.
 */
namespace Noah4DataObjects
{
	public class MobileAppPermission
	{
		public int ID { get; set; }

		public int ModuleID { get; set; }

		public int PermissionID { get; set; }
	}
}
