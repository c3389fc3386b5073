using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace VelnelinCloudAppApiClient.Tests
{
    /// <summary>
    /// An HttpListener on a free loopback port that hands every request to the test's handler, each on its
    /// own task (long polls wait while other requests are answered).
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public string BaseUrl { get; }

        public LoopbackServer(Func<HttpListenerContext, string, Task> handler)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://" + IPAddress.Loopback + ":" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    var _ = Task.Run(async () =>
                    {
                        string body;
                        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                            body = reader.ReadToEnd();
                        try { await handler(context, body); }
                        catch (Exception) { context.Response.StatusCode = 500; }
                        try { context.Response.Close(); } catch (Exception) { }
                    });
                }
            });
        }

        public static void Reply(HttpListenerContext context, int status, string json)
        {
            context.Response.StatusCode = status;
            if (json == null)
                return;
            var bytes = Encoding.UTF8.GetBytes(json);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
