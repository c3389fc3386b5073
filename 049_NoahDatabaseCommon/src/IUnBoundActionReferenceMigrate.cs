/*
 * Same shape as IActionReferenceMigrate: an action ID paired with a reference.
 */
namespace NoahDatabaseCommon
{
	public interface IUnBoundActionReferenceMigrate
	{
        int ActionID { get; set; }
        int Reference { get; set; }
	}
}
