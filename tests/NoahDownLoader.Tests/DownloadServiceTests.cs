using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using NoahDownLoader;
using NoahDownLoader.ServiceReference2;
using RemotingTwoWay.App.Globals;
using Xunit;

namespace NoahDownLoader.Tests
{
    using ExecutionEnvironment = NoahDownLoader.ServiceReference2.ExecutionEnvironment;

    /// <summary>
    /// The download service as its start (NoahDownLoadService.OnStart) makes it: a ServerHost, reached
    /// as the tray program reaches it: over .NET Remoting TCP at tcp://localhost:18093/NoahDownloadServer. Its
    /// settings (App.config) point every address at this machine; no Noah client service runs, so
    /// the Noah values stay empty and the licences count as refused.
    /// </summary>
    public class DownloadServiceTests : IDisposable
    {
        private const string TestFolder = "/tmp/NoahDownLoader.Tests";
        private const string DownloadFolder = TestFolder + "/Download";

        public DownloadServiceTests()
        {
            if (Directory.Exists(TestFolder))
                Directory.Delete(TestFolder, true);
        }

        public void Dispose()
        {
            if (Directory.Exists(TestFolder))
                Directory.Delete(TestFolder, true);
        }

        // Started, the service serves its download folder at LocalHttpPath; stopped, it no longer
        // answers.
        [Fact]
        public void StartedServiceServesTheDownloadFolderUntilItStops()
        {
            using (new RunningService())
            {
                File.WriteAllText(Path.Combine(DownloadFolder, "readme.txt"), "build 4.12");
                using (var client = new WebClient())
                    Assert.Equal("build 4.12", client.DownloadString("http://localhost:18092/readme.txt"));
            }
            var refused = Assert.Throws<WebException>(() => new WebClient().DownloadString("http://localhost:18092/readme.txt"));
            Assert.Equal(WebExceptionStatus.ConnectFailure, refused.Status);
        }

        // The local server reads the request line, its arguments, headers and body; it answers only
        // GET (or HEAD) of files inside the download folder.
        [Fact]
        public void LocalHttpServerAnswersOnlyFilesInTheDownloadFolder()
        {
            using (new RunningService())
            {
                File.WriteAllText(Path.Combine(DownloadFolder, "readme.txt"), "build 4.12");
                File.WriteAllText(Path.Combine(TestFolder, "outside.txt"), "secret");

                string answer = RawRequest("GET /readme.txt?build=4.12&lang=en HTTP/1.1\r\nHost: localhost\r\nAccept: */*\r\n\r\n");
                Assert.StartsWith("HTTP/1.1 200 OK\r\n", answer);
                Assert.Contains("Content-Length: 10\r\n", answer);
                Assert.EndsWith("\r\n\r\nbuild 4.12", answer);

                Assert.StartsWith("HTTP/1.1 404 NOT FOUND\r\n", RawRequest("GET /../outside.txt HTTP/1.1\r\n\r\n"));
                Assert.StartsWith("HTTP/1.1 404 NOT FOUND\r\n", RawRequest("POST /readme.txt HTTP/1.1\r\nContent-Length: 4\r\n\r\ndata"));
            }
        }

        // The tray program's call reaches the published server, which answers it and reports through
        // the tray's callback.
        [Fact]
        public void RemotingServerAnswersTheTrayProgram()
        {
            using (var service = new RunningService())
            {
                var callback = new StatusCallback();
                Assert.Equal(1, service.Server.CallServerMethod(callback));
                Assert.Equal("Noah download service: internet update off, auto mode off", callback.Statuses.Single());
                Assert.False(service.Server.IsWebServiceRunning());
            }
        }

