using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using SharedTests;
using Xunit;

namespace Privevex.Noah.BusinessAPI.Tests
{
    /// <summary>
    /// A business system's connection as the applications make it: Initialize, a data command
    /// through HandleNoahDataWrapper, the current patient, a client event, Dispose. The client
    /// service's side is a second AppDomain answering the INoahClient calls over IPC.
    /// </summary>
    public class BusinessAPIConnectionTests
    {
        [Serializable]
        public class OpenPatient : IPatient
        {
            public int PatientID { get { return 5; } }
            public string PatientNo { get { return "P5"; } }
            public string FirstName { get { return "Anna"; } }
            public string LastName { get { return "Berg"; } }
            public List<ISession> Sessions(int InstanceID) { return new List<ISession>(); }
        }

        public class ServiceSide : IpcClientService
        {
            public static string Calls = "";

            class Answers : RealProxy
            {
                public Answers() : base(typeof(INoahClient)) { }

                public override IMessage Invoke(IMessage msg)
                {
                    IMethodCallMessage m = (IMethodCallMessage)msg;
                    Calls += m.MethodName + ";";
                    object[] outs = (object[])m.Args.Clone();
                    object ret = null;
                    if (m.MethodName == "ConnectNC")
                    {
                        outs[11] = 3;
                        NCEventDelegate ev = (NCEventDelegate)m.Args[0];
                        new Thread(() => { Thread.Sleep(200); ev(new NCEventArgs(NCEventType.ActionAdded, 11, 12, 5)); }).Start();
                    }
                    if (m.MethodName == "GetServerProperties")
                        outs[1] = new NoahVersion(4, 2, 0, 1, null);
                    if (m.MethodName == "GetCurrentPatient")
                        ret = new OpenPatient();
                    if (m.MethodName == "GetModules")
                        ret = new List<IModule> { new ModuleRecord { ModuleId = 7, PrintHandler = "Print.exe", ModuleAliases = new List<IManufacModulIds> { new DataDescrRecord { ManufactId = 12, ModulId = 8 } } } };
                    if (m.MethodName == "HandleNoahDataWrapper")
                    {
                        Noah4SystemCommand cmd = (Noah4SystemCommand)m.Args[1];
                        if (cmd.Command == Noah4SystemCommandEnum.GetPatient)
                            outs[1] = new Noah4Patient { ID = (int)cmd.Data, MiddleName = "Maria", BirthDate = new DateTime(1950, 3, 4) };
                    }
                    return new ReturnMessage(ret, outs, outs.Length, m.LogicalCallContext, m);
                }
            }

            protected override INoahClient Client()
            {
                return (INoahClient)new Answers().GetTransparentProxy();
            }

            public string Report()
            {
                return Calls;
            }
        }

        [Fact]
        public void InitializeSendsDataCommandsReadsThePatientAndPassesEventsOn()
        {
            using (var service = new ClientServiceDomain<ServiceSide>())
            {
                IBusinessAPIEventArg received = null;
                ManualResetEvent got = new ManualResetEvent(false);
                BusinessAPI api = new BusinessAPI();
                api.BusinessAPIEvent += a => { received = a; got.Set(); };
                api.Initialize(null, NoahAppType.USER5);

                Patient p = api.CurrentPatient;
                Assert.Equal(5, p.Id);
                Assert.Equal("Anna", p.FirstName);
                Assert.Equal("Maria", p.MiddleName);
                Assert.Equal(new DateTime(1950, 3, 4), p.BirthDate);

                Assert.True(got.WaitOne(5000));
                Assert.Equal(BusinessAPI.NOAHEventType.MetaDataInserted, received.EventType);
                Assert.Equal(5, received.PatientId);
                Assert.Equal(11, received.ActionId);

                // The modules with the print handler and aliases they registered.
                Assert.Equal("Print.exe", api.Modules.Single().PrintHandler);
                ModuleAlias alias = api.ModuleAliases.Single();
                Assert.Equal(new[] { 7, 8 }, new[] { alias.ModuleID, alias.CanReplaceModuleID });

                api.Dispose();
                Assert.Equal("Connect;ConnectNC;GetServerProperties;GetCurrentPatient;HandleNoahDataWrapper;GetModules;GetModules;Disconnect;", service.Side.Report());
            }
        }
    }
}
