using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using CoreUtil;
using NoahCfgDatabaseInterface;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using Xunit;
using Action = NoahDataObjects.Action;
using AdvancedSearchData = PRIVEVEX.Noah.CommonUtil.AdvancedSearchData;
using LastActionType = PRIVEVEX.Noah.CommonUtil.LastActionType;

namespace NoahSystemCS.Tests
{
    /// <summary>
    /// The server's settings (and with them the configuration database) in a temp folder.
    /// </summary>
    public class CfgDatabaseFolder : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "NoahSystemCS.Tests." + Guid.NewGuid().ToString("N"));

        public CfgDatabaseFolder()
        {
            typeof(ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Folder);
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// A database plug-in (with or without its user list and web integration) whose calls the test answers by method
    /// name; ref and out arguments are set in the argument array (Mono's proxies pass no nullable
    /// one back, so the search count of GetPatients stays unset).
    /// </summary>
    public class FakeDatabase : RealProxy, IRemotingTypeInfo
    {
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        private readonly bool withUsers;

        public FakeDatabase(bool withUsers = true) : base(typeof(INoah4Database))
        {
            this.withUsers = withUsers;
        }

        public INoah4Database Database
        {
            get { return (INoah4Database)GetTransparentProxy(); }
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType == typeof(INoah4Database) || (withUsers && (fromType == typeof(INoah4UserDatabase) || fromType == typeof(INoah4WebIntegration)));
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            Func<object[], object> answer;
            object result = Answers.TryGetValue(call.MethodName, out answer) ? answer(args) : null;
            result = type == typeof(void) ? null : result ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }

    public class NoahSystemCommandHandlerTests : IClassFixture<CfgDatabaseFolder>
    {
        private readonly INoah4CfgDatabase cfg = new NoahCfgDatabaseIF();
        private readonly FakeDatabase fake = new FakeDatabase();
        private readonly List<Noah4Notification> notified = new List<Noah4Notification>();

        public NoahSystemCommandHandlerTests(CfgDatabaseFolder folder)
        {
        }

        /// <summary>
        /// One command as an application sends it; the server's answer in its place.
        /// </summary>
        private object Run(Noah4SystemCommandEnum command, object data, bool skipSendEvent = false)
        {
            object o = new Noah4SystemCommand { Command = command, Data = data, SkipSendEvent = skipSendEvent };
            NoahSystemCommandHandler.Handle(fake.Database, cfg, null, ref o, notified.Add);
            return o;
        }

        private Noah4ValidateUserReply Login(string userName, string password)
        {
            return (Noah4ValidateUserReply)Run(Noah4SystemCommandEnum.ValidateUser,
                new Noah4ValidateUser { UserName = userName, ValidatePassword = true, PasswordClientHash = PasswordHash.CreateClientHash(password) });
        }

        [Fact]
        public void UsersAreWrittenAndALoginNeedsTheRightPasswordOfAnActiveUser()
        {
            var users = new List<Noah4User>();
            fake.Answers["GetUsers"] = a => users.ToArray();
            fake.Answers["PutUser"] = a =>
            {
                var u = (Noah4User)a[0];
                users.RemoveAll(x => x.ID == u.ID);
                u.ID = u.ID == 0 ? users.Count + 1 : u.ID;
                users.Add(u);
                return null;
            };

            // A new password arrives as the server hash of its client hash (UserManager's User.ToNoah4User).
            int id = (int)Run(Noah4SystemCommandEnum.PutUser, new Noah4User { UserName = "ann", Initials = "AL", Rights = (int)RoleID.Level1, UserActive = true,
                Password = PasswordHash.CreateServerHash(PasswordHash.CreateClientHash("Secret12")) });

            Assert.Equal(1, id);
            Assert.Equal(id, Run(Noah4SystemCommandEnum.GetUserIdFromUserInitials, "AL"));
            Assert.Equal(0, Run(Noah4SystemCommandEnum.GetUserIdFromUserInitials, "XX"));
            Noah4ValidateUserReply reply = Login("ANN", "Secret12");
            Assert.Equal(ValidateUserResult.Success, reply.Result);
            Assert.Equal(id, reply.User.ID);
            reply = Login("ann", "Secret13");
            Assert.Equal(ValidateUserResult.Failure, reply.Result);
            Assert.Null(reply.User);

            // Written again without a password, the stored one stays; an inactive user is refused.
            Run(Noah4SystemCommandEnum.PutUser, new Noah4User { ID = id, UserName = "ann", UserActive = false });
            Assert.True(PasswordHash.ValidatePassword(PasswordHash.CreateClientHash("Secret12"), ((Noah4User)Run(Noah4SystemCommandEnum.GetUser, id)).Password));
            Assert.Equal(ValidateUserResult.Failure, Login("ann", "Secret12").Result);
            Assert.Null(Run(Noah4SystemCommandEnum.GetUser, 99));
        }

        [Fact]
        public void RolesLoginSettingsSignOnIDsAndThePcIdentifierAreKeptInTheConfigurationDatabase()
        {
            fake.Answers["GetUsers"] = a => new[] { new Noah4User { ID = 3, UserName = "bob", Rights = (int)RoleID.Level2 } };

            Assert.Equal(Util.DefaultUserRoles, Run(Noah4SystemCommandEnum.GetRoles, null));
            Noah4UserRole[] roles = Util.DefaultUserRoles.Select(r => new Noah4UserRole { RoleID = r.RoleID, Name = r.RoleID + " level", Rights = r.Rights }).ToArray();
            roles[2].Rights |= UserRights.DeleteData;
            Run(Noah4SystemCommandEnum.PutRole, roles);
            Noah4UserRole role = (Noah4UserRole)Run(Noah4SystemCommandEnum.GetRoleFromUserID, 3);
            Assert.Equal("Level2 level", role.Name);
            Assert.True(role.Rights.HasFlag(UserRights.DeleteData));
            Assert.Equal("Administrator level", ((Noah4UserRole)Run(Noah4SystemCommandEnum.GetRole, RoleID.Administrator)).Name);
            Assert.Same(Util.DefaultUserRoles, Run(Noah4SystemCommandEnum.GetDefaultRoles, null));

            Run(Noah4SystemCommandEnum.SetLoginSystemInf, new Noah4LoginSystemInf { LoginSystemEnabled = true, PasswordExpiresAfter = 30, OpenIDAuthority = "authority", NoahUsers = new Noah4User[1] });
            Noah4LoginSystemInf inf = (Noah4LoginSystemInf)Run(Noah4SystemCommandEnum.GetLoginSystemInf, null);
            Assert.Equal(new object[] { true, 30, "authority", null }, new object[] { inf.LoginSystemEnabled, inf.PasswordExpiresAfter, inf.OpenIDAuthority, inf.NoahUsers });

            Run(Noah4SystemCommandEnum.ManageSingleSignOnID, new Noah4ManageSingleSignOnID { UserID = 3, LoginProvider = LoginProvider.OpenID, ProviderKeys = new[] { "bob@id" } });
            Assert.Equal(new[] { "bob@id" }, Run(Noah4SystemCommandEnum.GetSingleSignOnID, new Noah4ManageSingleSignOnID { UserID = 3, LoginProvider = LoginProvider.OpenID }));
            Assert.Empty((string[])Run(Noah4SystemCommandEnum.GetSingleSignOnID, new Noah4ManageSingleSignOnID { UserID = 3, LoginProvider = LoginProvider.ActiveDirectory }));
            Run(Noah4SystemCommandEnum.ManageSingleSignOnID, new Noah4ManageSingleSignOnID { UserID = 3, LoginProvider = LoginProvider.OpenID, ProviderKeys = new[] { "bob@id" }, DeleteID = true });
            Assert.Empty((string[])Run(Noah4SystemCommandEnum.GetSingleSignOnID, new Noah4ManageSingleSignOnID { UserID = 3, LoginProvider = LoginProvider.OpenID }));

            string pc = (string)Run(Noah4SystemCommandEnum.GetPcIdentifier, null);
            Assert.True(Guid.TryParse(pc, out Guid unused));
            Assert.Equal(pc, Run(Noah4SystemCommandEnum.GetPcIdentifier, null));
        }

        [Fact]
        public void PatientsAreWrittenReadSearchedAndDeleted()
        {
            var patients = new Dictionary<int, Patient>();
            fake.Answers["PutPatient"] = a =>
            {
                var p = (Patient)a[0];
                p.patientID = p.patientID == 0 ? patients.Count + 1 : p.patientID;
                return patients[p.patientID] = p;
            };
            fake.Answers["GetPatient"] = a => a[0] is Guid ? patients.Values.FirstOrDefault(p => p.patientGuid == (Guid)a[0]) : patients.ContainsKey((int)a[0]) ? patients[(int)a[0]] : null;
            fake.Answers["GetPatients"] = a =>
            {
                // The plug-in's search: every word starts a name; pages from 1.
                Patient[] hits = patients.Values.Where(p => ((string)a[0] ?? "").Split(' ').All(w => p.firstName.StartsWith(w, StringComparison.OrdinalIgnoreCase) || p.lastName.StartsWith(w, StringComparison.OrdinalIgnoreCase))).ToArray();
                return hits.Skip(Math.Max((int)a[1] - 1, 0) * (int)a[2]).Take((int)a[2]).ToArray();
            };
            fake.Answers["DeletePatient"] = a => patients.Remove((int)a[0]);

            Guid guid = Guid.NewGuid();
            Noah4Patient ann = (Noah4Patient)Run(Noah4SystemCommandEnum.PutPatient, new Noah4Patient { FirstName = "Ann", LastName = "Lee", BirthDate = new DateTime(1950, 1, 2), Gender = 2, Title = "Dr", PatientGUID = guid, UserID = 4 });
            Run(Noah4SystemCommandEnum.PutPatient, new Noah4Patient { FirstName = "Anna", LastName = "Lee" });

            Noah4Patient read = (Noah4Patient)Run(Noah4SystemCommandEnum.GetPatient, guid);
            Assert.Equal(new object[] { 1, guid, "Ann", "Lee", new DateTime(1950, 1, 2), (short)2, "Dr", 4 },
                new object[] { ann.ID, read.PatientGUID, read.FirstName, read.LastName, read.BirthDate, read.Gender, read.Title, read.UserID });
            Assert.Equal(new[] { 1 }, Run(Noah4SystemCommandEnum.GetPatientIdsByPatientFirstLastName, new[] { "ann", "LEE" }));
            Assert.Equal("Anna", ((Noah4Patient[])Run(Noah4SystemCommandEnum.GetPatients, new Noah4GetPatients { Page = 2, PageSize = 1 })).Single().FirstName);
            Assert.Equal(2, ((Noah4Patient[])Run(Noah4SystemCommandEnum.GetPatients, new Noah4GetPatients { InIDs = new[] { 1, 2 }, Page = 1, PageSize = 1 })).Single().ID);
            Assert.Equal(1, ((Noah4Patient[])Run(Noah4SystemCommandEnum.GetPatients, new Noah4GetPatients { InIDs = new[] { 1 }, Search = new SearchColumn { SearchString = "lee" } })).Single().ID);

            Run(Noah4SystemCommandEnum.DeletePatient, 2, skipSendEvent: true);
            Run(Noah4SystemCommandEnum.DeletePatient, 1);
            Assert.Null(Run(Noah4SystemCommandEnum.GetPatient, 1));
            Assert.Equal(1, notified.Single(n => n.NotificationType == Noah4NotificationTypeEnum.PatientDeleted).PatientID);
        }

        [Fact]
        public void APatientsFieldsTheDatabaseLacksAreKeptAndFoundByNumberAndBackEndID()
        {
            var patients = new Dictionary<int, Patient>();
            fake.Answers["PutPatient"] = a =>
            {
                var p = (Patient)a[0];
                p.patientID = p.patientID == 0 ? 91 + patients.Count : p.patientID;
                return patients[p.patientID] = p;
            };
            fake.Answers["GetPatient"] = a => patients.TryGetValue((int)a[0], out Patient found) ? found : null;
            fake.Answers["GetPatients"] = a => patients.Values.Where(p => ((string)a[0] ?? "").Split(' ').All(w => p.firstName.StartsWith(w, StringComparison.OrdinalIgnoreCase) || p.lastName.StartsWith(w, StringComparison.OrdinalIgnoreCase))).ToArray();
            fake.Answers["DeletePatient"] = a => patients.Remove((int)a[0]);

            int id = ((Noah4Patient)Run(Noah4SystemCommandEnum.PutPatient, new Noah4Patient { FirstName = "Ann", LastName = "Lee", PatientNo = "A-17", Address1 = "Main St 1", Zip = "0150",
                City = "Oslo", HomePhone = "555", EMail = "ann@lee", SSNumber = "123", Physician = "Dr. X", CreateDate = new DateTime(2020, 1, 2) })).ID;
            Run(Noah4SystemCommandEnum.PutPatient, new Noah4Patient { FirstName = "Bo", LastName = "Lee" });

            Noah4Patient read = (Noah4Patient)Run(Noah4SystemCommandEnum.GetPatient, id);
            Assert.Equal(new object[] { "Ann", "A-17", "Main St 1", "0150", "Oslo", "555", "ann@lee", "123", "Dr. X", new DateTime(2020, 1, 2) },
                new object[] { read.FirstName, read.PatientNo, read.Address1, read.Zip, read.City, read.HomePhone, read.EMail, read.SSNumber, read.Physician, read.CreateDate });
            Assert.NotEqual(DateTime.MinValue, read.LastModifiedDate);
            Assert.Equal(id, Run(Noah4SystemCommandEnum.CheckUniquepatientNo, "A-17"));
            Assert.Equal(0, Run(Noah4SystemCommandEnum.CheckUniquepatientNo, "A-18"));

            // The list's search (all pages) finds by the number's start too; "%" (its refresh) finds all.
            Assert.Equal(new[] { id }, ((Noah4Patient[])Run(Noah4SystemCommandEnum.GetPatients, new Noah4GetPatients { Search = new SearchColumn { Column = "PatientNo", SearchString = "a-1" } })).Select(p => p.ID));
            Assert.Equal(2, ((Noah4Patient[])Run(Noah4SystemCommandEnum.GetPatients, new Noah4GetPatients { Search = new SearchColumn { Column = "FirstName", SearchString = "%" } })).Length);
            DuplicatePatientsData duplicate = ((List<DuplicatePatientsData>)Run(Noah4SystemCommandEnum.GetDuplicatePatientsDataAsync, new List<int> { id })).Single();
            Assert.Equal(new[] { "123", "Oslo", "A-17" }, new[] { duplicate.SSNumber, duplicate.City, duplicate.PatientNo });

            Run(Noah4SystemCommandEnum.UpdatePatientIdBackEndSystemPatientId, new Noah4UpdatePatientIdBackEndSystemPatientId { PatientID = id, BackEndSystemPatientID = "B-9" });
            Assert.Equal(id, Run(Noah4SystemCommandEnum.GetPatientIdByBackEndSystemPatientId, "B-9"));
            Assert.Equal(0, Run(Noah4SystemCommandEnum.GetPatientIdByBackEndSystemPatientId, ""));
            Noah4Patient linked = (Noah4Patient)Run(Noah4SystemCommandEnum.GetPatient, id);
            Assert.Equal(new[] { "B-9", "Oslo" }, new[] { linked.BackEndSystemPatientId, linked.City });
            // To resolve: the patients of the names; searching for a back-end ID, those without one.
            var resolve = new PatientResolveData { FirstName = "ann", LastName = "Lee" };
            Assert.Equal(new[] { id }, ((List<Noah4Patient>)Run(Noah4SystemCommandEnum.GetNoah4PatientsToResolve, resolve)).Select(p => p.ID));
            resolve.SearchBESPID = true;
            Assert.Empty((List<Noah4Patient>)Run(Noah4SystemCommandEnum.GetNoah4PatientsToResolve, resolve));

            Run(Noah4SystemCommandEnum.DeletePatient, id);
            Assert.Equal(0, Run(Noah4SystemCommandEnum.CheckUniquepatientNo, "A-17"));
        }

        [Fact]
        public void SessionsAndActionsAreWrittenAndComeWithTheirDataFastViewsAndReferences()
        {
            var actions = new List<Action>();
            var refs = new Dictionary<int, int[]>();
            Session stored = null;
            fake.Answers["PutSession"] = a => (stored = (Session)a[0]).Id = 7;
            fake.Answers["GetSessions"] = a => new[] { stored };
            fake.Answers["PutAction"] = a =>
            {
                var action = (Action)a[0];
                action.actionId = actions.Count + 1;
                action.actionDate = DateTime.Today;
                action.publicData = (byte[])a[1];
                actions.Add(action);
                return null;
            };
            fake.Answers["GetActions"] = a => actions.Where(x => a.Length == 2 ? x.sessionId == (int)a[0] : ((ActionFilter)a[1]).DataTypes == null || ((ActionFilter)a[1]).DataTypes.Contains(x.opcode)).ToArray();
            fake.Answers["GetActionData"] = a => a[1] = actions.Single(x => x.actionId == (int)a[0]).publicData;
            fake.Answers["GetFastView"] = a => a[1] = (int)a[0] == 1 ? new FastView() : null;
            fake.Answers["GetActionReferences"] = a => refs.ContainsKey((int)a[0]) ? refs[(int)a[0]] : new int[0];
            fake.Answers["PutActionReferences"] = a => refs[(int)a[0]] = (int[])a[1];

            Assert.Equal(7, ((Noah4Session)Run(Noah4SystemCommandEnum.GetPutNoah4Session, new Noah4Session { PatientID = 5, CreateDate = new DateTime(2019, 5, 4) })).ID);
            Noah4Session session = ((Noah4Session[])Run(Noah4SystemCommandEnum.GetNoah4SessionsForPatient, 5)).Single();
            Assert.Equal(new object[] { 7, 5, new DateTime(2019, 5, 4) }, new object[] { session.ID, session.PatientID, session.CreateDate });
            Guid guid = Guid.NewGuid();
            Noah4Action put = (Noah4Action)Run(Noah4SystemCommandEnum.PutNoah4Action, new Noah4Action { SessionID = 7, DataTypeCode = 1, DataFmtStd = 500, DataFmtExt = 3, DeviceType = 2, ActionGUID = guid, Hidden = true, PublicBlob = new byte[] { 1 } });
            Run(Noah4SystemCommandEnum.PutNoah4Action, new Noah4Action { SessionID = 7, DataTypeCode = 129, PublicBlob = new byte[] { 2 } });
            Assert.Equal(new object[] { 1, DateTime.Today }, new object[] { put.ID, put.CreateDate });

            // The formats, the device type, the GUID and the hidden flag reach the database and come back from it.
            Noah4Action[] read = (Noah4Action[])Run(Noah4SystemCommandEnum.GetNoah4ActionsInclusiveFastViewsForSession, 7);
            Assert.Equal(new object[] { (short)500, (short)3, (short)2, guid, true }, new object[] { read[0].DataFmtStd, read[0].DataFmtExt, read[0].DeviceType, read[0].ActionGUID, read[0].Hidden });
            Assert.Equal(new byte[] { 2 }, read[1].PublicBlob);
            Assert.Equal(new[] { true, false }, read.Select(x => x.FastView != null));
            Assert.Null(((Noah4Action[])Run(Noah4SystemCommandEnum.GetNoah4ActionsForSession, 7))[0].FastView);
            Assert.Equal(new[] { 1 }, Run(Noah4SystemCommandEnum.GetActionIDsWithFastView, new[] { 1, 2 }));

            // Callers read this one back as the command with its Data filled.
            Noah4SystemCommand answer = (Noah4SystemCommand)Run(Noah4SystemCommandEnum.GetActionsForPatient, new Noah4PatientActions { PatientID = 5, DataTypes = "(129)" });
            Assert.Equal(2, ((Noah4PatientActions)answer.Data).Actions.Single().ID);
            Assert.Empty(((Noah4PatientActions)((Noah4SystemCommand)Run(Noah4SystemCommandEnum.GetActionsForPatient, new Noah4PatientActions { PatientID = 5, DataTypes = "()" })).Data).Actions);

            Run(Noah4SystemCommandEnum.PutActionRefsForAction, new Noah4ActionRefs { ActionID = 2, ActionRefs = new[] { 1 } });
            Run(Noah4SystemCommandEnum.PutActionRefsForAction, new Noah4ActionRefs { ActionID = 2, ActionRefs = new int[0] });
            Assert.Equal(new[] { 1 }, Run(Noah4SystemCommandEnum.GetActionRefsForAction, 2));
            Run(Noah4SystemCommandEnum.PutActionRefsForAction, new Noah4ActionRefs { ActionID = 2, ActionRefs = new int[0], DeleteExisting = true });
            Assert.Empty((int[])Run(Noah4SystemCommandEnum.GetActionRefsForAction, 2));
        }

        [Fact]
        public void ConfigurationCommandsAreTheEngineCommandsOfTheSameNameAndAreAnnounced()
        {
            var address = new Noah4ConfigurationDataByPropertyValue { Scope = "AdminEmail", Property = "Address", Value = "admin" };
            Run(Noah4SystemCommandEnum.PutConfigurationDataByPropertyValue, address);

            Assert.Equal("admin", ((Noah4ConfigurationDataByPropertyValue[])Run(Noah4SystemCommandEnum.GetConfigurationData, new Noah4ConfigurationDataByPropertyValue { Scope = "AdminEmail" })).Single().Value);
            Assert.Equal("Address", ((Noah4ConfigurationDataByPropertyValue[])Run(Noah4SystemCommandEnum.GetAllConfigurationDataByScope, new Noah4ConfigurationDataByPropertyValue { Scope = "AdminEmail" })).Single().Property);
            Run(Noah4SystemCommandEnum.DeleteConfigurationDatabyScope, new Noah4ConfigurationDataByPropertyValue { Scope = "AdminEmail" }, skipSendEvent: true);
            Assert.Null(Run(Noah4SystemCommandEnum.GetAllConfigurationDataByScope, new Noah4ConfigurationDataByPropertyValue { Scope = "AdminEmail" }));

            var import = new Noah4Notification { NotificationType = Noah4NotificationTypeEnum.UpdatePatientList };
            Run(Noah4SystemCommandEnum.SendNotificationToAll, import, skipSendEvent: true);
            Assert.Equal(new[] { Noah4NotificationTypeEnum.NoahCfgValuesAdded, Noah4NotificationTypeEnum.UpdatePatientList }, notified.Select(n => n.NotificationType).ToArray());
            Assert.Same(import, notified[1]);
        }

        [Fact]
        public void AnEditedUserKeepsTheStoredValuesItSendsAsNull()
        {
            var users = new List<Noah4User> { new Noah4User { ID = 2, UserName = "bob", Image = new byte[] { 1 }, PhoneNumber = "555", Notes = "n", ImportedInitials = "BB", ImportedUserName = "bobby" } };
            fake.Answers["GetUsers"] = a => users.ToArray();
            fake.Answers["PutUser"] = a => { users[0] = (Noah4User)a[0]; return null; };

            Run(Noah4SystemCommandEnum.PutUser, new Noah4User { ID = 2, UserName = "bob", Name = "Bob Berg", PhoneNumber = "556" });

            Noah4User stored = users.Single();
            Assert.Equal(new object[] { "Bob Berg", "556", "n", "BB", "bobby" }, new object[] { stored.Name, stored.PhoneNumber, stored.Notes, stored.ImportedInitials, stored.ImportedUserName });
            Assert.Equal(new byte[] { 1 }, stored.Image);
        }

        [Fact]
        public void ThePatientNumberingIsWrittenToTheDatabase()
        {
            bool automatic = false;
            fake.Answers["set_AutomaticPatientNumbering"] = a => automatic = (bool)a[0];
            fake.Answers["get_AutomaticPatientNumbering"] = a => automatic;

            Run(Noah4SystemCommandEnum.PutPatientNumbering, true);
            Assert.True((bool)Run(Noah4SystemCommandEnum.GetPatientNumbering, null));
        }

        [Fact]
        public void PageSizeZeroAsksForAllPatients()
        {
            var patients = Enumerable.Range(1, 3).Select(i => new Patient(i, "P" + i, null, "Lee")).ToArray();
            fake.Answers["GetPatients"] = a => patients.Skip(Math.Max((int)a[1] - 1, 0) * (int)a[2]).Take((int)a[2]).ToArray();

            Assert.Equal(new[] { 1, 2, 3 }, ((Noah4Patient[])Run(Noah4SystemCommandEnum.GetPatients, new Noah4GetPatients { Page = 0, PageSize = 0 })).Select(p => p.ID));
        }

        [Fact]
        public void AConfigurationBlobIsWrittenAndReadByDataTypeAndKeys()
        {
            Run(Noah4SystemCommandEnum.PutConfigurationData, new Noah4ConfigData { DataType = "UISettings", Key1 = 3, Key2 = 1033, Data = new byte[] { 7, 8 } });

            Assert.Equal(new byte[] { 7, 8 }, Run(Noah4SystemCommandEnum.GetConfigurationData, new Noah4ConfigData { DataType = "UISettings", Key1 = 3, Key2 = 1033 }));
            Assert.Equal(Noah4NotificationTypeEnum.NoahCfgValuesAdded, notified.Single().NotificationType);
        }

        [Fact]
        public void CategoriesAndThePatientsReferencesAreKept()
        {
            int red = (int)Run(Noah4SystemCommandEnum.PutCategory, new Noah4Category { Name = "Red", Color = "#FF0000", Order = 2 });
            int blue = (int)Run(Noah4SystemCommandEnum.PutCategory, new Noah4Category { Name = "Blue", Order = 1 });
            Run(Noah4SystemCommandEnum.PutCategory, new Noah4Category { id = red, Name = "Rose", Order = 2 });
            Assert.Equal(new[] { "Blue", "Rose" }, ((Noah4Category[])Run(Noah4SystemCommandEnum.GetCategories, null)).Where(c => c.id == red || c.id == blue).Select(c => c.Name));

            Run(Noah4SystemCommandEnum.PutCategoryRefeence, new Noah4CategoryReference { PatientId = 41, CategoryId = red });
            Run(Noah4SystemCommandEnum.PutCategoryRefeence, new Noah4CategoryReference { PatientId = 41, CategoryId = blue });
            Run(Noah4SystemCommandEnum.PutCategoryRefeence, new Noah4CategoryReference { PatientId = 42, CategoryId = red });
            Assert.Equal(new[] { red, blue }, ((Noah4CategoryReference[])Run(Noah4SystemCommandEnum.GetCategoryReferenceBypatientId, 41)).Select(r => r.CategoryId));
            Assert.Equal(new[] { 41, 42 }, ((Noah4CategoryReference[])Run(Noah4SystemCommandEnum.GetCategoryReferenceByCategoryId, red)).Select(r => r.PatientId).OrderBy(id => id));

            Run(Noah4SystemCommandEnum.DeleteCategoryReference, new Noah4CategoryReference { PatientId = 41, CategoryId = red });
            Run(Noah4SystemCommandEnum.DeleteCategory, new Noah4Category { id = red });
            Assert.Equal(new[] { blue }, ((Noah4CategoryReference[])Run(Noah4SystemCommandEnum.GetCategoryReferenceBypatientId, 41)).Select(r => r.CategoryId));
            Assert.DoesNotContain(red, ((Noah4Category[])Run(Noah4SystemCommandEnum.GetCategories, null)).Select(c => c.id));
        }

        [Fact]
        public void APatientsCommentsAndDataAreKeptAndGoWithHim()
        {
            Run(Noah4SystemCommandEnum.PutPatientComment, new Noah4PatientComment { PatientID = 51, Format = 1, Comment = new byte[] { 65, 0 } });
            Run(Noah4SystemCommandEnum.PutPatientData, new Noah4PatientData { PatientID = 51, DataType = 1, Data = new byte[] { 9 } });

            Noah4PatientComment comment = (Noah4PatientComment)Run(Noah4SystemCommandEnum.GetPatientComment, new Noah4PatientComment { PatientID = 51, Format = 1 });
            Assert.Equal(new byte[] { 65, 0 }, comment.Comment);
            Assert.NotEqual(DateTime.MinValue, comment.LastUpdate);
            Assert.Null(Run(Noah4SystemCommandEnum.GetPatientComment, new Noah4PatientComment { PatientID = 51, Format = 2 }));
            Assert.Equal(new byte[] { 9 }, ((Noah4PatientData)Run(Noah4SystemCommandEnum.GetPatientData, new Noah4PatientData { PatientID = 51, DataType = 1 })).Data);

            // An image removed is sent as null data.
            Run(Noah4SystemCommandEnum.PutPatientData, new Noah4PatientData { PatientID = 51, DataType = 1 });
            Assert.Null(Run(Noah4SystemCommandEnum.GetPatientData, new Noah4PatientData { PatientID = 51, DataType = 1 }));

            Run(Noah4SystemCommandEnum.DeletePatient, 51);
            Assert.Null(Run(Noah4SystemCommandEnum.GetPatientComment, new Noah4PatientComment { PatientID = 51, Format = 1 }));
        }

        [Fact]
        public void MessagesAreListedAndADeletedOneIsAnnounced()
        {
            Noah4Message[] messages = { new Noah4Message { ID = 1, MessageID = "DbBackupFailed", MessageGroup = 1, Severity = 1 }, new Noah4Message { ID = 2, MessageID = "DbSizeHigh", MessageGroup = 3, Severity = 2 } };
            var xml = new StringWriter();
            new System.Xml.Serialization.XmlSerializer(typeof(Noah4Message[])).Serialize(xml, messages);
            Run(Noah4SystemCommandEnum.PutConfigurationDataByPropertyValue, new Noah4ConfigurationDataByPropertyValue { Scope = "NoahMessages", Property = "Messages", Value = xml.ToString() }, skipSendEvent: true);

            Assert.Equal(new[] { "DbBackupFailed", "DbSizeHigh" }, ((List<Noah4Message>)Run(Noah4SystemCommandEnum.GetAllMessages, null)).Select(m => m.MessageID));
            Assert.Equal(2, ((List<Noah4Message>)Run(Noah4SystemCommandEnum.GetActiveMessagesByMessageGroup, 3)).Single().ID);
            Assert.Equal(2, ((List<Noah4Message>)Run(Noah4SystemCommandEnum.GetActiveMessagesByMessageGroup, 0)).Count);
            Run(Noah4SystemCommandEnum.DeleteMessage, 1);
            Assert.Equal(2, ((List<Noah4Message>)Run(Noah4SystemCommandEnum.GetAllMessages, null)).Single().ID);
            Assert.Equal(1, notified.Single(n => n.NotificationType == Noah4NotificationTypeEnum.MessageDeleted).MessageID);
        }

        [Fact]
        public void DuplicatesAreMergedIntoTheMaster()
        {
            var sessions = new List<Session> { new Session { Id = 1, PatientId = 61 }, new Session { Id = 2, PatientId = 62 } };
            var deleted = new List<int>();
            fake.Answers["GetSessions"] = a => sessions.Where(x => x.PatientId == (int)a[0]).ToArray();
            fake.Answers["PutSession"] = a => sessions.Single(x => x.Id == ((Session)a[0]).Id).PatientId = ((Session)a[0]).PatientId;
            fake.Answers["DeletePatient"] = a => { deleted.Add((int)a[0]); return null; };
            Run(Noah4SystemCommandEnum.PutCategoryRefeence, new Noah4CategoryReference { PatientId = 62, CategoryId = 5 });

            Run(Noah4SystemCommandEnum.MergeDuplicatePatients, new MergeDuplicatePatientsData { MasterPatientId = 61, DuplicatePatientIds = new[] { 62 } });

            Assert.Equal(new[] { 61, 61 }, sessions.Select(x => x.PatientId));
            Assert.Equal(new[] { 62 }, deleted);
            Assert.Equal(new[] { 5 }, ((Noah4CategoryReference[])Run(Noah4SystemCommandEnum.GetCategoryReferenceBypatientId, 61)).Select(r => r.CategoryId));
            Assert.Equal(new[] { Noah4NotificationTypeEnum.PatientDeleted, Noah4NotificationTypeEnum.PatientUpdated }, notified.Select(n => n.NotificationType).ToArray());
        }

        [Fact]
        public void DuplicatesAreThePatientsOfTheSameNamesAndBirthDate()
        {
            DateTime born = new DateTime(1950, 1, 2);
            var patients = new List<Patient>
            {
                new Patient(81, "Ann", "M", "Lee") { sex = 2, birthday = new DateTimeStamp { Date = born } },
                new Patient(82, "Bo", null, "Lee") { birthday = new DateTimeStamp { Date = born } },
                new Patient(83, "ANN", null, "lee") { birthday = new DateTimeStamp { Date = born } },
                new Patient(84, "Ann", null, "Lee") { birthday = new DateTimeStamp { Date = born.AddDays(1) } },
            };
            fake.Answers["GetPatients"] = a => patients.ToArray();
            fake.Answers["GetPatient"] = a => patients.FirstOrDefault(p => p.patientID == (int)a[0]);

            Assert.Equal(new[] { 81, 83 }, ((List<MergePatientsSearchData>)Run(Noah4SystemCommandEnum.SearchForDuplicatePatientsAsync, null)).Single().MatchId);
            DuplicatePatientsData ann = ((List<DuplicatePatientsData>)Run(Noah4SystemCommandEnum.GetDuplicatePatientsDataAsync, new List<int> { 81, 99 })).Single();
            Assert.Equal(new object[] { 81, "Ann", "M", "Lee", born, (short)2 }, new object[] { ann.ID, ann.FirstName, ann.MiddleName, ann.LastName, ann.BirthDate, ann.Gender });
            Assert.True((bool)Run(Noah4SystemCommandEnum.CheckDuplicatePatient, new Noah4Patient { FirstName = "ann", LastName = "LEE", BirthDate = born.AddDays(1) }));
            Assert.False((bool)Run(Noah4SystemCommandEnum.CheckDuplicatePatient, new Noah4Patient { FirstName = "Bo", LastName = "Lee", BirthDate = born.AddDays(1) }));

            patients.RemoveAt(2);
            Assert.Empty((List<MergePatientsSearchData>)Run(Noah4SystemCommandEnum.SearchForDuplicatePatientsAsync, null));
        }

        /// <summary>
        /// Starts the job, polls it as the applications do and returns its result.
        /// </summary>
        private object RunJob(Noah4SystemCommandEnum start, object data)
        {
            string job = (string)Run(start, data);
            while ((int)Run(Noah4SystemCommandEnum.JobStatus, job) < 100)
                Thread.Sleep(10);
            return Run(Noah4SystemCommandEnum.FinishJob, job);
        }

        [Fact]
        public void TheAdvancedSearchRunsAsAJobOverThePatientsAndTheirActions()
        {
            Patient[] patients =
            {
                new Patient(71, "Ann", null, "Lee") { sex = 2, birthday = new DateTimeStamp { Date = DateTime.Today.AddYears(-40) } },
                new Patient(72, "Bo", null, "Lee") { sex = 1, birthday = new DateTimeStamp { Date = DateTime.Today.AddYears(-40) } },
                new Patient(73, "Cy", null, "Lee") { sex = 2, birthday = new DateTimeStamp { Date = DateTime.Today.AddYears(-20) } },
            };
            fake.Answers["GetPatients"] = a => patients;
            fake.Answers["GetActions"] = a => (int)a[0] == 71 ? new[] { new Action { opcode = 1, actionDate = new DateTime(2020, 1, 1) } } : new Action[0];
            // Filled as 007's search form fills it: every section there, the unused ones empty.
            var asd = new AdvancedSearchData { PersonalData = { Gender = 2, MinAge = 30 }, AddressData = { City = "" }, OtherData = { } };
            asd.HearingLossData.AC = new List<PRIVEVEX.Noah.CommonUtil.AudioDataSet>();

            Assert.Equal(new List<int> { 71 }, RunJob(Noah4SystemCommandEnum.StartAdvancedSearchJob, asd));
            asd.SessionsData.LastActionType = LastActionType.Audiogram;
            asd.SessionsData.MinDate = new DateTime(2021, 1, 1);
            Assert.Empty((List<int>)RunJob(Noah4SystemCommandEnum.StartAdvancedSearchJob, asd));

            // A criterion the database keeps no data for ends the job with its fault.
            asd.PersonalData.Physician = "Dr. X";
            Assert.Throws<NotSupportedException>(() => RunJob(Noah4SystemCommandEnum.StartAdvancedSearchJob, asd));
        }

        [Fact]
        public void TheWebIntegrationCommandsGoToThePluginsIntegration()
        {
            Noah4WebExportNoah4Action exported = null;
            fake.Answers["get_IsWELVOLIAEnabled"] = a => true;
            fake.Answers["UpdateResolvedPatientInWELVOLIA"] = a => (int)a[0] == 8 ? 1 : 0;
            fake.Answers["WebExportNoah4Action"] = a => exported = (Noah4WebExportNoah4Action)a[0];

            Assert.True((bool)Run(Noah4SystemCommandEnum.IsWELVOLIAEnabled, null));
            Assert.Equal(1, Run(Noah4SystemCommandEnum.UpdateResolvedPatientInWELVOLIA, "8"));
            var export = new Noah4WebExportNoah4Action { PatientID = 8, ActionIDs = new[] { 3 } };
            Assert.Null(RunJob(Noah4SystemCommandEnum.WebExportNoah4Action, export));
            Assert.Same(export, exported);
            // The plug-in hands out no configuration: no manual transmission to offer.
            Assert.False(((Noah4WELVOLIAConfiguration)Run(Noah4SystemCommandEnum.GetWELVOLIAConfiguration, null)).IsManuelTransmissionEnabled);

            // A plug-in without one has it off.
            object o = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.IsWELVOLIAEnabled };
            NoahSystemCommandHandler.Handle(new FakeDatabase(false).Database, cfg, null, ref o, null);
            Assert.False((bool)o);
        }

        [Fact]
        public void ACommandNotAnsweredHereComesBackAsAnUnknownDataObject()
        {
            DatabaseNotification answer = (DatabaseNotification)Run(Noah4SystemCommandEnum.GetNoahESUsers, new Guid[0]);
            Assert.True(answer.ErrorState);
            Assert.Equal("DataObjectUnknown", answer.ReturnMessage);

            // A plug-in without a user list cannot answer the user commands.
            object o = new Noah4SystemCommand { Command = Noah4SystemCommandEnum.GetUsers };
            Assert.Throws<NotSupportedException>(() => NoahSystemCommandHandler.Handle(new FakeDatabase(false).Database, cfg, null, ref o, null));
        }
    }
}
