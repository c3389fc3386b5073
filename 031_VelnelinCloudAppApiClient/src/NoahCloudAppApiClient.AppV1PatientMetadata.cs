/*
 * Sends HTTP requests for patient metadata under the app v1 API: one method deletes a single
 * metadata entry by patient and entry id, and the other reads a page of a patient's metadata
 * filtered by context. Both methods follow the same path. They reject a null tenant id, build the
 * URL from BaseUrl plus an escaped path, create a client through CreateHttpClientAsync, set
 * headers and call PrepareRequest twice. They then send through SendRequest, merge the response
 * and content headers into one dictionary, call ProcessResponse, and map the numeric status to a
 * return or to a typed ApiException. The response is disposed in a finally block after any body
 * text has been read, so exceptions carry the body without holding the response open.
 */
namespace Velnelin.Cloud.App.ApiClient
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using System;
	using System.Linq;
	using System.Net.Http;
	using System.Net.Http.Headers;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Threading.Tasks;
	using Velnelin.Cloud.Common.Public.Model;
	using Velnelin.Cloud.Common.Public;
	using Velnelin.Cloud.App.Public.Model;

	public partial class NoahCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, INoahCloudAppApiClient
	{
		/// <summary>
		/// Deletes one metadata entry, and success is a 204, which returns without reading the
		/// body. The tenantid argument is required, while the optional correlation, idempotency and
		/// version values add headers only when they are non-null. The cancellation token flows to
		/// both client creation and sending.
		/// </summary>
		private async System.Threading.Tasks.Task DeletePatientMetadataAsync(System.Guid patientId, System.Guid id, string tenantid, string x_Correlation_ID = null, string x_Idempotent_ID = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			// A null tenant id is rejected before any URL or client work, since it becomes a
			// required header; an empty string passes this check.
			if (tenantid == null)
				throw new System.ArgumentNullException("tenantid");

			var urlBuilder_ = new System.Text.StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "");
			urlBuilder_.Append("/app/v1/patients/{patientId}/metadata/{id}");
			// Each id is formatted under the invariant culture and passed through
			// Uri.EscapeDataString, so reserved characters in the text cannot split or extend the
			// path.
			urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
			urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));
			// The path template has no {tenantid} placeholder, so this replace leaves the URL
			// unchanged; the tenant id is sent as the tenantid header instead.
			urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

			var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
			try
			{
				using (var request_ = new System.Net.Http.HttpRequestMessage())
				{
					// TryAddWithoutValidation adds the raw value without header-format checks and
					// does not throw on a value that the typed header API would reject.
					request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
					// The correlation argument goes out under the api-supportKey header and the
					// idempotency argument under Client-Request-Id, so the header names differ
					// from the parameter names and servers see only the names written here.
					if (x_Correlation_ID != null) request_.Headers.TryAddWithoutValidation("api-supportKey", ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
					if (x_Idempotent_ID != null) request_.Headers.TryAddWithoutValidation("Client-Request-Id", ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
					if (x_Api_Version != null) request_.Headers.TryAddWithoutValidation("Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new System.Net.Http.HttpMethod("DELETE");

					// PrepareRequest runs twice: first with the builder while the URL text can
					// still be changed, then with the finished string after RequestUri is set, so
					// a change made to the builder in the first call reaches the request.
					PrepareRequest(client_, request_, urlBuilder_);
					var url_ = urlBuilder_.ToString();
					// RelativeOrAbsolute lets a URL with no BaseUrl prefix become a relative Uri
					// instead of making the constructor throw.
					request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
					PrepareRequest(client_, request_, url_);

					var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
					try
					{
						// Response headers are copied first and content headers are written over
						// them, so a key present in both keeps the content header's values. The
						// merged map goes to every exception and to ReadObjectResponseAsync.
						var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}

						// ProcessResponse is called after the header map is built and before the
						// status is inspected, for every status.
						ProcessResponse(client_, response_);

						// The status is compared as its decimal string, so HttpStatusCode 204
						// becomes "204" and is matched against the literals below.
						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "204")
						{

							return;
						}
						else
						if (status_ == "400")
						{
							// Content may be null, and then the exception carries null text.
							// Otherwise the whole body is read here, before the finally block
							// disposes the response.
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Malformed request syntax/request parameters or missing required parameters; or invalid media type in the request.", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "402")
						{
							// For this status the body is deserialized into a typed error model,
							// and the generic ApiException keeps both the raw text and the parsed
							// object.
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Request is valid and understood, but cannot be completed at this time due to reasons outside of the control of the recipient.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "403")
						{
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Access denied due to invalid eID credentials, or inadequate access rights.", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "404")
						{
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Resource not found", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "409")
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Request could not be completed due to conflict with the current state of the target resource", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "429")
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too many requests in given amount of time", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500")
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Unexpected server error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ != "200" && status_ != "204")
						{
							// Any status not matched above ends here, and the message embeds the
							// numeric code, for example "(418)".
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + ((int)response_.StatusCode).ToString() + ").", (int)response_.StatusCode, responseText_, headers_, null);
						}

						// Reached only for 200, since 204 returned earlier and every other status
						// threw; the body is not read.
						return;
					}
					finally
					{
						// Disposing in finally releases the response whether the method returns or
						// throws, while the request is released separately by its using block.
						if (response_ != null)
							response_.Dispose();
					}
				}
			}
			finally
			{
			}
		}

		/// <summary>
		/// Get Metadata for Patient
		/// </summary>
		/// <returns>OK</returns>
		/// <exception cref="Noah.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
		public System.Threading.Tasks.Task<PagedCollectionOfPatientMetadata> GetForPatient3Async(System.Guid patientId, string context, int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = null)
		{
			// Passing CancellationToken.None as an eighth argument selects the private overload,
			// the only one with that parameter, so calls through this public entry cannot be
			// cancelled.
			return GetForPatient3Async(patientId, context, skip, take, tenantid, if_None_Match, x_Api_Version, System.Threading.CancellationToken.None);	
		}
		        
		/// <summary>
		/// Reads one page of metadata for a patient. A 200 is deserialized into
		/// PagedCollectionOfPatientMetadata and returned, and errors become ApiException variants
		/// as in the delete path, except that a 400 here carries a parsed validation error.
		/// </summary>
		private async System.Threading.Tasks.Task<PagedCollectionOfPatientMetadata> GetForPatient3Async(System.Guid patientId, string context, int skip, int take, string tenantid, string if_None_Match = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			if (tenantid == null)
				throw new System.ArgumentNullException("tenantid");

			var urlBuilder_ = new System.Text.StringBuilder();
			// The path ends in "?" so each query pair below can be appended as name=value followed
			// by "&".
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/app/v1/patients/{patientId}/metadata?");
			urlBuilder_.Replace("{patientId}", System.Uri.EscapeDataString(ConvertToString(patientId, System.Globalization.CultureInfo.InvariantCulture)));
			// The path template has no {tenantid} placeholder, so this replace leaves the URL
			// unchanged; the tenant id is sent as the tenantid header instead.
			urlBuilder_.Replace("{tenantid}", System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
			if (context != null)
			{
				// A null context leaves the parameter out entirely, while a context of "a b" is
				// appended as "context=a%20b&".
				urlBuilder_.Append(System.Uri.EscapeDataString("context")).Append('=').Append(System.Uri.EscapeDataString(ConvertToString(context, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
			}
			if (skip != null)
			{
				urlBuilder_.Append(System.Uri.EscapeDataString("skip")).Append('=').Append(System.Uri.EscapeDataString(ConvertToString(skip, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
			}
			if (take != null)
			{
				urlBuilder_.Append(System.Uri.EscapeDataString("take")).Append('=').Append(System.Uri.EscapeDataString(ConvertToString(take, System.Globalization.CultureInfo.InvariantCulture))).Append('&');
			}
			// Dropping the last character removes the trailing "&" of the final pair, so
			// "...?context=x&skip=0&take=10&" ends as "...&take=10".
			urlBuilder_.Length--;

			var client_ = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
			try
			{
				using (var request_ = new System.Net.Http.HttpRequestMessage())
				{
					request_.Headers.TryAddWithoutValidation("tenantid", ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture));
					// If-None-Match is sent only when given. A 304 reply is not among the handled
					// statuses, so it reaches the unexpected-status exception.
					if (if_None_Match != null) request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));
					if (x_Api_Version != null) request_.Headers.TryAddWithoutValidation("Api-Version", ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new System.Net.Http.HttpMethod("GET");
					// Accept is set to application/json, matching the JSON model that is
					// deserialized on a 200.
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
							// ReadObjectResponseAsync gets the merged header map along with the
							// response. Only the parsed Object is returned to the caller, and the
							// raw Text is not kept.
							var objectResponse_ = await ReadObjectResponseAsync<PagedCollectionOfPatientMetadata>(response_, headers_).ConfigureAwait(false);
							return objectResponse_.Object;
						}
						else
						if (status_ == "400")
						{
							// Unlike the delete path, a 400 here is parsed into a
							// ResourceErrorResponse of ModelValidationError rather than kept only
							// as plain text.
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>("Bad Request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "402")
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>("Request is valid and understood, but cannot be completed at this time due to reasons outside of the control of the recipient.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "403")
						{
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Access denied due to invalid eID credentials, or inadequate access rights.", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "404")
						{
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							// The 404 message here is "Not Found" with the body text attached,
							// while the typed variants below take their raw text from
							// objectResponse_.Text.
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("Not Found", (int)response_.StatusCode, responseText_, headers_, null);
						}
						else
						if (status_ == "409")
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>("Request could not be completed due to conflict with the current state of the target resource", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "429")
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>("Too many requests in given amount of time", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500")
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>("Unexpected server error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ != "200" && status_ != "204")
						{
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException("The HTTP status code of the response was not expected (" + ((int)response_.StatusCode).ToString() + ").", (int)response_.StatusCode, responseText_, headers_, null);
						}

						// Reached only for a 204, since 200 returned and every other status threw;
						// the caller then gets the type's default value instead of a page.
						return default(PagedCollectionOfPatientMetadata);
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
