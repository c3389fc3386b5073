namespace Velnelin.Cloud.App.ApiClient
{
    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <summary>
        /// Returns a paged collection of matching Patients.
        /// </summary>
        /// <param name="skip"> (optional) </param>
        /// <param name="take"> (optional) </param>
        /// <returns>One page of Patients.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedCollectionOfPatient> GetPatientsWithResultAsync(string tenantid, object body, int? skip, int? take, System.Guid? x_Correlation_ID, System.Guid? x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            if (body == null)
                throw new System.ArgumentNullException("body");
        
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/v{version}/tenant/{tenantId}/patients?");
            urlBuilder_.Replace("{tenantId}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("skip") + "=").Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append(System.Uri.EscapeDataString("take") + "=").Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Length--;

            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-idempotent-id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    PrepareRequest(client_, request_, url_);

                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h => h.Key, h => h.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        switch (status_)
                        {
                            case "200":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfPatient>(response_, headers_).ConfigureAwait(false);
                                    return objectResponse_.Object;
                                }
                            case "400":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Invalid request data or headers sent by the client.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "402":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("402 Payment Required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "404":
                                {
                                    var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("404 Not found.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            case "406":
                                {
                                    var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("406 Not acceptable.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            case "409":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("409 Conflict", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "429":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("429 Too many requests.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "500":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("500 Internal Server Error, Error processing request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            default:
                                {
                                    if (status_ != "200" && status_ != "206")
                                    {
                                        var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                                    }
                                }
                                return null;
                        }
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

        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.Patient> GetPatientWithResultAsync(string tenantid, System.Guid patientId, string if_None_Match, System.Guid? x_Correlation_ID, System.Guid? x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/v{version}/tenant/{tenantId}/patients/{patientId}");
            urlBuilder_.Replace("{tenantId}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-idempotent-id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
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
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h => h.Key, h => h.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        switch (status_)
                        {
                            case "200":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.Patient>(response_, headers_).ConfigureAwait(false);
                                    return objectResponse_.Object;
                                }
                            case "400":
                                {
                                    var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Invalid request data or headers sent by the client.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            case "402":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("402 Payment Required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "404":
                                {
                                    var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("404 Not found.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            case "406":
                                {
                                    var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("406 Not acceptable.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            case "409":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("409 Conflict", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "429":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("429 Too many requests.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "500":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("500 Internal Server Error, Error processing request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            default:
                                {
                                    if (status_ != "200" && status_ != "206" && status_ != "304")
                                    {
                                        var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                                    }
                                }
                                return null;
                        }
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
