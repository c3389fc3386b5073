using System;
using System.Collections.Generic;

namespace Privevex.Noah.ClientIF
{
    /// <summary>
    /// The type the IPC client activates (NoahClientConnect.NSClassName). In the client service it is the
    /// well-known object at ipc://NoahClientServer/NoahClientURI and hands each call to Server, the
    /// service's own INoahClient; in an application it is the remoting proxy to that object.
    /// </summary>
    public class NOAHClientIF : MarshalByRefObject, INoahClient
    {
        /// <summary>
        /// Set by the client service before it registers this type.
        /// </summary>
        public static INoahClient Server;

        private readonly INoahClient m_Target;

        public NOAHClientIF()
        {
        }

        protected NOAHClientIF(INoahClient Target)
        {
            m_Target = Target;
        }

        private INoahClient Target
        {
            get
            {
                INoahClient t = m_Target ?? Server;
                if (t == null)
                    throw new NCServerNull(null, false);
                return t;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Connect() { Target.Connect(); }
        public void ConnectNC(NCEventDelegate EventFct, string ServerName, IMSCallBack MSCallBack, int? ServerTCPPort, NoahAppType ConnectType, int NetIndex, long ClientVersion, string ModuleName, string BPIToken, string IdPServerName, int IdPPortNo, out int InstanceID) { Target.ConnectNC(EventFct, ServerName, MSCallBack, ServerTCPPort, ConnectType, NetIndex, ClientVersion, ModuleName, BPIToken, IdPServerName, IdPPortNo, out InstanceID); }
        public void BSConnectNC(NCEventDelegate EventFct, BSLoginDelegate Login, BSSetPatientIDByInfoDelegate SetPatientIDByInfo, BSGetPatientIDsByInfoDelegate GetPatientIDsByInfo, string ServerName, int? ServerTCPPort, NoahAppType ConnectType, string BPIToken, string IdPServerName, int IdPPortNo, out int InstanceID) { Target.BSConnectNC(EventFct, Login, SetPatientIDByInfo, GetPatientIDsByInfo, ServerName, ServerTCPPort, ConnectType, BPIToken, IdPServerName, IdPPortNo, out InstanceID); }
        public void Disconnect(int InstanceID) { Target.Disconnect(InstanceID); }
        public void GetServerProperties(int InstanceID, out NoahVersion ServerVersion, out DatabaseBlobs DatabaseBlobs, out string ManagedDbName, out string ServerMachineName) { Target.GetServerProperties(InstanceID, out ServerVersion, out DatabaseBlobs, out ManagedDbName, out ServerMachineName); }
        public bool IsServerConnected(int InstanceID) { return Target.IsServerConnected(InstanceID); }
        public ConnectedClientInfo[] GetConnectedClients(int InstanceID) { return Target.GetConnectedClients(InstanceID); }
        public NoahClientState State { get { return Target.State; } }
        public bool EnableCurrentThreadTimeout { get { return Target.EnableCurrentThreadTimeout; } set { Target.EnableCurrentThreadTimeout = value; } }
        public void HandleNoahDataWrapper(int InstanceID, ref object Data) { Target.HandleNoahDataWrapper(InstanceID, ref Data); }
        public IUser GetCurrentUser(int InstanceID) { return Target.GetCurrentUser(InstanceID); }
        public bool SetCurrentUserID(int InstanceID, int UserID) { return Target.SetCurrentUserID(InstanceID, UserID); }
        public IPatient GetCurrentPatient(int InstanceID) { return Target.GetCurrentPatient(InstanceID); }
        public IPatient GetPatient(int InstanceID, int PatientID) { return Target.GetPatient(InstanceID, PatientID); }
        public SwitchPatientRes SetCurrentPatientID(int InstanceID, int PatientID, out int LockedByUserID) { return Target.SetCurrentPatientID(InstanceID, PatientID, out LockedByUserID); }
        public SwitchPatientRes SetPatientByInfo(int InstanceID, int Service, int Room, int PID, out NCRCode Code, out int PatientID, out int LockedByUserID) { return Target.SetPatientByInfo(InstanceID, Service, Room, PID, out Code, out PatientID, out LockedByUserID); }
        public int[] GetPatientIDsByInfo(int InstanceID, Object PatientInfo, out NCRCode Code) { return Target.GetPatientIDsByInfo(InstanceID, PatientInfo, out Code); }
        public ISession GetCurrentSession(int InstanceID) { return Target.GetCurrentSession(InstanceID); }
        public PatientSetup[] GetPatientSetup(int InstanceID, int PatientID, int ModuleID) { return Target.GetPatientSetup(InstanceID, PatientID, ModuleID); }
        public void PutPatientSetup(int InstanceID, PatientSetup Setup) { Target.PutPatientSetup(InstanceID, Setup); }
        public bool StartNoahGUI(int InstanceID) { return Target.StartNoahGUI(InstanceID); }
        public int AddAction(int InstanceID, int SessionID, short DataTypeCode, short DataFmtStd, string Description, byte[] PublicData, byte[] PrivateData, int[] ReferencedActions, bool Hidden, out int NewSessionID) { return Target.AddAction(InstanceID, SessionID, DataTypeCode, DataFmtStd, Description, PublicData, PrivateData, ReferencedActions, Hidden, out NewSessionID); }
        public void DeleteAction(int InstanceID, int SessionID, int ActionID) { Target.DeleteAction(InstanceID, SessionID, ActionID); }
        public void UpdateAction(int InstanceID, int ActionID, string Description, byte[] PublicData, byte[] PrivateData, int[] ReferencedActions, bool Hidden) { Target.UpdateAction(InstanceID, ActionID, Description, PublicData, PrivateData, ReferencedActions, Hidden); }
        public List<IAction> GetArchivedActions(int InstanceID, int ActionID) { return Target.GetArchivedActions(InstanceID, ActionID); }
        public List<IUnBoundAction> GetUnBoundActions(int InstanceID) { return Target.GetUnBoundActions(InstanceID); }
        public IUnBoundAction AddUnBoundAction(int InstanceID) { return Target.AddUnBoundAction(InstanceID); }
        public void DeleteUnBoundAction(int InstanceID, int Number) { Target.DeleteUnBoundAction(InstanceID, Number); }
        public List<IModule> GetModules(int InstanceID) { return Target.GetModules(InstanceID); }
        public List<IRunningModuleDescr> GetRunningModules(int InstanceID) { return Target.GetRunningModules(InstanceID); }
        public NCRCode ModuleConnect(int InstanceID, int ModuleID, bool PrintHandler, bool SwitchPatientWithoutDisconnect, out object IMCModuleRef, out int ModuleHandle) { return Target.ModuleConnect(InstanceID, ModuleID, PrintHandler, SwitchPatientWithoutDisconnect, out IMCModuleRef, out ModuleHandle); }
        public void ModuleDisconnect(int InstanceID, int ModuleHandle) { Target.ModuleDisconnect(InstanceID, ModuleHandle); }
        public NCRCode IMCRequest(int InstanceID, int IMCServerID, int IMCClientID, object IMCClient) { return Target.IMCRequest(InstanceID, IMCServerID, IMCClientID, IMCClient); }
        public void RegisterModule(int InstanceID, int ManufacturerID, int ManufacturerModuleID, string ModuleName, int ModuleCategory, string ExePath, string ButtonDLLPath, string HelpPath, string PrintHandler, bool Show, List<IDataDescr> ActionMake, List<IDataDescr> ActionShow, List<IProtocol> Protocols, List<IManufacModulIds> ModuleAliases, string IMCServer, string UninstallCmd) { Target.RegisterModule(InstanceID, ManufacturerID, ManufacturerModuleID, ModuleName, ModuleCategory, ExePath, ButtonDLLPath, HelpPath, PrintHandler, Show, Registered.Copy(ActionMake), Registered.Copy(ActionShow), Registered.Copy(Protocols, InstanceID), Registered.Copy(ModuleAliases), IMCServer, UninstallCmd); }
        public void UnRegisterModule(int InstanceID, int ManufacturerID, int ManufacturerModuleID) { Target.UnRegisterModule(InstanceID, ManufacturerID, ManufacturerModuleID); }
        public void PutServiceAppDataRequirements(int InstanceID, int ModuleID, AppDataRequirements Requirements) { Target.PutServiceAppDataRequirements(InstanceID, ModuleID, Requirements); }
        public void RegisterActionConverter(int InstanceID, NoahVersionType VersionType, string Path, short DataType, short FromDataFmt, short ToDataFmt, bool Validate) { Target.RegisterActionConverter(InstanceID, VersionType, Path, DataType, FromDataFmt, ToDataFmt, Validate); }
        public void UnregisterActionConverter(int InstanceID, short DataType, short FromDataFmt, short ToDataFmt, bool Validate) { Target.UnregisterActionConverter(InstanceID, DataType, FromDataFmt, ToDataFmt, Validate); }
        public void RegisterNoah3ActionConverter(int InstanceID, string CLSID, int DataType, int FromDataFmt, int ToDataFmt, bool Validate) { Target.RegisterNoah3ActionConverter(InstanceID, CLSID, DataType, FromDataFmt, ToDataFmt, Validate); }
        public void UnRegisterNoah3ActionConverter(int InstanceID, short DataType, short FromDataFmt, short ToDataFmt, bool Validate) { Target.UnRegisterNoah3ActionConverter(InstanceID, DataType, FromDataFmt, ToDataFmt, Validate); }
        public void RegisterNoahApp(int InstanceID, string CompanyName, string AppName, NoahAppType AppType, string ExePath, string ExeStartIn, string CmdLineArgs) { Target.RegisterNoahApp(InstanceID, CompanyName, AppName, AppType, ExePath, ExeStartIn, CmdLineArgs); }
        public void UnregisterNoahApp(int InstanceID, string CompanyName, string AppName) { Target.UnregisterNoahApp(InstanceID, CompanyName, AppName); }
        public void RegisterNoahClientExtensionDLL(int InstanceID, string Path) { Target.RegisterNoahClientExtensionDLL(InstanceID, Path); }
        public void PutNewStorage(int InstanceID, string Path) { Target.PutNewStorage(InstanceID, Path); }
        public void PutValidationFiles(int InstanceID, string Path) { Target.PutValidationFiles(InstanceID, Path); }
        public string[] GetManufacturerSetupKeys(int InstanceID, int ManufacturerID) { return Target.GetManufacturerSetupKeys(InstanceID, ManufacturerID); }
        public IManufacturerSetup[] GetManufacturerSetup(int InstanceID, int ManufacturerID, string[] Keys) { return Target.GetManufacturerSetup(InstanceID, ManufacturerID, Keys); }
        public void PutManufacturerSetup(int InstanceID, IManufacturerSetup[] Setup) { Target.PutManufacturerSetup(InstanceID, Setup); }
        public void DeleteManufacturerSetup(int InstanceID, int ManufacturerID, string Key) { Target.DeleteManufacturerSetup(InstanceID, ManufacturerID, Key); }
        public LicenseInfo GetLicenseInfo(int InstanceID) { return Target.GetLicenseInfo(InstanceID); }
        public NoahDataObjects.DashboardAlert[] GetDashboardAlerts(int InstanceID, NoahDataObjects.DashboardAlertSearchOptions SearchOptions) { return Target.GetDashboardAlerts(InstanceID, SearchOptions); }
        public void CreateDashboardAlert(int InstanceID, NoahDataObjects.DashboardAlert DashboardAlert) { Target.CreateDashboardAlert(InstanceID, DashboardAlert); }
        public void UpdateDashboardAlert(int InstanceID, NoahDataObjects.DashboardAlert DashboardAlert) { Target.UpdateDashboardAlert(InstanceID, DashboardAlert); }
        public void ArchiveDashboardAlert(int InstanceID, Guid AlertGUID) { Target.ArchiveDashboardAlert(InstanceID, AlertGUID); }
        public int[] GetActionIDsFromDashboardGroup(int InstanceID, Guid Group) { return Target.GetActionIDsFromDashboardGroup(InstanceID, Group); }
        public NoahDataObjects.AppPermission[] GetAppPermissions(int InstanceID) { return Target.GetAppPermissions(InstanceID); }
        public void PutAppPermissions(int InstanceID, NoahDataObjects.AppPermission[] AppPermissions) { Target.PutAppPermissions(InstanceID, AppPermissions); }
        public void DelAppPermissions(int InstanceID, NoahDataObjects.AppPermission[] AppPermissions) { Target.DelAppPermissions(InstanceID, AppPermissions); }
        public int[] GetMobileAppPermissions(int InstanceID, int ModuleID) { return Target.GetMobileAppPermissions(InstanceID, ModuleID); }
        public void PutMobileAppPermissions(int InstanceID, int ModuleID, int[] PermissionIDs) { Target.PutMobileAppPermissions(InstanceID, ModuleID, PermissionIDs); }
        public void DelMobileAppPermissions(int InstanceID, int ModuleID, int[] PermissionIDs) { Target.DelMobileAppPermissions(InstanceID, ModuleID, PermissionIDs); }
        public NoahDataObjects.MobileApp[] GetMobileApps(int InstanceID) { return Target.GetMobileApps(InstanceID); }
        public void RegisterMobileApp(int InstanceID, NoahDataObjects.MobileApp MobileApp) { Target.RegisterMobileApp(InstanceID, MobileApp); }
        public void UnregisterMobileApp(int InstanceID, int ModuleID) { Target.UnregisterMobileApp(InstanceID, ModuleID); }
        public NoahDataObjects.MobileCnf GetMobileCnf(int InstanceID) { return Target.GetMobileCnf(InstanceID); }
        public void PutMobileCnf(int InstanceID, NoahDataObjects.MobileCnf MobileCnf) { Target.PutMobileCnf(InstanceID, MobileCnf); }
        public bool IsHostNameAvailable(int InstanceID, string HostName) { return Target.IsHostNameAvailable(InstanceID, HostName); }
        public void AddNameToRemoteHost(int InstanceID, string HostName) { Target.AddNameToRemoteHost(InstanceID, HostName); }
        public void DeleteNameForRemoteHost(int InstanceID, string HostName) { Target.DeleteNameForRemoteHost(InstanceID, HostName); }
        public string[] GetNamesForRemoteHost(int InstanceID) { return Target.GetNamesForRemoteHost(InstanceID); }
        public string[] ClaimRemoteHostNames(int InstanceID, string OwnershipKey) { return Target.ClaimRemoteHostNames(InstanceID, OwnershipKey); }
        public void ChangeEmail(int InstanceID, string Email) { Target.ChangeEmail(InstanceID, Email); }
        public bool HIPAALogEnabled(int InstanceID) { return Target.HIPAALogEnabled(InstanceID); }
        public void HIPAALogEnable(int InstanceID, bool Enable) { Target.HIPAALogEnable(InstanceID, Enable); }
        public void HIPAALogAddRec(int InstanceID, NoahDataObjects.HIPAALogRec HIPAALogRec) { Target.HIPAALogAddRec(InstanceID, HIPAALogRec); }
        public object GetGlobalClientSettings(int InstanceID, string Key) { return Target.GetGlobalClientSettings(InstanceID, Key); }
        public void SetGlobalClientSettings(int InstanceID, string Key, object Value) { Target.SetGlobalClientSettings(InstanceID, Key, Value); }
        public void PutStaticCallContext(int InstanceID, string CallContext) { Target.PutStaticCallContext(InstanceID, CallContext); }
        public NoahDataInterfaces.IActionCategory[] GetActionCategories(int InstanceID) { return Target.GetActionCategories(InstanceID); }
        public NoahDataInterfaces.IManufacturer[] GetManufacturers(int InstanceID) { return Target.GetManufacturers(InstanceID); }
        public NoahDataInterfaces.IDataType[] GetDataTypes(int InstanceID) { return Target.GetDataTypes(InstanceID); }
        public bool LockPatient(int InstanceID, int PatientID, out int LockedByUserID) { return Target.LockPatient(InstanceID, PatientID, out LockedByUserID); }
        public void UnlockPatient(int InstanceID, int PatientID) { Target.UnlockPatient(InstanceID, PatientID); }
        public NoahServerLib.DataProcessingAgreement GetAgreement(int InstanceID, NoahServerLib.DataProcessingAgreement Agreement) { return Target.GetAgreement(InstanceID, Agreement); }
        public bool AcceptAgreement(int InstanceID, NoahServerLib.AcceptDataProcessingAgreement AcceptedAgreement) { return Target.AcceptAgreement(InstanceID, AcceptedAgreement); }
        public string GetLogUtilizationRecord(int Index) { return Target.GetLogUtilizationRecord(Index); }
        public string[] GetLogUtilizationFileList() { return Target.GetLogUtilizationFileList(); }
        public string[] ReadFileFromServer(string Path, int ArchiveNumber) { return Target.ReadFileFromServer(Path, ArchiveNumber); }
    }
}

namespace Privevex.Noah.CommProxy
{
    using Privevex.Noah.ClientIF;

    /// <summary>
    /// The client object one NoahClientConnect hands out: calls go to the proxy it wraps.
    /// </summary>
    internal class NCShareableWrapper : NOAHClientIF
    {
        public readonly string ServerName;
        public readonly int InstanceID;

        public NCShareableWrapper(INoahClient Client, string ServerName, int InstanceID)
            : base(Client)
        {
            this.ServerName = ServerName;
            this.InstanceID = InstanceID;
        }
    }
}
