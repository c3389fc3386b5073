using System;
using NoahServerPublic.Model;
using Privevex.Noah.Interface;
using NoahBusinessAPI = Privevex.Noah.BusinessAPI.BusinessAPI;
using NoahUserManager = UserManager.UserManager;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// Checks a login with the local Noah server's users (UserManager over BusinessAPI). This host
    /// serves one server, so the remote host id and alias name choose nothing here.
    /// </summary>
    public class AuthorizationManager : IAuthorizationManager
    {
        private readonly NoahBusinessAPI businessAPI;

        public AuthorizationManager(NoahBusinessAPI businessAPI)
        {
            this.businessAPI = businessAPI;
        }

        /// <summary>
        /// Null when the user name or password is wrong.
        /// </summary>
        public UserValidationRequestData ValidateUser(Guid remoteHostId, string userName, string password, string aliasName)
        {
            UserManager.User user;
            return new NoahUserManager(businessAPI).ValidateUser(userName, password, out user) ? new UserValidationRequestData() : null;
        }
    }
}
