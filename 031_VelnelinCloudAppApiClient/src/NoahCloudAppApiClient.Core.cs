using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Velnelin.Cloud.App.Public.ApiActions;
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.App.Public.Model.Events;
using Velnelin.Cloud.Common.Public.Model;

namespace Velnelin.Cloud.App.ApiClient
{
    /// <summary>
    /// A JSON request body that carries the API version it was written for in an X-Api-Version header.
    /// </summary>
    public class VersionedJsonContent : StringContent
    {
        public VersionedJsonContent(string json, Version apiVersion, string mediaType)
            : base(json, Encoding.UTF8, mediaType)
        {
            Headers.TryAddWithoutValidation("X-Api-Version", apiVersion.ToString());
        }
    }

    public partial class NoahCloudAppApiClient
    {
        // One call of the App API for the operations that build only a route relative to BaseUrl: the
        // HTTP method is the verb in the calling operation's name (PatientsGetByLegacyIdAsync is a GET,
        // PatientsDeleteByLegacyIdAsync a DELETE on the same route; ...PostCreate... a POST, ...PutUpdate...
        // a PUT). SendAsync<TResponse> sends the body the callback sets; SendAsync<TResponse, object>
        // sends none; SendAsync without a type reads no answer.
        private Task<TResponse> SendAsync<TResponse>(StringBuilder urlBuilder, Action<HttpRequestMessage> configure, Action<StringBuilder> urlFix, CancellationToken cancellationToken, [CallerMemberName] string operation = "")
        {
            return SendCoreAsync<TResponse>(urlBuilder, configure, urlFix, true, operation, cancellationToken);
        }

        private Task<TResponse> SendAsync<TResponse, TBody>(StringBuilder urlBuilder, Action<HttpRequestMessage> configure, Action<StringBuilder> urlFix, CancellationToken cancellationToken, [CallerMemberName] string operation = "")
        {
            return SendCoreAsync<TResponse>(urlBuilder, configure, urlFix, true, operation, cancellationToken);
        }

        private Task SendAsync(StringBuilder urlBuilder, Action<HttpRequestMessage> configure, Action<StringBuilder> urlFix, CancellationToken cancellationToken, [CallerMemberName] string operation = "")
        {
            return SendCoreAsync<object>(urlBuilder, configure, urlFix, false, operation, cancellationToken);
        }

        private async Task<TResponse> SendCoreAsync<TResponse>(StringBuilder urlBuilder, Action<HttpRequestMessage> configure, Action<StringBuilder> urlFix, bool readResult, string operation, CancellationToken cancellationToken)
        {
            var verb = Regex.Match(operation, "(Get|Post|Put|Delete)(?=[A-Z])");
            var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
            using (var request_ = new HttpRequestMessage())
            {
                request_.Method = new HttpMethod(verb.Success ? verb.Value.ToUpperInvariant() : "GET");
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                configure(request_);

                var url_ = new StringBuilder(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append('/').Append(urlBuilder.ToString());
                urlFix?.Invoke(url_);
                request_.RequestUri = new Uri(url_.ToString(), UriKind.RelativeOrAbsolute);
                PrepareRequest(client_, request_, url_.ToString());

                using (var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false))
                {
                    var headers_ = response_.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    ProcessResponse(client_, response_);

                    var status_ = (int)response_.StatusCode;
                    if (status_ < 200 || status_ > 299)
                    {
                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                    }

                    if (!readResult || status_ == 204)
                        return default(TResponse);
                    return (await ReadObjectResponseAsync<TResponse>(response_, headers_).ConfigureAwait(false)).Object;
                }
            }
        }

        private StringBuilder TenantRoute(string route, string tenantid)
        {
            return new StringBuilder(route).Replace("{tenantid}", Uri.EscapeDataString(ConvertToString(tenantid, CultureInfo.InvariantCulture)));
        }

        private static void AddHeader(HttpRequestMessage request, string name, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                request.Headers.TryAddWithoutValidation(name, value);
        }

