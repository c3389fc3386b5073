/*
 * Fetches one page of a patient's setup history for a module group from a tenant-scoped HTTP
 * endpoint, and returns the parsed page or throws. The method fills a URL template with the path
 * values and appends skip and take as query parameters. It then sends a request, with optional
 * headers from if_None_Match and x_Api_Version, through the base class helpers
 * CreateHttpClientAsync, PrepareRequest, SendRequest and ReadObjectResponseAsync. Each recognised
 * status maps to its own ApiException variant, which carries the raw text, the merged headers and,
 * where a body type is given, the parsed error object.
 */
namespace Velnelin.Cloud.App.ApiClient
{
    using Velnelin.Cloud.App.Public.Model;
    using Velnelin.Cloud.Common.Public;
    using Velnelin.Cloud.Common.Public.Model;
    using System = global::System;

    public partial class VelnelinCloudAppApiClient : ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>Returns the historical list of setups applied to the provided patient id for the provided module group id.</summary>
        /// <returns>OK</returns>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfPatientSetup> GetPatientSetupsAsync(int legacyPatientId, int moduleGroup, string tenantid, int skip, int take, string if_None_Match = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only tenantid is checked here because it is the only reference-type path value; the
            // int parameters cannot be null and the header parameters are optional.
            if (tenantid == null)
                throw new System.ArgumentNullException(StringTable.Get(14));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(13172));
            // Path values are formatted with the invariant culture and then percent-escaped before
            // they replace their placeholders, so a value cannot add extra path segments.
            urlBuilder_.Replace(StringTable.Get(4738), System.Uri.EscapeDataString(ConvertToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace(StringTable.Get(13360), System.Uri.EscapeDataString(ConvertToString(moduleGroup, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace(StringTable.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            // Each query pair is written with a trailing "&". The next steps rely on this, so
            // every appended pair must keep that form.
            urlBuilder_.Append(System.Uri.EscapeDataString(StringTable.Get(1122))).Append("=").Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(System.Uri.EscapeDataString(StringTable.Get(1146))).Append("=").Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            System.Text.StringBuilder builder_24_ = urlBuilder_;
            int length_ = builder_24_.Length;
            // Dropping the last character removes the final "&". For example,
            // "...?skip=0&take=20&" becomes "...?skip=0&take=20". Because take is always appended,
            // this always removes an "&" and never part of a value.
            builder_24_.Length = length_ - 1;

            var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // A header is added only when the caller supplied a value.
                    // TryAddWithoutValidation skips header-format checks, so the value is sent as
                    // given.
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation(StringTable.Get(184), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation(StringTable.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new System.Net.Http.HttpMethod(StringTable.Get(244));
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(StringTable.Get(254)));

                    // This overload receives the still-editable StringBuilder, so it can change
                    // the URL before it is turned into a string.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative URL produced when BaseUrl is null.
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // This second hook runs after RequestUri is set and sees the final URL string.
                    PrepareRequest(client_, request_, url_);

                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // Response headers and content headers are merged into one dictionary.
                        // When a key appears in both, the content header value overwrites the
                        // response header value.
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before the status is inspected, so it sees every
                        // response, including error responses.
                        ProcessResponse(client_, response_);

                        // The numeric status is compared as its decimal string against the table
                        // entries.
                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == StringTable.Get(314))
                        {
                            // On the success status, the body is deserialized into the page model
                            // and returned.
                            var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfPatientSetup>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == StringTable.Get(278))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ResourceErrorResponse<ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new ApiException<ResourceErrorResponse<ModelValidationError>>(StringTable.Get(288), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == StringTable.Get(324))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new ApiException<HttpStatus402Error>(StringTable.Get(334), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == StringTable.Get(362))
                        {
                            // When there is no content, the exception gets an empty string as its
                            // response text.
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(StringTable.Get(372), (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == StringTable.Get(394))
                        {
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(StringTable.Get(404), (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == StringTable.Get(426))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new ApiException<HttpStatus409Conflict>(StringTable.Get(436), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == StringTable.Get(456))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new ApiException<HttpStatus429TooManyRequestsError>(StringTable.Get(466), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == StringTable.Get(504))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new ApiException<HttpStatus500Error>(StringTable.Get(514), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != StringTable.Get(314) && status_ != StringTable.Get(560))
                        {
                            // Unlike the branches above, missing content here yields null text,
                            // not an empty string.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(StringTable.Get(570) + ((int)response_.StatusCode).ToString() + StringTable.Get(684), (int)response_.StatusCode, responseText_, headers_, null);
                        }

                        // This is reached only for the one status excluded by the check above, and
                        // it returns null to the caller.
                        return default;
                    }
                    finally
                    {
                        // The response is disposed on every path out of the try, including after
                        // it has been read and after any exception has been thrown.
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
