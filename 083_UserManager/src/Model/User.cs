using System;
using NoahSystemCS_SharedLib;

namespace UserManager
{
    /// <summary>
    /// A Noah user as the applications see it: 069's Noah4User with its role resolved. Noah4User
    /// carries the user's RoleID in its Rights field; the rights themselves belong to the role.
    /// </summary>
    public class User
    {
        /// <summary>
        /// The record this user was read from, so the fields not shown here (image, phone, notes,
        /// imported values) and the stored password survive a PutUser.
        /// </summary>
        private Noah4User _read;

        public int Id { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        public string Initials { get; set; }
        /// <summary>
        /// As read: the stored password hash. Set to a typed password to change it; null keeps it.
        /// </summary>
        public string Password { get; set; }
        public UserRole Role { get; set; }
        public string RoleName { get; set; }
        public bool UserActive { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastChangedPswd { get; set; }
        public Guid UserGUID { get; set; }
        public string BusinessSystemUserID { get; set; }
        public string BusinessSystemSigning { get; set; }

        public User()
        {
        }

        public User(Noah4User user, UserRole role)
        {
            _read = user;
            Id = user.ID;
            UserName = user.UserName;
            Name = user.Name;
            Initials = user.Initials;
            Password = user.Password;
            Role = role;
            RoleName = role == null ? null : role.RoleName;
            UserActive = user.UserActive;
            CreateDate = user.CreateDate;
            LastChangedPswd = user.LastChangedPswd;
            UserGUID = user.UserGUID;
            BusinessSystemUserID = user.BusinessSystemUserID;
            BusinessSystemSigning = user.BusinessSystemSigning;
        }

        /// <summary>
        /// A new password is sent as the server hash of its client hash (069 PasswordHash), the form
        /// ValidateUser checks a login's client hash against; an unchanged one is sent as null.
        /// </summary>
        public Noah4User ToNoah4User()
        {
            Noah4User n = new Noah4User();
            if (_read != null)
            {
                n.Image = _read.Image;
                n.PhoneNumber = _read.PhoneNumber;
                n.Notes = _read.Notes;
                n.ImportedInitials = _read.ImportedInitials;
                n.ImportedUserName = _read.ImportedUserName;
                n.Rights = _read.Rights;
            }
            n.ID = Id;
            n.UserName = UserName;
            n.Name = Name;
            n.Initials = Initials;
            n.Password = Password == null || (_read != null && Password == _read.Password) ? null : PasswordHash.CreateServerHash(PasswordHash.CreateClientHash(Password));
            if (Role != null)
            {
                n.Rights = (int)Role.RoleID;
            }
            n.UserActive = UserActive;
            n.CreateDate = CreateDate;
            n.LastChangedPswd = LastChangedPswd;
            n.UserGUID = UserGUID;
            n.BusinessSystemUserID = BusinessSystemUserID;
            n.BusinessSystemSigning = BusinessSystemSigning;
            return n;
        }
    }
}
