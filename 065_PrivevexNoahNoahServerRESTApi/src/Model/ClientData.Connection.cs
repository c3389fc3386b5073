using System;
using NoahServerLib;

namespace Privevex.Noah.NoahServerRESTApi.Model
{
    /// <summary>
    /// The REST client as the server's connection manager sees it (INoahClient): the server notifies
    /// it through Notify, which hands the event to NotifyEvent (the connection's event queue).
    /// </summary>
    public partial class ClientData
    {
        /// <summary>
        /// Set when the client connects (ServerController.PutConnect).
        /// </summary>
        internal Action<INoahClient, NotifyEventArgs> NotifyEvent;

        /// <summary>
        /// The managers the server core gave this client; null while the connection is cleared.
        /// </summary>
        internal NoahServerCore.NoahServerStub Stub { get; set; }

        public string Name
        {
            get { return ComputerName; }
        }

        public int ClientPid
        {
            get { return RemoteProcessID; }
        }

        public Guid GUID
        {
            get { return ConnectionGUID; }
        }

        /// <summary>
        /// The application-wide call context (api/base/put-static-call-context).
        /// </summary>
        public static object StaticCallContext
        {
            get
            {
                lock (_callContextLockObj)
                {
                    return _callContext;
                }
            }
            set
            {
                lock (_callContextLockObj)
                {
                    _callContext = value;
                }
            }
        }
    }
}
