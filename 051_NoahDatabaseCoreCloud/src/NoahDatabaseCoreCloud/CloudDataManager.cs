using AutoMapper;
using NoahDatabaseCoreCloud.Helpers.Caches;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Velnelin.Cloud.App.ApiClient;
using Velnelin.Cloud.Common.Public.Model;
using Action = NoahDataObjects.Action;
using BO = Velnelin.Cloud.App.Public.Model;

namespace NoahDatabaseCoreCloud
{
    /// <summary>
    /// The public model of the cloud database: patients, sessions, actions with their public data,
    /// fast views and references, identifications, unbound actions, lookups and the activity log, read
    /// and written through the cloud App API of one tenant by the Noah database's integer ids.
    /// </summary>
    public class CloudDataManager
    {
        private const int PageSize = 1000;

        private readonly NoahCloudAppApiClient client;
        private readonly string tenantId;

        /// <summary>
        /// name: the application instance the calls are sent for.
        /// </summary>
        public CloudDataManager(string name, Guid tenantId, Guid bpiToken, string apiHostname, int apiPort)
        {
            this.tenantId = tenantId.ToString();
            this.client = CreateClient(name, bpiToken, apiHostname, apiPort);
        }

        /// <summary>
        /// A client of the cloud App API at the host (a URI or a host name) and port; it signs its calls
        /// with the business partner token.
        /// </summary>
        internal static NoahCloudAppApiClient CreateClient(string name, Guid bpiToken, string apiHostname, int apiPort)
        {
            string baseUrl = new UriBuilder(apiHostname) { Port = apiPort }.Uri.ToString();
            return new NoahCloudAppApiClient(baseUrl, false, null, null, null, null)
            {
                BusinessPartnerToken = bpiToken.ToString(),
                ApplicationInstanceId = name
            };
        }

