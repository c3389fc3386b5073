using Velnelin.Cloud.Common.Public;
using System.Text;


namespace Velnelin.Cloud.App.ApiClient
{
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 472
#pragma warning disable 114

	using System = global::System;


	public partial class VelnelinCloudAppApiClient : ApiClientBase, IVelnelinCloudAppApiClient 
	{
		
		/// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task UnboundactionsDelete(System.Guid unboundactionId, string tenantid, string x_Correlation_ID = null, string x_Idempotent_ID = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			if (tenantid == null)
				throw new System.ArgumentNullException(StringTable.Get(14));

			var builder_ = new StringBuilder();
			builder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(15188));
			builder_.Replace(StringTable.Get(15286), System.Uri.EscapeDataString(ConvertToString(unboundactionId, System.Globalization.CultureInfo.InvariantCulture)));
			builder_.Replace(StringTable.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));
			
			var client_ = CreateHttpClientAsync(System.Threading.CancellationToken.None).Result;
			try
			{
				using (var request_ = new System.Net.Http.HttpRequestMessage())
				{
					if (x_Correlation_ID != null)
						request_.Headers.TryAddWithoutValidation(StringTable.Get(764), ConvertToString(x_Correlation_ID, System.Globalization.CultureInfo.InvariantCulture));
					
					if (x_Idempotent_ID != null)
						request_.Headers.TryAddWithoutValidation(StringTable.Get(800), ConvertToString(x_Idempotent_ID, System.Globalization.CultureInfo.InvariantCulture));

					if (x_Api_Version != null)
						request_.Headers.TryAddWithoutValidation(StringTable.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
					
					request_.Method = new System.Net.Http.HttpMethod(StringTable.Get(1274));

					PrepareRequest(client_, request_, builder_);

					var url_ = builder_.ToString();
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
						if (StringTable.Get(314) == status_)
						{
							return;
						}
						else
						if (StringTable.Get(278) == status_)
						{
							var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(288), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
						}
						else
						if (StringTable.Get(324) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(StringTable.Get(334), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
						}
						else
						if (StringTable.Get(362) == status_)
						{
							var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(372), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
						}
						else
						if (StringTable.Get(394) == status_)
						{
							var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(404), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
						}
						else
						if (StringTable.Get(426) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(StringTable.Get(436), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
						}
						else
						if (StringTable.Get(456) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(StringTable.Get(466), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
						}
						else
						if (StringTable.Get(504) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(StringTable.Get(514), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
						}
						else
						if (status_ != StringTable.Get(314) && status_ != StringTable.Get(560))
						{
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(570) + (int)response_.StatusCode + StringTable.Get(684), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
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

        /// <exception cref="Velnelin.Cloud.Common.Public.Model.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.UnBoundAction> XLMSappsGetAsync(int legacyUnBoundActionId, string tenantid, string if_None_Match = null, string x_Api_Version = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			if (tenantid == null)
				throw new System.ArgumentNullException(StringTable.Get(14));
			
			var client_ = CreateHttpClientAsync(cancellationToken).Result;
			try
			{
				using (var request_ = new System.Net.Http.HttpRequestMessage())
				{
					if (if_None_Match != null)
						request_.Headers.TryAddWithoutValidation(StringTable.Get(1312), ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));

					if (x_Api_Version != null)
						request_.Headers.TryAddWithoutValidation(StringTable.Get(214), ConvertToString(x_Api_Version, System.Globalization.CultureInfo.InvariantCulture));
					
					request_.Method = new System.Net.Http.HttpMethod(StringTable.Get(1380));

					var builder_ = new StringBuilder();
					builder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(StringTable.Get(2580));
					builder_.Replace(StringTable.Get(2660), System.Uri.EscapeDataString(ConvertToString(legacyUnBoundActionId, System.Globalization.CultureInfo.InvariantCulture)));
					builder_.Replace(StringTable.Get(160), System.Uri.EscapeDataString(ConvertToString(tenantid, System.Globalization.CultureInfo.InvariantCulture)));

					PrepareRequest(client_, request_, builder_);

					var url_ = builder_.ToString();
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
						if (StringTable.Get(1404) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.UnBoundAction>(response_, headers_).ConfigureAwait(false);
							return objectResponse_.Object;
						}
						else
						if (StringTable.Get(278) == status_)
						{
							var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(288), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
						}
						else
						if (StringTable.Get(324) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(StringTable.Get(334), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
						}
						else
						if (StringTable.Get(362) == status_)
						{
							var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(372), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
						}
						else
						if (StringTable.Get(394) == status_)
						{
							var responseText_ = (response_.Content == null) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(404), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
						}
						else
						if (StringTable.Get(426) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(StringTable.Get(436), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
						}
						else
						if (StringTable.Get(456) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(StringTable.Get(466), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
						}
						else
						if (StringTable.Get(504) == status_)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(StringTable.Get(514), (int)response_.StatusCode, objectResponse_.Text, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
						}
						else
						if (status_ != StringTable.Get(314) && status_ != StringTable.Get(560))
						{
							var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new Velnelin.Cloud.Common.Public.Model.ApiException(StringTable.Get(570) + response_.StatusCode + StringTable.Get(684), (int)response_.StatusCode, responseText_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null);
						}

						return default(Velnelin.Cloud.App.Public.Model.UnBoundAction);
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

#pragma warning restore 1591
#pragma warning restore 1573
#pragma warning restore 472
#pragma warning restore 114

}
