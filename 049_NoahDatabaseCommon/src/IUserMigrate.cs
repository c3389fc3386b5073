/*
 * Carries a user account's ID, initials, name, login name and password string, its creation and
 * last password-change times, and integer rights and state codes.
 */
using System;

namespace NoahDatabaseCommon
{
	public interface IUserMigrate
	{
        int ID { get; set; }
        string Initials { get; set; }
        string Password { get; set; }
        DateTime CreateDate { get; set; }
        string Name { get; set; }
        int Rights { get; set; }
        string UserName { get; set; }
        DateTime LastChangedPswd { get; set; }
        int UserState { get; set; }
	}
}
