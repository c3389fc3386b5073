/*
 * Pairs an action ID with an integer reference, both read-write.
 */
namespace NoahDatabaseCommon
{
	public interface IActionReferenceMigrate
	{
        int ActionID { get; set; }
        int Reference { get; set; }
    }
}
