using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NoahServerLib;
using NoahServerPublic.Managers;
using Xunit;

namespace NoahServerLib.Tests
{
    public class ConnectionManagerTests
    {
        private class Client : INoahClient
        {
            public readonly List<NotifyEventArgs> Received = new List<NotifyEventArgs>();
            public readonly ManualResetEventSlim Notified = new ManualResetEventSlim();
            public string Name { get; set; }
            public string IPAddress { get { return "127.0.0.1"; } }
            public int ClientPid { get { return 4711; } }
            public Guid GUID { get { return ConnectionGUID; } }
            public Guid ConnectionGUID { get; } = Guid.NewGuid();
            public string ClientVersion { get { return "4.16"; } }
            public object CallContext { get; set; }

            public void Notify(NotifyEventArgs args)
            {
                lock (Received)
                    Received.Add(args);
                Notified.Set();
            }
        }

        [Fact]
        public void ConnectionsAreListedAndBroadcastsReachTheirClient()
        {
            var manager = ConnectionManager.Instance;
            try
            {
                var fitter = new Client { Name = "FITTER" };
                var tester = new Client { Name = "TESTER" };
                manager.AddConnection(fitter, ConnectedClientType.Client);
                manager.AddConnection(tester, ConnectedClientType.CommTest);

                Assert.Equal(2, manager.Connections.Count);
                var info = manager.ConnectedClients.Single(c => c.ComputerName == "FITTER");
                Assert.Equal(4711, info.ProcessID);
                Assert.Equal(1, manager.ConnectedClients.Count(c => c.ClientType < ConnectedClientType.CommTest));

                manager.AddBroadcast(EventType.DisableServerAccess, fitter.ConnectionGUID, new CProcessingHandler<string>("Server locked"));
                Assert.True(fitter.Notified.Wait(5000));
                Assert.Equal(EventType.DisableServerAccess, fitter.Received.Single().EventType);
                Assert.Equal("Server locked", fitter.Received.Single().Param4);
                Assert.Empty(tester.Received);

                manager.RemoveConnection(fitter.ConnectionGUID);
                Assert.Equal(new[] { "TESTER" }, manager.ConnectedClients.Select(c => c.ComputerName));
                manager.RunBySSF1_ExecuteOnClientsLogOut();
                Assert.Empty(manager.Connections);
            }
            finally
            {
                manager.Dispose();
            }
            Assert.NotSame(manager, ConnectionManager.Instance);
            ConnectionManager.Instance.Dispose();
        }
    }
}
