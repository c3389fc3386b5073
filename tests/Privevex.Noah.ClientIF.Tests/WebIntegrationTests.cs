using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using log4net.Appender;
using Privevex.Noah.NoahWebIntegrationGUIStart;
using Xunit;

namespace Privevex.Noah.ClientIF.Tests
{
    /// <summary>
    /// NoahWebIntegrationGUIStart answers only callers on this machine. Mono's WCF reports no caller
    /// address, so the test gives each request the address .NET's HTTP transport would report.
    /// </summary>
    public class WebIntegrationTests
    {
        class CallerAddress : IEndpointBehavior, IDispatchMessageInspector
        {
            public string Address;
            public void AddBindingParameters(ServiceEndpoint e, BindingParameterCollection p) { }
            public void ApplyClientBehavior(ServiceEndpoint e, ClientRuntime c) { }
            public void ApplyDispatchBehavior(ServiceEndpoint e, EndpointDispatcher d) { d.DispatchRuntime.MessageInspectors.Add(this); }
            public void Validate(ServiceEndpoint e) { }
            public void BeforeSendReply(ref Message reply, object state) { }
            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext context)
            {
                request.Properties[RemoteEndpointMessageProperty.Name] = new RemoteEndpointMessageProperty(Address, 50000);
                return null;
            }
        }

        [Fact]
        public void OnlyLocalCallersReachTheNoahClient()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            MemoryAppender log = new MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log);
            CallerAddress caller = new CallerAddress();
            WebServiceHost host = new WebServiceHost(typeof(NoahWSIGUIStart), new Uri("http://localhost:" + port + "/"));
            host.AddServiceEndpoint(typeof(INoahWSIGUIStart), new WebHttpBinding(), "").Behaviors.Add(caller);
            host.Open();
            try
            {
                using (WebClient wc = new WebClient())
                {
                    caller.Address = "192.0.2.7";
                    Assert.Equal("{\"IsStarted\":false}", wc.DownloadString("http://localhost:" + port + "/noah4"));
                    string[] refused = log.GetEvents().Select(e => e.RenderedMessage).ToArray();
                    Assert.Contains(refused, m => m.Contains("Outside calls to this service is not allowed"));
                    Assert.DoesNotContain(refused, m => m.Contains("GetNoahClientConnection"));

                    log.Clear();
                    caller.Address = "127.0.0.1";
                    Assert.Equal("{\"IsStarted\":false}", wc.DownloadString("http://localhost:" + port + "/noah4"));
                    string[] local = log.GetEvents().Select(e => e.RenderedMessage).ToArray();
                    Assert.DoesNotContain(local, m => m.Contains("Outside calls"));
                    // With no NOAH client service here the connection attempt fails and is logged.
                    Assert.Contains(local, m => m.StartsWith("NoahAPIConnection.GetNoahClientConnection"));
                }
            }
            finally
            {
                host.Close();
                log4net.LogManager.GetRepository().ResetConfiguration();
            }
        }
    }
}
