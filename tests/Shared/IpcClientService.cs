using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using Privevex.Noah.ClientIF;

namespace SharedTests
{
    /// <summary>
    /// The client service's side of the IPC connection (linked into the test projects that need it):
    /// serves NOAHClientIF at the client service's IPC address, NOAHClientIF.Server being the fake
    /// client the test's subclass makes in the domain it runs in.
    /// </summary>
    public abstract class IpcClientService : MarshalByRefObject
    {
        IpcChannel _channel;

        protected abstract INoahClient Client();

        public void Start()
        {
            IDictionary props = new Hashtable();
            props["portName"] = NoahClientConnect.ServerName;
            _channel = new IpcChannel(props, null, new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(_channel, false);
            NOAHClientIF.Server = Client();
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(NOAHClientIF), NoahClientConnect.URI, WellKnownObjectMode.Singleton);
        }

        public void Stop()
        {
            ChannelServices.UnregisterChannel(_channel);
        }
    }

    /// <summary>
    /// The client service's side started in a second AppDomain; Dispose stops it and unloads the domain.
    /// </summary>
    public sealed class ClientServiceDomain<T> : IDisposable where T : IpcClientService
    {
        readonly AppDomain _domain = AppDomain.CreateDomain("NoahClientService", null, AppDomain.CurrentDomain.SetupInformation);
        public readonly T Side;

        public ClientServiceDomain()
        {
            Side = (T)_domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
            Side.Start();
        }

        public void Dispose()
        {
            Side.Stop();
            AppDomain.Unload(_domain);
        }
    }
}
