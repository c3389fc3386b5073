/*
 * Builds and sends authenticated HTTP API calls. The constructor overload picks an OAuth mode and
 * keeps one bearer token with its expiry. CreateHttpClientAsync returns a client that carries the
 * current token, fetching a new one first when the mode allows. PrepareRequest adds the X-Caller
 * default header and replaces the correlation, business-partner and app-instance headers.
 * SendRequest then sends a fresh clone of the request on each attempt, under an optional Polly
 * retry policy. The token, refresh token, expiry and lock are virtual properties, so a subclass
 * can move them into storage shared across instances.
 */
using Newtonsoft.Json;

using Polly;
using Polly.Extensions.Http;
using Polly.Timeout;
using IdentityModel.Client;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Velnelin.Cloud.Common.Public
{
    public class ApiClientBase
    {
        /// <summary>
        /// Set by the constructor overloads. Only ClientCredentials and ResourceOwner let the class
        /// request new tokens; in every other mode the token given at construction is used as is.
        /// </summary>
        private enum Mode
        {
            Code,
            ClientCredentials,
            ResourceOwner,
            ProvidedAccessTokenOnly,
            None
        }

        private Mode AuthMode;

        public const string correlationHeader = "X-Correlation-ID";
        public const string xcallerHeader = "X-Caller";
        public const string xbusinessPartnerTokenHeader = "X-BPI-Token";
        public const string xApplicationInstanceIdHeader = "X-App-Inst-ID";

        protected string _oAuthTokenEndPoint = null;
        protected string _oAuthClientId = null;
        protected string _oAuthClientSecret = null;
        protected string _oAuthClientScope = null;
        protected string _oAuthRoUser = null; // Resource Owner User
        protected string _oAuthTenant = null; // Authentication tenant
        protected string _oAuthRoPassword = null; // Resource Owner Password
        protected bool _useAuthentication = false;
        protected bool _useXCallerHeader = false;

        public Guid TenantId { get; }
        public string CorrelationId { get; set; }
        public string BusinessPartnerToken { get; set; }
        public string ApplicationInstanceId { get; set; }
        protected string XCallerValue { get; set; }

        /// <summary>
        /// Seconds from the last token response's ExpiresIn, written by GetNewAccesToken; it stays
        /// 0 until a token has been fetched.
        /// </summary>
        protected int globalAccessTokenLifetime { get; set; } = 0;

        /// <summary>
        /// Guards the check-and-fetch of a new token, so threads sharing this instance, or this
        /// lock through an override, request at most one token at a time.
        /// </summary>
        protected virtual object globalAccessTokenLock { get; } = new object();

        protected virtual string globalAccessToken { get; set; }

        /// <summary>
        /// Reading this may block on a network token request in ClientCredentials or ResourceOwner
        /// mode, and may throw WebException if that request fails.
        /// </summary>
        public string AccessToken => this.GetAccesToken();

        protected virtual string globalRefreshToken { get; set; }

        protected virtual DateTime globalAccessTokenExpiry { get; set; }

        /// <summary>
        /// Client-credentials mode. The endpoint and credentials are stored only when
        /// useAuthentication is true. Setting expiry to now makes the token count as expired, so
        /// the first authenticated use fetches one.
        /// </summary>
        public ApiClientBase( 
            bool useAuthentication, 
            string tokenEndpointUrl, 
            string clientId, 
            string clientSecret,
            string clientScope,
            Guid tenantId )
        {
            AuthMode = Mode.ClientCredentials;

            if( useAuthentication )
            {
                this._oAuthTokenEndPoint = tokenEndpointUrl;
                this._oAuthClientId = clientId;
                this._oAuthClientSecret = clientSecret;
                this._oAuthClientScope = clientScope;
            }

            this._useAuthentication = useAuthentication;
            this.TenantId = tenantId; 

            this.globalAccessToken = null;
            this.globalAccessTokenExpiry = DateTime.UtcNow;
        }


        /// <summary>
        /// No authentication and no tenant: TenantId stays Guid.Empty, and no Authorization header
        /// is ever set.
        /// </summary>
        public ApiClientBase()
        {
            AuthMode = Mode.None;
            this._useAuthentication = false;
            this.globalAccessToken = null;
            this.globalAccessTokenExpiry = DateTime.UtcNow;
        }

        public ApiClientBase( Guid tenantId )
        {
            AuthMode = Mode.None;
            this._useAuthentication = false;
            this.globalAccessToken = null;
            this.globalAccessTokenExpiry = DateTime.UtcNow;
            this.TenantId = tenantId;
        }

        /// <summary>
        /// Starts from a token the caller already holds. Because this mode never fetches, the token
        /// keeps being sent after its expiry; the refresh token, endpoint and client settings are
        /// only stored.
        /// </summary>
        public ApiClientBase(
            string tokenEndpointUrl,
            string accessToken,
            DateTime accessTokenExpiration,
            string refreshToken,
            string clientId,
            string clientScope,
            Guid tenantId )
        {
            AuthMode = Mode.ProvidedAccessTokenOnly;

            this._useAuthentication = true;
            this.globalAccessToken = accessToken;
            this.globalAccessTokenExpiry = accessTokenExpiration;

            this.globalRefreshToken = refreshToken;
            this._oAuthTokenEndPoint = tokenEndpointUrl;
            this._oAuthClientId = clientId;
            this._oAuthClientSecret = null;
            this._oAuthClientScope = clientScope;
            this.TenantId = tenantId;
        }

        /// <summary>
        /// Same provided-token mode without any endpoint or client settings; only the token, its
        /// expiry and the tenant are kept.
        /// </summary>
        public ApiClientBase( string accessToken, DateTime accessTokenExpiration, Guid tenantId )
        {
            AuthMode = Mode.ProvidedAccessTokenOnly;
            this._useAuthentication = true;
            this.globalAccessToken = accessToken;
            this.globalAccessTokenExpiry = accessTokenExpiration;
            this.globalRefreshToken = null;
            this._oAuthTokenEndPoint = null;
            this._oAuthClientId = null;
            this._oAuthClientSecret = null;
            this._oAuthClientScope = null;
            this.TenantId = tenantId;
        }

        /// <summary>
        /// Resource-owner password mode. No token is assigned here, so the first use through
        /// CreateHttpClientAsync or AccessToken requests one with the user name and password.
        /// </summary>
        public ApiClientBase(
            string tokenEndpointUrl,
            string userName,
            string password,
            string clientId,
            string clientSecret,
            string clientScope,
            Guid tenantId )
        {
            AuthMode = Mode.ResourceOwner;

            this._useAuthentication = true;

            this._oAuthTokenEndPoint = tokenEndpointUrl;
            this._oAuthRoUser = userName;
            this._oAuthRoPassword = password;
            this._oAuthClientId = clientId;
            this._oAuthClientSecret = clientSecret;
            this._oAuthClientScope = clientScope;
            this.TenantId = tenantId;
        }

        /// <summary>
        /// Reads token data from claims, taking the first claim of each type. A missing claim
        /// leaves its setting null.
        /// </summary>
        public ApiClientBase( ClaimsPrincipal claimsPrincipal, Guid tenantId )
        {
            AuthMode = Mode.ProvidedAccessTokenOnly;

            var tenant = tenantId.ToString();
            var claims = claimsPrincipal.Claims;

            var accessToken = claims.FirstOrDefault( v => v.Type == "access_token" );
            this.globalAccessToken = accessToken != null ? accessToken.Value : null;

            var expires = claims.FirstOrDefault( v => v.Type == "expires" );
            // The expiry is parsed with the invariant culture. Without an "expires" claim it
            // becomes now, so the token counts as expired at once but is still sent, since this
            // mode cannot fetch a replacement.
            this.globalAccessTokenExpiry = expires != null ? Convert.ToDateTime( expires.Value, System.Globalization.CultureInfo.InvariantCulture ) : DateTime.UtcNow;

            var refreshToken = claims.FirstOrDefault( v => v.Type == "refresh_token" );
            this.globalRefreshToken = refreshToken != null ? refreshToken.Value : null;

            var url = claims.FirstOrDefault( v => v.Type == "token_endpoint" );
            this._oAuthTokenEndPoint = url != null ? url.Value : null;

            var clientId = claims.FirstOrDefault( v => v.Type == "app_client_id" );
            this._oAuthClientId = clientId != null ? clientId.Value : null;
            // The scope is read only if a client id claim exists, and only from an
            // app_client_scope claim whose value equals the tenant id in Guid.ToString() form.
            this._oAuthClientScope = clientId != null ? claims.FirstOrDefault( v => v.Type == "app_client_scope" && v.Value == tenant )?.Value : null;

            this._useAuthentication = true;
            this.TenantId = tenantId;
        }

        /// <summary>
        /// When set, called once per CreateHttpClientAsync call; when null, each call creates a new
        /// HttpClient.
        /// </summary>
        public Func<HttpClient> HttpClientCreator { get; set; }

        public Func<HttpClient> HttpTokenClientCreator { get; set; }

        protected HttpClient _client;
        protected HttpClient _tokenClient;


        /// <summary>
        /// Returns a client with a bearer token set when authentication is on. In the refreshing
        /// modes a missing or expired token is first replaced, synchronously, inside this method.
        /// </summary>
        protected virtual async Task<HttpClient> CreateHttpClientAsync( CancellationToken cancellationToken )
        {
            var client = this.HttpClientCreator != null ? this.HttpClientCreator() : new HttpClient();

            if( this._useAuthentication )
            {
                // The check before the lock skips locking when the token is still valid.
                if( this.globalAccessToken == null || this.globalAccessTokenExpiry < DateTime.UtcNow )
                {
                    if( AuthMode == Mode.ResourceOwner || AuthMode == Mode.ClientCredentials )
                    {
                        lock( globalAccessTokenLock )
                        {
                            // Checked again under the lock: a thread that waited while another
                            // fetched finds a valid token and does not send a second token
                            // request.
                            if( this.globalAccessToken == null || this.globalAccessTokenExpiry < DateTime.UtcNow )
                            {
                                var newAccessToken = this.GetNewAccesToken();
                                this.globalAccessToken = newAccessToken.Item2;
                                this.globalAccessTokenExpiry = newAccessToken.Item1;
                            }
                        }
                    }
                    else
                    {
                        // Nothing we can do - we're not allowed to retrieve a new token...
                    }
                }
            }
            
            // In the provided-token modes an expired token still gets attached here; only a null
            // or empty token is left off.
            if( this._useAuthentication && !string.IsNullOrEmpty( this.globalAccessToken ) )
            {
                client.SetBearerToken( this.globalAccessToken );
            }

            return client;
        }

        /// <summary>
        /// Builds a client for the token endpoint with Basic credentials. GetNewAccesToken sets up
        /// its own client the same way rather than calling this.
        /// </summary>
        protected virtual async Task<HttpClient> CreateTokenHttpClientAsync( CancellationToken cancellationToken )
        {
            var httptokenclient = this.HttpTokenClientCreator != null ? this.HttpTokenClientCreator() : new HttpClient();
            if( this._useAuthentication)
            {
                // In client-credentials mode the Basic user is base64 of "tenantGuid:clientId" and
                // the password is base64 of the secret; both are encoded before
                // SetBasicAuthentication builds the header. A null secret makes GetBytes throw
                // ArgumentNullException.
                if( AuthMode == Mode.ClientCredentials )
                {
                    // Serialize tenant and clientId in base64 encoding according to protocol and authorize...
                    httptokenclient.SetBasicAuthentication( 
                        Convert.ToBase64String( System.Text.UTF8Encoding.UTF8.GetBytes( this.TenantId + ":" + this._oAuthClientId ) ),
                        Convert.ToBase64String( System.Text.UTF8Encoding.UTF8.GetBytes( this._oAuthClientSecret ) ) );
                }
                else
                {
                    // In the other modes the client id is sent alone, with an empty password.
                    httptokenclient.SetBasicAuthentication( this._oAuthClientId, "" );
                }
            }

            return httptokenclient;
        }

        /// <summary>
        /// In the refreshing modes the next use fetches a fresh token. In the provided-token modes
        /// the token is gone for good, since nothing can replace it.
        /// </summary>
        public void ResetAccessToken()
        {
            this.globalAccessToken = null;
            this.globalAccessTokenExpiry = DateTime.UtcNow;
        }

        /// <summary>
        /// Applies the same check, lock and recheck as CreateHttpClientAsync, then returns the
        /// stored token, which may be null or expired in the non-refreshing modes.
        /// </summary>
        protected string GetAccesToken()
        {
            if( this.globalAccessToken == null || this.globalAccessTokenExpiry < DateTime.UtcNow )
            {
                if( AuthMode == Mode.ResourceOwner || AuthMode == Mode.ClientCredentials )
                {
                    lock( globalAccessTokenLock )
                    {
                        if( this.globalAccessToken == null || this.globalAccessTokenExpiry < DateTime.UtcNow )
                        {
                            var newAccessToken = this.GetNewAccesToken();
                            this.globalAccessToken = newAccessToken.Item2;
                            this.globalAccessTokenExpiry = newAccessToken.Item1;
                        }
                    }
                }
                else
                {
                    // Nothing we can do - we're not allowed to retrieve a new token...
                }
            }

            return this.globalAccessToken;
        }

        /// <summary>
        /// Blocks on the discovery request and then on the token request. It throws WebException if
        /// either fails, and otherwise returns the expiry with the access token.
        /// </summary>
        private Tuple<DateTime,string> GetNewAccesToken()
        {
            var tokenClient = this.HttpTokenClientCreator != null ? this.HttpTokenClientCreator() : new HttpClient();
            if( this._useAuthentication )
            {
                // Serialize tenant and clientId in base64 encoding according to protocol and authorize...
                if( AuthMode == Mode.ClientCredentials )
                {
                    tokenClient.SetBasicAuthentication(
                        Convert.ToBase64String( UTF8Encoding.UTF8.GetBytes( this.TenantId + ":" + this._oAuthClientId ) ),
                        Convert.ToBase64String( UTF8Encoding.UTF8.GetBytes( this._oAuthClientSecret ) ) );
                }
                else
                {
                    tokenClient.SetBasicAuthentication(
                        this._oAuthClientId, "" );
                }
            }

            var discoveryRequest = new DiscoveryDocumentRequest();
            // Turns off IdentityModel's check that the listed endpoints sit under the discovery
            // address.
            discoveryRequest.Policy.ValidateEndpoints = false;
            // The configured token endpoint URL is used as the discovery address; the actual token
            // URL comes from the returned document.
            discoveryRequest.Address = this._oAuthTokenEndPoint;
            var discoveryDocumentResponse = tokenClient.GetDiscoveryDocumentAsync( discoveryRequest ).Result;
            if( discoveryDocumentResponse.IsError )
            {
                throw new WebException( $"Retrieving Discovery Document failed: ({discoveryDocumentResponse.HttpStatusCode}) {discoveryDocumentResponse.HttpErrorReason}" );
            }

            // The time is taken before the request, so the stored expiry errs early. For example,
            // a request at 12:00:00 that takes two seconds and returns ExpiresIn 3600 expires at
            // 13:00:00, not 13:00:02.
            var timeStamp = DateTime.UtcNow;
            var response = AuthMode == Mode.ResourceOwner
                ? tokenClient.RequestPasswordTokenAsync( new PasswordTokenRequest
                {
                    Address = discoveryDocumentResponse.TokenEndpoint,
                    ClientId = this._oAuthClientId,
                    ClientSecret = this._oAuthClientSecret,
                    Scope = this._oAuthClientScope,
                    ClientCredentialStyle = ClientCredentialStyle.AuthorizationHeader,
                    UserName = this._oAuthRoUser,
                    Password = this._oAuthRoPassword
                } ).Result
                : tokenClient.RequestClientCredentialsTokenAsync( new ClientCredentialsTokenRequest
                {
                    Address = discoveryDocumentResponse.TokenEndpoint,
                    ClientId = this._oAuthClientId,
                    ClientSecret = this._oAuthClientSecret,
                    Scope = this._oAuthClientScope
                } ).Result;

            if( response.IsError )
            {
                throw new WebException( $"Request Token Rejected: ({response.ErrorType}) {response.Error}" );
            }

            this.globalAccessTokenLifetime = response.ExpiresIn;
            return Tuple.Create( timeStamp.AddSeconds( response.ExpiresIn ), response.AccessToken );
        }

        protected void PrepareRequest( HttpClient client, HttpRequestMessage request, string url )
        {
            // This only rejects relative request URIs; it adds no tenant data.
            SetTenantId( request );
            if( this._useXCallerHeader && this.XCallerValue != null )
            {
                // X-Caller goes on the client's default headers, not the request. The Contains
                // check stops a reused client from collecting a second copy.
                if( !client.DefaultRequestHeaders.Contains( xcallerHeader ) )
                {
                    client.DefaultRequestHeaders.Add( xcallerHeader, this.XCallerValue );
                }
            }

            this.SetCustomHeaders( request );
        }

        /// <summary>
        /// Does the same as the string overload, for callers that build the URL in a StringBuilder.
        /// </summary>
        protected void PrepareRequest( HttpClient client, HttpRequestMessage request, StringBuilder url )
        {
            SetTenantId( request );
            if( this._useXCallerHeader && this.XCallerValue != null )
            {
                if( !client.DefaultRequestHeaders.Contains( xcallerHeader ) )
                {
                    client.DefaultRequestHeaders.Add( xcallerHeader, this.XCallerValue );
                }
            }
            
            this.SetCustomHeaders( request );
        }

        private void SetTenantId( HttpRequestMessage request )
        {
            // Relative request URIs are rejected; absolute URIs pass through unchanged. The URL-builder
            // hook runs before the request has its URI, so a request without one passes here and is
            // checked by the hook that follows once the URI is set.
            if( request.RequestUri != null && !request.RequestUri.IsAbsoluteUri )
            {
                throw new NotSupportedException("Unable to get absolute URI for tenant override...");
            }
        }

        protected void SetCustomHeaders( HttpRequestMessage request )
        {
            // Each header is removed before it is added, so preparing the same request twice
            // replaces the value instead of adding a second one.
            if( request.Headers.Contains( correlationHeader ) )
            {
                request.Headers.Remove( correlationHeader );
            }
            request.Headers.TryAddWithoutValidation( correlationHeader, this.CorrelationId );

            if( request.Headers.Contains( xbusinessPartnerTokenHeader ) )
            {
                request.Headers.Remove( xbusinessPartnerTokenHeader );
            }
            request.Headers.TryAddWithoutValidation( xbusinessPartnerTokenHeader, this.BusinessPartnerToken );

            if( request.Headers.Contains( xApplicationInstanceIdHeader ) )
            {
                request.Headers.Remove( xApplicationInstanceIdHeader );
            }
            request.Headers.TryAddWithoutValidation( xApplicationInstanceIdHeader, this.ApplicationInstanceId );
        }

        /// <summary>
        /// When false, requests are sent once with no policy, even if CustomAsyncPolicy is set.
        /// </summary>
        public bool UsePollyPolicy { get; set; } = true;
        public IAsyncPolicy<HttpResponseMessage> CustomAsyncPolicy { get; set; } = null;


        protected virtual IAsyncPolicy<HttpResponseMessage> GetDefaultRetryPolicy()
        {
            // Retries on HttpRequestException, 5xx and 408 responses, and
            // TimeoutRejectedException, up to 5 times. Waits are 3^n seconds: 3, 9, 27, 81 and
            // 243, which adds up to 363 seconds before the last attempt.
            return HttpPolicyExtensions
                    .HandleTransientHttpError()
                    .Or<TimeoutRejectedException>()
                    .WaitAndRetryAsync( 5, retryAttempt => TimeSpan.FromSeconds( Math.Pow( 3, retryAttempt ) ) );
        }

        protected virtual async Task<HttpResponseMessage> SendRequest( HttpClient client_, HttpRequestMessage request_, CancellationToken cancellationToken )
        {
            // Each attempt sends a fresh clone, because HttpClient refuses to send one
            // HttpRequestMessage twice; request_ itself is never sent.
            var requestFunc = new Func<Task<HttpResponseMessage>>( async () => 
            {
                var cloned = await request_.CloneAsync();
                var resp = await client_.SendAsync( cloned, cancellationToken ).ConfigureAwait(false);
                return resp;
            } );

            // A custom policy takes the place of the default retry policy; it is not combined with
            // it.
            var policy = !this.UsePollyPolicy ? null
                : this.CustomAsyncPolicy != null ? this.CustomAsyncPolicy
                : this.GetDefaultRetryPolicy();

            var response = policy != null
                ? await policy.ExecuteAsync( requestFunc ).ConfigureAwait( false )
                : await requestFunc.Invoke();

            return response;
        }
    }
}
