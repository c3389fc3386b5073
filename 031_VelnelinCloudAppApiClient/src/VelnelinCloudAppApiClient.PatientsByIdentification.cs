/*
 * Fetches one page of patients that match an identification value for a tenant and manufacturer
 * code, and maps the response status to a result or a typed exception. The arguments flow into a
 * StringBuilder URL whose path tokens are replaced and whose query parameters are appended. The
 * URL then goes into an HttpRequestMessage with optional headers, which passes through
 * PrepareRequest, SendRequest and ProcessResponse. Finally ReadObjectResponseAsync or a plain text
 * read handles the body. The response is disposed in the finally block, so any body must be read
 * before the method leaves.
 */
namespace Velnelin.Cloud.App.ApiClient
{
    using System = global::System;
    public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
		/// <summary>
		/// Returns the deserialized page for the first compared status, default for one other
		/// listed status, and throws ApiException otherwise. skip and take are passed through
		/// unchecked, so their valid range is left to the server.
		/// </summary>
		public async System.Threading.Tasks.Task<PagedCollectionOfPatient> GetPatientCollectionAsync(int manufacturerCode, string tenantid, string identification, int skip, int take, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException(StringTable.Get(14));
    
            if (identification == null)
                throw new System.ArgumentNullException(StringTable.Get(11208));
    
            var urlBuilder_ = new System.Text.StringBuilder();
            // A trailing slash on BaseUrl is trimmed so the appended path does not produce a
            // doubled separator. A null BaseUrl yields a relative path, which the later
            // RelativeOrAbsolute Uri construction accepts.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(11240));
            // Path tokens are replaced with escaped values formatted with the invariant culture,
            // so the URL does not vary with the caller's locale settings.
            urlBuilder_.Replace(StringTable.Get(9086), System.Uri.EscapeDataString(ConvertToString(manufacturerCode, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace(StringTable.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            // Each query parameter is appended as an escaped name, a joiner string, the escaped
            // value and a trailing separator. identification is escaped, so reserved characters in
            // it cannot split the query.
            urlBuilder_.Append(System.Uri.EscapeDataString(StringTable.Get(11208)) + StringTable.Get(1134)).Append(System.Uri.EscapeDataString(ConvertToString(identification, System.Globalization.CultureInfo.InvariantCulture))).Append(StringTable.Get(1140));
            urlBuilder_.Append(System.Uri.EscapeDataString(StringTable.Get(1122)) + StringTable.Get(1134)).Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append(StringTable.Get(1140));
            urlBuilder_.Append(System.Uri.EscapeDataString(StringTable.Get(1146)) + StringTable.Get(1134)).Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append(StringTable.Get(1140));
            // Removes the final character of the builder, trimming the separator appended after
            // take. All three parameters are always appended, so that separator is always present.
            urlBuilder_.Length--;
    
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                // Optional headers are added without validation only when supplied, so a null
                // value omits the header instead of sending an empty one.
                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Get(184), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
    
                request_.Method = new System.Net.Http.HttpMethod(StringTable.Get(244));
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(StringTable.Get(254)));
                
                // The builder overload runs first, while the URL can still be edited, and url_ is
                // built from the builder afterwards. The string overload runs after RequestUri is
                // set and only sees the final URL.
                PrepareRequest(client_, request_, urlBuilder_);
                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                PrepareRequest(client_, request_, url_);
    
                var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Response and content headers are merged into one dictionary that is handed
                    // to every result reader and exception. A content header with the same key as
                    // a response header overwrites it.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }
                
                    ProcessResponse(client_, response_);
                
                    // The status code is turned into its decimal string and compared with table
                    // entries in order; the first match decides the outcome.
                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == StringTable.Get(314))
                    {
                        // Deserialization must complete here, before the finally block disposes
                        // the response.
                        var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfPatient>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == StringTable.Get(278))
                    {
                        // Branches with an error model deserialize the body and attach both the
                        // parsed object and the raw text to a generic ApiException, so callers can
                        // catch by model type.
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(StringTable.Get(288), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Get(324))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(StringTable.Get(334), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Get(362))
                    {
                        // Branches without a model read the body as text, using an empty string
                        // when there is no content.
                        var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(372), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == StringTable.Get(394))
                    {
                        var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(404), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == StringTable.Get(426))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(StringTable.Get(436), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Get(456))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(StringTable.Get(466), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Get(504))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(StringTable.Get(514), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ != StringTable.Get(314) && status_ != StringTable.Get(560))
                    {
                        var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(570) + status_ + StringTable.Get(684), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    
                    // Reached only when the status matches entry 560, since every other status
                    // either returned or threw above.
                    return default(PagedCollectionOfPatient);
                }
                finally
                {
                    // Runs on the success return, on every thrown ApiException and on failures
                    // while reading, so the response is released on all paths after SendRequest
                    // returns.
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }
    }

}
