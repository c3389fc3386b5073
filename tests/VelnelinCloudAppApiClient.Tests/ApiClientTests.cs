using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using Velnelin.Cloud.App.ApiClient;
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.Common.Public;
using Velnelin.Cloud.Common.Public.Model;
using Xunit;

namespace VelnelinCloudAppApiClient.Tests
{
    /// <summary>
    /// The App API client against a loopback server that plays the OAuth server (discovery document, key
    /// set, token) and the API routes the calls reach.
    /// </summary>
    public class ApiClientTests
    {
        private readonly ConcurrentQueue<string> _calls = new ConcurrentQueue<string>();
        private int _tokenStatus = 200;
        private int _apiFailures = 1;

        private Task Serve(HttpListenerContext context, string body)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            var oauth = "http://" + request.Url.Authority + "/oauth";
            if (path == "/oauth/.well-known/openid-configuration")
                LoopbackServer.Reply(context, 200, "{\"issuer\":\"" + oauth + "\",\"jwks_uri\":\"" + oauth + "/jwks\",\"token_endpoint\":\"" + oauth + "/token\"}");
            else if (path == "/oauth/jwks")
                LoopbackServer.Reply(context, 200, "{\"keys\":[]}");
            else if (path == "/oauth/token")
            {
                _calls.Enqueue("token " + body);
                LoopbackServer.Reply(context, _tokenStatus, _tokenStatus == 200
                    ? "{\"access_token\":\"token-1\",\"token_type\":\"Bearer\",\"expires_in\":3600}"
                    : "{\"error\":\"invalid_client\"}");
            }
            else
            {
                _calls.Enqueue(request.HttpMethod + " " + request.Url.PathAndQuery + " " + request.Headers["Authorization"]);
                if (Interlocked.Decrement(ref _apiFailures) >= 0)
                    LoopbackServer.Reply(context, 503, "{}");
                else if (path == "/patients/7/actions")
                    LoopbackServer.Reply(context, 200, "{\"Items\":[{},{}],\"TotalCount\":5}");
                else
                    LoopbackServer.Reply(context, 404, "{}");
            }
            return Task.CompletedTask;
        }

        [Fact]
        public async Task ApiCallFetchesTokenAndRetriesAfterServerError()
        {
            using (var server = new LoopbackServer(Serve))
            {
                var client = new NoahCloudAppApiClient(server.BaseUrl, true, server.BaseUrl + "/oauth", "client-1", "secret-1", "scope-1");

                var page = await client.GetPatientActionsByPatientIdAsync(7, "BP0001", 0, 10, null, null, "1.0", CancellationToken.None);

                Assert.Equal(5, page.TotalCount);
                Assert.Equal(2, page.Items.Count);
                var calls = _calls.ToArray();
                Assert.Equal(3, calls.Length);
                Assert.StartsWith("token ", calls[0]);
                Assert.Contains("grant_type=client_credentials", calls[0]);
                Assert.Contains("scope=scope-1", calls[0]);
                Assert.All(calls.Skip(1), c => Assert.Equal("GET /patients/7/actions?skip=0&take=10 Bearer token-1", c));
            }
        }

        [Fact]
        public async Task RejectedTokenRequestStopsTheCall()
        {
            _tokenStatus = 400;
            using (var server = new LoopbackServer(Serve))
            {
                var client = new NoahCloudAppApiClient(server.BaseUrl, true, server.BaseUrl + "/oauth", "client-1", "wrong", "scope-1");

                var error = await Assert.ThrowsAnyAsync<Exception>(() => client.GetPatientActionsByPatientIdAsync(7, "BP0001", 0, 10, null, null, "1.0", CancellationToken.None));

                Assert.IsType<WebException>(error is AggregateException ? error.InnerException : error);
                Assert.All(_calls, c => Assert.StartsWith("token ", c));
            }
        }

        [Fact]
        public async Task DeleteByLegacyIdSendsDeleteAndReportsNotFound()
        {
            _apiFailures = 0;
            using (var server = new LoopbackServer(Serve))
            {
                var client = new NoahCloudAppApiClient(server.BaseUrl, "given-token", DateTime.UtcNow.AddHours(1));

                var error = await Assert.ThrowsAsync<ApiException>(() => client.PatientsDeleteByLegacyIdAsync(42, "BP 1"));

                Assert.Equal(404, error.StatusCode);
                Assert.Equal(new[] { "DELETE /app/v1/t/BP%201/patients/by-legacy-id?LegacyPatientId=42 Bearer given-token" }, _calls.ToArray());

                // The error crosses remoting (binary serialization) with its status and body.
                var stream = new MemoryStream();
                new BinaryFormatter().Serialize(stream, error);
                stream.Position = 0;
                var copy = (ApiException)new BinaryFormatter().Deserialize(stream);
                Assert.Equal(404, copy.StatusCode);
                Assert.Equal("{}", copy.Response);
            }
        }

