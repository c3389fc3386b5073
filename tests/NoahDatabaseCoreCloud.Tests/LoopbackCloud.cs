using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using VelnelinCloudAppApiClient.Tests;

namespace NoahDatabaseCoreCloud.Tests
{
    /// <summary>
    /// The cloud App API of one tenant on a loopback port, for the routes the cloud database calls:
    /// resources written by legacy id (0: the next number) and read back, metadata by key, and the
    /// tenant's user accounts. Every call is recorded as "METHOD path?query X-BPI-Token".
    /// </summary>
    internal sealed class LoopbackCloud : IDisposable
    {
        public readonly Guid Tenant = Guid.NewGuid();
        public readonly Guid Token = Guid.NewGuid();
        public readonly ConcurrentQueue<string> Calls = new ConcurrentQueue<string>();
        public readonly ConcurrentDictionary<string, string> Store = new ConcurrentDictionary<string, string>();
        public JArray Users = new JArray();
        private readonly LoopbackServer server;
        private int nextId = 100;

        public LoopbackCloud()
        {
            server = new LoopbackServer(Serve);
        }

        public string Host { get { return new Uri(server.BaseUrl).Host; } }
        public int Port { get { return new Uri(server.BaseUrl).Port; } }

        private Task Serve(HttpListenerContext context, string body)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath;
            Calls.Enqueue(request.HttpMethod + " " + request.Url.PathAndQuery + " " + request.Headers["X-BPI-Token"]);
            string prefix = "/app/v1/t/" + Tenant + "/";
            if (!path.StartsWith(prefix))
            {
                LoopbackServer.Reply(context, 404, "{}");
                return Task.CompletedTask;
            }
            path = path.Substring(prefix.Length);
            string stored;
            Match put = Regex.Match(path, "^(patients|actions)/(\\d+)/by-legacy-id$");
            Match byLegacyId = Regex.Match(path + request.Url.Query, "^(patients|actions)/by-legacy-id\\?Legacy(Patient|Action)Id=(\\d+)$");
            if (request.HttpMethod == "PUT" && put.Success)
            {
                string kind = put.Groups[1].Value;
                int id = int.Parse(put.Groups[2].Value);
                JObject resource = JObject.Parse(body);
                resource[kind == "patients" ? "LegacyPatientId" : "LegacyActionId"] = id == 0 ? Interlocked.Increment(ref nextId) : id;
                resource[kind == "patients" ? "PatientGuid" : "ActionId"] = Guid.NewGuid();
                Store[kind + "/" + resource[kind == "patients" ? "LegacyPatientId" : "LegacyActionId"]] = resource.ToString();
                LoopbackServer.Reply(context, 200, resource.ToString());
            }
            else if (request.HttpMethod == "GET" && byLegacyId.Success && Store.TryGetValue(byLegacyId.Groups[1].Value + "/" + byLegacyId.Groups[3].Value, out stored))
                LoopbackServer.Reply(context, 200, stored);
            else if (path.StartsWith("metadata/") && request.HttpMethod == "PUT")
            {
                Store[path] = body;
                LoopbackServer.Reply(context, 200, body);
            }
            else if (path.StartsWith("metadata/") && request.HttpMethod == "GET" && Store.TryGetValue(path, out stored))
                LoopbackServer.Reply(context, 200, stored);
            else if (path == "users" && request.HttpMethod == "GET")
                LoopbackServer.Reply(context, 200, new JObject { ["Items"] = Users, ["TotalCount"] = Users.Count }.ToString());
            else
                LoopbackServer.Reply(context, 404, "{}");
            return Task.CompletedTask;
        }

        /// <summary>Stores a tenant metadata value as the API keeps it.</summary>
        public void PutMetadata(string key, byte[] value)
        {
            Store["metadata/" + key] = new JObject { ["Name"] = key, ["Value"] = Convert.ToBase64String(value) }.ToString();
        }

        public string[] CallsTo(string method)
        {
            return Calls.Where(c => c.StartsWith(method + " ")).ToArray();
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
