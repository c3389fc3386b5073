using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NOAHClientProxy;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using SharedTests;
using Xunit;

namespace NOAHClientProxy.Tests
{
    /// <summary>
    /// The proxy made directly (as COM would make it) and connected over IPC to the client service's
    /// side, a second AppDomain answering the INoahClient calls: module launch, adding an action.
    /// </summary>
    public class NoahClientProxyTests : IClassFixture<ClientServiceDomain<NoahClientProxyTests.ServiceSide>>, IDisposable
    {
        [Serializable]
        public class LoggedOnUser : IUser
        {
            public int UserID { get { return 4; } }
            public string Name { get { return "Ann Lee"; } }
            public string Initials { get { return "AL"; } }
            public byte[] GetSetupData() { return null; }
            public void SetSetupData(byte[] Data) { }
            public void DeleteSetupData() { }
        }

        [Serializable]
        public class StoredAction : IAction
        {
            public int ActionID { get; set; }
            public int SessionID { get; set; }
            public int PatientID { get { return 5; } }
            public int UserID { get { return 4; } }
            public int ModuleID { get { return 9; } }
            public short DataTypeCode { get; set; }
            public short DataFmtStd { get; set; }
            public string Description { get; set; }
            public DateTime CreateDate { get { return new DateTime(2024, 1, 2); } }
            public bool Hidden { get; set; }
            public byte[] PublicData { get; set; }
            public byte[] PrivateData { get { return null; } }
            public int[] ReferencedActions { get { return null; } }
        }

        public class OpenSession : MarshalByRefObject, ISession
        {
            public readonly List<IAction> Actions = new List<IAction> { new StoredAction { ActionID = 11, SessionID = 12, Description = "Audiogram" } };
            public DateTime CreateDate(int InstanceID) { return new DateTime(2024, 1, 2); }
            public int ActionCount(int InstanceID) { return Actions.Count; }
            public List<IAction> ActionsIF(int InstanceID) { return new List<IAction>(Actions); }
            public IAction GetAction(int InstanceID, int actionID) { return Actions.Find(a => a.ActionID == actionID); }
        }

        [Serializable]
        public class OpenPatient : IPatient
        {
            public OpenSession Session;
            public int PatientID { get { return 5; } }
            public string PatientNo { get { return "P5"; } }
            public string FirstName { get { return "Anna"; } }
            public string LastName { get { return "Berg"; } }
            public List<ISession> Sessions(int InstanceID) { return new List<ISession> { Session }; }
        }

        public class ServiceSide : IpcClientService
        {
            static string Calls = "";
            static NCRCode ConnectCode;
            static bool UserLoggedOn;
            static OpenSession Session;

            class Answers : RealProxy
            {
                public Answers() : base(typeof(Privevex.Noah.ClientIF.INoahClient)) { }

                public override IMessage Invoke(IMessage msg)
                {
                    IMethodCallMessage m = (IMethodCallMessage)msg;
                    Calls += m.MethodName + ";";
                    object[] outs = (object[])m.Args.Clone();
                    object ret = null;
                    switch (m.MethodName)
                    {
                        case "ConnectNC":
                            Calls += m.Args[4] + ";";
                            outs[11] = 3;
                            break;
                        case "GetCurrentUser":
                            ret = UserLoggedOn ? new LoggedOnUser() : null;
                            break;
                        case "GetCurrentPatient":
                            ret = Session == null ? null : new OpenPatient { Session = Session };
                            break;
                        case "GetCurrentSession":
                            ret = Session;
                            break;
                        case "ModuleConnect":
                            Calls += m.Args[1] + ";";
                            outs[5] = 1;
                            ret = ConnectCode;
                            break;
                        case "AddAction":
                            StoredAction a = new StoredAction { ActionID = 20, SessionID = 12, DataTypeCode = (short)m.Args[2], DataFmtStd = (short)m.Args[3], Description = (string)m.Args[4], PublicData = (byte[])m.Args[5], Hidden = (bool)m.Args[8] };
                            Session.Actions.Add(a);
                            outs[9] = 12;
                            ret = 20;
                            break;
                        case "GetUnBoundActions":
                            ret = new List<IUnBoundAction> { new UnboundActionRecord { Number = 40, Description = "Measured", DataTypeCode = 3, DataFmtStd = 200, DataFmtExt = 1, CreateDate = new DateTime(2024, 5, 6), LastModifiedDate = new DateTime(2024, 5, 7), ModuleID = 9, UserID = 4, UserInitials = "AL", PublicData = new byte[] { 1, 2 } } };
                            break;
                        case "GetModules":
                            ret = new List<IModule> { new ModuleRecord { ModuleId = 9, HelpPath = "help.chm", PrintHandler = "print.exe", UninstallCmd = "uninstall.exe",
                                Protocols = new List<IProtocol> { new DataDescrRecord { Code = 5, Types = new List<IDataDescr> { new DataDescrRecord { Code = 3 } } } }, ModuleAliases = new List<IManufacModulIds> { new DataDescrRecord { ModulId = 8 } } } };
                            break;
                    }
                    return new ReturnMessage(ret, outs, outs.Length, m.LogicalCallContext, m);
                }
            }

