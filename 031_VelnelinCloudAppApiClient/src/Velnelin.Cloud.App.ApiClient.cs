/*
 * Wraps two GET endpoints of the application API and turns each HTTP status into either a result
 * or an ApiException. Both methods follow the same steps. They build the URL in a StringBuilder
 * from BaseUrl, add optional headers, and pass the request through the PrepareRequest hooks before
 * sending it with SendRequest. They then collect the response headers, call ProcessResponse and
 * branch on the status code. Each method gets an HttpClient from CreateHttpClientAsync, disposes
 * it along with the request and response, and uses ConfigureAwait(false) so it does not resume on
 * the caller's context.
 */
#pragma warning disable 1591

namespace Velnelin.Cloud.App.ApiClient
{
	using System.Threading.Tasks;
	using Velnelin.Cloud.App.Public.Model;
	using Velnelin.Cloud.Common.Public.Model;
	using System.Text;
	using System.Text.RegularExpressions;
	using Newtonsoft.Json;
	
    public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async Task ActionGitHashAsync(System.Guid patientId, System.Guid id, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // tenantid is required, so a null value throws before any URL is built or any request
            // is sent.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");
            
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/applications/dataget/{patientId}/health/{id}?");
            // Each identifier is formatted with the invariant culture and escaped before it
            // replaces its placeholder, so reserved URL characters cannot change the path
            // structure.
            urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
            
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            // The cast to IDisposable lets the using statement dispose the client with the request
            // when the block exits, including when one of the status branches throws.
            using ((System.IDisposable)client_)
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                // tenantid is always sent as a header. TryAddWithoutValidation skips header-format
                // checks and returns false instead of throwing if the value is rejected.
                request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
                // Optional headers are added only when a value is given, so null means the header
                // is absent rather than sent empty.
                if (x_Correlation_ID != null)
                    request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Idempotent_ID != null)
                    request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                request_.Method = new System.Net.Http.HttpMethod("GET");
                
                PrepareRequest(client_, request_, urlBuilder_);
    
                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
    
                PrepareRequest(client_, request_, url_);
        
                // The caller's token is passed here, so cancellation can stop the send and,
                // depending on SendRequest, the wait for the response.
                var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Response headers and content headers are merged into one dictionary passed
                    // to every exception. A content header with the same key overwrites the
                    // response header.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }
        
                    // ProcessResponse runs before any status check, so the hook sees error
                    // responses as well as successes.
                    ProcessResponse(client_, response_);
                    
