using log4net;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Action = NoahDataObjects.Action;

namespace NoahDatabaseCoreCloud
{
    /// <summary>
    /// The database plug-in as the server loads it (ServerSettings.ManagedDatabaseInterface): the
    /// server's synchronous calls run the cloud database's asynchronous ones; patients are listed (a
    /// page, from 1) through the cloud's patient search. What the cloud database does not hold
    /// (dashboard alerts, archives, mobile apps, change lists) is refused with NotSupportedException;
    /// so are changes to the tenant's users, which the cloud keeps.
    /// The call context is not used: the cloud knows the tenant only.
    /// </summary>
    public partial class NoahDatabaseCoreCloud : INoah4Database, INoah4UnBoundActionDatabase, INoah4HIPAALog, INoah4UserDatabase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NoahDatabaseCoreCloud));

        private ServiceAppEventCallback serviceAppEventCallback;
        private DatabaselayerNotification notifyCallBack;

        /// <summary>
        /// The cloud service named by the plug-in's settings (NoahDatabaseCoreCloud.dll.config).
        /// </summary>
        public NoahDatabaseCoreCloud() : this(CloudSettings.Load())
        {
        }

        private NoahDatabaseCoreCloud(NameValueCollection settings)
            : this(settings["ApiHost"], int.Parse(settings["ApiPort"] ?? "443"), Guid.Parse(settings["TenantId"] ?? ""),
                  Guid.Parse(settings["BpiToken"] ?? ""), Guid.Parse(settings["ServerGuid"] ?? Guid.Empty.ToString()))
        {
        }

        internal delegate object AsyncMethodCaller(object obj);

        private static T Run<T>(Task<T> task)
        {
            return task.GetAwaiter().GetResult();
        }

        private static void Run(Task task)
        {
            task.GetAwaiter().GetResult();
        }

        private static NotSupportedException NotInTheCloud(string call)
        {
            return new NotSupportedException(call + " is not available on the cloud database");
        }

        public void Dispose()
        {
        }

        public void SetServiceAppEventCallback(ServiceAppEventCallback callback)
        {
            serviceAppEventCallback = callback;
        }

        public void SetNotificationCallback(DatabaselayerNotification callback)
        {
            notifyCallBack = callback;
        }

        public object DataAccessNoLogin(object obj) { return Run(DataAccessNoLoginAsync(obj)); }

        public void PutStaticCallContext(string StaticCallContext, object callContext)
        {
        }

        #region Patients and their setups

        public Patient GetPatient(int patientID, object callContext) { return Run(GetPatientAsync(patientID)); }
        public Patient GetPatient(Guid patientguid, object callContext) { return Run(GetPatientAsync(patientguid)); }
        public Patient PutPatient(Patient patient, object callContext) { return Run(PutPatientAsync(patient)); }
        public void DeletePatient(int patientId, object callContext) { Run(m_DataManager.DelPatientAsync(patientId)); }
        public Patient[] GetPatients(string searchText, int Page, int PageSize, ref int? QueryTotalNoOfPatients, object callContext)
        {
            Noah4Patient[] found = Run(m_DataManager.SearchPatientsAsync(new Noah4GetPatients { Search = new SearchColumn { SearchString = searchText } }));
            QueryTotalNoOfPatients = found.Length;
            long skip = (long)Math.Max(Page - 1, 0) * PageSize;
            return found.Skip((int)Math.Min(skip, int.MaxValue)).Take(PageSize).Select(n =>
            {
                Patient p = Util.CreatePatientFronNoah4Patientobject(n);
                p.patientGuid = n.PatientGUID;
                p.Active = n.ActivePatient;
                p.userID = n.UserID;
                return p;
            }).ToArray();
        }
        public Patient[] GetUpdatedPatients(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, object callContext) { throw NotInTheCloud("GetUpdatedPatients"); }
        public PatientSetup[] GetPatientsSetup(int patientId, int moduleId, object callContext) { return Run(GetPatientsSetupAsync(patientId, moduleId)); }
        public byte[] GetPatientSetup(int patientID, int moduleID, object callContext) { return Run(GetPatientSetupAsync(patientID, moduleID)); }
        public void DeletePatientSetup(int patientID, int moduleID, object callContext) { Run(DeletePatientSetupAsync(patientID, moduleID)); }
        public void PutPatientSetup(int patientID, int moduleID, byte[] setupData, object callContext) { Run(PutPatientSetupAsync(patientID, moduleID, setupData)); }
        public PatientSetup[] GetPatientSetupForCompanyModules(int moduleId, object callContext) { return Run(GetPatientSetupForCompanyModulesAsync(moduleId)); }
        public void DeletePatientIdentification(int patientID, int manufactureID, string identification, object callContext) { Run(DeletePatientIdentificationAsync(patientID, manufactureID, identification)); }
        public int[] GetPatientFromIdentification(string identification, int manufactureID, object callContext) { return Run(GetPatientFromIdentificationAsync(identification, manufactureID)); }
        public void PutPatientIdentification(int patientID, int manufactureID, string identification, object callContext) { Run(PutPatientIdentificationAsync(patientID, manufactureID, identification)); }

        #endregion

        #region Users and login

        public User GetUser(int id, object callContext) { return Run(GetUserAsync(id)); }
        public User GetUser(string UserName, object callContext) { return Run(GetUserAsync(UserName)); }
        public UserPrivilege GetUserPrivilege(int userID, object callContext) { throw NotInTheCloud("GetUserPrivilege"); }
        public byte[] GetUserSetup(int userID, int moduleID, object callContext) { throw NotInTheCloud("GetUserSetup"); }
        public void DeleteUserSetup(int userID, int moduleID, object callContext) { throw NotInTheCloud("DeleteUserSetup"); }
        public void PutUserSetup(int userID, int moduleID, byte[] setupData, object callContext) { throw NotInTheCloud("PutUserSetup"); }
        public User GetServiceAppUser(int ModuleID, object callContext) { throw NotInTheCloud("GetServiceAppUser"); }
        public bool ValidateLogin(string username, object password, out int userid, object callContext) { return ValidateLogin(username, password, out userid); }
        public bool ValidateLogin(string username, string password, NoahMobileInfo noahMobileInfo, out int userid, out object callContext) { throw NotInTheCloud("ValidateLogin (mobile)"); }
        public bool ValidateUserSingleSignOn(Noah4ValidateUserSingleSignOn loginUser, out Noah4ValidateUserReply noah4ValidateUserReply) { throw NotInTheCloud("ValidateUserSingleSignOn"); }
        public Noah4User[] GetUsers() { return Run(m_DataManager.GetUsersAsync()); }
        public void PutUser(Noah4User user) { throw NotInTheCloud("PutUser"); }

        #endregion

        #region Sessions, actions and fast views

        public void PutSession(ref Session session, object callContext) { PutSession(ref session); }
        public Session[] GetSessions(int patientID, object callContext) { return Run(GetSessionsAsync(patientID)); }
        public Session GetSession(int sessionID, object callContext) { return Run(GetSessionAsync(sessionID)); }
        public void DeleteSession(int sessionID, object callContext) { Run(DeleteSessionAsync(sessionID)); }
        public void PutAction(ref Action action, byte[] publicData, byte[] privateData, FastView fastView, object callContext) { PutAction(ref action, publicData, privateData, fastView != null, fastView, false, null); }
        public Action GetAction(int actionid, object callContext) { return Run(GetActionAsync(actionid)); }
        public Action GetAction(Guid actionGUID, object callContext) { return Run(GetActionAsync(actionGUID)); }
        public Action[] GetActions(int sessionID, object callContext) { return Run(GetActionsAsync(sessionID)); }
        public Action[] GetActions(int PatientID, ActionFilter ActionFilter, object callContext) { throw NotInTheCloud("GetActions (filter)"); }
        public ActionEx[] GetUpdatedActions(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, int[] DataTypes, object callContext) { throw NotInTheCloud("GetUpdatedActions"); }
        public void GetActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext) { GetActionData(actionID, out publicData, out privateData); }
        public void ArchiveAction(int actionId, object callContext) { throw NotInTheCloud("ArchiveAction"); }
        public void DeleteAction(int actionID, object callContext) { Run(DeleteActionAsync(actionID)); }
        public void DeleteArchivedActions(int actionId, object callContext) { throw NotInTheCloud("DeleteArchivedActions"); }
        public int GetArchivedActionsCount(int actionId, object callContext) { throw NotInTheCloud("GetArchivedActionsCount"); }
        public Action[] GetArchivedActions(int actionId, object callContext) { throw NotInTheCloud("GetArchivedActions"); }
        public void DeleteActionReferences(int actionID, object callContext) { Run(DeleteActionReferencesAsync(actionID)); }
        public void PutActionReferences(int actionID, int[] actionReferences, object callContext) { Run(PutActionReferencesAsync(actionID, actionReferences)); }
        public int[] GetActionReferences(int actionid, object callContext) { return Run(GetActionReferencesAsync(actionid)); }
        public int[] ActionReferencedBy(int ActionID, object callContext) { throw NotInTheCloud("ActionReferencedBy"); }
        public int GetActionCollectionCount(int moduleID, object callContext) { Action[] actions = Run(GetActionCollectionAsync(moduleID)); return actions == null ? 0 : actions.Length; }
        public Action[] GetActionCollection(int moduleID, object callContext) { return Run(GetActionCollectionAsync(moduleID)); }
        public void GetFastView(int actionID, out FastView fastView, object callContext) { GetFastView(actionID, out fastView); }
        public void DeleteFastView(int actionID, object callContext) { Run(DeleteFastViewAsync(actionID)); }

        #endregion

        #region Dashboard alerts

        public void CreateDashboardAlert(DashboardAlert dashboardAlert, object callContext) { throw NotInTheCloud("CreateDashboardAlert"); }
        public void UpdateDashboardAlert(DashboardAlert dashboardAlert, object callContext) { throw NotInTheCloud("UpdateDashboardAlert"); }
        public DashboardAlert RetrieveDashboardAlert(Guid alertGUID, object callContext) { throw NotInTheCloud("RetrieveDashboardAlert"); }
        public void DeleteDashboardAlert(Guid alertGUID, object callContext) { throw NotInTheCloud("DeleteDashboardAlert"); }
        public void CreateArchivedDashboardAlert(DashboardAlert dashboardAlert, object callContext) { throw NotInTheCloud("CreateArchivedDashboardAlert"); }
        public void UpdateArchivedDashboardAlert(DashboardAlert dashboardAlert, object callContext) { throw NotInTheCloud("UpdateArchivedDashboardAlert"); }
        public DashboardAlert RetrieveArchivedDashboardAlert(Guid alertGUID, object callContext) { throw NotInTheCloud("RetrieveArchivedDashboardAlert"); }
        public void DeleteArchivedDashboardAlert(Guid alertGUID, object callContext) { throw NotInTheCloud("DeleteArchivedDashboardAlert"); }
        public int[] GetActionIDsFromDashboardGroup(Guid group, object callContext) { throw NotInTheCloud("GetActionIDsFromDashboardGroup"); }
        public DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions, object callContext) { throw NotInTheCloud("GetDashboardAlerts"); }

        #endregion

        #region Manufacturer setups, preferences, apps and permissions

        public ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys, object callContext) { return Run(GetManufacturerSetupAsync(manufacturerid, keys)); }
        public string[] GetManufacturerSetupKeys(int manufacturerid, object callContext) { return Run(GetManufacturerSetupKeysAsync(manufacturerid)); }
        public void PutManufacturerSetup(ManufacturerSetup[] setupdata, object callContext) { Run(PutManufacturerSetupAsync(setupdata)); }
        public void SetPreference(int id, byte[] preference, bool bAllowUpdate, object callContext) { throw NotInTheCloud("SetPreference"); }
        public byte[] GetPreference(int id, object callContext) { return Run(GetPreferenceAsync(id)); }
        public void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs, object callContext) { throw NotInTheCloud("PutMobileAppPermissions"); }
        public int[] GetMobileAppPermissions(int ModuleID, object callContext) { throw NotInTheCloud("GetMobileAppPermissions"); }
        public void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs, object callContext) { throw NotInTheCloud("DelMobileAppPermissions"); }
        public void PutAppPermissions(AppPermission[] appPermissions, object callContext) { Run(PutAppPermissionsAsync(appPermissions)); }
        public AppPermission[] GetAppPermissions(object callContext) { return Run(GetAppPermissionsAsync()); }
        public void DelAppPermissions(AppPermission[] appPermissions, object callContext) { Run(DelAppPermissionsAsync(appPermissions)); }
        public void RegisterMobileApp(MobileApp mobileApp, object callContext) { throw NotInTheCloud("RegisterMobileApp"); }
        public void UnregisterMobileApp(int ModuleID, object callContext) { throw NotInTheCloud("UnregisterMobileApp"); }
        public MobileApp[] GetMobileApps(object callContext) { throw NotInTheCloud("GetMobileApps"); }

        #endregion

        #region The server's own calls

        /// <summary>No service app registers with the cloud database.</summary>
        public int ServiceAppsRegisteredAndAccepted() { return 0; }

        /// <summary>The cloud database's version is the plug-in's.</summary>
        public DatabaseVersion GetDatabaseVersion()
        {
            Version version = GetType().Assembly.GetName().Version;
            return new DatabaseVersion { MajorVersion = version.Major, MinorVersion = version.Minor };
        }

        /// <summary>The cloud keeps no server blobs: the server's defaults apply.</summary>
        public DatabaseBlobs GetDatabaseBlobs() { return new DatabaseBlobs(); }

        /// <summary>The activity log goes to the tenant's activity log in the cloud.</summary>
        public INoah4HIPAALog GetHIPAALogInterface() { return this; }

        /// <summary>Every write goes to the cloud as it is made.</summary>
        public void Commit() { }

        /// <summary>The cloud numbers new patients.</summary>
        public bool AutomaticPatientNumbering { get { return true; } set { throw NotInTheCloud("Setting the patient numbering"); } }

        public Dictionary<string, object> GetDatabaseProperties() { return new Dictionary<string, object> { { "DatabaseType", "Cloud" } }; }

        public Patient GetPatient(int patientID) { return GetPatient(patientID, null); }
        public Patient GetPatient(Guid patientGUID) { return GetPatient(patientGUID, null); }
        public Patient[] GetPatients(string searchText, int Page, int PageSize, out int? QueryTotalNoOfPatients) { QueryTotalNoOfPatients = null; return GetPatients(searchText, Page, PageSize, ref QueryTotalNoOfPatients, null); }
        public Patient[] GetPatients(int manufacturerId, string identification, int page, int pageSize, out int? totalNbOfPatients) { throw NotInTheCloud("GetPatients (identification)"); }
        public Patient[] GetUpdatedPatients(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime) { throw NotInTheCloud("GetUpdatedPatients"); }
        public PutResult<Patient> CreateAndPutPatient(Patient patient, string UserName) { return new PutResult<Patient> { Object = PutPatient(patient, null) }; }
        public string AssignPatientToManufacturerId(int patientId, int manufacturerId, string identification) { throw NotInTheCloud("AssignPatientToManufacturerId"); }
        public string DeleteManufacturerIdFromPatient(int patientId, int manufacturerId, string identification) { throw NotInTheCloud("DeleteManufacturerIdFromPatient"); }
        public User GetUser(int userID) { return GetUser(userID, null); }
        public User GetUser(string name) { return GetUser(name, null); }
        public UserPrivilege GetUserPrivilege(int userID) { return GetUserPrivilege(userID, null); }
        public User GetServiceAppUser(int ModuleID) { return GetServiceAppUser(ModuleID, null); }
        public Session[] GetSessions(int patientID) { return GetSessions(patientID, null); }
        public Session GetSession(int patientID, int sessionID) { return GetSession(sessionID, null); }
        public void PutSession(int patientID, ref Session session) { PutSession(ref session); }
        public Action[] GetActions(int patientID, int sessionID) { return GetActions(sessionID, null); }
        public Action[] GetActions(int PatientID, ActionFilter ActionFilter) { return GetActions(PatientID, ActionFilter, null); }
        public Action GetAction(int patientID, int sessionID, int actionID) { return GetAction(actionID, null); }

        public Action GetActionWithData(int patientID, int sessionID, int actionID, out byte[] publicdata, out byte[] privatedata)
        {
            Action action = GetAction(actionID, null);
            GetActionData(actionID, out publicdata, out privatedata);
            return action;
        }

        public void PutAction(int patientID, ref Action action, byte[] publicData, byte[] privateData) { PutAction(ref action, publicData, privateData, false, null, false, null); }
        public ActionEx[] GetUpdatedActions(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, int[] DataTypes) { return GetUpdatedActions(Page, PageSize, StartDateTime, EndDateTime, DataTypes, null); }
        public int[] GetActionReferences(int actionID) { return GetActionReferences(actionID, null); }
        public void PutActionReferences(int patientID, int sessionID, int actionID, int[] actionReferences) { PutActionReferences(actionID, actionReferences, null); }
        public int[] ActionReferencedBy(int ActionID) { return ActionReferencedBy(ActionID, null); }

        public FastView GetFastView(int actionID)
        {
            FastView fastView;
            GetFastView(actionID, out fastView);
            return fastView;
        }

        public void PutFastView(int actionID, FastView fastView) { Run(m_DataManager.PutFastViewAsync(0, actionID, fastView)); }
        public void DeleteFastView(int actionID) { DeleteFastView(actionID, null); }
        public byte[] GetPreferences(int id) { return GetPreference(id, null); }
        public void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs) { PutMobileAppPermissions(ModuleID, PermissionIDs, null); }
        public int[] GetMobileAppPermissions(int ModuleID) { return GetMobileAppPermissions(ModuleID, null); }
        public void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs) { DelMobileAppPermissions(ModuleID, PermissionIDs, null); }
        public void PutAppPermissions(AppPermission[] appPermissions) { PutAppPermissions(appPermissions, null); }
        public AppPermission[] GetAppPermissions() { return GetAppPermissions(null); }
        public void DelAppPermissions(AppPermission[] appPermissions) { DelAppPermissions(appPermissions, null); }
        public void RegisterMobileApp(MobileApp mobileApp) { RegisterMobileApp(mobileApp, null); }
        public void UnregisterMobileApp(int ModuleID) { UnregisterMobileApp(ModuleID, null); }
        public MobileApp[] GetMobileApps() { return GetMobileApps(null); }

        #endregion

        #region Unbound actions

        public int[] GetUnBoundActionIDs(DateTime startDate, DateTime endDate, object callContext) { return Run(GetUnBoundActionIDsAsync(startDate, endDate)); }
        public UnBoundAction GetUnBoundAction(int ActionID, object callContext) { return Run(GetUnBoundActionAsync(ActionID)); }
        public UnBoundAction[] GetUnBoundActions(int[] actionIDs, object callContext) { return Run(GetUnBoundActionsAsync(actionIDs)); }
        public void PutUnBoundAction(ref UnBoundAction action, byte[] publicData, byte[] privateData, object callContext) { PutUnBoundAction(ref action, publicData, privateData); }
        public void ArchiveUnBoundAction(int actionId, object callContext) { throw NotInTheCloud("ArchiveUnBoundAction"); }
        public void GetUnBoundActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext) { GetUnBoundActionData(actionID, out publicData, out privateData); }
        public void DeleteUnBoundAction(int actionID, object callContext) { Run(DeleteUnBoundActionAsync(actionID)); }
        public void DeleteArchivedUnBoundActions(int actionId, object callContext) { throw NotInTheCloud("DeleteArchivedUnBoundActions"); }
        public int GetArchivedUnBoundActionsCount(int actionId, object callContext) { throw NotInTheCloud("GetArchivedUnBoundActionsCount"); }
        public UnBoundAction[] GetArchivedUnBoundActions(int actionId, object callContext) { throw NotInTheCloud("GetArchivedUnBoundActions"); }
        public int[] GetUnBoundActionReferences(int actionID, object callContext) { return Run(GetUnBoundActionReferencesAsync(actionID)); }
        public void PutUnBoundActionReferences(int actionID, int[] actionReferences, object callContext) { Run(PutUnBoundActionReferencesAsync(actionID, actionReferences)); }
        public void DeleteUnBoundActionReferences(int actionID, object callContext) { Run(DeleteUnBoundActionReferencesAsync(actionID)); }

        #endregion

        #region Activity log (the tenant's activity log records; no archives)

        public void HIPAALogAddRec(HIPAALogRec hlr, object callContext) { Run(HIPAALogAddRecAsync(hlr)); }
        public List<HIPAALogRec> HIPAALogRetrieveRecs(ref object objNextRec, DateTime startDt, DateTime stopDt, object callContext) { return HIPAALogRetrieveRecs(ref objNextRec, startDt, stopDt); }
        public List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object objNextRec, DateTime startDt, DateTime stopDt, string archiveFile, object callContext) { throw NotInTheCloud("HIPAALogRetrieveArchivedRecords"); }
        public long HIPAALogSize() { throw NotInTheCloud("HIPAALogSize"); }
        public string HIPAALogGetArchivedPath(object callContext) { throw NotInTheCloud("HIPAALogGetArchivedPath"); }
        public bool HIPAALogSaveArchivedPath(string path, object callContext) { throw NotInTheCloud("HIPAALogSaveArchivedPath"); }
        public string[] HIPAALogGetArchivedFiles(object callContext) { throw NotInTheCloud("HIPAALogGetArchivedFiles"); }
        public int HIPAALogArchiveRecords(DateTime priorToDate, object callContext) { throw NotInTheCloud("HIPAALogArchiveRecords"); }
        public int HIPAALogDeleteRecords(DateTime priorToDate, object callContext) { throw NotInTheCloud("HIPAALogDeleteRecords"); }
        public object HIPAALogBackupActivityLog(string backupPath, object callContext) { throw NotInTheCloud("HIPAALogBackupActivityLog"); }
        public object HIPAALogRestoreActivityLog(string backupPath, object callContext) { throw NotInTheCloud("HIPAALogRestoreActivityLog"); }
        public HIPAALogCapabilities HIPAALogGetCapabilties(object callContext) { return HIPAALogCapabilities.None; }

        #endregion
    }

    /// <summary>
    /// Where the cloud database is: the section NoahDatabaseCoreCloud (add key/value entries) of the
    /// configuration file beside the plug-in, NoahDatabaseCoreCloud.dll.config: ApiHost (the API
    /// server's URI or host name; http unless the URI says otherwise), ApiPort (default 443),
    /// TenantId, BpiToken (the business partner token sent with every call) and ServerGuid.
    /// </summary>
    internal static class CloudSettings
    {
        const string SectionName = "NoahDatabaseCoreCloud";
        internal static string ConfigurationPath = typeof(CloudSettings).Assembly.Location + ".config";

        internal static NameValueCollection Load()
        {
            NameValueCollection section = new NameValueCollection();
            if (File.Exists(ConfigurationPath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ConfigurationPath);
                XmlNode node = doc.DocumentElement.SelectSingleNode(SectionName);
                if (node != null)
                    section = (NameValueCollection)new NameValueSectionHandler().Create(null, null, node);
            }
            return section;
        }
    }

    /// <summary>
    /// Who runs the login: user, machine, its address and the program's version.
    /// </summary>
    internal class LoginSystemInf
    {
        public string UserName;
        public string ComputerName;
        public string Nic;
        public string Version;

        public LoginSystemInf(string userName, string computerName, string nic, string version)
        {
            UserName = userName;
            ComputerName = computerName;
            Nic = nic;
            Version = version;
        }
    }

    internal static class ActionExtensions
    {
        /// <summary>
        /// Ties the action to the session it was read with.
        /// </summary>
        internal static void AttachSession(this Action action, Session session)
        {
            if (session != null)
            {
                action.sessionId = session.Id;
                action.patientId = session.PatientId;
            }
        }
    }
}
