using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Net;
using System.Security;
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.App.Public.Model.Events;
using Velnelin.Cloud.App.Public.ApiActions;



using System.Threading;


using Newtonsoft.Json;

namespace Velnelin.Cloud.App.ApiClient
{
    #pragma warning disable 1591

    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        protected override string globalAccessToken { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        protected override DateTime globalAccessTokenExpiry { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        protected override object globalAccessTokenLock { [MethodImpl(MethodImplOptions.NoInlining)] get; }


        protected System.Net.HttpStatusCode _lastResponseHttpStatusCode;
        public System.Net.HttpStatusCode LastResponseHttpStatusCode { [MethodImpl(MethodImplOptions.NoInlining)] get { return _lastResponseHttpStatusCode; } }

        public Action<HttpRequestHeaders, Uri, HttpMethod, HttpResponseHeaders, HttpStatusCode> RequestResponseHeaderHandler { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }




        public const string APIVERSION = "1.0";

        private string _baseUrl = "";

        private System.Net.Http.HttpClient _httpClient;
        private System.Lazy<Newtonsoft.Json.JsonSerializerSettings> _settings;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahCloudAppApiClient(string baseUrl, string accessToken, DateTime accessTokenExpiry) : base(accessToken, accessTokenExpiry, Guid.Empty)
        {

            globalAccessTokenExpiry = DateTime.MinValue;
            globalAccessTokenLock = new object();
            RequestResponseHeaderHandler = null;

            _baseUrl = baseUrl;
            _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(() => { return new Newtonsoft.Json.JsonSerializerSettings(); });
            BusinessPartnerToken = "Undefined";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahCloudAppApiClient(string baseUrl, bool useAuthentication, string tokenEndpointUrl, string clientId, string clientSecret, string clientScope) : base(useAuthentication, tokenEndpointUrl, clientId, clientSecret, clientScope, Guid.Empty)
        {

            globalAccessTokenExpiry = DateTime.MinValue;
            globalAccessTokenLock = new object();
            RequestResponseHeaderHandler = null;

            _baseUrl = baseUrl;
            _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(() => { return new Newtonsoft.Json.JsonSerializerSettings(); });
            BusinessPartnerToken = "Undefined";
        }

        // call this after delegates/handlers assigned and BaseURL set on client so that the HttpClient gets built with current required settings
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeHttpClient(HttpClient optionalClient = null)
        {
            if (_httpClient == null)
            {
                _httpClient = optionalClient ?? CreateHttpClientAsync(CancellationToken.None).Result;
            }
        }

                
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahCloudAppApiClient(string baseUrl, string tokenEndpointUrl, string clientId, string clientScope, string accessToken, DateTime expires, string refreshToken) : base(tokenEndpointUrl, accessToken, expires, refreshToken, clientId, clientScope, Guid.Empty)
        {

            globalAccessTokenExpiry = DateTime.MinValue;
            globalAccessTokenLock = new object();
            RequestResponseHeaderHandler = null;

            _baseUrl = baseUrl;
            _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(() => { return new Newtonsoft.Json.JsonSerializerSettings(); });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahCloudAppApiClient(string baseUrl, System.Net.Http.HttpClient httpClient)
        {

            globalAccessTokenExpiry = DateTime.MinValue;
            globalAccessTokenLock = new object();
            RequestResponseHeaderHandler = null;

            _baseUrl = "";
            BaseUrl = baseUrl;
            _httpClient = httpClient;
            _settings = new Lazy<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            UpdateJsonSerializerSettings(settings);
            return settings;
        }

        public string BaseUrl { [MethodImpl(MethodImplOptions.NoInlining)] get { return _baseUrl; } [MethodImpl(MethodImplOptions.NoInlining)] set { _baseUrl = value; } }

        protected Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettings { [MethodImpl(MethodImplOptions.NoInlining)] get { return _settings.Value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateJsonSerializerSettings(JsonSerializerSettings settings)
        {
            if(settings.Converters.All(c => c.GetType() != typeof(Newtonsoft.Json.Converters.StringEnumConverter)))
                settings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrepareRequest(System.Net.Http.HttpClient client, HttpRequestMessage request, string url)
        {
            base.PrepareRequest(client, request, url);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrepareRequest(System.Net.Http.HttpClient client, HttpRequestMessage request, StringBuilder urlBuilder)
        {
            base.PrepareRequest(client, request, urlBuilder);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessResponse(HttpClient client, HttpResponseMessage response)
        {
            _lastResponseHttpStatusCode = response.StatusCode;

            if (RequestResponseHeaderHandler != null)
            {
                RequestResponseHeaderHandler(response.RequestMessage?.Headers, response.RequestMessage?.RequestUri, response.RequestMessage?.Method, response.Headers, response.StatusCode);
            }
        }




        


        /// <summary>
        /// This endpoint will get an activity log record based on the ActivityLogId.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="activityLogId">Id of the activity log record. | required | example:(Activity Log ID)</param>
        /// <param name="if_None_Match">Optional ETag value provided when making a GET call on a single record. Generally, this is considered to be an optimistic locking mechanism, but when used with GET it is generally considered a way to brush off the need to return the resource since data has not changed by effectively telling us that this resource is not required. This is often in the context of polling for changes.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<ActivityLogRecord> ActivityLogsGetByIdAsync(System.Guid activityLogId, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await ActivityLogsGetByIdAsync(x_Api_Version, tenantid, activityLogId, if_None_Match, cancellationToken);
        }

        /// <summary>
        /// This endpoint will create (upsert) an activity log record on the NOAH Cloud Database.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<ActivityLogRecord> ActivityLogsPostCreateAsync(CreateActivityLogRequest body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await ActivityLogsPostCreateAsync(x_Api_Version, tenantid, x_Correlation_ID, x_Idempotent_ID, body, cancellationToken);
        }

        /// <summary>
        /// Version of ActivityLogsPostCreateAsync cover the times when there is no return value expected. Abstracts this from the caller.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task ActivityLogsPostCreateNoReturnValueAsync(CreateActivityLogRequest body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {

            await ActivityLogsPostCreateAsync(x_Api_Version, tenantid, x_Correlation_ID, x_Idempotent_ID, body, cancellationToken);
        }

        

        /// <summary>
        /// This method will create a new app permission for a NOAH Cloud App.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<AppPermission> AppPermissionsPostCreateAsync(CreateAppPermissionRequest body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await AppPermissionsPostCreateAsync(x_Api_Version, tenantid, x_Correlation_ID, x_Idempotent_ID, body, cancellationToken);
        }

        /// <summary>
        /// This method will get a paged collection of app permissions from the NOAH Cloud Database.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="skip">The number of records to skip before starting to retrieve. Default = 0.</param>
        /// <param name="take">The number of records that should be returned. Default = 500. Minimum = 1, Maximum = 1,000.</param>
        /// <param name="if_None_Match">Optional ETag value provided when making a GET call on a single record. Generally, this is considered to be an optimistic locking mechanism, but when used with GET it is generally considered a way to brush off the need to return the resource since data has not changed by effectively telling us that this resource is not required. This is often in the context of polling for changes.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<PagedCollectionOfAppPermission> AppPermissionsGetPagedAsync(int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await AppPermissionsGetPagedAsync(x_Api_Version, tenantid, skip, take, cancellationToken, if_None_Match);
        }

        /// <summary>
        /// This method will update an app permission for a NOAH Cloud App.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <param name="if_Match">Optional etag assigned to provide optimistic locking for concurrent updates. If etag does not match, error. If no etag provided, optimistic locking will not be applied. If poor performance of optimistic lock pattern is observered then this can be used to overcome the overhead if the update must be handled.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<AppPermission> AppPermissionsPutUpdateAsync(System.Guid id, UpdateAppPermissionRequest body, string tenantid, string x_Correlation_ID = null, string x_Idempotent_ID = null, string if_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await AppPermissionsPutUpdateAsync(x_Api_Version, tenantid, id, x_Correlation_ID, x_Idempotent_ID, if_Match, body, cancellationToken);
        }

        /// <summary>
        /// This method will get an app permission for a NOAH Cloud App from the Noah Cloud Database.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="if_None_Match">Optional ETag value provided when making a GET call on a single record. Generally, this is considered to be an optimistic locking mechanism, but when used with GET it is generally considered a way to brush off the need to return the resource since data has not changed by effectively telling us that this resource is not required. This is often in the context of polling for changes.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<AppPermission> AppPermissionsGetByIdAsync(System.Guid id, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await AppPermissionsGetByIdAsync(x_Api_Version, tenantid, id, if_None_Match, cancellationToken);
        }

        /// <summary>
        /// This method will delete an app permission for a NOAH Cloud App.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task AppPermissionsDeleteByIdAsync(System.Guid id, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {

            await AppPermissionsDeleteByIdAsync(x_Api_Version, tenantid, id, x_Correlation_ID, x_Idempotent_ID, cancellationToken);
        }





        /// <summary>
        /// This method will get an app permission for a NOAH Cloud App from the Noah Cloud Database. NOTE: When using this verion you should NOT provide a businessPartnerId or applicationId. Theses values will be ignored and they are both not required when only using a legacyId.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="legacyId">The legacy id of the app permission. | required | example:(Legacy ID)</param>
        /// <param name="if_None_Match">Optional ETag value provided when making a GET call on a single record. Generally, this is considered to be an optimistic locking mechanism, but when used with GET it is generally considered a way to brush off the need to return the resource since data has not changed by effectively telling us that this resource is not required. This is often in the context of polling for changes.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<AppPermission> AppPermissionsGetByLegacyIdOnlyAsync(int legacyId, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await AppPermissionsGetByLegacyIdOnlyAsync(x_Api_Version, tenantid, legacyId, if_None_Match, cancellationToken);
        }

