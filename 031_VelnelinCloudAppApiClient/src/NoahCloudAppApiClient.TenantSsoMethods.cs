namespace Velnelin.Cloud.App.ApiClient
{
    using Velnelin.Cloud.Common.Public.Model;
    using Velnelin.Cloud.Common.Public;
    using Velnelin.Cloud.App.Public.Model;
    using System = global::System;

    public partial class NoahCloudAppApiClient : ApiClientBase, INoahCloudAppApiClient
    {
        public async System.Threading.Tasks.Task TenantssomethodAsync(int tenantssomethodid, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException(ProtectedStrings.Get(14));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(ProtectedStrings.Get(14368));
            urlBuilder_.Replace(ProtectedStrings.Get(14490), System.Uri.EscapeDataString(ConvertToString(tenantssomethodid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace(ProtectedStrings.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                if (x_Correlation_ID != null)
                    request_.Headers.TryAddWithoutValidation(ProtectedStrings.Get(764), ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Idempotent_ID != null)
                    request_.Headers.TryAddWithoutValidation(ProtectedStrings.Get(800), ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation(ProtectedStrings.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                request_.Method = new System.Net.Http.HttpMethod(ProtectedStrings.Get(1274));

                PrepareRequest(client_, request_, urlBuilder_);
                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                PrepareRequest(client_, request_, url_);

                var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                try
                {
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    ProcessResponse(client_, response_);

                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == ProtectedStrings.Get(314))
                    {
                        return;
                    }
                    else
                    if (status_ == ProtectedStrings.Get(278))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException(ProtectedStrings.Get(288), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == ProtectedStrings.Get(324))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus402Error>(ProtectedStrings.Get(334), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == ProtectedStrings.Get(362))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException(ProtectedStrings.Get(372), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == ProtectedStrings.Get(394))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException(ProtectedStrings.Get(404), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == ProtectedStrings.Get(426))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus409Conflict>(ProtectedStrings.Get(436), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == ProtectedStrings.Get(456))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus429TooManyRequestsError>(ProtectedStrings.Get(466), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == ProtectedStrings.Get(504))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new ApiException<HttpStatus500Error>(ProtectedStrings.Get(514), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ != ProtectedStrings.Get(314) && status_ != ProtectedStrings.Get(560))
                    {
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException(ProtectedStrings.Get(570) + ((int)response_.StatusCode).ToString() + ProtectedStrings.Get(684), (int)response_.StatusCode, responseData_, headers_, null);
                    }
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
