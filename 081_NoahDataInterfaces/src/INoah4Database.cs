using System;
using System.Collections.Generic;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using Action = NoahDataObjects.Action;

namespace NoahDataInterfaces
{
    /// <summary>
    /// The Noah 4 patient database plug-in the server loads by path. The calls that take a
    /// callContext are the per-client ones; the calls without it are the server's own.
    /// </summary>
    public interface INoah4Database : IDisposable
    {
        void SetServiceAppEventCallback(ServiceAppEventCallback callback);
        void SetNotificationCallback(DatabaselayerNotification callback);
        DatabaseNotification HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper);
        object DataAccessNoLogin(object obj);
        void PutStaticCallContext(string StaticCallContext, object callContext);

        // Patients and their setups
        Patient GetPatient(int patientID, object callContext);
        Patient GetPatient(Guid patientguid, object callContext);
        Patient PutPatient(Patient patient, object callContext);
        void DeletePatient(int patientId, object callContext);
        Patient[] GetPatients(string searchText, int Page, int PageSize, ref int? QueryTotalNoOfPatients, object callContext);
        Patient[] GetUpdatedPatients(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, object callContext);
        PatientSetup[] GetPatientsSetup(int patientId, int moduleId, object callContext);
        byte[] GetPatientSetup(int patientID, int moduleID, object callContext);
        void DeletePatientSetup(int patientID, int moduleID, object callContext);
        void PutPatientSetup(int patientID, int moduleID, byte[] setupData, object callContext);
        PatientSetup[] GetPatientSetupForCompanyModules(int moduleId, object callContext);
        void DeletePatientIdentification(int patientID, int manufactureID, string identification, object callContext);
        int[] GetPatientFromIdentification(string identification, int manufactureID, object callContext);
        void PutPatientIdentification(int patientID, int manufactureID, string identification, object callContext);

        // Users and login
        User GetUser(int id, object callContext);
        User GetUser(string UserName, object callContext);
        UserPrivilege GetUserPrivilege(int userID, object callContext);
        byte[] GetUserSetup(int userID, int moduleID, object callContext);
        void DeleteUserSetup(int userID, int moduleID, object callContext);
        void PutUserSetup(int userID, int moduleID, byte[] setupData, object callContext);
        User GetServiceAppUser(int ModuleID, object callContext);
        bool ValidateLogin(string username, object password, out int userid, object callContext);
        bool ValidateLogin(string username, string password, NoahMobileInfo noahMobileInfo, out int userid, out object callContext);
        bool ValidateUserSingleSignOn(Noah4ValidateUserSingleSignOn loginUser, out Noah4ValidateUserReply noah4ValidateUserReply);

