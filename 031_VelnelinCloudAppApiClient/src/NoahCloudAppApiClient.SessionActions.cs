#pragma warning disable 1591

namespace Velnelin.Cloud.App.ApiClient
{
	using System = global::System;

    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <param name="patientId">
        /// The UUID of a patient.
        /// (required)
        /// </param>
        /// <param name="sessionId">
        /// The UUID of a treatment session.
        /// </param>
        /// <param name="actionId">
        /// The UUID of an action in a treatment session.
        /// </param>
        /// <param name="tenantid">
        /// An identifier for the tenant making the API request, defined by the service provider.
        /// (required)
        /// </param>
        /// <param name="x_Correlation_ID">
        /// An identifier used to identify across multiple systems all messages pertaining to an abstract event.
        /// </param>
        /// <param name="x_Idempotent_ID">
        /// An identifier used to identify API calls that seek to modify data. Reoccurring identifiers do not lead to any changes.
        /// </param>
        /// <param name="x_Api_Version">
        /// The api version the client chooses to use for this request.
        /// </param>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.6.2.0 (NJsonSchema v10.1.24.0 (Newtonsoft.Json v12.0.0.0))")]
        public async System.Threading.Tasks.Task EntityEventDeleteActionAsync(System.Guid patientId, System.Guid sessionId, System.Guid actionId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");
    
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/{tenantid}/patients/{patientId}/sessions/{sessionId}/actions/{actionId}");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{sessionId}", System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{actionId}", System.Uri.EscapeDataString(ConvertToString(actionId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new System.Net.Http.HttpMethod("DELETE");

                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                    PrepareRequest(client_, request_, url_);
                    
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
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
                            return;
                        }
                        else
                        if (status_ == "400")
                        {
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Request parameter is invalid.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Request would exceed plan limitations.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "403")
                        {
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Request has was rejected by the server.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Requested ressource was not found.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "409")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Request would change ressource state.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Request exceeded rate limit.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal server error.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != "200" && status_ != "204")
                        {
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                    return;
                    }
                    finally
                    {
                        if (response_ != null)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
              
            }
        }
        
        /// <param name="patientId">
        /// The UUID of a patient.
        /// (required)
        /// </param>
        /// <param name="sessionId">
        /// The UUID of a treatment session.
        /// </param>
        /// <param name="actionId">
        /// The UUID of an action in a treatment session.
        /// </param>
        /// <param name="tenantid">
        /// An identifier for the tenant making the API request, defined by the service provider.
        /// (required)
        /// </param>
        /// <param name="x_Correlation_ID">
        /// An identifier used to identify across multiple systems all messages pertaining to an abstract event.
        /// </param>
        /// <param name="if_None_Match">
        /// Passes an e-tag of an entity state to ensure that data is not being overwritten in a race condition.
        /// </param>
        /// <param name="x_Idempotent_ID">
        /// An identifier used to identify API calls that seek to modify data. Reoccurring identifiers do not lead to any changes.
        /// </param>
        /// <param name="x_Api_Version">
        /// The api version the client chooses to use for this request.
        /// </param>
        /// <returns>
        /// OK
        /// </returns>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.6.2.0 (NJsonSchema v10.1.24.0 (Newtonsoft.Json v12.0.0.0))")]
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.Action> EntityEventGetActionAsync(System.Guid patientId, System.Guid sessionId, System.Guid actionId, string tenantid, string x_Correlation_ID, string if_None_Match, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid"); 
    
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/{tenantid}/patients/{patientId}/sessions/{sessionId}/actions/{actionId}");
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{sessionId}", System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{actionId}", System.Uri.EscapeDataString(ConvertToString(actionId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Headers.TryAddWithoutValidation("Accept", "application/json");
                    
                    request_.Method = new System.Net.Http.HttpMethod("GET");

                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                    PrepareRequest(client_, request_, url_);
                    
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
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
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.Action>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == "400")
                        {
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Request parameter is invalid.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Request would exceed plan limitations.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "403")
                        {
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Request has was rejected by the server.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("Requested ressource was not found.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "409")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Request would change ressource state.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Request exceeded rate limit.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal server error.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != "200" && status_ != "204")
                        {
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                        }

                    return default(Velnelin.Cloud.App.Public.Model.Action);
                    }
                    finally
                    {
                        if (response_ != null)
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

#pragma warning restore  1591
