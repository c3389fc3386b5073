/*
 * Sends patient-group requests to the cloud app's HTTP API: one method creates a group with a JSON
 * POST, the other fetches one group by id with a GET. Both follow the same path. They check
 * required arguments, build the URL from BaseUrl, and add the tenant header plus each optional
 * header whose argument is non-null. PrepareRequest hooks may adjust the request before it is
 * sent, and the numeric status code is then mapped to either a deserialized PatientGroup or a
 * thrown ApiException. Response headers and content headers are merged into one dictionary, which
 * is handed to ReadObjectResponseAsync and to every exception. The warning suppressions apply to
 * this file's code and are restored after it.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 1573 // Disable "CS1573: Parameter '...' has no matching param tag in the XML comment" (bug: constructors and enums)

namespace Velnelin.Cloud.App.ApiClient
{
    using System = global::System;

    public partial class VelnelinCloudAppApiClient : global::Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>
        /// creates a new patient group
        /// </summary>
        /// <returns>patient group created</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async global::System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.PatientGroup> PostPatientGroupAsync(global::System.Guid? patientGroupId, string tenantid, global::Velnelin.Cloud.App.Public.Model.PatientGroup body, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, string x_Api_Version, global::System.Threading.CancellationToken cancellationToken)
        {
            // tenantid feeds both the URL and a required header, so a null value is rejected here
            // before any client or request is created.
            if (tenantid == null)
                throw new global::System.ArgumentNullException("tenantid");

            // The body becomes the JSON request content, so a null group is refused up front
            // instead of being serialized.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            var urlBuilder_ = new global::System.Text.StringBuilder();
            // TrimEnd strips trailing slashes, so a base ending in "/api/" yields
            // "/api/v1/patientGroups" with a single slash; a null BaseUrl leaves just the relative
            // path.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/v1/patientGroups");
            urlBuilder_.Replace("{patientGroupId}", global::System.Uri.EscapeDataString(ConvertToString(patientGroupId, global::System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", global::System.Uri.EscapeDataString(ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture)));

            // The client and request sit in using blocks, so both are disposed when the method
            // leaves, whether by return or by exception; the response is disposed separately in
            // the finally further down.
            using (var client_ = CreateHttpClientAsync(global::System.Threading.CancellationToken.None).Result)
            using (var request_ = new global::System.Net.Http.HttpRequestMessage())
            {
                // tenantid is always sent as a header, while each optional header below is added
                // only when its argument is non-null, so passing null omits it entirely.
                // TryAddWithoutValidation skips the header-format checks that Add would apply.
                request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture));
                if (x_Correlation_ID != null)
                    request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, global::System.Globalization.CultureInfo.InvariantCulture));
                if (x_Idempotent_ID != null)
                    request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, global::System.Globalization.CultureInfo.InvariantCulture));
                if (if_Match != null)
                    request_.Headers.TryAddWithoutValidation("If-Match", ConvertToString(if_Match, global::System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, global::System.Globalization.CultureInfo.InvariantCulture));

                // Serialization uses the serializer settings held in _settings, so the same JSON
                // conventions apply to request bodies and to the responses read below.
                var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
                // The content type is set explicitly, replacing the text/plain type StringContent
                // carries by default.
                content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                request_.Content = content_;
                request_.Method = new global::System.Net.Http.HttpMethod("POST");
                // Asks for JSON, the form ReadObjectResponseAsync deserializes in the status
                // branches below.
                request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                // This overload receives the builder while the URL is still mutable, so a hook can
                // still change the address; the string is fixed only after it returns.
                PrepareRequest(client_, request_, urlBuilder_);

                var url_ = urlBuilder_.ToString();
                // RelativeOrAbsolute accepts the relative path produced when BaseUrl is null,
                // leaving the HttpClient's own base address to complete it.
                request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                // The second hook runs after RequestUri is set, so it sees the final URL string.
                PrepareRequest(client_, request_, url_);
                // Once a response exists, the finally block below disposes it whichever branch
                // returns or throws.
                var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Builds one header map: response headers first, then content headers such as
                    // Content-Type, which overwrite any entry with the same key.
                    var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    // The ProcessResponse hook runs before the status is inspected, so it sees
                    // every response, including the error ones.
                    ProcessResponse(client_, response_);

                    // The status is turned into its decimal text, e.g. HttpStatusCode.Created
                    // gives "201", and then compared as a string.
                    var status_ = ((int)response_.StatusCode).ToString();
                    // 201 is the only status here that yields an object; its body is deserialized
                    // into the PatientGroup returned to the caller.
                    if (status_ == "201") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.App.Public.Model.PatientGroup>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    } 
                    else if (status_ == "400") 
                    {
                        // A 400 body is parsed as a ResourceErrorResponse of ModelValidationError,
                        // and the exception keeps both the raw text and the parsed object.
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<global::Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<global::Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    } 
                    else if (status_ == "402") 
                    {
                        // 402, like 409, 429 and 500 below, is parsed into its own error model and
                        // wrapped in a typed ApiException, so callers can tell them apart by the
                        // generic argument.
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment Required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    } 
                    else if (status_ == "403") 
                    {
                        // 403 and 404 bodies are not parsed; the raw text is kept, as an empty
                        // string when there is no content.
                        string responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException("Forbidden", (int)response_.StatusCode, responseText_, headers_, null);
                    } 
                    else if (status_ == "404") 
                    {
                        string responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException("Not Found", (int)response_.StatusCode, responseText_, headers_, null);
                    } 
                    else if (status_ == "409") 
                    {
                        // A 409 body is deserialized as HttpStatus409Conflict before throwing.
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    } 
                    else if (status_ == "429") 
                    {
                        // A 429 body is deserialized as HttpStatus429TooManyRequestsError before
                        // throwing.
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    } 
                    else if (status_ == "500") 
                    {
                        // A 500 body is deserialized as HttpStatus500Error before throwing.
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal Server Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    } 
                    else
                    if (status_ != "201" && status_ != "202")
                    {
                        // Reached for any unlisted status other than 202, e.g. 401 or 503. Unlike
                        // the 403/404 branches, the text here is null rather than empty when there
                        // is no content.
                        string responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                    }

                    // Only a 202 gets here, since 201 returned above and every other code threw,
                    // so the caller receives null.
                    return default(global::Velnelin.Cloud.App.Public.Model.PatientGroup);
                }
                finally
                {
                    // Disposing the response releases its content whether a value was returned or
                    // an exception thrown.
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }

        /// <summary>
        /// returns a single patient group by specifying the groups id as URI path
        /// </summary>
        /// <returns>single patient group entry</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async global::System.Threading.Tasks.Task<global::Velnelin.Cloud.App.Public.Model.PatientGroup> GetPatientGroupAsync(global::System.Guid id, string tenantid, string if_None_Match, string x_Api_Version, global::System.Threading.CancellationToken cancellationToken)
        {
            // A null tenantid is rejected before any client is created, as in the POST method.
            if (tenantid == null)
                throw new global::System.ArgumentNullException("tenantid");

            var urlBuilder_ = new global::System.Text.StringBuilder();
            // The path carries an {id} placeholder, filled in on the next line.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/v1/patientGroups/{id}");
            // The id is converted with ConvertToString under the invariant culture and
            // percent-escaped before it is substituted into the path segment.
            urlBuilder_.Replace("{id}", global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", global::System.Uri.EscapeDataString(ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture)));

            // Here client creation awaits the caller's token, and the client is released in the
            // outer finally rather than a using block.
            var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var request_ = new global::System.Net.Http.HttpRequestMessage();
                request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture));
                // If-None-Match is sent only when non-null. A 304 reply has no branch of its own
                // and ends in the unexpected-status exception below.
                if (if_None_Match != null)
                    request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, global::System.Globalization.CultureInfo.InvariantCulture));
                if (x_Api_Version != null)
                    request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, global::System.Globalization.CultureInfo.InvariantCulture));

                // A GET carries no content, so unlike the POST no body or content type is set.
                request_.Method = new global::System.Net.Http.HttpMethod("GET");
                request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                // As in the POST, the builder hook runs before the URL string is fixed, and the
                // string hook after RequestUri is set.
                PrepareRequest(client_, request_, urlBuilder_);

                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                PrepareRequest(client_, request_, url_);
                var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Same merge as in the POST: content headers overwrite response headers with
                    // the same key.
                    var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    ProcessResponse(client_, response_);

                    var status_ = ((int)response_.StatusCode).ToString();
                    // Success here is 200, not the 201 that creation expects; the body becomes the
                    // returned PatientGroup.
                    if (status_ == "200") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.App.Public.Model.PatientGroup>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    } 
                    else if (status_ == "403") 
                    {
                        // 403 keeps only the raw text, or an empty string when there is no
                        // content.
                        string responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException("Forbidden", (int)response_.StatusCode, responseText_, headers_, null);
                    } 
                    else if (status_ == "404") 
                    {
                        // 404 keeps only the raw text, or an empty string when there is no
                        // content.
                        string responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException("Not Found", (int)response_.StatusCode, responseText_, headers_, null);
                    } 
                    else if (status_ == "409") 
                    {
                        // 409, 429 and 500 are parsed into their typed error models, as in the
                        // POST method.
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    } 
                    else if (status_ == "429") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    } 
                    else if (status_ == "500") 
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<global::Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException<global::Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal Server Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    } 
                    else
                    if (status_ != "200" && status_ != "202")
                    {
                        // Unlike the POST fallback, an empty string rather than null is passed
                        // when there is no content.
                        string responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                    }

                    // Only a 202 reaches this line, since 200 returned and all other codes threw,
                    // so the caller receives null.
                    return default(global::Velnelin.Cloud.App.Public.Model.PatientGroup);
                }
                finally
                {
                    if (response_ != null)
                        response_.Dispose();
                }
            }
            finally
            {
                // The client is disposed here after the inner finally has already disposed the
                // response.
                if (client_ != null)
                    client_.Dispose();
            }
        }
    }
}

#pragma warning restore  108
#pragma warning restore  114
#pragma warning restore  472
#pragma warning restore  1573