        /// <summary>
        /// The mapping of the cloud's user accounts to Noah users, and of its patients to Noah 4 patients.
        /// </summary>
        internal static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<BO.UserAccount, Noah4User>().ForMember(u => u.UserName, o => o.MapFrom(a => a.Name));
            cfg.CreateMap<BO.Patient, Noah4Patient>().ForMember(p => p.ID, o => o.MapFrom(p => p.LegacyPatientId)).ForMember(p => p.PatientGUID, o => o.MapFrom(p => p.PatientGuid))
                .ForMember(p => p.MiddleName, o => o.MapFrom(p => p.MidInit)).ForMember(p => p.Gender, o => o.MapFrom(p => p.Sex)).ForMember(p => p.ActivePatient, o => o.MapFrom(p => p.Active))
                .ForMember(p => p.BirthDate, o => o.MapFrom(p => p.BirthdayDate ?? DateTime.MinValue)).ForMember(p => p.UserID, o => o.MapFrom(p => p.UserId));
        }).CreateMapper();

        #region Patients

        public async Task<Patient> GetPatientAsync(int patientID)
        {
            return ConvertPatient(await client.GetPatientByLegacyId(tenantId, patientID));
        }

        public async Task<Patient> GetPatientAsync(Guid patientGuid)
        {
            return ConvertPatient(await client.PatientsGetByIdAsync(patientGuid, tenantId));
        }

        /// <summary>
        /// Writes the patient under its id (0: the cloud numbers a new patient); the answer is the patient
        /// stored.
        /// </summary>
        public async Task<Patient> PutPatientAsync(Patient patient)
        {
            var body = new BO.UpdatePatientLegacyRequest
            {
                PatientType = patient.patientType, FirstName = patient.firstName, MidInit = patient.midInit, LastName = patient.lastName,
                Title = patient.title, Sex = patient.sex, CanBeHearingAid = patient.canBeHearingAid,
                CanBeTinnitusMaskerDevice = patient.canBeTinnitusMaskerDevice, Active = patient.Active, ModuleId = patient.moduleID, UserId = patient.userID
            };
            if (patient.birthday != null)
            {
                body.BirthdayType = (int)patient.birthday.Type;
                body.BirthdayDate = patient.birthday.Date;
                body.BirthdaySpecialCode = patient.birthday.SpecialCode;
            }
            Patient stored = ConvertPatient(await client.PatientsPutUpdateLegacyAsync(patient.patientID, body, tenantId));
            PatientsSearch.Clear();
            return stored;
        }

        public async Task DelPatientAsync(int patientID)
        {
            await client.PatientsDeleteByLegacyIdAsync(patientID, tenantId);
            PatientsSearch.Clear();
        }

        /// <summary>
        /// Every patient the cloud's search finds for the terms' search string.
        /// </summary>
        public Task<Noah4Patient[]> SearchPatientsAsync(Noah4GetPatients searchTerms)
        {
            return PatientsSearch.SearchPatientsAsync(searchTerms, client, tenantId);
        }

        /// <summary>
        /// Keeps the cloud id of a patient handed out beside its Noah id, so that calls by the Noah id
        /// need no lookup.
        /// </summary>
        public Task GetAppFrameworkAsync(object noahObject)
        {
            Patient patient = noahObject as Patient;
            if (patient != null)
            {
                PatientLegacyIds.SetValues(patient.patientGuid, patient.patientID);
            }
            return Task.CompletedTask;
        }

        internal static Patient ConvertPatient(BO.Patient p)
        {
            if (p == null)
                return null;
            return new Patient(p.LegacyPatientId, p.FirstName, p.MidInit, p.LastName)
            {
                patientGuid = p.PatientGuid, patientType = p.PatientType, title = p.Title, sex = p.Sex,
                birthday = new DateTimeStamp { Type = (DateTimeStamp.dtposType)p.BirthdayType, Date = p.BirthdayDate, SpecialCode = p.BirthdaySpecialCode },
                canBeHearingAid = p.CanBeHearingAid, canBeTinnitusMaskerDevice = p.CanBeTinnitusMaskerDevice,
                moduleID = p.ModuleId, userID = p.UserId, Active = p.Active
            };
        }

        public Task PutPatientIdentificationAsync(int patientID, int manufactureID, string identification)
        {
            return client.PatientIdentificationsPutLegacyAsync(new BO.PatientIdentificationLegacyRequest { LegacyPatientId = patientID, LegacyManufacturerId = manufactureID, Identification = identification }, tenantId);
        }

        public Task DelPatientIdentificationAsync(int patientID, int manufactureID, string identification)
        {
            return client.PatientIdentificationsDeleteLegacyAsync(patientID, manufactureID, identification, tenantId);
        }

        #endregion

        #region Sessions

        public async Task<Session[]> GetSessionsAsync(int patientID)
        {
            var sessions = await ReadAllAsync<BO.Session>(async (skip, take) => await client.PatientSessionsLegacyGetPagedAsync(patientID, skip, take, tenantId));
            return sessions.Select(ConvertSession).ToArray();
        }

        public async Task<Session> GetSessionAsync(int sessionID)
        {
            return ConvertSession(await OrNull(client.PatientSessionsGetByLegacySessionIdOnlyAsync(sessionID, tenantId)));
        }

        public async Task<Session> GetSessionAsync(Guid sessionGuid)
        {
            return ConvertSession(await OrNull(client.PatientSessionsGetByIdOnlyAsync(sessionGuid, tenantId)));
        }

        /// <summary>
        /// Writes the session of its patient (id 0: the cloud numbers a new one, whose id the session then
        /// carries).
        /// </summary>
        public async Task PutSessionAsync(int sessionID, Session session)
        {
            BO.Session stored = await client.PatientSessionsLegacyPostCreateAsync(session.PatientId, new BO.CreateSessionLegacyRequest { LegacySessionId = sessionID, CreateDate = session.CreateDate }, tenantId);
            session.Id = stored.LegacySessionId;
            session.CreateDate = stored.CreateDate;
            SessionLegacyIds.SetValues(stored.SessionId, stored.LegacySessionId);
        }

        public Task DelSessionAsync(int sessionID)
        {
            return client.PatientSessionsDeleteByLegacyIdAsync(sessionID, tenantId);
        }

        // A Noah 4 session holds its ids only: the Noah 5 session data (streaming options, source
        // analysis, forced identification changes, extra public data) has no place in it.
        public Task GetStreamingOptionsAsync(int sessionID, Session session) { return Task.CompletedTask; }
        public Task GetSourceAnalysisAsync(int sessionID, Session session) { return Task.CompletedTask; }
        public Task GetForceIdentificationChangeEventArrayAsync(int sessionID, Session session) { return Task.CompletedTask; }
        public Task GetSessionExtraPublicDataAsync(int sessionID, Session session) { return Task.CompletedTask; }

        internal static Session ConvertSession(BO.Session s)
        {
            return s == null ? null : new Session { Id = s.LegacySessionId, PatientId = s.LegacyPatientId, CreateDate = s.CreateDate };
        }

        #endregion

        #region Actions, fast views and references

        public async Task<Action> GetActionAsync(int actionID)
        {
            return ConvertAction(await client.ActionsGetByLegacyIdAsync(actionID, tenantId));
        }

        public async Task<Action> GetActionAsync(Guid actionGuid)
        {
            return ConvertAction(await client.ActionsGetByIdAsync(actionGuid, tenantId));
        }

        public async Task<byte[]> GetActionDataAsync(int actionID)
        {
            BO.Action action = await client.ActionsGetByLegacyIdAsync(actionID, tenantId);
            return action == null ? null : action.PublicData;
        }

        /// <summary>
        /// Writes the action with its public data (id 0: the cloud numbers a new one) under its session's
        /// patient when it names none, dated now when undated; the answer is the action stored.
        /// </summary>
        public async Task<Action> PutActionAsync(Action action, byte[] publicData)
        {
            DateTime now = DateTime.Now;
            var body = new BO.UpdateActionRequest
            {
                LegacySessionId = action.sessionId, LegacyPatientId = action.patientId != 0 ? action.patientId : (await GetSessionAsync(action.sessionId))?.PatientId ?? 0, ModuleId = action.moduleId, UserId = action.userId,
                ActionTime = action.actionTime == DateTime.MinValue ? now : action.actionTime, ActionDate = action.actionDate == DateTime.MinValue ? now : action.actionDate, Name = action.name, DeviceType = action.deviceType, DataTypeCode = (short)action.opcode,
                DataFmtStd = action.dataFmtStd, DataFmtExt = action.dataFmtExt, Deleted = action.deleted, Archived = action.archived, PublicData = publicData
            };
            Action stored = ConvertAction(await client.ActionsPutUpdateLegacyAsync(action.actionId, body, tenantId));
            stored.privateData = action.privateData;
            return stored;
        }

        public Task DelActionAsync(int actionID)
        {
            return client.ActionsDeleteByLegacyIdAsync(actionID, tenantId);
        }

        /// <summary>
        /// The actions of the session, among those of its patient.
        /// </summary>
        public async Task<Action[]> GetActionsBySessionIDAsync(int sessionID)
        {
            Session session = await GetSessionAsync(sessionID);
            if (session == null)
                return null;
            var actions = await ReadAllAsync<BO.Action>(async (skip, take) => await client.GetPatientActionsByPatientIdAsync(session.PatientId, tenantId, skip, take, null, null, NoahCloudAppApiClient.APIVERSION, CancellationToken.None));
            return actions.Where(a => a.LegacySessionId == sessionID).Select(ConvertAction).ToArray();
        }

        /// <summary>
        /// The actions of a module.
        /// </summary>
        public async Task<Action[]> GetActionCollectionAsync(int moduleID)
        {
            var actions = await ReadAllAsync<BO.Action>(async (skip, take) => await client.ActionsGetPagedByModuleIdAsync(moduleID, skip, take, tenantId));
            return actions.Select(ConvertAction).ToArray();
        }

        public async Task<FastView> GetFastViewAsync(int actionID)
        {
            BO.ActionFastView fastView = await client.ActionFastViewGetByLegacyIdAsync(actionID, tenantId);
            if (fastView == null)
                return null;
            return new FastView { CreateDate = fastView.CreateDate, Data = fastView.Data, Format = (FastView.DataFormat)fastView.Format, LastModifiedDate = fastView.LastModifiedDate, Version = fastView.Version };
        }

        public Task PutFastViewAsync(int sessionID, int actionID, FastView fastView)
        {
            var body = new BO.ActionFastView { CreateDate = fastView.CreateDate, Data = fastView.Data, Format = (int)fastView.Format, LastModifiedDate = fastView.LastModifiedDate, Version = fastView.Version };
            return client.ActionFastViewPutByLegacyIdAsync(actionID, body, tenantId);
        }

        public Task DelFastViewAsync(int actionID)
        {
            return client.ActionFastViewDeleteByLegacyIdAsync(actionID, tenantId);
        }

        public Task PutActionReferencesAsync(int actionID, int[] actionReferences)
        {
            return client.ActionReferencesPutByLegacyIdAsync(actionID, actionReferences, tenantId);
        }

        public Task DelActionReferencesAsync(int actionID)
        {
            return client.ActionReferencesDeleteByLegacyIdAsync(actionID, tenantId);
        }

        internal static Action ConvertAction(BO.Action a)
        {
            if (a == null)
                return null;
            ActionLegacyIds.SetValues(a.ActionId, a.LegacyActionId);
            return new Action
            {
                actionId = a.LegacyActionId, sessionId = a.LegacySessionId, patientId = a.LegacyPatientId, moduleId = a.ModuleId, userId = a.UserId, actionGuid = a.ActionId,
                actionTime = a.ActionTime, actionDate = a.ActionDate, name = a.Name, deviceType = a.DeviceType, opcode = a.DataTypeCode, dataFmtStd = a.DataFmtStd,
                dataFmtExt = a.DataFmtExt, deleted = a.Deleted, archived = a.Archived, publicData = a.PublicData
            };
        }

        #endregion

        #region Unbound actions

        public async Task<byte[]> GetUnBoundActionDataAsync(int actionID)
        {
            BO.UnBoundAction action = await client.UnBoundActionsGetByLegacyIdAsync(actionID, tenantId);
            return action == null ? null : action.PublicData;
        }

        /// <summary>
        /// Writes the unbound action with its public data (id 0: the cloud numbers a new one); the answer
        /// is the unbound action stored.
        /// </summary>
        public async Task<UnBoundAction> PutUnBoundActionAsync(UnBoundAction action, byte[] publicData)
        {
            var body = new BO.UnBoundAction
            {
                UnBoundActionId = action.ActionGUID, LegacyId = action.ID, CreateDate = action.CreateDate, LastModifiedDate = action.LastModifiedDate,
                UserID = action.UserID, UserInitials = action.UserInitials, ModuleID = action.ModuleID, Description = action.Description,
                DeviceType = action.DeviceType, DataTypeCode = action.DataTypeCode, DataFmtStd = action.DataFmtStd, DataFmtExt = action.DataFmtExt,
                Removed = action.Removed, Hidden = action.Hidden, ActionGroup = action.ActionGroup, VersionNo = action.VersionNo,
                UserGUID = action.UserGUID, ActionGroupGUID = action.ActionGroupGUID, PublicData = publicData
            };
            return ConvertUnBoundAction(await client.UnBoundActionsPutUpdateLegacyAsync(action.ID, body, tenantId));
        }

        public Task DelUnBoundActionAsync(int actionID)
        {
            return client.UnBoundActionsDeleteByLegacyIdAsync(actionID, tenantId);
        }

        public Task PutUnBoundActionReferencesAsync(int actionID, int[] actionReferences)
        {
            return client.UnBoundActionReferencesPutByLegacyIdAsync(actionID, actionReferences, tenantId);
        }

        public Task DelUnBoundActionReferencesAsync(int actionID)
        {
            return client.UnBoundActionReferencesDeleteByLegacyIdAsync(actionID, tenantId);
        }

        internal static UnBoundAction ConvertUnBoundAction(BO.UnBoundAction a)
        {
            if (a == null)
                return null;
            return new UnBoundAction
            {
                ID = a.LegacyId, ActionGUID = a.UnBoundActionId, CreateDate = a.CreateDate, LastModifiedDate = a.LastModifiedDate,
                UserID = a.UserID, UserInitials = a.UserInitials, ModuleID = a.ModuleID, Description = a.Description,
                DeviceType = a.DeviceType, DataTypeCode = a.DataTypeCode, DataFmtStd = a.DataFmtStd, DataFmtExt = a.DataFmtExt,
                Removed = a.Removed, Hidden = a.Hidden, ActionGroup = a.ActionGroup, VersionNo = a.VersionNo,
                UserGUID = a.UserGUID, ActionGroupGUID = a.ActionGroupGUID
            };
        }

        #endregion

        #region Users, lookups and the activity log

        /// <summary>
        /// Before login: a Noah4ValidateUser is answered with the tenant's user of that login name,
        /// anything else with null. The cloud signs its users in itself, so no password is checked here.
        /// </summary>
        public async Task<object> DataAccessNoLoginAsync(object obj)
        {
            Noah4ValidateUser n4vu = obj as Noah4ValidateUser;
            if (n4vu == null)
                return null;
            return await Users.GetDstUserByLoginNameAsync(n4vu.UserName, Mapper, client, tenantId);
        }

        /// <summary>
        /// The tenant's user accounts, the login name also as the user name.
        /// </summary>
        public Task<Noah4User[]> GetUsersAsync()
        {
            return Users.GetDstUsersAsync(Mapper, client, tenantId);
        }

        public async Task<List<BO.ActionCategory>> GetActionCategoriesAsync()
        {
            return (await client.ActionCategoriesGetAsync(tenantId)).ToList();
        }

        public async Task<List<BO.DataType>> GetDataTypesAsync()
        {
            return (await client.DataTypesGetAsync(tenantId)).ToList();
        }

        public async Task<List<BO.Manufacturer>> GetManufacturersAsync()
        {
            var manufacturers = await ReadAllAsync<BO.Manufacturer>(async (skip, take) => await client.ManufacturersGetPagedAsync(skip, take, tenantId));
            foreach (BO.Manufacturer manufacturer in manufacturers)
            {
                ManufacturerLegacyIds.SetValues(manufacturer.Id, manufacturer.MasterId);
            }
            return manufacturers;
        }

        public async Task<List<BO.ModuleCategory>> GetModuleCategoriesAsync()
        {
            return (await client.ModuleCategoriesGetAsync(tenantId)).ToList();
        }

        public async Task<List<BO.Protocol>> GetProtocolsAsync()
        {
            return (await client.ProtocolsGetAsync(tenantId)).ToList();
        }

        /// <summary>
        /// A record sent without a date is dated now.
        /// </summary>
        public Task HIPAALogAddRecAsync(HIPAALogRec hlr)
        {
            var body = new BO.CreateActivityLogRequest
            {
                Date = hlr.Date == DateTime.MinValue ? DateTime.Now : hlr.Date, UserID = hlr.UserID, Computer = hlr.Computer, PatientNo = hlr.PatientNo, FirstName = hlr.FirstName,
                MiddleName = hlr.MiddleName, LastName = hlr.LastName, Activity = hlr.Activity, Version = hlr.Version, Notes = hlr.Notes,
                Association = hlr.Association
            };
            return client.ActivityLogsPostCreateNoReturnValueAsync(body, tenantId);
        }

        /// <summary>
        /// All records of the period at once; the paging cursor is not used.
        /// </summary>
        public List<HIPAALogRec> HIPAALogRetrieveRecs(object objNextRec, DateTime startDt, DateTime stopDt)
        {
            var records = ReadAllAsync<BO.ActivityLogRecord>(async (skip, take) => await client.ActivityLogsGetPagedAsync(startDt, stopDt, skip, take, tenantId)).GetAwaiter().GetResult();
            return records.Select(r => new HIPAALogRec
            {
                Date = r.Date, UserID = r.UserID, Computer = r.Computer, PatientNo = r.PatientNo, FirstName = r.FirstName,
                MiddleName = r.MiddleName, LastName = r.LastName, Activity = r.Activity, Version = r.Version, Notes = r.Notes,
                Association = r.Association
            }).ToList();
        }

        #endregion

        /// <summary>
        /// Every item of a paged listing, page by page.
        /// </summary>
        internal static async Task<List<T>> ReadAllAsync<T>(Func<int, int, Task<PagedCollection<T>>> readPage)
        {
            var result = new List<T>();
            PagedCollection<T> page;
            do
            {
                page = await readPage(result.Count, PageSize);
                result.AddRange(page.Items);
            }
            while (page.Items.Count > 0 && result.Count < page.TotalCount);
            return result;
        }

        /// <summary>
        /// The resource read, or null when the cloud has none (404).
        /// </summary>
        internal static async Task<T> OrNull<T>(Task<T> call) where T : class
        {
            try
            {
                return await call;
            }
            catch (ApiException e) when (e.StatusCode == 404)
            {
                return null;
            }
        }
    }
}
