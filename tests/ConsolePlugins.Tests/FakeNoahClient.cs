using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;

namespace ConsolePlugins.Tests
{
    /// <summary>
    /// The NOAH client a BusinessAPI talks to, answered in this process: system commands by the
    /// test's function, global settings from a dictionary; every command sent is kept.
    /// </summary>
    public class FakeNoahClient : RealProxy
    {
        public readonly List<Noah4SystemCommand> Sent = new List<Noah4SystemCommand>();
        public readonly Dictionary<string, object> Settings = new Dictionary<string, object>();
        private readonly Func<Noah4SystemCommand, object> _answer;

        private FakeNoahClient(Func<Noah4SystemCommand, object> answer) : base(typeof(INoahClient))
        {
            _answer = answer;
        }

        /// <summary>
        /// A BusinessAPI connected to a fake client (as Initialize leaves it).
        /// </summary>
        public static BusinessAPI Connect(Func<Noah4SystemCommand, object> answer, out FakeNoahClient fake)
        {
            fake = new FakeNoahClient(answer);
            BusinessAPI ba = new BusinessAPI();
            typeof(BusinessAPI).GetField("m_Client", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ba, fake.GetTransparentProxy());
            return ba;
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage m = (IMethodCallMessage)msg;
            object[] args = (object[])m.Args.Clone();
            object ret = null;
            switch (m.MethodName)
            {
                case "HandleNoahDataWrapper":
                    Noah4SystemCommand cmd = (Noah4SystemCommand)args[1];
                    Sent.Add(cmd);
                    args[1] = _answer(cmd);
                    break;
                case "GetGlobalClientSettings":
                    Settings.TryGetValue((string)args[1], out ret);
                    break;
                case "SetGlobalClientSettings":
                    Settings[(string)args[1]] = args[2];
                    break;
            }
            return new ReturnMessage(ret, args, args.Length, m.LogicalCallContext, m);
        }
    }
}
