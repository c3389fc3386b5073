using System;
using System.Collections.Generic;

namespace Privevex.Noah.ClientIF
{
    public delegate void NCEventDelegate(INCEventArgs ea);

    /// <summary>
    /// Business-system callbacks handed to BSConnectNC; BSCallBackWrap supplies them from an IBSCallBack.
    /// </summary>
    public delegate bool BSLoginDelegate(out int UserID);
    public delegate bool BSSetPatientIDByInfoDelegate(int[] PatientIDs, out int PatientID);
    public delegate bool BSGetPatientIDsByInfoDelegate(Object PatientInfo, out int[] PatientIDs);

    /// <summary>
    /// The NOAH client as the applications on this machine see it (ipc://NoahClientServer/NoahClientURI).
    /// Every call that acts for a connected application takes the InstanceID that ConnectNC/BSConnectNC returned.
    /// </summary>
    public interface INoahClient
    {
        #region Connection
        /// <summary>
        /// First call after the proxy is made; throws when the client service is not reachable.
        /// </summary>
        void Connect();
        void ConnectNC(NCEventDelegate EventFct, string ServerName, IMSCallBack MSCallBack, int? ServerTCPPort, NoahAppType ConnectType, int NetIndex, long ClientVersion, string ModuleName, string BPIToken, string IdPServerName, int IdPPortNo, out int InstanceID);
        void BSConnectNC(NCEventDelegate EventFct, BSLoginDelegate Login, BSSetPatientIDByInfoDelegate SetPatientIDByInfo, BSGetPatientIDsByInfoDelegate GetPatientIDsByInfo, string ServerName, int? ServerTCPPort, NoahAppType ConnectType, string BPIToken, string IdPServerName, int IdPPortNo, out int InstanceID);
        void Disconnect(int InstanceID);
        void GetServerProperties(int InstanceID, out NoahVersion ServerVersion, out DatabaseBlobs DatabaseBlobs, out string ManagedDbName, out string ServerMachineName);
        bool IsServerConnected(int InstanceID);
        ConnectedClientInfo[] GetConnectedClients(int InstanceID);
        NoahClientState State { get; }
        bool EnableCurrentThreadTimeout { get; set; }
        #endregion

        #region Data and system commands (NoahSystemCS_SharedLib Noah4SystemCommand / Noah4EngineCommand / data objects)
        void HandleNoahDataWrapper(int InstanceID, ref object Data);
        #endregion

        #region User, patient, session
        IUser GetCurrentUser(int InstanceID);
        bool SetCurrentUserID(int InstanceID, int UserID);
        IPatient GetCurrentPatient(int InstanceID);
        IPatient GetPatient(int InstanceID, int PatientID);
        SwitchPatientRes SetCurrentPatientID(int InstanceID, int PatientID, out int LockedByUserID);
        SwitchPatientRes SetPatientByInfo(int InstanceID, int Service, int Room, int PID, out NCRCode Code, out int PatientID, out int LockedByUserID);
        int[] GetPatientIDsByInfo(int InstanceID, Object PatientInfo, out NCRCode Code);
        ISession GetCurrentSession(int InstanceID);
        PatientSetup[] GetPatientSetup(int InstanceID, int PatientID, int ModuleID);
        void PutPatientSetup(int InstanceID, PatientSetup Setup);
        bool StartNoahGUI(int InstanceID);
        #endregion

        #region Actions
        int AddAction(int InstanceID, int SessionID, short DataTypeCode, short DataFmtStd, string Description, byte[] PublicData, byte[] PrivateData, int[] ReferencedActions, bool Hidden, out int NewSessionID);
        void DeleteAction(int InstanceID, int SessionID, int ActionID);
        /// <summary>
        /// An action of the current patient changed: the server archives the version it holds and stores this one.
        /// </summary>
        void UpdateAction(int InstanceID, int ActionID, string Description, byte[] PublicData, byte[] PrivateData, int[] ReferencedActions, bool Hidden);
        List<IAction> GetArchivedActions(int InstanceID, int ActionID);
        List<IUnBoundAction> GetUnBoundActions(int InstanceID);
        IUnBoundAction AddUnBoundAction(int InstanceID);
        void DeleteUnBoundAction(int InstanceID, int Number);
        #endregion

        #region Modules
        List<IModule> GetModules(int InstanceID);
        List<IRunningModuleDescr> GetRunningModules(int InstanceID);
        NCRCode ModuleConnect(int InstanceID, int ModuleID, bool PrintHandler, bool SwitchPatientWithoutDisconnect, out object IMCModuleRef, out int ModuleHandle);
        void ModuleDisconnect(int InstanceID, int ModuleHandle);
        NCRCode IMCRequest(int InstanceID, int IMCServerID, int IMCClientID, object IMCClient);
        void RegisterModule(int InstanceID, int ManufacturerID, int ManufacturerModuleID, string ModuleName, int ModuleCategory, string ExePath, string ButtonDLLPath, string HelpPath, string PrintHandler, bool Show, List<IDataDescr> ActionMake, List<IDataDescr> ActionShow, List<IProtocol> Protocols, List<IManufacModulIds> ModuleAliases, string IMCServer, string UninstallCmd);
        void UnRegisterModule(int InstanceID, int ManufacturerID, int ManufacturerModuleID);
        void PutServiceAppDataRequirements(int InstanceID, int ModuleID, AppDataRequirements Requirements);
        #endregion

