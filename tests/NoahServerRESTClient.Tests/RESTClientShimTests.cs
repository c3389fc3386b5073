using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using NoahDataObjects;
using NoahServerLib;
using NoahServerRESTApi.Tests;
using NoahServerProxy;
using NoahSystemCS_SharedLib;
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

        private FakePlugin Plugin(string plugin)
        {
            return (FakePlugin)typeof(RestServerFixture).GetField(plugin).GetValue(server);
        }

        /// <summary>
        /// The plug-in answers value, and sets its argument refIndex (a ref or out one) to refValue.
        /// </summary>
        public void Answer(string name, object value, string plugin = "Database", int refIndex = -1, object refValue = null)
        {
            Plugin(plugin).Answers[name] = args =>
            {
                if (refIndex >= 0)
                {
                    args[refIndex] = refValue;
                }
                return value;
            };
        }

        public void Fail(string name, string message)
        {
            server.Database.Answers[name] = args => { throw new InvalidOperationException(message); };
        }

        public object[] Called(string name, string plugin = "Database")
        {
            return Plugin(plugin).Called(name);
        }

        public bool IsConnected(Guid connectionGuid)
        {
            return Privevex.Noah.NoahServerRESTApi.NoahServerCS.NoahServerCS.ConnectionManager.Clients[connectionGuid] != null;
        }

        /// <summary>
        /// The patient and the user the connection selected last.
        /// </summary>
        public int[] Selected(Guid connectionGuid)
        {
            var client = Privevex.Noah.NoahServerRESTApi.NoahServerCS.NoahServerCS.ConnectionManager.Clients[connectionGuid];
            return new[] { client.PatientID, client.UserID };
        }

        /// <summary>
        /// The server lets the connection go once it was not used for this long (checked as often).
        /// </summary>
        public void IdleWindow(Guid connectionGuid, int milliseconds)
        {
            System.Timers.Timer timer = Privevex.Noah.NoahServerRESTApi.NoahServerCS.NoahServerCS.ConnectionManager.Clients[connectionGuid].ConnectionTimer;
            timer.GetType().GetField("interval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(timer, milliseconds);
            timer.Interval = milliseconds;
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

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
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
        public void DataCommandsManufacturerDataTheSelectedPatientAndUserAndTheClientsSettingsReachTheServer()
        {
            rest.Server.Answer("GetPatient", new Patient(3, "Ann", "B", "Smith"));
            Guid connection = Guid.NewGuid();
            INoahServerProxy shim = Connect(connection);
            try
            {
                INoahServer server = shim.GetNoahServerManager();
                object command = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = 3 };
                server.HandleNoahDataObjectWrapper(ref command);
                Assert.Equal("Smith", ((Noah4Patient)command).LastName);
                Assert.Equal(3, rest.Server.Called("GetPatient")[0]);
                command = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = 3 };
                shim.GetNoahServerSideManager().HandleNoahDataObjectWrapper(ref command);
                Assert.Equal("Ann", ((Noah4Patient)command).FirstName);
                // a command answered with nothing
                command = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.PutConfigurationDataByPropertyValue, Data = new Noah4ConfigurationDataByPropertyValue { Scope = "Test", Property = "A", Value = "1" } };
                server.HandleNoahDataObjectWrapper(ref command);
                Assert.Null(command);

                server.PutManufacturerSetup(new[] { new ManufacturerSetup { ManufacturerID = 1, Key = "PrintConfiguration/Noah4GUI/Default", SetupData = new byte[] { 7 } } });
                ManufacturerSetup setup = ((ManufacturerSetup[])rest.Server.Called("PutManufacturerSetup")[0])[0];
                Assert.Equal("PrintConfiguration/Noah4GUI/Default", setup.Key);
                Assert.Equal(new byte[] { 7 }, setup.SetupData);

                server.PatientSelected(3);
                server.UserSelected(7);
                Assert.Equal(new[] { 3, 7 }, rest.Server.Selected(connection));

                server.SetGlobalClientSettings("FastViewsEnabled", false);
                Assert.Equal(false, server.GetGlobalClientSettings("FastViewsEnabled"));
                server.RemoveGlobalClientSettings("FastViewsEnabled");
                Assert.Null(server.GetGlobalClientSettings("FastViewsEnabled"));
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void TheServerIsLockedAndItsClientsAreListedThroughTheServerSideManager()
        {
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                INoahServerSideManager side = shim.GetNoahServerSideManager();
                string message;
                Assert.True(side.LockServer("Backup running"));
                Assert.True(side.IsServerLocked(out message));
                Assert.Equal("Backup running", message);
                Assert.True(side.UnlockServer());
                Assert.False(side.IsServerLocked(out message));

                Assert.Contains(side.GetConnectedClientInfos(), c => c.ComputerName == Environment.MachineName);
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void WithNoEventHubTheClientConnectsWithoutServerEvents()
        {
            int hubPort = FreePort();
            Guid connection = Guid.NewGuid();
            INoahServerProxy shim = NewShim();
            Task connect = Task.Run(() => shim.Connect("127.0.0.1", rest.Port, new EventSink(), false, null, 0, connection, "4.16", new ConnectParams { SignalRTCPPort = hubPort }));
            try
            {
                Assert.True(connect.Wait(30000));
                Assert.True(rest.Server.IsConnected(connection));
                Assert.True(shim.GetNoahServerManager().ServerConnection());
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
        public void DisposeWhileAnEventIsDeliveredEndsTheEventThread()
        {
            INoahServerProxy shim = NewShim();
            Task dispose = null;
            var sink = new BlockingSink(() =>
            {
                dispose = Task.Run(() => shim.Dispose());
                Thread.Sleep(500);
            });
            shim.Connect("127.0.0.1", rest.Port, sink, false, null, 0, Guid.NewGuid(), "4.16");
            shim.GetType().GetMethod("PostNotify", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(shim, new object[] { new NotifyEventArgs(EventType.PatientAdded) });
            for (int i = 0; i < 50 && dispose == null; i++, Thread.Sleep(100)) { }
            bool ended = dispose.Wait(5000);
            shim.Disconnect();
            Assert.True(ended);
        }

        public class BlockingSink : IServerEvents
        {
            private readonly System.Action notified;

            public BlockingSink(System.Action notified)
            {
                this.notified = notified;
            }

            public void Notify(INotifyEventArgs Args)
            {
                notified();
            }
        }

        [Fact]
        public void WithNoServerTheConnectFailsAndCanBeTriedAgain()
        {
            int port = FreePort();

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
                // by value (to the client service's applications) it is a plain exception with the message
                var formatter = new BinaryFormatter();
                var stream = new MemoryStream();
                formatter.Serialize(stream, error);
                stream.Position = 0;
                Exception received = (Exception)formatter.Deserialize(stream);
                Assert.Equal(typeof(Exception), received.GetType());
                Assert.Equal(error.Message, received.Message);
                // the connection stands: the next call is answered
                Assert.False(shim.GetLockPatientManager().UnlockPatient(77));
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void AnIdleClientCheckingItsConnectionEachPingTimeIsKeptAndOneThatStopsIsLetGo()
        {
            Guid connection = Guid.NewGuid();
            INoahServerProxy shim = Connect(connection);
            try
            {
                // a ping time of 1 s (restCommCheck); the server lets a connection go after three unused ones
                rest.Server.IdleWindow(connection, 3000);
                shim.GetNoahServerManager().EnablePingTimer(true);
                Thread.Sleep(5000);
                Assert.True(rest.Server.IsConnected(connection));

                shim.GetNoahServerManager().EnablePingTimer(false);
                for (int i = 0; i < 100 && rest.Server.IsConnected(connection); i++, Thread.Sleep(100)) { }
                Assert.False(rest.Server.IsConnected(connection));
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void ActionsAndASessionArePutAsTheServersObjectsAndComeBackAsStored()
        {
            rest.Server.Answer("PutSession", null, refIndex: 0, refValue: new Session { Id = 12, PatientId = 3 });
            rest.Server.Answer("PutAction", null, refIndex: 0, refValue: new NoahDataObjects.Action { actionId = 55, sessionId = 12, name = "Audiogram" });
            rest.Server.Answer("PutUnBoundAction", null, "UnBound", 0, new UnBoundAction { ID = 66, Description = "Hearing test" });
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                INoahServer server = shim.GetNoahServerManager();
                var session = new Session { PatientId = 3 };
                server.PutSession(0, ref session);
                Assert.Equal(3, ((Session)rest.Server.Called("PutSession")[0]).PatientId);
                Assert.Equal(12, session.Id);

                var action = new NoahDataObjects.Action { sessionId = 12, moduleId = 21, name = "Audiogram", opcode = 621, deviceType = 2, dataFmtStd = 500, dataFmtExt = 3 };
                server.PutAction(0, 0, opType.opUPDATE, ref action, new byte[] { 1, 2 }, null, null);
                object[] put = rest.Server.Called("PutAction");
                var sent = (NoahDataObjects.Action)put[0];
                Assert.Equal(new[] { 21, 621, 2, 500, 3 }, new[] { sent.moduleId, sent.opcode, sent.deviceType, sent.dataFmtStd, sent.dataFmtExt });
                Assert.Equal(new byte[] { 1, 2 }, put[1]);
                Assert.Null(put[2]);
                Assert.Equal(55, action.actionId);

                var unbound = new UnBoundAction { Description = "Hearing test" };
                server.PutUnBoundAction(0, 0, opType.opADD, ref unbound, null, new byte[] { 3 });
                Assert.Equal("Hearing test", ((UnBoundAction)rest.Server.Called("PutUnBoundAction", "UnBound")[0]).Description);
                Assert.Equal(new byte[] { 3 }, rest.Server.Called("PutUnBoundAction", "UnBound")[2]);
                Assert.Equal(66, unbound.ID);
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void AnActionWithLargeDataIsStoredAndReadBackThroughADataCommand()
        {
            byte[] data = new byte[200000];
            new Random(5).NextBytes(data);
            rest.Server.Answer("GetActions", new[] { new NoahDataObjects.Action { actionId = 56, sessionId = 12 } });
            rest.Server.Answer("GetActionData", null, refIndex: 1, refValue: data);
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                object command = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.PutNoah4Action, Data = new Noah4Action { SessionID = 12, PublicBlob = data } };
                shim.GetNoahServerManager().HandleNoahDataObjectWrapper(ref command);
                Assert.Equal(data, rest.Server.Called("PutAction")[1]);

                command = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetNoah4ActionsForSession, Data = 12 };
                shim.GetNoahServerManager().HandleNoahDataObjectWrapper(ref command);
                Assert.Equal(data, Assert.Single((Noah4Action[])command).PublicBlob);
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void AlertsAndAppAcceptStatesGoAsTheModelsTheRoutesTake()
        {
            rest.Server.Answer("GetDashboardAlerts", new[] { new DashboardAlert { Description = "Check hearing aid" } });
            rest.Server.Answer("GetMobileApps", new[] { new MobileApp { ModuleID = 9 } });
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                INoahServer server = shim.GetNoahServerManager();
                server.CreateDashboardAlert(new DashboardAlert { Description = "Battery low", Priority = 2 });
                Assert.Equal(2, ((DashboardAlert)rest.Server.Called("CreateDashboardAlert")[0]).Priority);
                Assert.Equal("Check hearing aid", server.GetDashboardAlerts(new DashboardAlertSearchOptions(AlertAssignee.Unassigned))[0].Description);
                Assert.Equal(AlertAssignee.Unassigned, ((DashboardAlertSearchOptions)rest.Server.Called("GetDashboardAlerts")[0]).Assignee);
                server.PutAppAcceptStates(new[] { new AppAcceptState { ModuleID = 9, AcceptState = AcceptState.Accepted } });
                Assert.Equal(AcceptState.Accepted, ((MobileApp)rest.Server.Called("RegisterMobileApp")[0]).AcceptState);
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void ActionReferencesAndUnboundActionsGoAsTheListsTheServerTakes()
        {
            rest.Server.Answer("GetUnBoundActions", new[] { new UnBoundAction { ID = 4 }, new UnBoundAction { ID = 5 } }, "UnBound");
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                INoahServer server = shim.GetNoahServerManager();
                server.PutUnBoundActionReferences(0, 9, new[] { 1, 2 });
                Assert.Equal(9, rest.Server.Called("PutUnBoundActionReferences", "UnBound")[0]);
                Assert.Equal(new[] { 1, 2 }, rest.Server.Called("PutUnBoundActionReferences", "UnBound")[1]);
                server.PutActionReferences(0, 8, new[] { 3 });
                Assert.Equal(new[] { 3 }, rest.Server.Called("PutActionReferences")[1]);

                Assert.Equal(new[] { 4, 5 }, Array.ConvertAll(server.GetUnBoundActions(new[] { 4, 5 }), a => a.ID));
                Assert.Equal(new[] { 4, 5 }, rest.Server.Called("GetUnBoundActions", "UnBound")[0]);
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void ALoginIsValidatedWithThePasswordTheClientGave()
        {
            rest.Server.Answer("ValidateLogin", true, refIndex: 2, refValue: 7);
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                int userId;
                Assert.True(shim.GetNoahServerManager().ValidateLogin("ab", "secret", out userId));
                Assert.Equal(7, userId);
                object[] login = rest.Server.Called("ValidateLogin");
                Assert.Equal("ab", login[0]);
                Assert.Equal("secret", login[1]);
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void ActivityLogRecordsAreArchivedAndDeletedBeforeTheDateGivenAndTheLogBackedUp()
        {
            rest.Server.Answer("HIPAALogArchiveRecords", 4, "ActivityLog");
            rest.Server.Answer("HIPAALogDeleteRecords", 2, "ActivityLog");
            rest.Server.Answer("HIPAALogBackupActivityLog", "saved", "ActivityLog");
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                INoahServer server = shim.GetNoahServerManager();
                var prior = new DateTime(2020, 3, 1, 8, 30, 0);
                Assert.Equal(4, server.HIPAALogArchiveRecords(prior));
                Assert.Equal(prior, rest.Server.Called("HIPAALogArchiveRecords", "ActivityLog")[0]);
                Assert.Equal(2, server.HIPAALogDeleteRecords(prior.AddDays(1)));
                Assert.Equal(prior.AddDays(1), rest.Server.Called("HIPAALogDeleteRecords", "ActivityLog")[0]);

                Assert.Equal("saved", server.HIPAALogBackupActivityLog("/var/backup/log.bak"));
                Assert.Equal("/var/backup/log.bak", rest.Server.Called("HIPAALogBackupActivityLog", "ActivityLog")[0]);
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void ArchivedActivityLogRecordsAreReadFromTheArchiveFileGiven()
        {
            rest.Server.Answer("HIPAALogRetrieveArchivedRecords", new List<HIPAALogRec> { new HIPAALogRec { UserID = "ab", Activity = "Login" } }, "ActivityLog");
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                object next = null;
                var start = new DateTime(2020, 3, 1, 8, 30, 0);
                HIPAALogRec record = Assert.Single(shim.GetNoahServerManager().HIPAALogRetrieveArchivedRecords(ref next, start, start.AddDays(1), "Archive2020.log"));
                Assert.Equal("Login", record.Activity);
                object[] read = rest.Server.Called("HIPAALogRetrieveArchivedRecords", "ActivityLog");
                Assert.Equal(new object[] { start, start.AddDays(1), "Archive2020.log" }, new[] { read[1], read[2], read[3] });
            }
            finally
            {
                Close(shim);
            }
        }

        [Fact]
        public void PatientsAreQueriedAndCountedByTheServersDatabase()
        {
            rest.Server.Answer("GetPatients", new[] { new Patient(3, "Ann", "B", "Smith") });
            INoahServerProxy shim = Connect(Guid.NewGuid());
            try
            {
                INoahServer server = shim.GetNoahServerManager();
                Patient found = Assert.Single(server.QueryPatient(new Patient { firstName = "Ann" }));
                Assert.Equal("Ann", rest.Server.Called("GetPatients")[0]);
                Assert.Equal(3, found.patientID);
                Assert.Equal("Smith", found.lastName);
                Assert.Equal(1, server.QueryPatientCount(new Patient { lastName = "Smith" }));
                Assert.Equal("Smith", rest.Server.Called("GetPatients")[0]);
            }
            finally
            {
                Close(shim);
            }
        }
    }
}
