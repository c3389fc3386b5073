using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Threading;
using log4net;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using Action = NoahDataObjects.Action;

namespace NOAHDatabaseCore
{
    /// <summary>
    /// The server's own calls (without a call context; they go through the same jobs with none), the
    /// login the server asks through INoah4UserInfoDatabase, the users of the system commands
    /// (INoah4UserDatabase), the web integration (INoah4WebIntegration) and the directory (Active
    /// Directory) part of the login.
    /// </summary>
    public partial class NoahSystemDatabase : INoah4UserInfoDatabase, INoah4UserDatabase, INoah4WebIntegration
    {
        private readonly ILog log = LogManager.GetLogger(typeof(NoahSystemDatabase));
        private DepartmentSettings m_DepartmentSettings = new DepartmentSettings();
        private NoahWebIntegration.NoahWebIntegrationManager m_NoahWebIntegrationManager;

        /// <summary>
        /// The data manager on the database the settings name (Settings); no connection is opened yet.
        /// The web integration (070) works on it through the web database callback.
        /// </summary>
        private void Init()
        {
            Settings.Load();
            m_DataManager = new MSSQL2000DataManager(Settings.ConnectionString, Settings.CommandTimeout);
            m_NoahWebIntegrationManager = new NoahWebIntegration.NoahWebIntegrationManager(new WebDbWrapper(m_DataManager, this));
            watchJobs = new Thread(MonitorJobs);
            watchJobs.IsBackground = true;
            watchJobs.Start();
        }

        bool INoah4UserInfoDatabase.ValidateLogin(string username, string password, out int userID, out string loginName)
        {
            object callContext;
            loginName = username;
            return ValidateLogin(username, password, null, out userID, out callContext);
        }

        public int ServiceAppsRegisteredAndAccepted()
        {
            return GetMobileApps(null).Count(app => app.AcceptState == AcceptState.Accepted);
        }

        public DatabaseVersion GetDatabaseVersion()
        {
            return m_DataManager.GetDatabaseVersion();
        }

        public DatabaseBlobs GetDatabaseBlobs()
        {
            return m_DataManager.GetDatabaseBlobs();
        }

        /// <summary>
        /// The activity log is a plug-in of its own (the server's HIPAALogInterface); this database has none.
        /// </summary>
        public INoah4HIPAALog GetHIPAALogInterface()
        {
            return null;
        }

        /// <summary>
        /// Every call is committed when it returns; there is nothing left to commit.
        /// </summary>
        public void Commit()
        {
        }

        public bool AutomaticPatientNumbering
        {
            get { return m_DataManager.AutomaticPatientNumbering; }
            set { m_DataManager.AutomaticPatientNumbering = value; }
        }

        public Dictionary<string, object> GetDatabaseProperties()
        {
            return m_DataManager.GetDatabaseProperties();
        }

        public Noah4User[] GetUsers()
        {
            m_DataManager.set_dbinterf_call_time();
            return m_DataManager.GetNoah4Users();
        }

        public void PutUser(Noah4User user)
        {
            m_DataManager.set_dbinterf_call_time();
            m_DataManager.PutNoah4User(user);
        }

        public Patient GetPatient(int patientID)
        {
            return GetPatient(patientID, null);
        }

        public Patient GetPatient(Guid patientGUID)
        {
            return GetPatient(patientGUID, null);
        }

        public Patient[] GetPatients(string searchText, int Page, int PageSize, out int? QueryTotalNoOfPatients)
        {
            QueryTotalNoOfPatients = null;
            return GetPatients(searchText, Page, PageSize, ref QueryTotalNoOfPatients, null);
        }

        /// <summary>
        /// A page (from 1) of the patients that carry the manufacturer's identification (any, when null).
        /// </summary>
        public Patient[] GetPatients(int manufacturerId, string identification, int page, int pageSize, out int? totalNbOfPatients)
        {
            int[] ids = GetPatientFromIdentification(identification, manufacturerId, null);
            totalNbOfPatients = ids.Length;
            long skip = (long)Math.Max(page - 1, 0) * pageSize;
            return ids.Skip((int)Math.Min(skip, int.MaxValue)).Take(pageSize).Select(id => GetPatient(id)).ToArray();
        }

        public Patient[] GetUpdatedPatients(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime)
        {
            return GetUpdatedPatients(Page, PageSize, StartDateTime, EndDateTime, null);
        }

        /// <summary>
        /// The patient is stored as made by the named user.
        /// </summary>
        public PutResult<Patient> CreateAndPutPatient(Patient patient, string UserName)
        {
            patient.userID = GetUser(UserName).Id;
            return new PutResult<Patient> { Object = PutPatient(patient, null) };
        }

