#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 162 // Disable "CS0162 Unreachable code"
#pragma warning disable 219 // Disable "CS0219 The variable 'urlBuilder_' is assigned but its value is never used"
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member"

namespace Velnelin.Cloud.App.ApiClient
{
    using System = global::System;

    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <returns>Success</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Client side error</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">Server side error</exception>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.PatientComment> LinkPatientCommentAsync(int legacyPatientId, string tenantid, int format, Velnelin.Cloud.Common.Public.Model.ModelPatientID body, string x_Correlation_ID = null, string x_Idempotent_ID = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/general/patients/{LegacyPatientId}/comments/link");
            urlBuilder_.Replace("{LegacyPatientId}", System.Uri.EscapeDataString(ConvertToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture)));

            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    PrepareRequest(client_, request_, url_);

                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    using (var response2_ = response_)
                    {
                        try
                        {
                            var headers_ = System.Linq.Enumerable.ToDictionary(response2_.Headers, h_ => h_.Key, h_ => h_.Value);
                            if (response2_.Content != null && response2_.Content.Headers != null)
                            {
                                foreach (var item_ in response2_.Content.Headers)
                                    headers_[item_.Key] = item_.Value;
                            }

                            ProcessResponse(client_, response2_);

                            var status_ = ((int)response2_.StatusCode).ToString();
                            if (status_ == "200")
                            {
                                var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.PatientComment>(response2_, headers_).ConfigureAwait(false);
                                return objectResponse_.Object;
                            }
                            else
                            if (status_ == "400")
                            {
                                var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response2_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad Request", (int)response2_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                            }
                            else
                            if (status_ == "402")
                            {
                                var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response2_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Action could not be completed because the Subscription Tenant is insufficient.", (int)response2_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                            }
                            else
                            if (status_ == "404")
                            {
                                var responseData_ = response2_.Content == null ? null : await response2_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not Found", (int)response2_.StatusCode, responseData_, headers_, null);
                            }
                            else
                            if (status_ == "409")
                            {
                                var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response2_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict. A simultaneous REST call may be in progress", (int)response2_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                            }
                            else
                            if (status_ == "429")
                            {
                                var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response2_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests", (int)response2_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                            }
                            else
                            if (status_ == "500")
                            {
                                var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response2_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal Server Error", (int)response2_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                            }
                            else
                            {
                                if (status_ != "200" && status_ != "204")
                                {
                                    var responseData_ = response2_.Content == null ? null : await response2_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response2_.StatusCode + ").", (int)response2_.StatusCode, responseData_, headers_, null);
                                }

                                return default(Velnelin.Cloud.App.Public.Model.PatientComment);
                            }
                        }
                        finally
                        {
                        }
                    }
                }
            }
            finally
            {
            }
        }
    }
}

#pragma warning restore  108
#pragma warning restore  114
#pragma warning restore  162
#pragma warning restore  219
#pragma warning restore  472
#pragma warning restore 1591
