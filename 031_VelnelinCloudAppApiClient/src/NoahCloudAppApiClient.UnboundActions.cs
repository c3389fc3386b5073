namespace Velnelin.Cloud.App.ApiClient
{
    public partial class NoahCloudAppApiClient
    {
        /// <returns>OK</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Resource not found</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Rejected Input</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Rejected due to some conflict, please clarify the reasons and request again</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Rejected due to the rate limit, please try again later</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Error occured in the backend</exception>
        public System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.UnBoundAction> GetUnboundActionByIdAsync(System.Guid unboundactionId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, string if_None_Match, string x_Api_Version, Velnelin.Cloud.App.Public.Model.UnBoundAction body)
        {
            return GetUnboundActionByIdAsync(unboundactionId, tenantid, x_Correlation_ID, x_Idempotent_ID, if_Match, if_None_Match, x_Api_Version, body, System.Threading.CancellationToken.None);
        }
        
        /// <returns>OK</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Resource not found</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Rejected Input</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Rejected due to some conflict, please clarify the reasons and request again</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Rejected due to the rate limit, please try again later</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Error occured in the backend</exception>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.UnBoundAction> GetUnboundActionByIdAsync(System.Guid unboundactionId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, string if_None_Match, string x_Api_Version, Velnelin.Cloud.App.Public.Model.UnBoundAction body, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");
            
            if (body == null)
                throw new System.ArgumentNullException("body");
            
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/noah/{tenantid}/actions/unbound/{unboundactionId}");
            urlBuilder_.Replace("{unboundactionId}", System.Uri.EscapeDataString(ConvertToString(unboundactionId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-idempotent-id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (if_Match != null)
                        request_.Headers.TryAddWithoutValidation("if-match", ConvertToString(if_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                    
                    PrepareRequest(client_, request_, url_);

                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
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
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.UnBoundAction>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == "400")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Rejected Input", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("You went over your package limit or plan limit. Usually caused by compbining "
                             + "different features or you exceed the allowed history time range for some feature", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Resource not found", (int)response_.StatusCode, responseData_, headers_, null);
                        }
                        else
                        if (status_ == "409")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Rejected due to some conflict, please clarify the reasons and request again", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Rejected due to the rate limit, please try again later", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Error occured in the backend", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != "200" && status_ != "204")
                        {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseData_, headers_, null);
                        }
                        
                        return default(Velnelin.Cloud.App.Public.Model.UnBoundAction);
                    }
                    finally
                    {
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