        /// <summary>
        /// Returns the identification given to the patient.
        /// </summary>
        public string AssignPatientToManufacturerId(int patientId, int manufacturerId, string identification)
        {
            PutPatientIdentification(patientId, manufacturerId, identification, null);
            return identification;
        }

        public string DeleteManufacturerIdFromPatient(int patientId, int manufacturerId, string identification)
        {
            DeletePatientIdentification(patientId, manufacturerId, identification, null);
            return identification;
        }

        public User GetUser(int userID)
        {
            return GetUser(userID, null);
        }

        public User GetUser(string name)
        {
            return GetUser(name, null);
        }

        public UserPrivilege GetUserPrivilege(int userID)
        {
            return GetUserPrivilege(userID, null);
        }

        public User GetServiceAppUser(int ModuleID)
        {
            return GetServiceAppUser(ModuleID, null);
        }

        public Session[] GetSessions(int patientID)
        {
            return GetSessions(patientID, null);
        }

        /// <summary>
        /// The session, when it belongs to the patient.
        /// </summary>
        public Session GetSession(int patientID, int sessionID)
        {
            Session session = GetSession(sessionID, null);
            if (session.PatientId != patientID)
                throw new NoahDatabaseException(NoahErrorEnum.DBERR_ROC_DA_COULD_NOT_OPEN_EXISTING_RECORDSET, "Session " + sessionID + " is not a session of patient " + patientID);
            return session;
        }

        public void PutSession(int patientID, ref Session session)
        {
            session.PatientId = patientID;
            PutSession(ref session, null);
        }

        public Action[] GetActions(int patientID, int sessionID)
        {
            GetSession(patientID, sessionID);
            return GetActions(sessionID, (object)null);
        }

        public Action[] GetActions(int PatientID, ActionFilter ActionFilter)
        {
            return GetActions(PatientID, ActionFilter, null);
        }

        /// <summary>
        /// The action, when it belongs to the patient and session.
        /// </summary>
        public Action GetAction(int patientID, int sessionID, int actionID)
        {
            Action action = GetAction(actionID, null);
            if (action.patientId != patientID || action.sessionId != sessionID)
                throw new NoahDatabaseException(NoahErrorEnum.DBERR_ROC_DA_COULD_NOT_OPEN_EXISTING_RECORDSET, "Action " + actionID + " is not in session " + sessionID + " of patient " + patientID);
            return action;
        }

        public Action GetActionWithData(int patientID, int sessionID, int actionID, out byte[] publicdata, out byte[] privatedata)
        {
            Action action = GetAction(patientID, sessionID, actionID);
            GetActionData(actionID, out publicdata, out privatedata, null);
            return action;
        }

        public void PutAction(int patientID, ref Action action, byte[] publicData, byte[] privateData)
        {
            action.patientId = patientID;
            PutAction(ref action, publicData, privateData, null, null);
        }

        public ActionEx[] GetUpdatedActions(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, int[] DataTypes)
        {
            return GetUpdatedActions(Page, PageSize, StartDateTime, EndDateTime, DataTypes, null);
        }

        public int[] GetActionReferences(int actionID)
        {
            return GetActionReferences(actionID, null);
        }

        public void PutActionReferences(int patientID, int sessionID, int actionID, int[] actionReferences)
        {
            GetAction(patientID, sessionID, actionID);
            PutActionReferences(actionID, actionReferences, null);
        }

        public int[] ActionReferencedBy(int ActionID)
        {
            return ActionReferencedBy(ActionID, null);
        }

        public FastView GetFastView(int actionID)
        {
            FastView fastView;
            GetFastView(actionID, out fastView, null);
            return fastView;
        }

        public void PutFastView(int actionID, FastView fastView)
        {
            m_DataManager.set_dbinterf_call_time();
            m_DataManager.PutFastView(actionID, fastView);
        }

        public void DeleteFastView(int actionID)
        {
            DeleteFastView(actionID, null);
        }

        public byte[] GetPreferences(int id)
        {
            return GetPreference(id, null);
        }

        public void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs)
        {
            PutMobileAppPermissions(ModuleID, PermissionIDs, null);
        }

        public int[] GetMobileAppPermissions(int ModuleID)
        {
            return GetMobileAppPermissions(ModuleID, null);
        }

