using System.Linq;
using System.Threading;
using Privevex.Noah.ClientIF;
using SharedTests;
using Xunit;
using NCSwitchPatientRes = Privevex.Noah.ClientIF.SwitchPatientRes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privevex.Noah.Modules.Tests
{
    /// <summary>
    /// A fitting module as it uses the Module API: Connect to the NOAH client service (its side played
    /// by ClientServiceSide over IPC), read what NOAH has open, store actions, get NOAH's events.
    /// </summary>
    public class ModuleAPITests : IClassFixture<ClientServiceDomain<ClientServiceSide>>
    {
        private readonly ClientServiceSide _side;

        public ModuleAPITests(ClientServiceDomain<ClientServiceSide> service)
        {
            _side = service.Side;
        }

        private class Callback : ICallbackHandler
        {
            public bool CanSwitchPatient() { return true; }
            public bool AcceptToDisconnect() { return true; }
        }

        private ModuleAPI Connect(bool noCurrentSession = false, NCSwitchPatientRes switchResult = NCSwitchPatientRes.Success, params string[] commandLine)
        {
            _side.Reset(noCurrentSession, switchResult);
            ModuleAPI api = new ModuleAPI(commandLine);
            api.Connect(7, new Callback());
            return api;
        }

        [Fact]
        public void ConnectReadsThePatientSessionAndUserNoahHasOpen()
        {
            using (ModuleAPI api = Connect())
            {
                Patient patient = api.CurrentPatient;
                Assert.Equal(5, patient.Id);
                Assert.Equal("P5", patient.Number);
                Assert.Equal("Anna", patient.FirstName);
                Assert.Equal("Berg", patient.LastName);
                Assert.Equal(new[] { 300 }, api.ActionCollection.Select(a => a.Id));

                Session session = api.CurrentSession;
                Assert.Equal(31, session.Id);
                Assert.Equal("Audiogram", session.Actions[0].Description);
                Assert.Equal(1, session.Actions[0].DataType.DataTypeCode);
                Assert.Equal(new byte[] { 9, 8 }, session.Actions[0].GetPublicData());

                User user = api.CurrentUser;
                Assert.Equal("Ann Lee", user.Name);
                Assert.Equal("AL", user.Initials);
                Assert.Equal(new byte[] { 4 }, user.GetSetupData());
            }
            Assert.Equal("Connect;ConnectNC;GetServerProperties;ModuleConnect(4,7);GetModules;GetCurrentPatient;GetPatientSetup;" +
                "GetCurrentSession;GetCurrentUser;ModuleDisconnect(21);Disconnect;", _side.Report());
        }

        [Fact]
        public void AnActionIsStoredInTheCurrentSession()
        {
            using (ModuleAPI api = Connect())
            {
                Session session = api.CurrentSession;
                Action action = new Action { DataType = new DataType(1, 2, 0, null), Description = "Fitting" };
                action.SetPublicData(new byte[] { 1, 2, 3 });

                Assert.Equal(501, session.Actions.Add(action));
                Assert.Equal(501, action.Id);
                Assert.Same(session, action.Parent.Parent);
                Assert.Equal(new[] { 300, 501 }, session.Actions.Select(a => a.Id));
            }
            Assert.Contains("AddAction(31,1,2,Fitting,3);", _side.Report());
        }

        [Fact]
        public void NoahEventsReachTheModuleAndWhatTheyChangeIsReadAgain()
        {
            using (ModuleAPI api = Connect())
            {
                NotifyEventArgs received = null;
                ManualResetEvent got = new ManualResetEvent(false);
                api.EventPublisher.Notify += (sender, e) => { received = (NotifyEventArgs)e; got.Set(); };
                Patient before = api.CurrentPatient;

                _side.Fire(NCEventType.ActionAdded, 502, 31, 5);

                Assert.True(got.WaitOne(5000));
                Assert.Equal(NotificationType.ActionAdded, received.Notification);
                Assert.Equal(502, received.ActionId);
                Assert.Equal(31, received.SessionId);
                Assert.NotSame(before, api.CurrentPatient);
            }
        }

        [Fact]
        public void AnUnregisteredModuleIsRefusedAndReadsNothing()
        {
            _side.Reset(false, NCSwitchPatientRes.Success);
            using (ModuleAPI api = new ModuleAPI(new string[0]))
            {
                Assert.Equal(ConnectRes.ModuleNotRegistered, api.Connect(99, null, false, false));
                Assert.Equal(NoahErrorDefInt.ncErrNotConnected, Assert.Throws<NoahException>(() => api.CurrentPatient).ErrorCode);
            }
            Assert.DoesNotContain("GetCurrentPatient", _side.Report());
        }

        [Fact]
        public void AnActionNeedsADataTypeAndTheFirstOneMakesTheSession()
        {
            using (ModuleAPI api = Connect(noCurrentSession: true))
            {
                Session session = api.CurrentSession;
                Assert.Equal(0, session.Id);
                Assert.Equal(NoahErrorDefInt.ncErrNoDataType, Assert.Throws<NoahException>(() => session.Actions.Add(new Action { Description = "Untyped" })).ErrorCode);

                Action action = new Action { DataType = new DataType(1, 2, 0, null), Description = "First" };
                action.SetPublicData(new byte[0]);
                session.Actions.Add(action);
                Assert.Equal(77, session.Id);
            }
            Assert.DoesNotContain("Untyped", _side.Report());
            Assert.Contains("AddAction(0,1,2,First,0);", _side.Report());
        }

        [Fact]
        public void SwitchingPatientByInfoOpensTheFoundPatientOrNone()
        {
            int patientId, lockedBy;
            using (ModuleAPI api = Connect())
            {
                Assert.True(api.SetPatientByInfo(new[] { 1, 2, 3 }, out patientId));
                Assert.Equal(12, api.CurrentPatient.Id);
                Assert.Equal("Anna", api.CurrentPatient.FirstName);
            }
            using (ModuleAPI api = Connect(switchResult: NCSwitchPatientRes.FailureUserLockedPatient))
            {
                Assert.Equal(SwitchPatientRes.LockedByAnotherUser, api.SetPatientByInfo(new[] { 1, 2, 3 }, out patientId, out lockedBy));
                Assert.Equal(8, lockedBy);
                Assert.Equal(-1, api.CurrentPatient.Id);
            }
        }

        [Fact]
        public void TheActionAModuleWasLaunchedWithIsFoundOnceConnected()
        {
            using (ModuleAPI api = Connect(false, NCSwitchPatientRes.Success, "Fitting.exe", "-NoahModuleAPI", "Module=7", "Action=300"))
            {
                LaunchInfo info = api.GetLaunchInfo();
                Assert.Equal(7, info.ModuleId);
                Assert.Equal("Audiogram", info.Action.Description);
            }
        }
    }
}
