namespace Velnelin.Cloud.App.ApiClient
{
    #pragma warning disable

    public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
    {

        /// <param name="legacyId">id of legacyId to retrieve</param>
        /// <param name="tenantid">tenantid</param>
        /// <param name="x_Correlation_ID">A user-generated UUID (RFC 4122) that we use to correlate system logging and reconcile the API call. This will be inserted into your request if you don't provide one. If you do provide one, it must be race post-unique. If you provide a value and you receive an error response, please make sure you are using a unique value.</param>
        /// <param name="x_Idempotent_ID">A user-generated UUID. (RFC 4122) If used, it must be unique per idempotent account. If something goes wrong during a request and you resubmit a request with the same x_Idempotent_ID, you will be given the same response as the first time. This helps ensure that we don't return the same body content but create separate accounts. (The application does not necessarily enforce anti-replay, but the application is required to store state (include current state) and you can get the state by re-sending the request with the same id. Idempotency accounts for the fault of NAT tables server-side. So you can not hammer the endpoint with just #' + id of endpoint random to send duplicative requests (i.e. 100 permission creates) with the same ID and expect 99) gone wrong.</param>
        /// <param name="x_Api_Version">The API version to use for the request.  <img src=\"./image.jpg\" alt=\"drawing\" style=\"width:200px;\"/>  ##### Version Information - Application   * `VersionX` - 1 - current version  * `VersionY` - 2 -  tba + Sample request and Sample response blocks (This is a test.)  ##### More Information  {@page Page_WebApi}  {@page Page_ApiTestApps_10}</param>
        /// <returns>Success. The body of the response contains the resource you requested.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.ResourceErrorResponse<Noah.Cloud.Common.Public.Model.ModelValidationError>>">Validation Error - Request body contains errors. Make sure the JSON format is correct.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.HttpStatus402Error>">Subscription Error. Request failed because the customer's subscription plan was inactivated.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.HttpStatus409Conflict>">Conflicting Request Error. The passed resource is in a state that is not compatible with the type of request attempted. (i.e.: you are trying to change an endpoint of a tunnel to assign NAT rules but the tunnel endpoints are in a READY state.) When expanded, details will indicate the cause.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>">Rate Limiting Error. Too many requests for the current rate limit. When expanded, details will indicate the cause.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.HttpStatus500Error>">Internal Server Error. Unexpected condition in the middle-tier.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task UpdateAppPermissionLegacyAsync(int legacyId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
        {
            if (tenantid == null)
                throw new System.ArgumentNullException("tenantid");

            var urlBuilder_ = new System.Text.StringBuilder();
            // Operation Path: "api/v10.1/apps/permissions/legacy/{legacyId}/{tenantid}"
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/v10.1/apps/permissions/legacy/{legacyId}/{tenantid}");
            urlBuilder_.Replace("{legacyId}", System.Uri.EscapeDataString(ConvertToString(legacyId, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    request_.Method = new System.Net.Http.HttpMethod("PUT");

                    if (x_Correlation_ID != null)
                        request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Idempotent_ID != null)
                        request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation("X-Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));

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
                        switch (status_)
                        {
                            case "200":
                                {
                                    return;
                                }
                            case "400":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Validation Error - Request body contains errors. Make sure the JSON format is correct.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "402":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Subscription Error. Request failed because the customer's subscription plan was inactivated.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "404":
                                {
                                    var responseText_ = (response_.Content == null) ? System.String.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not Found Error. Request failed because a resource being manipulated no longer exists. This is usually due to timing issues (since these are asynchronous operations).", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            case "405":
                                {
                                    var responseText_ = (response_.Content == null) ? System.String.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException("Method Not Allowed Error.", (int)response_.StatusCode, responseText_, headers_, null);
                                }
                            case "409":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflicting Request Error. The passed resource is in a state that is not compatible with the type of request attempted. (i.e.: you are trying to change an endpoint of a tunnel to assign NAT rules but the tunnel endpoints are in a READY state.) When expanded, details will indicate the cause.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "429":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Rate Limiting Error. Too many requests for the current rate limit. When expanded, details will indicate the cause.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            case "500":
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
                                    throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Internal Server Error. Unexpected condition in the middle-tier.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                                }
                            default:
                                {
                                    if (status_ != "200" && status_ != "206")
                                    {
                                        var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                                        throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                                    }

                                    return;
                                }
                        }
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

        /// <param name="legacyId">id of legacyId to retrieve</param>
        /// <param name="tenantid">tenantid</param>
        /// <param name="x_Correlation_ID">A user-generated UUID (RFC 4122) that we use to correlate system logging and reconcile the API call. This will be inserted into your request if you don't provide one. If you do provide one, it must be race post-unique. If you provide a value and you receive an error response, please make sure you are using a unique value.</param>
        /// <param name="x_Idempotent_ID">A user-generated UUID. (RFC 4122) If used, it must be unique per idempotent account. If something goes wrong during a request and you resubmit a request with the same x_Idempotent_ID, you will be given the same response as the first time. This helps ensure that we don't return the same body content but create separate accounts. (The application does not necessarily enforce anti-replay, but the application is required to store state (include current state) and you can get the state by re-sending the request with the same id. Idempotency accounts for the fault of NAT tables server-side. So you can not hammer the endpoint with just #' + id of endpoint random to send duplicative requests (i.e. 100 permission creates) with the same ID and expect 99) gone wrong.</param>
        /// <param name="if_Match">Request that the operation only be performed if the specified ETag(s) match(es) the Etag property of the resource to be operated on.</param>
        /// <param name="x_Api_Version">The API version to use for the request.  <img src=\"./image.jpg\" alt=\"drawing\" style=\"width:200px;\"/>  ##### Version Information - Application   * `VersionX` - 1 - current version  * `VersionY` - 2 -  tba + Sample request and Sample response blocks (This is a test.)  ##### More Information  {@page Page_WebApi}  {@page Page_ApiTestApps_10}</param>
        /// <returns>An existing Permission is altered.</returns>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.ResourceErrorResponse<Noah.Cloud.Common.Public.Model.ModelValidationError>>">Validation Error - Request body contains errors. Make sure the JSON format is correct.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.HttpStatus402Error>">Subscription Error. Request failed because the customer's subscription plan was inactivated.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.HttpStatus409Conflict>">Conflicting Request Error. The passed resource is in a state that is not compatible with the type of request attempted. (i.e.: you are trying to change an endpoint of a tunnel to assign NAT rules but the tunnel endpoints are in a READY state.) When expanded, details will indicate the cause.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>">Rate Limiting Error. Too many requests for the current rate limit. When expanded, details will indicate the cause.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException<Noah.Cloud.Common.Public.Model.HttpStatus500Error>">Internal Server Error. Unexpected condition in the middle-tier.</exception>
        /// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.AppPermission> UpdateAppPermissionLegacyAsync(int legacyId, string tenantid, Velnelin.Cloud.App.Public.Model.UpdateAppPermissionLegacyRequest body, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, string x_Api_Version)
        {
            return await AppPermissionsPutUpdateLegacyAsync(legacyId, body, tenantid, x_Correlation_ID, x_Idempotent_ID, if_Match, x_Api_Version, System.Threading.CancellationToken.None);
        }

    }
}
#pragma warning restore  1591
