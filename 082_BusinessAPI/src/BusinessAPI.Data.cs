using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Noah.ClientIF;
using Common = Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
    public partial class BusinessAPI
    {
        /// <summary>
        /// Global client settings (server-wide) the business system switches.
        /// </summary>
        private const string EditOldActionsAllowedKey = "EditOldActionsAllowed";
        private const string FastViewsEnabledKey = "FastViewsEnabled";

        private Modules m_Modules;
        private MobileApps m_MobileApps;
        private GlobalObjects m_GlobalObjects;

        private class GlobalObjects
        {
            public List<ActionCategory> ActionCategories;
            public Manufacturers Manufacturers;
            public List<CDataType> DataTypes;
        }

        #region Modules
        public Modules Modules
        {
            get { return m_Modules ?? (m_Modules = new Modules((Client.GetModules(m_InstanceID) ?? new List<IModule>()).Select(m => new Module(this, m)))); }
        }

        public RunningModules RunningModules
        {
            get { return new RunningModules((Client.GetRunningModules(m_InstanceID) ?? new List<IRunningModuleDescr>()).Select(r => new RunningModule(r))); }
        }

        /// <summary>
        /// The modules that may open other modules' actions: the aliases each module registered.
        /// </summary>
        public List<ModuleAlias> ModuleAliases
        {
            get
            {
                return (Client.GetModules(m_InstanceID) ?? new List<IModule>())
                    .SelectMany(m => (m.ModuleAliases ?? new List<IManufacModulIds>()).Select(a => new ModuleAlias { ModuleID = m.ModuleId, CanReplaceModuleID = a.ModulId })).ToList();
            }
        }
        #endregion

        #region Global objects, action converters
        private GlobalObjects Globals
        {
            get
            {
                if (m_GlobalObjects == null)
                {
                    GlobalObjects g = new GlobalObjects();
                    g.ActionCategories = Client.GetActionCategories(m_InstanceID)
                        .Select(c => new ActionCategory { Code = (short)c.Code, Name = c.Name, Description = c.Description, IconPath = c.IconPath, Ear = c.Ear }).ToList();
                    g.Manufacturers = new Manufacturers(Client.GetManufacturers(m_InstanceID)
                        .Select(m => new Common.Manufacturer { Code = m.Code, Name = m.Name }));
                    g.DataTypes = Client.GetDataTypes(m_InstanceID)
                        .Select(d => new CDataType { Code = d.Code, Formats = d.Formats }).ToList();
                    m_GlobalObjects = g;
                }
                return m_GlobalObjects;
            }
        }

        public List<ActionCategory> ActionCategories
        {
            get { return Globals.ActionCategories; }
        }

        public Manufacturers Manufactures
        {
            get { return Globals.Manufacturers; }
        }

        public List<ActionConverter> ActionConverters
        {
            get
            {
                return (ActionConvert.GetActionConverters(true) ?? new List<CActionConverter>())
                    .Select(c => new ActionConverter { DataType = c.DataType, FromDataFmt = c.FromDataFmt, ToDataFmt = c.ToDataFmt }).ToList();
            }
        }

        /// <summary>
        /// The public data in another format, by the installed action converters; null when none
        /// converts it.
        /// </summary>
        public object ConvertPublicData(short dataTypeCode, short fromFormat, short toFormat, byte[] publicData)
        {
            return ActionConvert.Convert(Globals.DataTypes, dataTypeCode, fromFormat, toFormat, publicData);
        }
        #endregion

        #region Sessions and actions of a patient
        internal List<Session> ReadSessions(int patientID)
        {
            IEnumerable sessions = Send(Noah4SystemCommandEnum.GetNoah4SessionsForPatient, patientID) as IEnumerable;
            if (sessions == null)
                return new List<Session>();
            return sessions.Cast<Noah4Session>().Select(s => new Session(this, s, s.noah4Actions ?? ReadActions(s.ID))).ToList();
        }

        private List<Noah4Action> ReadActions(int sessionID)
        {
            IEnumerable actions = Send(Noah4SystemCommandEnum.GetNoah4ActionsInclusiveFastViewsForSession, sessionID) as IEnumerable;
            return actions == null ? new List<Noah4Action>() : actions.Cast<Noah4Action>().ToList();
        }

        internal int[] ReadActionRefs(int actionID)
        {
            object data = Send(Noah4SystemCommandEnum.GetActionRefsForAction, actionID);
            Noah4ActionRefs refs = data as Noah4ActionRefs;
            return (refs != null ? refs.ActionRefs : data as int[]) ?? new int[0];
        }

        /// <summary>
        /// The earlier versions of the current patient's actions, by the ID of the action they
        /// belong to.
        /// </summary>
        public Dictionary<int, List<ArchivedActionInfo>> GetArchivedActionInfo()
        {
            Patient patient = CurrentPatient;
            if (patient == null)
                return new Dictionary<int, List<ArchivedActionInfo>>();
            Noah4PatientActions pa = Send(Noah4SystemCommandEnum.GetActionsForPatient, new Noah4PatientActions { PatientID = patient.ID }) as Noah4PatientActions;
            return GroupArchivedActions(pa == null ? null : pa.Actions);
        }

        /// <summary>
        /// An archived version keeps the GUID of its action: each is listed under the ID of the
        /// live action with that GUID, newest first.
        /// </summary>
        internal static Dictionary<int, List<ArchivedActionInfo>> GroupArchivedActions(IEnumerable<Noah4Action> actions)
        {
            Dictionary<int, List<ArchivedActionInfo>> result = new Dictionary<int, List<ArchivedActionInfo>>();
            if (actions == null)
                return result;
            List<Noah4Action> all = actions.Where(a => a != null).ToList();
            foreach (Noah4Action live in all.Where(a => !a.IsArchived))
            {
                List<ArchivedActionInfo> archived = all.Where(a => a.IsArchived && a.ActionGUID == live.ActionGUID)
                    .OrderByDescending(a => a.LastModifiedDate)
                    .Select(a => new ArchivedActionInfo { ActionID = a.ID, UserInitials = a.UserInitials, Description = a.Description, LastModifiedDate = a.LastModifiedDate })
                    .ToList();
                if (archived.Count > 0)
                    result[live.ID] = archived;
            }
            return result;
        }
        #endregion

        #region Global client settings
        public bool EditOldActionsAllowed
        {
            get { return GetGlobalFlag(EditOldActionsAllowedKey, true); }
            set { Client.SetGlobalClientSettings(m_InstanceID, EditOldActionsAllowedKey, value); }
        }

        public bool FastViewsEnabled
        {
            get { return GetGlobalFlag(FastViewsEnabledKey, true); }
            set { Client.SetGlobalClientSettings(m_InstanceID, FastViewsEnabledKey, value); }
        }

        /// <summary>
        /// A setting nobody has made yet has its default.
        /// </summary>
        private bool GetGlobalFlag(string key, bool defaultValue)
        {
            object o = Client.GetGlobalClientSettings(m_InstanceID, key);
            return o is bool ? (bool)o : defaultValue;
        }
        #endregion

        #region Activity (HIPAA) log
        public bool HIPAALogEnabled
        {
            get { return (bool)Client.HIPAALogEnabled(m_InstanceID); }
        }

        public void HIPAALogEnable(bool enable)
        {
            Client.HIPAALogEnable(m_InstanceID, enable);
        }

        public void HIPAALogPatientActivity(HIPAPatientActivityInf activity, string firstName, string lastName, int patientID, string notes, string association, string middleName, string patientNo)
        {
            HIPAALogRec r = NewLogRec(activity.ToString(), notes, association);
            r.FirstName = firstName;
            r.MiddleName = middleName;
            r.LastName = lastName;
            r.PatientNo = String.IsNullOrEmpty(patientNo) && patientID > 0 ? patientID.ToString() : patientNo;
            AddLogRec(r);
        }

        /// <summary>
        /// For the current patient; the data type goes into the notes.
        /// </summary>
        public void HIPAALogActionActivity(HIPAActionActivityInf activity, short dataTypeCode, string notes, string association)
        {
            HIPAALogRec r = NewLogRec(activity.ToString(), String.Format("DataType {0}{1}{2}", dataTypeCode, String.IsNullOrEmpty(notes) ? "" : ": ", notes), association);
            IPatient p = Client.GetCurrentPatient(m_InstanceID);
            if (p != null && p.PatientID > 0)
            {
                r.PatientNo = p.PatientNo;
                r.FirstName = p.FirstName;
                r.LastName = p.LastName;
            }
            AddLogRec(r);
        }

        public void HIPAALogSystemActivity(HIPAASystemActivityInf activity, string notes)
        {
            AddLogRec(NewLogRec(activity.ToString(), notes, null));
        }

        public void HIPAALogUserActivity(HIPAUserActivityInf activity, string notes)
        {
            AddLogRec(NewLogRec(activity.ToString(), notes, null));
        }

        public void ActInfPhaLogAdd(ActInfPhaLog log)
        {
            HIPAALogRec r = NewLogRec(log.Activity, log.Notes, null);
            r.Computer = log.ComputerName ?? r.Computer;
            AddLogRec(r);
        }

        private HIPAALogRec NewLogRec(string activity, string notes, string association)
        {
            IUser u = Client.GetCurrentUser(m_InstanceID);
            return new HIPAALogRec
            {
                Date = DateTime.Now,
                UserID = u == null ? "" : u.Initials,
                Computer = Environment.MachineName,
                Activity = activity,
                Version = GetNoahProperties().ClientVersion.ToString(),
                Notes = notes,
                Association = association
            };
        }

        private void AddLogRec(HIPAALogRec r)
        {
            Client.HIPAALogAddRec(m_InstanceID, r);
        }
        #endregion

        #region Patient locks
        /// <summary>
        /// Locks the patient for the current user; false and the holder when another has it.
        /// </summary>
        public bool LockPatientIDForDelete(int patientID, out int lockedByUserID)
        {
            int by = 0;
            bool locked = Client.LockPatient(m_InstanceID, patientID, out by);
            lockedByUserID = by;
            return locked;
        }

        /// <summary>
        /// The patients that could not be locked; empty when all are. The caller unlocks them all.
        /// </summary>
        public PatientLockFail[] LockPatientIDsForDelete(int[] patientIDs)
        {
            List<PatientLockFail> fails = new List<PatientLockFail>();
            foreach (int id in patientIDs)
            {
                int by;
                if (!LockPatientIDForDelete(id, out by))
                    fails.Add(new PatientLockFail { PatientID = id, LockedByUserID = by });
            }
            return fails.ToArray();
        }

        public void UnlockPatientID(int patientID)
        {
            Client.UnlockPatient(m_InstanceID, patientID);
        }

        public void UnlockPatientIDs(int[] patientIDs)
        {
            foreach (int id in patientIDs)
                UnlockPatientID(id);
        }
        #endregion

        #region Dashboard
        public DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions)
        {
            NoahDataObjects.DashboardAlert[] alerts = Client.GetDashboardAlerts(m_InstanceID, new NoahDataObjects.DashboardAlertSearchOptions((NoahDataObjects.AlertAssignee)searchOptions.Assignee));
            return FilterAlerts(alerts, searchOptions.IsRead);
        }

        internal static DashboardAlert[] FilterAlerts(NoahDataObjects.DashboardAlert[] alerts, bool? isRead)
        {
            if (alerts == null)
                return null;
            return alerts.Where(a => isRead == null || a.IsRead == isRead.Value).Select(a => new DashboardAlert(a)).ToArray();
        }

        public void UpdateDashboardAlert(DashboardAlert alert)
        {
            Client.UpdateDashboardAlert(m_InstanceID, alert.ToServer());
        }

        public void ArchiveDashboardAlert(Guid alertGUID)
        {
            Client.ArchiveDashboardAlert(m_InstanceID, alertGUID);
        }

        public int[] GetActionIDsFromDashboardGroup(Guid group)
        {
            return Client.GetActionIDsFromDashboardGroup(m_InstanceID, group);
        }
        #endregion

        #region Noah Mobile
        public Provision ProvisionCreate()
        {
            return new Provision(this, (NoahDataObjects.MobileCnf)Client.GetMobileCnf(m_InstanceID));
        }

        internal void PutMobileCnf(NoahDataObjects.MobileCnf mobileCnf)
        {
            Client.PutMobileCnf(m_InstanceID, mobileCnf);
        }

        internal DataProcessingAgreement GetAgreement(int countryLCID)
        {
            NoahServerLib.DataProcessingAgreement a = Client.GetAgreement(m_InstanceID, new NoahServerLib.DataProcessingAgreement { CountryLCID = countryLCID, LanguageLCID = LanguageID });
            return a == null ? null : new DataProcessingAgreement
            {
                DocumentVersionNumber = a.DocumentVersionNumber, Document = a.TheDocument, CountryLCID = a.CountryLCID, LanguageLCID = a.LanguageLCID, AcceptCode = a.AcceptCode
            };
        }

        internal bool AcceptAgreement(DataProcessingAgreement a)
        {
            return Client.AcceptAgreement(m_InstanceID, new NoahServerLib.AcceptDataProcessingAgreement
            {
                DocumentVersionAccepted = a.DocumentVersionNumber, CountryLCIDAccepted = a.CountryLCID, LanguageLCIDAccepted = a.LanguageLCID,
                Title = a.Title, Name = a.Name, Company = a.Company, Email = a.Email, AcceptCode = a.AcceptCode
            });
        }

        public MobileApps MobileApps
        {
            get
            {
                NoahDataObjects.MobileApp[] apps = Client.GetMobileApps(m_InstanceID);
                return apps == null ? null : new MobileApps(apps.Select(a => new MobileApp(this, a)));
            }
        }

        /// <summary>
        /// The server keeps fitting, measurement and general apps by their type, any other as unknown.
        /// </summary>
        public void RegisterMobileApp(Common.MobileApp app)
        {
            NoahDataObjects.AppType type = app.MobileAppType >= Common.MobileAppType.FittingApp && app.MobileAppType <= Common.MobileAppType.GeneralApp
                ? (NoahDataObjects.AppType)(int)app.MobileAppType : NoahDataObjects.AppType.UnknowApp;
            Client.RegisterMobileApp(m_InstanceID, new NoahDataObjects.MobileApp { ModuleID = app.ModuleID, Name = app.Name, Version = app.Version, MobileAppType = type });
        }

        public void UnregisterMobileApp(int moduleID)
        {
            Client.UnregisterMobileApp(m_InstanceID, moduleID);
        }

        /// <summary>
        /// Read once per module list, for the actions' MobileApp.
        /// </summary>
        internal MobileApps KnownMobileApps
        {
            get { return m_MobileApps ?? (m_MobileApps = MobileApps); }
        }

        public AppPermission[] GetAppPermissions()
        {
            NoahDataObjects.AppPermission[] p = Client.GetAppPermissions(m_InstanceID);
            return p == null ? null : p.Select(x => new AppPermission(x)).ToArray();
        }

        public void PutAppPermissions(AppPermission[] permissions)
        {
            Client.PutAppPermissions(m_InstanceID, permissions.Select(p => NoahDataObjects.AppPermission.MakeAppPermission(p.PermissionID, p.Name, p.Type, p.Required, p.Default, p.ReadOnly, p.MinLength, p.MaxLength)).ToArray());
        }

        public int[] ConvertAppPermissionsToPermissionIDs(AppPermission[] permissions)
        {
            return permissions == null ? new int[0] : permissions.Select(p => p.PermissionID).ToArray();
        }

        public int[] GetMobileAppPermissions(int moduleID)
        {
            return Client.GetMobileAppPermissions(m_InstanceID, moduleID);
        }

        public void PutMobileAppPermissions(int moduleID, int[] permissionIDs)
        {
            Client.PutMobileAppPermissions(m_InstanceID, moduleID, permissionIDs);
        }

        /// <summary>
        /// The token a service app calls with.
        /// </summary>
        public void PutStaticCallContext(string callContext)
        {
            Client.PutStaticCallContext(m_InstanceID, callContext);
        }

        public bool IsHostNameAvailable(string hostName)
        {
            return Client.IsHostNameAvailable(m_InstanceID, hostName);
        }

        public void AddNameToRemoteHost(string hostName)
        {
            Client.AddNameToRemoteHost(m_InstanceID, hostName);
        }

        public void DeleteNameForRemoteHost(string hostName)
        {
            Client.DeleteNameForRemoteHost(m_InstanceID, hostName);
        }

        public IEnumerable<string> GetNamesForRemoteHost()
        {
            return Client.GetNamesForRemoteHost(m_InstanceID);
        }

        public IEnumerable<string> ClaimRemoteHostNames(string ownershipKey)
        {
            return Client.ClaimRemoteHostNames(m_InstanceID, ownershipKey);
        }

        public void ChangeEmail(string email)
        {
            Client.ChangeEmail(m_InstanceID, email);
        }
        #endregion

        #region Server administration, licence, manufacturer data
        public List<ConnectedPcClient> GetListOfConnectedPcClients()
        {
            return (Client.GetConnectedClients(m_InstanceID) ?? new ClientIF.ConnectedClientInfo[0])
                .Select(c => new ConnectedPcClient { ComputerName = c.ComputerName, IpAddress = c.IpAddress, ProcessId = c.ProcessId, PatientId = c.PatientId }).ToList();
        }

        public ClientIF.LicenseInfo LicenseInfo
        {
            get { return Client.GetLicenseInfo(m_InstanceID); }
        }

        /// <summary>
        /// Licence types 0 and 10 are the demo licences.
        /// </summary>
        public bool IsDemoLicense
        {
            get { return IsDemoLicenseType(LicenseInfo.N3LicenseType); }
        }

        internal static bool IsDemoLicenseType(short licenseType)
        {
            return licenseType == 0 || licenseType == 10;
        }

        public ManufacturerData GetManufacturerFactory(int manufacturerID)
        {
            return new ManufacturerData(Client, m_InstanceID, manufacturerID);
        }
        #endregion
    }
}
