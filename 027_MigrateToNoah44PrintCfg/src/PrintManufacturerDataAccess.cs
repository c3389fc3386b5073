using System;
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
			_businessApi = businessApi;
		}

		/// <summary>
		/// Every call passes 1 and 1 as the manufacturer data's type and version; a failure throws.
		/// </summary>
		public void PutData(int ManufacturerID, string Key, byte[] Configuration) {
			ManufacturerData factoryData = _businessApi.GetManufacturerFactory(ManufacturerID);
			if (factoryData.SaveManufacturerData(1, 1, Key, Configuration) == 0)
				throw new InvalidOperationException("Insert failed for customizeddata in manufacturer!");
		}

		/// <summary>
		/// Null when there is no data under the key.
		/// </summary>
		public byte[] GetData(int ManufacturerID, string Key) {
			ManufacturerData factoryData = _businessApi.GetManufacturerFactory(ManufacturerID);
			if (factoryData.GetManufacturerData(1, 1, Key) == 1)
				return (byte[])factoryData.Data;
            return null;
		}

        public void DeleteData(int ManufacturerID, string Key)
        {
			ManufacturerData factoryData = _businessApi.GetManufacturerFactory(ManufacturerID);
			if (factoryData.DeleteManufacturerData(1, 1, Key) == -1)
				throw new InvalidOperationException("Delete failed for customizeddata in manufacturer!");
        }

		/// <summary>
		/// The migration runs as no user: always an empty string.
		/// </summary>
		string IManufacturerDataAccess.GetCurrentUserInitials() {
            return string.Empty;
        }
	}
}
