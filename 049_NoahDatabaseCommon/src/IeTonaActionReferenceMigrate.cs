/*
 * Pairs an action ID with an integer reference, as the other reference interfaces do.
 */
namespace NoahDatabaseCommon
{
    public interface IeTonaActionReferenceMigrate
    {
        int ActionID { get; set; }
        int Reference { get; set; }
    }
}
