using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using MigrateToNoah4_4PrintCfg;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using SharedTests;
using Xunit;

namespace MigrateToNoah4_4PrintCfg.Tests
{
    /// <summary>
    /// The tool's job, run as "MigrateToNoah4_4PrintCfg /quiet /nologging": the 4.3.6 print
    /// configuration the test writes into the client service's configuration scope moves to the
    /// manufacturer data. The client service's side is a second AppDomain answering over IPC.
    /// </summary>
    public class MigrateTests
    {
        public class ServiceSide : IpcClientService
        {
            public static string Calls = "";
            public static string OldConfiguration;

            class Answers : RealProxy
            {
                public Answers() : base(typeof(INoahClient)) { }

                public override IMessage Invoke(IMessage msg)
                {
                    IMethodCallMessage m = (IMethodCallMessage)msg;
                    object[] outs = (object[])m.Args.Clone();
                    if (m.MethodName == "ConnectNC")
                        outs[11] = 3;
                    if (m.MethodName == "HandleNoahDataWrapper")
                    {
                        Noah4SystemCommand cmd = (Noah4SystemCommand)m.Args[1];
                        string scope = ((Noah4ConfigurationDataByPropertyValue)cmd.Data).Scope;
                        if (cmd.Command == Noah4SystemCommandEnum.GetAllConfigurationDataByScope)
                            outs[1] = scope == "NoahInternalComponent/Noah4GUI"
                                ? new[] { new Noah4ConfigurationDataByPropertyValue { Scope = scope, Property = "PrintConfiguration", Value = OldConfiguration } }
                                : new Noah4ConfigurationDataByPropertyValue[0];
                        else
                            Calls += cmd.Command + " " + scope + ";";
                    }
                    if (m.MethodName == "PutManufacturerSetup")
                    {
                        foreach (IManufacturerSetup s in (IManufacturerSetup[])m.Args[1])
                            Calls += "Put " + s.ManufacturerID + " " + s.Key + " " + Encoding.UTF8.GetString(s.Data) + ";";
                    }
                    return new ReturnMessage(null, outs, outs.Length, m.LogicalCallContext, m);
                }
            }

            protected override INoahClient Client()
            {
                return (INoahClient)new Answers().GetTransparentProxy();
            }

            public void Answer(string oldConfiguration)
            {
                OldConfiguration = oldConfiguration;
            }

            public string Report()
            {
                return Calls;
            }
        }

        [Fact]
        public void ThePrintConfigurationOfAComponentMovesToItsManufacturerData()
        {
            using (var service = new ClientServiceDomain<ServiceSide>())
            {
                service.Side.Answer(Convert.ToBase64String(Encoding.UTF8.GetBytes("<PrintConfigurationData><HeadLine1>Clinic</HeadLine1></PrintConfigurationData>")));
                typeof(PrintManufacturerDataAccess).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "/quiet", "/nologging" } });

                Assert.Equal("Put 1 PrintConfiguration/Noah4GUI/Default <PrintConfigurationData><HeadLine1>Clinic</HeadLine1></PrintConfigurationData>;"
                    + "DeleteConfigurationDatabyScope NoahInternalComponent/Noah4GUI;", service.Side.Report());
            }
        }
    }
}
