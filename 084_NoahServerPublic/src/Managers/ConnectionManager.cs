using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using NoahLib;
using NoahServerLib;

namespace NoahServerPublic.Managers
{
    public interface IConnectionManager : IDisposable
    {
        INotificationManager NotificationManager { get; set; }
        INoahServerSideManager NoahServerSideManager { get; set; }
        ConcurrentDictionary<Guid, INoahClient> Connections { get; }
        IEnumerable<ConnectedClientInfo> ConnectedClients { get; }
        void AddConnection(INoahClient client, ConnectedClientType clientType);
        void RemoveConnection(Guid connectionGUID);
        void AddBroadcast<T>(EventType eventType, Guid connectionGUID, CProcessingHandler<T> handler);
        void AddBroadcast(Guid connectionGUID, NotifyEventArgs args);
        void RunBySSF1_ServerShuttingDown();
        string RunBySSF1_GetRemotingHostName();
        void RunBySSF1_ExecuteOnClientsLogOut();
    }

    /// <summary>
    /// The clients connected to this server, and the messages queued for them. One thread hands the
    /// queued messages to the clients in order, so a slow client never holds up the caller.
    /// </summary>
    public class ConnectionManager : IConnectionManager
    {
        private static ConnectionManager instance;
        private static readonly object instanceLock = new object();

        private readonly ConcurrentDictionary<Guid, INoahClient> connections = new ConcurrentDictionary<Guid, INoahClient>();
        private readonly ConcurrentDictionary<Guid, ConnectedClientInfo> clientInfos = new ConcurrentDictionary<Guid, ConnectedClientInfo>();
        private readonly BlockingCollection<KeyValuePair<Guid, NotifyEventArgs>> broadcasts = new BlockingCollection<KeyValuePair<Guid, NotifyEventArgs>>();
        private readonly Thread broadcastThread;

        public static ConnectionManager Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new ConnectionManager();
                    return instance;
                }
            }
        }

        private ConnectionManager()
        {
            broadcastThread = new Thread(SendBroadcasts) { IsBackground = true, Name = "ConnectionManager broadcasts" };
            broadcastThread.Start();
        }

        public INotificationManager NotificationManager { get; set; }
        public INoahServerSideManager NoahServerSideManager { get; set; }

        public ConcurrentDictionary<Guid, INoahClient> Connections
        {
            get { return connections; }
        }

        public IEnumerable<ConnectedClientInfo> ConnectedClients
        {
            get { return clientInfos.Values.ToList(); }
        }

        public void AddConnection(INoahClient client, ConnectedClientType clientType)
        {
            connections[client.ConnectionGUID] = client;
            clientInfos[client.ConnectionGUID] = new ConnectedClientInfo
            {
                ComputerName = client.Name,
                IPAddress = client.IPAddress,
                ProcessID = client.ClientPid,
                ClientType = clientType
            };
            LogHandler.LogInfo("Client connected: " + client.Name + " (" + client.IPAddress + ")");
        }

        // Logged by what the list holds: a client that has gone can no longer be asked.
        public void RemoveConnection(Guid connectionGUID)
        {
            INoahClient client;
            ConnectedClientInfo info;
            clientInfos.TryRemove(connectionGUID, out info);
            if (connections.TryRemove(connectionGUID, out client))
                LogHandler.LogInfo("Client disconnected: " + connectionGUID + " " + info?.ComputerName + " (" + info?.IPAddress + ")");
        }

        /// <summary>
        /// Queues the handler's message for one connection; it reaches the client as a notification
        /// of eventType carrying the message in Param4.
        /// </summary>
        public void AddBroadcast<T>(EventType eventType, Guid connectionGUID, CProcessingHandler<T> handler)
        {
            AddBroadcast(connectionGUID, new NotifyEventArgs(eventType) { Param4 = handler.Data });
        }

        // Queues a notification for one connection as it is.
        public void AddBroadcast(Guid connectionGUID, NotifyEventArgs args)
        {
            broadcasts.Add(new KeyValuePair<Guid, NotifyEventArgs>(connectionGUID, args));
        }

        private void SendBroadcasts()
        {
            try
            {
                foreach (var broadcast in broadcasts.GetConsumingEnumerable())
                {
                    INoahClient client;
                    // A client that has gone meanwhile is skipped.
                    if (!connections.TryGetValue(broadcast.Key, out client))
                        continue;
                    try
                    {
                        client.Notify(broadcast.Value);
                    }
                    catch (Exception ex)
                    {
                        // A client that has gone without disconnecting is dropped.
                        LogHandler.LogError("Broadcast to connection " + broadcast.Key + " failed", ex);
                        RemoveConnection(broadcast.Key);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void RunBySSF1_ServerShuttingDown()
        {
            LogHandler.LogInfo("Server shutting down; " + connections.Count + " client(s) connected");
        }

        // The name the server is reached by.
        public string RunBySSF1_GetRemotingHostName()
        {
            return Dns.GetHostName();
        }

        // The server closes: every client is logged out.
        public void RunBySSF1_ExecuteOnClientsLogOut()
        {
            foreach (var id in connections.Keys)
                RemoveConnection(id);
        }

        public void Dispose()
        {
            lock (instanceLock)
            {
                if (instance == this)
                    instance = null;
            }
            broadcasts.CompleteAdding();
            broadcastThread.Join(1000);
            broadcasts.Dispose();
        }
    }
}
