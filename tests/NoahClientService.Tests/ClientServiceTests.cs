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
using SharedTests;
using Xunit;
using DatabaseBlobs = NoahDataObjects.DatabaseBlobs;
using ConnectedClientInfo = NoahServerLib.ConnectedClientInfo;
using INoahClient = Privevex.Noah.ClientIF.INoahClient;
using Patient = NoahDataObjects.Patient;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoahClientService.Tests
{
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
