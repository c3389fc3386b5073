namespace Velnelin.Cloud.App.ApiClient
{

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.6.2.0 (NJsonSchema v10.1.24.0 (Newtonsoft.Json v12.0.0.0))")]
    public partial class VelnelinCloudAppApiClient : global::Velnelin.Cloud.Common.Public.ApiClientBase, global::Velnelin.Cloud.App.ApiClient.IVelnelinCloudAppApiClient
    {
        /// <param name="x_Api_Version">An HTTP request header that specifies the API version to use</param>
        /// <exception cref="global::Velnelin.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        /// <exception cref="global::Velnelin.Cloud.Common.Public.Model.ApiException&lt;global::Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse&lt;global::Velnelin.Cloud.Common.Public.Model.ModelValidationError&gt;&gt;">400 If one or more model validations has occurred, a 400 bad request response will be returned.</exception>
        /// <exception cref="global::Velnelin.Cloud.Common.Public.Model.ApiException&lt;global::Velnelin.Cloud.Common.Public.Model.HttpStatus402Error&gt;">402 Too many tenant's integration.</exception>
        /// <exception cref="global::Velnelin.Cloud.Common.Public.Model.ApiException&lt;global::Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict&gt;">409 CONFLICT Resource already exists for the unique field in {}. e.g. duplicate user contact emailaddress -&gt; 409 -&gt; {"Email":"john.smith@example.com","Error":"user contact for this emailaddress already exists"} </exception>
        /// <exception cref="global::Velnelin.Cloud.Common.Public.Model.ApiException&lt;global::Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError&gt;">429 Too many requests</exception>
        /// <exception cref="global::Velnelin.Cloud.Common.Public.Model.ApiException&lt;global::Velnelin.Cloud.Common.Public.Model.HttpStatus500Error&gt;">500 Internal Server Error</exception>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<global::Velnelin.Cloud.App.Public.Model.TenantIntegrationClientInfo>> ListTenantIntegrationClients2Async(string tenantid, string if_None_Match = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (tenantid == null)
                throw new System.ArgumentNullException(StringTable.Decode(14));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Decode(14532));
            urlBuilder_.Replace(StringTable.Decode(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Decode(184), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Decode(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                request_.Method = new System.Net.Http.HttpMethod(StringTable.Decode(244));
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(StringTable.Decode(254)));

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
                    if (status_ == StringTable.Decode(314))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<global::Velnelin.Cloud.App.Public.Model.TenantIntegrationClientInfo>>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == StringTable.Decode(278))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<global::Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<global::Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(StringTable.Decode(288), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Decode(324))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(StringTable.Decode(334), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Decode(362))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Decode(372), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == StringTable.Decode(394))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Decode(404), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == StringTable.Decode(426))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(StringTable.Decode(436), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Decode(456))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(StringTable.Decode(466), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Decode(504))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(StringTable.Decode(514), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ != StringTable.Decode(314) && status_ != StringTable.Decode(560))
                    {
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Decode(570) + ((int)response_.StatusCode).ToString() + StringTable.Decode(684), (int)response_.StatusCode, responseData_, headers_, null);
                    }

                    return null;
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
