using System;
using System.Collections.Generic;
using System.Linq;
using CoreUtil;
using log4net;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;

namespace UserManager
{
    /// <summary>
    /// Users, user levels and login settings of the Noah system. Every call is a 069
    /// Noah4SystemCommand sent through BusinessAPI.HandleNoahDataWrapper, which puts the server's
    /// answer in place of the command. The data each command carries and the answer it expects:
    /// GetUsers: none, Noah4User[]. GetUser: user ID (int), Noah4User. PutUser: Noah4User, the
    /// user's ID (int). GetRoles / GetDefaultRoles: none, Noah4UserRole[]. GetRole: RoleID,
    /// Noah4UserRole. GetRoleFromUserID: user ID, Noah4UserRole. PutRole: Noah4UserRole[].
    /// GetLoginSystemInf: none, Noah4LoginSystemInf. SetLoginSystemInf: Noah4LoginSystemInf.
    /// ValidateUser: Noah4ValidateUser, Noah4ValidateUserReply. GetSingleSignOnID:
    /// Noah4ManageSingleSignOnID (UserID, LoginProvider), string[]. ManageSingleSignOnID:
    /// Noah4ManageSingleSignOnID.
    /// </summary>
    public class UserManager
    {
        private readonly BusinessAPI _businessAPI;
        private readonly ILog _log;

        public UserManager(BusinessAPI businessAPI, ILog log = null)
        {
            _businessAPI = businessAPI;
            _log = log ?? LogManager.GetLogger(typeof(UserManager));
        }

        private object Send(Noah4SystemCommandEnum command, object data)
        {
            object o = new Noah4SystemCommand { Command = command, Data = data };
            try
            {
                _businessAPI.HandleNoahDataWrapper(ref o);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("UserManager: {0} failed: {1}", command, ex);
                throw;
            }
            return o;
        }

        /// <summary>
        /// Reads the role of the user the client has logged in; false when there is none.
        /// </summary>
        public bool SetCurrentUserUM(out UserRole role)
        {
            role = null;
            if (_businessAPI.CurrentUser == null)
            {
                return false;
            }
            Noah4UserRole r = Send(Noah4SystemCommandEnum.GetRoleFromUserID, _businessAPI.CurrentUser.UserID) as Noah4UserRole;
            if (r != null)
            {
                role = new UserRole(r);
            }
            return role != null;
        }

        private Noah4User[] GetNoah4Users()
        {
            return Send(Noah4SystemCommandEnum.GetUsers, null) as Noah4User[] ?? new Noah4User[0];
        }

        /// <summary>
        /// All users, active and inactive, each with its role.
        /// </summary>
        public List<User> GetUserList()
        {
            UserRole[] roles = GetUserRoles() ?? new UserRole[0];
            return GetNoah4Users().Select(u => new User(u, roles.FirstOrDefault(r => (int)r.RoleID == u.Rights))).ToList();
        }

        public IEnumerable<User> GetUsers()
        {
            return GetUserList();
        }

        /// <summary>
        /// User ID to login name, for every user.
        /// </summary>
        public Dictionary<int, string> GetAllUserNames()
        {
            Dictionary<int, string> names = new Dictionary<int, string>();
            foreach (Noah4User u in GetNoah4Users())
            {
                names[u.ID] = u.UserName;
            }
            return names;
        }

        /// <summary>
        /// Null when the server knows no such user.
        /// </summary>
        public User GetUser(int userID)
        {
            Noah4User u = Send(Noah4SystemCommandEnum.GetUser, userID) as Noah4User;
            return u == null ? null : new User(u, GetUserRole((RoleID)u.Rights));
        }

        /// <summary>
        /// Adds (Id 0) or updates the user; returns its ID.
        /// </summary>
        public int PutUser(User user)
        {
            return (int)Send(Noah4SystemCommandEnum.PutUser, user.ToNoah4User());
        }

        /// <summary>
        /// The three user levels in the order Administrator, Level 1, Level 2.
        /// </summary>
        public UserRole[] GetUserRoles()
        {
            return ToUserRoles(Send(Noah4SystemCommandEnum.GetRoles, null) as Noah4UserRole[]);
        }

        public void PutUserRoles(UserRole[] roles)
        {
            Send(Noah4SystemCommandEnum.PutRole, roles.Select(r => r.ToNoah4UserRole()).ToArray());
        }

        public UserRole[] GetDefaultUserRoles()
        {
            return ToUserRoles(Send(Noah4SystemCommandEnum.GetDefaultRoles, null) as Noah4UserRole[]);
        }

        private static UserRole[] ToUserRoles(Noah4UserRole[] roles)
        {
            return roles == null ? null : roles.Select(r => new UserRole(r)).ToArray();
        }

        public UserRole GetUserRole(RoleID roleID)
        {
            Noah4UserRole r = Send(Noah4SystemCommandEnum.GetRole, roleID) as Noah4UserRole;
            return r == null ? null : new UserRole(r);
        }

