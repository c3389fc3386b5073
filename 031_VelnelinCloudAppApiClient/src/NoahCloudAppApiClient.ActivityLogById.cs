/*
 * Fetches one activity log record for a tenant with an HTTP GET and turns every other outcome into
 * an exception. The tenant and log id are filled into a route appended to BaseUrl, and the
 * optional conditional and version headers are added. The request then passes through the
 * PrepareRequest hook before sending, and ProcessResponse is called once the headers arrive.
 * Response and content headers are merged into one dictionary that is attached to any exception
 * thrown. The response is disposed in a finally block whether the call returns or throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.Common.Public;
using Velnelin.Cloud.Common.Public.Model;
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Velnelin.Cloud.App.ApiClient
{
    /// <summary>
    /// This API document outlines interactions between an API Client application (consumer) and a Cloud API Service (producer) for the purpose of accessing and manipulating `Application` related resources.
    /// </summary>
    public partial class NoahCloudAppApiClient : ApiClientBase, INoahCloudAppApiClient
    {
        /// <summary>
        /// Retrieve a specific application activity log by `activityLogId` for a given tenant
        /// </summary>
        /// <param name="activityLogId">Path identifier for a specific `activityLog` (A globally unique identifier)</param>
        /// <returns>Successful High-Level Response.</returns>
        /// <exception cref="NoahCloudAppApiException">The HTTP status code of the response was not expected (default).</exception>
        public async Task<ActivityLogRecord>
        GetActivityLogRecordCollectionByIdAsync(Guid activityLogId, string tenantid, string if_None_Match = null, string x_Api_Version = null, CancellationToken cancellationToken = default)
        {
            // Only tenantid needs a null check, because activityLogId is a Guid value type; the
            // optional header arguments may be null and are then simply left off the request.
            if (tenantid == null)
                throw new ArgumentNullException("tenantid");

            var urlBuilder_ = new StringBuilder();
            // No separator is inserted between BaseUrl and the route, so BaseUrl must end in '/'
            // for "api" to form its own path segment.
            urlBuilder_.Append(BaseUrl).Append("api/{tenantid}/activityLog/{activityLogId}");
            // EscapeDataString percent-encodes reserved characters, so a tenantid such as "a/b"
            // becomes "a%2Fb" and stays one path segment instead of adding another.
            urlBuilder_.Replace("{activityLogId}", Uri.EscapeDataString(ConvertToString(activityLogId, CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", Uri.EscapeDataString(ConvertToString(tenantid, CultureInfo.InvariantCulture)));

            var client_ = HttpClient;
            // Only the request is disposed by this using block; the response is disposed
            // separately in the finally block below.
            using (var request_ = new HttpRequestMessage())
            {
                // TryAddWithoutValidation adds the value without header format checks. A 304 reply
                // to If-None-Match matches no branch below and reaches the final else, which
                // throws.
                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, CultureInfo.InvariantCulture));
                request_.Headers.TryAddWithoutValidation("Accept", "application/json");

                request_.Method = new HttpMethod("GET");
                var url_ = urlBuilder_.ToString();
                // RelativeOrAbsolute accepts a relative URL, which HttpClient then resolves
                // against its BaseAddress.
                request_.RequestUri = new Uri(url_, UriKind.RelativeOrAbsolute);
                // PrepareRequest receives the client, the request and the final URL string before
                // anything is sent.
                PrepareRequest(client_, request_, url_);
                // ResponseHeadersRead returns as soon as the headers arrive, so the body is read
                // later by ReadObjectResponseAsync or ReadAsStringAsync. Until the response is
                // disposed, its connection stays held.
                var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                try {
                    // HttpClient keeps content headers such as Content-Type apart from the
                    // response headers. Copying them in with the indexer overwrites a duplicate
                    // key, where Add would throw.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    // ProcessResponse runs before the status check, so it sees error responses as
                    // well as successful ones.
                    ProcessResponse(client_, response_);

                    var status_ = (int)response_.StatusCode;
                    if (status_ == 200)
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<ActivityLogRecord>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        // A 200 whose body deserializes to null, such as the literal body "null",
                        // is still treated as a failure; the raw text goes into the exception.
                        if (objectResponse_.Object == null)
                        {
                            throw new NoahCloudAppApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                        }
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == 400)
                    {
                        // The 400, 402, 409, 429 and 500 branches parse the body into a typed
                        // error model carried by the generic exception, while 404, 410 and
                        // unmatched codes keep only the raw text.
                        var objectResponse_ = await ReadObjectResponseAsync<ResourceErrorResponse<ModelValidationError>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new NoahCloudAppApiException<ResourceErrorResponse<ModelValidationError>>("HTTP Status Code 400 Bad Request - Generally only returned when a validation error has occurred in the service.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == 402)
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus402Error>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new NoahCloudAppApiException<HttpStatus402Error>("HTTP Status Code 402 Quota Limit Exceed - The user has no quota left", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == 404)
                    {
                        // Content is checked for null before reading, so the exception may carry a
                        // null body string.
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new NoahCloudAppApiException("HTTP Status Code 404 Not Found - Generally only returned in the `GET` method when a specific resource is not found.", status_, responseData_, headers_, null);
                    }
                    else
                    if (status_ == 409)
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus409Conflict>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new NoahCloudAppApiException<HttpStatus409Conflict>("HTTP Status Code 409 Conflict - Generally only returned when a conflicting resource is sent for update in the `PUT` message - Example - The provided resource id in the URI path does not match the resource id in the request body.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == 410)
                    {
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new NoahCloudAppApiException("HTTP Status Code 410 Gone - Generally only returned in the `DELETE` method when a client attempts to delete a resource that has already been deleted from the service.", status_, responseData_, headers_, null);
                    }
                    else
                    if (status_ == 429)
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus429TooManyRequestsError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new NoahCloudAppApiException<HttpStatus429TooManyRequestsError>("HTTP Status Code 429 Too Many Requests - The client has exceeded usage limits.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == 500)
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus500Error>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new NoahCloudAppApiException<HttpStatus500Error>("HTTP Status Code 500 Internal Server Error - Generally only returned when the server threw an unexpected exception while performing the operation.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    {
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // The numeric status is embedded in the message, so a 503 reply yields
                        // "...was not expected (503).".
                        throw new NoahCloudAppApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null); 
                    }
                }
                finally {
                    // The finally block runs after a return or a throw from any branch, which
                    // releases the response stream and its connection in both cases.
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }
    }
}
