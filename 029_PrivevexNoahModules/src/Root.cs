/*
 * Holds the module's single connection to the NOAH client and the state tied to it. Initialize
 * runs under a static lock. It stores the module's event handler, module id and wrapped callback,
 * then connects once as a CLIENT application. The connection is given an EventDelegator, which
 * forwards each client event to the handler stored on Global.Root. Dispose takes the same lock,
 * clears the handler and the cached setting, and disconnects, which resets the client, connection
 * and instance id. EditOldActions is asked of the server on first read and cached until Dispose or
 * an explicit set.
 */
using System;
using Privevex.Noah.ClientIF;
using log4net;
using System.Reflection;
using Privevex.Utility;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels;
using System.Security.Permissions;
using IMCLauncher;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Modules
{
    internal partial class Root : IDisposable
    {
        private readonly string _ens = EngineTypeServer.ToString();
        private readonly string _lns = LogTypeServer.ToString();
        /// <summary>
        /// Null when Initialize receives no callback; otherwise it holds the wrapper that is passed
        /// to the client on connect.
        /// </summary>
        private IMSCallBack _callback = null;
        private int _instanceId = 0;

        internal INoahClient NoahClientInstance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _noahClientInstance;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _noahClientInstance = value;
            }
        }
        
        internal int ModuleId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _moduleId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _moduleId = value; }
        }
        internal bool Initialized
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _initialized; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _initialized = value; }
        }
        /// <summary>
        /// Null means "not read yet". Dispose resets it to null, so the first read after
        /// reconnecting asks the server again.
        /// </summary>
        private bool? _editOldActions = null;

        /// <summary>
        /// A missing or non-bool server value counts as true, because "as bool?" yields null and ??
        /// supplies true. The first read needs a connected client, since NoahClientInstance is null
        /// before Initialize and after Dispose.
        /// </summary>
        internal bool EditOldActions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The server-wide setting (a business system switches it), read once.
                if (_editOldActions == null)
                    _editOldActions = (NoahClientInstance.GetGlobalClientSettings(InstanceId, "EditOldActionsAllowed") as bool?) ?? true;
                return _editOldActions.Value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting this overrides the cached value without contacting the server, and a
                // later Dispose discards the override.
                _editOldActions = value;
            }
        }
        internal NoahProperties NoahProperties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _noahProperties; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _noahProperties = value; }
        }
        internal RootEventHandler _moduleAPICallBack = null;
        private NoahProperties _noahProperties;
        internal int InstanceId { [MethodImpl(MethodImplOptions.NoInlining)] get { return _instanceId; } }

        /// <summary>
        /// Both locks are static, so Initialize and Dispose on any Root instance exclude one
        /// another.
        /// </summary>
        private static readonly object _syncRoot = new object();
        internal object SyncRoot { [MethodImpl(MethodImplOptions.NoInlining)] get { return _syncRoot; } }
        private static readonly object _syncConnection = new object();

        internal object SyncConnection { [MethodImpl(MethodImplOptions.NoInlining)] get { return _syncConnection; } }
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseRemoting()
        {
            // The flag is cleared before disconnecting, so a second call does nothing even if
            // Disconnect throws. The finally block clears the client, connection and instance id
            // in either case.
            if (!_remotingInitialized)
                return;
            _remotingInitialized = false;
            try
            {
                _noahClientRemotingConnection.Disconnect(_instanceId);
            }
            finally
            {
                _noahClientInstance = null;
                _noahClientRemotingConnection = null;
                _instanceId = 0;
            }
        }

        private bool _remotingInitialized = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DisconnectEventHandler(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        private NoahClientConnect _noahClientRemotingConnection = null;
        private EventDelegator _eventDelegator = null;
        internal static object NoahClientAccessLocker = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetUpRemoting()
        {
            // Connects only once. A repeated Initialize overwrites the handler, module id and
            // callback field, but the new callback is not given to the existing connection.
            if (_remotingInitialized)
                return;
            // The module connects as an application of the NOAH client; its events come through the
            // delegator, the client's questions (switch patient, disconnect) through the callback.
            _eventDelegator = new EventDelegator();
            _noahClientRemotingConnection = new NoahClientConnect();
            // The instance id returned here is the one CloseRemoting later disconnects.
            _noahClientInstance = _noahClientRemotingConnection.Connect(_eventDelegator.NoahClientEventHandler, NoahAppType.CLIENT, _callback, out _instanceId);
            _noahProperties = NoahClientConnect.GetNoahProperties();
            _remotingInitialized = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Initialize(RootEventHandler eventHandler, int moduleId, ICallbackHandler callback)
        {
            lock (_syncConnection)
            {
                _moduleAPICallBack = eventHandler;
                ModuleId = moduleId;
                // The caller's handler is wrapped in a CallbackHandler before it is passed to the
                // client, and a null handler stays null.
                _callback = callback == null ? null : new CallbackHandler(callback);
                SetUpRemoting();
                // Set only after SetUpRemoting returns. If connecting throws, the lock is released
                // with Initialized still false, while the handler and module id are already
                // stored.
                Initialized = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            lock (_syncConnection)
            {
                // Cleared first, so no event is forwarded to the module once disconnecting starts.
                Initialized = false;
                _moduleAPICallBack = null;
                _editOldActions = null;
                CloseRemoting();
            }
        }

        private INoahClient _noahClientInstance;
        private int _moduleId;
        private bool _initialized = false;

        internal class EventDelegator : MarshalByRefObject
        {
            #region constants
            /// <summary>
            /// Engine type server
            /// </summary>
            private readonly string _ens = EngineTypeServer.ToString();
            /// <summary>
            /// Log type server
            /// </summary>
            private readonly string _lns = LogTypeServer.ToString();
            #endregion

            #region contructors

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EventDelegator()
            {
            }

            #endregion

            /// <summary>
            /// Returning null gives this remoted object an unlimited lease, so the client can keep
            /// calling it for the life of the connection.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override object InitializeLifetimeService()
            {
                return null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void NoahClientEventHandler(INCEventArgs args)
            {
                // The handler is read from Global.Root rather than from the Root that created this
                // delegator. It is copied to a local first, so a Dispose that clears the field
                // between the check and the call cannot cause a call through null.
                RootEventHandler handler = Global.Root._moduleAPICallBack;
                if (handler != null)
                    handler(args);
            }
        }
    }
}
