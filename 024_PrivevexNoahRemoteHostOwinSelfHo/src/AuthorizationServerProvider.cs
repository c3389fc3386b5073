using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security.OAuth;
using Privevex.Noah.Interface;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// The credentials server's grant: a user the authorization manager accepts gets a token naming
    /// the user. The mobile apps are public clients, without a client secret.
    /// </summary>
    public class AuthorizationServerProvider : OAuthAuthorizationServerProvider
    {
        private readonly IAuthorizationManager authorizationManager;

        public AuthorizationServerProvider(IAuthorizationManager authorizationManager)
        {
            this.authorizationManager = authorizationManager;
        }

        public override Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            context.Validated();
            return Task.FromResult(0);
        }

        public override Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            if (authorizationManager.ValidateUser(Guid.Empty, context.UserName, context.Password, null) == null)
            {
                context.SetError("invalid_grant", "The user name or password is incorrect.");
            }
            else
            {
                var identity = new ClaimsIdentity(OAuthDefaults.AuthenticationType);
                identity.AddClaim(new Claim(ClaimTypes.Name, context.UserName));
                context.Validated(identity);
            }
            return Task.FromResult(0);
        }
    }
}
