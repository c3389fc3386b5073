/*
 * Carries connection settings between remoting domains by reference: a token flag and token
 * string, a retry count, an identity-provider host and port, and a SignalR TCP port. Each property
 * stores its value unchecked, so zero, negative or null values pass through as given.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace NoahServerProxy
{
    public class ConnectParams:MarshalByRefObject
    {
        private bool _getToken;
        private int _serverConnectRetry;
        private string _bpiToken;
        private string _idpServerName;
        private int _idpPort;
        private int _signalRTCPPort;

        /// <summary>
        /// Returning null gives an infinite lease, so the runtime never reclaims this object while
        /// proxies to it are still in use.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        public int SignalRTCPPort
        {
            get { return _signalRTCPPort; }
            set { _signalRTCPPort = value; }
        }

        public bool GetToken
        {
            get { return _getToken; }
            set { _getToken = value; }
        }

        public int ServerConnectRetry
        {
            get { return _serverConnectRetry; }
            set { _serverConnectRetry = value; }
        }

        public string BpiToken
        {
            get { return _bpiToken; }
            set { _bpiToken = value; }
        }

        public string IdPServerName
        {
            get { return _idpServerName; }
            set { _idpServerName = value; }
        }

        public int IdPPortNo
        {
            get { return _idpPort; }
            set { _idpPort = value; }
        }
    }
}
