using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Privevex.Noah.RemoteHost.OwinSelfHost;
using Xunit;

namespace RemoteHost.Tests
{
    /// <summary>
    /// The remote host's credentials server and public API over HTTP on loopback.
    /// </summary>
    public class RemoteHostTests : IClassFixture<RemoteHostFixture>
    {
        private readonly RemoteHostFixture host;

        public RemoteHostTests(RemoteHostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// A call of the API with the version header (none for null), the bearer token and the body as JSON.
        /// </summary>
        internal static HttpResponseMessage Send(HttpClient api, HttpMethod method, string uri, string token, object body = null, string version = "1.7")
        {
            var request = new HttpRequestMessage(method, uri);
            if (version != null)
            {
                request.Headers.Add("api-version", version);
            }
            if (token != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            if (body != null)
            {
                request.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");
            }
            return api.SendAsync(request).Result;
        }

        private HttpResponseMessage Get(string uri, string version = "1.7", string token = null)
        {
            return Send(host.Api, HttpMethod.Get, uri, token, null, version);
        }

        internal static JToken Json(HttpResponseMessage response)
        {
            string text = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, (int)response.StatusCode + " " + text);
            return JToken.Parse(text);
        }

        internal static HttpResponseMessage RequestToken(HttpClient auth, string userName, string password)
        {
            return auth.PostAsync("token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" }, { "username", userName }, { "password", password }
            })).Result;
        }

        private HttpResponseMessage RequestToken(string userName, string password)
        {
            return RequestToken(host.Auth, userName, password);
        }

        [Fact]
        public void DiscoveryAnswersAnonymouslyForTheNamesOfThisHost()
        {
            JToken answer = Json(Get("api/discovery/clinic/preference/Local"));
            Assert.Equal("clinic", (string)answer["CustomerName"]);
            Assert.Equal(host.Api.BaseAddress.Port, new Uri((string)answer["Address"]).Port);

            Assert.Equal(HttpStatusCode.NotFound, Get("api/discovery/elsewhere/preference/Internet").StatusCode);
        }

        [Fact]
        public void ATokenFromTheCredentialsServerOpensTheAuthorizedRoutesAsItsUser()
        {
            HttpResponseMessage refused = RequestToken("anna", "wrong");
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Contains("invalid_grant", refused.Content.ReadAsStringAsync().Result);
            Assert.Equal(HttpStatusCode.Unauthorized, Get("api/noahserversettings").StatusCode);

            string token = (string)Json(RequestToken("anna", "secret"))["access_token"];

            JToken settings = Json(Get("api/noahserversettings", token: token));
            Assert.False((bool)settings["EditOldActionsAllowed"]);
            Assert.True((bool)settings["FastViewsEnabled"]);
            Assert.True((bool)settings["HIPAALogEnabled"]);
            JToken user = Json(Get("api/users/current", token: token));
            Assert.Equal(7, (int)user["Id"]);
            Assert.Equal("Anna Berg", (string)user["Name"]);

            Assert.Equal(HttpStatusCode.Unauthorized, Get("api/noahserversettings", token: token.Substring(1)).StatusCode);
        }

        [Fact]
        public void DataChunksAreKeptUntilReadBack()
        {
            string token = (string)Json(RequestToken("anna", "secret"))["access_token"];
            Guid id = Guid.NewGuid();
            var request = new HttpRequestMessage(HttpMethod.Post, "api/datachunk") { Content = new StringContent("{\"Id\":\"" + id + "\",\"JsonData\":\"[1,2]\"}", System.Text.Encoding.UTF8, "application/json") };
            request.Headers.Add("api-version", "1.0");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            Assert.Equal(HttpStatusCode.Created, host.Api.SendAsync(request).Result.StatusCode);

            Assert.Equal("[1,2]", (string)Json(Get("api/datachunk/" + id, token: token)));
        }

        [Fact]
        public void AnAppIsRegisteredAndUnregisteredWithTheNoahServer()
        {
            string token = (string)Json(RequestToken("anna", "secret"))["access_token"];
            var post = new HttpRequestMessage(HttpMethod.Post, "api/apps") { Content = new StringContent("{\"ModuleID\":5,\"Name\":\"Fit\",\"Version\":\"1.0\",\"MobileAppType\":1}", System.Text.Encoding.UTF8, "application/json") };
            post.Headers.Add("api-version", "1.0");
            post.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            Assert.True(host.Api.SendAsync(post).Result.IsSuccessStatusCode);
            Assert.Equal(new[] { "5 Fit" }, RemoteHostFixture.RegisteredApps);

            var request = new HttpRequestMessage(HttpMethod.Delete, "api/apps/5");
            request.Headers.Add("api-version", "1.0");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

            Assert.True(host.Api.SendAsync(request).Result.IsSuccessStatusCode);
            Assert.Equal(new[] { 5 }, RemoteHostFixture.UnregisteredApps);
        }

        [Fact]
        public void APatientSearchIsAPageOfTheServersAnswerWithTheServersCount()
        {
            string token = (string)Json(RequestToken("anna", "secret"))["access_token"];

            JToken search = Json(Send(host.Api, HttpMethod.Get, "api/patients?searchtext=lind&page=3&pageSize=1", token));
            Assert.Equal(3, (int)search["Page"]);
            Assert.Equal(12, (int)search["TotalCount"]);
            Assert.Equal("Eva", (string)search["Patients"].Single()["FirstName"]);
            NoahSystemCS_SharedLib.Noah4GetPatients query = RemoteHostFixture.PatientQueries.Single();
            Assert.Equal("lind", query.Search.SearchString);
            Assert.Equal(3, query.Page);
            Assert.Equal(1, query.PageSize);
        }

        [Fact]
        public void TheRemoteHostIsProvisionedThroughTheNoahServer()
        {
            string token = (string)Json(RequestToken("anna", "secret"))["access_token"];
            Guid id = Guid.NewGuid();

            JToken config = Json(Send(host.Api, HttpMethod.Get, "api/provisioning/" + id, token));
            Assert.Equal(id, (Guid)config["RemoteHostId"]);
            Assert.Equal(new[] { "Clinic" }, config["CustomerNames"].Values<string>());
            Assert.Equal(HttpStatusCode.Created, Send(host.Api, HttpMethod.Post, "api/provisioning", token, new { RemoteHostId = id, CustomerName = "Lakeside" }).StatusCode);
            Assert.True(Send(host.Api, HttpMethod.Delete, "api/provisioning/" + id, token).IsSuccessStatusCode);

            JToken info = Json(Send(host.Api, HttpMethod.Get, "api/remotehostinfo/" + id, token));
            Assert.Equal("4.2.0.1", (string)info["NoahVersion"]);
            Assert.Contains("1.7", info["WebAPIVersions"].Values<string>());
            Assert.True(Send(host.Api, HttpMethod.Put, "api/remotehostinfo", token, new { RemoteHostId = id, Email = "owner@clinic.example" }).IsSuccessStatusCode);

            Assert.Equal(new[] { "AddNameToRemoteHost Lakeside", "DeleteNameForRemoteHost Clinic", "ChangeEmail owner@clinic.example" }, RemoteHostFixture.Provisioning);
        }

        [Fact]
        public void AMissingOrUnservedApiVersionIsRefused()
        {
            HttpResponseMessage missing = Get("api/discovery/clinic/preference/Local", version: null);
            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
            Assert.Contains("api-version", missing.Content.ReadAsStringAsync().Result);

            HttpResponseMessage unserved = Get("api/discovery/clinic/preference/Local", version: "2.0");
            Assert.Equal(HttpStatusCode.BadRequest, unserved.StatusCode);
            Assert.Contains("not supported", unserved.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void NetshListingsAreReadBlockByBlock()
        {
            UrlReservation reservation = ("\r\nURL Reservations:\r\n-----------------\r\n\r\n    Reserved URL            : https://+:9001/\r\n" +
                "        User: NT AUTHORITY\\NETWORK SERVICE\r\n            Listen: Yes\r\n            Delegate: No\r\n\r\n").ParseUrlReservations().Single();
            Assert.Equal("https://+:9001/", reservation.Url);
            Assert.True(reservation.Listen);
            Assert.False(reservation.Delegate);

            SslEntry entry = ("\r\nSSL Certificate bindings:\r\n-------------------------\r\n\r\n    IP:port                      : 0.0.0.0:9001\r\n" +
                "    Certificate Hash             : 0a1b2c\r\n    Application ID               : {4dc3e181-e14b-4a21-b022-59fc669b0914}\r\n\r\n").ParseSslEntries().Single();
            Assert.Equal("0.0.0.0:9001", entry.IpPort);
            Assert.Equal("0a1b2c", entry.CertificateHash);
            Assert.Equal(new Guid("4dc3e181-e14b-4a21-b022-59fc669b0914"), entry.ApplicationId);
        }
    }
}
