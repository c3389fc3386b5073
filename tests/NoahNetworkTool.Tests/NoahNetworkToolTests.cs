using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NoahNetworkTool;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;
using SharedTests;
using Xunit;

// Main takes a named mutex and the tests share the settings file path: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoahNetworkTool.Tests
{
    /// <summary>
    /// NoahNetworkTool's Main on loopback ports, with the machine settings in a temp folder.
    /// </summary>
    public class NoahNetworkToolTests : IDisposable
    {
        internal readonly string Dir = Path.Combine(Path.GetTempPath(), "NoahNetworkToolTests" + Guid.NewGuid().ToString("N"));
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public NoahNetworkToolTests()
        {
            Directory.CreateDirectory(Dir);
            SettingsXML.MachineSettingsFile = Path.Combine(Dir, "MachineSettings.xml");
            listener.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            Directory.Delete(Dir, true);
        }

        internal int OpenPort => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>
        /// A loopback port nothing listens on.
        /// </summary>
        internal static int ClosedPort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        internal static void WriteMachineSettings(string commType, int commPort, int connectPort)
        {
            File.WriteAllText(SettingsXML.MachineSettingsFile,
                "<NoahSettings><Communication><CommServer>127.0.0.1</CommServer><CommType>" + commType + "</CommType>" +
                "<CommPort>" + commPort + "</CommPort><CommConnectPort>" + connectPort + "</CommConnectPort></Communication></NoahSettings>");
        }

        static ExitCode Run(params string[] args)
        {
            return (ExitCode)MainClass.Main(args);
        }

        /// <summary>
        /// A closed port is told apart from a host that does not answer by a ping, which needs ICMP here.
        /// </summary>
        static ExitCode ClosedPortCode()
        {
            try
            {
                using (Ping p = new Ping())
                    return p.Send("127.0.0.1", 2500).Status == IPStatus.Success ? ExitCode.TCPOpenFailure : ExitCode.PingFailure;
            }
            catch (Exception)
            {
                return ExitCode.PingFailure;
            }
        }

        [Fact]
        public void PingSucceedsOnAnOpenPortAndFailsCleanlyOnAClosedOne()
        {
            Assert.Equal(ExitCode.Ok, Run("/ping", "/s", "127.0.0.1", "/portregkey", OpenPort.ToString()));
            Assert.Equal(ClosedPortCode(), Run("/v", "/ping", "/s", "127.0.0.1", "/portregkey", ClosedPort().ToString()));
        }

        [Fact]
        public void ServerAndPortComeFromTheMachineSettingsByCommType()
        {
            WriteMachineSettings("DIRECTTCP", OpenPort, ClosedPort());
            Assert.Equal(ExitCode.Ok, Run("/ping"));
            WriteMachineSettings("WEBCONNECT", OpenPort, ClosedPort());
            Assert.Equal(ClosedPortCode(), Run("/ping"));
        }

        [Fact]
        public void TestWithoutServerOrClientServiceFailsCleanly()
        {
            Assert.Equal(ClosedPortCode(), Run("/s", "127.0.0.1", "/portregkey", ClosedPort().ToString()));
            Assert.Equal(ExitCode.NoConnection, Run("/rs1", "/s", "127.0.0.1", "/portregkey", OpenPort.ToString()));
        }

        [Theory]
        [InlineData(ExitCode.OptionError, "/x")]
        [InlineData(ExitCode.OptionError, "/ping", "/?")]
        [InlineData(ExitCode.BadArguments, "/s")]
        [InlineData(ExitCode.BadArguments, "/ping", "/portregkey")]
        [InlineData(ExitCode.OptionError, "/rsx")]
        [InlineData(ExitCode.OptionError, "/ping", "/portregkey", "x")]
        [InlineData(ExitCode.Ok, "/?")]
        public void ArgumentsAreChecked(ExitCode expected, params string[] args)
        {
            Assert.Equal(expected, Run(args));
        }

        /// <summary>
        /// The client service's side: a second AppDomain serving INoahClient at its IPC address, answering
        /// as a client connected to its server, and recording the calls.
        /// </summary>
        public class ServiceSide : IpcClientService
        {
            public static string Calls = "";

            class Answers : RealProxy
            {
                public Answers() : base(typeof(INoahClient)) { }

                public override IMessage Invoke(IMessage msg)
                {
                    IMethodCallMessage m = (IMethodCallMessage)msg;
                    object[] outs = (object[])m.Args.Clone();
                    if (m.MethodName == "ConnectNC")
                        outs[11] = 9;
                    Calls += m.MethodName + (m.MethodName.Contains("NoahApp") || m.MethodName == "ConnectNC" ? "(" + String.Join(",", m.Args) + ")" : "") + ";";
                    return new ReturnMessage(m.MethodName == "IsServerConnected" ? (object)true : null, outs, outs.Length, m.LogicalCallContext, m);
                }
            }

            protected override INoahClient Client()
            {
                return (INoahClient)new Answers().GetTransparentProxy();
            }

            public string Report()
            {
                return Calls;
            }
        }

        static string WithClientService(Action run)
        {
            using (var service = new ClientServiceDomain<ServiceSide>())
            {
                run();
                return service.Side.Report();
            }
        }

        [Fact]
        public void TestConnectsThroughTheClientServiceToTheServer()
        {
            string calls = WithClientService(() => Assert.Equal(ExitCode.Ok, Run("/s", "127.0.0.1", "/portregkey", OpenPort.ToString())));
            Assert.Contains("ConnectNC(", calls);
            Assert.Contains(",127.0.0.1,", calls);
            Assert.Contains("," + OpenPort + ",USER5,", calls);
            Assert.EndsWith("IsServerConnected;Disconnect;", calls);
        }

        [Fact]
        public void InstallAndUninstallRegisterTheToolWithTheClientService()
        {
            string dir = Path.GetDirectoryName(typeof(MainClass).Assembly.Location);
            string calls = WithClientService(() =>
            {
                Assert.Equal(ExitCode.Ok, Run("/i"));
                Assert.Equal(ExitCode.Ok, Run("/u"));
            });
            Assert.Contains("RegisterNoahApp(9,PRIVEVEX,NoahNetworkTool,NoahConsoleOptional," + Path.Combine(dir, "NoahNetworkTool.exe") + "," + dir + ",);", calls);
            Assert.Contains("UnregisterNoahApp(9,PRIVEVEX,NoahNetworkTool);", calls);
        }
    }
}
