using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CoreUtil;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahLib;
using NoahServerLib;
using NOAHErrorLib;
using Xunit;
using DatabaseBlobs = NoahDataObjects.DatabaseBlobs;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoahServerCore.Tests
{
    /// <summary>
    /// A server of its own for each test: settings, licence path, remoting and discovery ports in a
    /// temp folder, all on loopback. The licence stays refused; tests that need the managers start
    /// behind the licence gate.
    /// </summary>
    public abstract class ServerTestBase : IDisposable
    {
        protected const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "NoahServerCore.Tests." + Guid.NewGuid().ToString("N"));
        protected readonly int tcpPort = FreePort();
        protected readonly int udpPort = FreePort();

        protected ServerTestBase()
        {
            Directory.CreateDirectory(dir);
            typeof(ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServerSettings.Instance.BroadcastPort = udpPort;

            var properties = (Dictionary<string, string>)typeof(NoahConfiguration).GetField("properties", Private).GetValue(NoahConfiguration.Instance());
            properties["License_Filename"] = Path.Combine(dir, "License.lic");

            string cfg = Path.Combine(dir, "RemotingSettings.cfg");
            File.WriteAllText(cfg, "<configuration><system.runtime.remoting><application><channels><channel ref=\"tcp\" port=\"" + tcpPort +
                "\" bindTo=\"127.0.0.1\" /></channels></application></system.runtime.remoting></configuration>");
            ServerPrefs.LoadRemotingSettings(cfg);
        }

        public virtual void Dispose()
        {
            ServerManager.Cleanup();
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
        /// The server as its licence handler leaves it when a licence is accepted: the licence
        /// itself is refused, and the handler is then run as for an accepted one.
        /// </summary>
        protected static ServerManager StartBehindLicenceGate()
        {
            var server = (ServerManager)typeof(ServerManager).GetConstructor(Private, null, Type.EmptyTypes, null).Invoke(null);
            typeof(ServerManager).GetMethod("licenseManager_LicenseFileLoaded", Private).Invoke(server, new object[] { true, NOAHErrorType.NoError });
            typeof(ServerManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, server);
            return server;
        }

        protected static void SetDataManager(ServerManager server, NoahDataManager dataManager)
        {
            typeof(ServerManager).GetField("noahDataManager", Private).SetValue(server, dataManager);
        }

        protected static NoahDataManager DataManagerOver(INoah4Database database)
        {
            var dataManager = new NoahDataManager();
            typeof(NoahDataManager).GetField("_noahDatabase", Private).SetValue(dataManager, database);
            return dataManager;
        }

        // A database plug-in that answers the version and the blobs it is given.
        protected class FakeDatabase : RealProxy
        {
            private readonly DatabaseVersion version;
            private readonly DatabaseBlobs blobs;

            public FakeDatabase(DatabaseVersion version, DatabaseBlobs blobs) : base(typeof(INoah4Database))
            {
                this.version = version;
                this.blobs = blobs;
            }

            public INoah4Database Database
            {
                get { return (INoah4Database)GetTransparentProxy(); }
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = call.MethodName == "GetDatabaseVersion" ? (object)version : call.MethodName == "GetDatabaseBlobs" ? blobs
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        protected class TestClient : MarshalByRefObject, INoahClient
        {
            public readonly List<NotifyEventArgs> Received = new List<NotifyEventArgs>();
            public readonly System.Threading.ManualResetEventSlim Notified = new System.Threading.ManualResetEventSlim();
            public string Name { get { return "TestPC"; } }
            public string IPAddress { get { return "127.0.0.1"; } }
            public int ClientPid { get { return 4711; } }
            public Guid GUID { get { return ConnectionGUID; } }
            public Guid ConnectionGUID { get; } = Guid.NewGuid();
            public string ClientVersion { get { return "4.16"; } }
            public object CallContext { get; set; }

            public void Notify(NotifyEventArgs args)
            {
                lock (Received)
                    Received.Add(args);
                Notified.Set();
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}