        public void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs)
        {
            DelMobileAppPermissions(ModuleID, PermissionIDs, null);
        }

        public void PutAppPermissions(AppPermission[] appPermissions)
        {
            PutAppPermissions(appPermissions, null);
        }

        public AppPermission[] GetAppPermissions()
        {
            return GetAppPermissions(null);
        }

        public void DelAppPermissions(AppPermission[] appPermissions)
        {
            DelAppPermissions(appPermissions, null);
        }

        public void RegisterMobileApp(MobileApp mobileApp)
        {
            RegisterMobileApp(mobileApp, null);
        }

        public void UnregisterMobileApp(int ModuleID)
        {
            UnregisterMobileApp(ModuleID, null);
        }

        public MobileApp[] GetMobileApps()
        {
            return GetMobileApps(null);
        }

        #region Web integration

        /// <summary>
        /// Running (a web service is configured) with a valid WELVOLIA licence.
        /// </summary>
        public bool IsWELVOLIAEnabled
        {
            get { return m_NoahWebIntegrationManager != null && m_NoahWebIntegrationManager.IsValidLicense; }
        }

        public List<Noah4WELVOLIAPatientActions> GetPatientsToResolve()
        {
            return m_NoahWebIntegrationManager.GetPatientsToResolve();
        }

        public int UpdateResolvedPatientInWELVOLIA(int patientID)
        {
            return m_NoahWebIntegrationManager.UpdateResolvedPatientInWELVOLIA(patientID);
        }

        public bool IsResolveNeeded()
        {
            return m_NoahWebIntegrationManager.IsResolveNeeded();
        }

        /// <summary>
        /// Sent under this Noah site's ID.
        /// </summary>
        public void WebExportNoah4Action(Noah4WebExportNoah4Action export)
        {
            m_NoahWebIntegrationManager.ExportPatientActions(export.PatientID, export.ActionIDs ?? new int[0], m_NoahWebIntegrationManager.NoahSiteID, export.NoahUserID, export.BusinessSystemUserID, export.customwebdata);
        }

        public byte[] GetCustomMetaDataAssembly()
        {
            return m_NoahWebIntegrationManager.CustomMetaDataAssembly;
        }

        #endregion

        #region Directory login

        /// <summary>
        /// The directory of the database (department setup ADPref: Domain, Container, AdminAccount,
        /// AdminPassword).
        /// </summary>
        private void GetDepartmentSettings(out DepartmentSettings departmentSettings, int databaseId)
        {
            departmentSettings = new DepartmentSettings();
            departmentSettings.Domain = m_DataManager.GetDepartmentSetup(databaseId, "ADPref", "Domain")[0];
            departmentSettings.Container = m_DataManager.GetDepartmentSetup(databaseId, "ADPref", "Container")[0];
            departmentSettings.AdminAccount = m_DataManager.GetDepartmentSetup(databaseId, "ADPref", "AdminAccount")[0];
            departmentSettings.AdminPassword = m_DataManager.GetDepartmentSetup(databaseId, "ADPref", "AdminPassword")[0];
            m_DepartmentSettings = departmentSettings;
        }

        /// <summary>
        /// Checks the user's password against the directory of the department and reads his groups, with
        /// the department's account when one is set; userInfo.Username stays null for an unknown or
        /// disabled user or a wrong password.
        /// </summary>
        private void CheckADUserValidity(string username, string password, out string domain, out CurrentUserInfo userInfo)
        {
            DepartmentSettings settings = m_DepartmentSettings;
            domain = settings.Domain;
            userInfo = new CurrentUserInfo();
            userInfo.DepartmentUsername = settings.AdminAccount;
            userInfo.DepartmentPassword = string.IsNullOrEmpty(settings.AdminPassword) ? settings.AdminPassword : DataEncryptionTool.Decrypt(settings.AdminPassword);
            string container = string.IsNullOrEmpty(settings.Container) ? null : settings.Container;
            using (PrincipalContext context = string.IsNullOrEmpty(userInfo.DepartmentUsername)
                ? new PrincipalContext(ContextType.Domain, domain, container)
                : new PrincipalContext(ContextType.Domain, domain, container, userInfo.DepartmentUsername, userInfo.DepartmentPassword))
            {
                if (!context.ValidateCredentials(username, password))
                    return;
                using (UserPrincipal user = UserPrincipal.FindByIdentity(context, username))
                {
                    if (user == null || user.Enabled == false)
                        return;
                    foreach (Principal group in user.GetAuthorizationGroups())
                        userInfo.Groups.Add(group.Name);
                    userInfo.Username = username;
                }
            }
        }

        /// <summary>
        /// The user's groups that a role names (department setup RoleType_&lt;role&gt;).
        /// </summary>
        private List<string> GetCurrentUserValidGroups(List<string> groups)
        {
            Dictionary<string, RoleID> roleGroups = GetProviderTypeGroupDictionary();
            return groups.Where(group => roleGroups.ContainsKey(group)).ToList();
        }

        private List<RoleID> GetRoleListFromGroups(List<string> groups)
        {
            Dictionary<string, RoleID> roleGroups = GetProviderTypeGroupDictionary();
            return groups.Where(group => roleGroups.ContainsKey(group)).Select(group => roleGroups[group]).Distinct().ToList();
        }

        #endregion
    }
}