            protected override Privevex.Noah.ClientIF.INoahClient Client()
            {
                return (Privevex.Noah.ClientIF.INoahClient)new Answers().GetTransparentProxy();
            }

            public void Answer(NCRCode connectCode, bool userLoggedOn, bool patientOpen)
            {
                ConnectCode = connectCode;
                UserLoggedOn = userLoggedOn;
                Session = patientOpen ? new OpenSession() : null;
            }

            public string Report()
            {
                string calls = Calls;
                Calls = "";
                return calls;
            }
        }

        readonly ServiceSide _side;
        readonly NoahClientProxy _proxy = new NoahClientProxy();

        public NoahClientProxyTests(ClientServiceDomain<ServiceSide> service)
        {
            _side = service.Side;
            _side.Answer(NCRCode.NCR_OK, true, true);
            _side.Report();
        }

        public void Dispose()
        {
            _proxy.Uninitialize(false);
        }

        [Fact]
        public void LaunchConnectsAsTheModuleAndUninitializeDisconnects()
        {
            INoahClientProxy proxy = _proxy;
            Assert.Equal(LaunchReturnCodes.Success, proxy.InitializeEx(11, false, 9, 1234));
            Assert.Same(_proxy, proxy.GetClient());
            proxy.Uninitialize(false);
            Assert.Equal("Connect;ConnectNC;CLIENT;GetServerProperties;GetCurrentUser;GetCurrentPatient;ModuleConnect;9;ModuleDisconnect;Disconnect;", _side.Report());
        }

        [Fact]
        public void LaunchReturnCodesFollowTheClientAndAFailedLaunchDisconnects()
        {
            _side.Answer(NCRCode.NCR_MODULE_ALREADY_RUNNING, true, true);
            Assert.Equal(LaunchReturnCodes.ModuleAlreadyRunning, _proxy.InitializeEx(0, false, 9, 1234));
            Assert.EndsWith("ModuleConnect;9;Disconnect;", _side.Report());

            _side.Answer(NCRCode.NCR_MODULE_UNKNOWN, true, true);
            Assert.Equal(LaunchReturnCodes.ModuleDoNotExist, _proxy.InitializeEx(0, false, 9, 1234));
            _side.Answer(NCRCode.NCR_TOO_MANY_MODULES, true, true);
            Assert.Equal(LaunchReturnCodes.ToManyRunningModulesOfSameCategory, _proxy.InitializeEx(0, false, 9, 1234));
            _side.Answer(NCRCode.NCR_TIMEOUT, true, true);
            Assert.Equal(LaunchReturnCodes.StartProblem, _proxy.InitializeEx(0, false, 9, 1234));

            _side.Answer(NCRCode.NCR_OK, false, true);
            Assert.Equal(LaunchReturnCodes.NoCurrentUser, _proxy.InitializeEx(0, false, 9, 1234));

            // An action of a session needs the patient; an unbound action does not.
            _side.Answer(NCRCode.NCR_OK, true, false);
            Assert.Equal(LaunchReturnCodes.NoCurrentClient, _proxy.InitializeEx(11, false, 9, 1234));
            _side.Report();
            Assert.Equal(LaunchReturnCodes.Success, _proxy.InitializeEx(11, true, 9, 1234));
            Assert.DoesNotContain("GetCurrentPatient", _side.Report());
        }

