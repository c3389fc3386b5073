using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using CloudService;
using CoreUtil;
using NoahDataInterfaces;
using NoahDataInterfacesExt;
using NoahDataObjects;
using NoahServerCloudProvisioning;
using NoahServerCore;
using NoahServerLib;
using NOAHErrorLib;
using NoahSystemCS_SharedLib;
using Xunit;
using CloudDatabase = global::NoahDatabaseCoreCloud.NoahDatabaseCoreCloud;
using CfgDatabase = global::NoahDatabaseCoreCloud.NoahCloudCfgDatabaseInterface;
using AudiogramConverter = global::NoahDatabaseCoreCloud.Helpers.ActionConverters.TempCopyFromNoahClient.AudiogramConverter500To502;

namespace NoahDatabaseCoreCloud.Tests
{
    /// <summary>
    /// The cloud database plug-in against the cloud service's stand-in (stubs/CloudService) on a
    /// loopback port, the tenant's user accounts from a file.
    /// </summary>
    public class NoahDatabaseCoreCloudTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "NoahDatabaseCoreCloud.Tests." + Guid.NewGuid().ToString("N"));
        private readonly int port = FreePort();
        private readonly CloudServer cloud;

        public NoahDatabaseCoreCloudTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "users.json"), "[{\"LegacyId\":4,\"Name\":\"Admin\",\"Initials\":\"AD\",\"UserActive\":true},{\"LegacyId\":5,\"Name\":\"Nurse\",\"Initials\":\"NU\"}]");
            cloud = new CloudServer(new[] { "http://127.0.0.1:" + port + "/" }, new NameValueCollection { { "Users", Path.Combine(dir, "users.json") } });
        }

        public void Dispose()
        {
            cloud.Dispose();
            ServerManager.Cleanup();
            typeof(CloudDatabase).Assembly.GetType("NoahDatabaseCoreCloud.Helpers.Caches.ManageLegacyLookups").GetMethod("Clear", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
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

        private CloudDatabase Database()
        {
            return new CloudDatabase("127.0.0.1", port, cloud.TenantId, cloud.BpiToken, Guid.NewGuid());
        }

        /// <summary>
        /// The server as its licence handler leaves it when a licence is accepted (the licence itself
        /// is refused here), its database plug-in loaded by path and set to the cloud by its
        /// configuration file.
        /// </summary>
        private ServerManagerConnector StartServer()
        {
            string config = Path.Combine(dir, "NoahDatabaseCoreCloud.dll.config");
            File.WriteAllText(config, "<configuration><NoahDatabaseCoreCloud><add key=\"ApiHost\" value=\"127.0.0.1\"/><add key=\"ApiPort\" value=\"" + port +
                "\"/><add key=\"TenantId\" value=\"" + cloud.TenantId + "\"/><add key=\"BpiToken\" value=\"" + cloud.BpiToken + "\"/></NoahDatabaseCoreCloud></configuration>");
            typeof(CloudDatabase).Assembly.GetType("NoahDatabaseCoreCloud.CloudSettings").GetField("ConfigurationPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
            typeof(ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServerSettings.Instance.ManagedDatabaseInterface = typeof(CloudDatabase).Assembly.Location;
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            var server = (ServerManager)typeof(ServerManager).GetConstructor(Private, null, Type.EmptyTypes, null).Invoke(null);
            typeof(ServerManager).GetMethod("licenseManager_LicenseFileLoaded", Private).Invoke(server, new object[] { true, NOAHErrorType.NoError });
            typeof(ServerManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, server);
            var dataManager = new NoahDataManager();
            Assert.True(dataManager.Connect());
            typeof(ServerManager).GetField("noahDataManager", Private).SetValue(server, dataManager);
            return new ServerManagerConnector();
        }

        /// <summary>
        /// A client's data manager keeps two patients in the cloud, lists, finds, reads and deletes them.
        /// </summary>
        [Fact]
        public void TheServerKeepsListsReadsAndDeletesPatientsInTheCloud()
        {
            using (var connector = StartServer())
            {
                INoahDataManager data = connector.GetNewStub(new Client(), ConnectedClientType.Client).NoahDataManager;
                var birthday = new DateTimeStamp { Type = DateTimeStamp.dtposType.Exact, Date = new DateTime(1815, 12, 10) };
                Patient ada = data.PutPatient(new Patient(0, "Ada", "A", "Lovelace") { birthday = birthday, sex = 2 }, null);
                Patient grace = data.PutPatient(new Patient(0, "Grace", "B", "Hopper"), null);

                Assert.Equal(new[] { "Hopper", "Lovelace" }, data.QueryPatient(new Patient(), null).Select(p => p.lastName));
                Assert.Equal(grace.patientID, data.QueryPatient(new Patient(0, "gr", null, "hop"), null).Single().patientID);
                Patient read = data.GetPatient(ada.patientID, null);
                Assert.Equal("Lovelace", read.lastName);
                Assert.Equal(new DateTime(1815, 12, 10), read.birthday.Date);
                Assert.Equal(2, read.sex);

                data.DeletePatient(ada.patientID, null);
                Assert.Equal(grace.patientID, data.QueryPatient(new Patient(), null).Single().patientID);
                Assert.Null(data.GetPatient(ada.patientID, null));
            }
        }

        /// <summary>
        /// A session with its creation date and an action in it, added and read back by an application's
        /// data commands (087) over the cloud; the action, put without patient and dates, is kept under
        /// the session's patient, dated when it was put.
        /// </summary>
        [Fact]
        public void ASessionAndItsActionAreKeptInTheCloud()
        {
            using (var connector = StartServer())
            {
                INoahDataManager data = connector.GetNewStub(new Client(), ConnectedClientType.Client).NoahDataManager;
                Patient patient = data.PutPatient(new Patient(0, "Ada", "A", "Lovelace"), null);

                var session = (Noah4Session)Command(data, Noah4SystemCommandEnum.GetPutNoah4Session, new Noah4Session { PatientID = patient.patientID, CreateDate = new DateTime(2024, 3, 5, 10, 30, 0) });
                var action = (Noah4Action)Command(data, Noah4SystemCommandEnum.PutNoah4Action, new Noah4Action { SessionID = session.ID, ModuleID = 9, Description = "Audiogram", PublicBlob = new byte[] { 1, 2 }, PrivateBlob = new byte[] { 7 } });

                Noah4Session read = ((Noah4Session[])Command(data, Noah4SystemCommandEnum.GetNoah4SessionsForPatient, patient.patientID)).Single();
                Assert.Equal(session.ID, read.ID);
                Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), read.CreateDate);
                Noah4Action readAction = ((Noah4Action[])Command(data, Noah4SystemCommandEnum.GetNoah4ActionsForSession, session.ID)).Single();
                Assert.Equal(action.ID, readAction.ID);
                Assert.Equal(new byte[] { 1, 2 }, readAction.PublicBlob);
                Assert.Equal(new byte[] { 7 }, readAction.PrivateBlob);
                Assert.Equal(patient.patientID, data.GetAction(action.ID, null).patientId);
                Assert.Equal(new[] { DateTime.Today, DateTime.Today }, new[] { readAction.CreateDate.Date, readAction.LastModifiedDate.Date });
            }
        }

        private static object Command(INoahDataManager data, Noah4SystemCommandEnum command, object value)
        {
            object o = new Noah4SystemCommand { Command = command, Data = value };
            data.HandleNoahDataObjectWrapper(ref o);
            return o;
        }

        /// <summary>
        /// The tenant's user accounts are the server's users (087): listed, and one without a password
        /// signs in with an empty one.
        /// </summary>
        [Fact]
        public void TheTenantsUsersAreListedAndSignInOnTheServer()
        {
            using (var connector = StartServer())
            {
                INoahDataManager data = connector.GetNewStub(new Client(), ConnectedClientType.Client).NoahDataManager;

                var reply = (Noah4ValidateUserReply)Command(data, Noah4SystemCommandEnum.ValidateUser,
                    new Noah4ValidateUser { UserName = "admin", ValidatePassword = true, PasswordClientHash = PasswordHash.CreateClientHash("") });

                Assert.Equal(ValidateUserResult.Success, reply.Result);
                Assert.Equal(4, reply.User.ID);
                Assert.Equal(new[] { "Admin", "Nurse" }, ((Noah4User[])Command(data, Noah4SystemCommandEnum.GetUsers, null)).Select(u => u.UserName));
            }
        }

        /// <summary>
        /// The server's login (ValidateLogin) over the cloud: the tenant's active user signs in with the
        /// empty password and gets his ID; a wrong password or an inactive user is refused.
        /// </summary>
        [Fact]
        public void TheServersLoginOverTheCloudRefusesAWrongPassword()
        {
            using (var connector = StartServer())
            {
                INoahDataManager data = connector.GetNewStub(new Client(), ConnectedClientType.Client).NoahDataManager;
                int userID;

                Assert.True(data.ValidateLogin("admin", "", out userID, null));
                Assert.Equal(4, userID);
                Assert.False(data.ValidateLogin("Admin", "wrong", out userID, null));
                Assert.False(data.ValidateLogin("Nurse", "", out userID, null));
            }
        }

        /// <summary>
        /// The stand-in's own ADMIN (its users.json) has the Administrator role on the server.
        /// </summary>
        [Fact]
        public void TheStandInsAdminIsAnAdministrator()
        {
            cloud.Dispose();
            using (new CloudServer(new[] { "http://127.0.0.1:" + port + "/" }, new NameValueCollection { { "TenantId", cloud.TenantId.ToString() }, { "BpiToken", cloud.BpiToken.ToString() }, { "Users", "users.json" } }))
            using (var connector = StartServer())
            {
                INoahDataManager data = connector.GetNewStub(new Client(), ConnectedClientType.Client).NoahDataManager;

                Assert.Equal(RoleID.Administrator, ((Noah4UserRole)Command(data, Noah4SystemCommandEnum.GetRoleFromUserID, 1))?.RoleID);
            }
        }

        /// <summary>
        /// Actions put with their data type, formats and device type read them back from the cloud.
        /// </summary>
        [Fact]
        public void ActionsKeepTheirDataTypeFormatsAndDeviceTypeInTheCloud()
        {
            using (var connector = StartServer())
            {
                INoahDataManager data = connector.GetNewStub(new Client(), ConnectedClientType.Client).NoahDataManager;
                Patient patient = data.PutPatient(new Patient(0, "Ada", "A", "Lovelace"), null);
                var session = (Noah4Session)Command(data, Noah4SystemCommandEnum.GetPutNoah4Session, new Noah4Session { PatientID = patient.patientID, CreateDate = DateTime.Now });

                Command(data, Noah4SystemCommandEnum.PutNoah4Action, new Noah4Action { SessionID = session.ID, ModuleID = 9, DataTypeCode = 1, DataFmtStd = 500, DeviceType = 3, PublicBlob = new byte[] { 1 } });
                Command(data, Noah4SystemCommandEnum.PutNoah4Action, new Noah4Action { SessionID = session.ID, ModuleID = 9, DataTypeCode = 2, DataFmtStd = 1, DataFmtExt = 4, PublicBlob = new byte[] { 2 } });

                Assert.Equal(new[] { "1/500/0/3", "2/1/4/0" }, ((Noah4Action[])Command(data, Noah4SystemCommandEnum.GetNoah4ActionsForSession, session.ID))
                    .OrderBy(a => a.ID).Select(a => a.DataTypeCode + "/" + a.DataFmtStd + "/" + a.DataFmtExt + "/" + a.DeviceType));
            }
        }

        [Fact]
        public void AnActivityRecordSentWithoutADateIsFoundByTheTimeItWasAdded()
        {
            CloudDatabase db = Database();

            db.HIPAALogAddRec(new HIPAALogRec { UserID = "AD", Activity = "Patient opened" }, null);
            object next = null;

            Assert.Equal("Patient opened", db.HIPAALogRetrieveRecs(ref next, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), null).Single().Activity);
        }

        /// <summary>
        /// The provisioning client as the server uses it: the remote host got by its id and key, a
        /// name claimed by a fresh client (the host got last), the names read back; a name another
        /// host holds is refused.
        /// </summary>
        [Fact]
        public void ARemoteHostClaimsNamesTheCloudListsAndNoOtherHostGets()
        {
            string provisioning = "http://127.0.0.1:" + port + "/provisioning/";
            RemoteHost idAndKey = ProvisioningClient.CreateRemoteHostIdAndKey(Guid.NewGuid());
            new ProvisioningClient(provisioning, "", "").GetOrCreateRemoteHostById(idAndKey);
            new ProvisioningClient(provisioning, "", "").UpdateRemoteHostAlias("Clinic");
            new ProvisioningClient(provisioning, "", "").UpdateRemoteHostAlias("Branch");

            Assert.Equal(new[] { "Clinic", "Branch" }, new ProvisioningClient(provisioning, "", "").GetOrCreateRemoteHostById(idAndKey).Aliases);
            var other = new ProvisioningClient(provisioning, "", "other");
            other.GetOrCreateRemoteHostById(ProvisioningClient.CreateRemoteHostIdAndKey(Guid.NewGuid()));
            Assert.Throws<HttpRequestException>(() => other.UpdateRemoteHostAlias("clinic"));
        }

        /// <summary>
        /// 031's client with client credentials, as the README gives it, gets its token from the
        /// stand-in's authority on a port and lists a patient's actions.
        /// </summary>
        [Fact]
        public void TheAppApiClientGetsATokenWithItsClientCredentials()
        {
            string url = "http://localhost:" + FreePort();
            using (new CloudServer(new[] { url + "/" }, new NameValueCollection { { "ClientId", "app" }, { "ClientSecret", "s3cret" } }))
            {
                var client = new Velnelin.Cloud.App.ApiClient.NoahCloudAppApiClient(url, true, url + "/oauth", "app", "s3cret", "api");

                Assert.Equal(0, client.GetPatientActionsByPatientIdAsync(7, "", 0, 10, null, null, "1.0", default(System.Threading.CancellationToken)).Result.TotalCount);
            }
        }

        private class Client : MarshalByRefObject, INoahClient
        {
            public string Name { get { return "CloudPC"; } }
            public string IPAddress { get { return "127.0.0.1"; } }
            public int ClientPid { get { return 1; } }
            public Guid GUID { get; } = Guid.NewGuid();
            public Guid ConnectionGUID { get; } = Guid.NewGuid();
            public string ClientVersion { get { return "4.16"; } }
            public object CallContext { get; set; }
            public void Notify(NotifyEventArgs args) { }
        }

        [Fact]
        public void ConfigurationOfAScopeIsWrittenAndReadAsPropertySets()
        {
            var cfg = new CfgDatabase("Test", cloud.TenantId, cloud.BpiToken, "127.0.0.1", port, Guid.NewGuid());
            cfg.PutConfigurationdataByScopeAsync("Preferences", Encoding.UTF8.GetBytes("<Preferences><CfgProperty Property=\"Language\" Value=\"de\"/><CfgProperty Property=\"Units\" Value=\"SI\"/></Preferences>")).Wait();

            CfgProperty[] properties = cfg.GetConfigurationDataAsync("Preferences").Result;
            CfgScopeValues all;
            cfg.GetAllConfigurationDataByScope("Preferences", out all);
            CfgScopeValues unknown;
            cfg.GetAllConfigurationDataByScope("MachineCodes", out unknown);

            Assert.Equal(new[] { "Language=de", "Units=SI" }, properties.Select(p => p.Property + "=" + p.Value));
            Assert.Equal("SI", all.scopePropertyList.Single()[1].Value);
            Assert.Null(unknown);
            Assert.Null(cfg.GetConfigurationDataAsync("PatientCategories").Result);
        }

        /// <summary>
        /// A tenant that never stored client settings reads them with the default edit-old-actions byte,
        /// also after writing that default back.
        /// </summary>
        [Fact]
        public void ClientSettingsNeverStoredAreReadWithTheirDefault()
        {
            var cfg = new CfgDatabase("Test", cloud.TenantId, cloud.BpiToken, "127.0.0.1", port, Guid.NewGuid());
            byte[] data;

            cfg.GetConfigurationData("ClientSettings", 0, 0, out data);
            cfg.PutConfigurationDataAsync("ClientSettings", 0, 0, data).Wait();
            cfg.GetConfigurationData("ClientSettings", 0, 0, out data);

            Assert.Equal("CLIENT_0", Encoding.ASCII.GetString(data));
        }

        /// <summary>
        /// Client settings read and written back as they were read are read the same again.
        /// </summary>
        [Fact]
        public void ClientSettingsWrittenBackAsReadAreReadTheSame()
        {
            var cfg = new CfgDatabase("Test", cloud.TenantId, cloud.BpiToken, "127.0.0.1", port, Guid.NewGuid());
            cfg.PutConfigurationDataAsync("ClientSettings", 0, 0, Encoding.ASCII.GetBytes("CLIENT_010")).Wait();
            byte[] data;
            cfg.GetConfigurationData("ClientSettings", 0, 0, out data);

            cfg.PutConfigurationDataAsync("ClientSettings", 0, 0, data).Wait();
            cfg.GetConfigurationData("ClientSettings", 0, 0, out data);

            Assert.Equal("CLIENT_010", Encoding.ASCII.GetString(data));
        }

        /// <summary>
        /// The setup of a patient no longer in the tenant is not read.
        /// </summary>
        [Fact]
        public void TheSetupOfADeletedPatientIsNotRead()
        {
            CloudDatabase db = Database();
            Patient patient = db.PutPatient(new Patient(0, "Ada", "A", "Lovelace"), null);
            db.PutPatientSetup(patient.patientID, 9, new byte[] { 1 }, null);

            db.DeletePatient(patient.patientID, null);

            Assert.Null(db.GetPatientSetup(patient.patientID, 9, null));
        }

        [Fact]
        public void AnActionsPrivateDataIsKeptUnderTheIdTheCloudGaveIt()
        {
            CloudDatabase db = Database();
            var action = new NoahDataObjects.Action { sessionId = 3, patientId = 101, moduleId = 9, name = "Audiogram" };

            db.PutAction(ref action, new byte[] { 1, 2 }, new byte[] { 7 }, null, null);
            byte[] publicData, privateData;
            db.GetActionData(action.actionId, out publicData, out privateData, null);

            Assert.Equal(1, action.actionId);
            Assert.Equal(new byte[] { 1, 2 }, publicData);
            Assert.Equal(new byte[] { 7 }, privateData);
        }

        [Fact]
        public void ALoginNameFindsItsUserWhateverItsCase()
        {
            CloudDatabase db = Database();

            var user = (Noah4User)db.DataAccessNoLogin(new Noah4ValidateUser { UserName = "nurse" });

            Assert.Equal(5, user.ID);
            Assert.Equal("NU", db.GetUser(5, null).UserInitials);
            Assert.Null(db.DataAccessNoLogin("not a login"));
        }

        /// <summary>
        /// A user whose login name is the same as the initials is loaded with the others.
        /// </summary>
        [Fact]
        public void AUserWhoseLoginNameIsTheInitialsIsFound()
        {
            cloud.Dispose();
            File.WriteAllText(Path.Combine(dir, "users.json"), "[{\"LegacyId\":6,\"Name\":\"TK\",\"Initials\":\"TK\"}]");
            using (new CloudServer(new[] { "http://127.0.0.1:" + port + "/" }, new NameValueCollection { { "TenantId", cloud.TenantId.ToString() }, { "BpiToken", cloud.BpiToken.ToString() }, { "Users", Path.Combine(dir, "users.json") } }))
            {
                Assert.Equal(6, ((Noah4User)Database().DataAccessNoLogin(new Noah4ValidateUser { UserName = "tk" })).ID);
            }
        }

        [Fact]
        public void TheAudiogramConverterMarksFormat502AndExtendsTheMaskingPoints()
        {
            var source = Encoding.UTF8.GetBytes("<Audiogram FileFormat=\"500\" DataFormat=\"500\"><AdditionalMaskingPoint><AdditionalStimulusLevel>40</AdditionalStimulusLevel></AdditionalMaskingPoint><Other><AdditionalStimulusLevel>5</AdditionalStimulusLevel></Other></Audiogram>");
            var gzipped = new MemoryStream();
            using (var gzip = new GZipStream(gzipped, CompressionMode.Compress, true))
                gzip.Write(source, 0, source.Length);

            XDocument converted = XDocument.Load(new MemoryStream(new AudiogramConverter().Convert(gzipped.ToArray())));

            Assert.Equal("502", converted.Root.Attribute("FileFormat").Value);
            Assert.Equal("501", converted.Root.Attribute("DataFormat").Value);
            Assert.Equal(new[] { "AdditionalStimulusLevel=40", "AdditionalMaskingPointStatus=Present", "AdditionalMaskingLevel=-", "AdditionalStimulusLevel=-" },
                converted.Root.Element("AdditionalMaskingPoint").Elements().Select(e => e.Name + "=" + e.Value));
            Assert.Single(converted.Root.Element("Other").Elements());
        }
    }
}
