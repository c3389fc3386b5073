using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Runtime.Remoting.Lifetime;
using NoahDataInterfaces;
using CoreUtil;
using NoahLib;
using NoahServerLib;
using NoahDataObjects;
using TorreRex;


namespace NoahServerCore
{
    /// <summary>
    /// 모든 클라이언트에게 제공되는 ManagerIF(클라이언트가 서버로 respone되는 기능)
    /// </summary>
    public class ManagerIF : MarshalByRefObject, ICallerInfo, IDisposable{
        /// <summary>
        /// Stays null when the parameterless constructor is used; the ICallerInfo members
        /// dereference it, so they need the client constructor.
        /// </summary>
        protected INoahClient noahClient = null;

        // The client's GUID as it connected: disposal drops the connection by it, also when the
        // client has gone and can no longer be asked.
        private Guid connectionGUID;

        #region Constructor

        private bool disposed = false;
        public void Dispose()
        {
            InternalDispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once per instance: it unregisters this client's GUID from the loader and decrements
        /// the optimizing counter, and the disposed flag stops a second call from decrementing
        /// again.
        /// </summary>
        protected virtual void InternalDispose(bool disposing)
        {
            if (disposed)
                return;

            // With no loader instance, only the flag is set and nothing is unregistered.
            NoahServerLoader loader = NoahServerLoader.Instance;
            if (loader != null)
            {
                NConsole.WriteDebug(11001);
                loader.RemoveClient(connectionGUID);
                NConsole.WriteDebug(11002);
                NConsole.WriteDebug(11003);
                loader.DecrementNumberOfOptimizingCounter();
                NConsole.WriteDebug(11004);
            }
          
            disposed = true;
        }

        public ManagerIF()
        {
        }

        public ManagerIF(INoahClient noahClient)
        {
            this.noahClient = noahClient;
            connectionGUID = noahClient.GUID;
        }
        #endregion

        #region ICallerInfo Members
        public string Name
        {
            get
            {
                return noahClient.Name;
            }
        }

        public string IPAddress
        {
            get
            {
                return noahClient.IPAddress;
            }
        }

        public int ClientPid
        {
            get
            {
                return noahClient.ClientPid;
            }
        }

        public Guid ConnectionGUID
        {
            get
            {
                return noahClient.GUID;
            }
        }

        public string ClientVersion
        {
            get
            {
                return noahClient.ClientVersion;
            }
        }
        #endregion

        #region InitializeLifetimeService

        /// <summary>
        /// Returning null gives this remoted object an infinite lease, so remoting never collects
        /// it while clients still hold references.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion
    }
}
