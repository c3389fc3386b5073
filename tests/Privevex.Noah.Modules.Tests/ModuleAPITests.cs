using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net.Appender;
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

        private ModuleAPI Connect(bool noCurrentSession = false, NCSwitchPatientRes switchResult = NCSwitchPatientRes.Success, bool editOldActions = true, params string[] commandLine)
        {
            _side.Reset(noCurrentSession, switchResult, editOldActions);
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
                Assert.Equal("Maria", patient.MiddleName);
                Assert.Equal(new DateTime(1950, 3, 4), patient.BirthDate);
                Assert.Equal(2, patient.Gender);
                Assert.Equal(new Guid("11111111-2222-3333-4444-555555555555"), patient.Guid);
                Assert.Equal("Oslo", patient.City);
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
            Assert.Equal("Connect;ConnectNC;GetServerProperties;ModuleConnect(4,7);GetModules;GetDataTypes;GetCurrentPatient;HandleNoahDataWrapper;GetPatientSetup;" +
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
            using (ModuleAPI api = Connect(false, NCSwitchPatientRes.Success, true, "Fitting.exe", "-NoahModuleAPI", "Module=7", "Action=300"))
            {
                LaunchInfo info = api.GetLaunchInfo();
                Assert.Equal(7, info.ModuleId);
                Assert.Equal("Audiogram", info.Action.Description);
            }
        }

        [Fact]
        public void AModuleRegistersWithItsDataProtocolsAndAliasesAndUnregisters()
        {
            _side.Reset(false, NCSwitchPatientRes.Success);
            using (Registration registration = new Registration())
            {
                Assert.True(registration.RegisterModule(new RegistrationData
                {
                    ManufacturerId = 12, ManufacturerModuleId = 1, ModuleName = "Fitting", ModuleCategory = 2, ExePath = "/opt/fitting/Fitting.exe", HelpPath = "help", PrintHandler = "print", Show = true,
                    ActionMake = new List<Registration.DataType> { new Registration.DataType { DataTypeCode = 1, DataFmtStd = 2 } },
                    Protocols = new List<Registration.Protocol> { new Registration.Protocol { Code = 5, DataTypes = new List<Registration.DataType> { new Registration.DataType { DataTypeCode = 3, DataFmtStd = 500 } } } },
                    ModuleAliases = new List<Registration.ModuleAlias> { new Registration.ModuleAlias { ManufacturerId = 12, ModuleId = 8 } },
                    UninstallCmd = "uninstall",
                }));
                Assert.True(registration.UnRegisterModule(12, 1));
            }
            Assert.Equal("Connect;ConnectNC;GetServerProperties;RegisterModule(12,1,Fitting,2,/opt/fitting/Fitting.exe,,help,print,True,1/2,5:3/500,12:8,uninstall);" +
                "UnRegisterModule(12,1);Disconnect;", _side.Report());
        }

        [Fact]
        public void TheModuleSeesItsManufacturerProtocolsDataTypesAndAliasesAndFiltersTheModules()
        {
            using (ModuleAPI api = Connect())
            {
                Assert.Equal("Acme", api.Manufacturer.Name);
                Module fitting = api.Modules.Single(m => m.ModuleId == 7);
                Assert.Equal(new[] { "3/500" }, fitting.Protocols.Single(p => p.Number == 5).DataTypes.Select(d => d.DataTypeCode + "/" + d.DataFormatStd));
                Assert.Equal(new[] { "1/2", "3/500", "3/200" }, fitting.CanMake.Select(d => d.DataTypeCode + "/" + d.DataFormatStd));

                api.ModuleAlias = 8;
                Assert.Equal(8, api.ModuleAlias);
                Assert.Equal(NoahErrorDefInt.ncErrInvalidParameter, Assert.Throws<NoahException>(() => api.ModuleAlias = 9).ErrorCode);

                api.Modules.Filter = new ModuleFilter { Protocol = fitting.Protocols.First() };
                Assert.Equal(new[] { 7 }, api.Modules.Select(m => m.ModuleId));
                api.Modules.Filter.Reset();
                Assert.Equal(new[] { 7, 9 }, api.Modules.Select(m => m.ModuleId));
                Assert.True(api.IsNoahAlive());
            }
        }

        [Fact]
        public void ASessionFilterShowsTheSessionsWithActionsOfItsDataTypesAndModule()
        {
            using (ModuleAPI api = Connect())
            {
                Module fitting = api.Modules.Single(m => m.ModuleId == 7);
                Sessions sessions = api.CurrentPatient.Sessions;
                sessions.Filter = new SessionFilter { DataTypes = fitting.Protocols.First().DataTypes };
                Assert.Empty(sessions);
                sessions.Filter.DataTypes = fitting.CanMake;
                Assert.Equal(new[] { 31 }, sessions.Select(s => s.Id));
                sessions.Filter.Module = api.Modules.Single(m => m.ModuleId == 9);
                Assert.Empty(sessions);
                sessions.Filter = null;
                Assert.Single(sessions);
            }
        }

        [Fact]
        public void UnboundActionsAreListedWithTheirFieldsAndDataByDate()
        {
            using (ModuleAPI api = Connect())
            {
                UnboundAction measured = api.UnboundActions(new DateTime(2024, 5, 6), new DateTime(2024, 5, 7)).Single();
                Assert.Equal(40, measured.Id);
                Assert.Equal("Measured", measured.Description);
                Assert.Equal(200, measured.DataType.DataFormatStd);
                Assert.Equal(9, measured.ModuleId);
                Assert.Equal("Viewer", measured.Module.Name);
                Assert.Equal("AL", measured.UserInitials);
                Assert.Equal(new byte[] { 1, 2 }, measured.GetPublicData());
                Assert.Equal(2, api.UnboundActions(DateTime.MinValue, DateTime.MaxValue).Count);
                Assert.Equal(new[] { 41 }, api.UnboundActionCollection.Select(a => a.Id));
            }
        }

        [Fact]
        public void AModuleAddsAnUnboundActionWithItsFieldsAndData()
        {
            using (ModuleAPI api = Connect())
            {
                UnboundAction made = new UnboundAction { Description = "Fitted", DataType = new DataType(3, 500, 0, null), DeviceType = 2, Hidden = true, ReferencedActions = new int[0] };
                made.SetPublicData(new byte[] { 5, 6 });
                made.SetPrivateData(new byte[] { 7 });
                UnboundActions today = api.UnboundActionCollection;
                today.Add(made);

                UnboundAction stored = today[made.Id];
                Assert.Equal(new[] { 41, 42 }, today.Select(a => a.Id).OrderBy(id => id));
                Assert.Equal("Fitted", stored.Description);
                Assert.Equal(500, stored.DataType.DataFormatStd);
                Assert.Equal(2, stored.DeviceType);
                Assert.True(stored.Hidden);
                Assert.Equal(new byte[] { 5, 6 }, stored.GetPublicData());
                Assert.Equal(new byte[] { 7 }, stored.GetPrivateData());
            }
            Assert.Contains("AddUnBoundAction;", _side.Report());
        }

        [Fact]
        public void AnUnboundActionsCopyAndUpdateTakeItsGroupDateAndItsMissingData()
        {
            UnboundAction made = new UnboundAction { Description = "Fitted", ActionGroup = new DateTime(2024, 5, 6) };
            Assert.Equal(new DateTime(2024, 5, 6), made.Copy().ActionGroup);

            UnboundAction stored = new UnboundAction { Description = "Old" };
            stored.SetPrivateData(new byte[] { 7 });
            stored.Update(made);
            Assert.Equal("Fitted", stored.Description);
            Assert.Null(stored.GetPrivateData());
            Assert.Equal(new DateTime(2024, 5, 6), stored.ActionGroup);
        }

        [Fact]
        public void TheUnboundActionsFollowNoahsEventsAboutThem()
        {
            using (ModuleAPI api = Connect())
            {
                ManualResetEvent got = new ManualResetEvent(false);
                api.EventPublisher.Notify += (sender, e) => got.Set();
                Assert.Equal(new[] { 41 }, api.UnboundActionCollection.Select(a => a.Id));
                UnboundAction made = new UnboundAction { Description = "Fitted", DataType = new DataType(3, 500, 0, null), ReferencedActions = new int[0] };
                made.SetPublicData(new byte[0]);
                made.SetPrivateData(new byte[0]);
                api.UnboundActionCollection.Add(made);

                _side.Fire(NCEventType.nceAddUnboundAction, 42, 0, 0);

                Assert.True(got.WaitOne(5000));
                Assert.Equal(new[] { 41, 42 }, api.UnboundActionCollection.Select(a => a.Id));
            }
        }

        [Fact]
        public void AChangedActionIsStoredAndNoahKeepsTheOldVersion()
        {
            using (ModuleAPI api = Connect())
            {
                Action stored = api.CurrentSession.Actions[0];
                Action changed = stored.Copy();
                changed.Description = "Audiogram 2";
                changed.SetPublicData(new byte[] { 7 });
                stored.Update(changed);
                Assert.Equal("Audiogram 2", stored.Description);
                Assert.Equal(new byte[] { 7 }, stored.GetPublicData());
                Assert.Equal(new[] { 299 }, stored.GetArchivedActions().Select(a => a.Id));
            }
            Assert.Contains("UpdateAction(300,Audiogram 2,1);GetArchivedActions;", _side.Report());
        }

        [Fact]
        public void ManufacturerSetupReachesTheClientServiceAsClientIFsType()
        {
            using (ModuleAPI api = Connect())
                api.PutManufacturerSetup(new[] { new ManufacturerSetup(12, "Print", new byte[] { 1 }) });
            Assert.Contains("PutManufacturerSetup(ManufacturerSetupData:12:Print);", _side.Report());
        }

        [Fact]
        public void OnlyTheModuleThatMadeAnActionChangesItAndOldOnesOnlyWhereNoahAllows()
        {
            using (ModuleAPI api = Connect(editOldActions: false))
            {
                Action stored = api.CurrentSession.Actions[0];
                Action changed = stored.Copy();
                changed.Description = "Audiogram 2";
                Assert.Equal(NoahErrorDefInt.ncErrNotAllowed, Assert.Throws<NoahException>(() => stored.Update(changed)).ErrorCode);
                // Unchanged, nothing is stored and nothing is checked.
                stored.Update(stored.Copy());
                Assert.Equal(NoahErrorDefInt.ncErrInvalidParameter, Assert.Throws<NoahException>(() => changed.ReferencedActions = new[] { 300 }).ErrorCode);
            }
            Assert.DoesNotContain("UpdateAction", _side.Report());
        }

        [Fact]
        public void AnActionIsReadInAnotherFormatByTheConvertersAndXmlIsValidated()
        {
            byte[] rem200 = Privevex.Noah.ActionConverters.RemHit.RemHit200.ParseRemData200.Encode(new Privevex.Noah.ActionConverters.RemHit.RemHit200.RemData200());
            using (ModuleAPI api = Connect())
            {
                Action rem = new Action { DataType = new DataType(3, 200, 0, null), Description = "REM" };
                rem.SetPublicData(rem200);
                api.CurrentSession.Actions.Add(rem);

                Action xml = rem.ConvertData(500);
                Assert.Equal(500, xml.DataType.DataFormatStd);
                Assert.Equal(new Privevex.Noah.ActionConverters.ConvertAction().ConvertData(3, 200, 500, rem200), xml.GetPublicData());
                xml.ValidateData();
                xml.SetPublicData(new byte[] { 0x3C, 0x61, 0xFF, 0x2F, 0x3E });
                Assert.Equal(NoahErrorDefInt.ncErrInvalidData, Assert.Throws<NoahException>(() => xml.ValidateData()).ErrorCode);
            }
        }

        [Fact]
        public void LaunchingAnotherModuleHandsTheLauncherTheModuleAPICommandLine()
        {
            MemoryAppender launcher = new MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(launcher);
            using (ModuleAPI api = Connect())
            {
                Module viewer = api.Modules.Single(m => m.ModuleId == 9);
                api.LaunchWithAction(viewer, api.CurrentSession.Actions[0]);
                viewer.LaunchIMCModule(null);
                api.CloseAndLaunchWithUnboundAction(viewer, api.UnboundActions(DateTime.MinValue, DateTime.MaxValue).Single(a => a.Id == 40));
                Assert.Throws<NoahException>(() => api.CurrentPatient);
            }
            string[] lines = launcher.GetEvents().Select(e => e.RenderedMessage).Where(m => m.StartsWith("IMC launcher")).ToArray();
            Assert.Equal(new[] { "/opt/viewer/Viewer.exe -NoahModuleAPI Module=9 Action=300", "/opt/viewer/Viewer.exe -NoahModuleAPI Module=9", "/opt/viewer/Viewer.exe -NoahModuleAPI Module=9 UnboundAction=40" },
                lines.Select(l => l.Substring(l.IndexOf(':') + 2)));
            Assert.Contains("IMCRequest(9,7);", _side.Report());
        }
    }
}
