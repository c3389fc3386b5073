/*
 * Sends account email-change requests to the service and turns each reply into a typed result or
 * an exception. One method POSTs a JSON body to a path that carries the user account id; the other
 * POSTs to a fixed path with the key inside the body. Both follow the same sequence: check
 * required arguments, build the URL from BaseUrl, add headers, call the two PrepareRequest hooks,
 * send through SendRequest, gather headers, call ProcessResponse, then branch on the status code.
 * A 200 returns the deserialized object, a 204 returns null, and every other code throws an
 * ApiException. The response is disposed before either method returns or throws.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 612 // Disable "CS0612 '...' is obsolete"
#pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."
#pragma warning restore 1591

namespace Velnelin.Cloud.App.ApiClient
{
    using System = global::System;

    /// <summary>
    /// API de alteração da conta do usuário
    /// </summary>
    public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>Alteração de endereço de e-mail.</summary>
        /// <returns>OK</returns>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.ChangeEmailResponse> ChangeUserEmailAsync(string userAccountId, string tenantid, Velnelin.Cloud.App.Public.Model.ChangeEmailRequest body, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // tenantid is required and checked first; the URL template has no {tenantid}
            // placeholder, so its Replace further down changes nothing and the value is sent as
            // the tenantid header.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            // A null body throws before any client is created or request is built. Only tenantid
            // and body are checked, and userAccountId is passed on without a null check.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/app/api/v3/accounts/{userAccountId}/change-email");
            // The id is escaped as a single path segment, so an id such as "a/b" is inserted as
            // "a%2Fb" and cannot add extra path levels.
            urlBuilder_.Replace("{userAccountId}", System.Uri.EscapeDataString(ConvertToString(userAccountId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            // The client is created with CancellationToken.None, so the caller's token has no
            // effect until the send. The task is waited on through Result here, whereas the second
            // method awaits it.
            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                // Disposing the request at the end of the using block also disposes the JSON
                // content attached to it.
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // TryAddWithoutValidation adds the value without checking its header format
                    // and returns false instead of throwing. That return value is ignored.
                    request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
                    // Each optional header is left out entirely when its argument is null rather
                    // than being sent empty. The idempotent and api-version headers follow the
                    // same rule.
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-idempotent-id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                    // The body is serialized with the shared Newtonsoft settings held in
                    // _settings. Any converters or naming rules configured there decide the JSON
                    // shape.
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
                    // StringContent starts with a text/plain content type, so this replaces it
                    // with application/json before the content is attached.
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // This first hook gets the StringBuilder before it is turned into a string, so
                    // an override can still change the URL here. The later hook only sees the
                    // final string.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts both a full URL and the relative path produced
                    // when BaseUrl is null.
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // This second hook runs after RequestUri is set, so it sees the exact address
                    // that will be sent.
                    PrepareRequest(client_, request_, url_);

                    // The caller's cancellationToken is used only for sending. Cancellation during
                    // header building or body reading is not observed by this method.
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // Nothing in this method sets the flag to false, so the finally block
                        // always disposes the response, including on every throwing branch. Any
                        // body text is read into the exception before that happens.
                        var disposeResponse_ = true;
                        try
                        {
                            // The dictionary starts with the response headers. Content headers are
                            // merged in next and overwrite any entry with the same key. This
                            // single dictionary is passed to every ReadObjectResponseAsync call
                            // and every exception.
                            var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                            if (response_.Content != null && response_.Content.Headers != null)
                            {
                                foreach (var item_ in response_.Content.Headers)
                                    headers_[item_.Key] = item_.Value;
                            }

                            // ProcessResponse runs before the status is inspected, so it sees
                            // every response, including errors, while the body is still unread.
                            ProcessResponse(client_, response_);

                            // The numeric status is compared as text. For example, 201 becomes
                            // "201", matches no branch before the catch-all, and throws there.
                            var status_ = ((int)response_.StatusCode).ToString();
                            if (status_ == "200")
                            {
                                // ReadObjectResponseAsync returns both the parsed Object and the
                                // raw Text. The success path returns only Object.
                                var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.ChangeEmailResponse>(response_, headers_).ConfigureAwait(false);
                                return objectResponse_.Object;
                            }
                            else
                            if (status_ == "402")
                            {
                                // A 402 body is parsed as
                                // ResourceErrorResponse<ModelValidationError>. The exception
                                // carries both that object and the raw text, so callers can
                                // inspect field errors.
                                var result402 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Erro de validação de entrada.", (int)response_.StatusCode, result402.Text, headers_, result402.Object, null);
                            }
                            else
                            if (status_ == "403")
                            {
                                // A 403 body is read as HttpStatus402Error and thrown as
                                // ApiException<HttpStatus402Error>. A caller catching this case
                                // must use that exact generic type.
                                var result403 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Proibição de acesso.", (int)response_.StatusCode, result403.Text, headers_, result403.Object, null);
                            }
                            else
                            if (status_ == "400")
                            {
                                // For 400 the body is not parsed. The raw text, or an empty string
                                // when there is no content, becomes the exception's response text.
                                if (response_.Content == null)
                                {
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Requisição inválida ou ausência de parâmetros necessários da solicitação do cliente; erro genérico.", (int)response_.StatusCode, string.Empty, headers_, null);
                                }
                                else
                                {
                                    // Reading the body as a string here happens before the finally
                                    // block disposes the response.
                                    var responseText_ = await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Requisição inválida ou ausência de parâmetros necessários da solicitação do cliente; erro genérico.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            }
                            else
                            if (status_ == "401")
                            {
                                // 401 is handled like 400: an untyped ApiException with the raw
                                // text, or an empty string when there is no content.
                                if (response_.Content == null)
                                {
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Erro de autorização.", (int)response_.StatusCode, string.Empty, headers_, null);
                                }
                                else
                                {
                                    var responseText_ = await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Erro de autorização.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            }
                            else
                            if (status_ == "409")
                            {
                                // A 409 body is parsed as HttpStatus409Conflict and attached to a
                                // typed ApiException.
                                var result409 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Falha nos testes de unicidade propostos.", (int)response_.StatusCode, result409.Text, headers_, result409.Object, null);
                            }
                            else
                            if (status_ == "429")
                            {
                                // A 429 is thrown at once as a typed exception. No retry or delay
                                // happens here, so any backoff is left to the caller.
                                var result429 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Limite de requisições por tempo atingido.", (int)response_.StatusCode, result429.Text, headers_, result429.Object, null);
                            }
                            else
                            if (status_ == "500")
                            {
                                // A 500 body is parsed as HttpStatus500Error, and the exception
                                // carries both the parsed object and the text.
                                var result500 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Erro interno no servidor (backend).", (int)response_.StatusCode, result500.Text, headers_, result500.Object, null);
                            }
                            else
                            if (status_ != "200" && status_ != "204")
                            {
                                // This catch-all handles every code not listed above except 204.
                                // For example, a 404 throws "A solicitação falhou com o código de
                                // status 404." When there is no content the response data is null
                                // here, unlike the empty string used for 400 and 401.
                                if (response_.Content == null)
                                {
                                    var responseData_ = (string)null;
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("A solicitação falhou com o código de status " + ((int)response_.StatusCode).ToString() + ".", (int)response_.StatusCode, responseData_, headers_, null);
                                }
                                else
                                {
                                    var responseText_ = await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("A solicitação falhou com o código de status " + ((int)response_.StatusCode).ToString() + ".", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            }

                            // Only a 204 gets this far. The method then returns null and never
                            // reads the body, so callers must handle a null result.
                            return default(Velnelin.Cloud.App.Public.Model.ChangeEmailResponse);
                        }
                        finally
                        {
                            // This is the single disposal point for the response, and it runs
                            // after a return or a throw.
                            if (disposeResponse_)
                                response_.Dispose();
                        }
                    }
                    finally
                    {
                    }
                }
            }
            finally
            {
            }
        }

        /// <summary>Alteração de endereço de e-mail a partir de chave.</summary>
        /// <returns>OK</returns>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.ChangeEmailFromKeyResponse> ChangeUserEmailFromKeyAsync(Velnelin.Cloud.App.Public.Model.ChangeEmailFromKeyRequest body, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            // As in the method above, tenantid is required but has no place in the URL, so it is
            // checked here and sent as the tenantid header.
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            // As in the first method, a null body is rejected before any network work.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = new System.Text.StringBuilder();
            // The path has no placeholders, so no Replace calls follow. The only per-call data is
            // the serialized body and the headers.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/app/api/v3/accounts/change-email-from-key");

            // This awaits client creation with ConfigureAwait(false) instead of blocking. It is
            // still given CancellationToken.None rather than the caller's token.
            var client_ = (await CreateHttpClientAsync(System.Threading.CancellationToken.None).ConfigureAwait(false));
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // The headers match those of ChangeUserEmailAsync: tenantid is always sent,
                    // and the other three only when they are non-null.
                    request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-correlation-id", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("x-idempotent-id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                    // The request is serialized with the same shared settings, then relabeled as
                    // application/json on the next line.
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    // The hook order matches the first method: StringBuilder first, then the final
                    // URL string after RequestUri is set.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    PrepareRequest(client_, request_, url_);

                    // The caller's cancellationToken again applies only from the send onward.
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // As above, the flag is never cleared, so the response is disposed on
                        // every exit path.
                        var disposeResponse_ = true;
                        try
                        {
                            // Response headers and content headers are merged into one dictionary,
                            // and content headers win on duplicate keys.
                            var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                            if (response_.Content != null && response_.Content.Headers != null)
                            {
                                foreach (var item_ in response_.Content.Headers)
                                    headers_[item_.Key] = item_.Value;
                            }

                            // The hook sees the raw response before any status branch reads or
                            // rejects it.
                            ProcessResponse(client_, response_);

                            var status_ = ((int)response_.StatusCode).ToString();
                            // Success here is 200, and the body is read into the typed response;
                            // the returned Object may be null.
                            if (status_ == "200")
                            {
                                var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.ChangeEmailFromKeyResponse>(response_, headers_).ConfigureAwait(false);
                                return objectResponse_.Object;
                            }
                            else
                            if (status_ == "402")
                            {
                                // A 402 validation error is parsed into a typed exception, as in
                                // the first method.
                                var result402 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Erro de validação de entrada.", (int)response_.StatusCode, result402.Text, headers_, result402.Object, null);
                            }
                            else
                            if (status_ == "403")
                            {
                                // The 403 branch uses the same HttpStatus402Error type as the
                                // first method, so both methods can be caught the same way.
                                var result403 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Proibição de acesso.", (int)response_.StatusCode, result403.Text, headers_, result403.Object, null);
                            }
                            else
                            if (status_ == "400")
                            {
                                // A 400 carries only raw text, or an empty string when there is no
                                // content.
                                if (response_.Content == null)
                                {
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Requisição inválida ou ausência de parâmetros necessários da solicitação do cliente; erro genérico.", (int)response_.StatusCode, string.Empty, headers_, null);
                                }
                                else
                                {
                                    var responseText_ = await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Requisição inválida ou ausência de parâmetros necessários da solicitação do cliente; erro genérico.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            }
                            else
                            if (status_ == "401")
                            {
                                // A 401 carries only raw text, or an empty string when there is no
                                // content.
                                if (response_.Content == null)
                                {
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Erro de autorização.", (int)response_.StatusCode, string.Empty, headers_, null);
                                }
                                else
                                {
                                    var responseText_ = await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Erro de autorização.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            }
                            else
                            if (status_ == "409")
                            {
                                // A 409 conflict body is parsed and attached to the exception.
                                var result409 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Falha nos testes de unicidade propostos.", (int)response_.StatusCode, result409.Text, headers_, result409.Object, null);
                            }
                            else
                            if (status_ == "429")
                            {
                                // A 429 is surfaced without any retry.
                                var result429 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Limite de requisições por tempo atingido.", (int)response_.StatusCode, result429.Text, headers_, result429.Object, null);
                            }
                            else
                            if (status_ == "500")
                            {
                                // A 500 body is parsed into HttpStatus500Error.
                                var result500 = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                                throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Erro interno no servidor (backend).", (int)response_.StatusCode, result500.Text, headers_, result500.Object, null);
                            }
                            else
                            if (status_ != "200" && status_ != "204")
                            {
                                // When there is no content, the message is "Solicitação falhou."
                                // without the status code, and the response data is null. When
                                // there is content, the message includes the code, for example
                                // "…status 502.".
                                if (response_.Content == null)
                                {
                                    var responseData_ = (string)null;
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Solicitação falhou.", (int)response_.StatusCode, responseData_, headers_, null);
                                }
                                else
                                {
                                    var responseText_ = await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("A solicitação falhou com o código de status " + ((int)response_.StatusCode).ToString() + ".", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            }

                            // Reached only for 204, which returns null without reading the body.
                            return default(Velnelin.Cloud.App.Public.Model.ChangeEmailFromKeyResponse);
                        }
                        finally
                        {
                            // Disposal happens here whichever branch returned or threw.
                            if (disposeResponse_)
                                response_.Dispose();
                        }
                    }
                    finally
                    {
                    }
                }
            }
            finally
            {
            }
        }
    }
}
