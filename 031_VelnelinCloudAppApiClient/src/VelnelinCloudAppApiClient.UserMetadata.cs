/*
 * Wraps two user-metadata HTTP calls for the partial API client class: a DELETE of one entry by
 * user id and entry id, and a paged GET of a user's entries. Each method builds the URL from
 * BaseUrl and a path template, sets the tenantid header and any optional headers, and lets the
 * PrepareRequest hooks adjust the request. It then sends the request through SendRequest and
 * branches on the status code. Success statuses return, with the GET deserializing a
 * PagedCollectionOfUserMetadata through ReadObjectResponseAsync. Every other status ends in an
 * ApiException carrying the response text and merged headers, with a parsed error body for some
 * codes.
 */
namespace Velnelin.Cloud.App.ApiClient
{
	using System = global::System;
 
	public partial class VelnelinCloudAppApiClient : global::Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
	{
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException"> A server side error occurred.</exception>
        public async global::System.Threading.Tasks.Task DeleteUserMetadataAsync(global::System.Guid userId, global::System.Guid id, string tenantid, string? x_Correlation_ID, string? x_Idempotent_ID, string? x_Api_Version, global::System.Threading.CancellationToken cancellationToken)
        {
            // tenantid is the only required string; the other string parameters are optional, and
            // their headers are left out when they are null.
            if (tenantid == null)
                throw new global::System.ArgumentNullException("tenantid");
            
            var urlBuilder_ = new global::System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/userMetadata/{userId}/{id}");
            // Each placeholder is replaced with the escaped invariant-culture text of its value,
            // so route values cannot inject extra path segments.
            urlBuilder_.Replace("{userId}", global::System.Uri.EscapeDataString(ConvertToString(userId, global::System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{id}", global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", global::System.Uri.EscapeDataString(ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture)));
 
            // The caller's token is not passed when getting the client; it is only passed to
            // SendRequest.
            var client_ = CreateHttpClientAsync(global::System.Threading.CancellationToken.None).Result;
            using var request_ = new global::System.Net.Http.HttpRequestMessage();
            // tenantid travels as a request header rather than in the URL. TryAddWithoutValidation
            // adds it without the header-format checks that Add performs.
            request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture));
            if (x_Correlation_ID != null)
                request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, global::System.Globalization.CultureInfo.InvariantCulture));
            if (x_Idempotent_ID != null)
                request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, global::System.Globalization.CultureInfo.InvariantCulture));
            if (x_Api_Version != null)
                request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, global::System.Globalization.CultureInfo.InvariantCulture));
            request_.Method = new global::System.Net.Http.HttpMethod("DELETE");
            // The first hook receives the StringBuilder, so it can still change the URL before it
            // is frozen into RequestUri. The second hook runs after RequestUri is set and sees the
            // final string.
            PrepareRequest(client_, request_, urlBuilder_);
            var url_ = urlBuilder_.ToString();
            request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
            PrepareRequest(client_, request_, url_);
 
            // Only this send observes cancellationToken. From here on the response is owned by
            // this method and disposed in the finally block.
            var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
            try
            {
                // Content headers are copied over the response headers, so a name present in both
                // keeps the content-header value. The merged dictionary is handed to
                // ReadObjectResponseAsync and to every exception.
                var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                if (response_.Content != null && response_.Content.Headers != null)
                {
                    foreach (var item_ in response_.Content.Headers)
                        headers_[item_.Key] = item_.Value;
                }
 
                // The hook sees the response before the status is examined, so it runs for error
                // statuses too.
                ProcessResponse(client_, response_);
                
                // The numeric code is compared as text, e.g. HttpStatusCode 204 becomes "204".
                var status_ = ((int)response_.StatusCode).ToString();
                // 204 No Content is the documented success for a delete, so nothing is read from
                // the body.
                if (status_ == "204") {
                    return;
                } else
                if (status_ == "402") {
                    // For 402, 409, 429 and 500 the body is parsed into a typed error model. The
                    // exception gets both the raw text and the parsed object.
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("A server side error occurred.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ == "400") {
                    // For 400, 401 and 404 only the raw body is kept; a missing Content yields an
                    // empty string rather than null.
                    string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("The request was invalid.", (int)response_.StatusCode, responseText_, headers_, null);
                } else
                if (status_ == "401") {
                    string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("The principal was unauthorized for this operation.", (int)response_.StatusCode, responseText_, headers_, null);
                } else
                if (status_ == "404") {
                    string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("The specified resource can't be found.", (int)response_.StatusCode, responseText_, headers_, null);
                } else
                if (status_ == "409") {
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("The requested resource could not be processed due to conflict state at time of request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ == "429") {
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Requests were throttled due to lack of available resources.\nEnable retry based on defined \'Retry-After\' header.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ == "500") {
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Server encountered unexpected condition that prevented it from fulfilling the request.\nOperation MAY be retried with backoff.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ != "204" && status_ != "200")
                {
                    // Unlike the mapped cases, an absent Content leaves responseData_ null here.
                    var responseData_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseData_, headers_, null);
                }
                return;
            }
            finally
            {
                // Runs whether a branch returned or threw, so the response is released on both
                // success and error paths.
                if (response_ != null) response_.Dispose();
            }
        }
 
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException"> A server side error occurred.</exception>
        public async global::System.Threading.Tasks.Task<PagedCollectionOfUserMetadata> GetUserMetadataAsync(global::System.Guid userId, string? context, int skip, int take, string tenantid, string? if_None_Match, string? x_Api_Version, global::System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new global::System.ArgumentNullException("tenantid");
            
            var urlBuilder_ = new global::System.Text.StringBuilder();
            // Only userId is a path segment; context, skip and take become query parameters below.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/userMetadata/{userId}");
            urlBuilder_.Replace("{userId}", global::System.Net.WebUtility.UrlEncode(ConvertToString(userId, global::System.Globalization.CultureInfo.InvariantCulture)));
            // The '?' is appended unconditionally because skip and take are always written, so the
            // query is never empty.
            urlBuilder_.Append('?');
            // context is added only when non-null, so a null context sends no context key at all
            // rather than an empty value.
            if (context != null)
            {
                urlBuilder_.Append(global::System.Uri.EscapeDataString("context")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(context, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            }
            // skip and take are value-type ints and are always sent, including 0, formatted with
            // invariant culture.
            urlBuilder_.Append(global::System.Uri.EscapeDataString("skip")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(skip, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlBuilder_.Append(global::System.Uri.EscapeDataString("take")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(take, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            // Every parameter ends with '&', so dropping the last character removes the trailing
            // one. With skip 0, take 10 and no context, "?skip=0&take=10&" becomes
            // "?skip=0&take=10".
            urlBuilder_.Length--;
 
            var client_ = CreateHttpClientAsync(global::System.Threading.CancellationToken.None).Result;
            // This hook runs before any request object exists, so it receives null for the request
            // and can only act on the client or the URL builder.
            PrepareRequest(client_, null, urlBuilder_);
 
            using var request_ = new global::System.Net.Http.HttpRequestMessage();
            request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture));
            // If-None-Match is sent only when given, letting the caller pass a previously seen
            // entity tag.
            if (if_None_Match != null)
                request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, global::System.Globalization.CultureInfo.InvariantCulture));
            if (x_Api_Version != null)
                request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, global::System.Globalization.CultureInfo.InvariantCulture));
            request_.Method = new global::System.Net.Http.HttpMethod("GET");
            // As in the delete, the builder-based hook precedes setting RequestUri and the
            // string-based hook follows it.
            PrepareRequest(client_, request_, urlBuilder_);
            var url_ = urlBuilder_.ToString();
            request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
            PrepareRequest(client_, request_, url_);
 
            var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
            try
            {
                var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                if (response_.Content != null && response_.Content.Headers != null)
                {
                    foreach (var item_ in response_.Content.Headers)
                        headers_[item_.Key] = item_.Value;
                }
 
                ProcessResponse(client_, response_);
                
                var status_ = ((int)response_.StatusCode).ToString();
                // 200 and 206 are handled identically; both deserialize the page and return it.
                if (status_ == "200") {
                    var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfUserMetadata>(response_, headers_).ConfigureAwait(false);
                    // A body that parses to null, such as the literal "null", is rejected even on
                    // a success status instead of being returned.
                    if (objectResponse_.Object == null)
                    {
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                    }
                    return objectResponse_.Object;
                } else
                if (status_ == "206") {
                    // 206 Partial Content is treated as a valid page, the same as 200.
                    var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfUserMetadata>(response_, headers_).ConfigureAwait(false);
                    if (objectResponse_.Object == null)
                    {
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                    }
                    return objectResponse_.Object;
                } else
                if (status_ == "400") {
                    // Here a 400 carries a parsed ResourceErrorResponse of ModelValidationError,
                    // unlike the delete, which keeps only the raw text for 400.
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("The request was invalid.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ == "401") {
                    string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("The principal was unauthorized for this operation.", (int)response_.StatusCode, responseText_, headers_, null);
                } else
                if (status_ == "402") {
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("A server side error occurred.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ == "404") {
                    string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("The specified resource can't be found.", (int)response_.StatusCode, responseText_, headers_, null);
                } else
                if (status_ == "409") {
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("The requested resource could not be processed due to conflict state at time of request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ == "429") {
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Requests were throttled due to lack of available resources.\nEnable retry based on defined \'Retry-After\' header.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ == "500") {
                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Server encountered unexpected condition that prevented it from fulfilling the request.\nOperation MAY be retried with backoff.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                } else
                if (status_ != "200" && status_ != "204")
                {
                    var responseData_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseData_, headers_, null);
                }
                // Reached only by a 204 response, which yields the default value of
                // PagedCollectionOfUserMetadata instead of a deserialized page.
                return default(PagedCollectionOfUserMetadata);
            }
            finally
            {
                // Disposal happens after the returned object has been read, so the result does not
                // depend on the open response.
                if (response_ != null) response_.Dispose();
            }
        }
	}
}
