/*
 * Holds the server host, TCP port and connect-retry count as a remotable settings object. Values
 * are stored exactly as assigned, without range or null checks.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using NoahDataInterfaces;
using log4net;

namespace NoahServerProxy
{
    public class RESTCommEnabledParams:MarshalByRefObject
    {
        private String _serverName;
        private int _serverTCPPort;
        private int _serverConnectRetry;

        /// <summary>
        /// A null lease keeps this object alive for remote callers until its application domain
        /// unloads.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        public String ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }

        public int ServerTCPPort
        {
            get { return _serverTCPPort; }
            set { _serverTCPPort = value; }
        }

        public int ServerConnectRetry
        {
            get { return _serverConnectRetry; }
            set { _serverConnectRetry = value; }
        }

    }//End of RESTCommEnabledParams
}//End of NoahServerProxy
