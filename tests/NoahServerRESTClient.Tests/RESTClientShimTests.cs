using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using NoahDataObjects;
using NoahServerLib;
using NoahServerRESTApi.Tests;
using NoahServerProxy;
using Privevex.Noah.NoahServerRESTApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoahServerRESTClient.Tests
{
    /// <summary>
    /// The server service behind its licence gate with its REST host on loopback
    /// (NoahServerRESTApi.Tests' fixture), in an application domain of its own as the server is a
    /// process of its own; the fake database plug-in is set and read through here.
    /// </summary>
    public class ServerDomain : MarshalByRefObject
    {
        private RestServerFixture server;
        private string token;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public int Start()
        {
            server = new RestServerFixture();
            token = server.Connect(Guid.NewGuid(), "Observer", 1);
            return server.Http.BaseAddress.Port;
        }

        public void Answer(string name, object value)
        {
            server.Database.Answers[name] = args => value;
        }

        public void Fail(string name, string message)
        {
            server.Database.Answers[name] = args => { throw new InvalidOperationException(message); };
        }

        public object[] Called(string name)
        {
            return server.Database.Called(name);
        }

        public bool IsConnected(Guid connectionGuid)
        {
            return Privevex.Noah.NoahServerRESTApi.NoahServerCS.NoahServerCS.ConnectionManager.FindConnection(connectionGuid) != null;
        }

        public void LockServer(bool locked, string reason)
        {
            server.Call(HttpMethod.Post, "api/server/locked?locked=" + locked, token, reason);
        }

        public void Stop()
        {
            server.Dispose();
        }
    }

    public class RestServer : IDisposable
    {
        private readonly AppDomain domain;
        public readonly ServerDomain Server;
        public readonly int Port;

        public RestServer()
        {
            domain = AppDomain.CreateDomain("NoahServer", null, AppDomain.CurrentDomain.SetupInformation);
            Server = (ServerDomain)domain.CreateInstanceAndUnwrap(typeof(ServerDomain).Assembly.FullName, typeof(ServerDomain).FullName);
            Port = Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
            AppDomain.Unload(domain);
        }
    }

    /// <summary>
    /// The client service's sink for server events.
    /// </summary>
    public class EventSink : MarshalByRefObject, IServerEvents
    {
        public readonly List<INotifyEventArgs> Events = new List<INotifyEventArgs>();

        public void Notify(INotifyEventArgs Args)
        {
            lock (Events)
            {
                Events.Add(Args);
            }
        }
    }

    /// <summary>
    /// The client's REST shim (066), made as the program makes it (by name from its assembly),
    /// over the server's REST API (065) on loopback.
    /// </summary>
    public class RESTClientShimTests : IClassFixture<RestServer>
    {
        private readonly RestServer rest;

        public RESTClientShimTests(RestServer rest)
        {
            this.rest = rest;
        }

        private static INoahServerProxy NewShim()
        {
            Type type = typeof(Privevex.Noah.NoahServerRESTClient.RESTClient).Assembly.GetType("Privevex.Noah.NoahServerRESTClient.RESTClientShim");
            return (INoahServerProxy)Activator.CreateInstance(type, true);
        }

        private INoahServerProxy Connect(Guid connectionGuid, NetPerfDel netPerf = null)
        {
            INoahServerProxy shim = NewShim();
            shim.Connect("127.0.0.1", rest.Port, new EventSink(), false, netPerf, 0, connectionGuid, "4.16");
            return shim;
        }

        private static void Close(INoahServerProxy shim)
        {
            shim.Disconnect();
            shim.Dispose();
        }

        [Fact]
        public void AClientConnectsWithItsTokenAndItsConnectionChecksReachTheServer()
        {
            Guid connection = Guid.NewGuid();
            var checks = new List<bool>();
            INoahServerProxy shim = Connect(connection, (ms, available) => { lock (checks) checks.Add(available); });
            try
            {
                Assert.True(rest.Server.IsConnected(connection));
                Assert.Equal("http://127.0.0.1:" + rest.Port + "/", shim.ServerLocation);

                shim.GetNoahServerManager().EnablePingTimer(true);
                for (int i = 0; i < 100 && checks.Count == 0; i++, Thread.Sleep(100)) { }
                lock (checks)
                {
                    Assert.NotEmpty(checks);
                    Assert.DoesNotContain(false, checks);
                }
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void TheServersVersionPropertiesAndLockStateAreRead()
        {
            rest.Server.Answer("GetDatabaseVersion", new DatabaseVersion { MajorVersion = 4, MinorVersion = 16 });
            rest.Server.Answer("GetDatabaseBlobs", new NoahDataObjects.DatabaseBlobs { serverSpecificSet = "<PwExpDurInDays>90</PwExpDurInDays>" });
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                INoahServer server = shim.GetNoahServerManager();
                ServerVersion version = server.GetServerVersion();
                Assert.Equal(4, version.VersionMS);
                Assert.Equal(16, version.VersionLS);
                ServerProperties properties = server.GetServerProperties();
                Assert.Equal(16, properties.ServerVersion.VersionLS);
                Assert.Equal(Environment.MachineName, properties.ServerMachineName);
                Assert.Equal("<PwExpDurInDays>90</PwExpDurInDays>", properties.DatabaseBlobs.serverSpecificSet);

                string message;
                rest.Server.LockServer(true, "Backup running");
                Assert.True(shim.GetNoahServerSideManager().IsServerLocked(out message));
                Assert.Equal("Backup running", message);
                rest.Server.LockServer(false, "");
                Assert.False(shim.GetNoahServerSideManager().IsServerLocked(out message));
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void APatientIsLockedForOneUserUntilItIsUnlocked()
        {
            INoahServerProxy first = Connect(Guid.NewGuid());
            INoahServerProxy second = Connect(Guid.NewGuid());
            try
            {
                int lockedBy;
                Assert.True(first.GetLockPatientManager().LockPatient(31, 7, out lockedBy));
                Assert.Equal(7, lockedBy);
                Assert.False(second.GetLockPatientManager().LockPatient(31, 8, out lockedBy));
                Assert.Equal(7, lockedBy);

                Assert.True(first.GetLockPatientManager().UnlockPatient(31));
                Assert.False(first.GetLockPatientManager().UnlockPatient(31));
                Assert.True(second.GetLockPatientManager().LockPatient(31, 8, out lockedBy));
                Assert.True(second.GetLockPatientManager().UnlockPatient(31));
            }
            finally
            {
                Close(first);
                Close(second);
            }
        }

        [Fact]
        public void APatientAndTheActionsOfASessionAreReadFromTheServersDatabase()
        {
            rest.Server.Answer("GetPatient", new Patient(3, "Ann", "B", "Smith") { Active = 0, birthday = new DateTimeStamp { Type = DateTimeStamp.dtposType.Exact, Date = new DateTime(1970, 5, 17) } });
            rest.Server.Answer("GetActions", new[] { new NoahDataObjects.Action { actionId = 8, sessionId = 9, name = "Audiogram" } });
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                Patient patient = shim.GetNoahServerManager().GetPatient(3);
                Assert.Equal(3, rest.Server.Called("GetPatient")[0]);
                Assert.Equal(3, patient.patientID);
                Assert.Equal("Ann", patient.firstName);
                Assert.Equal("B", patient.midInit);
                Assert.Equal("Smith", patient.lastName);
                Assert.Equal(0, patient.Active);
                Assert.Equal(new DateTime(1970, 5, 17), patient.birthday.Date);

                NoahDataObjects.Action action = Assert.Single(shim.GetNoahServerManager().GetActions(9));
                Assert.Equal(9, rest.Server.Called("GetActions")[0]);
                Assert.Equal(8, action.actionId);
                Assert.Equal("Audiogram", action.name);
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void ADisconnectedClientIsLetGoByTheServer()
        {
            Guid connection = Guid.NewGuid();
            INoahServerProxy shim = Connect(connection);
            shim.Disconnect();
            for (int i = 0; i < 50 && rest.Server.IsConnected(connection); i++, Thread.Sleep(100)) { }
            Assert.False(rest.Server.IsConnected(connection));
            shim.Dispose();
        }

        [Fact]
        public void WithNoServerTheConnectFailsAndCanBeTriedAgain()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            INoahServerProxy shim = NewShim();
            Assert.ThrowsAny<Exception>(() => shim.Connect("127.0.0.1", port, new EventSink(), false, null, 0, Guid.NewGuid(), "4.16"));
            // nothing was kept of the failed try: the next one goes to the server again
            Guid connection = Guid.NewGuid();
            shim.Connect("127.0.0.1", rest.Port, new EventSink(), false, null, 0, connection, "4.16");
            Assert.True(rest.Server.IsConnected(connection));
            Close(shim);
        }

        [Fact]
        public void AnErrorTheServerReportsReachesTheCallerWithItsMessage()
        {
            rest.Server.Fail("GetUser", "no such user");
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                var error = Assert.Throws<NoahHttpException>(() => shim.GetNoahServerManager().GetUser(5));
                Assert.Equal(HttpStatusCode.InternalServerError, error.StatusCode);
                Assert.Equal("no such user", error.Response.Message);
                // the connection stands: the next call is answered
                Assert.False(shim.GetLockPatientManager().UnlockPatient(77));
            }
            finally
            {
                Close(shim);
            }
        }
    }
}
