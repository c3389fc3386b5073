/*
 * Lists a patient's treatment sessions one page at a time by building a GET request, sending it,
 * and turning the HTTP status into either a result or an exception. The URL is built in a
 * StringBuilder from BaseUrl, a path template and escaped query pairs. The inherited hooks
 * PrepareRequest and ProcessResponse let the base class adjust the request before it is sent and
 * see the response before its status is checked. Response and content headers are merged into one
 * dictionary that each status exception carries. A 200 body is deserialized into the paged
 * collection, a 204 returns the type's default value, and other codes throw.
 */
namespace Velnelin.Cloud.App.ApiClient
{
    #pragma warning disable 1591

    public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>Gets a paged listing of the treatment sessions of a patient.</summary>
        public async System.Threading.Tasks.Task<PagedCollectionOfSession> GetSessionsAsync(System.Guid patientId, int skip, int take, string tenantid, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // Only tenantid is checked for null. patientId, skip and take are value types, and a
            // null for either header argument simply leaves that header off.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlzs = new System.Text.StringBuilder();
            urlzs.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/patients/{patientId}/sessions?");
            // The Guid is formatted with the invariant culture, escaped, and substituted for the
            // placeholder in the text built so far.
            urlzs.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            // Each query pair is written as escaped name, '=', escaped value and '&'.
            // EscapeDataString percent-encodes the '$' in the next two names.
            urlzs.Append(System.Uri.EscapeDataString("tenantid")).Append('=').Append(System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            // The invariant culture keeps numbers free of locale formatting. With skip 0 and take
            // 20, the builder ends in "&%24skip=0&%24take=20&" before the trim.
            urlzs.Append(System.Uri.EscapeDataString("$skip")).Append('=').Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            urlzs.Append(System.Uri.EscapeDataString("$take")).Append('=').Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
            // Drops the trailing '&' left by the last query pair, so skip 0 and take 20 end the
            // URL with the take value rather than an '&'. The '?' in the template always stays,
            // since the query pairs are always appended.
            urlzs.Length--;
            
            // The client is fetched without the caller's token, so cancellationToken takes effect
            // only from SendRequest onward.
            var client = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            // The using disposes the request when the method returns or throws.
            using (var request = new System.Net.Http.HttpRequestMessage())
            {
                // TryAddWithoutValidation sends the value exactly as given, without header-format
                // checks.
                if (if_None_Match != null)
                    request.Headers.TryAddWithoutValidation("if-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                request.Method = new System.Net.Http.HttpMethod("GET");
                request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                
                PrepareRequest(client, request, urlzs);

                var url = urlzs.ToString();
                request.RequestUri = new System.Uri(url, System.UriKind.RelativeOrAbsolute);

                PrepareRequest(client, request, url);

                // This is the only call that receives the caller's cancellationToken.
                var response = await SendRequest(client, request, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Response headers are copied first. Content headers are then written through
                    // the indexer, so a name already present is overwritten instead of throwing as
                    // Add would.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response.Content != null && response.Content.Headers != null)
                    {
                        foreach (var item_ in response.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    // This hook runs before the status check, so it sees error responses as well
                    // as successes.
                    ProcessResponse(client, response);

                    // The status is compared as text of its integer value; for example, NotFound
                    // becomes "404".
                    var status_ = ((int)response.StatusCode).ToString();
                    if (status_ == "200")
                    {
                        // Only the parsed object is returned; the raw text read with it is
                        // discarded.
                        var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfSession>(response, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "400")
                    {
                        // The 400 body is parsed as a resource error response of validation
                        // errors. The exception carries the status code, raw text, headers and
                        // parsed object.
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Please obtain an error code and try your request again, this situation should be temporary. (The application request is invalid due to a die problem error.)", (int)response.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "402")
                    {
                        // Codes 402, 409, 429 and 500 follow the same pattern, each with its own
                        // error model type.
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment Required. (The application attempted to submit a valid update, but was kxchoed back to a previous state due to the record being busy with other updates)", (int)response.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "403")
                    {
                        // Codes 403 and 404 are not parsed. The raw body is kept as a string, or
                        // an empty string when there is no content.
                        var responseData_ = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("Forbidden. (The application attempted to query or update a protected resource that was forbidden according to the application server's local rules", (int)response.StatusCode, responseData_, headers_, null);
                    }
                    else
                    if (status_ == "404")
                    {
                        var responseData_ = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not Found. (The application referenced a resource with an identifier that was not found in the application server's under management repository of items)", (int)response.StatusCode, responseData_, headers_, null);
                    }
                    else
                    if (status_ == "409")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict. (The application attempted to submit a valid update, but the repository wide version does not match or some other repository wide constraint was violated on update.)", (int)response.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "429")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests. (The application is being throttled because it is querying api to frequently.)", (int)response.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "500")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Please obtain an error code and try your request again, this situation should be temporary. (The application attempted to query or update a protected resource but encountered an error on the application server", (int)response.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ != "200" && status_ != "204")
                    {
                        // This branch catches any code not listed above except 204, since 200 was
                        // already handled. Missing content here gives null rather than the empty
                        // string used for 403 and 404.
                        var responseData_ = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response.StatusCode + ").", (int)response.StatusCode, responseData_, headers_, null);
                    }
                    
                    // Only a 204 response reaches this line.
                    return default(PagedCollectionOfSession);
                }
                finally
                {
                    // The finally block disposes the response on every path, including thrown
                    // exceptions, after any body has been read.
                    if (response != null) 
                        response.Dispose();
                }
            }
        }
    }
}

#pragma warning restore  1591
