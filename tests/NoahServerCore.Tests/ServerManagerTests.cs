using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Text;
using NoahDataObjects;
using NoahServerLib;
using NoahServerPublic.Managers;
using Xunit;
using DatabaseBlobs = NoahDataObjects.DatabaseBlobs;

namespace NoahServerCore.Tests
{
    public class ServerManagerTests : ServerTestBase
    {
        [Fact]
        public void WithoutALicenceTheServerDoesNotStartItsManagersAndSaysWhy()
        {
            var console = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(console);
            CResult result;
            try
            {
                ServerManager.Instance().GetStartupResult(out result);
            }
            finally
            {
                Console.SetOut(stdout);
            }

            Assert.False(result.Succeeded);
            Assert.Null(ServerManager.Instance().GlobalObjectsManager);
            Assert.Null(ServerManager.Instance().ConnectionManager);
            Assert.Contains("License check failed: No License.lic", console.ToString());
        }

        [Fact]
        public void BehindTheLicenceGateTheServerStarts()
        {
            ServerManager server = StartBehindLicenceGate();
            SetDataManager(server, DataManagerOver(new FakeDatabase(new DatabaseVersion(), new DatabaseBlobs()).Database));
            typeof(ServerManager).GetMethod("Initialize", Private).Invoke(server, null);

            CResult result;
            server.GetStartupResult(out result);
            Assert.True(result.Succeeded);
            Assert.Equal(InitializedStateEnum.Started, ServerManager.InitializedState);
            Assert.NotNull(server.NotificationManager);
            Assert.True(Directory.Exists(NoahServerPublic.ConfigFile.Values.DataFolder));
        }

        [Fact]
        public void AClientConnectionIsRegisteredListedAndReleased()
        {
            ServerManager server = StartBehindLicenceGate();
            var client = new TestClient();
            using (var connector = new ServerManagerConnector())
            {
                NoahServerStub stub = connector.GetNewStub(client, ConnectedClientType.Client);
                ConnectedClientInfo info = stub.NoahServerSideManager.GetConnectedClientInfos().Single();
                Assert.Equal("TestPC", info.ComputerName);
                Assert.Equal(4711, info.ProcessID);
                Assert.True(server.ConnectionManager.Connections.ContainsKey(client.ConnectionGUID));

                stub.Dispose();
                Assert.Empty(server.ConnectionManager.ConnectedClients);
            }
        }

        // A client that may go without disconnecting: then every call to it fails as remoting does.
        private class GoneClient : INoahClient
        {
            public bool Gone;
            public readonly Guid Id = Guid.NewGuid();
            private T Ask<T>(T value) { if (Gone) throw new RemotingException("Connection refused"); return value; }
            public string Name { get { return Ask("GonePC"); } }
            public string IPAddress { get { return Ask("127.0.0.1"); } }
            public int ClientPid { get { return Ask(1); } }
            public Guid GUID { get { return Ask(Id); } }
            public Guid ConnectionGUID { get { return Ask(Id); } }
            public string ClientVersion { get { return Ask("4.16"); } }
            public object CallContext { get; set; }
            public void Notify(NotifyEventArgs args) { Ask(0); }
        }

