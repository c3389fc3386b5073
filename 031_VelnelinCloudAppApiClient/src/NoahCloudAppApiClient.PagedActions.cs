namespace Velnelin.Cloud.App.ApiClient {
    using System = global::System;

    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <summary>
        /// Get paginated list of actions
        /// </summary>
        /// <returns>Paginated collection of Action.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.6.2.0 (NJsonSchema v10.1.24.0 (Newtonsoft.Json v12.0.0.0))")]
        public async System.Threading.Tasks.Task<PagedCollectionOfAction> GetActionsAsync(System.Collections.Generic.IEnumerable<int> dataTypes, int legacyPatientId, string tenantid, int skip, int take, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                var urlBuilder_ = new System.Text.StringBuilder();
                urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(758));
                if (tenantid == null)
                    throw new System.ArgumentNullException(StringTable.Get(42));
                urlBuilder_.Replace(StringTable.Get(804), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
                if (dataTypes != null)
                {
                    foreach (var item_ in dataTypes)
                        urlBuilder_.Append(StringTable.Get(846) + System.Uri.EscapeDataString(ConvertToString(item_, System.Globalization.CultureInfo.InvariantCulture)) + "&");
                }
                urlBuilder_.Append(StringTable.Get(863) + System.Uri.EscapeDataString(ConvertToString(legacyPatientId, System.Globalization.CultureInfo.InvariantCulture)) + "&");
                urlBuilder_.Append(StringTable.Get(897)).Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                urlBuilder_.Append(StringTable.Get(903)).Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                urlBuilder_.Length--;

                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Get(928), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Get(43), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                request_.Method = new System.Net.Http.HttpMethod(StringTable.Get(898));
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(StringTable.Get(958)));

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
                    if (status_ == StringTable.Get(1014))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfAction>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == StringTable.Get(900))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(StringTable.Get(1022), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Get(956))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(StringTable.Get(1022), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Get(1024))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(1058), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == StringTable.Get(432))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(1100), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == StringTable.Get(962))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(StringTable.Get(1022), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Get(1081))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(StringTable.Get(1022), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == StringTable.Get(896))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(StringTable.Get(1022), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ != StringTable.Get(1014) && status_ != StringTable.Get(432))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(1107) + status_ + StringTable.Get(1107), (int)response_.StatusCode, responseText_, headers_, null);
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

        /// <summary>
        /// Get paginated list of actions of a module
        /// </summary>
        /// <returns>Paginated collection of Action.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.6.2.0 (NJsonSchema v10.1.24.0 (Newtonsoft.Json v12.0.0.0))")]
        public async System.Threading.Tasks.Task<PagedCollectionOfAction> GetModuleActionsAsync(int moduleId, string tenantid, int skip, int take, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException(StringTable.Get(14));

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(4442));
            urlBuilder_.Replace(StringTable.Get(4552), System.Uri.EscapeDataString(ConvertToString(moduleId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace(StringTable.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString(StringTable.Get(1122)) + StringTable.Get(1134)).Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append(StringTable.Get(1140));
            urlBuilder_.Append(System.Uri.EscapeDataString(StringTable.Get(1146)) + StringTable.Get(1134)).Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append(StringTable.Get(1140));
            urlBuilder_.Length--;

            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Get(184), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation(StringTable.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                request_.Method = new System.Net.Http.HttpMethod(StringTable.Get(244));
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(StringTable.Get(254)));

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
                    if (status_ == StringTable.Get(314))
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfAction>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == StringTable.Get(278))
                    {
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
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(372), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == StringTable.Get(394))
                    {
                        string responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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
                        string responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(570) + status_ + StringTable.Get(684), (int)response_.StatusCode, responseText_, headers_, null);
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