        private static void SetBody(HttpRequestMessage request, object body, string x_Api_Version, string x_Correlation_ID, string x_Idempotent_ID, string if_Match = null)
        {
            request.Content = new VersionedJsonContent(JsonConvert.SerializeObject(body), new Version(x_Api_Version), "application/json-patch+json");
            AddHeader(request, "x_Correlation_ID", x_Correlation_ID);
            AddHeader(request, "x_Idempotent_ID", x_Idempotent_ID);
            AddHeader(request, "If-Match", if_Match);
        }

        private static void SetCallIds(HttpRequestMessage request, string x_Correlation_ID, string x_Idempotent_ID)
        {
            AddHeader(request, "x_Correlation_ID", x_Correlation_ID);
            AddHeader(request, "x_Idempotent_ID", x_Idempotent_ID);
        }

        private static string Paging(int skip, int take)
        {
            return "?Skip=" + skip.ToString(CultureInfo.InvariantCulture) + "&Take=" + take.ToString(CultureInfo.InvariantCulture);
        }

        // The legacy update sends the same fields as the shared create/update request.
        private static CreateUpdateAppPermissionRequest CreateUpdateAppPermissionRequestHelper(UpdateAppPermissionLegacyRequest body)
        {
            return JsonConvert.DeserializeObject<CreateUpdateAppPermissionRequest>(JsonConvert.SerializeObject(body));
        }

        public Task<ActivityLogRecord> ActivityLogsGetByIdAsync(string x_Api_Version, string tenantid, Guid activityLogId, string if_None_Match, CancellationToken cancellationToken)
        {
            return SendAsync<ActivityLogRecord, object>(TenantRoute(AppRoutes.ActivityLogs + "/" + activityLogId, tenantid), m => AddHeader(m, "If-None-Match", if_None_Match), null, cancellationToken);
        }

        public Task<ActivityLogRecord> ActivityLogsPostCreateAsync(string x_Api_Version, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, CreateActivityLogRequest body, CancellationToken cancellationToken)
        {
            return SendAsync<ActivityLogRecord>(TenantRoute(AppRoutes.ActivityLogs, tenantid), m => SetBody(m, body, x_Api_Version, x_Correlation_ID, x_Idempotent_ID), null, cancellationToken);
        }

        public Task<AppPermission> AppPermissionsPostCreateAsync(string x_Api_Version, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, CreateAppPermissionRequest body, CancellationToken cancellationToken)
        {
            return SendAsync<AppPermission>(TenantRoute(AppRoutes.AppPermissions, tenantid), m => SetBody(m, body, x_Api_Version, x_Correlation_ID, x_Idempotent_ID), null, cancellationToken);
        }

        public Task<PagedCollectionOfAppPermission> AppPermissionsGetPagedAsync(string x_Api_Version, string tenantid, int skip, int take, CancellationToken cancellationToken, string if_None_Match)
        {
            return SendAsync<PagedCollectionOfAppPermission, object>(TenantRoute(AppRoutes.AppPermissions + Paging(skip, take), tenantid), m => AddHeader(m, "If-None-Match", if_None_Match), null, cancellationToken);
        }

        public Task<AppPermission> AppPermissionsPutUpdateAsync(string x_Api_Version, string tenantid, Guid id, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, UpdateAppPermissionRequest body, CancellationToken cancellationToken)
        {
            return SendAsync<AppPermission>(TenantRoute(AppRoutes.AppPermissions + "/" + id, tenantid), m => SetBody(m, body, x_Api_Version, x_Correlation_ID, x_Idempotent_ID, if_Match), null, cancellationToken);
        }

        public Task<AppPermission> AppPermissionsPutUpdateAsync(string x_Api_Version, string tenantid, int legacyId, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, CreateUpdateAppPermissionRequest body, CancellationToken cancellationToken)
        {
            return SendAsync<AppPermission>(TenantRoute(AppRoutes.AppPermissions + "/" + legacyId.ToString(CultureInfo.InvariantCulture) + "/by-legacy-id", tenantid), m => SetBody(m, body, x_Api_Version, x_Correlation_ID, x_Idempotent_ID, if_Match), null, cancellationToken);
        }

        public Task<AppPermission> AppPermissionsGetByIdAsync(string x_Api_Version, string tenantid, Guid id, string if_None_Match, CancellationToken cancellationToken)
        {
            return SendAsync<AppPermission, object>(TenantRoute(AppRoutes.AppPermissions + "/" + id, tenantid), m => AddHeader(m, "If-None-Match", if_None_Match), null, cancellationToken);
        }

