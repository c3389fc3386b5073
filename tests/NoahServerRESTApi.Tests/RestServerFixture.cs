using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using CoreUtil;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json.Linq;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahLib;
using NoahServerCore;
using NoahServerLib;
using NoahServerService;
using NOAHErrorLib;
using Xunit;

namespace NoahServerRESTApi.Tests
{
    /// <summary>
    /// The server service as it runs, started behind the licence gate: settings, licence path,
    /// remoting, discovery and REST ports in a temp folder, all on loopback; the core is handed a
    /// database plug-in that records what it is asked. ServerHost starts the REST listener.
    /// </summary>
    public class RestServerFixture : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private const BindingFlags PrivateStatic = BindingFlags.NonPublic | BindingFlags.Static;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "NoahServerRESTApi.Tests." + Guid.NewGuid().ToString("N"));
        private readonly ServerHost host;
        public readonly FakePlugin Database = new FakePlugin(typeof(INoah4Database));
        public readonly FakePlugin UnBound = new FakePlugin(typeof(INoah4UnBoundActionDatabase));
        public readonly FakePlugin ActivityLog = new FakePlugin(typeof(INoah4HIPAALog));
        public readonly MemoryAppender Log = new MemoryAppender();
        public readonly HttpClient Http;

        public RestServerFixture()
        {
            Directory.CreateDirectory(dir);
            typeof(ServerSettings).GetField("SettingsPath", PrivateStatic).SetValue(null, dir);
            typeof(ServerSettings).GetField("instance", PrivateStatic).SetValue(null, null);
            ServerSettings.Instance.BroadcastPort = FreePort();
            var properties = (Dictionary<string, string>)typeof(NoahConfiguration).GetField("properties", Private).GetValue(NoahConfiguration.Instance());
            properties["License_Filename"] = Path.Combine(dir, "License.lic");

            int restPort = FreePort();
            string cfg = Path.Combine(dir, "RemotingSettings.cfg");
            File.WriteAllText(cfg, "<configuration><appSettings><add key=\"RESTAPIHttpPort\" value=\"" + restPort + "\" /></appSettings>" +
                "<system.runtime.remoting><application><channels><channel ref=\"tcp\" port=\"" + FreePort() +
                "\" bindTo=\"127.0.0.1\" /></channels></application></system.runtime.remoting></configuration>");
            typeof(ServerPrefs).GetMethod("LoadRemotingSettings", PrivateStatic).Invoke(null, new object[] { cfg });

            // The server as its licence handler leaves it when a licence is accepted (the licence
            // itself is refused here), over the recording database plug-in.
            var server = (ServerManager)typeof(ServerManager).GetConstructor(Private, null, Type.EmptyTypes, null).Invoke(null);
            typeof(ServerManager).GetMethod("licenseManager_LicenseFileLoaded", Private).Invoke(server, new object[] { true, NOAHErrorType.NoError });
            typeof(ServerManager).GetField("instance", PrivateStatic).SetValue(null, server);
            var dataManager = new NoahDataManager();
            typeof(NoahDataManager).GetField("_noahDatabase", Private).SetValue(dataManager, Database.Proxy);
            typeof(NoahDataManager).GetField("_unboundactionDatabase", Private).SetValue(dataManager, UnBound.Proxy);
            typeof(NoahDataManager).GetField("_hipaaAccessLog", Private).SetValue(dataManager, ActivityLog.Proxy);
            typeof(ServerManager).GetField("noahDataManager", Private).SetValue(server, dataManager);
            typeof(ServerManager).GetMethod("Initialize", Private).Invoke(server, null);

            host = new ServerHost(IntPtr.Zero);

            var root = ((Hierarchy)log4net.LogManager.GetRepository()).Root;
            root.AddAppender(Log);
            root.Level = log4net.Core.Level.All;
            root.Repository.Configured = true;

            Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + restPort + "/") };
        }

        public void Dispose()
        {
            Http.Dispose();
            host.Dispose();
            Directory.Delete(dir, true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Connects a client (api/server/connect) and gives the token it got back.
        /// </summary>
        public string Connect(Guid connectionGuid, string computerName, int processId)
        {
            HttpResponseMessage response = Http.PutAsync("api/server/connect?clientIP=&computerName=" + computerName + "&userId=0&userName=&enableUserLimit=false&remoteProcessId=" +
                processId + "&connectionGuid=" + connectionGuid + "&clientVersion=4.16", new StringContent("")).Result;
            Assert.True(response.IsSuccessStatusCode, response.Content.ReadAsStringAsync().Result);
            return response.Headers.GetValues("TokenKey").Single();
        }

        public HttpResponseMessage Send(HttpMethod method, string uri, string token, object body = null)
        {
            var request = new HttpRequestMessage(method, uri);
            if (token != null)
            {
                request.Headers.Add("TokenKey", token);
            }
            if (body != null)
            {
                request.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            return Http.SendAsync(request).Result;
        }

        public JToken Call(HttpMethod method, string uri, string token, object body = null)
        {
            HttpResponseMessage response = Send(method, uri, token, body);
            string text = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException(method + " " + uri + ": " + (int)response.StatusCode + " " + text);
            }
            return JToken.Parse(text);
        }
    }

    /// <summary>
    /// A plug-in that records each call (name and arguments) and answers what a test set for the
    /// call's name, else the type's default.
    /// </summary>
    public class FakePlugin : RealProxy
    {
        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();

        public FakePlugin(Type type) : base(type)
        {
        }

        public object Proxy
        {
            get { return GetTransparentProxy(); }
        }

        public object[] Called(string name)
        {
            lock (Calls)
            {
                return Calls.Last(c => c.Key == name).Value;
            }
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            lock (Calls)
            {
                Calls.Add(new KeyValuePair<string, object[]>(call.MethodName, (object[])args.Clone()));
            }
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            Func<object[], object> answer;
            object result = Answers.TryGetValue(call.MethodName, out answer) ? answer(args)
                : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }
}
