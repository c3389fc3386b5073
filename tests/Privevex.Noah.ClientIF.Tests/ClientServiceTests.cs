using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Privevex.Noah.ClientIF;
using Xunit;

namespace Privevex.Noah.ClientIF.Tests
{
    /// <summary>
    /// Connect, events and Disconnect over the IPC channel, with the client service's side played by a
    /// second AppDomain that answers the INoahClient calls the connection makes.
    /// </summary>
    public class ClientServiceTests
    {
        public class ServiceSide : MarshalByRefObject
        {
            public static string Calls = "";
            public static IMSCallBack Callback;

            class Answers : RealProxy
            {
                public Answers() : base(typeof(INoahClient)) { }

                public override IMessage Invoke(IMessage msg)
                {
                    IMethodCallMessage m = (IMethodCallMessage)msg;
                    Calls += m.MethodName + ";";
                    object[] outs = (object[])m.Args.Clone();
                    if (m.MethodName == "ConnectNC")
                    {
                        outs[11] = 7;
                        Callback = (IMSCallBack)m.Args[2];
                        NCEventDelegate ev = (NCEventDelegate)m.Args[0];
                        new Thread(() => { Thread.Sleep(200); ev(new NCEventArgs(NCEventType.PatientChanged, 1, 2, 3)); }).Start();
                    }
                    if (m.MethodName == "GetServerProperties")
                        outs[1] = new NoahVersion(4, 2, 0, 1, null);
                    return new ReturnMessage(null, outs, outs.Length, m.LogicalCallContext, m);
                }
            }

            IpcChannel _channel;

            public void Start()
            {
                IDictionary props = new Hashtable();
                props["portName"] = NoahClientConnect.ServerName;
                _channel = new IpcChannel(props, null, new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
                ChannelServices.RegisterChannel(_channel, false);
                NOAHClientIF.Server = (INoahClient)new Answers().GetTransparentProxy();
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(NOAHClientIF), NoahClientConnect.URI, WellKnownObjectMode.Singleton);
            }

            public void Stop()
            {
                ChannelServices.UnregisterChannel(_channel);
            }

            public string Report(bool askCallback)
            {
                return Calls + (askCallback && Callback.CanSwitchPatient() ? "callback" : "");
            }
        }

        class Module : MarshalByRefObject, IMSCallBack
        {
            public bool CanSwitchPatient() { return true; }
            public bool AcceptToDisconnect() { return true; }
        }

        [Fact]
        public void ConnectHandsOnTheCallbackAndEventsCarryTheInstanceID()
        {
            AppDomain service = AppDomain.CreateDomain("NoahClientService", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                ServiceSide side = (ServiceSide)service.CreateInstanceAndUnwrap(typeof(ServiceSide).Assembly.FullName, typeof(ServiceSide).FullName);
                side.Start();
                try
                {
                    INCEventArgs received = null;
                    ManualResetEvent got = new ManualResetEvent(false);
                    int id;
                    NoahClientConnect cc = new NoahClientConnect();
                    cc.Connect(ea => { received = ea; got.Set(); }, NoahAppType.USER5, new Module(), out id);

                    Assert.Equal(7, id);
                    Assert.Equal("4.2.0.1", NoahClientConnect.GetNoahProperties().ServerVersion.ToString());
                    Assert.True(got.WaitOne(5000));
                    Assert.Equal(NCEventType.PatientChanged, received.EventType);
                    Assert.Equal(7, received.InstanceID);

                    Assert.Equal("Connect;ConnectNC;GetServerProperties;callback", side.Report(true));

                    cc.Disconnect(id);
                    Assert.Equal("Connect;ConnectNC;GetServerProperties;Disconnect;", side.Report(false));
                }
                finally
                {
                    side.Stop();
                }
            }
            finally
            {
                AppDomain.Unload(service);
            }
        }
    }
}
