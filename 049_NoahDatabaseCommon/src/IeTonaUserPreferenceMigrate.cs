/*
 * Carries a user preference: database GUID, user ID, a KeyExt integer and opaque data.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IeTonaUserPreferenceMigrate
	{
        int ID { get; set; }
        Guid DBGuid { get; set; }
        int UserID { get; set; }
        int KeyExt { get; set; }
        byte[] Data { get; set; }
	}
}