        [Fact]
        public void AClientThatHasGoneIsDroppedWhenItsStubIsReleasedAndByABroadcast()
        {
            ServerManager server = StartBehindLicenceGate();
            using (var connector = new ServerManagerConnector())
            {
                var released = new GoneClient();
                var silent = new GoneClient();
                NoahServerStub stub = connector.GetNewStub(released, ConnectedClientType.Client);
                connector.GetNewStub(silent, ConnectedClientType.Client);
                released.Gone = silent.Gone = true;

                stub.Dispose();
                Assert.False(server.ConnectionManager.Connections.ContainsKey(released.Id));

                // The server goes on; the client the broadcast could not reach is no longer listed.
                server.LockServer("Maintenance");
                for (int i = 0; i < 50 && !server.ConnectionManager.Connections.IsEmpty; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Empty(server.ConnectionManager.ConnectedClients);
            }
        }

        /// <summary>
        /// A client in an application domain of its own: it reaches the server over TCP, locks it
        /// and is notified through its own channel.
        /// </summary>
        public class RemoteClient : MarshalByRefObject
        {
            public string[] ConnectAndLock(string url, string lockMessage)
            {
                IDictionary properties = new Hashtable { { "port", 0 }, { "bindTo", "127.0.0.1" } };
                ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(),
                    new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full }), false);
                var connector = (ServerManagerConnector)Activator.GetObject(typeof(ServerManagerConnector), url);
                var client = new TestClient();
                NoahServerStub stub = connector.GetNewStub(client, ConnectedClientType.Client);
                string computer = stub.NoahServerSideManager.GetConnectedClientInfos().Single().ComputerName;
                stub.NoahServerSideManager.LockServer(lockMessage);
                client.Notified.Wait(10000);
                var notice = (DisableServerAccess)client.Received.Single().Param4;
                return new[] { RemotingServices.IsTransparentProxy(connector).ToString(), computer, notice.Message };
            }
        }

        [Fact]
        public void ARemotingClientReachesTheServerOverTcpAndIsNotified()
        {
            StartBehindLicenceGate();
            AppDomain clientDomain = AppDomain.CreateDomain("client", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                using (new ServerManagerConnector())
                {
                    var remote = (RemoteClient)clientDomain.CreateInstanceAndUnwrap(typeof(RemoteClient).Assembly.FullName, typeof(RemoteClient).FullName);
                    string[] seen = remote.ConnectAndLock("tcp://127.0.0.1:" + tcpPort + "/" + ServerManagerConnector.ObjectUri, "Backup running");
                    Assert.Equal(new[] { "True", "TestPC", "Backup running" }, seen);
                }
            }
            finally
            {
                AppDomain.Unload(clientDomain);
            }
        }

        [Fact]
        public void TheServerLockIsBroadcastAndReadBack()
        {
            ServerManager server = StartBehindLicenceGate();
            var client = new TestClient();
            server.ConnectionManager.AddConnection(client, ConnectedClientType.Client);
            string message;
            Assert.False(server.IsServerLocked(out message));

            server.LockServer("Maintenance");
            Assert.True(server.IsServerLocked(out message));
            Assert.Equal("Maintenance", message);
            Assert.True(client.Notified.Wait(5000));
            Assert.Equal(EventType.DisableServerAccess, client.Received.Single().EventType);

            server.UnlockServer();
            Assert.False(server.IsServerLocked(out message));
            Assert.Null(message);
        }

        [Fact]
        public void ServerVersionAndPropertiesAreReadFromTheDatabase()
        {
            ServerManager server = StartBehindLicenceGate();
            var blobs = new DatabaseBlobs
            {
                serverSpecificSet = "<PwExpDurInDays>90</PwExpDurInDays><useMcAfeeCrypto> TRUE </useMcAfeeCrypto>" +
                    "<FailedLoginLockCount>x</FailedLoginLockCount><useOwnOAChecking>no</useOwnOAChecking><PasswordHistoryMaintenanceCount>4</PasswordHistoryMaintenanceCount>"
            };
            SetDataManager(server, DataManagerOver(new FakeDatabase(new DatabaseVersion { MajorVersion = 4, MinorVersion = 16 }, blobs).Database));

            ServerVersion version = server.ServerDataManager.GetServerVersion();
            Assert.Equal(4, version.VersionMS);
            Assert.Equal(16, version.VersionLS);

            ServerProperties properties = server.ServerDataManager.GetServerProperties();
            Assert.Equal(90, properties.passwordExpirationDurationInDays);
            Assert.True(properties.useMcAfeeCrypto);
            Assert.Equal(0, properties.failedLoginLockCount);
            Assert.False(properties.useOwnOAChecking);
            Assert.Equal(4, properties.passwordHistoryMaintenanceCount);

            // No settings blob: the defaults.
            blobs.serverSpecificSet = null;
            properties = server.ServerDataManager.GetServerProperties();
            Assert.Equal(0, properties.passwordExpirationDurationInDays);
            Assert.False(properties.useMcAfeeCrypto);
        }

        private static string Storage(int version, string manufacturer)
        {
            return "<GlobalObjects><StgVersion><Code>1</Code><VersionNo>" + version + "</VersionNo></StgVersion>" +
                "<Manufacturers><Manufacturer><Code>7</Code><Name>" + manufacturer + "</Name></Manufacturer></Manufacturers>" +
                "<DataTypes><DataType><Code>621</Code><Formats><short>500</short></Formats></DataType></DataTypes></GlobalObjects>";
        }

        [Fact]
        public void GlobalObjectsAreLoadedFromTheNewestStorageFile()
        {
            ServerManager server = StartBehindLicenceGate();
            File.WriteAllText(Path.Combine(CoreUtil.ServerSettings.Instance.GetNoahDatabaseFolder(), "noah.101.stg"), Storage(101, "Old"));
            string newStorage = Path.Combine(dir, "noah.stgx");
            File.WriteAllText(newStorage, Storage(102, "Acme"));

            server.GlobalObjectsManager.PutNewStorage(newStorage);

            Assert.Equal(102, server.GlobalObjectsManager.GlobobVersion);
            Assert.Equal("Acme", server.GlobalObjectsManager.Manufacturers.Single().Name);
            Assert.Equal(new short[] { 500 }, server.GlobalObjectsManager.DataTypes.Single(d => d.Code == 621).Formats);
            Assert.Empty(server.GlobalObjectsManager.Protocols);
        }

        [Fact]
        public void AClientsActivityLogCallReachesTheLogPluginLoadedByPath()
        {
            // The SQL CE activity log (001), its files in the test's folder.
            const BindingFlags statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            typeof(Privevex.Noah.ActivityLog.ActivityLog).GetField("_hipaaLogFileName", statics).SetValue(null, Path.Combine(dir, "ActivityLog.sdf"));
            typeof(Privevex.Noah.ActivityLog.ActivityLog).GetField("_defaulArchivedPath", statics).SetValue(null, Path.Combine(dir, "ActivityLogArchives"));
            typeof(Privevex.Noah.ActivityLog.ActivityLog).GetField("LogTempPath", statics).SetValue(null, Path.Combine(dir, "Temp"));
            typeof(Privevex.Noah.HIPAALog.HIPAALog).GetField("LogFileName", statics).SetValue(null, Path.Combine(dir, "HIPAALog.dat"));
            CoreUtil.ServerSettings.Instance.HIPAALogInterface = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Privevex.Noah.ActivityLog.dll");
            using (var dataManager = new NoahDataManager())
            {
                // No database plug-in is configured, so the data manager does not connect; the
                // activity-log plug-in is loaded all the same.
                Assert.False(dataManager.Connect());
                Assert.Equal("Privevex.Noah.ActivityLog.ActivityLog", dataManager.HIPAALog.GetType().FullName);

                var dataManagerIF = new NoahDataManagerIF(new TestClient(), dataManager);
                dataManagerIF.HIPAALogAddRec(new HIPAALogRec { Date = DateTime.Now, UserID = "ab", Activity = "Login" }, null);

                object next = null;
                // The log records its own creation first.
                HIPAALogRec rec = dataManagerIF.HIPAALogRetrieveRecs(ref next, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), null).Single(r => r.UserID == "ab");
                Assert.Equal("Login", rec.Activity);
                Assert.True(dataManagerIF.HIPAALogSize() > 0);
            }
        }

        [Fact]
        public void TheDiscoveryListenerAnswersOnLoopback()
        {
            ServerManager server = StartBehindLicenceGate();
            SetDataManager(server, new NoahDataManager());
            server.CheckBroadcastListener();

            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Client.ReceiveTimeout = 5000;
                udp.Send(new byte[] { 1 }, 1, new IPEndPoint(IPAddress.Loopback, udpPort));
                IPEndPoint from = null;
                string[] reply = Encoding.UTF8.GetString(udp.Receive(ref from)).Split(';');
                Assert.Equal(Dns.GetHostName(), reply[0]);
                Assert.Equal(tcpPort.ToString(), reply[2]);
            }

            // Switched off, the listener is closed.
            server.BroadcastEnable = false;
            server.CheckBroadcastListener();
            Assert.Null(typeof(ServerManager).GetField("broadcastListener", Private).GetValue(server));
        }

        [Fact]
        public void APatientIsLockedByOneUserAtATime()
        {
            ServerManager server = StartBehindLicenceGate();
            ILockPatientManager locks = server.LockPatientManager;
            int lockedBy;
            Assert.True(locks.LockPatient(11, 1, out lockedBy));
            Assert.True(locks.LockPatient(11, 1, out lockedBy));
            Assert.False(locks.LockPatient(11, 2, out lockedBy));
            Assert.Equal(1, lockedBy);
            Assert.True(locks.UnlockLockPatient(11, Guid.NewGuid(), 1, out lockedBy));
            Assert.True(locks.UnlockPatient(11));
            Assert.True(locks.LockPatient(11, 2, out lockedBy));
            Assert.True(locks.UnlockPatient(11));
        }
    }
}
