
namespace Velnelin.Cloud.App.ApiClient
{
    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <summary>
        /// Gets the patient's actions
        /// </summary>
        /// <param name="if_None_Match">If-None-Match</param>
        /// <param name="x_Api_Version">X-Api-Version</param>
        /// <returns>OK</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async global::System.Threading.Tasks.Task<PagedCollectionOfAction> GetPatientActionsByPatientIdAsync(int legacyPatientId, string tenantid, int skip, int take, global::System.Collections.Generic.IEnumerable<int> dataTypes, string if_None_Match, string x_Api_Version, global::System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new global::System.ArgumentNullException("tenantid");

            var urlBuilder_ = new global::System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/patients/{legacyPatientId}/actions?");
            urlBuilder_.Replace("{legacyPatientId}", global::System.Uri.EscapeDataString(ConvertToString(legacyPatientId, global::System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", global::System.Uri.EscapeDataString(ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(global::System.Uri.EscapeDataString("skip")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(skip, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(global::System.Uri.EscapeDataString("take")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(take, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            if (dataTypes != null)
            {
                foreach (var item_ in dataTypes)
                {
                    urlBuilder_.Append(global::System.Uri.EscapeDataString("dataTypes")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(item_, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                }
            }
            urlBuilder_.Length--;

            var client_ = CreateHttpClientAsync(global::System.Threading.CancellationToken.None).Result;
            using (var request_ = new global::System.Net.Http.HttpRequestMessage())
            {
                request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture));
                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, global::System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, global::System.Globalization.CultureInfo.InvariantCulture));
                request_.Method = new global::System.Net.Http.HttpMethod("GET");
                request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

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
                    if (status_ == "200")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfAction>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "400")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("A model validation error occurred with your request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "402")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("A payment was required to process the request due to financial hold", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "403")
                    {
                        var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("The API key was incorrect or missing or the authorization type used is not allowed for this resource", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "404")
                    {
                        var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("The requested resource could not be found", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "409")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("An unresolvable state conflict occurred with your request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "429")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("You currently have too many request in progress, wait and try again.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "500")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("A server side error occurred.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ != "200" && status_ != "204")
                    {
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseData_, headers_, null);
                    }

                    return default;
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
