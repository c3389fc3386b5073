using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;

namespace BusinessSystemControlsLibrary.Tests
{
    /// <summary>
    /// The NOAH client a BusinessAPI talks to, answered in this process: each client method by the
    /// test's function of its name (data commands by the command); calls are kept in Calls.
    /// </summary>
    public class FakeNoahClient : RealProxy
    {
        public readonly List<string> Calls = new List<string>();
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        public readonly BusinessAPI Api = new BusinessAPI();

        public FakeNoahClient() : base(typeof(INoahClient))
        {
            typeof(BusinessAPI).GetField("m_Client", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Api, GetTransparentProxy());
            Answers["GetActionCategories"] = a => new NoahDataInterfaces.IActionCategory[0];
            Answers["GetManufacturers"] = a => new NoahDataInterfaces.IManufacturer[0];
            Answers["GetDataTypes"] = a => new NoahDataInterfaces.IDataType[0];
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = (object[])call.Args.Clone();
            string name = call.MethodName == "HandleNoahDataWrapper" ? ((Noah4SystemCommand)args[1]).Command.ToString() : call.MethodName;
            Calls.Add(name);
            Func<object[], object> answer;
            object ret = null;
            if (Answers.TryGetValue(name, out answer))
            {
                if (call.MethodName == "HandleNoahDataWrapper")
                    args[1] = answer(args);
                else
                    ret = answer(args);
            }
            return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
        }

        /// <summary>
        /// An object of interface T whose properties answer from the given values.
        /// </summary>
        public static T Stub<T>(Dictionary<string, object> values)
        {
            return (T)new StubProxy(typeof(T), values).GetTransparentProxy();
        }

        private class StubProxy : RealProxy
        {
            private readonly Dictionary<string, object> _values;

            public StubProxy(Type type, Dictionary<string, object> values) : base(type)
            {
                _values = values;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object ret;
                Type type = ((MethodInfo)call.MethodBase).ReturnType;
                if (!_values.TryGetValue(call.MethodName.Replace("get_", ""), out ret) && type.IsValueType && type != typeof(void))
                    ret = Activator.CreateInstance(type);
                return new ReturnMessage(ret, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
