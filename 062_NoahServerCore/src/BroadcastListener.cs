using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NoahLib;
using NoahServerLib;
using NoahServerPublic;

namespace NoahServerCore
{
    /// <summary>
    /// Answers the clients that look for a server: any datagram on the broadcast port gets the
    /// reply "hostname;version;tcpport" (UTF-8) at its sender. It listens on the server's bind
    /// address (ServerPrefs), else on every address.
    /// </summary>
    public class BroadcastListener : IDisposable
    {
        private readonly UdpClient udpClient;
        private readonly Thread listenThread;
        private volatile bool disposed;

        public BroadcastListener(int port)
        {
            IPAddress address = string.IsNullOrEmpty(ServerPrefs.ServerBindAddress) ? IPAddress.Any : IPAddress.Parse(ServerPrefs.ServerBindAddress);
            udpClient = new UdpClient(new IPEndPoint(address, port));
            listenThread = new Thread(Listen) { IsBackground = true, Name = "BroadcastListener" };
            listenThread.Start();
        }

        // The answer a client gets: where and which server this is.
        public static string Reply
        {
            get { return Dns.GetHostName() + ";" + NoahServerVersion.Versions + ";" + ServerPrefs.ServerTCPPort; }
        }

        private void Listen()
        {
            while (!disposed)
            {
                try
                {
                    IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    udpClient.Receive(ref sender);
                    byte[] reply = Encoding.UTF8.GetBytes(Reply);
                    udpClient.Send(reply, reply.Length, sender);
                }
                catch (Exception ex)
                {
                    if (!disposed)
                    {
                        LogHandler.LogError("BroadcastListener: ", ex);
                    }
                }
            }
        }

        // True while the socket is open and the listening thread runs.
        public bool CheckSocketListeners()
        {
            return !disposed && udpClient.Client != null && udpClient.Client.IsBound && listenThread.IsAlive;
        }

        public void Dispose()
        {
            disposed = true;
            udpClient.Close();
        }
    }
}
