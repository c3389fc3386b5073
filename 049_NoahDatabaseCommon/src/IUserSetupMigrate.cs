/*
 * Carries setup data for one user and module as an opaque byte array.
 */
namespace NoahDatabaseCommon
{
	public interface IUserSetupMigrate
	{
        int UserID { get; set; }
        int ModuleID { get; set; }
        byte[] SetupData { get; set; }
	}
}