        // Sessions, actions and fast views
        void PutSession(ref Session session, object callContext);
        Session[] GetSessions(int patientID, object callContext);
        Session GetSession(int sessionID, object callContext);
        void DeleteSession(int sessionID, object callContext);
        void PutAction(ref Action action, byte[] publicData, byte[] privateData, FastView fastView, object callContext);
        Action GetAction(int actionid, object callContext);
        Action GetAction(Guid actionGUID, object callContext);
        Action[] GetActions(int sessionID, object callContext);
        Action[] GetActions(int PatientID, ActionFilter ActionFilter, object callContext);
        ActionEx[] GetUpdatedActions(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, int[] DataTypes, object callContext);
        void GetActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext);
        void ArchiveAction(int actionId, object callContext);
        void DeleteAction(int actionID, object callContext);
        void DeleteArchivedActions(int actionId, object callContext);
        int GetArchivedActionsCount(int actionId, object callContext);
        Action[] GetArchivedActions(int actionId, object callContext);
        void DeleteActionReferences(int actionID, object callContext);
        void PutActionReferences(int actionID, int[] actionReferences, object callContext);
        int[] GetActionReferences(int actionid, object callContext);
        int[] ActionReferencedBy(int ActionID, object callContext);
        int GetActionCollectionCount(int moduleID, object callContext);
        Action[] GetActionCollection(int moduleID, object callContext);
        void GetFastView(int actionID, out FastView fastView, object callContext);
        void DeleteFastView(int actionID, object callContext);

        // Dashboard alerts
        void CreateDashboardAlert(DashboardAlert dashboardAlert, object callContext);
        void UpdateDashboardAlert(DashboardAlert dashboardAlert, object callContext);
        DashboardAlert RetrieveDashboardAlert(Guid alertGUID, object callContext);
        void DeleteDashboardAlert(Guid alertGUID, object callContext);
        void CreateArchivedDashboardAlert(DashboardAlert dashboardAlert, object callContext);
        void UpdateArchivedDashboardAlert(DashboardAlert dashboardAlert, object callContext);
        DashboardAlert RetrieveArchivedDashboardAlert(Guid alertGUID, object callContext);
        void DeleteArchivedDashboardAlert(Guid alertGUID, object callContext);
        int[] GetActionIDsFromDashboardGroup(Guid group, object callContext);
        DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions, object callContext);

        // Manufacturer setups, preferences, apps and permissions
        ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys, object callContext);
        string[] GetManufacturerSetupKeys(int manufacturerid, object callContext);
        void PutManufacturerSetup(ManufacturerSetup[] setupdata, object callContext);
        void SetPreference(int id, byte[] preference, bool bAllowUpdate, object callContext);
        byte[] GetPreference(int id, object callContext);
        void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs, object callContext);
        int[] GetMobileAppPermissions(int ModuleID, object callContext);
        void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs, object callContext);
        void PutAppPermissions(AppPermission[] appPermissions, object callContext);
        AppPermission[] GetAppPermissions(object callContext);
        void DelAppPermissions(AppPermission[] appPermissions, object callContext);
        void RegisterMobileApp(MobileApp mobileApp, object callContext);
        void UnregisterMobileApp(int ModuleID, object callContext);
        MobileApp[] GetMobileApps(object callContext);

        // The server's own calls
        int ServiceAppsRegisteredAndAccepted();
        DatabaseVersion GetDatabaseVersion();
        DatabaseBlobs GetDatabaseBlobs();
        INoah4HIPAALog GetHIPAALogInterface();
        void Commit();
        /// <summary>
        /// Whether the database gives new patients their numbers (the server administration sets it).
        /// </summary>
        bool AutomaticPatientNumbering { get; set; }
        /// <summary>
        /// What the applications show of the database: "DatabaseType", "DatabaseSize" (text), where known.
        /// </summary>
        Dictionary<string, object> GetDatabaseProperties();
        Patient GetPatient(int patientID);
        Patient GetPatient(Guid patientGUID);
        Patient[] GetPatients(string searchText, int Page, int PageSize, out int? QueryTotalNoOfPatients);
        Patient[] GetPatients(int manufacturerId, string identification, int page, int pageSize, out int? totalNbOfPatients);
        Patient[] GetUpdatedPatients(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime);
        PutResult<Patient> CreateAndPutPatient(Patient patient, string UserName);
        string AssignPatientToManufacturerId(int patientId, int manufacturerId, string identification);
        string DeleteManufacturerIdFromPatient(int patientId, int manufacturerId, string identification);
        User GetUser(int userID);
        User GetUser(string name);
        UserPrivilege GetUserPrivilege(int userID);
        User GetServiceAppUser(int ModuleID);
        Session[] GetSessions(int patientID);
        Session GetSession(int patientID, int sessionID);
        void PutSession(int patientID, ref Session session);
        Action[] GetActions(int patientID, int sessionID);
        Action[] GetActions(int PatientID, ActionFilter ActionFilter);
        Action GetAction(int patientID, int sessionID, int actionID);
        Action GetActionWithData(int patientID, int sessionID, int actionID, out byte[] publicdata, out byte[] privatedata);
        void PutAction(int patientID, ref Action action, byte[] publicData, byte[] privateData);
        ActionEx[] GetUpdatedActions(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, int[] DataTypes);
        int[] GetActionReferences(int actionID);
        void PutActionReferences(int patientID, int sessionID, int actionID, int[] actionReferences);
        int[] ActionReferencedBy(int ActionID);
        FastView GetFastView(int actionID);
        void PutFastView(int actionID, FastView fastView);
        void DeleteFastView(int actionID);
        byte[] GetPreferences(int id);
        void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs);
        int[] GetMobileAppPermissions(int ModuleID);
        void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs);
        void PutAppPermissions(AppPermission[] appPermissions);
        AppPermission[] GetAppPermissions();
        void DelAppPermissions(AppPermission[] appPermissions);
        void RegisterMobileApp(MobileApp mobileApp);
        void UnregisterMobileApp(int ModuleID);
        MobileApp[] GetMobileApps();
    }

    /// <summary>
    /// The unbound actions of the Noah 4 database; the database plug-in implements it beside
    /// INoah4Database.
    /// </summary>
    public interface INoah4UnBoundActionDatabase : IDisposable
    {
        int[] GetUnBoundActionIDs(DateTime startDate, DateTime endDate, object callContext);
        UnBoundAction GetUnBoundAction(int ActionID, object callContext);
        UnBoundAction[] GetUnBoundActions(int[] actionIDs, object callContext);
        void PutUnBoundAction(ref UnBoundAction action, byte[] publicData, byte[] privateData, object callContext);
        void ArchiveUnBoundAction(int actionId, object callContext);
        void GetUnBoundActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext);
        void DeleteUnBoundAction(int actionID, object callContext);
        void DeleteArchivedUnBoundActions(int actionId, object callContext);
        int GetArchivedUnBoundActionsCount(int actionId, object callContext);
        UnBoundAction[] GetArchivedUnBoundActions(int actionId, object callContext);
        int[] GetUnBoundActionReferences(int actionID, object callContext);
        void PutUnBoundActionReferences(int actionID, int[] actionReferences, object callContext);
        void DeleteUnBoundActionReferences(int actionID, object callContext);
    }

    /// <summary>
    /// A user database whose login name may differ from the name typed at login.
    /// </summary>
    public interface INoah4UserInfoDatabase
    {
        bool ValidateLogin(string username, string password, out int userID, out string loginName);
    }

    /// <summary>
    /// The users of the Noah database as the system commands (NoahSystemCS) list and write them:
    /// Noah4User.Rights holds the user's RoleID, Password the stored server hash (069 PasswordHash).
    /// The database plug-in implements it beside INoah4Database.
    /// </summary>
    public interface INoah4UserDatabase
    {
        Noah4User[] GetUsers();
        /// <summary>Adds the user (ID 0) or writes all its fields; the login name is unique.</summary>
        void PutUser(Noah4User user);
    }

    /// <summary>
    /// The web integration (WELVOLIA) of the database plug-in, where it has one; the system commands
    /// of the same names are answered through it. The plug-in implements it beside INoah4Database.
    /// </summary>
    public interface INoah4WebIntegration
    {
        /// <summary>Integration running with a valid WELVOLIA licence.</summary>
        bool IsWELVOLIAEnabled { get; }
        List<Noah4WELVOLIAPatientActions> GetPatientsToResolve();
        /// <summary>The patient's imports are resolved; returns how many were waiting.</summary>
        int UpdateResolvedPatientInWELVOLIA(int patientID);
        bool IsResolveNeeded();
        /// <summary>Sends the patient's actions to the business system; returns when sent (or refused).</summary>
        void WebExportNoah4Action(Noah4WebExportNoah4Action export);
        /// <summary>The custom metadata assembly the integration was configured with; null for none.</summary>
        byte[] GetCustomMetaDataAssembly();
    }

    /// <summary>
    /// The server's configuration database; engine commands (Noah4EngineCommand) pass through
    /// HandleNoahEngineDataObject and come back with their result.
    /// </summary>
    public interface INoah4CfgDatabase : IDisposable
    {
        void HandleNoahEngineDataObject(ref object noahEngineDataObject);
    }

    /// <summary>
    /// The server's database backup.
    /// </summary>
    public interface INoahBackup : IDisposable
    {
    }
}