        // A build asked for by its url arrives in the download folder, whole, and the tray hears that
        // the download finished.
        [Fact]
        public void DownloadSpecifBuildFetchesTheFileFromTheGivenUrl()
        {
            byte[] setup = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
            using (var files = new FileServer(new Dictionary<string, byte[]> { { "/builds/NoahSetup.exe", setup } }))
            using (var service = new RunningService())
            {
                var callback = new StatusCallback();
                Assert.True(service.Server.DownloadSpecifBuild("4.12.3", files.Url + "builds/NoahSetup.exe", "Noah", callback));

                Assert.Equal("NoahSetup.exe: DownLoadFinsihedOk", callback.WaitForEnd());
                Assert.Equal(setup, File.ReadAllBytes(Path.Combine(DownloadFolder, "NoahSetup.exe")));
                Assert.False(File.Exists(Path.Combine(DownloadFolder, "NoahSetup.exe.tmp")));
            }
        }

        // A url the server does not have ends in an error for the tray, and nothing is left behind.
        [Fact]
        public void DownloadOfAMissingFileEndsInAnErrorAndLeavesNoFile()
        {
            using (var files = new FileServer(new Dictionary<string, byte[]>()))
            using (var service = new RunningService())
            {
                var callback = new StatusCallback();
                Assert.True(service.Server.DownloadSpecifBuild("4.12.3", files.Url + "builds/Missing.exe", "Noah", callback));

                Assert.StartsWith("Missing.exe: ErrorInDownload", callback.WaitForEnd());
                Assert.Empty(Directory.GetFiles(DownloadFolder));
            }
        }

        // The check for updates tells the update server about this PC, merges the modules it pushes
        // with the installed ones (none: no Noah here), asks for each module's version and downloads
        // the one that is not installed. The local licence is refused, so none is reported.
        [Fact]
        public void CheckForNewUpdatesDownloadsThePushedModule()
        {
            byte[] module = Encoding.ASCII.GetBytes("fitting module 2.0.1");
            using (var files = new FileServer(new Dictionary<string, byte[]> { { "/modules/Fitting.zip", module } }))
            using (var updateServer = new FakeUpdateServer(files.Url))
            using (var service = new RunningService())
            {
                var callback = new StatusCallback();
                service.Server.CallServerMethod(callback);

                Assert.Equal(1, service.Server.CheckForNewUpdates());

                Assert.Equal("Fitting.zip: DownLoadFinsihedOk", callback.WaitForEnd());
                Assert.Equal(module, File.ReadAllBytes(Path.Combine(DownloadFolder, "Fitting.zip")));
                Assert.Equal(new[] { 7, 8 }, updateServer.Service.AskedModules.OrderBy(id => id));
                ExecutionEnvironment environment = updateServer.Service.Environment;
                Assert.Equal(Environment.MachineName, environment.MachineName);
                Assert.Equal("", environment.LocalLicensNumber);
            }
        }

        private static string RawRequest(string request)
        {
            using (var client = new TcpClient("localhost", 18092))
            using (var stream = client.GetStream())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                return new StreamReader(stream, Encoding.ASCII).ReadToEnd();
            }
        }

        /// <summary>
        /// The service's host as OnStart makes it (the service class itself logs the entry assembly,
        /// which a test runner's AppDomain lacks); the tray's view of it over remoting, once its thread
        /// has made the download folder.
        /// </summary>
        private sealed class RunningService : IDisposable
        {
            private readonly ServerHost host;

            public RunningService()
            {
                host = new ServerHost();
                Assert.True(SpinWait.SpinUntil(() => Directory.Exists(DownloadFolder), 20000), "no download folder");
                Server = (IRemotingDistributableObject)Activator.GetObject(typeof(IRemotingDistributableObject), "tcp://localhost:18093/" + Constants.remoteableObjectUri);
            }

            public IRemotingDistributableObject Server { get; private set; }

            public void Dispose()
            {
                host.StopService();
            }
        }

        /// <summary>
        /// The tray program's callback: keeps the statuses and tells when a download ended.
        /// </summary>
        private sealed class StatusCallback : MarshalByRefObject, ICallback
        {
            private readonly BlockingCollection<string> ends = new BlockingCollection<string>();

