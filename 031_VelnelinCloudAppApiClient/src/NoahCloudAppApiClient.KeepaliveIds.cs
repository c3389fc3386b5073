namespace Velnelin.Cloud.App.ApiClient
{
    #pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended." when an extended schema
    #pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword." when an extended schema
    #pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
    #pragma warning disable 498 // Disable "CS0498 The constant expression cannot be converted to an 'int'. Consider using the 'unchecked' syntax to avoid this error." when using double./0
    #pragma warning disable 1573 // Disable "CS1573: Parameter '...' has no matching param tag in the XML comment for ..." (when missing summary comments)
    #pragma warning disable 1591 // Disable "CS1591: Missing XML comment for publicly visible type or member ..." (when missing summary comments)

    public partial class NoahCloudAppApiClient : global::Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {
        /// <summary>List keepalive entity ids</summary>
        /// <remarks>Returns the system ids of all keepalive entities that have been updated since the last query made by the client system.</remarks>
        /// <param name="tenantid">The tenant identification. In the database it is also known as a Location Id.</param>
        /// <param name="if_None_Match">Precondition used to optimize bandwidth use. Used with ETag header.</param>
        /// <returns>Set of updated system keepalive ids</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated NSwag client cannot avoid referencing expected DTOs.")]
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> ListKeepaliveIdsAsync(string tenantid, string if_None_Match)
        {
            return ListKeepaliveIdsAsync(tenantid, if_None_Match, null);
        }

        /// <summary>List keepalive entity ids</summary>
        /// <remarks>Returns the system ids of all keepalive entities that have been updated since the last query made by the client system.</remarks>
        /// <param name="tenantid">The tenant identification. In the database it is also known as a Location Id.</param>
        /// <param name="if_None_Match">Precondition used to optimize bandwidth use. Used with ETag header.</param>
        /// <param name="x_Api_Version">Optional - If specified, the software will use the specified version. If version is not supported, it will use the most recent supported version.</param>
        /// <returns>Set of updated system keepalive ids</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated NSwag client cannot avoid referencing expected DTOs.")]
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> ListKeepaliveIdsAsync(string tenantid, string if_None_Match, string x_Api_Version)
        {
            return ListKeepaliveIdsAsync(tenantid, if_None_Match, x_Api_Version, System.Threading.CancellationToken.None);
        }

        /// <summary>List keepalive entity ids</summary>
        /// <remarks>Returns the system ids of all keepalive entities that have been updated since the last query made by the client system.</remarks>
        /// <param name="tenantid">The tenant identification. In the database it is also known as a Location Id.</param>
        /// <param name="if_None_Match">Precondition used to optimize bandwidth use. Used with ETag header.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Set of updated system keepalive ids</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated NSwag client cannot avoid referencing expected DTOs.")]
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> ListKeepaliveIdsAsync(string tenantid, string if_None_Match, System.Threading.CancellationToken cancellationToken)
        {
            return ListKeepaliveIdsAsync(tenantid, if_None_Match, null, cancellationToken);
        }

        /// <summary>List keepalive entity ids</summary>
        /// <remarks>Returns the system ids of all keepalive entities that have been updated since the last query made by the client system.</remarks>
        /// <param name="tenantid">The tenant identification. In the database it is also known as a Location Id.</param>
        /// <param name="if_None_Match">Precondition used to optimize bandwidth use. Used with ETag header.</param>
        /// <param name="x_Api_Version">Optional - If specified, the software will use the specified version. If version is not supported, it will use the most recent supported version.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Set of updated system keepalive ids</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated NSwag client cannot avoid referencing expected DTOs.")]
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<int>> ListKeepaliveIdsAsync(string tenantid, string if_None_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/v1/app/keepalive/ids");
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;

            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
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
                        var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<int>>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "304")
                    {
                        var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("This response code is returned with an empty response if the If-None-Match header matches the ETag header of the resource itself.", (int)response_.StatusCode, responseData_, headers_, null);
                    }
                    else
                    if (status_ == "402")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment required. This resource is only available to paid subscribers.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "403")
                    {
                        var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("This is returned when permissions are not met.", (int)response_.StatusCode, responseData_, headers_, null);
                    }
                    else
                    if (status_ == "404")
                    {
                        var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("Resource or identifier not found.", (int)response_.StatusCode, responseData_, headers_, null);
                    }
                    else
                    if (status_ == "409")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Request could not be completed due to a conflict with the existing data or state.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "429")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Rate limit exceeded. You have made too many requests in a given period of time.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    if (status_ == "500")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                        throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal server error. You can retry your request.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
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
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }
    }

    #pragma warning restore  1591
    #pragma warning restore  1573
    #pragma warning restore  472
    #pragma warning restore  114
    #pragma warning restore  108
}
