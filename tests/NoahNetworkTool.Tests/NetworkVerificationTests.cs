using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using NoahNetworkVerification;
using Xunit;

namespace NoahNetworkTool.Tests
{
    public class NetworkVerificationTests : IDisposable
    {
        readonly NoahNetworkToolTests ports = new NoahNetworkToolTests();

        public void Dispose()
        {
            ports.Dispose();
        }

        [Fact]
        public void AdapterReportListsTheLoopbackAdapter()
        {
            NoahNetworkInterface lo = new NoahNetworkVerification.NetworkTest().GetNetworkInfoforClient().Single(i => i.Ipaddress == "127.0.0.1");
            string[] report = lo.GetInfoString();

            Assert.Equal(13, report.Length);
            Assert.Equal("Network interface name: " + lo.Name, report[0]);
            Assert.Equal("Ip address: 127.0.0.1\r\n", report[5]);
            Assert.Equal("Subnet mask: 255.0.0.0\r\n", report[6]);
            Assert.Equal("Network interface type: Loopback - no traffic is sent over the wire\r\n", report[2]);
        }

        [Fact]
        public void ServerCheckConnectsToTheGivenPort()
        {
            Assert.True(new NoahNetworkVerification.NetworkTest().IsNoahServerAvailble("127.0.0.1", ports.OpenPort));
            Assert.False(new NoahNetworkVerification.NetworkTest().IsNoahServerAvailble("127.0.0.1", NoahNetworkToolTests.ClosedPort()));
        }

        [Fact]
        public void ServerCheckConnectsToAnIPv6Address()
        {
            TcpListener listener = new TcpListener(IPAddress.IPv6Loopback, 0);
            listener.Start();
            try
            {
                Assert.True(new NoahNetworkVerification.NetworkTest().IsNoahServerAvailble("::1", ((IPEndPoint)listener.LocalEndpoint).Port));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ConfiguredPortsAreThoseOfTheCommType()
        {
            NoahNetworkToolTests.WriteMachineSettings("DIRECTTCP", ports.OpenPort, NoahNetworkToolTests.ClosedPort());
            Assert.True(new NoahNetworkVerification.NetworkTest().isNoahConfiguredPortsOpen());
            NoahNetworkToolTests.WriteMachineSettings("WEBCONNECT", ports.OpenPort, NoahNetworkToolTests.ClosedPort());
            Assert.False(new NoahNetworkVerification.NetworkTest().isNoahConfiguredPortsOpen());
            NoahNetworkToolTests.WriteMachineSettings("CLOUD", ports.OpenPort, ports.OpenPort);
            Assert.False(new NoahNetworkVerification.NetworkTest().isNoahConfiguredPortsOpen());
        }
    }
}
