/*
 * Plain data holder that pairs a user ID and a module ID with raw setup bytes.
 */
namespace NoahDatabaseCommon
{
    public class UserSetupMigrate : IUserSetupMigrate
    {
        public int UserID
        { get; set; }

        public int ModuleID
        { get; set; }

        public byte[] SetupData
        { get; set; }
    }
}
