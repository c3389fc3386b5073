/*
 * Mutable record of one user account with ID, initials, name, user name, password string, integer
 * rights and state, creation and password-change times, and two business-system strings. No
 * property validates or transforms the value it is given.
 */
using System;

namespace NoahDatabaseCommon
{
    public class UserMigrate : IUserMigrate
    {
        public int ID
        { get; set; }

        public string Initials
        { get; set; }

        public string Password
        { get; set; }

      public DateTime CreateDate
      { get; set; }

      public string Name
      { get; set; }

      public int Rights
      { get; set; }

      public string UserName
      { get; set; }

      public DateTime LastChangedPswd
      { get; set; }

      public int UserState
      { get; set; }

      public string BusinessSystemUserID
      { get; set; }

      public string BusinessSystemSign
      { get; set; }
    }
}
