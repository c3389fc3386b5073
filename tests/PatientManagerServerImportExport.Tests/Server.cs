using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS;
using NoahSystemCS_SharedLib;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Action = NoahDataObjects.Action;
using Patient = NoahDataObjects.Patient;
using PatientSetup = NoahDataObjects.PatientSetup;
using Session = NoahDataObjects.Session;

namespace PatientManagerServerImportExport.Tests
{
    /// <summary>
    /// The server side of a BusinessAPI: its client (INoahClient) hands each data command to the
    /// server's answer (087 NoahSystemCommandHandler) over a database plug-in that keeps its rows
    /// in memory (answered by method name, ref and out arguments set in the argument array).
    /// </summary>
    public class Server : RealProxy, IRemotingTypeInfo
    {
        public readonly List<Patient> Patients = new List<Patient>();
        public readonly List<Session> Sessions = new List<Session>();
        public readonly List<Action> Actions = new List<Action>();
        public readonly Dictionary<int, int[]> References = new Dictionary<int, int[]>();
        public readonly Dictionary<int, FastView> FastViews = new Dictionary<int, FastView>();
        public readonly List<PatientSetup> Setups = new List<PatientSetup>();
        public readonly List<Noah4User> Users = new List<Noah4User>();
        public readonly List<Noah4SystemCommandEnum> Commands = new List<Noah4SystemCommandEnum>();
        public readonly BusinessAPI Api = new BusinessAPI();
        private readonly CfgDatabase cfg = new CfgDatabase();

        public Server() : base(typeof(INoah4Database))
        {
            typeof(BusinessAPI).GetField("m_Client", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Api, new Client(this).GetTransparentProxy());
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType == typeof(INoah4Database) || fromType == typeof(INoah4UserDatabase);
        }

        /// <summary>
        /// The server's configuration database: the properties of each scope, in memory.
        /// </summary>
        private class CfgDatabase : INoah4CfgDatabase
        {
            private readonly Dictionary<string, List<Noah4ConfigurationDataByPropertyValue>> scopes = new Dictionary<string, List<Noah4ConfigurationDataByPropertyValue>>();

            public void HandleNoahEngineDataObject(ref object o)
            {
                var cmd = (Noah4EngineCommand)o;
                var value = cmd.Data as Noah4ConfigurationDataByPropertyValue;
                string scope = value != null ? value.Scope : cmd.Data as string ?? "";
                List<Noah4ConfigurationDataByPropertyValue> properties;
                scopes.TryGetValue(scope, out properties);
                o = null;
                switch (cmd.Command)
                {
                    case Noah4EngineCommandEnum.PutConfigurationDataByPropertyValue:
                        if (properties == null)
                            scopes[scope] = properties = new List<Noah4ConfigurationDataByPropertyValue>();
                        properties.RemoveAll(p => p.Property == value.Property);
                        properties.Add(value);
                        break;
                    case Noah4EngineCommandEnum.GetAllConfigurationDataByScope: o = properties?.ToArray(); break;
                    case Noah4EngineCommandEnum.GetConfigurationDataObjects: o = scopes.Keys.ToArray(); break;
                    case Noah4EngineCommandEnum.DeleteConfigurationDatabyScope: scopes.Remove(scope); break;
                    default: throw new NotSupportedException(cmd.Command.ToString());
                }
            }

            public void Dispose()
            {
            }
        }

        private class Client : RealProxy
        {
            private readonly Server server;

