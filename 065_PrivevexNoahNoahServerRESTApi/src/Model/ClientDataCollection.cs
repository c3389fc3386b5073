using System;
using System.Collections.Generic;
using System.Linq;

namespace Privevex.Noah.NoahServerRESTApi.Model
{
    /// <summary>
    /// The REST clients by connection guid; the indexer gives null for an unknown guid.
    /// </summary>
    public class ClientDataCollection
    {
        private readonly Dictionary<Guid, ClientData> clients = new Dictionary<Guid, ClientData>();

        public ClientData this[Guid connectionGUID]
        {
            get
            {
                lock (clients)
                {
                    ClientData client;
                    return clients.TryGetValue(connectionGUID, out client) ? client : null;
                }
            }
        }

        public void Add(ClientData client)
        {
            lock (clients)
            {
                clients[client.ConnectionGUID] = client;
            }
        }

        public void Remove(Guid connectionGUID)
        {
            lock (clients)
            {
                clients.Remove(connectionGUID);
            }
        }

        public List<ClientData> ToList()
        {
            lock (clients)
            {
                return clients.Values.ToList();
            }
        }
    }
}
