using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.Connections;
using Newtonsoft.Json.Linq;
using Velnelin.Now.Rtm.Client;
using Xunit;

namespace VelnelinCloudAppApiClient.Tests
{
    /// <summary>
    /// The real-time client against a loopback stand-in of the events hub: SignalR's negotiation, long
    /// polling and JSON hub messages; it completes every invocation and answers JoinGroup with one event.
    /// </summary>
    public class RtmClientTests
    {
        private const char Separator = '\u001e';
        private readonly BlockingCollection<string> _toClient = new BlockingCollection<string>();
        private readonly ConcurrentQueue<string> _invocations = new ConcurrentQueue<string>();
        private int _polls;

        private Task Serve(HttpListenerContext context, string body)
        {
            var request = context.Request;
            string answer = null;
            if (request.Url.AbsolutePath == "/rteeventshub/negotiate")
                answer = "{\"negotiateVersion\":1,\"connectionId\":\"c1\",\"connectionToken\":\"t1\",\"availableTransports\":[{\"transport\":\"LongPolling\",\"transferFormats\":[\"Text\",\"Binary\"]}]}";
            else if (request.HttpMethod == "GET" && System.Threading.Interlocked.Increment(ref _polls) > 1)
            {
                if (_toClient.TryTake(out answer, 5000) && answer.Length == 0)
                {
                    context.Response.StatusCode = 204;
                    return Task.CompletedTask;
                }
            }
            else if (request.HttpMethod == "POST")
            {
                foreach (var record in body.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var message = JObject.Parse(record);
                    if (message["protocol"] != null)
                        _toClient.Add("{}" + Separator);
                    else if ((int)message["type"] == 1)
                    {
                        _invocations.Enqueue((string)message["target"] + " " + string.Join(" ", message["arguments"].Select(a => (string)a)));
                        _toClient.Add("{\"type\":3,\"invocationId\":\"" + message["invocationId"] + "\"}" + Separator);
                        if ((string)message["target"] == "JoinGroup")
                            _toClient.Add("{\"type\":1,\"target\":\"noahnowmessagingevent\",\"arguments\":[{\"tenantId\":\"" + message["arguments"][0] + "\",\"eventType\":\"PatientUpdated\",\"event\":{\"resourceId\":\"p1\",\"references\":[{\"rel\":\"self\",\"href\":\"/patients/p1\",\"resourceId\":\"p1\"}]}}]}" + Separator);
                    }
                }
            }
            else if (request.HttpMethod == "DELETE")
                _toClient.Add("");
            LoopbackServer.Reply(context, 200, answer ?? "");
            return Task.CompletedTask;
        }

        [Fact]
        public async Task ListeningJoinsTheGroupAndHandsEventsToTheCallback()
        {
            var tenant = Guid.NewGuid();
            var subscription = Guid.NewGuid();
            var received = new TaskCompletionSource<VelnelinNowEventMessage>();
            var logged = new ConcurrentQueue<string>();
            using (var server = new LoopbackServer(Serve))
            {
                var logging = new CustomDelegatingLoggerConfiguration
                {
                    LogLevel = CustomDelegatingLoggerLogLevel.Information,
                    LogCallBack = (level, id, name, state, exception, text) => logged.Enqueue(level + " " + text)
                };
                var client = new RtmClient(tenant, subscription, logging, server.BaseUrl);
                client.EventCallback = m => received.TrySetResult(m);
                client.ClosedCallback = e => { };

                await client.StartListening(HttpTransportType.LongPolling);
                var done = await Task.WhenAny(received.Task, Task.Delay(20000));
                await client.StopListening();

                Assert.Same(received.Task, done);
                Assert.Equal(tenant.ToString(), received.Task.Result.TenantId);
                Assert.Equal("p1", received.Task.Result.Event.References.Single().ResourceId);
                Assert.Equal(new[] { "JoinGroup " + tenant + " " + subscription, "LeaveGroup " + tenant + " " + subscription }, _invocations.ToArray());
                Assert.Contains(logged, l => l.StartsWith("Information "));
            }
        }

        [Fact]
        public async Task WithoutAClosedCallbackAClosedConnectionIsRestartedAndJoinsTheGroupAgain()
        {
            var tenant = Guid.NewGuid();
            var subscription = Guid.NewGuid();
            var received = new BlockingCollection<VelnelinNowEventMessage>();
            var errors = new ConcurrentQueue<string>();
            using (var server = new LoopbackServer(Serve))
            {
                var logging = new CustomDelegatingLoggerConfiguration
                {
                    LogLevel = CustomDelegatingLoggerLogLevel.Error,
                    LogCallBack = (level, id, name, state, exception, text) => errors.Enqueue(text + " " + exception)
                };
                var client = new RtmClient(tenant, subscription, logging, server.BaseUrl);
                client.EventCallback = received.Add;

                await client.StartListening(HttpTransportType.LongPolling);
                Assert.True(received.TryTake(out _, 20000));
                // The hub ends the connection: the pending poll is answered with 204.
                _toClient.Add("");
                Assert.True(received.TryTake(out _, 20000));
                await client.StopListening();
                // A stop is not followed by a restart, whatever the random delay.
                await Task.Delay(5000);

                string join = "JoinGroup " + tenant + " " + subscription;
                Assert.Equal(new[] { join, join, "LeaveGroup " + tenant + " " + subscription }, _invocations.ToArray());
                Assert.Empty(errors);
            }
        }
    }
}
