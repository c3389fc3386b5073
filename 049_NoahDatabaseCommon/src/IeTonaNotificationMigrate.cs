/*
 * Carries a notification's ID, database GUID, user and action links, and integer type.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IeTonaNotificationMigrate
	{
        int ID { get; set; }
        Guid DBGuid { get; set; }
        int UserID { get; set; }
        int ActionID { get; set; }
        int NotifType { get; set; }
	}
}
