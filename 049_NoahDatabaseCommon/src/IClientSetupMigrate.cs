/*
 * Carries setup data for one client and module as an opaque byte array.
 */
namespace NoahDatabaseCommon
{
	public interface IClientSetupMigrate
	{
        int ClientID { get; set; }
        int ModuleID { get; set; }
        byte[] SetupData { get; set; }
	}
}
