/*
 * Carries a preference as an opaque byte array keyed by an integer ID.
 */
namespace NoahDatabaseCommon
{
	public interface IeTonaPreferencesMigrate
	{
        int ID { get; set; }
        byte[] Preference { get; set; }
	}
}