            public ConcurrentQueue<string> Statuses { get; } = new ConcurrentQueue<string>();

            public void Callback(string status)
            {
                Statuses.Enqueue(status);
                if (status.Contains("DownLoadFinsihedOk") || status.Contains("ErrorInDownload"))
                    ends.Add(status);
            }

            public string WaitForEnd()
            {
                string status;
                Assert.True(ends.TryTake(out status, 20000), "the download did not end");
                return status;
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }

        /// <summary>
        /// Files served over HTTP on a free loopback port.
        /// </summary>
        private sealed class FileServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public FileServer(Dictionary<string, byte[]> files)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = listener.GetContext();
                            byte[] body;
                            if (files.TryGetValue(context.Request.Url.AbsolutePath, out body))
                            {
                                context.Response.ContentLength64 = body.Length;
                                context.Response.OutputStream.Write(body, 0, body.Length);
                            }
                            else
                            {
                                context.Response.StatusCode = 404;
                            }
                            context.Response.Close();
                        }
                    }
                    catch (Exception)
                    {
                        // stopped
                    }
                }) { IsBackground = true }.Start();
            }

            public string Url { get; private set; }

            public void Dispose()
            {
                listener.Close();
            }
        }

        /// <summary>
        /// The update server at the address of the settings: it pushes the module 8 (Fitting), knows
        /// a version of it on the file server, and none of the module 7 it is asked about too.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class UpdateService : INoahWebUpdateInterface
        {
            private readonly string fileUrl;

            public UpdateService(string fileUrl)
            {
                this.fileUrl = fileUrl;
            }

            public ExecutionEnvironment Environment { get; private set; }
            public ConcurrentBag<int> AskedModules { get; } = new ConcurrentBag<int>();

            public NoahModule[] GetNoahVersionDataForPushedModules(ExecutionEnvironment executionEnvironment)
            {
                Environment = executionEnvironment;
                return new[] { new NoahModule { ModuleId = 7, ModuleName = "Audiogram", ModuleVersion = "1.0" }, new NoahModule { ModuleId = 8, ModuleName = "Fitting", ModuleVersion = "2.0.1" } };
            }

            public NoahVersionData GetNumberOfModuleVersion(ExecutionEnvironment executionEnvironment, NoahModule noahModule)
            {
                AskedModules.Add(noahModule.ModuleId);
                return noahModule.ModuleId != 8 ? null : new NoahVersionData { BuildNumber = "2.0.1", FileName = "Fitting.zip", ProductName = "Fitting", RemoteUrl = fileUrl + "modules/Fitting.zip" };
            }

            public bool IsUpAndRunning() { return true; }
            public NoahVersionData GetLastUpdatedVersion() { return null; }
            public bool GetNewVersion(string environmentInformation) { return false; }
            public int GetNumberOfVersions(ExecutionEnvironment environmentInformation) { return 0; }
            public NoahVersionData GetVersionInfo(ExecutionEnvironment environmentInformation) { return null; }
            public NoahVersionData GetVersionInfoForBuild(ExecutionEnvironment environmentInformation) { return null; }
            public NoahVersionData GetVersionInfoForModuleDownload(ExecutionEnvironment executionEnvironment) { return null; }
            public void InsertNewVersion(NoahConfigVersionData versionData) { }
        }

        private sealed class FakeUpdateServer : IDisposable
        {
            private readonly ServiceHost host;

            public FakeUpdateServer(string fileUrl)
            {
                Service = new UpdateService(fileUrl);
                host = new ServiceHost(Service, new Uri("http://localhost:18094/NoahWebUpdateInterface"));
                host.AddServiceEndpoint(typeof(INoahWebUpdateInterface), new BasicHttpBinding(), "");
                host.Open();
            }

            public UpdateService Service { get; private set; }

            public void Dispose()
            {
                host.Close();
            }
        }
    }
}
