using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Newtonsoft.Json.Linq;
using NoahDataObjects;
using NoahServerCore;
using Privevex.Noah.NoahServerRESTApi.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoahServerRESTApi.Tests
{
    /// <summary>
    /// The server's REST API over HTTP on loopback, as the server service hosts it.
    /// </summary>
    public class RestApiTests : IClassFixture<RestServerFixture>
    {
        private readonly RestServerFixture server;

        public RestApiTests(RestServerFixture server)
        {
            this.server = server;
        }

        private static string Serialized(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        [Fact]
        public void AClientConnectsPingsWithItsTokenAndIsRefusedWithoutOne()
        {
            Guid connection = Guid.NewGuid();
            string token = server.Connect(connection, "PingPC", 11);

            Assert.True((bool)server.Call(HttpMethod.Put, "api/server/ping?connectionGuid=" + connection, token));
            Assert.Equal(HttpStatusCode.Unauthorized, server.Send(HttpMethod.Put, "api/server/ping?connectionGuid=" + connection, null).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, server.Send(HttpMethod.Get, "api/server/version", "bm90IGEgdG9rZW4=").StatusCode);

            // Disconnected, the token no longer opens the server.
            Assert.True((bool)server.Call(HttpMethod.Put, "api/server/disconnect", token));
            Assert.Equal(HttpStatusCode.Unauthorized, server.Send(HttpMethod.Put, "api/server/ping?connectionGuid=" + connection, token).StatusCode);
        }

        [Fact]
        public void TheTokenIsNotMadeWithTheKeyWrittenInTheCode()
        {
            Guid connection = Guid.NewGuid();
            string token = server.Connect(connection, "KeyPC", 17);

            Assert.NotEqual(Privevex.Noah.Util.HelperMethods.Security.Encrypt(Privevex.Noah.Util.ICM.GUIDToString(connection), "123456789ABCDEF9"), token);
            Assert.True((bool)server.Call(HttpMethod.Put, "api/server/ping?connectionGuid=" + connection, token));
        }

        [Fact]
        public void ARefreshExtendsEachTokenDueForItWhateverOtherTokensWereRefreshed()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            string firstToken = server.Connect(first, "RefreshPC", 21), secondToken = server.Connect(second, "RefreshPC", 22);
            // Both issued nearly four hours ago: they end in two seconds unless refreshed.
            HTTPHeaders.TokenInfAdd(first, DateTime.Now.AddSeconds(2));
            HTTPHeaders.TokenInfAdd(second, DateTime.Now.AddSeconds(2));

            server.Call(HttpMethod.Post, "api/users/RefreshToken", firstToken);
            server.Call(HttpMethod.Post, "api/users/RefreshToken", secondToken);
            Thread.Sleep(2500);
            Assert.True((bool)server.Call(HttpMethod.Put, "api/server/ping?connectionGuid=" + first, firstToken));
            Assert.True((bool)server.Call(HttpMethod.Put, "api/server/ping?connectionGuid=" + second, secondToken));
        }

        [Fact]
        public void ARefreshAnswersItsTokenWhileOtherRequestsIssueAndRemoveIt()
        {
            Guid connection = Guid.NewGuid();
            string token = server.Connect(connection, "RefreshPC", 24);
            var request = new HttpRequestMessage();
            request.Headers.Add("TokenKey", token);
            bool done = false;
            var other = new Thread(() => { while (!Volatile.Read(ref done)) { HTTPHeaders.TokenInfRemove(connection); HTTPHeaders.TokenCreate(connection); } });
            other.Start();
            try
            {
                for (int i = 0; i < 100000; i++)
                {
                    Assert.Equal("TokenExpire:" + token, HTTPHeaders.TokenRefresh(request));
                }
            }
            finally
            {
                Volatile.Write(ref done, true);
                other.Join();
            }
        }

        [Fact]
        public void ServerVersionPropertiesAndConnectedClientsAreServed()
        {
            server.Database.Answers["GetDatabaseVersion"] = args => new DatabaseVersion { MajorVersion = 4, MinorVersion = 16 };
            server.Database.Answers["GetDatabaseBlobs"] = args => new DatabaseBlobs { serverSpecificSet = "<PwExpDurInDays>90</PwExpDurInDays>" };
            Guid connection = Guid.NewGuid();
            string token = server.Connect(connection, "InfoPC", 4711);

            JToken version = server.Call(HttpMethod.Get, "api/server/version", token);
            Assert.Equal(4, (int)version["VersionMS"]);
            Assert.Equal(16, (int)version["VersionLS"]);
            JToken properties = server.Call(HttpMethod.Get, "api/server/properties", token);
            Assert.Equal(16, (int)properties["ServerVersion"]["VersionLS"]);
            Assert.Equal(Environment.MachineName, (string)properties["ServerMachineName"]);
            Assert.Equal("<PwExpDurInDays>90</PwExpDurInDays>", (string)properties["DatabaseBlobs"]["serverSpecificSet"]);

            JToken client = server.Call(HttpMethod.Get, "api/server/connected-clients", token).Single(c => (string)c["ComputerName"] == "InfoPC");
            Assert.Equal(4711, (int)client["ProcessID"]);
            Assert.Equal("127.0.0.1", (string)client["IPAddress"]);
            Assert.True((int)server.Call(HttpMethod.Get, "api/server/connected-clients/count", token) >= 1);
        }

        [Fact]
        public void TheServerIsLockedAndUnlockedAndTheLockReachesTheConnectionsEventQueue()
        {
            Guid connection = Guid.NewGuid();
            string token = server.Connect(connection, "LockPC", 12);

            Assert.True((bool)server.Call(HttpMethod.Post, "api/server/locked?locked=true", token, "Backup running"));
            JToken state = server.Call(HttpMethod.Get, "api/server/locked", token);
            Assert.True((bool)state["Locked"]);
            Assert.Equal("Backup running", (string)state["Message"]);

            // The core's notice went to the connection's queue and on to the client's event hub.
            string delivered = null;
            for (int i = 0; i < 50 && delivered == null; i++, Thread.Sleep(100))
            {
                delivered = server.Log.GetEvents().Select(e => e.RenderedMessage).FirstOrDefault(m => m.Contains("BroadcastEventHub") && m.Contains(connection.ToString()));
            }
            Assert.NotNull(delivered);
            Assert.Contains("Backup running", delivered);

            Assert.True((bool)server.Call(HttpMethod.Post, "api/server/locked?locked=false", token, ""));
            Assert.False((bool)server.Call(HttpMethod.Get, "api/server/locked", token)["Locked"]);
        }

        [Fact]
        public void ALoginIsValidatedByTheDatabaseAndTheUserIsKeptForTheConnection()
        {
            server.Database.Answers["ValidateLogin"] = args =>
            {
                args[2] = (string)args[0] == "ab" && (string)args[1] == "secret" ? 7 : 0;
                return (int)args[2] == 7;
            };
            string token = server.Connect(Guid.NewGuid(), "LoginPC", 13);

            JToken refused = server.Call(HttpMethod.Post, "api/users/ValidateLogin?userName=ab", token, Serialized("wrong"));
            Assert.False((bool)refused["Validated"]);
            JToken accepted = server.Call(HttpMethod.Post, "api/users/ValidateLogin?userName=ab", token, Serialized("secret"));
            Assert.True((bool)accepted["Validated"]);
            Assert.Equal(7, (int)accepted["UserID"]);

            // The client's user then holds the patients it locks.
            JToken locked = server.Call(HttpMethod.Put, "api/patients/31/lock?userId=7&connectionGuid=" + Guid.NewGuid(), token);
            Assert.True((bool)locked["Locked"]);
            Assert.True((bool)server.Call(HttpMethod.Put, "api/patients/unlock-all", token));
            Assert.False((bool)server.Call(HttpMethod.Put, "api/patients/31/unlock?connectionGuid=" + Guid.NewGuid(), token));
        }

        [Fact]
        public void EachControllerReachesItsCoreCall()
        {
            server.Database.Answers["GetPatient"] = args => new Patient(3, "Ann", "B", "Smith") { Active = 0, birthday = new DateTimeStamp { Type = DateTimeStamp.dtposType.Exact, Date = new DateTime(1970, 5, 17) } };
            server.Database.Answers["GetActions"] = args => new[] { new NoahDataObjects.Action { actionId = 8, sessionId = (int)args[0], name = "Audiogram" } };
            server.Database.Answers["GetAction"] = args => new NoahDataObjects.Action { actionId = (int)args[0], moduleId = 21 };
            server.Database.Answers["GetMobileApps"] = args => new[] { new MobileApp { ModuleID = 5, Name = "Fitting", AcceptState = AcceptState.Accepted } };
            server.ActivityLog.Answers["HIPAALogGetCapabilties"] = args => (NoahDataInterfaces.HIPAALogCapabilities)1;
            Guid connection = Guid.NewGuid();
            string token = server.Connect(connection, "AllPC", 14);

            JToken patient = server.Call(HttpMethod.Get, "api/patients/3", token);
            Assert.Equal(3, (int)patient["ID"]);
            Assert.Equal("B", (string)patient["MiddleName"]);
            Assert.True((bool)patient["ActivePatient"]);
            Assert.Equal(new DateTime(1970, 5, 17), (DateTime)patient["BirthDate"]);
            Assert.Equal("Audiogram", (string)server.Call(HttpMethod.Get, "api/sessions/9/actions", token).Single()["Name"]);
            Assert.Equal(21, (int)server.Call(HttpMethod.Get, "api/actions/5", token)["ModuleId"]);
            Assert.Equal((int)AcceptState.Accepted, (int)server.Call(HttpMethod.Get, "api/noah-mobile/apps", token).Single()["AcceptState"]);

            server.Call(HttpMethod.Put, "api/base/put-static-call-context", token, "key,[,2,value]");
            Assert.Equal("key,[,2,value]", server.Database.Called("PutStaticCallContext")[0]);
            server.Call(HttpMethod.Post, "api/dashboard/alerts/search", token, new { Assignee = 2 });
            Assert.Equal(AlertAssignee.Unassigned, ((DashboardAlertSearchOptions)server.Database.Called("GetDashboardAlerts")[0]).Assignee);
            server.Call(HttpMethod.Post, "api/hipaalog", token, new { userid = "ab", Activity = "Login" });
            server.Call(HttpMethod.Post, "api/hipaalogex", token, new { userid = "cd", Activity = "Print" });
            Assert.Equal("cd", ((HIPAALogRec)server.ActivityLog.Called("HIPAALogAddRec")[0]).UserID);
            Assert.Equal(1, (short)server.Call(HttpMethod.Get, "api/hipaalog/capabilities", token));
            server.Call(HttpMethod.Put, "api/settings/global-client-settings/Theme", token, "dark");
            Assert.Equal("dark", (string)server.Call(HttpMethod.Get, "api/settings/global-client-settings/Theme", token));
            Assert.Empty(server.Call(HttpMethod.Get, "api/manufacturers/manufacturers", token));

            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "Noah");
                string handle = (string)server.Call(HttpMethod.Get, "api/files/fileopen?path=" + Uri.EscapeDataString(file) + "&mode=Open&access=Read", token);
                Assert.Equal("Noah", System.Text.Encoding.ASCII.GetString(Convert.FromBase64String((string)server.Call(HttpMethod.Get, "api/files/fileread?fileHandle=" + handle + "&count=10", token))));
                server.Call(HttpMethod.Put, "api/files/fileclose?fileHandle=" + handle, token);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ADataCommandWithoutAnswerIsDoneAndAnsweredNull()
        {
            Guid connection = Guid.NewGuid();
            string token = server.Connect(connection, "CommandPC", 16);
            var command = new NoahSystemCS_SharedLib.Noah4SystemCommand { Command = NoahSystemCS_SharedLib.Noah4SystemCommandEnum.DeletePatient, Data = 31 };

            Assert.Equal(JTokenType.Null, server.Call(HttpMethod.Post, "api/server/handle-noah-data-object-wrapper?connectionGuid=" + connection, token, Serialized(command)).Type);
            Assert.Equal(31, server.Database.Called("DeletePatient")[0]);
        }

        [Fact]
        public void ARequestBreakingTheModelsRulesIsAnsweredBadRequest()
        {
            string token = server.Connect(Guid.NewGuid(), "RulePC", 15);
            HttpResponseMessage response = server.Send(HttpMethod.Post, "api/patients", token, new { FirstName = new string('x', 31) });
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("FirstName", response.Content.ReadAsStringAsync().Result);
            Assert.DoesNotContain(server.Database.Calls, c => c.Key == "PutPatient");
        }
    }
}
