using Velnelin.Cloud.Common.Public;
using Velnelin.Cloud.Common.Public.Model;
using Velnelin.Cloud.App.Public.Model;

namespace Velnelin.Cloud.App.ApiClient
{
    public partial class VelnelinCloudAppApiClient : ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>
        /// Get a list of actions possible for you
        /// </summary>
        /// <param name="skip">Zero-based offset from the start of the result set</param>
        /// <param name="take">Maximum number of items to return</param>
        /// <param name="tenantid">The tenantId of the tenant this action runs for</param>
        /// <param name="legacyIds">A list of ADs representing the target users of this action (eg: a user may select several members of staff)</param>
        /// <param name="if_None_Match">For GETs: the last ETag value you received for this resource. You will be served the underlying data only if the ETag differs from the one you supplied</param>
        /// <param name="x_Api_Version">The required API version that the client is requesting</param>
        /// <returns>Action preview data</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<PagedCollectionOfActionPreviewInfo> ListAsync(int skip, int take, string tenantid, System.Collections.Generic.IEnumerable<int> legacyIds, string if_None_Match, string x_Api_Version)
        {
            return ListAsync(skip, take, tenantid, legacyIds, if_None_Match, x_Api_Version, System.Threading.CancellationToken.None);
        }
    
        /// <param name="skip">Zero-based offset from the start of the result set</param>
        /// <param name="take">Maximum number of items to return</param>
        /// <param name="tenantid">The tenantId of the tenant this action runs for</param>
        /// <param name="legacyIds">A list of ADs representing the target users of this action (eg: a user may select several members of staff)</param>
        /// <param name="if_None_Match">For GETs: the last ETag value you received for this resource. You will be served the underlying data only if the ETag differs from the one you supplied</param>
        /// <param name="x_Api_Version">The required API version that the client is requesting</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Action preview data</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfActionPreviewInfo> ListAsync(int skip, int take, string tenantid, System.Collections.Generic.IEnumerable<int> legacyIds, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // tenantid is required in the query string. The other strings are optional, and a null
            // value simply means that header is left out.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");
            
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append("/1.0/app/apiV2/action?");
            // Numbers are formatted with the invariant culture so that the query text does not
            // depend on the machine's regional settings. Names and values are escaped separately,
            // which keeps the "=" and "&" separators literal.
            urlBuilder_.Append(System.Uri.EscapeDataString("skip") + "=").Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(System.Uri.EscapeDataString("take") + "=").Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(System.Uri.EscapeDataString("tenantid") + "=").Append(System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            if (legacyIds != null)
            {
                // Each id becomes its own repeated "legacyIds=" pair rather than one comma-joined
                // value. For example, ids 3 and 7 give "legacyIds=3&legacyIds=7&". An empty or
                // null sequence adds nothing, and the query then ends at tenantid.
                foreach (var item_ in legacyIds)
                    urlBuilder_.Append(System.Uri.EscapeDataString("legacyIds") + "=").Append(System.Uri.EscapeDataString(ConvertToString(item_, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Every parameter above, and each legacyIds item, ends with "&", so dropping the last
            // character removes exactly one trailing "&". If that append pattern changes, this
            // line must change with it, or it will cut a real character.
            urlBuilder_.Length--;
            
            // Blocking on .Result is only as cheap as CreateHttpClientAsync is quick to finish.
            // This call is not given the caller's cancellationToken, so cancelling does not stop
            // client creation.
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                
                request_.Method = new System.Net.Http.HttpMethod("GET");
                
                // PrepareRequest runs twice. The first call, with the StringBuilder, can still
                // change the URL before it is fixed into RequestUri. The second call gets the
                // final string after RequestUri is set. Keep this order so any URL changes are
                // applied before the Uri is built.
                PrepareRequest(client_, request_, urlBuilder_);
                var url_ = urlBuilder_.ToString();
                // RelativeOrAbsolute means a null BaseUrl still gives a valid relative Uri, for
                // example "/1.0/app/apiV2/action?skip=0&take=10&tenantid=t".
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                
                PrepareRequest(client_, request_, url_);
                
                var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Response headers and content headers are merged into one dictionary so that
                    // every exception below carries both. When a key appears in both, the content
                    // header value replaces the response header value.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }
                    
                    // ProcessResponse sees the response before its status is checked, so it is
                    // called for error responses as well as for 200.
                    ProcessResponse(client_, response_);
                    
                    // Statuses are compared as decimal strings. For example, HttpStatusCode 422
                    // becomes "422".
                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == "200") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfActionPreviewInfo>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "422") 
                    {
                        var result422 = await ReadObjectResponseAsync<ResourceErrorResponse<ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                        // A 422 response carries a typed body. The raw text and the deserialised
                        // object are both attached, so callers can read the validation details
                        // even if deserialisation was only partial.
                        throw new ApiException<ResourceErrorResponse<ModelValidationError>>("One or more validation error occurred", (int)response_.StatusCode, result422.Text, headers_, result422.Object, null);
                    }
                    else
                    if (status_ == "402") 
                    {
                        var result402 = await ReadObjectResponseAsync<HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus402Error>("Client Unauthorized Error", (int)response_.StatusCode, result402.Text, headers_, result402.Object, null);
                    }
                    else
                    if (status_ == "403") 
                    {
                        // 403 and 404 responses are not deserialised. Only the raw body text, or
                        // null when there is no content, goes into the exception.
                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("Client Forbidden Error", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "404") 
                    {
                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("Client Not Found Error", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "409") 
                    {
                        var result409 = await ReadObjectResponseAsync<HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus409Conflict>("Conflicting Resource Error", (int)response_.StatusCode, result409.Text, headers_, result409.Object, null);
                    }
                    else
                    if (status_ == "429") 
                    {
                        var result429 = await ReadObjectResponseAsync<HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus429TooManyRequestsError>("Quota Exceeded Error", (int)response_.StatusCode, result429.Text, headers_, result429.Object, null);
                    }
                    else
                    if (status_ == "500") 
                    {
                        var result500 = await ReadObjectResponseAsync<HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus500Error>("Internal Service Error", (int)response_.StatusCode, result500.Text, headers_, result500.Object, null);
                    }
                    else
                    if (status_ != "200" && status_ != "204")
                    {
                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    
                    // This is reached only for 204, so the caller receives null rather than an
                    // exception.
                    return default(PagedCollectionOfActionPreviewInfo);
                }
                finally
                {
                    // The response is disposed on every path, including after an exception is
                    // thrown. Because of this, all body reads must happen inside the try block.
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }
    
        /// <summary>
        /// Retrieve an action, and function as if the user had started the action.
        /// </summary>
        /// <param name="actionId">The Id (aka actionUid) of the canned action being requested</param>
        /// <param name="tenantid">The tenantId of the tenant this action runs for</param>
        /// <param name="x_Correlation_ID">An UUID representing a wider system operation that this action is part of (Legal client generated values only!)</param>
        /// <param name="x_Idempotent_ID">An UUID for any internal system operations needed to serve this user request. Systems should ensure that they only perform any individual operation once for any supplied value. Requests that do not include this header are effectively non-idempotent.</param>
        /// <param name="x_Api_Version">The required API version that the client is requesting</param>
        /// <returns>Start action result</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public System.Threading.Tasks.Task ExecuteAsync(System.Guid actionId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version)
        {
            return ExecuteAsync(actionId, tenantid, x_Correlation_ID, x_Idempotent_ID, x_Api_Version, System.Threading.CancellationToken.None);
        }
    
        /// <param name="actionId">The Id (aka actionUid) of the canned action being requested</param>
        /// <param name="tenantid">The tenantId of the tenant this action runs for</param>
        /// <param name="x_Correlation_ID">An UUID representing a wider system operation that this action is part of (Legal client generated values only!)</param>
        /// <param name="x_Idempotent_ID">An UUID for any internal system operations needed to serve this user request. Systems should ensure that they only perform any individual operation once for any supplied value. Requests that do not include this header are effectively non-idempotent.</param>
        /// <param name="x_Api_Version">The required API version that the client is requesting</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Start action result</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task ExecuteAsync(System.Guid actionId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // tenantid is required in the query string, as in ListAsync.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");
            
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append("/1.0/app/apiV2/action/{actionId}?tenantid={tenantid}");
            // The action id fills the path and the tenant id the query; both are escaped.
            urlBuilder_.Replace("{actionId}", System.Uri.EscapeDataString(ConvertToString(actionId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                // Optional headers are added only when the value is non-null.
                // TryAddWithoutValidation sends the text exactly as given, with no format check on
                // the supplied value.
                if (x_Correlation_ID != null)
                    request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Idempotent_ID != null)
                    request_.Headers.TryAddWithoutValidation("x-idempotent-id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                
                request_.Method = new System.Net.Http.HttpMethod("POST");
                
                PrepareRequest(client_, request_, urlBuilder_);
                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                
                PrepareRequest(client_, request_, url_);
                
                var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                try
                {
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }
                    
                    ProcessResponse(client_, response_);
                    
                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == "200") 
                    {
                        // Success returns nothing, because the operation has no response body to
                        // read.
                        return;
                    }
                    else
                    if (status_ == "422") 
                    {
                        // Here a missing body gives string.Empty, whereas ListAsync gives null for
                        // the same case. Callers checking ApiException.Response for emptiness
                        // should allow for both.
                        var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("One or more validation error occurred", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "402") 
                    {
                        var result402 = await ReadObjectResponseAsync<HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus402Error>("Client Unauthorized Error", (int)response_.StatusCode, result402.Text, headers_, result402.Object, null);
                    }
                    else
                    if (status_ == "403") 
                    {
                        var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("Client Forbidden Error", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "404") 
                    {
                        var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("Client Not Found Error", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "409") 
                    {
                        var result409 = await ReadObjectResponseAsync<HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus409Conflict>("Conflicting Resource Error", (int)response_.StatusCode, result409.Text, headers_, result409.Object, null);
                    }
                    else
                    if (status_ == "429") 
                    {
                        var result429 = await ReadObjectResponseAsync<HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus429TooManyRequestsError>("Quota Exceeded Error", (int)response_.StatusCode, result429.Text, headers_, result429.Object, null);
                    }
                    else
                    if (status_ == "500") 
                    {
                        var result500 = await ReadObjectResponseAsync<HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus500Error>("Internal Service Error", (int)response_.StatusCode, result500.Text, headers_, result500.Object, null);
                    }
                    else
                    if (status_ != "200" && status_ != "204")
                    {
                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    
                    return;
                }
                finally
                {
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }
    }
}