        private Task Answer200(HttpListenerContext context, string body)
        {
            _calls.Enqueue(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
            LoopbackServer.Reply(context, 200, "{\"Items\":[],\"TotalCount\":0}");
            return Task.CompletedTask;
        }

        [Fact]
        public async Task MetadataReadsSendThePatientAndTheQuery()
        {
            using (var server = new LoopbackServer(Answer200))
            {
                var patient = Guid.NewGuid();
                var noah = new NoahCloudAppApiClient(server.BaseUrl, "given-token", DateTime.UtcNow.AddHours(1));
                var velnelin = new Velnelin.Cloud.App.ApiClient.VelnelinCloudAppApiClient { BaseUrl = server.BaseUrl };

                await noah.GetPatientMetadataListAsync(patient, 0, 10, "BP0001", null, null, null, CancellationToken.None);
                await velnelin.GetPatientAsync(7, "setup", "fitting", "BP0001");

                Assert.Equal(new[] { "GET /patients/" + patient + "/metadata?skip=0&take=10", "GET /v2/application/patients/7?context=setup&name=fitting&tenantid=BP0001" }, _calls.ToArray());
            }
        }

        [Fact]
        public async Task CallsWithoutTenantInThePathSendItAsHeader()
        {
            using (var server = new LoopbackServer((context, body) =>
            {
                _calls.Enqueue(context.Request.Url.AbsolutePath + " " + context.Request.Headers["tenantid"]);
                LoopbackServer.Reply(context, 200, context.Request.Url.AbsolutePath.EndsWith("/ids") ? "[]" : "{\"Items\":[],\"TotalCount\":0}");
                return Task.CompletedTask;
            }))
            {
                var client = new NoahCloudAppApiClient(server.BaseUrl, "given-token", DateTime.UtcNow.AddHours(1));

                await client.GetPatientActionsByPatientIdAsync(7, "BP0001", 0, 10, null, null, "1.0", CancellationToken.None);
                await client.ListKeepaliveIdsAsync("BP0001", null);

                Assert.Equal(new[] { "/patients/7/actions BP0001", "/v1/app/keepalive/ids BP0001" }, _calls.ToArray());
            }
        }

        [Fact]
        public async Task ExecuteSendsTheActionAndTheTenant()
        {
            using (var server = new LoopbackServer(Answer200))
            {
                var action = Guid.NewGuid();
                var client = new Velnelin.Cloud.App.ApiClient.VelnelinCloudAppApiClient { BaseUrl = server.BaseUrl };

                await client.ExecuteAsync(action, "BP0001", null, null, null);

                Assert.Equal(new[] { "POST /1.0/app/apiV2/action/" + action + "?tenantid=BP0001" }, _calls.ToArray());
            }
        }

        [Fact]
        public async Task ChangeEmailFromKeyReturnsTheAnswer()
        {
            using (var server = new LoopbackServer(Answer200))
            {
                var client = new Velnelin.Cloud.App.ApiClient.VelnelinCloudAppApiClient { BaseUrl = server.BaseUrl };

                Assert.NotNull(await client.ChangeUserEmailFromKeyAsync(new ChangeEmailFromKeyRequest(), "BP0001", null, null, null, CancellationToken.None));
            }
        }

        [Fact]
        public void PatientDataRoundTripsThroughJsonAndXml()
        {
            var data = new PatientData { PatientDataId = Guid.NewGuid(), PatientId = Guid.NewGuid(), LegacyPatientId = 12, DataType = 3, Data = "<x a=\"1\"/>", Created = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc) };

            var json = data.JsonSerializeData().JsonDeserializeData<PatientData>();
            var xml = data.XmlSerialize<PatientData>().XmlDeserialize<PatientData>();

            foreach (var copy in new[] { json, xml })
            {
                Assert.Equal(data.PatientDataId, copy.PatientDataId);
                Assert.Equal(data.PatientId, copy.PatientId);
                Assert.Equal(12, copy.LegacyPatientId);
                Assert.Equal(3, copy.DataType);
                Assert.Equal(data.Data, copy.Data);
                Assert.Equal(data.Created, copy.Created.ToUniversalTime());
            }
        }
    }
}
