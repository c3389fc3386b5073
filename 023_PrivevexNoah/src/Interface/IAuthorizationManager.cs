/*
 * Declares one user-validation call that takes a remote host id, a user name, a password and an
 * alias name.
 */
using System;
using NoahServerPublic.Model;

namespace Privevex.Noah.Interface
{
    public interface IAuthorizationManager
    {
        UserValidationRequestData ValidateUser(Guid remoteHostId, string userName, string password, string aliasName);
    }
}
