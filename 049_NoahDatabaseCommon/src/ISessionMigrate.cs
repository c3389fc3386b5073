/*
 * Carries a session's ID, its owning client ID and creation time.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface ISessionMigrate
	{
        int ID { get; set; }
        int ClientID { get; set; }
        DateTime CreateDate { get; set; }
	}
}
