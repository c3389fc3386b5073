// Stand-in for the server's SignalR hub host (an OWIN self-host of SignalR hubs; SignalR's server
// and OWIN are not served). It holds what the server core (062) calls: an event for the clients of
// a hub is made into the JSON message the hub would send and written to the program's log, as no
// hub runs here.
using System;
using Newtonsoft.Json;
using NoahServerPublic.Managers;

namespace OwinScopedSelfHost
{
    public class NoahSignalREventsManager
    {
        public static NoahSignalREventsManager Instance { get; } = new NoahSignalREventsManager();

        public void SendThroughSignalR<T>(CProcessingHandler<T> handler, string hubName, Guid remoteHostId)
        {
            string message = JsonConvert.SerializeObject(handler.Data);
            log4net.l.log.Info("SignalR hub " + hubName + " (remote host " + remoteHostId + "), no hub running: " + message);
        }
    }
}
