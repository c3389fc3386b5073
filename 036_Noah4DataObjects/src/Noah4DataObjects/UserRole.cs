/*
 * Defines two plain data holders: a role with its ID, name and integer Rights value, and a Version
 * pairing a number with a description.
 */
using System;

namespace Noah4DataObjects
{
    /// <summary>
    /// Summary description for UserRole.
    /// </summary>
    public class UserRole
    {
        public UserRole() { }
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public int Rights { get; set; }
    }
    public class Version
    {
        public int version { get; set; }
        public string Description { get; set; }
    }
}
