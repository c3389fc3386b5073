/*
 * Lists manufacturers (makes) one page at a time through an HTTP GET, as one member of a larger
 * API client class. The method builds the request URL with skip and take as query values and adds
 * optional If-None-Match and X-Api-Version headers. It hands the request to PrepareRequest hooks,
 * then to SendRequest and ProcessResponse. It then maps the numeric status either to a
 * deserialized page or to a typed ApiException carrying the body text and the merged headers.
 * Status 204 returns the default value, which is null.
 */
namespace Velnelin.Cloud.App.ApiClient
{
    using Velnelin.Cloud.Common.Public;
    using Velnelin.Cloud.Common.Public.Model;
    using Velnelin.Cloud.App.Public.Model;

    public partial class VelnelinCloudAppApiClient : ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>Get a paginated collection of Makes / Manufacturers</summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus402Error>">Failed Validation</exception>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>">Failed Validation</exception>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus409Conflict>">Conflict</exception>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus429TooManyRequestsError>">Rate limit exceeded</exception>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus500Error>">Server Error</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfManufacturer> GetAllAsync(
            string? if_None_Match,
            int skip,
            int take,
            string? x_Api_Version,
            System.Threading.CancellationToken cancellationToken)
        {
            var __pathBuilder = new System.Text.StringBuilder();
            __pathBuilder.Append((BaseUrl != null ? BaseUrl.TrimEnd(new System.Char[] { '/' }) : "")).Append("/v{version}/makes-manufacturers");
            __pathBuilder.Append("?");
            // Both values are formatted with the invariant culture so digits never pick up
            // locale-specific characters, and each name and value is URL-escaped.
            __pathBuilder.Append(System.Uri.EscapeDataString("skip") + "=").Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            __pathBuilder.Append(System.Uri.EscapeDataString("take") + "=").Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            // Every query pair ends with "&", so this drops the last one. For example, skip=20 and
            // take=10 give "?skip=20&take=10" rather than a URL ending in "&".
            __pathBuilder.Length--;

            // The client is fetched synchronously and with no cancellation. The caller's token is
            // first observed by the send below.
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                using (var __httpRequest = new System.Net.Http.HttpRequestMessage())
                {
                    // Headers are added only when supplied; a null argument leaves the header out
                    // of the request entirely.
                    if (if_None_Match != null)
                    {
                        __httpRequest.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    if (x_Api_Version != null)
                    {
                        __httpRequest.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    
                    __httpRequest.Method = new System.Net.Http.HttpMethod("GET");
                    __httpRequest.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    // This overload gets the builder before the URL is turned into a string, so
                    // any edits it makes to the path or query end up in the final URI.
                    PrepareRequest(client_, __httpRequest, __pathBuilder);
                    var url_ = __pathBuilder.ToString();
                    // RelativeOrAbsolute accepts both an absolute BaseUrl and the relative path
                    // produced when BaseUrl is null.
                    __httpRequest.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // The second hook sees the finished URL string after RequestUri has been set.
                    PrepareRequest(client_, __httpRequest, url_);

                    var __response = await SendRequest(client_, __httpRequest, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // Response and content headers are merged into one dictionary passed to
                        // every exception. A content header with the same key overwrites the
                        // response header.
                        var headers_ = System.Linq.Enumerable.ToDictionary(__response.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (__response.Content != null && __response.Content.Headers != null)
                        {
                            foreach (var item_ in __response.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before any status handling, so it sees every
                        // response, including errors.
                        ProcessResponse(client_, __response);
                        
                        // The status is compared as a decimal string, so 200 becomes "200" for the
                        // checks below.
                        var status_ = ((int)__response.StatusCode).ToString();
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfManufacturer>(__response, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == "400")
                        {
                            // Status 400 carries a structured validation error body, which is
                            // deserialized and attached to the thrown exception along with the raw
                            // text.
                            var objectResponse_ = await ReadObjectResponseAsync<ResourceErrorResponse<ModelValidationError>>(__response, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<ResourceErrorResponse<ModelValidationError>>("Failed Validation", ((int)__response.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus402Error>(__response, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus402Error>("Failed Validation", ((int)__response.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "403")
                        {
                            // For 403 the body is kept as raw text. Missing content yields an
                            // empty string here, whereas the fallback branch below yields null.
                            string? responseData_ = __response.Content == null ? string.Empty : await __response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Client is not authorized to access this resource.", ((int)__response.StatusCode), responseData_, headers_, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            string? responseData_ = __response.Content == null ? string.Empty : await __response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not Found", ((int)__response.StatusCode), responseData_, headers_, null);
                        }
                        else
                        if (status_ == "409")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus409Conflict>(__response, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus409Conflict>("Conflict", ((int)__response.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus429TooManyRequestsError>(__response, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus429TooManyRequestsError>("Rate limit exceeded", ((int)__response.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus500Error>(__response, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<HttpStatus500Error>("Server Error", ((int)__response.StatusCode), objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != "200" && status_ != "204")
                        {
                            string? responseData_ = __response.Content == null ? null : await __response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)__response.StatusCode + ").", ((int)__response.StatusCode), responseData_, headers_, null);
                        }
                        
                        // Reached only for 204, so callers must handle a null page.
                        return default(PagedCollectionOfManufacturer);
                    }
                    finally
                    {
                        // The response is disposed whether the method returns or throws, after its
                        // body has been read into the result or the exception.
                        if (__response != null) __response.Dispose();
                    }
                }
            }
            finally
            {
            }
        }
    }
}
