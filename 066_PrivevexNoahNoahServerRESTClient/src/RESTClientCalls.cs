using Privevex.Noah.NoahServerRESTApi;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// The calls the shim makes to the server's REST API (Resources): each sends the connection's
    /// token (header TokenKey, from api/server/connect) and reads the answer as the type the call
    /// names. A failed call is handed to the error handler and then thrown to the caller; an
    /// answer other than success is thrown as a NoahHttpException.
    /// </summary>
    public partial class RESTClient
    {
        private readonly HttpClient http;
        private readonly Action<Exception> errorHandler;
        private Guid connectionGuid;
        private bool enableUserLimit;
        private string tokenKey;

        // the access tokens a login hands out (empty when none)
        internal string _adminAuthAccessToken = string.Empty;
        internal string _userAuthAccessToken = string.Empty;
        internal string _clientAuthAccessToken = string.Empty;
        internal string _serverAuthAccessToken = string.Empty;

        // the client's own settings (appSettings of this assembly's .config)
        internal readonly ClientSettings db = new ClientSettings();

        public RESTClient(string server, int port, Action<Exception> errorHandler)
        {
            BaseAddress = "http://" + server + ":" + port + "/";
            http = new HttpClient { BaseAddress = new Uri(BaseAddress) };
            this.errorHandler = errorHandler;
        }

        public string BaseAddress { get; private set; }

        /// <summary>
        /// Registers the connection with the server and keeps the token it answers with.
        /// </summary>
        internal void Connect(Guid connectionGuid, bool enableUserLimit, string clientVersion)
        {
            this.connectionGuid = connectionGuid;
            this.enableUserLimit = enableUserLimit;
            using (HttpResponseMessage response = Send(Resources.Connect + Environment.MachineName + "/" + enableUserLimit + "/" + Process.GetCurrentProcess().Id + "/" + clientVersion, null))
            {
                tokenKey = response.Headers.GetValues("TokenKey").First();
            }
        }

        /// <summary>
        /// Lets the server release the connection (a server that is gone is only reported) and
        /// closes the client's HTTP connections.
        /// </summary>
        internal void Disconnect()
        {
            try
            {
                Call(Resources.Disconnect, null);
            }
            catch (Exception)
            {
                // reported through the error handler
            }
            tokenKey = null;
            http.Dispose();
        }

        internal bool EnabledUserLimits()
        {
            return enableUserLimit;
        }

        /// <summary>
        /// Whether the server still answers for this connection (the ping also keeps it alive there).
        /// </summary>
        internal bool SignalRClientConnected()
        {
            return GetAsync<bool>(Resources.Ping);
        }

        // The token lasts 4 hours (api/server/connect); it is renewed at half of that.
        internal int GetTokenRefreshMinutes()
        {
            return 120;
        }

        internal void RefreshToken()
        {
            string token = GetAsync<string>(Resources.RefreshToken);
            if (!string.IsNullOrEmpty(token))
            {
                tokenKey = token.Substring(token.IndexOf(':') + 1);
            }
        }

        internal void ResetAuthenticationToken()
        {
            _adminAuthAccessToken = _userAuthAccessToken = _clientAuthAccessToken = _serverAuthAccessToken = string.Empty;
        }

        internal bool enableHIPAALog
        {
            get { return GetAsync<bool>(Resources.EnableHIPAALog); }
            set { Call(Resources.PutEnableHIPAALog, new NoahServerRESTModel.Requests.EnableHIPAALog { Enable = value }); }
        }

        internal bool mobileAppEditPatientsEnable
        {
            get { return GetAsync<bool>(Resources.EnableMobileAppEditPatients); }
            set { Call(Resources.PutEnableMobileAppEditPatients, new NoahServerRESTModel.Requests.UpdateEnableMobileAppEditPatients { Enable = value }); }
        }

        /// <summary>
        /// Saves what the url answers in the file path.
        /// </summary>
        internal void GetUrlContent(string url, string path)
        {
            try
            {
                using (var webClient = new WebClient())
                {
                    webClient.DownloadFile(url, path);
                }
            }
            catch (Exception e)
            {
                errorHandler?.Invoke(e);
                throw;
            }
        }

        #region The call forms of the shim

        internal RESTRequest CreateRequest(string resource)
        {
            return new RESTRequest(this, resource);
        }

        internal T GetDataResponse<T>(Func<string> getResponse)
        {
            return Read<T>(getResponse());
        }

        internal void SendRequest(RESTRequest request, object body)
        {
            Call(request.Resource, body);
        }

        internal T GetAsync<T>(string resource, object body = null)
        {
            return Read<T>(Call(resource, body));
        }

        internal void PutAsync(string resource, Func<string, object> body = null)
        {
            Call(resource, body?.Invoke(resource));
        }

        /// <summary>
        /// The answer as T, or as its JSON where it is no T (an object for a list).
        /// </summary>
        internal dynamic PutAsync<T>(string resource, Func<string, object> body = null, Action<dynamic> response = null)
        {
            string text = Call(resource, body?.Invoke(resource));
            dynamic result = text.TrimStart().StartsWith("{") && typeof(IEnumerable).IsAssignableFrom(typeof(T)) ? (dynamic)JToken.Parse(text) : Read<T>(text);
            response?.Invoke(result);
            return result;
        }

        internal void DeleteAsync(string resource)
        {
            Call(resource, null);
        }

        /// <summary>
        /// status is what the server answers when that is an object, else T's default.
        /// </summary>
        internal void DeleteAsync<T>(string resource, Func<string, object> body, out T status)
        {
            string text = Call(resource, body(resource));
            status = text.TrimStart().StartsWith("{") ? Read<T>(text) : default(T);
        }

        internal T Post<T>(string resource, Func<string, object> body)
        {
            return Read<T>(Call(resource, body(resource)));
        }

        internal T Post<T, TRequest>(string resource, TRequest body)
        {
            return Read<T>(Call(resource, body));
        }

        internal T PostAsync<T>(string resource, Func<string, object> body, Action<HttpStatusCodeStorage> response)
        {
            return GetResponse<T, object>(resource, body, response);
        }

        internal T GetResponse<T, TRequest>(string resource, Func<string, TRequest> body, Action<HttpStatusCodeStorage> response)
        {
            HttpStatusCodeStorage status = new HttpStatusCodeStorage();
            T result = Read<T>(Call(resource, body(resource), status));
            response?.Invoke(status);
            return result;
        }

        /// <summary>
        /// Sends the access token of the given kind in a header of that name beside the call.
        /// </summary>
        internal T PostSecure<T, TRequest>(AuthTokenType tokenType, PutAccessTokenParams token, string resource, TRequest body)
        {
            return Read<T>(Call(resource, body, null, token._serverAuthAccessToken == null ? null : Tuple.Create(tokenType.ToString(), token._serverAuthAccessToken)));
        }

        #endregion

        #region Requests and answers

        internal string Call(string resource, object body, HttpStatusCodeStorage status = null, Tuple<string, string> header = null)
        {
            using (HttpResponseMessage response = Send(resource, body, status, header))
            {
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }

        private HttpResponseMessage Send(string resource, object body, HttpStatusCodeStorage status = null, Tuple<string, string> header = null)
        {
            try
            {
                int split = resource.IndexOf('|');
                string[] values = resource.Substring(split + 1).Split('/');
                string verb = resource.Substring(0, resource.IndexOf(' '));
                string route = Regex.Replace(resource.Substring(verb.Length + 1, split - verb.Length - 1), @"\{(\w+)\}", m =>
                {
                    string name = m.Groups[1].Value;
                    int index;
                    object value = name == "guid" ? connectionGuid
                        : int.TryParse(name, out index) ? (index < values.Length ? values[index] : null)
                        : body?.GetType().GetProperty(name)?.GetValue(body);
                    return Uri.EscapeDataString(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "");
                });

                var request = new HttpRequestMessage(new HttpMethod(verb), route);
                if (tokenKey != null)
                {
                    request.Headers.Add("TokenKey", tokenKey);
                }
                if (header != null)
                {
                    request.Headers.Add(header.Item1, header.Item2);
                }
                // a GET carries its values in the route only
                if (body != null && verb != "GET")
                {
                    request.Content = new ObjectContent(body.GetType(), body, new JsonMediaTypeFormatter());
                }
                HttpResponseMessage response = http.SendAsync(request).GetAwaiter().GetResult();
                if (status != null)
                {
                    status.StatusCode = response.StatusCode;
                }
                if (!response.IsSuccessStatusCode)
                {
                    string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    response.Dispose();
                    throw new NoahHttpException(response.StatusCode, verb + " " + route, text);
                }
                return response;
            }
            catch (Exception e)
            {
                errorHandler?.Invoke(e);
                throw;
            }
        }

        /// <summary>
        /// Reads an answer as T. Where T holds the answer in one member (an answer type of the
        /// model), the answer is put in it: a list in T's one list member, a single value or an
        /// object that names none of T's members in T's one other member.
        /// </summary>
        internal static T Read<T>(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return default(T);
            }
            JToken json = JToken.Parse(text);
            Type type = typeof(T);
            if (json.Type != JTokenType.Null && type.IsClass && type != typeof(string) && type != typeof(object) && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                PropertyInfo[] members = type.GetProperties().Where(p => p.CanWrite).ToArray();
                bool isList = json.Type == JTokenType.Array;
                PropertyInfo[] fitting = members.Where(p => isList == (p.PropertyType != typeof(byte[]) && p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType))).ToArray();
                bool named = json.Type == JTokenType.Object && type.GetProperties().Any(p => ((JObject)json).Property(p.Name, StringComparison.OrdinalIgnoreCase) != null);
                if (fitting.Length == 1 && !named)
                {
                    json = new JObject(new JProperty(fitting[0].Name, json));
                }
            }
            return json.ToObject<T>();
        }

        #endregion
    }

    /// <summary>
    /// A call to one route, sent when its answer is asked for.
    /// </summary>
    internal class RESTRequest
    {
        private readonly RESTClient client;

        internal RESTRequest(RESTClient client, string resource)
        {
            this.client = client;
            Resource = resource;
        }

        internal string Resource { get; private set; }

        internal string GetResponse()
        {
            return client.Call(Resource, null);
        }
    }

    /// <summary>
    /// The HTTP status a call was answered with.
    /// </summary>
    internal class HttpStatusCodeStorage
    {
        internal HttpStatusCode StatusCode { get; set; }
    }
}
