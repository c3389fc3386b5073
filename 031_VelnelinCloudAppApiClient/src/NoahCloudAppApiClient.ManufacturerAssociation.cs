
/*
 * Sends a POST that associates a manufacturer, identified by an integer code, with a tenant, and
 * turns the HTTP reply into either a PagedCollectionOfManufacturerSetup or an ApiException. The
 * method builds the URL from BaseUrl and the escaped route values, adds optional headers and a
 * JSON body serialized with the shared _settings, then passes the request through the
 * PrepareRequest hooks and SendRequest. The reply's headers are gathered and ProcessResponse is
 * called. The status code then selects one outcome: the result for 200, a typed error body for
 * 400, 402, 409, 429 and 500, or raw text for 403, 404 and other codes.
 */
namespace Velnelin.Cloud.App.ApiClient
{
    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <returns>OK</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfManufacturerSetup> AssociateManufacturerFromTlmAsync(int code, string tenantid, object body, string x_Correlation_ID = null, string x_Idempotent_ID = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only tenantid and body are checked here; code is an int and cannot be null, and the
            // three header strings are optional.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            if (body == null)
                throw new System.ArgumentNullException("body");
            var urlBuilder_ = new System.Text.StringBuilder();
            // Trailing slashes on BaseUrl are trimmed so that the route's leading slash is not
            // doubled. A null BaseUrl leaves a relative path such as
            // /tenants/t1/manufacturers/associate/7, which the Uri built below accepts because of
            // UriKind.RelativeOrAbsolute.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/tenants/{tenantid}/manufacturers/associate/{key}");
            // Both placeholders are filled with invariant-culture text escaped by
            // EscapeDataString, so a tenant id containing '/' or '?' stays inside one path segment
            // instead of changing the route; code 7 becomes "7".
            urlBuilder_.Replace("{key}", System.Uri.EscapeDataString(ConvertToString(code, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            // The client is obtained by blocking on the task, and the caller's cancellationToken
            // is not passed to it; only the send below observes cancellation.
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            // This flag stays false in the code shown, so the finally block below leaves the
            // client undisposed.
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // Each optional header is added only when it is non-null.
                    // TryAddWithoutValidation skips header format checks, so an unusual value is
                    // sent as given rather than rejected.
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    // The body is serialized with the shared _settings.Value, and the content type
                    // is then set to plain application/json, replacing the default StringContent
                    // type.
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The builder overload runs before the URL string is taken, so any change it
                    // makes to urlBuilder_ reaches the request URI; the string overload then sees
                    // the final URL.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                    PrepareRequest(client_, request_, url_);

                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    // Nothing resets this flag, so the finally block disposes the response on
                    // every path, whether the result has been read and returned or an exception
                    // has been thrown.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers and content headers are merged into one dictionary, and
                        // every ApiException receives it; a content header with the same key as a
                        // response header overwrites it.
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before any status check, so it sees error replies
                        // as well as successes.
                        ProcessResponse(client_, response_);

                        // The numeric status is compared as text; for example, 404 becomes "404".
                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == "200")
                        {
                            // Only a 200 reply is deserialized into the result type, and its
                            // Object is returned before the response is disposed.
                            var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfManufacturerSetup>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == "400")
                        {
                            // For 400, 402, 409, 429 and 500, the body is deserialized into that
                            // status's error model and thrown together with its raw text.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad Request - A problem with the format of the request was encountered", ((int)response_.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment Required - The site has reached its monthly call limit", ((int)response_.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "403")
                        {
                            // For 403 and 404 the body is kept only as raw text, an empty string
                            // when there is no content, and no typed object is attached.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Forbidden", ((int)response_.StatusCode), responseData_, headers_, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not Found", ((int)response_.StatusCode), responseData_, headers_, null);
                        }
                        else
                        if (status_ == "409")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict - The provided data conflicts with data already in the system", ((int)response_.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too many requests - The client has exceeded the rate limit", ((int)response_.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal Service Error - The service has experienced a problem", ((int)response_.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != "200" && status_ != "204")
                        {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", ((int)response_.StatusCode), responseData_, headers_, null);
                        }

                        // Reached only on 204, which yields the default value of the result type
                        // instead of a deserialized result.
                        return default(PagedCollectionOfManufacturerSetup);
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    }
}
