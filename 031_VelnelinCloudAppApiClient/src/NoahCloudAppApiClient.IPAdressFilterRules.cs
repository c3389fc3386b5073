#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 612 // Disable "CS0612 '...' is obsolete"
#pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."
#pragma warning disable 8073 // Disable "CS8073 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 3016 // Disable "CS3016 Arrays as attribute arguments is not CLS-compliant"
#pragma warning disable 8603 // Disable "CS8603 Possible null reference return"
#pragma warning disable 8604 // Disable "CS8604 Possible null reference argument for parameter"

#pragma warning disable 8625

namespace Velnelin.Cloud.App.ApiClient 
{

    using System = global::System;

    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <returns>OK</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.IPAdressFilterRule> UpdateIPAdressFilterRuleAsync(System.Guid ipAdressFilterRuleId, string tenantid, Velnelin.Cloud.App.Public.Model.IPAdressFilterRule body, string x_Correlation_ID = null, string x_Idempotent_ID = null, string if_Match = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append((BaseUrl != null ? BaseUrl.TrimEnd('/') : "") + "/api/{tenantid}/app/i-p-adress-filter-rules/{ipAdressFilterRuleId}");
            urlBuilder_.Replace("{ipAdressFilterRuleId}", System.Uri.EscapeDataString(ConvertToString(ipAdressFilterRuleId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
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
                    request_.Method = new System.Net.Http.HttpMethod("PUT");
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
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.IPAdressFilterRule>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        } 
                        else
                        if (status_ == "400")
                        {
                            var result400_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad Request", (int)response_.StatusCode, result400_.Text, headers_, result400_.Object, null);
                        }
                        else
                        if (status_ == "402")
                        {
                            var result402_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment Required", (int)response_.StatusCode, result402_.Text, headers_, result402_.Object, null);
                        }
                        else
                        if (status_ == "403")
                        {
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The user does not have sufficient rights to perform the operation.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Resource not found.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "409")
                        {
                            var result409_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict error when trying to create a resource which already exists", (int)response_.StatusCode, result409_.Text, headers_, result409_.Object, null);
                        }
                        else
                        if (status_ == "429")
                        {
                            var result429_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too many requests.", (int)response_.StatusCode, result429_.Text, headers_, result429_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var result500_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Server experienced an error while trying to process the request", (int)response_.StatusCode, result500_.Text, headers_, result500_.Object, null);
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

#pragma warning restore  108
#pragma warning restore  114
#pragma warning restore  472
#pragma warning restore  612
#pragma warning restore 1573
#pragma warning restore 1591
#pragma warning restore 8073
#pragma warning restore 3016
#pragma warning restore 8603
#pragma warning restore 8604
