using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceProcess;
using System.Threading;
using CoreUtil;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahLib;
using NoahServerCore;
using NoahServerLib;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Privevex.Noah.ClientService;
using Privevex.Noah.NoahSettings;
using Xunit;
using DatabaseBlobs = NoahDataObjects.DatabaseBlobs;
using ConnectedClientInfo = NoahServerLib.ConnectedClientInfo;
using INoahClient = Privevex.Noah.ClientIF.INoahClient;
using Patient = NoahDataObjects.Patient;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoahClientService.Tests
{
    /// <summary>
    /// The server (062) in this domain, started behind its licence gate over a database plug-in of the
    /// test's own, on loopback; the client service (044 hosting 041) in a second domain, started as
    /// the service manager starts it. Settings live in a temp folder.
    /// </summary>
    public sealed class ServerAndClientService : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "NoahClientService.Tests." + Guid.NewGuid().ToString("N"));
        public readonly ServerManager Server;
        public readonly ServiceSide Service;
        public static ManufacturerSetup[] PutSetups;
        private readonly ServerManagerConnector connector;
        private readonly AppDomain domain;

        public ServerAndClientService()
        {
            Directory.CreateDirectory(Dir);
            int tcpPort = FreePort();
            typeof(ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Dir);
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServerSettings.Instance.BroadcastPort = FreePort();
            var properties = (Dictionary<string, string>)typeof(NoahConfiguration).GetField("properties", Private).GetValue(NoahConfiguration.Instance());
            properties["License_Filename"] = Path.Combine(Dir, "License.lic");
            string cfg = Path.Combine(Dir, "RemotingSettings.cfg");
            File.WriteAllText(cfg, "<configuration><system.runtime.remoting><application><channels><channel ref=\"tcp\" port=\"" + tcpPort +
                "\" bindTo=\"127.0.0.1\" /></channels></application></system.runtime.remoting></configuration>");
            typeof(ServerPrefs).GetMethod("LoadRemotingSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { cfg });

            // The server as its licence handler leaves it when a licence is accepted: the licence
            // itself is refused, and the handler is then run as for an accepted one.
            Server = (ServerManager)typeof(ServerManager).GetConstructor(Private, null, Type.EmptyTypes, null).Invoke(null);
            typeof(ServerManager).GetMethod("licenseManager_LicenseFileLoaded", Private).Invoke(Server, new object[] { true, NOAHErrorLib.NOAHErrorType.NoError });
            typeof(ServerManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Server);
            var dataManager = new NoahDataManager();
            typeof(NoahDataManager).GetField("_noahDatabase", Private).SetValue(dataManager, new FakeDatabase(typeof(INoah4Database)).GetTransparentProxy());
            typeof(NoahDataManager).GetField("_unboundactionDatabase", Private).SetValue(dataManager, new FakeDatabase(typeof(INoah4UnBoundActionDatabase)).GetTransparentProxy());
            typeof(ServerManager).GetField("noahDataManager", Private).SetValue(Server, dataManager);
            connector = new ServerManagerConnector();

            UseSettingsIn(Dir);
            // The client service's folder, which has no BusinessAPI.
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ApplicationBase = Directory.CreateDirectory(Path.Combine(Dir, "ClientService")).FullName;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => Path.GetFileName(f) != "Privevex.Noah.BusinessAPI.dll"))
                File.Copy(file, Path.Combine(setup.ApplicationBase, Path.GetFileName(file)));
            domain = AppDomain.CreateDomain("NoahClientService", null, setup);
            Service = (ServiceSide)domain.CreateInstanceAndUnwrap(typeof(ServiceSide).Assembly.FullName, typeof(ServiceSide).FullName);
            Service.Start(Dir, tcpPort);
        }

        /// <summary>
        /// The machine and user settings of the domain (the server named: this machine's loopback).
        /// </summary>
        public static void UseSettingsIn(string dir)
        {
            SettingsXML.MachineSettingsFile = Path.Combine(dir, "MachineSettings.xml");
            SettingsXML.UserSettingsFile = Path.Combine(dir, "UserSettings.xml");
        }

        public void Dispose()
        {
            Service.Stop();
            AppDomain.Unload(domain);
            connector.Dispose();
            ServerManager.Cleanup();
            Directory.Delete(Dir, true);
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
        /// A database plug-in: version 4.16, a patient for any id (patient 8 with session 81 and its
        /// action 810), action 300 stored (its action calls recorded), unbound action 40 with its
        /// data; it keeps the manufacturer setups put.
        /// </summary>
        internal class FakeDatabase : RealProxy
        {
            public static string ActionCalls = "";

            public FakeDatabase(Type type) : base(type) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                if (call.MethodName == "GetDatabaseVersion")
                    result = new DatabaseVersion { MajorVersion = 4, MinorVersion = 16 };
                else if (call.MethodName == "GetDatabaseBlobs")
                    result = new DatabaseBlobs();
                else if (call.MethodName == "GetPatient" && call.Args[0] is int)
                    result = new Patient((int)call.Args[0], "Anna", null, "Berg");
                else if (call.MethodName == "PutAction")
                {
                    var action = (NoahDataObjects.Action)call.Args[0];
                    ActionCalls += "PutAction(" + action.name + "," + ((byte[])call.Args[1]).Length + "," + action.opcode + "/" + action.dataFmtStd + ");";
                    action.actionId = 300;
                }
                else if (call.MethodName == "ArchiveAction")
                    ActionCalls += "ArchiveAction(" + call.Args[0] + ");";
                else if (call.MethodName == "GetSessions" && (int)call.Args[0] == 8)
                    result = new[] { new NoahDataObjects.Session { Id = 81, PatientId = 8 } };
                else if (call.MethodName == "GetActions" && call.ArgCount == 2 && (int)call.Args[0] == 81)
                    result = new[] { new NoahDataObjects.Action { actionId = 810, sessionId = 81, opcode = 621, dataFmtStd = 500 } };
                else if (call.MethodName == "GetArchivedActions")
                    result = new[] { new NoahDataObjects.Action { actionId = 299, name = "Audiogram" } };
                else if (call.MethodName == "GetUnBoundActionIDs")
                    result = new[] { 40 };
                else if (call.MethodName == "GetUnBoundActions")
                    result = new[] { new NoahDataObjects.UnBoundAction { ID = 40, Description = "Measured", DataTypeCode = 3, DataFmtStd = 200, UserInitials = "AL" } };
                else if (call.MethodName == "PutManufacturerSetup")
                    PutSetups = (ManufacturerSetup[])call.Args[0];
                object[] outs = (object[])call.Args.Clone();
                if (call.MethodName == "GetUnBoundActionData")
                    outs[1] = new byte[] { 1, 2 };
                return new ReturnMessage(result, outs, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }

    /// <summary>
    /// The client service's domain: its settings name the server, and the service is started and
    /// stopped, suspended and resumed the way the service manager does it.
    /// </summary>
    public class ServiceSide : MarshalByRefObject
    {
        private NCService service;

        public void Start(string dir, int serverPort)
        {
            ServerAndClientService.UseSettingsIn(dir);
            using (var ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
            {
                ms.Load();
                ms.MachineSettingValues.CommServer = "127.0.0.1";
                ms.MachineSettingValues.CommPort = serverPort;
                ms.Save();
            }
            service = new NCService();
            Invoke("OnStart", new object[] { new string[0] });
        }

        public void Stop()
        {
            Invoke("OnStop", new object[0]);
        }

        public void Power(PowerBroadcastStatus status)
        {
            Invoke("OnPowerEvent", new object[] { status });
        }

        private void Invoke(string method, object[] args)
        {
            typeof(NCService).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, args);
        }
    }

    public class ClientServiceTests : IClassFixture<ServerAndClientService>
    {
        private readonly ServerAndClientService fixture;

        public ClientServiceTests(ServerAndClientService fixture)
        {
            this.fixture = fixture;
        }

        private ConnectedClientInfo ServiceAtServer()
        {
            return fixture.Server.ConnectionManager.ConnectedClients.SingleOrDefault(c => c.ProcessID == System.Diagnostics.Process.GetCurrentProcess().Id);
        }

        [Fact]
        public void TheClientServiceConnectsToTheServer()
        {
            ConnectedClientInfo client = ServiceAtServer();
            Assert.NotNull(client);
            Assert.Equal(ConnectedClientType.Client, client.ClientType);
            Assert.Equal(Environment.MachineName, client.ComputerName);
        }

        [Fact]
        public void AnApplicationConnectsThroughClientIFAndGetsTheClient()
        {
            var connect = new NoahClientConnect();
            int id;
            INoahClient client = connect.Connect(null, NoahAppType.USER5, out id);
            try
            {
                Assert.True(id > 0);
                Assert.True(client.IsServerConnected(id));
                Assert.Equal("4.16.0.0", NoahClientConnect.GetNoahProperties().ServerVersion.ToString());
            }
            finally
            {
                connect.Disconnect(id);
            }
        }

        [Fact]
        public void ADataCommandReachesTheServerAndItsAnswerComesBack()
        {
            using (var api = new BusinessAPI())
            {
                api.Initialize(null, NoahAppType.USER5);
                object data = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetPatient, Data = 42 };
                api.HandleNoahDataWrapper(ref data);
                Assert.Equal("Berg", ((Noah4Patient)data).LastName);
            }
        }

        [Fact]
        public void ManufacturerDataAnApplicationSavesReachesTheServer()
        {
            using (var api = new BusinessAPI())
            {
                api.Initialize(null, NoahAppType.USER5);
                Assert.Equal(1, api.GetManufacturerFactory(1).SaveManufacturerData(1, 1, "PrintConfiguration/Noah4GUI/Default", new byte[] { 7, 8 }));
                ManufacturerSetup put = Assert.Single(ServerAndClientService.PutSetups);
                Assert.Equal("PrintConfiguration/Noah4GUI/Default", put.Key);
                Assert.Equal(new byte[] { 7, 8 }, put.SetupData);
            }
        }

        [Fact]
        public void AServerEventReachesTheApplication()
        {
            var received = new List<INCEventArgs>();
            var got = new ManualResetEvent(false);
            var connect = new NoahClientConnect();
            int id;
            connect.Connect(ea => { lock (received) received.Add(ea); if (ea.EventType == NCEventType.PatientUpdated) got.Set(); }, NoahAppType.USER5, out id);
            try
            {
                fixture.Server.NotificationManager.ServerEventTrigger(EventType.PatientUpdated, 42);
                Assert.True(got.WaitOne(10000));
                INCEventArgs ea = received.Single(e => e.EventType == NCEventType.PatientUpdated);
                Assert.Equal(42, ea.PatientId);
                Assert.Equal(id, ea.InstanceID);
            }
            finally
            {
                connect.Disconnect(id);
            }
        }

        [Fact]
        public void TheOpenedPatientIsLockedAndSeenByReadsWithoutAConnection()
        {
            var connect = new NoahClientConnect();
            int id, lockedBy;
            INoahClient client = connect.Connect(null, NoahAppType.USER5, out id);
            try
            {
                Assert.Equal(SwitchPatientRes.Success, client.SetCurrentPatientID(id, 7, out lockedBy));
                Assert.Equal("Anna", client.GetCurrentPatient(id).FirstName);
                Assert.False(fixture.Server.LockPatientManager.LockPatient(7, 99, out lockedBy));

                int userID, patientID, version;
                string userName, patientName, serverName;
                bool? modulesCanSetPatient;
                new NoahClientConnect().GetNoahClientDataNoConnectCall(out userID, out userName, out patientID, out patientName, out serverName, false, out modulesCanSetPatient, out version);
                Assert.Equal(7, patientID);
                Assert.Equal("Anna Berg", patientName);

                // Closed again: unlocked, and the settings say so.
                Assert.Equal(SwitchPatientRes.Success, client.SetCurrentPatientID(id, 0, out lockedBy));
                Assert.True(fixture.Server.LockPatientManager.LockPatient(7, 99, out lockedBy));
                fixture.Server.LockPatientManager.UnlockPatient(7);
            }
            finally
            {
                connect.Disconnect(id);
            }
        }

        [Fact]
        public void ARegisteredModuleRunsOnceAndAnUnknownOneNotAtAll()
        {
            var connect = new NoahClientConnect();
            int id, handle, second;
            object imc;
            INoahClient client = connect.Connect(null, NoahAppType.USER5, out id);
            try
            {
                client.RegisterModule(id, 7, 1, "Fitting", 2, "/opt/fitting", null, null, null, true, null, null, null, null, null, null);
                int moduleID = client.GetModules(id).Single(m => m.Name == "Fitting").ModuleId;

                Assert.Equal(NCRCode.NCR_MODULE_UNKNOWN, client.ModuleConnect(id, moduleID + 1, false, false, out imc, out handle));
                Assert.Equal(NCRCode.NCR_OK, client.ModuleConnect(id, moduleID, false, false, out imc, out handle));
                Assert.Equal("Fitting", client.GetRunningModules(id).Single().ModuleName);
                Assert.Equal(NCRCode.NCR_MODULE_ALREADY_RUNNING, client.ModuleConnect(id, moduleID, false, false, out imc, out second));
                Assert.Equal(NCRCode.NCR_OK, client.ModuleConnect(id, moduleID, true, false, out imc, out second));

                client.ModuleDisconnect(id, handle);
                client.ModuleDisconnect(id, second);
                Assert.Empty(client.GetRunningModules(id));
                client.UnRegisterModule(id, 7, 1);
            }
            finally
            {
                connect.Disconnect(id);
            }
        }

        [Fact]
        public void SuspendLetsTheServerGoAndResumeConnectsAgain()
        {
            fixture.Service.Power(PowerBroadcastStatus.Suspend);
            Assert.Null(ServiceAtServer());
            fixture.Service.Power(PowerBroadcastStatus.ResumeSuspend);
            Assert.NotNull(ServiceAtServer());
        }

        [Fact]
        public void AChangedActionIsArchivedOnTheServerAndStored()
        {
            var connect = new NoahClientConnect();
            int id, lockedBy, sessionID;
            INoahClient client = connect.Connect(null, NoahAppType.USER5, out id);
            try
            {
                client.SetCurrentPatientID(id, 7, out lockedBy);
                int actionID = client.AddAction(id, 0, 1, 2, "Audiogram", new byte[] { 1 }, null, null, false, out sessionID);
                client.UpdateAction(id, actionID, "Audiogram 2", new byte[] { 2, 3 }, null, null, true);

                IAction action = client.GetCurrentSession(id).GetAction(id, actionID);
                Assert.Equal("Audiogram 2", action.Description);
                Assert.Equal(new byte[] { 2, 3 }, action.PublicData);
                Assert.True(action.Hidden);
                Assert.Equal("PutAction(Audiogram,1,1/2);ArchiveAction(300);PutAction(Audiogram 2,2,1/2);", ServerAndClientService.FakeDatabase.ActionCalls);
                Assert.Equal(299, client.GetArchivedActions(id, actionID).Single().ActionID);
            }
            finally
            {
                client.SetCurrentPatientID(id, 0, out lockedBy);
                connect.Disconnect(id);
            }
        }

        [Fact]
        public void APatientsActionsAreReadWithTheirDataTypeAndFormat()
        {
            var connect = new NoahClientConnect();
            int id;
            INoahClient client = connect.Connect(null, NoahAppType.USER5, out id);
            try
            {
                IAction action = client.GetPatient(id, 8).Sessions(id).Single().ActionsIF(id).Single();
                Assert.Equal(810, action.ActionID);
                Assert.Equal(621, action.DataTypeCode);
                Assert.Equal(500, action.DataFmtStd);
            }
            finally
            {
                connect.Disconnect(id);
            }
        }

        [Fact]
        public void AnUnboundActionCarriesTheServersFieldsAndData()
        {
            var connect = new NoahClientConnect();
            int id;
            INoahClient client = connect.Connect(null, NoahAppType.USER5, out id);
            try
            {
                IUnBoundAction action = client.GetUnBoundActions(id).Single();
                Assert.Equal("Measured", action.Description);
                Assert.Equal(200, action.DataFmtStd);
                Assert.Equal("AL", action.UserInitials);
                Assert.Equal(new byte[] { 1, 2 }, action.PublicData);
            }
            finally
            {
                connect.Disconnect(id);
            }
        }
    }
}
