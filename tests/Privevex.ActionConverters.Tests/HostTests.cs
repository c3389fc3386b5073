using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CommonUtil;
using CoreHelper;
using Privevex.Noah.ActionConverters;
using Privevex.Noah.ClientIF;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.NoahSettings;
using SharedTests;
using Xunit;

namespace Privevex.ActionConverters.Tests
{
    /// <summary>
    /// 008's converter host with 037's assembly (beside CommonUtil, as it is installed), the
    /// conversions through ActionConvert and 013's ServerActionConverter, and 047's installer.
    /// </summary>
    public class HostTests
    {
        private static readonly Tuple<short, short, short, bool> Rem200To500 = Tuple.Create((short)3, (short)200, (short)500, false);

        [Fact]
        public void TheHostLoadsTheConverterAssemblyListsItsConvertersAndConverts()
        {
            List<Tuple<short, short, short, bool>> converters = ActionConverterHost.Instance.GetActionConverterInf();
            Assert.Equal(48, converters.Count);
            Assert.Contains(Rem200To500, converters);
            Assert.Contains(Tuple.Create((short)1, (short)502, (short)500, false), converters);

            byte[] blob = ConverterTests.Rem200Blob();
            byte[] xml = new ConvertAction().ConvertData(3, 200, 500, blob);
            Assert.Equal(xml, ActionConverterHost.Instance.ConvertData(3, 200, 500, blob));
            // An exception of the converter comes back wrapped.
            Assert.Throws<TargetInvocationException>(() => ActionConverterHost.Instance.ConvertData(2, 100, 500, blob));
        }

        [Fact]
        public void ActionConvertPicksTheConverterOfTheDataTypeAndDirection()
        {
            Assert.Equal(48, ActionConvert.GetActionConverters(true).Count);
            Assert.Equal(500, ActionConvert.ConvertionToXMLExists(3));
            Assert.Equal(0, ActionConvert.ConvertionToXMLExists(2));

            // HIT (5) is listed with 200 to 500 before REM (3): the REM converter must still be used.
            byte[] blob = ConverterTests.Rem200Blob();
            var types = new List<CDataType> { new CDataType { Code = 3, Formats = new short[] { 500, 200 } } };
            Assert.Equal(new ConvertAction().ConvertData(3, 200, 500, blob), ActionConvert.Convert(types, 3, 200, 500, blob));

            // A converter that fails gives an exception naming the type and format.
            types.Add(new CDataType { Code = 4, Formats = new short[] { 200, 500 } });
            Exception e = Assert.Throws<Exception>(() => ActionConvert.Convert(types, 4, 500, 200, new byte[] { 1, 2 }));
            Assert.Contains("DataType: 4, dataformat: 500", e.Message);
        }

        [Fact]
        public void TheServerConvertsToXmlAndBack()
        {
            ServerActionConverter.SetDataTypes(new List<CDataType>
            {
                new CDataType { Code = 3, Formats = new short[] { 500, 200 } },
            });
            byte[] blob = ConverterTests.Rem200Blob();
            short xmlFormat = ServerActionConverter.ConvertionToXMLExists(3);
            byte[] xml = ServerActionConverter.Convert(3, 200, xmlFormat, blob);
            Assert.Equal(500, xmlFormat);
            Assert.Equal(new ConvertAction().ConvertData(3, 200, 500, blob), xml);
            Assert.Contains(ServerActionConverter.Converters, c => c.DataType == 3 && c.FromDataFmt == 500 && c.ToDataFmt == 200 && !c.isCOMConverter);

            ServerActionConverter.SetDataTypes(new List<CDataType> { new CDataType { Code = 3, Formats = new short[] { 200, 500 } } });
            Assert.Equal(blob, ServerActionConverter.Convert(3, 500, 200, xml));
        }

        [Fact]
        public void TheInstallerRegistersEachConverterWithTheClient()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ActionConverters.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SettingsXML.MachineSettingsFile = Path.Combine(dir, "MachineSettings.xml");
            SettingsXML.UserSettingsFile = Path.Combine(dir, "UserSettings.xml");
            var service = new ClientServiceDomain<ClientSide>();
            try
            {
                string converterPath = typeof(ConvertAction).Assembly.Location;

                Assembly.Load("NoahConfig").GetType("NoahConfig.NoahActionConverterInstaller")
                    .GetMethod("install", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { converterPath });

                List<string> registered = service.Side.Registered();
                Assert.Equal(48, registered.Count);
                Assert.Contains("ALL " + converterPath + " 3 200 500 False", registered);
            }
            finally
            {
                service.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>
    /// The client service's side of the IPC connection, in its own domain: a client that records
    /// the action converters registered with it.
    /// </summary>
    public class ClientSide : IpcClientService
    {
        private readonly Recorder recorder = new Recorder();

        protected override INoahClient Client()
        {
            return (INoahClient)recorder.GetTransparentProxy();
        }

        public List<string> Registered()
        {
            return recorder.Registered;
        }

        private class Recorder : RealProxy
        {
            public readonly List<string> Registered = new List<string>();

            public Recorder() : base(typeof(INoahClient)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object[] args = call.Args;
                if (call.MethodName == "ConnectNC")
                    args[args.Length - 1] = 1;
                else if (call.MethodName == "RegisterActionConverter")
                    Registered.Add(string.Join(" ", args.Skip(1)));
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }
    }
}
