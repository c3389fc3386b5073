// Stand-in for Katana's OAuth 2.0 middleware (Microsoft.Owin.Security.OAuth, not served): an
// authorization server's token endpoint for the resource owner password grant, and bearer
// authentication in front of a Web API host. A token carries the identity's claims and its expiry,
// signed with a key this process makes (Katana protects tokens with the machine's data
// protection), so the hosts of one process accept each other's tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin.Security.OAuth;

namespace Microsoft.Owin
{
    public struct PathString
    {
        public PathString(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}

namespace Microsoft.Owin.Security.OAuth
{
    public static class OAuthDefaults
    {
        public const string AuthenticationType = "Bearer";
    }

    public class OAuthAuthorizationServerOptions
    {
        public OAuthAuthorizationServerOptions()
        {
            AccessTokenExpireTimeSpan = TimeSpan.FromMinutes(20);
        }

        public PathString TokenEndpointPath { get; set; }
        public TimeSpan AccessTokenExpireTimeSpan { get; set; }
        public bool AllowInsecureHttp { get; set; }
        public OAuthAuthorizationServerProvider Provider { get; set; }
    }

    public class OAuthBearerAuthenticationOptions
    {
    }

    public abstract class BaseValidatingContext
    {
        public bool IsValidated { get; protected set; }
        public string Error { get; private set; }
        public string ErrorDescription { get; private set; }

        public void SetError(string error, string errorDescription)
        {
            IsValidated = false;
            Error = error;
            ErrorDescription = errorDescription;
        }
    }

    public class OAuthValidateClientAuthenticationContext : BaseValidatingContext
    {
        public bool Validated()
        {
            return IsValidated = true;
        }
    }

    public class OAuthGrantResourceOwnerCredentialsContext : BaseValidatingContext
    {
        internal OAuthGrantResourceOwnerCredentialsContext(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }
        public string Password { get; private set; }
        internal ClaimsIdentity Identity { get; private set; }

        public bool Validated(ClaimsIdentity identity)
        {
            Identity = identity;
            return IsValidated = identity != null;
        }
    }

    /// <summary>
    /// The application's part: a client is refused and a grant is not given unless it validates them.
    /// </summary>
    public class OAuthAuthorizationServerProvider
    {
        public virtual Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            return Task.FromResult(0);
        }
    }

    internal static class BearerToken
    {
        private static readonly byte[] Key = Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray();

        public static string Protect(ClaimsIdentity identity, DateTime expiresUtc)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(expiresUtc.Ticks);
                writer.Write(identity.Claims.Count());
                foreach (Claim claim in identity.Claims)
                {
                    writer.Write(claim.Type);
                    writer.Write(claim.Value);
                }
            }
            byte[] payload = stream.ToArray();
            return Convert.ToBase64String(payload) + "." + Convert.ToBase64String(Sign(payload));
        }

        /// <summary>
        /// Null for a token this process did not sign, or one that has expired.
        /// </summary>
        public static ClaimsIdentity Unprotect(string token)
        {
            try
            {
                string[] parts = token.Split('.');
                byte[] payload = Convert.FromBase64String(parts[0]);
                if (parts.Length != 2 || parts[1] != Convert.ToBase64String(Sign(payload)))
                {
                    return null;
                }
                using (var reader = new BinaryReader(new MemoryStream(payload)))
                {
                    if (new DateTime(reader.ReadInt64(), DateTimeKind.Utc) < DateTime.UtcNow)
                    {
                        return null;
                    }
                    var claims = new List<Claim>();
                    for (int n = reader.ReadInt32(); n > 0; n--)
                    {
                        claims.Add(new Claim(reader.ReadString(), reader.ReadString()));
                    }
                    return new ClaimsIdentity(claims, OAuthDefaults.AuthenticationType);
                }
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static byte[] Sign(byte[] payload)
        {
            using (var hmac = new HMACSHA256(Key))
            {
                return hmac.ComputeHash(payload);
            }
        }
    }

    /// <summary>
    /// Answers POST to the token endpoint (form grant_type=password, username, password) with
    /// access_token, token_type and expires_in, or 400 with error and error_description.
    /// </summary>
    internal class OAuthAuthorizationServerHandler : DelegatingHandler
    {
        private readonly OAuthAuthorizationServerOptions options;

        public OAuthAuthorizationServerHandler(OAuthAuthorizationServerOptions options)
        {
            this.options = options;
        }

        private static HttpResponseMessage Json(HttpStatusCode status, Dictionary<string, object> body)
        {
            return new HttpResponseMessage(status) { Content = new ObjectContent<Dictionary<string, object>>(body, new JsonMediaTypeFormatter()) };
        }

        private static HttpResponseMessage Error(string error, string description)
        {
            return Json(HttpStatusCode.BadRequest, new Dictionary<string, object> { { "error", error }, { "error_description", description } });
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.Method != HttpMethod.Post || request.RequestUri.AbsolutePath != options.TokenEndpointPath.Value
                || (!options.AllowInsecureHttp && request.RequestUri.Scheme != Uri.UriSchemeHttps))
            {
                return await base.SendAsync(request, cancellationToken);
            }
            var form = request.Content == null ? null : await request.Content.ReadAsFormDataAsync(cancellationToken);
            if (form == null || form["grant_type"] != "password")
            {
                return Error("unsupported_grant_type", null);
            }
            var client = new OAuthValidateClientAuthenticationContext();
            await options.Provider.ValidateClientAuthentication(client);
            if (!client.IsValidated)
            {
                return Error(client.Error ?? "invalid_client", client.ErrorDescription);
            }
            var grant = new OAuthGrantResourceOwnerCredentialsContext(form["username"], form["password"]);
            await options.Provider.GrantResourceOwnerCredentials(grant);
            if (!grant.IsValidated)
            {
                return Error(grant.Error ?? "invalid_grant", grant.ErrorDescription);
            }
            return Json(HttpStatusCode.OK, new Dictionary<string, object>
            {
                { "access_token", BearerToken.Protect(grant.Identity, DateTime.UtcNow + options.AccessTokenExpireTimeSpan) },
                { "token_type", "bearer" },
                { "expires_in", (long)options.AccessTokenExpireTimeSpan.TotalSeconds },
            });
        }
    }

    /// <summary>
    /// A request with a valid "Authorization: Bearer" token runs as the token's identity: Web API
    /// takes the thread's principal when it starts on a request. Others run anonymous.
    /// </summary>
    internal class OAuthBearerAuthenticationHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var authorization = request.Headers.Authorization;
            ClaimsIdentity identity = authorization != null && authorization.Scheme == OAuthDefaults.AuthenticationType && authorization.Parameter != null
                ? BearerToken.Unprotect(authorization.Parameter) : null;
            var before = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = identity != null ? new ClaimsPrincipal(identity) : new ClaimsPrincipal(new ClaimsIdentity());
            try
            {
                return base.SendAsync(request, cancellationToken);
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }
        }
    }
}

namespace Owin
{
    public static class OAuthAuthorizationServerExtensions
    {
        public static IAppBuilder UseOAuthAuthorizationServer(this IAppBuilder app, OAuthAuthorizationServerOptions options)
        {
            return app.Use(new OAuthAuthorizationServerHandler(options));
        }
    }

    public static class OAuthBearerAuthenticationExtensions
    {
        public static IAppBuilder UseOAuthBearerAuthentication(this IAppBuilder app, OAuthBearerAuthenticationOptions options)
        {
            return app.Use(new OAuthBearerAuthenticationHandler());
        }
    }
}
