
/*
 * Two asynchronous HTTP calls on the partial API client. One fetches a Metadata object identified
 * by context, name and tenant id. The other fetches a tenant's global files, optionally filtered
 * by file type. Both run the same pipeline: check the required arguments, build the URL from
 * BaseUrl plus a path template with escaped values, build a request with optional headers, let
 * both PrepareRequest hooks adjust it, send it through SendRequest, and pass the response to
 * ProcessResponse before branching on the status code. One status returns the deserialized body,
 * one returns null, and every other status throws an ApiException. Most strings, such as paths,
 * header names, the method, status texts and messages, come from StringTable through the
 * EncodedStrings alias.
 */
namespace Velnelin.Cloud.App.ApiClient
{
    using EncodedStrings = StringTable;

    public partial class VelnelinCloudAppApiClient : Velnelin.Cloud.Common.Public.ApiClientBase, IVelnelinCloudAppApiClient
    {
        /// <summary>
        /// Sends one request and maps the response: the status matching table entry 314 returns the
        /// deserialized Metadata, the status matching entry 560 returns null, and any other status
        /// throws an ApiException. The optional if_None_Match and x_Api_Version values become
        /// request headers only when they are non-null. The caller's cancellationToken is passed to
        /// SendRequest only.
        /// </summary>
        public async global::System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.Metadata> GetModifiedMetadataAsync(string context, string name, string tenantid, string if_None_Match = null, string x_Api_Version = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // Each required argument is checked before anything is built, so a null throws
            // ArgumentNullException and no request is sent. An empty string passes this check and
            // is escaped into the URL as an empty segment.
            if (context == null)
                throw new System.ArgumentNullException(EncodedStrings.Get(3072));

            if (name == null)
                throw new System.ArgumentNullException(EncodedStrings.Get(3206));

            if (tenantid == null)
                throw new System.ArgumentNullException(EncodedStrings.Get(14));

            // The URL is BaseUrl with all trailing slashes trimmed, so a BaseUrl ending in "/" or
            // "//" does not produce a doubled slash when the template is appended. When BaseUrl is
            // null, table entry 3162 is used instead.
            var urlBuilder_ = new global::System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : EncodedStrings.Get(3162)).Append(EncodedStrings.Get(3218));
            // StringBuilder.Replace swaps every occurrence of each placeholder for the escaped
            // value. EscapeDataString keeps each value inside one path segment: a name of "a/b c"
            // is inserted as "a%2Fb%20c". Because the text is escaped first, a value that contains
            // another placeholder's text is not replaced again by a later call.
            urlBuilder_.Replace(EncodedStrings.Get(3184), global::System.Uri.EscapeDataString(ConvertToString(context, global::System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace(EncodedStrings.Get(3338), global::System.Uri.EscapeDataString(ConvertToString(name, global::System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Replace(EncodedStrings.Get(160), global::System.Uri.EscapeDataString(ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture)));

            // The client is obtained synchronously before the request is built. The later
            // try/finally has an empty finally block, so nothing here disposes the client.
            var client_ = CreateHttpClientAsync(global::System.Threading.CancellationToken.None).Result;
            try
            {
                // The using block disposes the request on every exit, including the throw branches
                // below.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // TryAddWithoutValidation stores the header text as given, without checking
                    // its format, and reports failure through its return value, which is ignored
                    // here.
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation(EncodedStrings.Get(184), ConvertToString(if_None_Match, global::System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation(EncodedStrings.Get(214), ConvertToString(x_Api_Version, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The method and Accept header come from table entries. The method is built
                    // from a string rather than a predefined HttpMethod instance.
                    request_.Method = new global::System.Net.Http.HttpMethod(EncodedStrings.Get(244));
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(EncodedStrings.Get(254)));

                    // The builder hook runs before the URL is turned into a string, so any change
                    // it makes to urlBuilder_ ends up in RequestUri. The string hook that follows
                    // sees the final URL after RequestUri has been set.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the built URL even if BaseUrl is relative or
                    // null, leaving resolution to the client's base address.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    PrepareRequest(client_, request_, url_);

                    // Only this call observes the caller's cancellation token.
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // Response headers and content headers are merged into one dictionary. A
                        // content header with the same key as a response header overwrites it. The
                        // dictionary is passed to deserialization and to every exception below.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before any status check, so it sees error responses
                        // as well as successful ones.
                        ProcessResponse(client_, response_);

                        // The numeric status code is turned into text and compared with table
                        // strings. For example, 404 becomes "404" and is tested against entries
                        // 314, 278, 324 and so on, in that order.
                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == EncodedStrings.Get(314)) 
                        {
                            // ReadObjectResponseAsync uses the merged headers along with the
                            // response. Only its Object is returned, and the raw Text is dropped.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.Metadata>(response_, headers_).ConfigureAwait(false); 
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == EncodedStrings.Get(278))
                        {
                            // Statuses with no typed error body carry the raw body text in the
                            // exception, or string.Empty when Content is null.
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException(EncodedStrings.Get(288), (int)response_.StatusCode, response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false), (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(324))
                        {
                            // For these statuses the body is deserialized into a typed error
                            // model. Both the raw Text and the parsed Object go into the generic
                            // ApiException, so callers can catch the specific error type.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false); 
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(EncodedStrings.Get(334), (int)response_.StatusCode, objectResponse_.Text, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(362))
                        {
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException(EncodedStrings.Get(372), (int)response_.StatusCode, response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false), (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(394))
                        {
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException(EncodedStrings.Get(404), (int)response_.StatusCode, response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false), (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(426))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false); 
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(EncodedStrings.Get(436), (int)response_.StatusCode, objectResponse_.Text, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(456))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false); 
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(EncodedStrings.Get(466), (int)response_.StatusCode, objectResponse_.Text, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(504))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false); 
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(EncodedStrings.Get(514), (int)response_.StatusCode, objectResponse_.Text, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != EncodedStrings.Get(314) && status_ != EncodedStrings.Get(560))
                        {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException(EncodedStrings.Get(570) + ((int)response_.StatusCode).ToString() + EncodedStrings.Get(684), (int)response_.StatusCode, responseData_, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, null);
                        }

                        // Reached only when the status equals table entry 560, so callers must
                        // expect a null result in that case.
                        return null;
                    }
                    finally
                    {
                        // The response is disposed on every path: after a successful read, after a
                        // null return, and after any exception thrown above. Each branch finishes
                        // reading the body before this runs.
                        response_?.Dispose();
                        }
                }
                }
            finally
            {
            }
        }

        /// <summary>
        /// Same request and response handling as GetModifiedMetadataAsync, with a different path
        /// template and only tenantid as a path value. The optional fileType is sent as query
        /// parameters. It returns the deserialized VelnelinGlobalFiles for the status at entry 314,
        /// null for the status at entry 560, and throws ApiException otherwise.
        /// </summary>
        public async global::System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.VelnelinGlobalFiles> GetGlobalFilesAsync(string tenantid, global::Velnelin.Cloud.App.Public.Model.VelnelinGlobalFilesType? fileType = default(global::Velnelin.Cloud.App.Public.Model.VelnelinGlobalFilesType?), string if_None_Match = null, string x_Api_Version = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            if (tenantid == null)
                throw new System.ArgumentNullException(EncodedStrings.Get(14));

            var urlBuilder_ = new global::System.Text.StringBuilder();
            // The path template comes from entry 3990 and has only the tenant placeholder (entry
            // 160) replaced. The tenant placeholder text is the same one used by the metadata
            // call.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : EncodedStrings.Get(3162)).Append(EncodedStrings.Get(3990));
            urlBuilder_.Replace(EncodedStrings.Get(160), global::System.Uri.EscapeDataString(ConvertToString(tenantid, global::System.Globalization.CultureInfo.InvariantCulture)));
            var queryValues_ = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<string, string>>();
            // The converted fileType text is split on commas and each piece is trimmed. Each piece
            // becomes its own fileType pair. If the conversion yields "a, b", two pairs are added,
            // fileType=a and fileType=b. A text with no comma gives one pair, and an empty text
            // gives one pair with an empty value.
            foreach (var item_ in global::System.Linq.Enumerable.Select(ConvertToString(fileType, global::System.Globalization.CultureInfo.InvariantCulture).Split(new char[]{ ',' }), a_ => a_.Trim()))
            {
                queryValues_.Add(new global::System.Collections.Generic.KeyValuePair<string, string>("fileType", item_));
            }

            // The query parameters are appended after the path placeholder has been replaced, so
            // replacement never touches query values. The order of the pairs follows the order of
            // the split.
            AppendQueryParameters(urlBuilder_, queryValues_);

            var client_ = CreateHttpClientAsync(global::System.Threading.CancellationToken.None).Result;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation(EncodedStrings.Get(184), ConvertToString(if_None_Match, global::System.Globalization.CultureInfo.InvariantCulture));
                    if (x_Api_Version != null)
                        request_.Headers.TryAddWithoutValidation(EncodedStrings.Get(214), ConvertToString(x_Api_Version, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod(EncodedStrings.Get(244));
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(EncodedStrings.Get(254)));

                    // As in the metadata call, the builder hook can still change the query string
                    // before RequestUri is fixed.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    PrepareRequest(client_, request_, url_);

                    // The caller's token cancels only the send, not the client creation above.
                    var response_ = await SendRequest(client_, request_, cancellationToken).ConfigureAwait(false);
                    try
                    {
                        // Merged header dictionary, with content headers taking precedence, shared
                        // by deserialization and every exception below.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        // The same string comparison of status codes as above. The order of the
                        // checks matters only for readability, because each table entry is tested
                        // for equality.
                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == EncodedStrings.Get(314)) 
                        {
                            // The success branch deserializes into VelnelinGlobalFiles and returns
                            // the Object, discarding the raw Text.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.App.Public.Model.VelnelinGlobalFiles>(response_, headers_).ConfigureAwait(false); 
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == EncodedStrings.Get(278))
                        {
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException(EncodedStrings.Get(288), (int)response_.StatusCode, response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false), (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(324))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(response_, headers_).ConfigureAwait(false); 
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus402Error>(EncodedStrings.Get(334), (int)response_.StatusCode, objectResponse_.Text, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(362))
                        {
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException(EncodedStrings.Get(372), (int)response_.StatusCode, response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false), (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(394))
                        {
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException(EncodedStrings.Get(404), (int)response_.StatusCode, response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false), (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(426))
                        {
                            // Typed conflict body. The raw Text is kept next to the parsed Object
                            // so a failed or partial parse still leaves the payload available.
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(response_, headers_).ConfigureAwait(false); 
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus409Conflict>(EncodedStrings.Get(436), (int)response_.StatusCode, objectResponse_.Text, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(456))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(response_, headers_).ConfigureAwait(false); 
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus429TooManyRequestsError>(EncodedStrings.Get(466), (int)response_.StatusCode, objectResponse_.Text, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == EncodedStrings.Get(504))
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(response_, headers_).ConfigureAwait(false); 
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException<Velnelin.Cloud.Common.Public.Model.HttpStatus500Error>(EncodedStrings.Get(514), (int)response_.StatusCode, objectResponse_.Text, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ != EncodedStrings.Get(314) && status_ != EncodedStrings.Get(560))
                        {
                            // The catch-all for statuses not handled above. Content that is null
                            // yields a null response body in the exception.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Velnelin.Cloud.Common.Public.Model.ApiException(EncodedStrings.Get(570) + ((int)response_.StatusCode).ToString() + EncodedStrings.Get(684), (int)response_.StatusCode, responseData_, (global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>>)headers_, null);
                        }

                        // Reached only for the status matching table entry 560.
                        return null;
                    }
                    finally
                    {
                        // Disposes the response on every exit, after any body reading has
                        // finished.
                        response_?.Dispose();
                        }
                }
                }
            finally
            {
            }
        }
    }
}