                    // The status is compared as a decimal string, for example
                    // HttpStatusCode.NotFound becomes "404".
                    var status_ = ((int)response_.StatusCode).ToString();
                    // A 200 response completes the task without reading the body.
                    if (status_ == "200") 
                    {
                        return;
                    }
                    else
                    if (status_ == "401") 
                    {
                        // For 401 the raw body text is kept. It is an empty string rather than
                        // null when the response has no content.
                        var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("A client side error occurred. (Status Code: 401)", (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "402") 
                    {
                        // For 402 the body is deserialized into a typed error. ApiException<T>
                        // carries both the raw text and the parsed object. The ternary is always
                        // true inside this branch, so the message is always "Plan Subscription
                        // Required".
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>((status_ == "402" ? "Plan Subscription Required" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "403") 
                    {
                        // 403 and 404 keep only the raw text, with an empty string when there is
                        // no content, and do not parse a typed body.
                        var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException((status_ == "403" ? "Permission Denied" : ""), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "404") 
                    {
                        var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException((status_ == "404" ? "Resource Not Found" : ""), (int)response_.StatusCode, responseText_, headers_, null);
                    }
                    else
                    if (status_ == "409") 
                    {
                        // 409, 429 and 500 follow the 402 pattern, each with its own error model
                        // type and fixed message.
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>((status_ == "409" ? "Resource Conflict" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "429") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>((status_ == "429" ? "Too Many Requests" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "500") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>((status_ == "500" ? "Internal Server Error" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (!(status_ == "200" || status_ == "default"))
                    {
                        // Any status not matched above, such as 302, throws "The HTTP status code
                        // of the response was not expected (302)." An int never formats as
                        // "default", so every remaining code lands here. The body is null when
                        // there is no content.
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + ((int)response_.StatusCode).ToString() + ").", (int)response_.StatusCode, responseData_, headers_, null);
                    }
                
                    return;
                }
                finally
                {
                    // The response is disposed on every exit path, including the throws above,
                    // before the request and client usings unwind.
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }
    
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async Task<PagedCollectionOfPatientSetup> GitHashAsync(int legacyId, int skip, int take, string tenantid, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // tenantid must be non-null or ArgumentNullException is thrown before the URL is
            // built.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/applications/dataget/{patientId}/deleted-data/{id}?");
            urlBuilder_.Replace("{legacyId}", System.Uri.EscapeDataString(ConvertToString(legacyId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append("skip=").Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append("take=").Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Append("legacyId=").Append(System.Uri.EscapeDataString(ConvertToString(legacyId, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            urlBuilder_.Length--;
            
            // Unlike the first method, client creation is awaited with the caller's token, so
            // cancellation can stop it.
            var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    
                    // The two PrepareRequest calls follow the same order as the first method: the
                    // builder overload first while the URL can still change, then the string
                    // overload after RequestUri is set.
                    PrepareRequest(client_, request_, urlBuilder_);
        
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
        
                    PrepareRequest(client_, request_, url_);
            
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // Headers are merged as in the first method, and content headers win on
                        // duplicate keys.
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        // ProcessResponse sees every response before the status branches,
                        // including error responses.
                        ProcessResponse(client_, response_);
                        
                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == "200") 
                        {
                            // A 200 body is deserialized into PagedCollectionOfPatientSetup, and
                            // only the parsed object is returned. The raw text in
                            // objectResponse_.Text is dropped.
                            var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfPatientSetup>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == "400") 
                        {
                            // A 400 body is parsed as a ResourceErrorResponse of
                            // ModelValidationError and attached to the exception, so callers can
                            // inspect individual validation errors.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>((status_ == "400" ? "Bad Request" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "402") 
                        {
                            // 402 behaves as in the first method: a typed body is attached and the
                            // message is always "Plan Subscription Required".
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>((status_ == "402" ? "Plan Subscription Required" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "403") 
                        {
                            // Here the 403 and 404 text is null, not an empty string, when the
                            // response has no content, which differs from the first method.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException((status_ == "403" ? "Permission Denied" : ""), (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "404") 
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException((status_ == "404" ? "Resource Not Found" : ""), (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "409") 
                        {
                            // 409, 429 and 500 each parse their own typed error body. Because the
                            // ternary always matches, each message is fixed.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>((status_ == "409" ? "Resource Conflict" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "429") 
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>((status_ == "429" ? "Too Many Requests" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500") 
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>((status_ == "500" ? "Internal Server Error" : ""), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (!(status_ == "200" || status_ == "default"))
                        {
                            // This method has no 401 branch, so 401 falls through to this fallback
                            // together with every other unmatched code. The status number appears
                            // in the message.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + ((int)response_.StatusCode).ToString() + ").", (int)response_.StatusCode, responseData_, headers_, null);
                        }
                    
                        return default(PagedCollectionOfPatientSetup);
                    }
                    finally
                    {
                        // The response is disposed even when a status branch throws, before
                        // control leaves the request's using block.
                        if (response_ != null)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The null check guards the case where client creation produced no client. The
                // cast is needed because the client is held in a variable typed by
                // CreateHttpClientAsync's return type.
                if (client_ != null)
                    ((System.IDisposable)client_).Dispose();
            }
        }
    }

}

#pragma warning restore 1591