        [Fact]
        public void AddedActionIsStoredInTheCurrentSessionAndShownInTheLatestSession()
        {
            INoahClient client = _proxy;
            uint cookie;
            client.Initialize2(null, out cookie, false);
            Assert.Equal(3u, cookie);
            object o;
            client.GetLatestSession(out o);
            ISessionEx session = (ISessionEx)o;
            Assert.Equal(1, session.ActionCount);

            uint actionID, sessionID;
            client.AddAction(null, "Fitting", 0, 2, 0, 9, 7, new byte[] { 1, 2 }, null, null, null, out actionID, out sessionID, 1, DateTime.Now);
            Assert.Equal(20u, actionID);
            Assert.Equal(12u, sessionID);

            client.GetLatestSession(out o);
            Assert.Same(session, o);
            Assert.Equal(2, session.ActionCount);
            session.GetAction(20, out o);
            IActionEx action = (IActionEx)o;
            Assert.Equal("Fitting", action.Description);
            Assert.Equal(7, action.DataTypeCode);
            Assert.Equal(2, action.DataFmtStd);
            Assert.True(action.Hidden);
            byte[] data;
            action.PublicData(out data);
            Assert.Equal(new byte[] { 1, 2 }, data);
        }

        [Fact]
        public void AnUnboundActionIsFoundWithItsFields()
        {
            object o;
            int findLocal;
            ((INoahClient)_proxy).FindUnBoundAction(null, DateTime.MinValue, DateTime.MaxValue, 40, out o, out findLocal);
            IUnBoundActionEx action = (IUnBoundActionEx)o;
            Assert.Equal("Measured", action.Description);
            Assert.Equal(new ushort[] { 3, 200, 1 }, new[] { action.DataTypeCode, action.DataFmtStd, action.DataFmtExt });
            Assert.Equal(new DateTime(2024, 5, 6), action.CreateDate);
            Assert.Equal(new DateTime(2024, 5, 7), action.LastModifiedDate);
            Assert.Equal(9, action.moduleIDx);
            Assert.Equal(4u, action.UserID);
            Assert.Equal("AL", action.UserInitials);
            byte[] data;
            action.GetPublicData(out data);
            Assert.Equal(new byte[] { 1, 2 }, data);
        }

        [Fact]
        public void AModuleShowsWhatItRegistered()
        {
            ModuleProxy module = (ModuleProxy)((System.Collections.ArrayList)_proxy.GetModules())[0];
            Assert.Equal("help.chm", module.HelpPath);
            Assert.Equal("print.exe", module.PrintHandler);
            Assert.Equal("uninstall.exe", module.UninstallCmd);
            Assert.Equal(new[] { 8 }, module.SubSelect);
            Assert.Equal(new short[] { 3 }, module.ProtocolsList.Single().Formats);
        }
    }

    /// <summary>
    /// The proxy over the client service (044 hosting the client core, 041) and the server behind
    /// its licence gate: the current client is the client core's patient.
    /// </summary>
    public class ClientProxyOverClientServiceTests : IClassFixture<ServerAndClientService>
    {
        [Fact]
        public void CurrentClientIsThePatientWithItsRecordAndSessions()
        {
            NoahClientConnect connect = new NoahClientConnect();
            int id, lockedBy;
            Privevex.Noah.ClientIF.INoahClient client = connect.Connect(null, NoahAppType.USER5, out id);
            NoahClientProxy proxy = new NoahClientProxy();
            try
            {
                object data = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.PutPatient, Data = new Noah4Patient { ID = 8, FirstName = "Anna", LastName = "Berg", PatientNo = "P8" } };
                client.HandleNoahDataWrapper(id, ref data);
                client.SetCurrentPatientID(id, 8, out lockedBy);
                object o;
                ((INoahClient)proxy).GetCurrentClient(out o);
                IClientEx patient = (IClientEx)o;
                Assert.Equal(8, patient.ID);
                Assert.Equal("P8", patient.ClientNo);
                Assert.Equal("Anna", patient.FirstName);
                Assert.Equal("Berg", patient.LastName);
                Assert.Equal(1, patient.SessionCount);
                patient.GetSession(81, out o);
                Assert.Equal(1, ((ISessionEx)o).ActionCount);

                client.SetCurrentPatientID(id, 0, out lockedBy);
                ((INoahClient)proxy).GetCurrentClient(out o);
                Assert.Null(o);
            }
            finally
            {
                proxy.Uninitialize(false);
                connect.Disconnect(id);
            }
        }
    }
}