            public Client(Server server) : base(typeof(INoahClient))
            {
                this.server = server;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object[] args = call.Args;
                object ret = call.MethodName == "HIPAALogEnabled" ? (object)false : null;
                if (call.MethodName == "HandleNoahDataWrapper")
                {
                    server.Commands.Add(((Noah4SystemCommand)args[1]).Command);
                    NoahSystemCommandHandler.Handle((INoah4Database)server.GetTransparentProxy(), server.cfg, null, ref args[1], null);
                }
                return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
            }
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object[] a = call.Args;
            object result = null;
            switch (call.MethodName)
            {
                case "GetUsers": result = Users.ToArray(); break;
                case "PutUser":
                    {
                        var u = (Noah4User)a[0];
                        Users.RemoveAll(x => x.ID == u.ID);
                        u.ID = u.ID == 0 ? Users.Count + 1 : u.ID;
                        Users.Add(u);
                        break;
                    }
                case "GetPatient": result = Patients.FirstOrDefault(p => a[0] is Guid ? p.patientGuid == (Guid)a[0] : p.patientID == (int)a[0]); break;
                case "PutPatient":
                    {
                        var p = (Patient)a[0];
                        Patients.RemoveAll(x => x.patientID == p.patientID);
                        p.patientID = p.patientID == 0 ? Patients.Count + 1 : p.patientID;
                        Patients.Add(p);
                        result = p;
                        break;
                    }
                case "DeletePatient": Patients.RemoveAll(x => x.patientID == (int)a[0]); break;
                case "GetPatients":
                    {
                        int page = (int)a[1], size = (int)a[2];
                        result = Patients.Where(p => a[0] == null || (p.firstName + " " + p.lastName).IndexOf((string)a[0], StringComparison.OrdinalIgnoreCase) >= 0)
                            .Skip(Math.Max(page - 1, 0) * size).Take(size).ToArray();
                        break;
                    }
                case "GetSessions": result = Sessions.Where(s => s.PatientId == (int)a[0]).ToArray(); break;
                case "PutSession":
                    {
                        var s = (Session)a[0];
                        s.Id = Sessions.Count + 1;
                        Sessions.Add(s);
                        break;
                    }
                case "GetActions": result = Actions.Where(x => x.sessionId == (int)a[0]).ToArray(); break;
                case "PutAction":
                    {
                        var x = (Action)a[0];
                        x.actionId = Actions.Count + 1;
                        x.publicData = (byte[])a[1];
                        x.privateData = (byte[])a[2];
                        if (a[3] != null)
                            FastViews[x.actionId] = (FastView)a[3];
                        Actions.Add(x);
                        break;
                    }
                case "GetActionData":
                    {
                        Action x = Actions.First(y => y.actionId == (int)a[0]);
                        a[1] = x.publicData;
                        a[2] = x.privateData;
                        break;
                    }
                case "GetFastView":
                    {
                        FastView f;
                        FastViews.TryGetValue((int)a[0], out f);
                        a[1] = f;
                        break;
                    }
                case "GetActionReferences":
                    {
                        int[] r;
                        result = References.TryGetValue((int)a[0], out r) ? r : new int[0];
                        break;
                    }
                case "PutActionReferences": References[(int)a[0]] = (int[])a[1]; break;
                case "GetPatientsSetup": result = Setups.Where(s => s.PatientId == (int)a[0]).ToArray(); break;
                case "PutPatientSetup": Setups.Add(new PatientSetup { PatientId = (int)a[0], ModuleId = (int)a[1], Setup = (byte[])a[2] }); break;
                default: throw new NotSupportedException(call.MethodName);
            }
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            result = type == typeof(void) ? null : result ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            return new ReturnMessage(result, a, a.Length, call.LogicalCallContext, call);
        }

        /// <summary>
        /// A patient of user "AB" with one session of two actions, the second referring to the first.
        /// </summary>
        public int AddPatient()
        {
            Users.Add(new Noah4User { ID = 1, Initials = "AB", Name = "Ann Berg", UserName = "ann", UserGUID = Guid.NewGuid(), UserActive = true });
            Patients.Add(new Patient(1, "Anna", "M", "Larsen") { patientGuid = Guid.NewGuid(), userID = 1, sex = 2, title = "Dr", birthday = new DateTimeStamp { Date = new DateTime(1950, 3, 4) } });
            Sessions.Add(new Session { Id = 1, PatientId = 1 });
            Actions.Add(new Action { actionId = 1, sessionId = 1, userId = 1, moduleId = 7, opcode = 1, name = "Audiogram", actionDate = new DateTime(2020, 5, 6, 7, 8, 9), actionTime = new DateTime(2020, 5, 6, 7, 8, 9), publicData = new byte[] { 1, 2, 3 }, privateData = new byte[] { 9 } });
            Actions.Add(new Action { actionId = 2, sessionId = 1, userId = 1, moduleId = 8, opcode = 129, name = "Selection", actionDate = new DateTime(2020, 5, 7), actionTime = new DateTime(2020, 5, 7), publicData = new byte[] { 4, 5 } });
            References[2] = new[] { 1 };
            return 1;
        }
    }
}
