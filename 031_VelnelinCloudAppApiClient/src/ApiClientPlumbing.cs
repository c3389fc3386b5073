using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Velnelin.Cloud.Common.Public.Model;

namespace Velnelin.Cloud.App.ApiClient
{
    /// <summary>A response body read as T, with the text it was read from.</summary>
    public struct ObjectResponseResult<T>
    {
        public ObjectResponseResult(T responseObject, string responseText)
        {
            Object = responseObject;
            Text = responseText;
        }

        public T Object { get; }

        public string Text { get; }
    }

    /// <summary>
    /// What the generated operations of both clients share: values written into routes, queries and
    /// headers, and response bodies read back.
    /// </summary>
    internal static class ApiClientPlumbing
    {
        internal static string ConvertToString(object value, CultureInfo cultureInfo)
        {
            return value == null ? "" : Convert.ToString(value, cultureInfo);
        }

        internal static async Task<ObjectResponseResult<T>> ReadObjectResponseAsync<T>(HttpResponseMessage response, IReadOnlyDictionary<string, IEnumerable<string>> headers, JsonSerializerSettings settings)
        {
            if (response == null || response.Content == null)
                return new ObjectResponseResult<T>(default(T), string.Empty);

            var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            try
            {
                return new ObjectResponseResult<T>(JsonConvert.DeserializeObject<T>(responseText, settings), responseText);
            }
            catch (JsonException exception)
            {
                throw new ApiException("Could not deserialize the response body string as " + typeof(T).FullName + ".", (int)response.StatusCode, responseText, headers, exception);
            }
        }
    }

    public partial class NoahCloudAppApiClient
    {
        private string ConvertToString(object value, CultureInfo cultureInfo)
        {
            return ApiClientPlumbing.ConvertToString(value, cultureInfo);
        }

        protected Task<ObjectResponseResult<T>> ReadObjectResponseAsync<T>(HttpResponseMessage response, IReadOnlyDictionary<string, IEnumerable<string>> headers)
        {
            return ApiClientPlumbing.ReadObjectResponseAsync<T>(response, headers, JsonSerializerSettings);
        }
    }

    public partial class VelnelinCloudAppApiClient
    {
        private Lazy<JsonSerializerSettings> _settings = new Lazy<JsonSerializerSettings>(() => new JsonSerializerSettings());

        public string BaseUrl { get; set; } = "";

        private string ConvertToString(object value, CultureInfo cultureInfo)
        {
            return ApiClientPlumbing.ConvertToString(value, cultureInfo);
        }

        protected Task<ObjectResponseResult<T>> ReadObjectResponseAsync<T>(HttpResponseMessage response, IReadOnlyDictionary<string, IEnumerable<string>> headers)
        {
            return ApiClientPlumbing.ReadObjectResponseAsync<T>(response, headers, _settings.Value);
        }

        private void ProcessResponse(HttpClient client, HttpResponseMessage response)
        {
        }

        private void AppendQueryParameters(StringBuilder urlBuilder, IEnumerable<KeyValuePair<string, string>> queryValues)
        {
            var separator = urlBuilder.ToString().Contains("?") ? '&' : '?';
            foreach (var pair in queryValues)
            {
                urlBuilder.Append(separator).Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
                separator = '&';
            }
        }
    }
}
