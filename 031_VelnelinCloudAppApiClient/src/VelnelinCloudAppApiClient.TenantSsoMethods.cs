/*
 * Wraps two HTTP endpoints for a tenant's SSO methods: a paged GET that lists them and a POST that
 * creates one. Both methods build the URL from BaseUrl and the escaped tenant id, and add optional
 * headers only when their arguments are non-null. They pass the request to the base-class
 * PrepareRequest hooks before and after the URL is fixed, send it through SendRequest, and run
 * ProcessResponse before branching on the status code. The success code is deserialized with
 * ReadObjectResponseAsync, listed error codes become ApiException (generic when a typed error body
 * is expected), 204 yields null, and the response is disposed in a finally block.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended." when an extension methods derived class shadows the dto base class.
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword." when an extension methods derived class shadows the dto base class.
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'" which occurs when optional numbers are checked for null.

namespace Velnelin.Cloud.App.ApiClient
{
	using System = global::System;

    public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>
        /// Lists a tenant's SSO methods one page at a time, with skip and take sent as query
        /// parameters; returns the deserialized page on 200 and null on 204.
        /// </summary>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.PagedCollectionOfTenantSsoMethod> ListTenantSsoMethodsAsync(string tenantid, int skip, int take, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // tenantid is the only argument checked here; it must be non-null because it is
            // substituted into the path.
            if(tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            // The query string is opened with "?" up front, because skip and take are ints and so
            // are always appended. A null BaseUrl gives an empty prefix and a relative URL. A
            // trailing slash is trimmed so the path does not start with a double slash.
            urlBuilder_.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append("/tenants/{tenantid}/tenant-sso-methods?");
            // Percent-escapes the tenant id so reserved characters cannot change the path; for
            // example "a b/c" becomes "a%20b%2Fc".
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            // Numbers are formatted with the invariant culture, so the query reads the same on any
            // machine locale. Each parameter ends with "&".
            urlBuilder_.Append(System.Uri.EscapeDataString("skip") + "=").Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(System.Uri.EscapeDataString("take") + "=").Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // Drops the last "&". With BaseUrl null, tenantid "t1", skip 0 and take 20, the
            // builder holds "/tenants/t1/tenant-sso-methods?skip=0&take=20&" and becomes
            // "...?skip=0&take=20".
            urlBuilder_.Length--;
            // The client is requested with CancellationToken.None, so the caller's token does not
            // cover client creation; it is first used in SendRequest.
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // If-None-Match is sent only when given. TryAddWithoutValidation adds the
                    // value without the typed header parser's format checks.
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // This overload receives the StringBuilder while the URL can still be changed;
                    // the string is taken only after it returns.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative URL produced when BaseUrl is null as
                    // well as an absolute one.
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // Second hook, called with the final URL string after RequestUri is set.
                    PrepareRequest(client_, request_, url_);

                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // Builds one header dictionary from the response headers and then the
                        // content headers. On a duplicate key the content header overwrites the
                        // response header. The same dictionary is passed to deserialization and to
                        // every thrown ApiException.
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Runs the response hook before the status is examined, so it sees error
                        // responses as well as successes.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            // On 200 the body is read as a paged collection and only the
                            // deserialized object is returned; the raw text stays in
                            // objectResponse_.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.PagedCollectionOfTenantSsoMethod>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            // A 400 body is parsed as a validation error response. Both the raw
                            // text and the parsed object go into the thrown exception.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 402)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment required.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            // 403 expects no typed body, so the raw text is read and an empty
                            // string is used when there is no content.
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Forbidden.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not found.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 409)
                        {
                            // 409 carries a typed conflict body, surfaced through
                            // ApiException<HttpStatus409Conflict>.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 429)
                        {
                            // 429 is parsed into its own error type so callers can tell rate
                            // limiting apart from other failures.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal server error.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != 200 && status_ != 204)
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("An unexpected response was received (" + ((int)response_.StatusCode).ToString() + ").", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        // Reached only on 204, so callers of this method must handle a null
                        // result.
                        return null;
                    }
                    finally
                    {
                        // The response is disposed whether the method returns or throws. Every
                        // exception above is built from text and objects already read out of it.
                        if (response_ != null)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Creates an SSO method for a tenant by POSTing body as JSON; returns the created item on
        /// 201 and null on 204.
        /// </summary>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.TenantSsoMethod> CreateTenantSsoMethodAsync(Velnelin.Cloud.App.Public.Model.CreateTenantSsoMethodRequest body, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if(tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            // Unlike the list method, the client is awaited before the URL is built, but it is
            // still requested without the caller's token.
            var httpClient_ = await CreateHttpClientAsync(System.Threading.CancellationToken.None).ConfigureAwait(false);
            var urlBuilder_ = new System.Text.StringBuilder();
            // No query string here, so the URL needs no trailing-separator trim.
            urlBuilder_.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "")).Append("/tenants/{tenantid}/tenant-sso-methods");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // Correlation and idempotency ids are optional headers, each sent only when
                    // the caller passes a value.
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-idempotent-id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    // Serializes body with the client's shared settings. A null body is not
                    // rejected here and is serialized as JSON null.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    var content_ = new System.Net.Http.StringContent(json_);
                    // The content type is set explicitly to application/json on the body content,
                    // replacing StringContent's default text type.
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // Same two-stage hook order as the list call: first with the builder, then
                    // with the final string once RequestUri is set.
                    PrepareRequest(httpClient_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    PrepareRequest(httpClient_, request_, url_);

                    var response_ = await SendRequest(httpClient_, request_, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // Response and content headers are merged the same way as in the list
                        // call, with content headers winning on duplicate keys.
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(httpClient_, response_);

                        var status_ = (int)response_.StatusCode;
                        // 201 is the success code for creation. The created item is deserialized
                        // and returned.
                        if (status_ == 201)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.TenantSsoMethod>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 402)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment required.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            // Unlike the list call, a 403 without content passes null rather than
                            // an empty string as the response text.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Forbidden.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            // 404 likewise passes null response text when there is no content.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not found.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 409)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 429)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // 500 carries a typed server-error body that callers can inspect
                            // through the generic exception.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal server error.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != 201 && status_ != 204)
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("An unexpected response was received.", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        // Reached only on 204, so a null return means no content was sent back,
                        // not a failure.
                        return null;
                    }
                    finally
                    {
                        // Disposes the response after the result or exception has been built from
                        // it.
                        if (response_ != null)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
            }
        }
    }
}

#pragma warning restore 1591
