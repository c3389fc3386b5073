/*
 * Calls a tenant's patient-group patients endpoint over HTTP, either to delete one patient from a
 * group or to read the group's patients one page at a time. Both methods fill a URL template with
 * escaped values taken from BaseUrl and the arguments, add any optional headers, and pass the
 * request through the PrepareRequest hooks. They then send it with SendRequest and run
 * ProcessResponse. Last, they turn the status code into either a normal return or an ApiException
 * that carries the response headers and body. The HTTP client comes from CreateHttpClientAsync,
 * and every response is disposed before the method exits.
 */
namespace Velnelin.Cloud.App.ApiClient
{
	using System = global::System;

	public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
	{
		/// <returns>Success</returns>
		/// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
#pragma warning disable 1998
		public async global::System.Threading.Tasks.Task PatientGroupPatientsDeleteAsync(global::System.Guid patientGroupId, global::System.Guid patientId, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
		{
#pragma warning restore 1998
			// Only tenantid is checked. The Guid parameters cannot be null, and a null header
			// argument just means that header is left out.
			if (tenantid == null)
				throw new global::System.ArgumentNullException("tenantid");
			
			var urlBuilder_ = new global::System.Text.StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/tenants/{tenantid}/patientgroups/{patientGroupId}/patients/{patientId}");
			// Each value is formatted with the invariant culture and then percent-escaped. A '/'
			// inside a value becomes %2F, so it cannot add extra path segments.
			urlBuilder_.Replace("{patientGroupId}", global::System.Uri.EscapeDataString(ConvertToString(patientGroupId, System.Globalization.CultureInfo.InvariantCulture)));
			urlBuilder_.Replace("{patientId}", global::System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
			urlBuilder_.Replace("{tenantid}", global::System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
			
			var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
			try
			{
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
					// Each optional header is added only when it is non-null.
					// TryAddWithoutValidation skips the header-format checks that Headers.Add
					// would run.
					if (x_Correlation_ID != null)
						request_.Headers.TryAddWithoutValidation("X-Correlation-ID", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
					if (x_Idempotent_ID != null)
						request_.Headers.TryAddWithoutValidation("X-Idempotent-ID", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
					if (x_Api_Version != null)
						request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new global::System.Net.Http.HttpMethod("DELETE");
					
					PrepareRequest(client_, request_, urlBuilder_);
					var url_ = urlBuilder_.ToString();
					// RelativeOrAbsolute accepts both a full URL and the bare path produced when
					// BaseUrl is null.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
					PrepareRequest(client_, request_, url_);
					
					var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
					// Nothing in this method sets this flag to false, so the finally block
					// disposes the response on every path after sending, including when an
					// exception is thrown.
					var disposeResponse_ = true;
					try
					{
						// Response headers and content headers are merged into one dictionary. A
						// content header with the same name replaces the response header. The
						// merged dictionary is attached to every exception thrown below.
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}
						
						// ProcessResponse runs before the status is inspected, so it sees error
						// responses as well as successful ones.
						ProcessResponse(client_, response_);
						
						// The numeric status is compared as a decimal string; for example,
						// NotFound becomes "404".
						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "200") 
						{
							// A 200 reply to the delete returns at once, and its body is not read.
							return;
						} 
						else
						if (status_ == "400") 
						{
							// A 400 body is deserialized into a list of validation errors. The
							// exception carries both the raw text and the parsed object.
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad Request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "402") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment Required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "403") 
						{
							// 403 and 404 bodies are not deserialized. The raw text is used
							// instead, or an empty string when there is no content.
							string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Forbidden", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "404") 
						{
							string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not Found", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "409") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "429") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Server Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ != "200" && status_ != "204")
						{
							// This branch catches any other status. Because 204 is excluded, a 204
							// falls out of the chain and the method completes normally. When there
							// is no content, the body passed here is null, not the empty string
							// used at 403 and 404.
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + ((int)response_.StatusCode).ToString() + ").", (int)response_.StatusCode, responseData_, headers_, null);
						}
					}
					finally
					{
						// Disposing the response also frees its content stream, so the caller gets
						// only the returned object or the exception.
						if (disposeResponse_)
							response_.Dispose();
					}
				}
			}
			finally
			{
			}
		}

		/// <returns>Success</returns>
		/// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
#pragma warning disable 1998
		public async global::System.Threading.Tasks.Task<PagedCollectionOfPatientPatientGroup> PatientGroupPatientGroupsGetByPatientAsync(global::System.Guid patientGroupId, string tenantid, string if_None_Match, string x_Api_Version, int take, int skip)
		{
			// This overload passes CancellationToken.None, so a call made through it cannot be
			// cancelled.
			return await PatientGroupPatientGroupsGetByPatientAsync(patientGroupId, tenantid, if_None_Match, x_Api_Version, take, skip, System.Threading.CancellationToken.None);
		}
#pragma warning restore 1998

		/// <returns>Success</returns>
		/// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
#pragma warning disable 1998
		public async global::System.Threading.Tasks.Task<PagedCollectionOfPatientPatientGroup> PatientGroupPatientGroupsGetByPatientAsync(global::System.Guid patientGroupId, string tenantid, string if_None_Match, string x_Api_Version, int take, int skip, System.Threading.CancellationToken cancellationToken)
		{
#pragma warning restore 1998
			if (tenantid == null)
				throw new global::System.ArgumentNullException("tenantid");
			
			var urlBuilder_ = new global::System.Text.StringBuilder();
			// The template ends with '?', so the query pairs below are appended straight after it.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/tenants/{tenantid}/patientgroups/{patientGroupId}/patients?");
			urlBuilder_.Replace("{patientGroupId}", global::System.Uri.EscapeDataString(ConvertToString(patientGroupId, System.Globalization.CultureInfo.InvariantCulture)));
			urlBuilder_.Replace("{tenantid}", global::System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
			urlBuilder_.Append(global::System.Uri.EscapeDataString("take") + "=").Append(global::System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
			urlBuilder_.Append(global::System.Uri.EscapeDataString("skip") + "=").Append(global::System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
			// Removes the trailing '&'. For example, take=20 and skip=40 give
			// ".../patients?take=20&skip=40".
			urlBuilder_.Length--;
			
			// Unlike the delete method, this one awaits the client with the caller's token.
			var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
			try
			{
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
					if (if_None_Match != null)
						request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
					if (x_Api_Version != null)
						request_.Headers.TryAddWithoutValidation("x-api-version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new global::System.Net.Http.HttpMethod("GET");
					
					PrepareRequest(client_, request_, urlBuilder_);
					var url_ = urlBuilder_.ToString();
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
					PrepareRequest(client_, request_, url_);
					
					var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
					var disposeResponse_ = true;
					try
					{
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}
						
						ProcessResponse(client_, response_);
						
						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "200") 
						{
							// A 200 body is deserialized into the page type, and its Object is
							// returned to the caller.
							var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfPatientPatientGroup>(response_, headers_).ConfigureAwait(false);
							return objectResponse_.Object;
						} 
						else
						if (status_ == "400") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad Request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "402") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Payment Required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "403") 
						{
							string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Forbidden", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "404") 
						{
							string responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not Found", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "409") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Conflict", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "429") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too Many Requests", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500") 
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Server Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ != "200" && status_ != "204")
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + ((int)response_.StatusCode).ToString() + ").", (int)response_.StatusCode, responseData_, headers_, null);
						}
						
						// Only a 204 reaches this line, because every other status returns or
						// throws above it. It returns null in place of a page.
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
