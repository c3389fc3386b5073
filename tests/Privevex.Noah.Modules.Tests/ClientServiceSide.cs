using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Linq;
using System.Runtime.Remoting.Proxies;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using SharedTests;

namespace Privevex.Noah.Modules.Tests
{
    [Serializable]
    public class OpenAction : IAction
    {
        public int ActionID { get; set; }
        public int SessionID { get; set; }
        public int PatientID { get { return 5; } }
        public int UserID { get { return 3; } }
        public int ModuleID { get { return 7; } }
        public short DataTypeCode { get { return 1; } }
        public short DataFmtStd { get { return 2; } }
        public string Description { get; set; }
        public DateTime CreateDate { get { return new DateTime(2024, 5, 6, 10, 0, 0); } }
        public bool Hidden { get { return false; } }
        public byte[] PublicData { get { return new byte[] { 9, 8 }; } }
        public byte[] PrivateData { get { return null; } }
        public int[] ReferencedActions { get { return new int[0]; } }
    }

    [Serializable]
    public class OpenSession : ISession
    {
        public List<IAction> Actions = new List<IAction> { new OpenAction { ActionID = 300, SessionID = 31, Description = "Audiogram" } };
        public DateTime CreateDate(int InstanceID) { return new DateTime(2024, 5, 6, 10, 0, 0); }
        public int ActionCount(int InstanceID) { return Actions.Count; }
        public List<IAction> ActionsIF(int InstanceID) { return Actions; }
        public IAction GetAction(int InstanceID, int actionID) { return Actions.Find(a => a.ActionID == actionID); }
    }

    [Serializable]
    public class OpenPatient : IPatient
    {
        public int PatientID { get; set; }
        public string PatientNo { get { return "P" + PatientID; } }
        public string FirstName { get { return "Anna"; } }
        public string LastName { get { return "Berg"; } }
        public List<ISession> Sessions(int InstanceID) { return new List<ISession> { new OpenSession() }; }
    }

    [Serializable]
    public class LoggedOnUser : IUser
    {
        public int UserID { get { return 3; } }
        public string Name { get { return "Ann Lee"; } }
        public string Initials { get { return "AL"; } }
        public byte[] GetSetupData() { return new byte[] { 4 }; }
        public void SetSetupData(byte[] Data) { }
        public void DeleteSetupData() { }
    }

    /// <summary>
    /// The NOAH client service's side in a second AppDomain, answering the INoahClient calls over IPC
    /// as the client core does: patient 5 is open with session 31 (action 300), user 3 is logged on,
    /// modules 7 (Fitting, with an alias) and 9 (Viewer) of manufacturer 12 are registered, module 99
    /// is not; two unbound actions, and the one added once AddUnBoundAction is called. Calls are recorded in order.
    /// </summary>
    public class ClientServiceSide : IpcClientService
    {
        public static string Calls = "";
        public static bool NoCurrentSession;
        public static ClientIF.SwitchPatientRes SwitchResult = ClientIF.SwitchPatientRes.Success;
        public static bool EditOldActions = true;
        private static NCEventDelegate s_events;

