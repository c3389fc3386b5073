using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using NoahDownLoader;

namespace NoahL
{
    /// <summary>
    /// A small HTTP server: it accepts connections on Port and hands each one to a NoahHttpRequest,
    /// which parses the request and asks OnResponse for the answer.
    /// </summary>
    public class NoahHttpServer
    {
        public int Port = 80;
        private IPAddress address = IPAddress.Any;
        private TcpListener listener;

        public NoahHttpServer()
        {
        }

        public NoahHttpServer(int thePort)
        {
            Port = thePort;
        }

        /// <summary>
        /// Listens at the host and port of url (e.g. "http://+:8092/"; "+" or "*" is every address
        /// of this PC); an empty url keeps the port set before.
        /// </summary>
        public void StartHttp(string url)
        {
            Match match = Regex.Match(url ?? "", @"^\w+://([^:/]+)(?::(\d+))?");
            if (match.Success)
            {
                string host = match.Groups[1].Value;
                address = host == "+" || host == "*" ? IPAddress.Any : Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
                Port = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 80;
            }
            StartHttp();
        }

        public void StartHttp()
        {
            listener = new TcpListener(address, Port);
            listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "NoahHttpServer" }.Start(listener);
        }

        public void StopHttp()
        {
            if (listener != null)
                listener.Stop();
            listener = null;
        }

        private void Listen(object state)
        {
            TcpListener tcpListener = (TcpListener)state;
            try
            {
                while (true)
                {
                    TcpClient client = tcpListener.AcceptTcpClient();
                    new Thread(new NoahHttpRequest(client, this).Process) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (System.ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Fills the response to a request; without an override every request is answered "not found".
        /// </summary>
        public virtual void OnResponse(ref NoahHttpRequestStruct rq, ref NoahHttpResponseStruct rp)
        {
            rp.status = (int)RespState.NOT_FOUND;
        }
    }
}
