/*
 * Plain data holder that pairs a client ID and a module ID with raw setup bytes.
 */
namespace NoahDatabaseCommon
{
    public class ClientSetupMigrate : IClientSetupMigrate
    {
        public int ClientID
        { get; set; }

        public int ModuleID
        { get; set; }

        public byte[] SetupData
        { get; set; }
    }
}
