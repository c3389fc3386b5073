#pragma warning disable // Disable all warnings

namespace Velnelin.Cloud.App.ApiClient
{
    /// <summary>
    /// Read or modify accounts.
    /// </summary>
    public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>
        /// (Version 3.7.1) Gets the specified user account by legacy ID.
        /// </summary>
        /// <param name="context"> The context where the user account is defined. Currently supported: 'USER'. </param>
        /// <param name="name"> The name of the user account. </param>
        /// <param name="tenantid"> The ID of the tenant that the user account belongs to. </param>
        /// <param name="if_None_Match">  The ETag value of the resource if it exists. </param>
        /// <param name="x_Api_Version">  The API version to use. If empty or not specified, the latest version is used. The value type is "[Date string]". </param>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException"> A server side error occurred. </exception>
        public System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.UserMetadata> GetLegacyAsync(string context, string name, string tenantid, string if_None_Match = null, string x_Api_Version = null)
        {
            return GetLegacyAsync(context, name, tenantid, if_None_Match, x_Api_Version, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// (Version 3.7.1) Gets the specified user account by legacy ID.
        /// </summary>
        /// <param name="context"> The context where the user account is defined. Currently supported: 'USER'. </param>
        /// <param name="name"> The name of the user account. </param>
        /// <param name="tenantid"> The ID of the tenant that the user account belongs to. </param>
        /// <param name="if_None_Match">  The ETag value of the resource if it exists. </param>
        /// <param name="x_Api_Version">  The API version to use. If empty or not specified, the latest version is used. The value type is "[Date string]". </param>
        /// <param name="cancellationToken"> A cancellation token that can be used by other objects or threads to receive notice of cancellation. </param>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.UserMetadata> GetLegacyAsync(string context, string name, string tenantid, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (context == null)
                throw new System.ArgumentNullException("context");

            if (name == null)
                throw new System.ArgumentNullException("name");

            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/v1/affiliates/{tenantid}/user-accounts/x-contexts/{context}/names/{name}");
            urlBuilder_.Replace("{context}", System.Uri.EscapeDataString(ConvertToString(context, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{name}", System.Uri.EscapeDataString(ConvertToString(name, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            using (var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false))
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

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
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.UserMetadata>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == "400")
                        {
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("400 - Bad Request. The request was invalid - an invalid value was passed as an argument to the service or validation constraint was violated for the resource being created or updated - or, the version of the request was not compatible with the version of the server.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("402 - Payment Required. The affiliate representing the tenant does not have sufficient credits to carry out the request - or, the computed usage of calling the API exceeded the credits available.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "401")
                        {
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("401 - Unauthorized. The authentication credentials specified in the request are invalid. Because of this, the request cannot be completed.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "403")
                        {
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("403 - Forbidden. The credentials provided are valid but do not have sufficient permission to perform the requested operation - or, the request requires an action be performed before the operation can complete.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "409")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("409 - Conflict. The request could not be completed for the version of the resource requested - for example, a resource ID based on an old resource version has been attempted to be updated or modified.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("429 - Too Many Requests. The caller has exceeded the API usage limits that have been configured for the caller's service level.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("500 - Internal Server Error. An error occurred in the service while processing the request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != "200" && status_ != "204")
                        {
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        
                        return default(Velnelin.Cloud.App.Public.Model.UserMetadata);
                    }
                    finally
                    {
                        if (response_ != null)
                            response_.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// (Version 2021-07-13) Gets all user accounts defined on the metadata service for the specified tenant. If retrieving user accounts under partition, use getPartitionAccounts endpoint.
        /// </summary>
        /// <param name="tenantid"> The ID of the tenant that the user accounts belongs to. </param>
        /// <param name="if_None_Match">  The ETag value of the resource if it exists. </param>
        /// <param name="x_Api_Version">  The API version to use. If empty or not specified, the latest version is used. The value type is "[Date string]". </param>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException"> A server side error occurred. </exception>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Velnelin.Cloud.App.Public.Model.UserAccount>> GetMultipleAsync(string tenantid, string if_None_Match = null, string x_Api_Version = null)
        {
            return GetMultipleAsync(tenantid, if_None_Match, x_Api_Version, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// (Version 2021-07-13) Gets all user accounts defined on the metadata service for the specified tenant. If retrieving user accounts under partition, use getPartitionAccounts endpoint.
        /// </summary>
        /// <param name="tenantid"> The ID of the tenant that the user accounts belongs to. </param>
        /// <param name="if_None_Match">  The ETag value of the resource if it exists. </param>
        /// <param name="x_Api_Version">  The API version to use. If empty or not specified, the latest version is used. The value type is "[Date string]". </param>
        /// <param name="cancellationToken"> A cancellation token that can be used by other objects or threads to receive notice of cancellation. </param>
        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException"> A server side error occurred. </exception>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Velnelin.Cloud.App.Public.Model.UserAccount>> GetMultipleAsync(string tenantid, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/v1/affiliates/{tenantid}/user-accounts");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            using (var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false))
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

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
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<Velnelin.Cloud.App.Public.Model.UserAccount>>(response_, headers_).ConfigureAwait(false);
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == "400")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("400 - Bad Request. The request was invalid - an invalid value was passed as an argument to the service or validation constraint was violated for the resource being created or updated - or, the version of the request was not compatible with the version of the server.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "402")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("402 - Payment Required. The affiliate representing the tenant does not have sufficient credits to carry out the request - or, the computed usage of calling the API exceeded the credits available.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "401")
                        {
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("401 - Unauthorized. The authentication credentials specified in the request are invalid. Because of this, the request cannot be completed.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "403")
                        {
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("403 - Forbidden. The credentials provided are valid but do not have sufficient permission to perform the requested operation - or, the request requires an action be performed before the operation can complete.", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        else
                        if (status_ == "409")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("409 - Conflict. The request could not be completed for the version of the resource requested - for example, a resource ID based on an old resource version has been attempted to be updated or modified.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "429")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("429 - Too Many Requests. The caller has exceeded the API usage limits that have been configured for the caller's service level.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("500 - Internal Server Error. An error occurred in the service while processing the request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != "200" && status_ != "204")
                        {
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                        
                        return default(System.Collections.Generic.ICollection<Velnelin.Cloud.App.Public.Model.UserAccount>);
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
}

#pragma warning restore // Enable all warnings
