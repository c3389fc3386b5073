using System;
using System.Collections;
using System.Xml.Serialization;
using Belikov.GenuineChannels.Logbook;
using NoahDataObjects;
using NoahServerLib;
using NoahServerPublic.Utils;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Lifetime;
using NoahServerPublic.Model;
using Belikov.GenuineChannels.GenuineSharedMemory;

namespace NoahServerCore
{
    /// <summary>
    /// What clients reach the server through: published over .NET Remoting as "ServerManagerConnector"
    /// on the TCP port (and bind address) of ServerPrefs. A client connects with GetNewStub and gets
    /// its managers.
    /// </summary>
    public class ServerManagerConnector : MarshalByRefObject, IDisposable, IServerManagerConnector
    {
        public const string ObjectUri = "ServerManagerConnector";

        #region Remoting channels

        private GenuineSharedMemoryChannel memoryChannel;
        private TcpChannel tcpChannel;

        #endregion Remoting channels

        #region Dispose-functionality

        /// <summary>
        /// NoInlining keeps each member as a separate frame in stack traces and for remoting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerManagerConnector()
        {
            SetupRemoting();
        }

        /// <summary>
        /// Registers the TCP channel (binary, full type filter, so clients can hand in their
        /// callback objects) and publishes this connector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupRemoting()
        {
            IDictionary properties = new Hashtable();
            properties["name"] = "NoahServerTcp";
            properties["port"] = ServerPrefs.ServerTCPPort;
            if (!string.IsNullOrEmpty(ServerPrefs.ServerBindAddress))
            {
                properties["bindTo"] = ServerPrefs.ServerBindAddress;
            }
            var serverProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            tcpChannel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider);
            ChannelServices.RegisterChannel(tcpChannel, false);
            RemotingServices.Marshal(this, ObjectUri);
            GenuineEventSource.LogInfo("Server published on TCP port " + ServerPrefs.ServerTCPPort);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// A client connects: it hands in itself (the server notifies it through Notify) and gets
        /// its own managers. It is listed as connected until it releases them. Refused while the
        /// server's managers are not started (no accepted licence).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahServerStub GetNewStub(INoahClient noahClient, ConnectedClientType clientType)
        {
            ServerManager server = ServerManager.Instance();
            if (server.ConnectionManager == null)
            {
                throw new InvalidOperationException("The server's managers are not started.");
            }

            NoahServerLoader.GetOrCreate().AddClient(noahClient, clientType);
            return new NoahServerStub(noahClient, server);
        }

        // The same for a client that knows the server by its contract (NoahServerLib) only.
        INoahServerStub IServerManagerConnector.GetNewStub(INoahClient noahClient, ConnectedClientType clientType)
        {
            return GetNewStub(noahClient, clientType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            InternalDispose(true);
        }

        /// <summary>
        /// Releases the channels only once; _disposed is set even when disposing is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalDispose(Boolean disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (memoryChannel != null)
                    {
                        memoryChannel.Dispose();
                        memoryChannel = null;
                    }
                    if (tcpChannel != null)
                    {
                        RemotingServices.Disconnect(this);
                        tcpChannel.StopListening(null);
                        ChannelServices.UnregisterChannel(tcpChannel);
                        tcpChannel = null;
                    }
                }
            }
            _disposed = true;
        }

        private bool _disposed = false;

        #endregion Dispose-functionality
    }

    /// <summary>
    /// One client's managers; releasing it disconnects the client.
    /// </summary>
    public class NoahServerStub : MarshalByRefObject, INoahServerStub
    {
        private readonly NoahDataManagerIF noahDataManager;
        private readonly NoahEngineDataManagerIF noahEngineDataManager;
        private readonly NoahL.LicenseManagerIF licenseManager;

        internal NoahServerStub(INoahClient noahClient, ServerManager server)
        {
            noahDataManager = new NoahDataManagerIF(noahClient, server.NoahDataManager);
            noahEngineDataManager = new NoahEngineDataManagerIF(noahClient, server.NoahEngineDataManager);
            licenseManager = new NoahL.LicenseManagerIF(noahClient, server.LicenseManager);
            for (int i = 0; i < 3; i++)
            {
                NoahServerLoader.Instance.IncrementNumberOfOptimizingCounter();
            }
            GlobalObjectsManager = server.GlobalObjectsManager;
            NotificationManager = server.NotificationManager;
            LockPatientManager = server.LockPatientManager;
            NoahServerSideManager = server.NoahServerSideManager;
            ServerDataManager = server.ServerDataManager;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public INoahDataManager NoahDataManager { get { return noahDataManager; } }
        public INoahEngineDataManager NoahEngineDataManager { get { return noahEngineDataManager; } }
        public INoahLicenseManager LicensenManager { get { return licenseManager; } }
        public IGlobalObjectsManager GlobalObjectsManager { get; private set; }
        public INotificationManager NotificationManager { get; private set; }
        public ILockPatientManager LockPatientManager { get; private set; }
        public INoahServerSideManager NoahServerSideManager { get; private set; }
        public IServerDataManager ServerDataManager { get; private set; }

        public void Dispose()
        {
            noahDataManager.Dispose();
            noahEngineDataManager.Dispose();
            licenseManager.Dispose();
        }
    }
}