        class Answers : RealProxy
        {
            public Answers() : base(typeof(INoahClient)) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage m = (IMethodCallMessage)msg;
                object[] outs = (object[])m.Args.Clone();
                object ret = null;
                string call = m.MethodName;
                switch (m.MethodName)
                {
                    case "ConnectNC":
                        outs[11] = 4;
                        s_events = (NCEventDelegate)m.Args[0];
                        break;
                    case "GetServerProperties":
                        outs[1] = new NoahVersion(4, 2, 0, 1, null);
                        break;
                    case "ModuleConnect":
                        call += "(" + m.Args[0] + "," + m.Args[1] + ")";
                        outs[5] = 21;
                        ret = (int)m.Args[1] == 99 ? NCRCode.NCR_MODULE_UNKNOWN : NCRCode.NCR_OK;
                        break;
                    case "ModuleDisconnect":
                        call += "(" + m.Args[1] + ")";
                        break;
                    case "GetCurrentPatient":
                        ret = new OpenPatient { PatientID = 5 };
                        break;
                    case "GetPatient":
                        ret = new OpenPatient { PatientID = (int)m.Args[1] };
                        break;
                    case "GetCurrentSession":
                        ret = NoCurrentSession ? null : new OpenSession();
                        break;
                    case "GetCurrentUser":
                        ret = new LoggedOnUser();
                        break;
                    case "SetPatientByInfo":
                        outs[4] = NCRCode.NCR_OK;
                        outs[5] = 12;
                        outs[6] = SwitchResult == ClientIF.SwitchPatientRes.FailureUserLockedPatient ? 8 : 0;
                        ret = SwitchResult;
                        break;
                    case "GetModules":
                        ret = new List<IModule>
                        {
                            new ModuleRecord { ModuleId = 7, ManufacturerID = 12, Name = "Fitting", Category = 2, Path = "/opt/fitting/Fitting.exe", Protocols = new List<IProtocol> { new DataDescrRecord { Code = 5, Types = new List<IDataDescr> { new DataDescrRecord { Code = 3, Formats = new short[] { 500 } } } } }, ModuleAliases = new List<IManufacModulIds> { new DataDescrRecord { ManufactId = 12, ModulId = 8 } } },
                            new ModuleRecord { ModuleId = 9, ManufacturerID = 12, Name = "Viewer", Category = 3, Path = "/opt/viewer/Viewer.exe" },
                        };
                        break;
                    case "GetDataTypes":
                        ret = new NoahDataInterfaces.IDataType[] { new NoahGlobalObjects.DataType { Code = 1, Formats = new short[] { 2 } }, new NoahGlobalObjects.DataType { Code = 3, Formats = new short[] { 500, 200 } } };
                        break;
                    case "GetManufacturers":
                        ret = new NoahDataInterfaces.IManufacturer[] { new NoahGlobalObjects.Manufacturer { Code = 12, Name = "Acme" } };
                        break;
                    case "GetUnBoundActions":
                        ret = new List<IUnBoundAction>
                        {
                            new UnboundActionRecord { Number = 40, Description = "Measured", DataTypeCode = 3, DataFmtStd = 200, CreateDate = new DateTime(2024, 5, 6, 9, 0, 0), ModuleID = 9, UserInitials = "AL", PublicData = new byte[] { 1, 2 } },
                            new UnboundActionRecord { Number = 41, Description = "Today", DataTypeCode = 1, DataFmtStd = 2, CreateDate = DateTime.Today, ModuleID = 7 },
                        };
                        if (Calls.Contains("AddUnBoundAction;"))
                            ((List<IUnBoundAction>)ret).Add(new UnboundActionRecord { Number = 42, Index = 1, CreateDate = DateTime.Today, ModuleID = 7 });
                        break;
                    case "AddUnBoundAction":
                        ret = new UnboundActionRecord { Number = 42, CreateDate = DateTime.Now, ModuleID = 7 };
                        break;
                    case "HandleNoahDataWrapper":
                        Noah4SystemCommand cmd = (Noah4SystemCommand)m.Args[1];
                        if (cmd.Command == Noah4SystemCommandEnum.GetPatient)
                            outs[1] = new Noah4Patient { ID = (int)cmd.Data, MiddleName = "Maria", BirthDate = new DateTime(1950, 3, 4), Gender = 2, PatientGUID = new Guid("11111111-2222-3333-4444-555555555555"), City = "Oslo" };
                        break;
                    case "IsServerConnected":
                        ret = true;
                        break;
                    case "GetGlobalClientSettings":
                        ret = EditOldActions;
                        break;
                    case "UpdateAction":
                        call += "(" + m.Args[1] + "," + m.Args[2] + "," + ((byte[])m.Args[3]).Length + ")";
                        break;
                    case "GetArchivedActions":
                        ret = new List<IAction> { new OpenAction { ActionID = 299, SessionID = 31, Description = "Audiogram" } };
                        break;
                    case "PutManufacturerSetup":
                        call += "(" + string.Join(",", ((IManufacturerSetup[])m.Args[1]).Select(s => s.GetType().Name + ":" + s.ManufacturerID + ":" + s.Key)) + ")";
                        break;
                    case "IMCRequest":
                        call += "(" + m.Args[1] + "," + m.Args[2] + ")";
                        break;
                    case "RegisterModule":
                        call += "(" + string.Join(",", m.Args.Skip(1).Take(9)) + "," + Codes((List<IDataDescr>)m.Args[10])
                            + "," + string.Join(" ", ((List<IProtocol>)m.Args[12]).Select(p => p.Code(0) + ":" + Codes(p.DataTypes(0))))
                            + "," + string.Join(" ", ((List<IManufacModulIds>)m.Args[13]).Select(a => a.ManufactId + ":" + a.ModulId)) + "," + m.Args[15] + ")";
                        break;
                    case "UnRegisterModule":
                        call += "(" + m.Args[1] + "," + m.Args[2] + ")";
                        break;
                    case "AddAction":
                        int sessionId = (int)m.Args[1] == 0 ? 77 : (int)m.Args[1];
                        call += "(" + m.Args[1] + "," + m.Args[2] + "," + m.Args[3] + "," + m.Args[4] + "," + ((byte[])m.Args[5]).Length + ")";
                        outs[9] = sessionId;
                        ret = 501;
                        break;
                }
                Calls += call + ";";
                if (ret == null && ((System.Reflection.MethodInfo)m.MethodBase).ReturnType.IsValueType && ((System.Reflection.MethodInfo)m.MethodBase).ReturnType != typeof(void))
                    ret = Activator.CreateInstance(((System.Reflection.MethodInfo)m.MethodBase).ReturnType);
                return new ReturnMessage(ret, outs, outs.Length, m.LogicalCallContext, m);
            }
        }

        private static string Codes(List<IDataDescr> types)
        {
            return string.Join(" ", types.Select(d => d.Code + "/" + string.Join("/", d.Formats)));
        }

        protected override INoahClient Client()
        {
            return (INoahClient)new Answers().GetTransparentProxy();
        }

        public void Reset(bool noCurrentSession, ClientIF.SwitchPatientRes switchResult, bool editOldActions = true)
        {
            Calls = "";
            NoCurrentSession = noCurrentSession;
            SwitchResult = switchResult;
            EditOldActions = editOldActions;
        }

        public string Report()
        {
            return Calls;
        }

        /// <summary>
        /// An event of the client to the connected application, as the client core sends it.
        /// </summary>
        public void Fire(NCEventType type, int actionId, int sessionId, int patientId)
        {
            s_events(new NCEventArgs(type, actionId, sessionId, patientId));
        }
    }
}
