using System.Reflection.Emit;
using System.Data.SqlClient;
using Privevex.Noah.InternalComponents;
using Privevex.Noah.BusinessAPI;

namespace MigrateToNoah4_4PrintCfg {
	/// <summary>
	/// Implements IManufacturerDataAccess so print configuration can be read, stored and deleted as
	/// byte arrays, each addressed by a manufacturer ID and a key.
	/// </summary>
	public class PrintManufacturerDataAccess : IManufacturerDataAccess {
		private BusinessAPI _businessApi;

		public PrintManufacturerDataAccess(BusinessAPI businessApi) {
		}

		public void PutData(int ManufacturerID, string Key, byte[] Configuration) {
		}

		public byte[] GetData(int ManufacturerID, string Key) {
            return null;
		}

        public void DeleteData(int ManufacturerID, string Key)
        {
        }

		string IManufacturerDataAccess.GetCurrentUserInitials() {
            return null;
        }
	}
}