        #region Action converters, applications, extensions, storage
        void RegisterActionConverter(int InstanceID, NoahVersionType VersionType, string Path, short DataType, short FromDataFmt, short ToDataFmt, bool Validate);
        void UnregisterActionConverter(int InstanceID, short DataType, short FromDataFmt, short ToDataFmt, bool Validate);
        void RegisterNoah3ActionConverter(int InstanceID, string CLSID, int DataType, int FromDataFmt, int ToDataFmt, bool Validate);
        void UnRegisterNoah3ActionConverter(int InstanceID, short DataType, short FromDataFmt, short ToDataFmt, bool Validate);
        void RegisterNoahApp(int InstanceID, string CompanyName, string AppName, NoahAppType AppType, string ExePath, string ExeStartIn, string CmdLineArgs);
        void UnregisterNoahApp(int InstanceID, string CompanyName, string AppName);
        void RegisterNoahClientExtensionDLL(int InstanceID, string Path);
        void PutNewStorage(int InstanceID, string Path);
        void PutValidationFiles(int InstanceID, string Path);
        #endregion

        #region Manufacturer setup, licence
        string[] GetManufacturerSetupKeys(int InstanceID, int ManufacturerID);
        IManufacturerSetup[] GetManufacturerSetup(int InstanceID, int ManufacturerID, string[] Keys);
        void PutManufacturerSetup(int InstanceID, IManufacturerSetup[] Setup);
        void DeleteManufacturerSetup(int InstanceID, int ManufacturerID, string Key);
        LicenseInfo GetLicenseInfo(int InstanceID);
        #endregion

        #region Server data for the connected application (the NOAH server's calls of the same names)
        NoahDataObjects.DashboardAlert[] GetDashboardAlerts(int InstanceID, NoahDataObjects.DashboardAlertSearchOptions SearchOptions);
        void CreateDashboardAlert(int InstanceID, NoahDataObjects.DashboardAlert DashboardAlert);
        void UpdateDashboardAlert(int InstanceID, NoahDataObjects.DashboardAlert DashboardAlert);
        void ArchiveDashboardAlert(int InstanceID, Guid AlertGUID);
        int[] GetActionIDsFromDashboardGroup(int InstanceID, Guid Group);
        NoahDataObjects.AppPermission[] GetAppPermissions(int InstanceID);
        void PutAppPermissions(int InstanceID, NoahDataObjects.AppPermission[] AppPermissions);
        void DelAppPermissions(int InstanceID, NoahDataObjects.AppPermission[] AppPermissions);
        int[] GetMobileAppPermissions(int InstanceID, int ModuleID);
        void PutMobileAppPermissions(int InstanceID, int ModuleID, int[] PermissionIDs);
        void DelMobileAppPermissions(int InstanceID, int ModuleID, int[] PermissionIDs);
        NoahDataObjects.MobileApp[] GetMobileApps(int InstanceID);
        void RegisterMobileApp(int InstanceID, NoahDataObjects.MobileApp MobileApp);
        void UnregisterMobileApp(int InstanceID, int ModuleID);
        NoahDataObjects.MobileCnf GetMobileCnf(int InstanceID);
        void PutMobileCnf(int InstanceID, NoahDataObjects.MobileCnf MobileCnf);
        bool IsHostNameAvailable(int InstanceID, string HostName);
        void AddNameToRemoteHost(int InstanceID, string HostName);
        void DeleteNameForRemoteHost(int InstanceID, string HostName);
        string[] GetNamesForRemoteHost(int InstanceID);
        string[] ClaimRemoteHostNames(int InstanceID, string OwnershipKey);
        void ChangeEmail(int InstanceID, string Email);
        bool HIPAALogEnabled(int InstanceID);
        void HIPAALogEnable(int InstanceID, bool Enable);
        void HIPAALogAddRec(int InstanceID, NoahDataObjects.HIPAALogRec HIPAALogRec);
        object GetGlobalClientSettings(int InstanceID, string Key);
        void SetGlobalClientSettings(int InstanceID, string Key, object Value);
        void PutStaticCallContext(int InstanceID, string CallContext);
        #endregion

        #region Global objects, patient locks, data processing agreement (the server's, through the client)
        NoahDataInterfaces.IActionCategory[] GetActionCategories(int InstanceID);
        NoahDataInterfaces.IManufacturer[] GetManufacturers(int InstanceID);
        NoahDataInterfaces.IDataType[] GetDataTypes(int InstanceID);
        bool LockPatient(int InstanceID, int PatientID, out int LockedByUserID);
        void UnlockPatient(int InstanceID, int PatientID);
        NoahServerLib.DataProcessingAgreement GetAgreement(int InstanceID, NoahServerLib.DataProcessingAgreement Agreement);
        bool AcceptAgreement(int InstanceID, NoahServerLib.AcceptDataProcessingAgreement AcceptedAgreement);
        #endregion

        #region Activity log files (HIPAA log plug-in)
        string GetLogUtilizationRecord(int Index);
        string[] GetLogUtilizationFileList();
        string[] ReadFileFromServer(string Path, int ArchiveNumber);
        #endregion
    }

    /// <summary>
    /// One PC's NOAH client connected to the server; PatientId -1: no current patient.
    /// </summary>
    [Serializable]
    public class ConnectedClientInfo
    {
        public string ComputerName;
        public string IpAddress;
        public int ProcessId;
        public int PatientId = -1;
    }

    /// <summary>
    /// The client's state as the applications read it; LoginReturnMessage[0] &lt; 0 holds the last login error.
    /// </summary>
    [Serializable]
    public class NoahClientState
    {
        public int[] LoginReturnMessage = new int[] { 0 };
    }
}
