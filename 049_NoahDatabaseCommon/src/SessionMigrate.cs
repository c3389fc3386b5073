/*
 * Plain record that ties a session ID to a client ID and a creation timestamp.
 */
using System;

namespace NoahDatabaseCommon
{
    public class SessionMigrate : ISessionMigrate
    {
        public int ID
        { get; set; }

        public int ClientID
        { get; set; }

        public DateTime CreateDate
        { get; set; }
    }
}
