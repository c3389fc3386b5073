/*
 * Carries an account's ID, web GUID, manufacturer ID and opaque data.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IeTonaAccountMigrate
	{
        int ID { get; set; }
        Guid WEBID { get; set; }
        int ManufacturerID { get; set; }
        byte[] Data { get; set; }
	}
}
