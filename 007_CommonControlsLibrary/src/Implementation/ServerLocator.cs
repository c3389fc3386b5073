using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// A Noah server that answered the locator: "hostname;version;tcpport".
    /// </summary>
    public class NoahServerInfo
    {
        public string HostName { get; set; }
        public string Version { get; set; }
        public string Port { get; set; }

        public override string ToString()
        {
            return HostName + " (" + Version + ")";
        }
    }

    /// <summary>
    /// Looks for Noah servers: one datagram to the servers' broadcast port, then every answer that
    /// comes within the wait, one entry per host.
    /// </summary>
    public static class ServerLocator
    {
        public static List<NoahServerInfo> Find(IPAddress address, int port, int waitMilliseconds)
        {
            var servers = new List<NoahServerInfo>();
            using (var udp = new UdpClient())
            {
                udp.EnableBroadcast = true;
                udp.Send(new byte[] { 0 }, 1, new IPEndPoint(address, port));
                DateTime end = DateTime.Now.AddMilliseconds(waitMilliseconds);
                for (TimeSpan left = end - DateTime.Now; left > TimeSpan.Zero; left = end - DateTime.Now)
                {
                    udp.Client.ReceiveTimeout = Math.Max(1, (int)left.TotalMilliseconds);
                    IPEndPoint sender = null;
                    byte[] answer;
                    try
                    {
                        answer = udp.Receive(ref sender);
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                    string[] parts = Encoding.UTF8.GetString(answer).Split(';');
                    if (parts.Length == 3 && !servers.Exists(s => string.Equals(s.HostName, parts[0], StringComparison.OrdinalIgnoreCase)))
                        servers.Add(new NoahServerInfo { HostName = parts[0], Version = parts[1], Port = parts[2] });
                }
            }
            return servers;
        }
    }
}
