using Velnelin.Cloud.Common.Public;
using Velnelin.Cloud.Common.Public.Model;
using Velnelin.Cloud.App.Public.Model;

namespace Velnelin.Cloud.App.ApiClient
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.6.2.0 (NJsonSchema v10.1.24.0 (Newtonsoft.Json v12.0.0.0))")]
    public partial class NoahCloudAppApiClient : ApiClientBase, INoahCloudAppApiClient
    {
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.Action> v1_patients_patientid_sessions_sessionid_actions_actionid_putAsync(System.Guid patientId, System.Guid sessionId, System.Guid actionId, Velnelin.Cloud.App.Public.Model.UpdateActionRequest body, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append("v1/patients/{patientId}/sessions/{sessionId}/actions/{actionId}");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{sessionId}", System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{actionId}", System.Uri.EscapeDataString(ConvertToString(actionId, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = _httpClient;
            try
            {
                var request_ = new System.Net.Http.HttpRequestMessage();
                var json_ = Velnelin.Cloud.App.ApiClient.HelperMethods.JsonConvert.SerializeObject(body, Velnelin.Cloud.App.ApiClient.HelperMethods.json_serializer_settings);
                request_.Content = new System.Net.Http.StringContent(json_);
                request_.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                request_.Method = new System.Net.Http.HttpMethod("PUT");
                request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Correlation_ID != null)
                    request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Idempotent_ID != null)
                    request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                if (if_Match != null)
                    request_.Headers.TryAddWithoutValidation("If-Match", ConvertToString(if_Match, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                PrepareRequest(client_, request_, urlBuilder_);
                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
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
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.Action>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else if (status_ == "400") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new ActionsClientException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else if (status_ == "402") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new ActionsClientException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment required.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else if (status_ == "409") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new ActionsClientException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else if (status_ == "429") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new ActionsClientException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too many requests.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else if (status_ == "500") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_, cancellationToken).ConfigureAwait(false);
                        throw new ActionsClientException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal server error.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ != "200" && status_ != "204")
                    {
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ActionsClientException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseData_, headers_, null);
                    }
                    
                    return default(Velnelin.Cloud.App.Public.Model.Action);
                }
                finally
                {
                    if (response_ != null)
                        response_.Dispose();
                }
            }
            finally
            {
            }
        }
    }
}
