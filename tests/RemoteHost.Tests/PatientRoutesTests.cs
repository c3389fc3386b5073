using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml.Linq;
using CoreUtil;
using Newtonsoft.Json.Linq;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahLib;
using NoahServerCore;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientService;
using Privevex.Noah.NoahSettings;
using Xunit;
using Action = NoahDataObjects.Action;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RemoteHost.Tests
{
    /// <summary>
    /// The remote host over the whole chain on loopback: the Noah server (062) in this domain,
    /// started behind its licence gate over an in-memory database plug-in, and the client service
    /// (044) in a domain of its own, as the service manager starts it. The server's global objects
    /// know the audiogram (data type 1) in the formats 502 and 500.
    /// </summary>
    public sealed class ServerChainFixture : RemoteHostFixture
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private const BindingFlags PrivateStatic = BindingFlags.NonPublic | BindingFlags.Static;
        public readonly MemoryDatabase Database = new MemoryDatabase();
        private ServerManagerConnector connector;
        private AppDomain serviceDomain;
        private ServiceSide service;

        protected override void StartNoah()
        {
            int tcpPort = FreePort();
            typeof(ServerSettings).GetField("SettingsPath", PrivateStatic).SetValue(null, dir);
            typeof(ServerSettings).GetField("instance", PrivateStatic).SetValue(null, null);
            ServerSettings.Instance.BroadcastPort = FreePort();
            var properties = (Dictionary<string, string>)typeof(NoahConfiguration).GetField("properties", Private).GetValue(NoahConfiguration.Instance());
            properties["License_Filename"] = Path.Combine(dir, "License.lic");
            string cfg = Path.Combine(dir, "RemotingSettings.cfg");
            File.WriteAllText(cfg, "<configuration><system.runtime.remoting><application><channels><channel ref=\"tcp\" port=\"" + tcpPort +
                "\" bindTo=\"127.0.0.1\" /></channels></application></system.runtime.remoting></configuration>");
            typeof(NoahServerLib.ServerPrefs).GetMethod("LoadRemotingSettings", PrivateStatic).Invoke(null, new object[] { cfg });
            File.WriteAllText(Path.Combine(ServerSettings.Instance.GetNoahDatabaseFolder(), "noah.stgx"),
                "<GlobalObjects><DataTypes><DataType><Code>1</Code><Formats><short>502</short><short>500</short></Formats></DataType></DataTypes></GlobalObjects>");

            var server = (ServerManager)typeof(ServerManager).GetConstructor(Private, null, Type.EmptyTypes, null).Invoke(null);
            typeof(ServerManager).GetMethod("licenseManager_LicenseFileLoaded", Private).Invoke(server, new object[] { true, NOAHErrorLib.NOAHErrorType.NoError });
            typeof(ServerManager).GetField("instance", PrivateStatic).SetValue(null, server);
            var dataManager = new NoahDataManager();
            typeof(NoahDataManager).GetField("_noahDatabase", Private).SetValue(dataManager, Database.Proxy);
            typeof(ServerManager).GetField("noahDataManager", Private).SetValue(server, dataManager);
            connector = new ServerManagerConnector();

            serviceDomain = AppDomain.CreateDomain("NoahClientService", null, AppDomain.CurrentDomain.SetupInformation);
            service = (ServiceSide)serviceDomain.CreateInstanceAndUnwrap(typeof(ServiceSide).Assembly.FullName, typeof(ServiceSide).FullName);
            service.Start(dir, tcpPort);
        }

        protected override void StopNoah()
        {
            service.Stop();
            AppDomain.Unload(serviceDomain);
            connector.Dispose();
            ServerManager.Cleanup();
        }

        /// <summary>
        /// The client service's domain: its machine settings name the server on loopback.
        /// </summary>
        public class ServiceSide : MarshalByRefObject
        {
            private NCService service;

            public void Start(string dir, int serverPort)
            {
                SettingsXML.MachineSettingsFile = Path.Combine(dir, "MachineSettings.xml");
                SettingsXML.UserSettingsFile = Path.Combine(dir, "UserSettings.xml");
                using (var ms = new SettingsXML(SettingsXML.SettingStructure.Machine))
                {
                    ms.Load();
                    ms.MachineSettingValues.CommServer = "127.0.0.1";
                    ms.MachineSettingValues.CommPort = serverPort;
                    ms.Save();
                }
                service = new NCService();
                typeof(NCService).GetMethod("OnStart", Private).Invoke(service, new object[] { new string[0] });
            }

            public void Stop()
            {
                typeof(NCService).GetMethod("OnStop", Private).Invoke(service, new object[0]);
            }
        }
    }

    /// <summary>
    /// A database plug-in in memory: patients, sessions and actions with their data as the server
    /// stores them, and one user "anna" with the password "secret".
    /// </summary>
    public class MemoryDatabase : RealProxy, System.Runtime.Remoting.IRemotingTypeInfo
    {
        public readonly List<Patient> Patients = new List<Patient>();
        public readonly List<Session> Sessions = new List<Session>();
        public readonly List<Action> Actions = new List<Action>();

        public MemoryDatabase() : base(typeof(INoah4Database)) { }

        public INoah4Database Proxy
        {
            get { return (INoah4Database)GetTransparentProxy(); }
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType == typeof(INoah4Database) || fromType == typeof(INoah4UserDatabase);
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            object result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            lock (this)
            {
                switch (call.MethodName)
                {
                    case "GetDatabaseVersion": result = new DatabaseVersion { MajorVersion = 4, MinorVersion = 16 }; break;
                    case "GetDatabaseBlobs": result = new DatabaseBlobs(); break;
                    case "GetUsers":
                        result = new[] { new Noah4User { ID = 7, UserName = "anna", Name = "Anna Berg", Initials = "AB", UserActive = true, Password = PasswordHash.CreateServerHash(PasswordHash.CreateClientHash("secret")) } };
                        break;
                    case "PutPatient": result = Store(Patients, (Patient)args[0], p => p.patientID, (p, id) => p.patientID = id); break;
                    case "GetPatient": result = Patients.FirstOrDefault(p => args[0] is Guid ? p.patientGuid == (Guid)args[0] : p.patientID == (int)args[0]); break;
                    case "GetPatients":
                        List<Patient> found = Patients.Where(p => args[0] == null || (p.firstName + " " + p.lastName).IndexOf((string)args[0], StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                        args[3] = (int?)found.Count;
                        result = found.Skip(((int)args[1] - 1) * (int)args[2]).Take((int)args[2]).ToArray();
                        break;
                    case "PutSession": Store(Sessions, (Session)args[0], s => s.Id, (s, id) => s.Id = id); break;
                    case "GetSessions": result = Sessions.Where(s => s.PatientId == (int)args[0]).ToArray(); break;
                    case "PutAction":
                        Action action = Store(Actions, (Action)args[0], a => a.actionId, (a, id) => a.actionId = id);
                        action.publicData = (byte[])args[1];
                        action.privateData = (byte[])args[2];
                        break;
                    case "GetActions":
                        var filter = args[1] as ActionFilter;
                        result = Actions.Where(a => filter == null ? a.sessionId == (int)args[0]
                            : Sessions.Any(s => s.Id == a.sessionId && s.PatientId == (int)args[0]) && (filter.DataTypes == null || filter.DataTypes.Contains(a.opcode))).ToArray();
                        break;
                    case "GetActionData":
                        Action stored = Actions.Single(a => a.actionId == (int)args[0]);
                        args[1] = stored.publicData;
                        args[2] = stored.privateData;
                        break;
                }
            }
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        /// <summary>
        /// A new item (id 0) gets the next id; one with an id replaces the item stored under it.
        /// </summary>
        private static T Store<T>(List<T> items, T item, Func<T, int> id, System.Action<T, int> setId)
        {
            if (id(item) == 0)
            {
                setId(item, items.Count + 1);
                items.Add(item);
            }
            items[id(item) - 1] = item;
            return item;
        }
    }

    /// <summary>
    /// The patient, session and action routes with a bearer token, through the remote host, the
    /// client service and the server to the database plug-in and back.
    /// </summary>
    public class PatientRoutesTests : IClassFixture<ServerChainFixture>
    {
        private readonly ServerChainFixture noah;
        private readonly string token;

        public PatientRoutesTests(ServerChainFixture noah)
        {
            this.noah = noah;
            token = (string)RemoteHostTests.Json(RemoteHostTests.RequestToken(noah.Auth, "anna", "secret"))["access_token"];
        }

        private JToken Call(HttpMethod method, string uri, object body = null)
        {
            return RemoteHostTests.Json(RemoteHostTests.Send(noah.Api, method, uri, token, body));
        }

        private JToken NewPatient(string firstName, string lastName)
        {
            return Call(HttpMethod.Post, "api/patients", new { FirstName = firstName, LastName = lastName, PatientNo = lastName + "-1", BirthDate = new DateTime(1970, 5, 17) });
        }

        [Fact]
        public void APatientGoesFromPostToTheDatabasePlugInAndBack()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, RemoteHostTests.Send(noah.Api, HttpMethod.Get, "api/patients", null).StatusCode);

            JToken created = NewPatient("Eva", "Lind");
            int id = (int)created["Id"];
            Patient stored = noah.Database.Patients.Single(p => p.patientID == id);
            Assert.Equal("Lind", stored.lastName);
            Assert.Equal(new DateTime(1970, 5, 17), stored.birthday.Date);
            Assert.Equal(7, stored.userID);
            Assert.NotEqual(Guid.Empty, stored.patientGuid);

            JToken read = Call(HttpMethod.Get, "api/patients/" + id);
            Assert.Equal("Eva", (string)read["FirstName"]);
            Assert.Equal("Lind-1", (string)read["PatientNo"]);
            Assert.Equal(stored.patientGuid, (Guid)read["PatientGuid"]);

            read["LastName"] = "Lind-Berg";
            Assert.Equal("Lind-Berg", (string)Call(HttpMethod.Put, "api/patients", read)["LastName"]);
            Assert.Equal("Lind-Berg", noah.Database.Patients.Single(p => p.patientID == id).lastName);
        }

        [Fact]
        public void PatientsAreListedPagedAndBySearchText()
        {
            int olof = (int)NewPatient("Olof", "Strand")["Id"];
            NewPatient("Greta", "Holm");
            Assert.True(Call(HttpMethod.Get, "api/patients").Count() >= 2);

            Assert.Equal(olof, (int)Call(HttpMethod.Get, "api/patients?searchtext=strand")["Patients"].Single()["Id"]);

            // (The count the plug-in gives back through the test's proxy does not arrive under Mono.)
            JToken first = Call(HttpMethod.Get, "api/patients?searchtext=&page=1&pageSize=1");
            JToken second = Call(HttpMethod.Get, "api/patients?searchtext=&page=2&pageSize=1");
            Assert.NotEqual((int)first["Patients"].Single()["Id"], (int)second["Patients"].Single()["Id"]);
        }

        [Fact]
        public void AnActionGoesIntoANewSessionAndIsReadBack()
        {
            JToken patient = NewPatient("Nils", "Ek");
            int id = (int)patient["Id"];
            byte[] data = Encoding.UTF8.GetBytes("<Audiogram/>");

            JToken action = Call(HttpMethod.Post, "api/patients/" + id + "/actions?createDate=2024-03-01T10:00:00", new { DataType = 1, DataFmtStd = 500, Description = "Audiogram", PublicData = data });
            int sessionId = (int)action["SessionId"];
            Assert.Equal(id, noah.Database.Sessions.Single(s => s.Id == sessionId).PatientId);
            Assert.Equal(data, noah.Database.Actions.Single(a => a.actionId == (int)action["Id"]).publicData);

            Assert.Equal(sessionId, (int)Call(HttpMethod.Get, "api/patients/" + id + "/sessions").Single()["Id"]);
            JToken read = Call(HttpMethod.Get, "api/patients/" + id + "/sessions/" + sessionId + "/actions/" + action["Id"]);
            Assert.Equal("Audiogram", (string)read["Description"]);
            Assert.Equal(data, (byte[])read["PublicData"]);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), (DateTime)read["CreateDate"]);

            // By the patient's GUID, into a second session; both are the patient's actions.
            Call(HttpMethod.Post, "api/patients/byguid/" + patient["PatientGuid"] + "/actions", new { DataType = 2, Description = "Speech" });
            Assert.Equal(2, Call(HttpMethod.Get, "api/patients/" + id + "/sessions").Count());
            Assert.Equal(new[] { "Audiogram", "Speech" }, Call(HttpMethod.Get, "api/patients/" + id + "/actions").Select(a => (string)a["Description"]));
            Assert.Equal("Speech", (string)Call(HttpMethod.Post, "api/patients/" + id + "/actions/filter", new { DataTypes = new[] { 2 } }).Single()["Description"]);
        }

        [Fact]
        public void AnActionIsReadBackConvertedToAnotherFormat()
        {
            int id = (int)NewPatient("Ida", "Sand")["Id"];
            const string ns500 = "http://www.privevex.com/Measurement/Audiogram";
            string xml = "<Audiogram xmlns=\"" + ns500 + "\" FileFormat=\"500\" DataFormat=\"500\" DataSetID=\"1\"><PTASpeechPoint><Level>40</Level></PTASpeechPoint></Audiogram>";
            JToken action = Call(HttpMethod.Post, "api/patients/" + id + "/actions", new { DataType = 1, DataFmtStd = 500, PublicData = Encoding.UTF8.GetBytes(xml) });

            JToken converted = Call(HttpMethod.Get, "api/patients/" + id + "/sessions/" + action["SessionId"] + "/actions/" + action["Id"] + "?format=502");
            Assert.Equal(502, (int)converted["DataFmtStd"]);
            Assert.Equal("502", (string)XDocument.Load(new MemoryStream((byte[])converted["PublicData"])).Root.Attribute("FileFormat"));
        }
    }
}
