using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting;
using System.Xml.Serialization;
using NoahServerLib;
using NoahServerProxy;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// Base of the objects the client hands to the applications: they stay in the client service and
    /// the applications call them through remoting, so they need nothing but ClientIF. One the client
    /// keeps lives until it is disposed (patient switch, purge); one made for a single answer
    /// (KeepAlive false) has the default lease.
    /// </summary>
    public class RemoteByRef : MarshalByRefObject, IDisposable
    {
        [XmlIgnore]
        public bool KeepAlive = true;

        public override object InitializeLifetimeService()
        {
            return KeepAlive ? null : base.InitializeLifetimeService();
        }

        public void Dispose()
        {
            RemotingServices.Disconnect(this);
        }
    }

    /// <summary>
    /// Sets an object up from what it describes (a server object, a registration).
    /// </summary>
    public interface IFactory
    {
        void Initialize(object o);
    }

    public interface IBaseObject
    {
        int SID { get; }
        void Log(int InstanceID, string Blancs);
    }

    /// <summary>
    /// A client object; SID is its id on the server (0 before it is stored there).
    /// </summary>
    public class BaseObject : RemoteByRef
    {
        [XmlIgnore]
        public int SID { get; protected set; }
    }

    /// <summary>
    /// A notification passed from an object to its parent until one handles it.
    /// </summary>
    public interface IChainOfResponsibility
    {
        bool HandleRequest(Notification nt);
    }

    public class Notification
    {
        public enum NotificationType { ObjectAdded, ObjectRemoved }

        public Notification(NotificationType Type, int InstanceID, int SID)
        {
            this.Type = Type;
            this.InstanceID = InstanceID;
            this.SID = SID;
        }

        public NotificationType Type { get; private set; }
        public int InstanceID { get; private set; }
        public int SID { get; private set; }
    }

    /// <summary>
    /// The objects of a parent (the actions of a session): each add and remove is passed to the
    /// parent as a notification.
    /// </summary>
    internal class NoahObjectsCollectionWithChain<T, TParent> : List<T> where T : BaseObject where TParent : IChainOfResponsibility
    {
        private readonly TParent m_Parent;

        public NoahObjectsCollectionWithChain(TParent Parent)
        {
            m_Parent = Parent;
        }

        public void Add(int InstanceID, T Item)
        {
            Add(Item);
            m_Parent.HandleRequest(new Notification(Notification.NotificationType.ObjectAdded, InstanceID, Item.SID));
        }

        public bool Remove(int InstanceID, T Item)
        {
            if (!Remove(Item))
                return false;
            m_Parent.HandleRequest(new Notification(Notification.NotificationType.ObjectRemoved, InstanceID, Item.SID));
            return true;
        }

        public bool Contains(Predicate<T> Match)
        {
            return Exists(Match);
        }
    }

    /// <summary>
    /// An action as the applications read it: the server's action (its opcode is the data type) and
    /// what the client knows of it besides (hidden, references). The data is read from the server
    /// when first asked.
    /// </summary>
    public class Action : BaseObject, IAction, IBaseObject
    {
        internal readonly NoahDataObjects.Action ActionInfo;
        private bool m_DataRead;

        public Action(NoahDataObjects.Action ActionInfo, short DataTypeCode, short DataFmtStd, bool Hidden, int[] ReferencedActions)
        {
            this.ActionInfo = ActionInfo;
            SID = ActionInfo.actionId;
            this.DataTypeCode = DataTypeCode;
            this.DataFmtStd = DataFmtStd;
            this.Hidden = Hidden;
            this.ReferencedActions = ReferencedActions ?? new int[0];
            m_DataRead = ActionInfo.publicData != null || ActionInfo.privateData != null;
        }

        internal void SetSession(int InstanceID, Session s)
        {
            ActionInfo.sessionId = s.SID;
        }

        public void Log(int InstanceID, string Blancs)
        {
            Debug.WriteLine(string.Format("{0}[ACT]Action[ID={1}] Action id={2} data type={3}", new string(' ', Blancs.Length), InstanceID, ActionID, DataTypeCode));
        }

        private void ReadData()
        {
            if (m_DataRead || SID <= 0)
                return;
            Global.g_Root.Server.GetActionData(SID, out ActionInfo.publicData, out ActionInfo.privateData);
            m_DataRead = true;
        }

        public int ActionID { get { return ActionInfo.actionId; } }
        public int SessionID { get { return ActionInfo.sessionId; } }
        public int PatientID { get { return ActionInfo.patientId; } }
        public int UserID { get { return ActionInfo.userId; } }
        public int ModuleID { get { return ActionInfo.moduleId; } }
        public short DataTypeCode { get; private set; }
        public short DataFmtStd { get; private set; }
        public string Description { get { return ActionInfo.name; } }
        public DateTime CreateDate { get { return ActionInfo.actionDate; } }
        public bool Hidden { get; private set; }
        public byte[] PublicData { get { ReadData(); return ActionInfo.publicData; } }
        public byte[] PrivateData { get { ReadData(); return ActionInfo.privateData; } }
        public int[] ReferencedActions { get; private set; }

        internal void Update(string Description, byte[] PublicData, byte[] PrivateData, bool Hidden, int[] ReferencedActions)
        {
            ActionInfo.name = Description;
            ActionInfo.publicData = PublicData;
            ActionInfo.privateData = PrivateData;
            m_DataRead = true;
            this.Hidden = Hidden;
            this.ReferencedActions = ReferencedActions ?? this.ReferencedActions;
        }
    }

    /// <summary>
    /// A patient as the applications read it; its sessions (with their actions) are read from the
    /// server when first asked.
    /// </summary>
    public class Patient : BaseObject, IPatient
    {
        internal readonly NoahDataObjects.Patient PatientInfo;
        private List<Session> m_Sessions;

        public Patient(NoahDataObjects.Patient PatientInfo)
        {
            this.PatientInfo = PatientInfo;
            SID = PatientInfo.patientID;
        }

        public int PatientID { get { return PatientInfo.patientID; } }
        // The server's patient carries no number.
        public string PatientNo { get { return null; } }
        public string FirstName { get { return PatientInfo.firstName; } }
        public string LastName { get { return PatientInfo.lastName; } }

        public List<ISession> Sessions(int InstanceID)
        {
            return LoadSessions(InstanceID).ConvertAll(s => (ISession)s);
        }

        internal List<Session> LoadSessions(int InstanceID)
        {
            lock (this)
            {
                if (m_Sessions == null)
                {
                    INoahServer server = Global.g_Root.Server;
                    m_Sessions = new List<Session>();
                    foreach (NoahDataObjects.Session s in server.GetSessions(PatientID) ?? new NoahDataObjects.Session[0])
                    {
                        Session session = new Session(s);
                        foreach (NoahDataObjects.Action a in server.GetActions(s.Id) ?? new NoahDataObjects.Action[0])
                            session.AddAction(InstanceID, new Action(a, (short)a.opcode, a.dataFmtStd, false, null));
                        m_Sessions.Add(session);
                    }
                }
                return m_Sessions;
            }
        }

        internal void AddSession(int InstanceID, Session s)
        {
            LoadSessions(InstanceID).Add(s);
        }

        /// <summary>
        /// The patient, its sessions and their actions are let go.
        /// </summary>
        internal void Release()
        {
            lock (this)
            {
                if (m_Sessions != null)
                    foreach (Session s in m_Sessions)
                    {
                        s.Purge(ClientIF.Common.InstanceIDNotSet);
                        s.Dispose();
                    }
                m_Sessions = null;
            }
            Dispose();
        }
    }

    /// <summary>
    /// The current user as one application reads it: the setup data is the user's for that
    /// application's module.
    /// </summary>
    public class User : BaseObject, IUser
    {
        private readonly NoahDataObjects.User m_User;
        private readonly int m_ModuleID;

        public User(NoahDataObjects.User User, int ModuleID)
        {
            m_User = User;
            m_ModuleID = ModuleID;
            SID = User.Id;
        }

        public int UserID { get { return m_User.Id; } }
        public string Name { get { return m_User.Name; } }
        public string Initials { get { return m_User.UserInitials; } }
        public byte[] GetSetupData() { return Global.g_Root.Server.GetUserSetup(UserID, m_ModuleID); }
        public void SetSetupData(byte[] Data) { Global.g_Root.Server.PutUserSetup(0, UserID, m_ModuleID, Data); }
        public void DeleteSetupData() { Global.g_Root.Server.DeleteUserSetup(0, UserID, m_ModuleID); }
    }

    /// <summary>
    /// A data type and its formats (an action a module makes or shows, a protocol's data type).
    /// </summary>
    public class DataDescr : RemoteByRef, IDataDescr
    {
        public short Code { get; set; }
        public short[] Formats { get; set; }
    }

    public class ModuleProtocol
    {
        public short Code;
        public DataDescr[] DataTypes;
    }

    public class ManufacModulIds : RemoteByRef, IManufacModulIds
    {
        public int ManufactId { get; set; }
        public int ModulId { get; set; }
    }

    /// <summary>
    /// A module registered with this client (RegisterModule), as kept in the client's registry.
    /// </summary>
    public class Module : RemoteByRef, IModule
    {
        public int ModuleId { get; set; }
        public int ManufacturerID { get; set; }
        public int ManufacturerModuleID { get; set; }
        public string Name { get; set; }
        public int Category { get; set; }
        public short Code { get; set; }
        public string ClassId { get; set; }
        public string ProgId { get; set; }
        public string Path { get; set; }
        public string LogoDllPath { get; set; }
        public string HelpPath { get; set; }
        public string PrintHandler { get; set; }
        public string IMCServer { get; set; }
        public string UninstallCmd { get; set; }
        public string Version { get; set; }
        public bool Show { get; set; }
        public NoahVersionType ExeType { get; set; } = NoahVersionType.NOAH4;
        public NoahVersionType VersionType { get; set; } = NoahVersionType.NOAH4;
        public DataDescr[] Make { get; set; }
        public DataDescr[] Shows { get; set; }
        public ModuleProtocol[] ProtocolList { get; set; }
        public ManufacModulIds[] Aliases { get; set; }

        List<IManufacModulIds> IModule.ModuleAliases { get { return (Aliases ?? new ManufacModulIds[0]).Cast<IManufacModulIds>().ToList(); } }

        List<IDataDescr> IModule.ActionMake { get { return (Make ?? new DataDescr[0]).Cast<IDataDescr>().ToList(); } }
        List<IDataDescr> IModule.ActionShow { get { return (Shows ?? new DataDescr[0]).Cast<IDataDescr>().ToList(); } }
        List<IProtocol> IModule.Protocols
        {
            get { return (ProtocolList ?? new ModuleProtocol[0]).Select(p => (IProtocol)new Protocol(p.Code, (p.DataTypes ?? new DataDescr[0]).Cast<IDataDescr>().ToList()) { KeepAlive = false }).ToList(); }
        }

        internal static DataDescr[] Copy(List<IDataDescr> Types)
        {
            return Types == null ? new DataDescr[0] : Types.Select(t => new DataDescr { Code = t.Code, Formats = t.Formats }).ToArray();
        }
    }

    public class RunningModuleDescr : RemoteByRef, IRunningModuleDescr
    {
        public int InstanceID { get; set; }
        public int ModuleID { get; set; }
        public int ManufacturerID { get; set; }
        public string ModuleName { get; set; }
        public int ModuleCategory { get; set; }
        public bool IsPrintHandler { get; set; }
        public NoahVersionType ExeType { get; set; }
    }

    public class ManufacturerSetupData : RemoteByRef, IManufacturerSetup
    {
        public int ManufacturerID { get; set; }
        public string Key { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// An action of no session (the server's unbound action); Write stores it, with the data and
    /// references set since.
    /// </summary>
    public class UnBoundAction : BaseObject, IUnBoundAction
    {
        internal NoahDataObjects.UnBoundAction Info;
        private byte[] m_PublicData;
        private byte[] m_PrivateData;
        private int[] m_ReferencedActions;

        public UnBoundAction(NoahDataObjects.UnBoundAction Info, int Index, bool IsArchived)
        {
            this.Info = Info;
            this.Index = Index;
            this.IsArchived = IsArchived;
            SID = Info.ID;
            KeepAlive = false;
        }

        public int Number { get { return Info.ID; } set { Info.ID = value; } }
        public int Index { get; private set; }
        public bool IsArchived { get; private set; }
        public short DeviceType { get { return Info.DeviceType; } set { Info.DeviceType = value; } }
        public bool Hidden { get { return Info.Hidden; } set { Info.Hidden = value; } }
        public string Description { get { return Info.Description; } set { Info.Description = value; } }
        public short DataTypeCode { get { return Info.DataTypeCode; } set { Info.DataTypeCode = value; } }
        public short DataFmtStd { get { return Info.DataFmtStd; } set { Info.DataFmtStd = value; } }
        public short DataFmtExt { get { return Info.DataFmtExt; } set { Info.DataFmtExt = value; } }
        public DateTime ActionGroup { get { return Info.ActionGroup; } set { Info.ActionGroup = value; } }
        public DateTime CreateDate { get { return Info.CreateDate; } }
        public DateTime LastModifiedDate { get { return Info.LastModifiedDate; } }
        public int ModuleID { get { return Info.ModuleID; } }
        public int UserID { get { return Info.UserID; } }
        public string UserInitials { get { return Info.UserInitials; } }
        public Guid ActionGUID { get { return Info.ActionGUID; } }

        /// <summary>
        /// The data and references of a stored action are read from the server when first asked.
        /// </summary>
        public byte[] PublicData { get { ReadData(); return m_PublicData; } }
        public byte[] PrivateData { get { ReadData(); return m_PrivateData; } }

        public int[] ReferencedActions
        {
            get { return m_ReferencedActions ?? (m_ReferencedActions = Info.ID > 0 ? Global.g_Root.Server.GetUnBoundActionReferences(Info.ID) : null); }
        }

        private void ReadData()
        {
            if (m_PublicData == null && m_PrivateData == null && Info.ID > 0)
                Global.g_Root.Server.GetUnBoundActionData(Info.ID, out m_PublicData, out m_PrivateData);
        }

        public int GetArchivedActionsCount() { return Global.g_Root.Server.GetArchivedActionsCount(Number, true); }

        public IUnBoundAction[] GetArchivedActions()
        {
            return (Global.g_Root.Server.GetArchivedUnBoundActions(Number) ?? new NoahDataObjects.UnBoundAction[0]).Select((a, i) => (IUnBoundAction)new UnBoundAction(a, i, true)).ToArray();
        }

        // The server keeps one module for an unbound action: the one that wrote it.
        public IManufacModulIds GetInsertChangeModulIds() { return new ManufacModulIds { ModulId = Info.ModuleID, KeepAlive = false }; }
        public IManufacModulIds GetRemoveEraseModulIds() { return new ManufacModulIds { ModulId = Info.ModuleID, KeepAlive = false }; }

        public void SetPublicData(byte[] Data) { m_PublicData = Data; }
        public void SetPrivateData(byte[] Data) { m_PrivateData = Data; }
        public void SetReferencedActions(int[] ActionIDs) { m_ReferencedActions = ActionIDs; }

        public void Write()
        {
            INoahServer server = Global.g_Root.Server;
            opType ot = Info.ID > 0 ? opType.opUPDATE : opType.opADD;
            Info.LastModifiedDate = Utilities.GetServerTime();
            server.PutUnBoundAction(0, Info.ID, ot, ref Info, m_PublicData, m_PrivateData);
            SID = Info.ID;
            if (m_ReferencedActions != null)
                server.PutUnBoundActionReferences(0, Info.ID, m_ReferencedActions);
        }
    }
}
