/*
 * Plain pair of integers that links an action ID to a reference value.
 */
namespace NoahDatabaseCommon
{
    public class UnBoundActionReferenceMigrate : IUnBoundActionReferenceMigrate
    {
        public int ActionID
        { get; set; }

        public int Reference
        { get; set; }


    }
}