        public Task AppPermissionsDeleteByIdAsync(string x_Api_Version, string tenantid, Guid id, string x_Correlation_ID, string x_Idempotent_ID, CancellationToken cancellationToken)
        {
            return SendAsync(TenantRoute(AppRoutes.AppPermissions + "/" + id, tenantid), m => SetCallIds(m, x_Correlation_ID, x_Idempotent_ID), null, cancellationToken);
        }

        public Task<AppPermission> AppPermissionsGetByLegacyIdOnlyAsync(string x_Api_Version, string tenantid, int legacyId, string if_None_Match, CancellationToken cancellationToken)
        {
            return SendAsync<AppPermission, object>(TenantRoute(AppRoutes.AppPermissions + "/by-legacy-id?LegacyId=" + legacyId.ToString(CultureInfo.InvariantCulture), tenantid), m => AddHeader(m, "If-None-Match", if_None_Match), null, cancellationToken);
        }

        public Task AppPermissionsDeleteByIdLegacyAsync(string x_Api_Version, string tenantid, int legacyId, string x_Correlation_ID, string x_Idempotent_ID, CancellationToken cancellationToken)
        {
            return SendAsync(TenantRoute(AppRoutes.AppPermissions + "/by-legacy-id?LegacyId=" + legacyId.ToString(CultureInfo.InvariantCulture), tenantid), m => SetCallIds(m, x_Correlation_ID, x_Idempotent_ID), null, cancellationToken);
        }

        public Task<EventSubscription> EventSubscriptionsPostCreateAsync(string x_Api_Version, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, CreateEventSubscriptionRequest body, CancellationToken cancellationToken)
        {
            return SendAsync<EventSubscription>(TenantRoute(AppRoutes.EventSubscriptions, tenantid), m => SetBody(m, body, x_Api_Version, x_Correlation_ID, x_Idempotent_ID), null, cancellationToken);
        }

        public Task<PagedCollectionOfEventSubscription> EventSubscriptionsGetPagedAsync(string x_Api_Version, string tenantid, int skip, int take, CancellationToken cancellationToken, string if_None_Match)
        {
            return SendAsync<PagedCollectionOfEventSubscription, object>(TenantRoute(AppRoutes.EventSubscriptions + Paging(skip, take), tenantid), m => AddHeader(m, "If-None-Match", if_None_Match), null, cancellationToken);
        }

        public Task<EventSubscription> EventSubscriptionsPutUpdateAsync(string x_Api_Version, string tenantid, Guid id, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, UpdateEventSubscriptionRequest body, CancellationToken cancellationToken)
        {
            return SendAsync<EventSubscription>(TenantRoute(AppRoutes.EventSubscriptions + "/" + id, tenantid), m => SetBody(m, body, x_Api_Version, x_Correlation_ID, x_Idempotent_ID, if_Match), null, cancellationToken);
        }

        public Task<EventSubscription> EventSubscriptionsGetByIdAsync(string x_Api_Version, string tenantid, Guid id, string if_None_Match, CancellationToken cancellationToken)
        {
            return SendAsync<EventSubscription, object>(TenantRoute(AppRoutes.EventSubscriptions + "/" + id, tenantid), m => AddHeader(m, "If-None-Match", if_None_Match), null, cancellationToken);
        }

        public Task EventSubscriptionsDeleteByIdAsync(string x_Api_Version, string tenantid, Guid id, string x_Correlation_ID, string x_Idempotent_ID, CancellationToken cancellationToken)
        {
            return SendAsync(TenantRoute(AppRoutes.EventSubscriptions + "/" + id, tenantid), m => SetCallIds(m, x_Correlation_ID, x_Idempotent_ID), null, cancellationToken);
        }

        public Task ExternalEventPostCreateAsync(string x_Api_Version, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, ExternalEventRequest body, CancellationToken cancellationToken)
        {
            return SendAsync(TenantRoute(AppRoutes.ExternalEvents, tenantid), m => SetBody(m, body, x_Api_Version, x_Correlation_ID, x_Idempotent_ID), null, cancellationToken);
        }
    }
}
