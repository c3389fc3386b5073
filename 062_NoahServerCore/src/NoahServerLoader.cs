using System;
using System.Threading;
using NoahServerLib;
using NoahServerPublic.Managers;

namespace NoahServerCore
{
    /// <summary>
    /// The connected clients' managers: a client is listed with the connection manager while it
    /// is connected, and the optimizing counter counts the client managers (ManagerIF) alive.
    /// </summary>
    public class NoahServerLoader
    {
        private static NoahServerLoader instance;
        private static readonly object instanceLock = new object();
        private int numberOfOptimizingCounter;

        // Null until the first client connects.
        public static NoahServerLoader Instance
        {
            get { return instance; }
        }

        internal static NoahServerLoader GetOrCreate()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new NoahServerLoader();
                }
                return instance;
            }
        }

        public int NumberOfOptimizingCounter
        {
            get { return numberOfOptimizingCounter; }
        }

        public void AddClient(INoahClient noahClient, ConnectedClientType clientType)
        {
            ConnectionManager.Instance.AddConnection(noahClient, clientType);
        }

        public void RemoveClient(Guid connectionGUID)
        {
            ConnectionManager.Instance.RemoveConnection(connectionGUID);
        }

        public void IncrementNumberOfOptimizingCounter()
        {
            Interlocked.Increment(ref numberOfOptimizingCounter);
        }

        public void DecrementNumberOfOptimizingCounter()
        {
            Interlocked.Decrement(ref numberOfOptimizingCounter);
        }
    }
}
