// Stand-in for the cloud service the cloud database plug-in 051 (through 031's App API client) and the
// provisioning client 061 call. The service belongs to another party and no machine here reaches it;
// this console program answers, on this machine, only the routes the program's own code calls, from
// what it was sent (kept in memory while it runs):
// - the App API of one tenant, app/v1/t/<TenantId>/...: patients, actions, unbound actions and app
//   permissions written by legacy id (PUT <kind>/<id>/by-legacy-id, id 0: the next number), read (GET
//   <kind>/by-legacy-id?Legacy...Id=<id>, GET <kind>/<guid>) and deleted (DELETE <kind>/by-legacy-id?...);
//   a patient's sessions written and listed (POST, GET patient-sessions/by-legacy-patient-id?
//   LegacyPatientId=), read and deleted like the others (patient-sessions/by-legacy-session-id?...); a
//   patient's actions, those of his sessions (GET <base>/patients/<id>/actions, outside the tenant's
//   routes), the actions of a module (actions/by-module-id); the fast view and references of an action
//   or unbound action (<kind>/<id>/fast-view|references); patient setups (POST patients/<guid>/setups,
//   PUT, DELETE .../setups/<id>, GET patient-setups/by-legacy-patient-id[-and-module-id], by-module-id);
//   identifications (PUT, DELETE patient-identifications/by-legacy-id, GET patients/by-identification);
//   the activity log (POST activity-logs); unbound actions, app permissions and activity records listed
//   (those of the period From..To); the patient search (POST patients/advanced-search?Skip=&Take=: every
//   word of SearchText begins the first, middle or last name); metadata by key of the tenant, a patient
//   or a user (GET, PUT, DELETE [patients|users/<id>/]metadata/<key>); the tenant's user accounts (GET
//   users?Skip=&Take=&Name=..., from the Users file). Each call carries the tenant's X-BPI-Token or a
//   bearer token handed out here.
// - the OAuth authority 031's client asks: oauth/.well-known/openid-configuration, oauth/jwks and
//   oauth/token (client credentials of ClientId and ClientSecret).
// - the provisioning routes, provisioning/remotehosts/<id>: the remote host got or created by id and
//   key (PUT), its information (PATCH), its names claimed and given back (PUT, DELETE aliases/<name>),
//   whether a name is free for it (GET aliases/<name>/available) or taken over from the host an
//   ownership key names (POST aliases/claim). "current" is the host last got with the caller's
//   Consumer-Subscription-Key.
// What it does not hold is answered 404 (an action's fast view and references are deleted whether or not
// it had any); a call without a valid token 401.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudService
{
    public sealed class CloudServer : IDisposable
    {
        // Per kind of resource: the legacy id and the cloud id it is kept under.
        private static readonly Dictionary<string, string[]> Ids = new Dictionary<string, string[]>
        {
            { "patients", new[] { "LegacyPatientId", "PatientGuid" } },
            { "actions", new[] { "LegacyActionId", "ActionId" } },
            { "unbound-actions", new[] { "LegacyId", "UnBoundActionId" } },
            { "patient-sessions", new[] { "LegacySessionId", "SessionId" } },
            { "app-permissions", new[] { "LegacyId", "Id" } }
        };

        private const string Kinds = "(patients|actions|unbound-actions|patient-sessions|app-permissions)";

        private static readonly JsonSerializerSettings Plain = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, JObject> resources = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> metadata = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JToken> parts = new Dictionary<string, JToken>();
        private readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();
        private readonly Dictionary<string, JObject> hosts = new Dictionary<string, JObject>();
        private readonly Dictionary<string, string> currentHosts = new Dictionary<string, string>();
        private readonly JArray users;
        private readonly string clientId, clientSecret, subscriptionKey;

        public readonly Guid TenantId;
        public readonly Guid BpiToken;

        /// <summary>
        /// Listens at the prefixes (e.g. http://localhost:8400/) with the settings TenantId, BpiToken
        /// (new ones when empty), ClientId, ClientSecret, SubscriptionKey and Users (a JSON file).
        /// </summary>
        public CloudServer(IEnumerable<string> prefixes, NameValueCollection settings)
        {
            TenantId = string.IsNullOrEmpty(settings["TenantId"]) ? Guid.NewGuid() : Guid.Parse(settings["TenantId"]);
            BpiToken = string.IsNullOrEmpty(settings["BpiToken"]) ? Guid.NewGuid() : Guid.Parse(settings["BpiToken"]);
            clientId = NullIfEmpty(settings["ClientId"]);
            clientSecret = settings["ClientSecret"] ?? "";
            subscriptionKey = NullIfEmpty(settings["SubscriptionKey"]);
            string usersFile = NullIfEmpty(settings["Users"]);
            users = usersFile == null ? new JArray() : JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, usersFile)));
            foreach (string prefix in prefixes)
                listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Listen);
        }

        public static void Main(string[] args)
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            string port = args.Length > 0 ? args[0] : settings["Port"] ?? "8400";
            using (var service = new CloudServer(new[] { "http://localhost:" + port + "/", "http://127.0.0.1:" + port + "/" }, settings))
            {
                Console.WriteLine("Cloud service stand-in at http://localhost:{0}/ (OAuth authority .../oauth, provisioning .../provisioning/)", port);
                Console.WriteLine("TenantId {0}", service.TenantId);
                Console.WriteLine("BpiToken {0}", service.BpiToken);
                Console.WriteLine("Enter stops it.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                var _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            int status;
            JToken answer;
            try
            {
                lock (resources)
                    status = Answer(request, body, out answer);
            }
            catch (JsonException ex)
            {
                status = 400;
                answer = new JObject { ["error"] = ex.Message };
            }
            Console.WriteLine("{0} {1} -> {2}", request.HttpMethod, request.Url.PathAndQuery, status);
            context.Response.StatusCode = status;
            if (answer != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }

        private int Answer(HttpListenerRequest request, string body, out JToken answer)
        {
            answer = null;
            string path = request.Url.AbsolutePath.Trim('/');
            string authority = "http://" + request.Url.Authority + "/oauth";
            string tenant = "app/v1/t/" + TenantId + "/";
            if (Regex.IsMatch(path, "^patients/\\d+/actions$"))
                path = tenant + path; // 031 lists a patient's actions outside the tenant's routes
            if (path == "oauth/.well-known/openid-configuration")
                answer = new JObject { ["issuer"] = authority, ["jwks_uri"] = authority + "/jwks", ["token_endpoint"] = authority + "/token" };
            else if (path == "oauth/jwks")
                answer = new JObject { ["keys"] = new JArray() };
            else if (path == "oauth/token" && request.HttpMethod == "POST")
                return Token(request.Headers["Authorization"], body, out answer);
            else if (path.StartsWith("provisioning/"))
                return Provisioning(request, path.Substring("provisioning/".Length), body, out answer);
            else if (!path.StartsWith(tenant, StringComparison.OrdinalIgnoreCase))
                return 404;
            else if (!Authorized(request.Headers))
                return 401;
            else
                return Tenant(request.HttpMethod, path.Substring(tenant.Length), request.QueryString, body, out answer);
            return 200;
        }

        private bool Authorized(NameValueCollection headers)
        {
            Guid bpiToken;
            DateTime expiry;
            string bearer = headers["Authorization"] ?? "";
            return Guid.TryParse(headers["X-BPI-Token"], out bpiToken) && bpiToken == BpiToken
                || bearer.StartsWith("Bearer ") && tokens.TryGetValue(bearer.Substring(7), out expiry) && expiry > DateTime.UtcNow;
        }

        /// <summary>
        /// A bearer token for an hour for the client credentials (form fields, or the Basic header 033
        /// sends: base64 of tenant:client id and base64 of the secret).
        /// </summary>
        private int Token(string authorization, string body, out JToken answer)
        {
            Dictionary<string, string> form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0].Replace('+', ' ')), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
            string id, secret;
            form.TryGetValue("client_id", out id);
            form.TryGetValue("client_secret", out secret);
            if (authorization != null && authorization.StartsWith("Basic "))
            {
                Func<string, string> decode = s => Encoding.UTF8.GetString(Convert.FromBase64String(s));
                string[] basic = decode(authorization.Substring(6)).Split(new[] { ':' }, 2);
                id = decode(basic[0]).Split(new[] { ':' }, 2).Last();
                secret = basic.Length > 1 ? decode(basic[1]) : "";
            }
            string grant;
            form.TryGetValue("grant_type", out grant);
            if (grant != "client_credentials")
                answer = new JObject { ["error"] = "unsupported_grant_type" };
            else if (clientId == null || id != clientId || secret != clientSecret)
                answer = new JObject { ["error"] = "invalid_client" };
            else
            {
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = DateTime.UtcNow.AddHours(1);
                answer = new JObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = 3600 };
                return 200;
            }
            return 400;
        }

        private int Tenant(string method, string route, NameValueCollection query, string body, out JToken answer)
        {
            answer = null;
            JObject found;
            Match put = Regex.Match(route, "^" + Kinds + "/(\\d+)/by-legacy-id$");
            Match byLegacyId = Regex.Match(route, "^" + Kinds + "/by-legacy-(session-)?id$");
            Match byGuid = Regex.Match(route, "^" + Kinds + "/([0-9a-fA-F-]{36})$");
            Match part = Regex.Match(route, "^(actions|unbound-actions)/(\\d+)/(fast-view|references)$");
            Match setup = Regex.Match(route, "^patients/([0-9a-fA-F-]{36})/setups(/([0-9a-fA-F-]{36}))?$");
            Match patientActions = Regex.Match(route, "^patients/(\\d+)/actions$");
            if (Regex.IsMatch(route, "^((patients|users)/[^/]+/)?metadata/[^/]+$"))
                return Metadata(method, Uri.UnescapeDataString(route), body, out answer);
            if (method == "PUT" && put.Success)
                answer = Put(put.Groups[1].Value, int.Parse(put.Groups[2].Value), JsonConvert.DeserializeObject<JObject>(body, Plain));
            else if (byLegacyId.Success && (method == "GET" || method == "DELETE"))
            {
                string key = byLegacyId.Groups[1].Value + "/" + query[Ids[byLegacyId.Groups[1].Value][0]];
                if (!resources.TryGetValue(key, out found))
                    return 404;
                if (method == "DELETE")
                {
                    resources.Remove(key);
                    return 204;
                }
                answer = found;
            }
            else if (method == "GET" && byGuid.Success)
            {
                answer = ByGuid(byGuid.Groups[1].Value, byGuid.Groups[2].Value);
                if (answer == null)
                    return 404;
            }
            else if (method == "POST" && route == "patients/advanced-search")
            {
                string[] words = ((string)JObject.Parse(body)["SearchText"] ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                answer = Page(resources.Where(r => r.Key.StartsWith("patients/")).Select(r => r.Value)
                    .Where(p => words.All(w => new[] { "FirstName", "MidInit", "LastName" }.Any(f => ((string)p[f] ?? "").StartsWith(w, StringComparison.OrdinalIgnoreCase))))
                    .OrderBy(p => (string)p["LastName"]).ThenBy(p => (string)p["FirstName"]).ThenBy(p => (int)p["LegacyPatientId"]), query);
            }
            else if (method == "GET" && route == "users")
                answer = Page(users.Children<JObject>().Where(u => new[] { "Name", "Initials", "FirstName", "LastName" }
                    .All(f => string.IsNullOrEmpty(query[f]) || string.Equals((string)u[f], query[f], StringComparison.OrdinalIgnoreCase))), query);
            else if (route == "patient-sessions/by-legacy-patient-id" && (method == "GET" || method == "POST"))
            {
                // The sessions of the patient of the legacy id: listed, or one written (LegacySessionId 0: a new one).
                if (!resources.TryGetValue("patients/" + query["LegacyPatientId"], out found))
                    return 404;
                if (method == "GET")
                    answer = Page(Of("patient-sessions").Where(s => (string)s["LegacyPatientId"] == query["LegacyPatientId"]), query);
                else
                {
                    JObject session = JsonConvert.DeserializeObject<JObject>(body, Plain);
                    session["LegacyPatientId"] = found["LegacyPatientId"];
                    session["PatientId"] = found["PatientGuid"];
                    answer = Put("patient-sessions", (int)session["LegacySessionId"], session);
                }
            }
            else if (method == "GET" && patientActions.Success)
            {
                // A patient's actions are those of his sessions.
                string[] sessions = Of("patient-sessions").Where(s => (string)s["LegacyPatientId"] == patientActions.Groups[1].Value).Select(s => (string)s["LegacySessionId"]).ToArray();
                answer = Page(Of("actions").Where(a => sessions.Contains((string)a["LegacySessionId"])), query);
            }
            else if (method == "GET" && route == "actions/by-module-id")
                answer = Page(Of("actions").Where(a => (string)a["ModuleId"] == query["ModuleId"]), query);
            else if (part.Success)
            {
                // The fast view or references of an action (or unbound action) held. They are deleted after
                // the action, whether or not it had any.
                if (method == "DELETE")
                {
                    parts.Remove(route);
                    return 204;
                }
                if (method == "PUT" && resources.ContainsKey(part.Groups[1].Value + "/" + part.Groups[2].Value))
                    parts[route] = JsonConvert.DeserializeObject<JToken>(body, Plain);
                else if (method != "GET" || !parts.TryGetValue(route, out answer))
                    return 404;
            }
            else if (setup.Success && (method == "POST" || method == "PUT" || method == "DELETE"))
            {
                // A setup of the patient of the cloud id: created, or written or deleted by its id.
                JObject patient = ByGuid("patients", setup.Groups[1].Value);
                string key = "patient-setups/" + (setup.Groups[2].Success ? setup.Groups[3].Value : Guid.NewGuid().ToString());
                if (patient == null || setup.Groups[2].Success && !resources.ContainsKey(key))
                    return 404;
                if (method == "DELETE")
                {
                    resources.Remove(key);
                    return 204;
                }
                JObject kept = JsonConvert.DeserializeObject<JObject>(body, Plain);
                kept["Id"] = key.Substring("patient-setups/".Length);
                kept["PatientId"] = patient["PatientGuid"];
                kept["LegacyPatientId"] = patient["LegacyPatientId"];
                answer = resources[key] = kept;
            }
            else if (method == "GET" && route.StartsWith("patient-setups/by-"))
            {
                // By the patient's legacy id (LegacyId), the module (ModuleId), or both: the one setup.
                IEnumerable<JObject> setups = Of("patient-setups").Where(s => (query["LegacyId"] == null || (string)s["LegacyPatientId"] == query["LegacyId"])
                    && (query["ModuleId"] == null || (string)s["ModuleId"] == query["ModuleId"]));
                answer = route.EndsWith("-and-module-id") ? setups.FirstOrDefault() : Page(setups, query);
                if (answer == null)
                    return 404;
            }
            else if (route == "patient-identifications/by-legacy-id" && (method == "PUT" || method == "DELETE"))
            {
                // A manufacturer's identification of a patient held (PUT the body, DELETE the query).
                JObject sent = method == "PUT" ? JsonConvert.DeserializeObject<JObject>(body, Plain)
                    : new JObject { ["LegacyPatientId"] = query["LegacyPatientId"], ["LegacyManufacturerId"] = query["LegacyManufacturerId"], ["Identification"] = query["Identification"] };
                string key = string.Join("/", "identifications", sent["LegacyPatientId"], sent["LegacyManufacturerId"], sent["Identification"]);
                if (method == "DELETE")
                    return parts.Remove(key) ? 204 : 404;
                if (!resources.ContainsKey("patients/" + sent["LegacyPatientId"]))
                    return 404;
                parts[key] = sent;
            }
            else if (method == "GET" && route == "patients/by-identification")
                answer = Page(parts.Where(p => p.Key.StartsWith("identifications/")).Select(p => p.Value)
                    .Where(i => (string)i["LegacyManufacturerId"] == query["ManufacturerCode"] && (string)i["Identification"] == query["Identification"] && resources.ContainsKey("patients/" + i["LegacyPatientId"]))
                    .Select(i => resources["patients/" + i["LegacyPatientId"]]), query);
            else if (method == "POST" && route == "activity-logs")
            {
                JObject record = JsonConvert.DeserializeObject<JObject>(body, Plain);
                record["Id"] = Guid.NewGuid().ToString();
                answer = resources["activity-logs/" + record["Id"]] = record;
            }
            else if (method == "GET" && (route == "unbound-actions" || route == "app-permissions" || route == "activity-logs"))
            {
                // Unbound actions created, activity records dated, from From up to To.
                string date = route == "activity-logs" ? "Date" : "CreateDate";
                answer = Page(Of(route).Where(r => query["From"] == null
                    || DateTime.Parse(query["From"], CultureInfo.InvariantCulture) <= (DateTime)r[date] && (DateTime)r[date] <= DateTime.Parse(query["To"], CultureInfo.InvariantCulture)), query);
            }
            else
                return 404;
            return 200;
        }

        private IEnumerable<JObject> Of(string kind)
        {
            return resources.Where(r => r.Key.StartsWith(kind + "/")).Select(r => r.Value);
        }

        private JObject ByGuid(string kind, string guid)
        {
            return Of(kind).FirstOrDefault(r => string.Equals((string)r[Ids[kind][1]], guid, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Keeps the resource under its legacy id (0: one more than the highest of its kind) and its
        /// cloud id (kept from the resource it replaces, else the one sent, else a new one).
        /// </summary>
        private JObject Put(string kind, int id, JObject resource)
        {
            string[] ids = Ids[kind];
            if (id == 0)
                id = resources.Keys.Where(k => k.StartsWith(kind + "/")).Select(k => int.Parse(k.Substring(kind.Length + 1))).DefaultIfEmpty(0).Max() + 1;
            JObject old;
            Guid sent;
            resources.TryGetValue(kind + "/" + id, out old);
            resource[ids[0]] = id;
            resource[ids[1]] = old != null ? old[ids[1]] : Guid.TryParse((string)resource[ids[1]], out sent) && sent != Guid.Empty ? sent.ToString() : Guid.NewGuid().ToString();
            resources[kind + "/" + id] = resource;
            return resource;
        }

        private static JObject Page(IEnumerable<JObject> items, NameValueCollection query)
        {
            List<JObject> all = items.ToList();
            int skip, take;
            int.TryParse(query["Skip"], out skip);
            if (!int.TryParse(query["Take"], out take))
                take = all.Count;
            return new JObject { ["Items"] = new JArray(all.Skip(skip).Take(take)), ["TotalCount"] = all.Count };
        }

        private int Metadata(string method, string key, string body, out JToken answer)
        {
            JObject found;
            answer = null;
            if (method == "PUT")
                answer = metadata[key] = JsonConvert.DeserializeObject<JObject>(body, Plain);
            else if (!metadata.TryGetValue(key, out found))
                return 404;
            else if (method == "GET")
                answer = found;
            else if (method == "DELETE")
            {
                metadata.Remove(key);
                return 204;
            }
            else
                return 404;
            return 200;
        }

        private int Provisioning(HttpListenerRequest request, string route, string body, out JToken answer)
        {
            answer = null;
            Match match = Regex.Match(route, "^remotehosts/([^/]+)(/aliases/([^/]+)(/available)?)?$");
            if (subscriptionKey != null && request.Headers["Subscription-Key"] != subscriptionKey)
                return 401;
            if (!match.Success)
                return 404;
            string consumer = request.Headers["Consumer-Subscription-Key"] ?? "";
            string id = match.Groups[1].Value, alias = match.Groups[2].Success ? Uri.UnescapeDataString(match.Groups[3].Value) : null;
            string method = request.HttpMethod;
            JObject host;
            if (id == "current")
                currentHosts.TryGetValue(consumer, out id);
            hosts.TryGetValue(id ?? "", out host);
            if (alias == null && method == "PUT")
            {
                JObject idAndKey = JObject.Parse(body);
                if (host == null)
                    hosts[id] = host = new JObject { ["Id"] = id, ["Key"] = idAndKey["Key"], ["Aliases"] = new JArray() };
                else if ((string)host["Key"] != (string)idAndKey["Key"])
                    return 403;
                currentHosts[consumer] = id;
            }
            else if (host == null)
                return 404;
            else if (alias == null && method == "PATCH")
            {
                foreach (JProperty field in JObject.Parse(body).Properties().Where(p => p.Name != "Id" && p.Name != "Key" && p.Name != "Aliases" && p.Value.Type != JTokenType.Null))
                    host[field.Name] = field.Value;
            }
            else if (match.Groups[4].Success && method == "GET")
            {
                answer = !hosts.Values.Any(h => h != host && h["Aliases"].Any(a => string.Equals((string)a, alias, StringComparison.OrdinalIgnoreCase)));
                return 200;
            }
            else if (alias == "claim" && method == "POST")
            {
                string ownershipKey = (string)JToken.Parse(body);
                JObject[] owners = hosts.Values.Where(h => h != host && (string)h["Key"] == ownershipKey).ToArray();
                if (owners.Length == 0)
                    return 404;
                foreach (JObject owner in owners)
                {
                    ((JArray)host["Aliases"]).Add(owner["Aliases"].Children());
                    owner["Aliases"] = new JArray();
                }
                answer = host["Aliases"];
                return 200;
            }
            else if (alias != null && method == "PUT")
            {
                if (hosts.Values.Any(h => h != host && h["Aliases"].Any(a => string.Equals((string)a, alias, StringComparison.OrdinalIgnoreCase))))
                    return 409;
                if (!host["Aliases"].Any(a => (string)a == alias))
                    ((JArray)host["Aliases"]).Add(alias);
            }
            else if (alias != null && method == "DELETE")
            {
                JToken held = host["Aliases"].FirstOrDefault(a => (string)a == alias);
                if (held == null)
                    return 404;
                held.Remove();
            }
            else
                return 404;
            answer = host;
            return 200;
        }
    }
}
