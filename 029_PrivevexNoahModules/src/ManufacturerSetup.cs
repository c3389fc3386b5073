/*
 * Groups a manufacturer id, a key and data bytes; private setters leave only the constructor to
 * assign them.
 */
namespace Privevex.Noah.Modules
{
	public class ManufacturerSetup
	{
		public ManufacturerSetup(int manufacturerID, string key, byte[] data)
		{
			ManufacturerID = manufacturerID;
			Key = key;
			Data = data;
		}

		public int ManufacturerID { get; private set; }

		public string Key { get; private set; }

		public byte[] Data { get; private set; }

	}
}
