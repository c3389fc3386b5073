using System;
using NoahServerCore;
using NoahServerLib;
using Privevex.Noah.NoahServerRESTApi.Model;

namespace Privevex.Noah.NoahServerRESTApi.NoahServerCS
{
    /// <summary>
    /// The REST API's side of the server.
    /// </summary>
    public static class NoahServerCS
    {
        public static ConnectionManager ConnectionManager { get; } = new ConnectionManager();
    }

    /// <summary>
    /// The REST clients' connections: a connected client gets its managers from the server core
    /// (its stub) as a remoting client does, and is listed by the core until it is let go.
    /// </summary>
    public class ConnectionManager
    {
        private readonly ClientDataCollection clients = new ClientDataCollection();

        public ClientDataCollection Clients
        {
            get { return clients; }
        }

        public void AddConnection(ClientData client)
        {
            clients.Add(client);
            ResetConnection(client.ConnectionGUID);
        }

        /// <summary>
        /// The client of a connection, or null; finding it restarts the connection's idle time.
        /// </summary>
        public object FindConnection(Guid connectionGUID)
        {
            ClientData client = clients[connectionGUID];
            if (client != null)
            {
                client.LastConnectionTimer = DateTime.Now;
            }
            return client;
        }

        // False when the connection's managers were let go.
        public bool SaveConnection(Guid connectionGUID)
        {
            ClientData client = clients[connectionGUID];
            return client != null && client.Stub != null;
        }

        // The client gets new managers from the server core.
        public void ResetConnection(Guid connectionGUID)
        {
            ClientData client = clients[connectionGUID];
            RemoveStubConnection(connectionGUID);
            client.Stub = ServerManager.Instance().ServerManagerConnector.GetNewStub(client, ConnectedClientType.Client);
        }

        // The client's managers are let go; the server core no longer lists the client.
        public void RemoveStubConnection(Guid connectionGUID)
        {
            ClientData client = clients[connectionGUID];
            if (client != null && client.Stub != null)
            {
                client.Stub.Dispose();
                client.Stub = null;
            }
        }

        public void RemoveConnection(Guid connectionGUID)
        {
            ClientData client = clients[connectionGUID];
            if (client != null)
            {
                RemoveStubConnection(connectionGUID);
                clients.Remove(connectionGUID);
                client.Dispose();
            }
        }
    }
}
