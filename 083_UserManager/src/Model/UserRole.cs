using NoahSystemCS_SharedLib;

namespace UserManager
{
    /// <summary>
    /// A user level (Administrator, Level 1, Level 2) with its name and the rights it grants, read
    /// from and written back as 069's Noah4UserRole.
    /// </summary>
    public class UserRole
    {
        public RoleID RoleID { get; set; }
        public string RoleName { get; set; }
        public UserRights Rights { get; set; }

        public UserRole()
        {
        }

        public UserRole(Noah4UserRole role)
        {
            RoleID = role.RoleID;
            RoleName = role.Name;
            Rights = role.Rights;
        }

        /// <summary>
        /// True when the role holds every bit of right; UserRights.None is held by every role.
        /// </summary>
        public bool HasRight(UserRights right)
        {
            return (Rights & right) == right;
        }

        public Noah4UserRole ToNoah4UserRole()
        {
            return new Noah4UserRole { RoleID = RoleID, Name = RoleName, Rights = Rights };
        }
    }
}
