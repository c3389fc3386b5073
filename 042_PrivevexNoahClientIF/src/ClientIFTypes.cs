using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Privevex.Noah.ClientIF
{
    #region Enums
    public enum NoahAppType
    {
        CLIENT = 0,
        USER4 = 4,
        USER5 = 5,
        NAT_USERCONSOLE = 6,
        PatientManager = 7,
        VisualizationTool = 8,
        NoahConsoleOptional = 9,
    }

    /// <summary>
    /// Same values as NoahSettings.MachineSetting.SERVERCOMMTYPE (DIRECTTCP, WEBCONNECT, CLOUD): the settings'
    /// comm type is cast to it. The enterprise (remote) server goes by several names.
    /// </summary>
    public enum NoahServerType
    {
        Noah4 = 0,
        NoahES = 1,
        ES = NoahES,
        EnterpriseServer = NoahES,
        RemoteServer = NoahES,
        NoahServer = NoahES,
        NoahCloud = 2,
    }

    public enum NoahVersionType
    {
        ALL = 0,
        NOAH3 = 3,
        NOAH4 = 4,
    }

    public enum NCEventType
    {
        NotAnEvent = 0,
        PatientChanged,
        PatientAdded,
        PatientUpdated,
        PatientDeleted,
        PatientLocked,
        PatientUnlocked,
        UserChanged,
        UserAdded,
        UserUpdated,
        UserDeleted,
        SessionAdded,
        SessionDeleted,
        ActionAdded,
        ActionUpdated,
        ActionDeleted,
        ModuleAdded,
        ModuleRemoved,
        ModuleUpdated,
        ModuleConnected,
        ModuleDisconnected,
        LanguageChanged,
        DatabaseChanged,
        GPDPEvent,
        ExternalEvent,
        MustDisconnect,
        ServerConnectionLost,
        ServerConnectionReestablished,
        nceLoadUnboundActionList,
        nceAddUnboundAction,
        nceChangedUnboundAction,
        nceDeletedUnboundAction,
    }

    public enum NCAppAccessLevel
    {
        Default = 0,
        Block = 1,
        All = 2,
    }

    public enum NCRCode
    {
        NCR_OK = 0,
        NCR_FAILED,
        NCR_NOT_CONNECTED,
        NCR_PRIVILEGE_ERROR,
        NCR_MODULE_UNKNOWN,
        NCR_MODULE_ALREADY_RUNNING,
        NCR_TOO_MANY_MODULES,
        NCR_PATIENT_NOT_FOUND,
        NCR_TIMEOUT,
    }

    public enum SwitchPatientRes
    {
        Success = 0,
        Opened_Sucessfully = Success,
        Failure,
        FailureUserLockedPatient,
        FailureModuleLockedPatient,
        FailureConfidentalPatient,
        FailureInactivePatient,
        AlreadyLockedByCurrentUserSameModule,
    }

    public enum FastViewDataFormat
    {
        FastViewDataFormatD116 = 0,
        FastViewDataFormatD116S = 1,
        FastViewDataFormatD116U = 2,
    }

    /// <summary>
    /// A page the NOAH Console is asked to open (NoahConsoleActionRequestNoConnectCall); None: nothing pending.
    /// </summary>
    public enum NoahConsoleAction
    {
        None = 0,
        GeneralSystemAndPlugin,
        UserAdmin,
        DatabaseBackup,
        MessageBoard,
        LogViewer,
        NetworkDiagnostic,
        NoahMobileConfiguration,
        NoahMobileSync,
        WebIntegration,
    }

    public enum NoahConsoleActionIcon
    {
        None = 0,
        Information,
        Warning,
        Error,
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Implemented by a business system (e.g. the Patient Manager) that connects with BSConnectNC.
    /// </summary>
    public interface IBSCallBack
    {
        bool Login(out int UserID);
        bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID);
        bool GetPatientIDsByInfo(Object PatientInfo, out int[] PatientID);
    }

    /// <summary>
    /// Implemented by a module that connects with an IMSCallBack; the client asks it before a patient switch or disconnect.
    /// </summary>
    public interface IMSCallBack
    {
        bool CanSwitchPatient();
        bool AcceptToDisconnect();
    }

    /// <summary>
    /// NoahPreInit asks the business system to connect; it reports through Connected whether it did.
    /// </summary>
    public delegate bool RequestBSConnectNC(ref bool Connected);

    public delegate bool RequestBSConnectNCDel();
    #endregion

    #region Event arguments
    /// <summary>
    /// One event from the NOAH client. NoahEvent/EType name EventType and NoahObject names Param4 for the
    /// callers that read them so.
    /// </summary>
    public interface INCEventArgs
    {
        void SetInstanceID(int IID);
        int InstanceID { get; }
        NCEventType EventType { get; }
        int UpdatedID { get; }
        int ActionId { get; }
        int[] ActionIds { get; }
        int PatientId { get; }
        int SessionId { get; }
        int ManufacturerID { get; }
        int ModuleId { get; }
        int UserId { get; }
        int RunningModuleHandle { get; }
        string Description { get; }
        int Param1 { get; }
        int Param2 { get; }
        int Param3 { get; }
        object Param4 { get; }
        int StatusUpdateID { get; }
        int TransactionID { get; }
        int TransactionItemID { get; }

        NCEventType NoahEvent { get; }
        object NoahObject { get; }

        NCEventType EType { get; }
        int MessageID { get; }
        int CallerID { get; }
        int ToolID { get; }
        int SystemID { get; }
        int Receiver { get; }
        bool Cancel { get; }
        int ErrorNo { get; }
        int DBMode { get; }
        int BlockStart { get; }
        int BlockEnd { get; }
        string BlockKeys { get; }
        int WorkReq { get; }
        object CallerContext { get; }
        object Data { get; }
        int Status { get; }
        string ToolName { get; }
    }
    #endregion

    #region Data interfaces (objects the client hands out; per-instance calls take the InstanceID)
    public interface IDataDescr
    {
        short Code { get; }
        short[] Formats { get; }
    }

    public interface IProtocol
    {
        List<IDataDescr> DataTypes(int InstanceID);
        short Code(int InstanceID);
    }

    public interface IManufacModulIds
    {
        int ManufactId { get; }
        int ModulId { get; }
    }

    public interface IManufacturerSetup
    {
        int ManufacturerID { get; }
        string Key { get; }
        byte[] Data { get; }
    }

    /// <summary>
    /// Manufacturer setup data an application hands to the client service, sent by value (both
    /// sides have ClientIF).
    /// </summary>
    [Serializable]
    public class ManufacturerSetupData : IManufacturerSetup
    {
        public int ManufacturerID { get; set; }
        public string Key { get; set; }
        public byte[] Data { get; set; }
    }

    public interface IAction
    {
        int ActionID { get; }
        int SessionID { get; }
        int PatientID { get; }
        int UserID { get; }
        int ModuleID { get; }
        short DataTypeCode { get; }
        short DataFmtStd { get; }
        string Description { get; }
        DateTime CreateDate { get; }
        bool Hidden { get; }
        byte[] PublicData { get; }
        byte[] PrivateData { get; }
        int[] ReferencedActions { get; }
    }

    public interface ISession
    {
        DateTime CreateDate(int InstanceID);
        int ActionCount(int InstanceID);
        List<IAction> ActionsIF(int InstanceID);
        IAction GetAction(int InstanceID, int actionID);
    }

    public interface IPatient
    {
        int PatientID { get; }
        string PatientNo { get; }
        string FirstName { get; }
        string LastName { get; }
        List<ISession> Sessions(int InstanceID);
    }

    public interface IUser
    {
        int UserID { get; }
        string Name { get; }
        string Initials { get; }
        byte[] GetSetupData();
        void SetSetupData(byte[] Data);
        void DeleteSetupData();
    }

    public interface IModule
    {
        int ModuleId { get; }
        int ManufacturerID { get; }
        string Name { get; }
        int Category { get; }
        short Code { get; }
        string ClassId { get; }
        string ProgId { get; }
        string Path { get; }
        string LogoDllPath { get; }
        string IMCServer { get; }
        string Version { get; }
        bool Show { get; }
        NoahVersionType ExeType { get; }
        NoahVersionType VersionType { get; }
        List<IDataDescr> ActionMake { get; }
        List<IDataDescr> ActionShow { get; }
        List<IProtocol> Protocols { get; }
        string HelpPath { get; }
        string PrintHandler { get; }
        string UninstallCmd { get; }
        List<IManufacModulIds> ModuleAliases { get; }
    }

    public interface IRunningModuleDescr
    {
        int InstanceID { get; }
        int ModuleID { get; }
        int ManufacturerID { get; }
        string ModuleName { get; }
        int ModuleCategory { get; }
        bool IsPrintHandler { get; }
        NoahVersionType ExeType { get; }
    }

    public interface IUnBoundAction
    {
        int Number { get; set; }
        int Index { get; }
        bool IsArchived { get; }
        short DeviceType { get; set; }
        bool Hidden { get; set; }
        string Description { get; set; }
        short DataTypeCode { get; set; }
        short DataFmtStd { get; set; }
        short DataFmtExt { get; set; }
        DateTime ActionGroup { get; set; }
        DateTime CreateDate { get; }
        DateTime LastModifiedDate { get; }
        int ModuleID { get; }
        int UserID { get; }
        string UserInitials { get; }
        Guid ActionGUID { get; }
        byte[] PublicData { get; }
        byte[] PrivateData { get; }
        int[] ReferencedActions { get; }
        int GetArchivedActionsCount();
        IUnBoundAction[] GetArchivedActions();
        IManufacModulIds GetInsertChangeModulIds();
        IManufacModulIds GetRemoveEraseModulIds();
        void SetPublicData(byte[] Data);
        void SetPrivateData(byte[] Data);
        void SetReferencedActions(int[] ActionIDs);
        void Write();
    }
    #endregion

    /// <summary>
    /// A module's registration lists as they go to the client service: copied into these types, by
    /// value, as an application's own implementations are not loadable there.
    /// </summary>
    [Serializable]
    public class RegisteredDataType : IDataDescr
    {
        public short Code { get; set; }
        public short[] Formats { get; set; }
    }

    [Serializable]
    public class RegisteredProtocol : IProtocol
    {
        public short ProtocolCode;
        public List<IDataDescr> Types;
        List<IDataDescr> IProtocol.DataTypes(int InstanceID) { return Types; }
        short IProtocol.Code(int InstanceID) { return ProtocolCode; }
    }

    [Serializable]
    public class RegisteredAlias : IManufacModulIds
    {
        public int ManufactId { get; set; }
        public int ModulId { get; set; }
    }

    internal static class Registered
    {
        internal static List<IDataDescr> Copy(List<IDataDescr> Types)
        {
            return Types == null ? null : Types.ConvertAll(t => (IDataDescr)new RegisteredDataType { Code = t.Code, Formats = t.Formats });
        }

        internal static List<IProtocol> Copy(List<IProtocol> Protocols, int InstanceID)
        {
            return Protocols == null ? null : Protocols.ConvertAll(p => (IProtocol)new RegisteredProtocol { ProtocolCode = p.Code(InstanceID), Types = Copy(p.DataTypes(InstanceID)) });
        }

        internal static List<IManufacModulIds> Copy(List<IManufacModulIds> Aliases)
        {
            return Aliases == null ? null : Aliases.ConvertAll(a => (IManufacModulIds)new RegisteredAlias { ManufactId = a.ManufactId, ModulId = a.ModulId });
        }
    }

    #region Exceptions
    [Serializable]
    public class NCLockObtain : Exception
    {
        public NCLockObtain(string Message) : base(Message) { }
        public NCLockObtain(long TimeoutSeconds, string Where) : base(String.Format("NOAH lock not obtained within {0} s in {1}", TimeoutSeconds, Where)) { }
        protected NCLockObtain(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The server library found is older than this client interface.
    /// </summary>
    [Serializable]
    public class NCOldServerLib : Exception
    {
        public NCOldServerLib(string Message) : base(Message) { }
        protected NCOldServerLib(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class NoahClientStart : Exception
    {
        public NoahClientStart(string Message) : base(Message) { }
        protected NoahClientStart(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// No NOAH client object: the client service is not reachable.
    /// </summary>
    [Serializable]
    public class NCServerNull : Exception
    {
        public NCServerNull(Exception Inner, bool ClientServiceAbsent)
            : base(ClientServiceAbsent ? "NOAH client service not reachable" : "NOAH client object missing", Inner) { }
        protected NCServerNull(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
    #endregion
}