        /// <summary>
        /// This method will delete an app permission for a NOAH Cloud App. NOTE: When using this verion you should NOT provide a businessPartnerId or applicationId. Theses values will be ignored and they are both not required when only using a legacyId.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="legacyId">The legacy id of the app permission. | required | example:(Legacy ID)</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task AppPermissionDeleteByLegacyIdAsync(int legacyId, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {

            await AppPermissionsDeleteByIdLegacyAsync(x_Api_Version, tenantid, legacyId, x_Correlation_ID, x_Idempotent_ID, cancellationToken);
        }

        /// <summary>
        /// This method will update an app permission for a NOAH Cloud App. NOTE: When using this verion you should NOT provide a businessPartnerId or applicationId. Theses values will be ignored and they are both not required when only using a legacyId.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <param name="legacyId">The legacy id of the app permission. | required | example:(Legacy ID)</param>
        /// <param name="if_Match">Optional etag assigned to provide optimistic locking for concurrent updates. If etag does not match, error. If no etag provided, optimistic locking will not be applied. If poor performance of optimistic lock pattern is observered then this can be used to overcome the overhead if the update must be handled.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<AppPermission> AppPermissionsPutUpdateLegacyAsync(int legacyId, UpdateAppPermissionLegacyRequest body, string tenantid, string x_Correlation_ID = null, string x_Idempotent_ID = null, string if_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            CreateUpdateAppPermissionRequest createUpdateAppPermissionRequest = CreateUpdateAppPermissionRequestHelper(body: body);
            return await AppPermissionsPutUpdateAsync(x_Api_Version, tenantid, legacyId, x_Correlation_ID, x_Idempotent_ID, if_Match, createUpdateAppPermissionRequest, cancellationToken);
        }


        /// <summary>
        /// This endpoint will create an event subscription.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<EventSubscription> EventSubscriptionsPostCreateAsync(CreateEventSubscriptionRequest body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await EventSubscriptionsPostCreateAsync(x_Api_Version, tenantid, x_Correlation_ID, x_Idempotent_ID, body, cancellationToken);
        }

        /// <summary>
        /// This endpoint will get all event subscription records from the NOAH Cloud Database using the provided partition key.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="skip">The number of records to skip before starting to retrieve. Default = 0.</param>
        /// <param name="take">The number of records that should be returned. Default = 500. Minimum = 1, Maximum = 1,000.</param>
        /// <param name="if_None_Match">Optional ETag value provided when making a GET call on a single record. Generally, this is considered to be an optimistic locking mechanism, but when used with GET it is generally considered a way to brush off the need to return the resource since data has not changed by effectively telling us that this resource is not required. This is often in the context of polling for changes.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<PagedCollectionOfEventSubscription> EventSubscriptionsGetPagedAsync(int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await EventSubscriptionsGetPagedAsync(x_Api_Version, tenantid, skip, take, cancellationToken, if_None_Match);
        }

        /// <summary>
        /// This endpoint will update an event subscription.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <param name="if_Match">Optional etag assigned to provide optimistic locking for concurrent updates. If etag does not match, error. If no etag provided, optimistic locking will not be applied. If poor performance of optimistic lock pattern is observered then this can be used to overcome the overhead if the update must be handled.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<EventSubscription> EventSubscriptionsPutUpdateAsync(System.Guid id, UpdateEventSubscriptionRequest body, string tenantid, string x_Correlation_ID = null, string x_Idempotent_ID = null, string if_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await EventSubscriptionsPutUpdateAsync(x_Api_Version, tenantid, id, x_Correlation_ID, x_Idempotent_ID, if_Match, body, cancellationToken);
        }

        /// <summary>
        /// This endpoint will get an event subscription record from the NOAH Cloud Database using the provided partition key and resource.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="if_None_Match">Optional ETag value provided when making a GET call on a single record. Generally, this is considered to be an optimistic locking mechanism, but when used with GET it is generally considered a way to brush off the need to return the resource since data has not changed by effectively telling us that this resource is not required. This is often in the context of polling for changes.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task<EventSubscription> EventSubscriptionsGetByIdAsync(System.Guid id, string tenantid, string if_None_Match = null, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            return await EventSubscriptionsGetByIdAsync(x_Api_Version, tenantid, id, if_None_Match, cancellationToken);
        }

        /// <summary>
        /// This endpoint will delete an event subscription.
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task EventSubscriptionsDeleteByIdAsync(System.Guid id, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            await EventSubscriptionsDeleteByIdAsync(x_Api_Version, tenantid, id, x_Correlation_ID, x_Idempotent_ID, cancellationToken);
        }


        /// <summary>
        /// Creates External Events for this given business partner
        /// </summary>
        /// <param name="x_Api_Version">Version Id of the endpoint to be used by the client in the format 0.0. | required | example: 1.0</param>
        /// <param name="tenantid">The schema name associated with the tenant. | required | example:BP0001</param>
        /// <param name="x_Correlation_ID">Identifier returned to the caller that can be used to correlate multiple calls.</param>
        /// <param name="x_Idempotent_ID">Identifier for ensuring a call can be issued once only for a given identifier. Ideally should be a guid. However, if system has can provide a unique string then we could use that.</param>
        /// <returns>Functional response contents found in the body of the response for successful calls. Or for error responses returns the appropriate ErrorResponse derived send back from an handled exception.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.ApiClientBaseException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:AvoidGenericCatchClauses")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public async System.Threading.Tasks.Task ExternalEventPostCreateAsync(ExternalEventRequest body, string tenantid, string x_Correlation_ID = "", string x_Idempotent_ID = "", string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            
            await ExternalEventPostCreateAsync(x_Api_Version, tenantid, x_Correlation_ID, x_Idempotent_ID, body, cancellationToken);
        }


    }

#pragma warning restore  1591
}
