/*
 * Carries an address as an opaque byte blob keyed by an integer ID.
 */
namespace NoahDatabaseCommon
{
	public interface IeTonaAddressMigrate
	{
        int ID { get; set; }
        byte[] AddressBlob { get; set; }
	}
}
