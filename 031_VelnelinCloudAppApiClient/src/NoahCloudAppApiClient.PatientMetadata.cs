// ReSharper disable UnusedParameter.Local

namespace Velnelin.Cloud.App.ApiClient
{
    using System = global::System;

    public partial class NoahCloudAppApiClient : Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <summary>Get patient metadata</summary>
        /// <param name="tenantid">
        /// Unique identifier of the relevant Noah tenant
        /// Example: 00000000-0000-0000-0000-000000000000
        /// </param>
        /// <param name="patientId">
        /// On duplicate [POST] requests returns the resource representation of the existing resource
        /// Example: 00000000-0000-0000-0000-000000000000
        /// </param>
        /// <param name="x_Correlation_ID">
        /// Client generated value that is returned in responses and included in log entries. Clients should use different 
        /// values for each request, including retries of the original request.
        /// </param>
        /// <param name="if_None_Match">
        /// Weak entity tags. Indicates that the client has a stored copy of an entity matching one of the listed ETags. When 
        /// this header is present, API operations and methods should check the current ETag(s) for the resource and return 
        /// status 304 "Not Modified" and an empty entity body if the ETag(s) are a match. Otherwise process the request as if 
        /// this header was not sent.
        /// </param>
        /// <param name="x_Api_Version">
        /// API version number. Service must return a 400-Bad Request if the requested version is not valid or 
        /// unsupported&lt;/value&gt;
        /// </param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Get patient metadata</returns>
        /// <exception cref="Common.Public.Model.ApiException">A client side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<PagedCollectionOfPatientMetadata> GetPatientMetadataListAsync(
            System.Guid patientId,
            int? skip,
            int? take,
            string tenantid,
            string x_Correlation_ID,
            string if_None_Match,
            string x_Api_Version,
            System.Threading.CancellationToken cancellationToken
    )
        {
            // tenantid is the only argument checked for null, because it is always sent as a
            // header; the other string arguments are optional and their headers are skipped when
            // null.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/patients/{patientId}/metadata");
            // The Guid is formatted with the invariant culture and escaped before it replaces the
            // placeholder, so the path segment is the same on every machine.
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            // The query string is always started, and both skip and take are always appended,
            // whether or not the caller passed values.
            urlBuilder_.Append('?');
            // Each name=value pair ends with "&", so the pairs can be appended one after another
            // without checking whether they come first.
            urlBuilder_.Append(System.Uri.EscapeDataString("skip")).Append("=").Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(System.Uri.EscapeDataString("take")).Append("=").Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // Dropping the last character removes the trailing "&"; for skip=10 and take=20 the
            // URL ends "metadata?skip=10&take=20&" before this step and "metadata?skip=10&take=20"
            // after it.
            urlBuilder_.Length--;

            // The client comes from the base class and is awaited before the request is built, so
            // cancellation can stop the call before anything is sent.
            var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // The request message is disposed when this block exits, whether the method
                // returns or throws.
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // TryAddWithoutValidation adds the header without the framework's format
                    // checks on header values, so the tenant string is passed through as given.
                    request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    // The if-none-match value lets the server answer a conditional GET; a 304 is
                    // not one of the handled codes below, so it ends in the generic
                    // unexpected-status exception.
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("if-none-match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    // The Accept header asks for JSON, which matches the deserialization used for
                    // the typed responses below.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // PrepareRequest runs once while the URL is still a StringBuilder, so an
                    // override can still edit the URL; edits made after ToString would not reach
                    // the request.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path produced when BaseUrl is null
                    // as well as a full absolute URL.
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                    // The second PrepareRequest call sees the final URL string after RequestUri
                    // has been set on the request.
                    PrepareRequest(client_, request_, url_);
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    // The response is disposed in the finally block below whenever this flag is
                    // true, which covers both the return paths and the throw paths.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied into a dictionary keyed by header name so
                        // they can be passed to ReadObjectResponseAsync and to every exception
                        // thrown below.
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            // Content headers such as Content-Type are merged into the same
                            // dictionary; if a name appears in both sets, the content header's
                            // value replaces the response header's value.
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse is called after the headers are captured and before the
                        // status code is examined.
                        ProcessResponse(client_, response_);

                        // The status code is compared as its decimal string, for example
                        // HttpStatusCode.NotFound becomes "404".
                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == "200")
                        {
                            // For 200 the body is deserialized into the paged collection and only
                            // the parsed object is returned; the raw text is discarded.
                            var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfPatientMetadata>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }

                        if (status_ == "400")
                        {
                            // A 400 body is parsed into a list of validation errors, and the
                            // exception carries both the raw text and the parsed object so callers
                            // can see which fields failed.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad Request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        // 402, 409, 429 and 500 follow the same pattern as 400: the body is read
                        // into the model type for that status and then wrapped in a typed
                        // ApiException.
                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment Required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        if (status_ == "403")
                        {
                            // 403 and 404 have no model type, so only the raw body text is kept; a
                            // missing content object gives an empty string here rather than null.
                            var responseText_ = (response_.Content == null) ?
                                string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException("Forbidden", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        if (status_ == "404")
                        {
                            var responseText_ = (response_.Content == null) ?
                                string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException("Not Found", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        if (status_ == "409")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal Server Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        // Any status not handled above, apart from 204, throws with the code in
                        // the message, for example "The HTTP status code of the response was not
                        // expected (503)."; a missing body gives null text here.
                        if (status_ != "200" && status_ != "204")
                        {
                            var responseText_ = (response_.Content == null) ?
                                null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        // Only a 204 reaches this line, because a 200 has already returned; the
                        // caller receives null instead of a collection.
                        return null;
                    }
                    finally
                    {
                        // Because this finally block runs after each throw statement has built its
                        // exception, the body text has already been read into the exception before
                        // the response is disposed.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
            }
        }

        /// <summary>Update patient metadata</summary>
        /// <param name="tenantid">
        /// Unique identifier of the relevant Noah tenant
        /// Example: 00000000-0000-0000-0000-000000000000
        /// </param>
        /// <param name="patientId">
        /// On duplicate [POST] requests returns the resource representation of the existing resource
        /// Example: 00000000-0000-0000-0000-000000000000
        /// </param>
        /// <param name="id">patient metadata ID</param>
        /// <param name="body">message body</param>
        /// <param name="x_Correlation_ID">
        /// Client generated value that is returned in responses and included in log entries. Clients should use different 
        /// values for each request, including retries of the original request.
        /// </param>
        /// <param name="if_Match">
        /// The version of the resource. Used to prevent updating a resource that has since been modified. If the supplied ETag 
        /// does not match that of the current resource, a 409 Conflict response should be returned. If the ETag header is not 
        /// present, the server should process the request as normal.
        /// </param>
        /// <param name="x_Api_Version">
        /// API version number. Service must return a 400-Bad Request if the requested version is not valid or 
        /// unsupported&lt;/value&gt;
        /// </param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Update patient metadata</returns>
        /// <exception cref="Common.Public.Model.ApiException">A client side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.PatientMetadata> PutPatientMetadataAsync(
            System.Guid patientId,
            System.Guid id,
            Velnelin.Cloud.App.Public.Model.UpdatePatientMetadataRequest body,
            string tenantid,
            string x_Correlation_ID,
            string x_Idempotent_ID,
            string if_Match,
            string x_Api_Version,
            System.Threading.CancellationToken cancellationToken)
        {
            // As in the list call, a null tenantid fails before any client is created or any
            // request is sent.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            // This path has two placeholders, and both are filled in the steps that follow before
            // the URL is used.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/patients/{patientId}/metadata/{id}");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            // The patient Guid is escaped and formatted with the invariant culture, the same way
            // as in the list call.
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            // The metadata id fills the last path segment; for example, two zero Guids give
            // "/patients/00000000-0000-0000-0000-000000000000/metadata/00000000-0000-0000-0000-000000000000".
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // The body is serialized with Newtonsoft's default settings; a null body is
                // serialized as the JSON literal null and sent as-is.
                var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body));
                // The content type is set explicitly to application/json in place of the
                // text/plain type that StringContent sets by default.
                content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // The tenant is again sent only as a header, and it is the only header that is
                    // always present.
                    request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    // The x-idempotent-id header is added only when the caller supplies a value.
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-idempotent-id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    // if-match carries the caller's ETag so the server can reject the update when
                    // the stored resource has changed; the server's conflict response is handled
                    // by the 409 branch below.
                    if (if_Match != null)
                        request_.Headers.TryAddWithoutValidation("if-match", ConvertToString(if_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    // The method and the JSON Accept header are set before PrepareRequest runs, so
                    // overrides of PrepareRequest see the final verb and headers.
                    request_.Method = new System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    // The serialized body is attached before both PrepareRequest calls, so the
                    // hooks can inspect or replace it.
                    request_.Content = content_;
                    // The same two-stage PrepareRequest order as in the list call applies here:
                    // first with the builder, then with the finished URL string.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                    PrepareRequest(client_, request_, url_);
                    // SendRequest is awaited with the caller's token, so cancellation also covers
                    // sending the request and receiving the response.
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The response and content headers are gathered exactly as in the list
                        // call, with content headers overriding any duplicate names.
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // For 200 the server's copy of the updated metadata is deserialized and
                        // returned.
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.PatientMetadata>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }

                        if (status_ == "400")
                        {
                            // Validation failures on the update body come back as 400 and are
                            // surfaced with both the parsed errors and the raw text.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad Request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment Required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        if (status_ == "403")
                        {
                            var responseText_ = (response_.Content == null) ?
                                string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException("Forbidden", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        if (status_ == "404")
                        {
                            var responseText_ = (response_.Content == null) ?
                                string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException("Not Found", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        if (status_ == "409")
                        {
                            // The 409 branch is the path a rejected if-match ETag takes, producing
                            // an exception that carries the parsed conflict model.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal Server Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }

                        // Any other status except 204 ends here with a generic exception that
                        // includes the numeric code.
                        if (status_ != "200" && status_ != "204")
                        {
                            var responseText_ = (response_.Content == null) ?
                                null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        // A 204 from the update returns null, so callers must handle a missing
                        // PatientMetadata even when the update succeeds.
                        return null;
                    }
                    finally
                    {
                        // The response is disposed on every exit from the inner try block; the
                        // request and its attached content are then disposed by the using block
                        // around it.
                        if (disposeResponse_)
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
