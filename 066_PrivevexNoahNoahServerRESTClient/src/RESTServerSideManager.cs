using NoahServerLib;
using System.Collections.Generic;

namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// Server side manager implementation that can talk to a Noah server via REST.
    /// </summary>
    class RESTServerSideManager : INoahServerSideManager
    {
        #region Private fields
        private RESTClientShim shim;
        #endregion

        #region Ctor

        /// <summary>
        /// Create the REST server side manager
        /// </summary>
        /// <param name="shim">A reference to the REST client shim class that contains lower level
        /// functions such as REST invocation and SignalR setup code.</param>
        public RESTServerSideManager(RESTClientShim shim)
        {
            this.shim = shim;
        }
        #endregion

        /// <summary>
        /// Lock the server. This is needed to prevent more than 1 administrators from modifying the
        /// server's configuration at the same time which can corrupt the configuration.
        /// </summary>
        /// <param name="lockMessage">This message is displayed if another administrator tries to lock the
        /// currently locked server.</param>
        /// <returns>true if server was locked. Otherwise false</returns>
        public bool LockServer(string lockMessage)
        {
            // The lock flag travels in the route, since bool concatenates as "True" or "False"
            // (Resources.LockServer + "True"). The lock message is sent as the body.
            return shim.Client.Post<bool, string>(Resources.LockServer + true, lockMessage);
        }

        /// <summary>
        /// Unlock the server after administration is done
        /// </summary>
        /// <returns>true if successful. Otherwise false</returns>
        public bool UnlockServer()
        {
            // Unlocking uses the same route ending in "False" and sends no message body.
            return shim.Client.Post<bool, string>(Resources.LockServer + false, null);
        }

        /// <summary>
        /// Check if server is locked
        /// </summary>
        /// <param name="message">If server is locked then this contains the lock message. See LockServer
        /// function for more information.</param>
        public bool IsServerLocked(out string message)
        {
            // Lock flag and message come from one response. The out message is set from it whether
            // or not the server is locked.
            var state = shim.Client.GetAsync<NoahServerRESTModel.Responses.GetServerLockResponse>(Resources.IsServerLocked);
            message = state.Message;
            return state.Locked;
        }

        /// <summary>
        /// NoahDataObject instances are wrapped in their own class. It can be sent back to the client
        /// who can decide what to do with it.
        /// </summary>
        public void HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper)
        {
            // The wrapper crosses the wire as a base64 BinaryFormatter string, so its runtime type
            // must be serializable.
            string wrapper = Helpers.ObjectSerializer.ObjectToString(noahDataObjectWrapper);
            // Whatever the server posts back replaces the caller's reference through ref, even
            // when it differs from what was sent.
            noahDataObjectWrapper = shim.Client.Post<object>(Resources.HandleNoahDataObjectWrapper, que => wrapper);
        }

        /// <summary>
        /// Gets a subset of the connected client information from the current clients connected
        /// to this server instance
        /// </summary>
        public List<ConnectedClientInfo> GetConnectedClientInfos()
        {
            // Needs an AutoMapper map from the REST model's ConnectedClientInfo to the library's
            // type, configured before this call. Without it, Map throws.
            return AutoMapper.Mapper.Map<List<ConnectedClientInfo>>(shim.Client.GetAsync<NoahServerRESTModel.ConnectedClientInfo[]>(Resources.ConnectedClients));
        }

        /// <summary>
        /// Enable or disable broadcasting of client's pref changes to all other clients (push notification)
        /// </summary>
        public bool BroadcastEnable
        {
            get
            {
                // Each read is a server round trip; the value is never cached here.
                return shim.Client.GetAsync<bool>(Resources.BroadcastEnabled);
            }
            set
            {
                // The setter uses a separate resource with the flag in the route, e.g.
                // Resources.PutBroadcastEnabled + "False".
                shim.Client.PutAsync(Resources.PutBroadcastEnabled + value);
            }
        }

        /// <summary>
        /// Restart INet and/or local mobile services
        /// </summary>
        /// <param name="INet">If true then INet service will be restarted</param>
        /// <param name="local">If true then local service will be restarted</param>
        public void RestartMobileServices(bool INet, bool local)
        {
            // The shim owns the service calls; this manager only forwards the flags unchanged.
            shim.RestartMobileServices(INet, local);
        }

        /// <summary>
        /// Start or stop INet/Local mobile services
        /// </summary>
        /// <param name="INetStart">If true then the INet service will be started and if false it will
        /// be stopped. If null then the INet service will not be started or stopped</param>
        /// <param name="localStart">If true then the local service will be started and if false it will
        /// be stopped. If null then the local service will not be started or stopped</param>
        public void SetMobileServicesRunningState(bool? INetStart, bool? localStart)
        {
            shim.SetMobileServicesRunningState(INetStart, localStart);
        }

        /// <summary>
        /// Get the running state of INet/Local mobile services
        /// </summary>
        /// <param name="INETRunning">If true then the INet service will is running</param>
        /// <param name="localRunning">If true then the local service will is running</param>
        public void GetMobileServicesRunningState(out bool INETRunning, out bool localRunning)
        {
            shim.GetMobileServicesRunningState(out INETRunning, out localRunning);
        }
    }
}
