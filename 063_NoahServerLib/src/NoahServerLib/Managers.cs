using System;
using System.Collections.Generic;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahGlobalObjects;
using Action = NoahDataObjects.Action;
using DataType = NoahGlobalObjects.DataType;

namespace NoahServerLib
{
    // The managers the server publishes to each connected client. A client proxy answers its
    // INoahServer calls through them; the data calls carry the client's call context.

    public interface INoahDataManager : IDisposable
    {
        int GetNumberOfConnectedNoahClients();
        Patient GetPatient(int patientID, object callContext);
        Patient GetPatient(Guid patientguid, object callContext);
        byte[] GetPatientSetup(int patientID, int moduleID, object callContext);
        void DeletePatientSetup(int patientID, int moduleID, object callContext);
        PatientSetup[] GetPatientSetupForCompanyModules(int moduleId, object callContext);
        PatientSetup[] GetPatientsSetup(int patientId, int moduleId, object callContext);
        void PutPatientSetup(int patientID, int moduleID, byte[] setupData, object callContext);
        User GetUser(int id, object callContext);
        User GetUser(string UserName, object callContext);
        bool ValidateLogin(string LoginName, object Password, out int UserID, object callContext);
        byte[] GetUserSetup(int userID, int moduleID, object callContext);
        void DeleteUserSetup(int userID, int moduleID, object callContext);
        void PutUserSetup(int userID, int moduleID, byte[] setupData, object callContext);
        string GetDbManagedAssemblyName();
        bool ValidateXMLAudiogramFormat(byte[] data, ref string resultString);
        bool ValidateXMLFormat(byte[] data, short dataTypeCode, short dataFmtStd, ref string resultString);
        void PutValidationFiles(byte[] ba);
        void PutAction(opType ot, ref Action action, byte[] publicData, byte[] privateData, FastView fastView, object callContext);
        void ArchiveAction(int actionId, object callContext);
        void DeleteAction(int actionID, int DataTypeCode, object callContext);
        void DeleteArchivedActions(int actionId, object callContext);
        void PutSession(ref Session session, object callContext);
        void GetActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext);
        void GetFastView(int actionID, out FastView fastView, object callContext);
        FastView GetFastView(int actionID, object callContext);
        void DeleteFastView(int actionID, object callContext);
        Session GetSession(int sessionID, object callContext);
        Session[] GetSessions(int patientID, object callContext);
        void DeleteSession(int sessionID, object callContext);
        Action[] GetActions(int sessionID, object callContext);
        Action GetAction(int actionID, object callContext);
        int[] GetActionReferences(int actionID, object callContext);
        void DeleteActionReferences(int actionID, object callContext);
        void PutActionReferences(int actionID, int[] actionReferences, object callContext);
        int GetActionCollectionCount(int moduleID, object callContext);
        Action[] GetActionCollection(int moduleID, object callContext);
        int GetArchivedActionsCount(int actionId, object callContext);
        Action[] GetArchivedActions(int actionId, object callContext);
        Patient PutPatient(Patient patient, object callContext);
        void DeletePatient(int patientId, object callContext);
        Patient[] QueryPatient(Patient queryPatient, object callContext);
        int QueryPatientCount(Patient queryPatient, object callContext);
        int[] GetUnBoundActionIDs(DateTime startDate, DateTime endDate, object callContext);
        UnBoundAction GetUnBoundAction(int ActionID, object callContext);
        UnBoundAction[] GetUnBoundActions(int[] actionIDs, object callContext);
        void HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper);
        void PutUnBoundAction(opType ot, ref UnBoundAction action, byte[] publicData, byte[] privateData, object callContext);
        void ArchiveUnBoundAction(int actionId, object callContext);
        void GetUnBoundActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext);
        void DeleteUnBoundAction(int actionID, int DataTypeCode, object callContext);
        void DeleteArchivedUnBoundActions(int actionId, object callContext);
        int[] GetUnBoundActionReferences(int actionID, object callContext);
        void PutUnBoundActionReferences(int actionID, int[] actionReferences, object callContext);
        void DeleteUnBoundActionReferences(int actionID, object callContext);
        int GetArchivedUnBoundActionsCount(int actionId, object callContext);
        UnBoundAction[] GetArchivedUnBoundActions(int actionId, object callContext);
        void SetPreference(int id, byte[] preference, bool bAllowUpdate, object callContext);
        byte[] GetPreference(int id, object callContext);
        object DataAcessNoLogin(object obj);
        void DeletePatientIdentification(int patientID, int manufactureID, string identification, object callContext);
        int[] GetPatientFromIdentification(string identification, int manufactureID, object callContext);
        void PutPatientIdentification(int patientID, int manufactureID, string identification, object callContext);
        void HIPAALogAddRec(HIPAALogRec hlr, object callContext);
        List<HIPAALogRec> HIPAALogRetrieveRecs(ref Object ObjNextRec, DateTime StartDT, DateTime StopDT, object callContext);
        List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref Object ObjNextRec, DateTime StartDT, DateTime StopDT, string archiveFile, object callContext);
        long HIPAALogSize();
        string HIPAALogGetArchivedPath(object callContext);
        bool HIPAALogSaveArchivedPath(string path, object callContext);
        string[] HIPAALogGetArchivedFiles(object callContext);
        int HIPAALogArchiveRecords(DateTime priorToDate, object callContext);
        int HIPAALogDeleteRecords(DateTime priorToDate, object callContext);
        object HIPAALogBackupActivityLog(string backupPath, object callContext);
        object HIPAALogRestoreActivityLog(string backupPath, object callContext);
        HIPAALogCapabilities HIPAALogGetCapabilties(object callContext);
        ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys, object callContext);
        string[] GetManufacturerSetupKeys(int manufacturerid, object callContext);
        void PutManufacturerSetup(ManufacturerSetup[] setupdata, object callContext);
        void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs, object callContext);
        int[] GetMobileAppPermissions(int ModuleID, object callContext);
        void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs, object callContext);
        void PutAppPermissions(AppPermission[] appPermissions, object callContext);
        AppPermission[] GetAppPermissions(object callContext);
        void DelAppPermissions(AppPermission[] appPermissions, object callContext);
        void RegisterMobileApp(MobileApp mobileApp, object callContext);
        void UnregisterMobileApp(int ModuleID, object callContext);
        MobileApp[] GetMobileApps(object callContext);
        void PutStaticCallContext(string StaticCallContext, object callContext);
        void PutAppAcceptStates(AppAcceptState[] appAccepts, object callContext);
        void PutServiceAppDataRequirements(Int32 ModuleID, Object callContext, AppDataRequirements appDataRequirements);
        void CreateDashboardAlert(DashboardAlert dashboardAlert, object callContext);
        void UpdateDashboardAlert(DashboardAlert dashboardAlert, object callContext);
        void ArchiveDashboardAlert(Guid alertGUID, object callContext);
        DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions, object callContext);
        int[] GetActionIDsFromDashboardGroup(Guid group, object callContext);
    }

    public interface INoahEngineDataManager : IDisposable
    {
        void HandleNoahEngineDataObject(ref Object noahEngineDataObject);
    }

    /// <summary>
    /// The global objects (the .stg storage) shared by every client.
    /// </summary>
    public interface IGlobalObjectsManager
    {
        int GlobobVersion { get; }
        List<ActionCategory> ActionCategories { get; }
        List<DataType> DataTypes { get; }
        List<Manufacturer> Manufacturers { get; }
        List<ModuleCategory> ModuleCategories { get; }
        List<Protocol> Protocols { get; }
        void PutNewStorage(string stgName);
    }

    public interface ILockPatientManager
    {
        bool LockPatient(int PatientID, int UserID, out int LockedByUserID);
        bool UnlockPatient(int PatientID);
        bool UnlockLockPatient(int PatientID, Guid oldConnectionGUID, int UserID, out int LockedByUserID);
        void DumpPatientLocks();
    }

    /// <summary>
    /// What a client tells the server about itself, and the settings the server passes on to all
    /// clients.
    /// </summary>
    public interface INotificationManager
    {
        void PatientSelected(int patientID);
        void UserSelected(int userID);
        void ServerEventTrigger(EventType Event, object o);
        void SetGlobalClientSettings(string Key, object o);
        object GetGlobalClientSettings(string Key);
        void RemoveGlobalClientSettings(string Key);
        void MobileAppEditPatientsEnable(bool Enable);
        bool MobileAppEditPatientsEnabled { get; }
        void HIPAALogEnable(bool Enable);
        bool HIPAALogEnabled { get; }
    }

    public interface INoahLicenseManager
    {
        void GetLicenseInfo(out LicenseInfo licenseInfo);
        void CheckLicense();
        void IncrementNumberOfRunningLicenses();
        void DecrementNumberOfRunningLicenses();
        void ObtainLicense();
    }

    /// <summary>
    /// Server administration: the server lock, the connected clients and the mobile services.
    /// </summary>
    public interface INoahServerSideManager
    {
        bool LockServer(string lockMessage);
        bool UnlockServer();
        bool IsServerLocked(out string message);
        void HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper);
        List<ConnectedClientInfo> GetConnectedClientInfos();
        bool BroadcastEnable { get; set; }
        void RestartMobileServices(bool INet, bool local);
        void SetMobileServicesRunningState(bool? INetStart, bool? localStart);
        void GetMobileServicesRunningState(out bool INETRunning, out bool localRunning);
    }

    /// <summary>
    /// The server's own data: version and properties, the mobile configuration and agreement, the
    /// remote host names, and file access on the server machine.
    /// </summary>
    public interface IServerDataManager
    {
        ServerVersion GetServerVersion();
        ServerProperties GetServerProperties();
        DateTime ServerTime { get; }
        ClientRemotingCnf GetClientRemotingCnf();
        byte[] NetTest(byte[] ba);
        void PutMobileCnf(MobileCnf mobileCnf);
        MobileCnf GetMobileCnf();
        DataProcessingAgreement GetAgreement(DataProcessingAgreement agreement);
        bool AcceptAgreement(AcceptDataProcessingAgreement acceptedAgreement);
        bool RevokeAgreement();
        bool IsHostNameAvailable(string hostName);
        void AddNameToRemoteHost(string hostName);
        void DeleteNameForRemoteHost(string hostName);
        IEnumerable<string> GetNamesForRemoteHost();
        IEnumerable<string> ClaimRemoteHostNames(string ownershipKey);
        void ChangeEmail(string email);
        Guid FileOpen(string Path, System.IO.FileMode Mode, System.IO.FileAccess Access);
        byte[] FileRead(Guid FileHandle, Int32 Count);
        void FileWrite(Guid FileHandle, byte[] Data);
        void FileClose(Guid FileHandle);
        void FileDelete(string Path);
        void FileCopy(string SourcePath, string DestinationPath);
        void FileMove(string SourcePath, string DestinationPath);
    }
}
