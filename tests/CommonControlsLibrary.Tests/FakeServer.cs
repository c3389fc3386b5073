using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;

namespace CommonControlsLibrary.Tests
{
    /// <summary>
    /// The client service as a BusinessAPI sees it: the test answers each data command; every
    /// command sent is kept in Sent.
    /// </summary>
    public class FakeServer : RealProxy
    {
        public readonly List<Noah4SystemCommand> Sent = new List<Noah4SystemCommand>();
        public Func<Noah4SystemCommand, object> Answer = cmd => null;
        public readonly BusinessAPI Api = new BusinessAPI();

        public FakeServer() : base(typeof(INoahClient))
        {
            typeof(BusinessAPI).GetField("m_Client", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Api, GetTransparentProxy());
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = (object[])call.Args.Clone();
            object ret = null;
            if (call.MethodName == "HandleNoahDataWrapper")
            {
                Noah4SystemCommand cmd = (Noah4SystemCommand)args[1];
                lock (Sent)
                    Sent.Add(cmd);
                args[1] = Answer(cmd);
            }
            else if (call.MethodName == "GetManufacturers")
                ret = new NoahDataInterfaces.IManufacturer[0];
            return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
        }
    }
}
