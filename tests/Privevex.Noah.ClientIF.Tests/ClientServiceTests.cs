using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Privevex.Noah.ClientIF;
using SharedTests;
using Xunit;

namespace Privevex.Noah.ClientIF.Tests
{
    /// <summary>
    /// Connect, events and Disconnect over the IPC channel, with the client service's side played by a
    /// second AppDomain that answers the INoahClient calls the connection makes.
    /// </summary>
    public class ClientServiceTests
    {
        public class ServiceSide : IpcClientService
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

            protected override INoahClient Client()
            {
                return (INoahClient)new Answers().GetTransparentProxy();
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
            using (var service = new ClientServiceDomain<ServiceSide>())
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

                Assert.Equal("Connect;ConnectNC;GetServerProperties;callback", service.Side.Report(true));

                cc.Disconnect(id);
                Assert.Equal("Connect;ConnectNC;GetServerProperties;Disconnect;", service.Side.Report(false));
            }
        }
    }
}