        public LoginSystemInf GetLoginSystemInf()
        {
            Noah4LoginSystemInf n = Send(Noah4SystemCommandEnum.GetLoginSystemInf, null) as Noah4LoginSystemInf;
            if (n == null)
            {
                return null;
            }
            return new LoginSystemInf(n.LoginSystemEnabled, n.LockAccountAfterBadAtempts, n.PasswordNeverExpires, n.PasswordExpiresAfter,
                n.ForcePasswordChange, n.PasswordReminder, n.ForceStrongPassword, n.UseTorreRexin, n.UseActiveDirectory, n.UseOpenID,
                n.OpenIDClientId, n.OpenIDResource, n.OpenIDAuthority, n.OpenIDRedirectUrl, n.RoleOrGroupAdministrator,
                n.RoleOrGroupLevel1User, n.RoleOrGroupLevel2User, n.AllowCreateUserAtLogon, n.RequireExportPassword, n.RequireExportNote);
        }

        public void SetLoginSystemInf(LoginSystemInf lsi)
        {
            Send(Noah4SystemCommandEnum.SetLoginSystemInf, new Noah4LoginSystemInf
            {
                LoginSystemEnabled = lsi.LoginSystemEnabled,
                LockAccountAfterBadAtempts = lsi.LockAccountAfterBadAtempts,
                PasswordNeverExpires = lsi.PasswordNeverExpires,
                PasswordExpiresAfter = lsi.PasswordExpiresAfter,
                ForcePasswordChange = lsi.ForcePasswordChange,
                PasswordReminder = lsi.PasswordReminder,
                ForceStrongPassword = lsi.ForceStrongPassword,
                UseTorreRexin = lsi.UseTorreRexin,
                UseActiveDirectory = lsi.UseActiveDirectory,
                UseOpenID = lsi.UseOpenID,
                OpenIDClientId = lsi.OpenIDClientId,
                OpenIDResource = lsi.OpenIDResource,
                OpenIDAuthority = lsi.OpenIDAuthority,
                OpenIDRedirectUrl = lsi.OpenIDRedirectUrl,
                RoleOrGroupAdministrator = lsi.RoleOrGroupAdministrator,
                RoleOrGroupLevel1User = lsi.RoleOrGroupLevel1User,
                RoleOrGroupLevel2User = lsi.RoleOrGroupLevel2User,
                AllowCreateUserAtLogon = lsi.AllowCreateUserAtLogon,
                RequireExportPassword = lsi.RequireExportPassword,
                RequireExportNote = lsi.RequireExportNote
            });
        }

        /// <summary>
        /// With the login system on, an administrator must still be able to log on: through Noah's
        /// own login any active administrator can; through Active Directory or OpenID alone one
        /// needs the administrator group mapped or an active administrator with a sign-on ID there.
        /// </summary>
        public bool VerifyAdminLogonIsPossible(UserManager um, LoginSystemInf lsi)
        {
            if (!lsi.LoginSystemEnabled)
            {
                return true;
            }
            List<User> admins = um.GetUserList().Where(u => u.UserActive && u.Role != null && u.Role.RoleID == RoleID.Administrator).ToList();
            if (lsi.UseTorreRexin || (!lsi.UseActiveDirectory && !lsi.UseOpenID))
            {
                return admins.Count > 0;
            }
            if (!string.IsNullOrWhiteSpace(lsi.RoleOrGroupAdministrator))
            {
                return true;
            }
            LoginProvider provider = lsi.UseActiveDirectory ? LoginProvider.ActiveDirectory : LoginProvider.OpenID;
            return admins.Any(u => um.GetSingleSignOnID(u.Id, provider).Any(k => !string.IsNullOrWhiteSpace(k)));
        }

        /// <summary>
        /// Strong: at least 8 characters with an upper-case letter, a lower-case letter and a digit.
        /// </summary>
        public bool IsPasswordStrong(string password)
        {
            return password != null && password.Length >= 8 && password.Any(char.IsUpper) && password.Any(char.IsLower) && password.Any(char.IsDigit);
        }

        /// <summary>
        /// Checks a login name and password with the server; the password leaves as its client hash.
        /// </summary>
        public bool ValidateUser(string userName, string password, out User user)
        {
            user = null;
            Noah4ValidateUserReply reply = Send(Noah4SystemCommandEnum.ValidateUser, new Noah4ValidateUser
            {
                UserName = userName,
                ValidatePassword = true,
                PasswordClientHash = PasswordHash.CreateClientHash(password ?? "")
            }) as Noah4ValidateUserReply;
            if (reply == null || reply.Result != ValidateUserResult.Success || reply.User == null)
            {
                return false;
            }
            user = new User(reply.User, GetUserRole((RoleID)reply.User.Rights));
            return true;
        }

        public IEnumerable<string> GetSingleSignOnID(int userID, LoginProvider provider)
        {
            return Send(Noah4SystemCommandEnum.GetSingleSignOnID, new Noah4ManageSingleSignOnID { UserID = userID, LoginProvider = provider }) as string[] ?? new string[0];
        }

        public void ManageSingleSignOnID(int userID, string[] providerKeys, LoginProvider provider, bool deleteID)
        {
            Send(Noah4SystemCommandEnum.ManageSingleSignOnID, new Noah4ManageSingleSignOnID { UserID = userID, ProviderKeys = providerKeys, LoginProvider = provider, DeleteID = deleteID });
        }
    }
}
