/*
 * Sends one update request for an IP address filter rule under a tenant and turns the reply into
 * either the updated rule or an exception. The request URL comes from BaseUrl plus a fixed path
 * with the escaped tenant id put in place of a placeholder. Optional headers are added only when
 * their arguments are non-null, and the body is serialized with the shared `_settings` JSON
 * settings. After sending, the numeric status code selects a branch: one status returns the
 * deserialized rule, several others raise an `ApiException` carrying the raw text and headers, and
 * some of those also carry a typed error body.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.Common.Public;
using Newtonsoft.Json;
using Velnelin.Cloud.Common.Public.Model;

namespace Velnelin.Cloud.App.ApiClient {
	public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
	{
		/// <param name="ipAdressFilterRuleId">The unique identifier of the IP Adress Filter Rule</param>
		/// <param name="body">The IPv4 fields details.</param>
		/// <param name="tenantid">The subscription Identifier</param><param name="x_Correlation_ID">A unique id representing a correlation ID to help with troubleshooting and support.</param><param name="x_Idempotent_ID">A unique identifier for this request.</param><param name="x_Api_Version">The version of the API being requested.</param><param name="if_Match">The entity tag of the target resource for concurrency control.</param>
		/// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
		public async Task<Velnelin.Cloud.App.Public.Model.IPAdressFilterRule> UpdateIPAdressFilterRuleAsync(System.Guid ipAdressFilterRuleId, UpdateIPAdressFilterRuleRequest body, string tenantid, string x_Correlation_ID, string x_Idempotent_ID, string if_Match, string x_Api_Version, System.Threading.CancellationToken cancellationToken)
		{
			// Arguments are checked before any URL or network work, tenantid first, so a call with
			// both arguments null reports tenantid.
			if (tenantid == null)
				throw new System.ArgumentNullException(StringTable.Get(14));
			
			if (body == null)
				throw new System.ArgumentNullException(StringTable.Get(692));
			
			var urlBuilder_ = new System.Text.StringBuilder();
			// Trailing slashes on BaseUrl are trimmed so the appended path does not produce a
			// doubled separator; a null BaseUrl leaves only the path, which is still accepted
			// later because the Uri is built as RelativeOrAbsolute.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(13842));
			// EscapeDataString percent-encodes the tenant id before it replaces the placeholder,
			// so a value such as "a b" is written as "a%20b" and cannot add extra path segments.
			urlBuilder_.Replace(StringTable.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
			
			var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
			using (var request_ = new HttpRequestMessage())
			{
				// Each optional header is skipped when its argument is null, so callers control
				// which headers go out by passing null.
				if (x_Correlation_ID != null)
					request_.Headers.TryAddWithoutValidation(StringTable.Get(764), ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
				
				if (x_Idempotent_ID != null)
					request_.Headers.TryAddWithoutValidation(StringTable.Get(800), ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));
				
				if (if_Match != null)
					request_.Headers.TryAddWithoutValidation("If-Match", ConvertToString(if_Match, System.Globalization.CultureInfo.InvariantCulture));
				
				if (x_Api_Version != null)
					request_.Headers.TryAddWithoutValidation(StringTable.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
				
				// The body is serialized with the shared settings, so any change to `_settings`
				// changes the JSON sent here.
				var content_ = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value));
				content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(StringTable.Get(834));
				request_.Content = content_;
				request_.Method = new HttpMethod(StringTable.Get(892));
				request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(StringTable.Get(254)));
				
				// This overload gets the StringBuilder before it is turned into a string, so any
				// change it makes to the builder ends up in RequestUri.
				PrepareRequest(client_, request_, urlBuilder_);
				
				var url_ = urlBuilder_.ToString();
				request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
				
				// The second overload runs after RequestUri is set and receives the final URL
				// string.
				PrepareRequest(client_, request_, url_);
				
				var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
				try
				{
					// Response headers are copied first and content headers second, so a key that
					// appears in both keeps the content header's values.
					var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
					if (response_.Content != null && response_.Content.Headers != null)
					{
						foreach (var item_ in response_.Content.Headers)
							headers_[item_.Key] = item_.Value;
					}
					
					ProcessResponse(client_, response_);
					
					// The status is compared as text, so a code of 409 becomes "409" before the
					// string comparisons below.
					var status_ = ((int)response_.StatusCode).ToString();
					if (status_ == StringTable.Get(314))
					{
						var objectResponse_ = await ReadObjectResponseAsync<IPAdressFilterRule>(response_, headers_).ConfigureAwait(false);
						return objectResponse_.Object;
					}
					else
					if (status_ == StringTable.Get(278))
					{
						// The branches that deserialize a typed error body put both the parsed
						// object and the raw text into the exception, so callers can read either
						// one.
						var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(response_, headers_).ConfigureAwait(false);
						throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.ResourceErrorResponse<Velnelin.Cloud.Common.Public.Model.ModelValidationError>>(StringTable.Get(288), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
					}
					else
					if (status_ == StringTable.Get(324))
					{
						var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
						throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(StringTable.Get(334), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
					}
					else
					if (status_ == StringTable.Get(362))
					{
						// A missing content becomes an empty string here, while the catch-all
						// branch below uses null in the same case.
						var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
						throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(372), (int)response_.StatusCode, responseData_, headers_, null);
					}
					else
					if (status_ == StringTable.Get(394))
					{
						var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
						throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(404), (int)response_.StatusCode, responseData_, headers_, null);
					}
					else
					if (status_ == StringTable.Get(426))
					{
						var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
						throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(StringTable.Get(436), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
					}
					else
					if (status_ == StringTable.Get(456))
					{
						var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
						throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(StringTable.Get(466), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
					}
					else
					if (status_ == StringTable.Get(504))
					{
						var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
						throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(StringTable.Get(514), (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
					}
					else
					if (status_ != StringTable.Get(314) && status_ != StringTable.Get(560))
					{
						var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
						throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(570) + (int)response_.StatusCode + StringTable.Get(684), (int)response_.StatusCode, responseData_, headers_, null);
					}
					
					// Reached only for the status matched by StringTable.Get(560); the caller
					// receives null and no rule.
					return default;
				}
				finally
				{
					// The response is disposed on every path, both when returning and when
					// throwing. The rule is returned only after its body has already been read, so
					// disposal does not affect it.
					if (response_ != null)
						response_.Dispose();
				}
			}
		}
		
	}
}
