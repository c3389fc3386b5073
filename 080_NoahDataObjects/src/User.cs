using System;

namespace NoahDataObjects
{
    [Serializable]
    public class User
    {
        public int Id { get; set; }
        /// <summary>
        /// Name the user logs in with.
        /// </summary>
        public string LoginName { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string UserInitials { get; set; }
        public Guid UserGUID { get; set; }
    }

    [Serializable]
    public class UserPrivilege
    {
        public bool AppRegister { get; set; }
    }

    /// <summary>
    /// Passed with a login that comes from a Noah Mobile client.
    /// </summary>
    [Serializable]
    public class NoahMobileInfo
    {
    }
}
