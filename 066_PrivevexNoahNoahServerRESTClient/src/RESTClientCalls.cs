using Privevex.Noah.NoahServerRESTApi;
using Privevex.Noah.NoahServerRESTClient.Helpers;
using Privevex.Noah.NoahServerRESTModel.Authentication;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Request;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Privevex.Noah.NoahServerRESTModel.Responses;
using AutoMapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using RESTModel = Privevex.Noah.NoahServerRESTModel;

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
            request.Send(body);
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
        /// The answer as T, or as its JSON where it is no T (an object for a list, a value for a
        /// type that holds none).
        /// </summary>
        internal dynamic PutAsync<T>(string resource, Func<string, object> body = null, Action<dynamic> response = null)
        {
            string text = Call(resource, body?.Invoke(resource));
            Func<string, object> answer;
            dynamic result;
            try
            {
                result = Answers.TryGetValue(Key(resource), out answer) ? answer(text) : Read<T>(text);
            }
            catch (JsonException)
            {
                result = JToken.Parse(text);
            }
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
            string text = Call(resource, body(resource));
            Func<string, object> answer;
            return Answers.TryGetValue(Key(resource), out answer) ? (T)answer(text) : Read<T>(text);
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
                string given = resource.Substring(split + 1);
                string[] values = given.Split('/');
                string verb = resource.Substring(0, resource.IndexOf(' '));
                bool bodyInRoute = false;
                string route = Regex.Replace(resource.Substring(verb.Length + 1, split - verb.Length - 1), @"(\w+=)?\{(\w+)(:date)?\}", m =>
                {
                    string name = m.Groups[2].Value;
                    int index;
                    PropertyInfo member = body?.GetType().GetProperty(name);
                    object value = name == "guid" ? connectionGuid
                        : int.TryParse(name, out index) ? (index < values.Length ? values[index] : null)
                        : member != null ? member.GetValue(body)
                        : body is string || body is byte[] ? body : null;
                    bodyInRoute |= value != null && value == body;
                    if (m.Groups[3].Success)
                    {
                        value = DateTime.FromBinary(long.Parse((string)value)).ToString("o");
                    }
                    if (value is byte[])
                    {
                        value = Convert.ToBase64String((byte[])value);
                    }
                    // a list is given as the query value repeated
                    IEnumerable list = value is string ? null : value as IEnumerable;
                    return string.Join("&", (list ?? new[] { value }).Cast<object>().Select(item => m.Groups[1].Value +
                        Uri.EscapeDataString(Convert.ToString(item, System.Globalization.CultureInfo.InvariantCulture) ?? "")));
                });
                Func<object, string, object> routeBody;
                if (Bodies.TryGetValue(Key(resource), out routeBody))
                {
                    body = routeBody(body, given);
                }

                var request = new HttpRequestMessage(new HttpMethod(verb), route);
                if (tokenKey != null)
                {
                    request.Headers.Add("TokenKey", tokenKey);
                }
                if (header != null)
                {
                    request.Headers.Add(header.Item1, header.Item2);
                }
                // a GET carries its values in the route only, as does a call whose body went whole into it
                if (body != null && verb != "GET" && !bodyInRoute)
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

        #region What the routes read

        private static string Key(string resource)
        {
            return resource.Substring(0, resource.IndexOf('|') + 1);
        }

        private static string Base64(byte[] bytes)
        {
            return bytes == null ? null : Convert.ToBase64String(bytes);
        }

        private static object Deserialized(string text)
        {
            string serialized = Read<string>(text);
            return serialized == null ? null : ObjectSerializer.StringToObject(serialized);
        }

        /// <summary>
        /// The body a route (065) reads, made of what the shim hands in (the body, the values
        /// after the '|') where the two differ: the server's objects (actions, sessions, a
        /// password, a data request) go as base64 of their binary serialization, lists and texts
        /// bare, single values in the route's request type.
        /// </summary>
        private static readonly Dictionary<string, Func<object, string, object>> Bodies = new Dictionary<string, Func<object, string, object>>
        {
            { Resources.PutActionRequestor, (body, given) =>
                {
                    var p = (PutActionRequestorParams)body;
                    return new PutActionRequest { OperationType = p.opType, Action = ObjectSerializer.ObjectToString(Mapper.Map<NoahDataObjects.Action>(p.action)), PublicData = Base64(p.publicData), PrivateData = Base64(p.privateData), FastView = p.fastView };
                } },
            { Resources.PutUnBoundActionRequestor, (body, given) =>
                {
                    var p = (PutUnboundActionRequestorParams)body;
                    return new PutUnboundAction { OperationType = p.opType, UnboundAction = ObjectSerializer.ObjectToString(Mapper.Map<NoahDataObjects.UnBoundAction>(p.action)), PublicData = Base64(p.publicData), PrivateData = Base64(p.privateData) };
                } },
            { Resources.PutSession, (body, given) => ObjectSerializer.ObjectToString(body) },
            { Resources.ValidateLoginAuthToken, (body, given) => ObjectSerializer.ObjectToString(((ValidateLoginParams)body).password) },
            { Resources.DataAccessNoLogin, (body, given) => ObjectSerializer.ObjectToString(body) },
            { Resources.PutActionReferences, (body, given) => ((PutActionReferencesResponse)body).actionReferences },
            { Resources.PutUnBoundActionReferences, (body, given) => ((PutActionReferencesResponse)body).actionReferences },
            { Resources.SetPreference, (body, given) => ((SetPreferenceParams)body).preference },
            { Resources.XmlValidationAudiogram, (body, given) => Encoding.UTF8.GetString(((Tuple<string, string, byte[]>)body).Item3) },
            { Resources.XmlValidation, (body, given) => Encoding.UTF8.GetString(((Tuple<short, short, byte[]>)body).Item3) },
            { Resources.PutPatientIdentification, (body, given) =>
                {
                    string[] v = given.Split(new[] { '/' }, 3);
                    return new UpdatePatientIdentification { ManufacturerId = int.Parse(v[1]), Identification = v[2] };
                } },
            { Resources.DeletePatientIdentification, (body, given) =>
                {
                    string[] v = given.Split(new[] { '/' }, 3);
                    return new DeletePatientIdentification { ManufacturerId = int.Parse(v[1]), Identification = v[2] };
                } },
            { Resources.AddNameToRemoteHost, (body, given) => new AddNameToRemoteHostRequest { HostName = (string)body } },
            { Resources.DeleteNameForRemoteHost, (body, given) => new DeleteNameForRemoteHostRequest { HostName = (string)body } },
            { Resources.PutAppPermissions, (body, given) => new PutAppPermissionsRequest { AppPermissions = Mapper.Map<RESTModel.Domain.AppPermission[]>(body) } },
            { Resources.DelAppPermissions, (body, given) => new DeleteAppPermissionsRequest { AppPermissions = Mapper.Map<List<RESTModel.Domain.AppPermission>>(body) } },
            { Resources.DelMobileAppPermissions, (body, given) => new DeleteMobileAppPermissionsRequest { AppPermissions = (int[])body } },
            { Resources.HIPAALogSaveArchivedPath, (body, given) => given },
            { Resources.GlobalClientSettings, (body, given) => ((Tuple<string, string>)body).Item2 },
            { Resources.HIPAALogBackupActivityLog, (body, given) => given },
            { Resources.HIPAALogRestoreActivityLog, (body, given) => given },
        };

        /// <summary>
        /// What the shim reads of the routes that answer a server object serialized.
        /// </summary>
        private static readonly Dictionary<string, Func<string, object>> Answers = new Dictionary<string, Func<string, object>>
        {
            { Resources.PutActionRequestor, text => new { action = Deserialized(text) } },
            { Resources.PutUnBoundActionRequestor, text => new { action = Deserialized(text) } },
            { Resources.PutSession, text => Tuple.Create(Deserialized(text)) },
            { Resources.DataAccessNoLogin, text => Deserialized(text) },
            { Resources.HandleNoahDataObjectWrapper, text => Deserialized(text) },
            { Resources.HandleNoahDataObjectWrapperInDb, text => Deserialized(text) },
            { Resources.HandleNoahEngineDataObject, text => Deserialized(text) },
        };

        #endregion
    }

    /// <summary>
    /// A call to one route, sent when its answer is asked for, or when it is sent with a body.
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

        private string answer;

        internal void Send(object body)
        {
            answer = client.Call(Resource, body);
        }

        internal string GetResponse()
        {
            return answer ?? client.Call(Resource, null);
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
