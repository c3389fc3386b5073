/*
 * Builds and sends an HTTP request for one tenant, identified by its id, and turns the response
 * status into either a normal return or a thrown ApiException. The id is escaped into a URL
 * template, and optional headers are added. The two PrepareRequest hooks can adjust the request
 * before SendRequest runs. ProcessResponse sees the response before its status is checked. Some
 * error statuses have their bodies deserialized into typed models, others keep only raw text, and
 * the response is disposed in a finally block.
 */
using Velnelin.Cloud.Common.Public.Model;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace Velnelin.Cloud.App.ApiClient
{
    #pragma warning disable 1591

    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task TenantsDELETEAsync(string tenantid, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // Only the tenant id is required; it is checked before any URL or client work, while
            // the two header values may be null and are then simply left off the request.
            if (tenantid == null)
                throw new System.ArgumentNullException(StringTable.Get(14));

            var urlBuilder_ = new StringBuilder();
            // Trailing slashes are trimmed from BaseUrl, and a null BaseUrl becomes empty, so the
            // result is a relative URL built from the template alone.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(14808));
            // EscapeDataString percent-encodes the id, so an id such as "a/b" becomes "a%2Fb" and
            // stays within one path segment instead of adding a segment.
            urlBuilder_.Replace(StringTable.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            // Client creation is awaited synchronously through Result and ignores the caller's
            // token, so cancellation only affects the send below.
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                // TryAddWithoutValidation skips the header parser, so the value is sent as given.
                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Get(184), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                request_.Method = new System.Net.Http.HttpMethod(StringTable.Get(244));

                // The builder overload runs first and can still change the URL; edits made to
                // urlBuilder_ after ToString on the next line would not reach the request.
                PrepareRequest(client_, request_, urlBuilder_);
                var url_ = urlBuilder_.ToString();
                // RelativeOrAbsolute lets the relative URL produced by a null BaseUrl through,
                // where an absolute-only Uri would throw.
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                PrepareRequest(client_, request_, url_);

                var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Response and content headers are merged into one dictionary for the
                    // exceptions; a content header with the same name replaces the response header
                    // entry.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    ProcessResponse(client_, response_);

                    // The numeric code is turned into its decimal string, for example 404 becomes
                    // "404", and compared by exact string equality with each table entry below.
                    var status_ = ((int)response_.StatusCode).ToString();
                    // On this status the body is never read; the finally block still disposes the
                    // response.
                    if (status_ == StringTable.Get(314))
                    {
                        return;
                    }
                    if (status_ == StringTable.Get(278))
                    {
                        // ReadObjectResponseAsync deserializes the body into the typed error
                        // model, and the exception carries the raw text, the merged headers and
                        // the parsed object.
                        var objectResponse_ = await ReadObjectResponseAsync<ResourceErrorResponse<ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<ResourceErrorResponse<ModelValidationError>>(StringTable.Get(288), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                    }
                    if (status_ == StringTable.Get(324))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus402Error>(StringTable.Get(334), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                    }
                    if (status_ == StringTable.Get(362))
                    {
                        // For this status the body is kept only as raw text, with an empty string
                        // when there is no content.
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(372), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
                    }
                    if (status_ == StringTable.Get(394))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(404), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
                    }
                    if (status_ == StringTable.Get(426))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus409Conflict>(StringTable.Get(436), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                    }
                    if (status_ == StringTable.Get(456))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus429TooManyRequestsError>(StringTable.Get(466), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                    }
                    if (status_ == StringTable.Get(504))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus500Error>(StringTable.Get(514), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                    }
                    // Any status not matched above ends here, except the second listed entry,
                    // which falls through so the method returns normally.
                    if (status_ != StringTable.Get(314) && status_ != StringTable.Get(560))
                    {
                        // Unlike the branches above, missing content gives null here rather than
                        // an empty string.
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(570) + ((int)response_.StatusCode).ToString() + StringTable.Get(684), (int)response_.StatusCode, responseData_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
                    }
                }
                finally
                {
                    // Disposal runs whether the method returns or throws, so the response is
                    // released on every path after SendRequest succeeds.
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }
    }
}
#pragma warning restore  1591
