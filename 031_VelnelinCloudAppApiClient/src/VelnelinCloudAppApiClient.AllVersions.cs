using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Velnelin.Cloud.Common.Public;
using Velnelin.Cloud.Common.Public.Model;
using System.Runtime.CompilerServices;

namespace Velnelin.Cloud.App.ApiClient
{
    public partial class VelnelinCloudAppApiClient : ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <param name="tenantid">the tenant id of the request.</param>
        /// <param name="if_None_Match">the ETag of the resource.</param>
        /// <param name="x_Api_Version">the API version to which the request is made.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task GetAllVersionsAsync(string tenantid, int code, string if_None_Match, string x_Api_Version, CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException(StringTable.Get(14));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(14670));
            urlBuilder_.Replace(StringTable.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(StringTable.Get(14752))).Append(StringTable.Get(1134)).Append(System.Uri.EscapeDataString(ConvertToString(code, System.Globalization.CultureInfo.InvariantCulture))).Append(StringTable.Get(1140));
            urlBuilder_.Length--;

            var client_ = CreateHttpClientAsync(CancellationToken.None).Result;
            try
            {
                using (var request_ = new HttpRequestMessage())
                {
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation(StringTable.Get(184), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation(StringTable.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new HttpMethod(StringTable.Get(244));

                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                    PrepareRequest(client_, request_, url_);

                    using (var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false))
                    {
                        var headers = System.Linq.Enumerable.ToDictionary(response_.Headers, h => h.Key, h => h.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item in response_.Content.Headers)
                                headers[item.Key] = item.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == StringTable.Get(314))
                        {
                            return;
                        }
                        else
                        if (status_ == StringTable.Get(456))
                        {
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(StringTable.Get(334), (int)response_.StatusCode, responseText_, headers, null);
                        }
                        else
                        if (status_ == StringTable.Get(278))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ResourceErrorResponse<ModelValidationError>>(response_, headers).ConfigureAwait(false);
                            throw new ApiException<ResourceErrorResponse<ModelValidationError>>(StringTable.Get(288), (int)response_.StatusCode, objectResponse_.Text, headers, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == StringTable.Get(324))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus402Error>(response_, headers).ConfigureAwait(false);
                            throw new ApiException<HttpStatus402Error>(StringTable.Get(334), (int)response_.StatusCode, objectResponse_.Text, headers, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == StringTable.Get(362))
                        {
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(StringTable.Get(372), (int)response_.StatusCode, responseText_, headers, null);
                        }
                        else
                        if (status_ == StringTable.Get(394))
                        {
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(StringTable.Get(404), (int)response_.StatusCode, responseText_, headers, null);
                        }
                        else
                        if (status_ == StringTable.Get(426))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus409Conflict>(response_, headers).ConfigureAwait(false);
                            throw new ApiException<HttpStatus409Conflict>(StringTable.Get(436), (int)response_.StatusCode, objectResponse_.Text, headers, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == StringTable.Get(504))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus500Error>(response_, headers).ConfigureAwait(false);
                            throw new ApiException<HttpStatus500Error>(StringTable.Get(514), (int)response_.StatusCode, objectResponse_.Text, headers, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != StringTable.Get(314) && status_ != StringTable.Get(560))
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(StringTable.Get(570) + status_ + StringTable.Get(684), (int)response_.StatusCode, responseText_, headers, null);
                        }

                        return;
                    }
                }
            }
            finally
            {
            }
        }
    }
}
