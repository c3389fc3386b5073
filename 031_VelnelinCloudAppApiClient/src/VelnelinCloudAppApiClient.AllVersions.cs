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
                throw new System.ArgumentNullException(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(14));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(14670));
            urlBuilder_.Replace(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(14752))).Append(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(1134)).Append(System.Uri.EscapeDataString(ConvertToString(code, System.Globalization.CultureInfo.InvariantCulture))).Append(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(1140));
            urlBuilder_.Length--;

            var client_ = CreateHttpClientAsync(CancellationToken.None).Result;
            try
            {
                using (var request_ = new HttpRequestMessage())
                {
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(184), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new HttpMethod(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(244));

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
                        if (status_ == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(314))
                        {
                            return;
                        }
                        else
                        if (status_ == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(456))
                        {
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(334), (int)response_.StatusCode, responseText_, headers, null);
                        }
                        else
                        if (status_ == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(278))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ResourceErrorResponse<ModelValidationError>>(response_, headers).ConfigureAwait(false);
                            throw new ApiException<ResourceErrorResponse<ModelValidationError>>(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(288), (int)response_.StatusCode, objectResponse_.Text, headers, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(324))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus402Error>(response_, headers).ConfigureAwait(false);
                            throw new ApiException<HttpStatus402Error>(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(334), (int)response_.StatusCode, objectResponse_.Text, headers, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(362))
                        {
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(372), (int)response_.StatusCode, responseText_, headers, null);
                        }
                        else
                        if (status_ == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(394))
                        {
                            var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(404), (int)response_.StatusCode, responseText_, headers, null);
                        }
                        else
                        if (status_ == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(426))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus409Conflict>(response_, headers).ConfigureAwait(false);
                            throw new ApiException<HttpStatus409Conflict>(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(436), (int)response_.StatusCode, objectResponse_.Text, headers, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(504))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<HttpStatus500Error>(response_, headers).ConfigureAwait(false);
                            throw new ApiException<HttpStatus500Error>(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(514), (int)response_.StatusCode, objectResponse_.Text, headers, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(314) && status_ != MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(560))
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(570) + status_ + MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(684), (int)response_.StatusCode, responseText_, headers, null);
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
