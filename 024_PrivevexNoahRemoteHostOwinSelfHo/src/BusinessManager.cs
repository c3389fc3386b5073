using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using NoahSystemCS_SharedLib;
using Privevex.Noah.Cloud.Model;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;
using Action = Privevex.Noah.Public.Model.Action;
using NoahBusinessAPI = Privevex.Noah.BusinessAPI.BusinessAPI;
using NoahUserManager = UserManager.UserManager;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// The remote host's business manager over the local Noah server, which it reaches as the
    /// applications do: BusinessAPI through the client service, patients, sessions and actions by
    /// the server's data commands (069). It serves what the public API's controllers call; data
    /// chunks are kept in memory until read. Patient identifications, updates since a date, fast
    /// views and notifications, which no data command answers, and what no controller calls are
    /// not served. This host serves one Noah server, so a remote host id chooses nothing.
    /// </summary>
    public class BusinessManager : IBusinessManager
    {
        private readonly NoahBusinessAPI businessAPI;
        private readonly Uri apiAddress;
        private readonly ConcurrentDictionary<Guid, string> dataChunks = new ConcurrentDictionary<Guid, string>();

        public BusinessManager(NoahBusinessAPI businessAPI, Uri apiAddress)
        {
            this.businessAPI = businessAPI;
            this.apiAddress = apiAddress;
        }

        private static NotSupportedException NotServed()
        {
            return new NotSupportedException("The remote host does not serve this operation");
        }

        public void RegisterApp(IdentityContext ctx, AppRegInfo reginfo)
        {
            businessAPI.RegisterMobileApp(new Privevex.Noah.Common.MobileApp { ModuleID = reginfo.ModuleID, Name = reginfo.Name, Version = reginfo.Version, MobileAppType = (Privevex.Noah.Common.MobileAppType)reginfo.MobileAppType });
        }

        public void UnregisterApp(IdentityContext ctx, int moduleId)
        {
            businessAPI.UnregisterMobileApp(moduleId);
        }

        public List<AppPermission> GetMobileModuleAppPermissions(IdentityContext ctx, int moduleid)
        {
            int[] granted = businessAPI.GetMobileAppPermissions(moduleid) ?? new int[0];
            return (businessAPI.GetAppPermissions() ?? new BusinessAPI.AppPermission[0]).Where(p => granted.Contains(p.PermissionID)).Select(p => new AppPermission
            {
                PermissionID = p.PermissionID, Name = p.Name, Required = p.Required, Default = p.Default, ReadOnly = p.ReadOnly, MinLength = p.MinLength, MaxLength = p.MaxLength
            }).ToList();
        }

        /// <summary>
        /// The app's permissions that are required fields.
        /// </summary>
        public List<AppPermission> GetMobileModuleRequiredFields(IdentityContext ctx, int moduleid)
        {
            return GetMobileModuleAppPermissions(ctx, moduleid).Where(p => p.Required).ToList();
        }

        /// <summary>
        /// The Noah user the caller authenticated as; null when the server knows no such user.
        /// </summary>
        public User GetUser(IdentityContext ctx, bool getCurrentUser)
        {
            UserManager.User user = new NoahUserManager(businessAPI).GetUserList().FirstOrDefault(u => String.Equals(u.UserName, ctx.UserName, StringComparison.OrdinalIgnoreCase));
            return user == null ? null : new User { Id = user.Id, UserName = user.UserName, Name = user.Name, Initials = user.Initials };
        }

        private int UserId(IdentityContext ctx)
        {
            User user = GetUser(ctx, true);
            return user == null ? 0 : user.Id;
        }

        private static Patient ToPatient(Noah4Patient p)
        {
            return p == null ? null : new Patient
            {
                Id = p.ID, PatientGuid = p.PatientGUID, PatientNo = p.PatientNo, FirstName = p.FirstName, MiddleName = p.MiddleName, LastName = p.LastName,
                BirthDate = p.BirthDate, Gender = p.Gender, CreateDate = p.CreateDate
            };
        }

        /// <summary>
        /// The patient's fields written over the server's patient (the fields the API does not carry
        /// stay); the patient as stored.
        /// </summary>
        private Patient StorePatient(Noah4Patient stored, Patient patient)
        {
            stored.PatientNo = patient.PatientNo;
            stored.FirstName = patient.FirstName;
            stored.MiddleName = patient.MiddleName;
            stored.LastName = patient.LastName;
            stored.BirthDate = patient.BirthDate;
            stored.Gender = patient.Gender;
            return ToPatient(businessAPI.Send(Noah4SystemCommandEnum.PutPatient, stored) as Noah4Patient);
        }

        /// <summary>
        /// Null when the server has no such patient.
        /// </summary>
        public Patient GetPatient(IdentityContext ctx, int patientId)
        {
            return ToPatient(businessAPI.Send(Noah4SystemCommandEnum.GetPatient, patientId) as Noah4Patient);
        }

        /// <summary>
        /// Stored under the caller, with a new GUID unless it brings one.
        /// </summary>
        public Patient NewPatient(IdentityContext ctx, Patient patient)
        {
            return StorePatient(new Noah4Patient { PatientGUID = patient.PatientGuid == Guid.Empty ? Guid.NewGuid() : patient.PatientGuid, CreateDate = DateTime.Now, UserID = UserId(ctx) }, patient);
        }

        /// <summary>
        /// Null when the server has no patient of the Id.
        /// </summary>
        public Patient PutPatient(IdentityContext ctx, Patient patient)
        {
            Noah4Patient stored = businessAPI.Send(Noah4SystemCommandEnum.GetPatient, patient.Id) as Noah4Patient;
            return stored == null ? null : StorePatient(stored, patient);
        }

        /// <summary>
        /// The patients the text finds by name or patient number (all for none), one page of them
        /// (pages as the database plug-in counts them; page size 0: all), and how many it finds.
        /// </summary>
        public PatientSearch GetPatients(IdentityContext ctx, string searchText, int page, int pageSize)
        {
            Noah4GetPatients query = new Noah4GetPatients { Search = new SearchColumn { SearchString = searchText }, Page = page, PageSize = pageSize };
            return new PatientSearch
            {
                Page = page, PageSize = pageSize, TotalCount = (int)businessAPI.Send(Noah4SystemCommandEnum.GetPatientsCount, query),
                Patients = ((IEnumerable<Noah4Patient>)businessAPI.Send(Noah4SystemCommandEnum.GetPatients, query)).Select(ToPatient).ToList()
            };
        }

        public List<Session> GetSessions(IdentityContext ctx, int patientId)
        {
            return ((IEnumerable<Noah4Session>)businessAPI.Send(Noah4SystemCommandEnum.GetNoah4SessionsForPatient, patientId))
                .Select(s => new Session { Id = s.ID, PatientId = s.PatientID, CreateDate = s.CreateDate }).ToList();
        }

        public Session GetSession(IdentityContext ctx, int patientId, int sessionId)
        {
            return GetSessions(ctx, patientId).FirstOrDefault(s => s.Id == sessionId);
        }

        private static Action ToAction(Noah4Action a)
        {
            return new Action
            {
                Id = a.ID, SessionId = a.SessionID, ActionGuid = a.ActionGUID, ModuleId = a.ModuleID, UserId = a.UserID, DataType = a.DataTypeCode, DataFmtStd = a.DataFmtStd,
                DataFmtExt = a.DataFmtExt, DeviceType = a.DeviceType, Description = a.Description, CreateDate = a.CreateDate, LastModifiedDate = a.LastModifiedDate, Hidden = a.Hidden,
                PublicData = a.PublicBlob, PrivateData = a.PrivateBlob
            };
        }

        /// <summary>
        /// With convertTo, the action's public data in that format, by the installed action
        /// converters (ArgumentException when none converts it); null for no such action.
        /// </summary>
        public Action GetAction(IdentityContext ctx, int patientId, int sessionId, int actionId, int? convertTo)
        {
            Action action = GetActions(ctx, patientId, sessionId).FirstOrDefault(a => a.Id == actionId);
            if (action != null && convertTo != null && convertTo != action.DataFmtStd)
            {
                action.PublicData = businessAPI.ConvertPublicData(action.DataType, action.DataFmtStd, (short)convertTo, action.PublicData) as byte[];
                if (action.PublicData == null)
                {
                    throw new ArgumentException(String.Format("No action converter for data type {0} from format {1} to {2}", action.DataType, action.DataFmtStd, convertTo));
                }
                action.DataFmtStd = (short)convertTo;
            }
            return action;
        }

        /// <summary>
        /// Into the action's session, else a new session of the patient made at createDate (now
        /// when none is given), with a new GUID unless the action brings one.
        /// </summary>
        public Action NewAction(IdentityContext ctx, int patientId, Action action, String createDate = null)
        {
            action.CreateDate = String.IsNullOrEmpty(createDate) ? DateTime.Now : DateTime.Parse(createDate, CultureInfo.InvariantCulture);
            if (action.SessionId == 0)
            {
                action.SessionId = ((Noah4Session)businessAPI.Send(Noah4SystemCommandEnum.GetPutNoah4Session, new Noah4Session { PatientID = patientId, CreateDate = action.CreateDate })).ID;
            }
            if (action.ActionGuid == Guid.Empty)
            {
                action.ActionGuid = Guid.NewGuid();
            }
            return PutAction(ctx, patientId, action.SessionId, 0, action);
        }

        public Action NewAction(IdentityContext ctx, Guid patientGuid, Action action)
        {
            return NewAction(ctx, ((Noah4Patient)businessAPI.Send(Noah4SystemCommandEnum.GetPatient, patientGuid)).ID, action);
        }

        public List<Action> GetActions(IdentityContext ctx, int patientId, int sessionId)
        {
            return ((IEnumerable<Noah4Action>)businessAPI.Send(Noah4SystemCommandEnum.GetNoah4ActionsForSession, sessionId)).Select(ToAction).ToList();
        }

        public List<Action> GetActionsForPatient(IdentityContext ctx, int patientId)
        {
            return GetFilteredActions(ctx, patientId, new ActionFilter());
        }

        /// <summary>
        /// Stored under the caller (actionId 0: a new action); the action as stored.
        /// </summary>
        public Action PutAction(IdentityContext ctx, int patientId, int sessionId, int actionId, Action action)
        {
            return ToAction((Noah4Action)businessAPI.Send(Noah4SystemCommandEnum.PutNoah4Action, new Noah4Action
            {
                ID = actionId, SessionID = sessionId, ActionGUID = action.ActionGuid, ModuleID = action.ModuleId, UserID = UserId(ctx), DataTypeCode = action.DataType,
                DataFmtStd = action.DataFmtStd, DataFmtExt = action.DataFmtExt, DeviceType = action.DeviceType, Description = action.Description, CreateDate = action.CreateDate,
                LastModifiedDate = DateTime.Now, Hidden = action.Hidden, PublicBlob = action.PublicData, PrivateBlob = action.PrivateData
            }));
        }

        public List<Manufacturer> GetManfacturers(IdentityContext ctx)
        {
            return businessAPI.Manufactures.Select(m => new Manufacturer { Code = m.Code, Name = m.Name }).ToList();
        }

        public List<ActionConverter> GetActionconverters(IdentityContext ctx)
        {
            return businessAPI.ActionConverters.Select(c => new ActionConverter { DataType = c.DataType, FromDataFmt = c.FromDataFmt, ToDataFmt = c.ToDataFmt }).ToList();
        }

        /// <summary>
        /// The patient's actions of the filter's data types (of all without any).
        /// </summary>
        public List<Action> GetFilteredActions(IdentityContext ctx, int patientId, ActionFilter filter)
        {
            Noah4PatientActions found = (Noah4PatientActions)businessAPI.Send(Noah4SystemCommandEnum.GetActionsForPatient,
                new Noah4PatientActions { PatientID = patientId, DataTypes = filter.DataTypes == null ? null : "(" + String.Join(",", filter.DataTypes) + ")" });
            return found.Actions.Select(ToAction).ToList();
        }

        public PatientSearch GetUpdatedPatients(IdentityContext ctx, string startDateTime, string endDateTime, int page, int pageSize) { throw NotServed(); }
        public string PutPatientIdentification(IdentityContext ctx, int patientId, string identification) { throw NotServed(); }
        public string DeletePatientIdentification(IdentityContext ctx, int patientId, string identification) { throw NotServed(); }
        public PatientSearch GetPatientsFromIdentification(IdentityContext ctx, string identification, int page, int pageSize) { throw NotServed(); }
        public ActionSearch GetUpdatedActions(IdentityContext ctx, string startDateTime, string endDateTime, int[] DataTypes, int page, int pageSize) { throw NotServed(); }
        public FastView GetFastView(IdentityContext ctx, int patientId, int sessionId, int actionId) { throw NotServed(); }
        public FastView PutFastView(IdentityContext ctx, int patientId, int sessionId, int actionId, FastView fastView) { throw NotServed(); }
        public NotificationResponse NewNotification(IdentityContext ctx, Guid patientGuid, Notification notification) { throw NotServed(); }
        public IEnumerable<string> GetNotificationCategories(IdentityContext ctx) { throw NotServed(); }

        public NoahServerSettings GetNoahServerSettings(IdentityContext ctx)
        {
            return new NoahServerSettings { EditOldActionsAllowed = businessAPI.EditOldActionsAllowed, FastViewsEnabled = businessAPI.FastViewsEnabled, HIPAALogEnabled = businessAPI.HIPAALogEnabled };
        }

        /// <summary>
        /// Written to the server's activity log under the calling application, with the user in the notes.
        /// </summary>
        public void PutHipaaLogEntry(IdentityContext ctx, string logEntry)
        {
            businessAPI.ActInfPhaLogAdd(new BusinessAPI.ActInfPhaLog { Activity = ctx.AppName, Notes = String.Format("{0}: {1}", ctx.UserName, logEntry) });
        }

        public void AddClientDataChunk(DataChunk dataChunk) { throw NotServed(); }
        public string GetClientDataChunk(Guid dataChunkId) { throw NotServed(); }

        public void AddDataChunk(DataChunk dataChunk)
        {
            dataChunks[dataChunk.Id] = dataChunk.JsonData;
        }

        /// <summary>
        /// Null for a chunk never added.
        /// </summary>
        public string GetDataChunk(Guid dataChunkId)
        {
            string jsonData;
            return dataChunks.TryGetValue(dataChunkId, out jsonData) ? jsonData : null;
        }

        public string GetRemoteHostID() { throw NotServed(); }

        /// <summary>
        /// Null unless the name is one of this remote host's names (the Noah server keeps them); the
        /// answer is the address given, else this host's API address.
        /// </summary>
        public DiscoveryResponse GetDiscoveryByName(string cusomerName, ConnectionPreferenceType connectionPreference, Uri address)
        {
            if (!(businessAPI.GetNamesForRemoteHost() ?? new string[0]).Contains(cusomerName, StringComparer.OrdinalIgnoreCase))
            {
                return null;
            }
            return new DiscoveryResponse { CustomerName = cusomerName, ConnectionPreference = connectionPreference, Address = address ?? apiAddress };
        }

        /// <summary>
        /// Logs the state the cloud reports for a remote host and gives it back.
        /// </summary>
        public int PostConnectionStatus(ConnectionStatus newConnectionStatus)
        {
            log4net.l.log.InfoFormat("Remote host {0}: {1}", newConnectionStatus.RemoteHostId, newConnectionStatus.Status);
            return (int)newConnectionStatus.Status;
        }

        /// <summary>
        /// The customer names the Noah server's remote host has (the server asks the cloud's provisioning).
        /// </summary>
        public RemoteHostConfig GetRemoteHostConfig(Guid remoteHostId)
        {
            return new RemoteHostConfig { RemoteHostId = remoteHostId, CustomerNames = (businessAPI.GetNamesForRemoteHost() ?? new string[0]).ToList() };
        }

        public bool IsNameAvailable(string remoteHostName)
        {
            return businessAPI.IsHostNameAvailable(remoteHostName);
        }

        public bool IsNameAvailable(string remoteHostName, bool addToDnsServerRepository) { throw NotServed(); }

        public void ProvisionNewRemoteHost(NewRemoteHostRequest request)
        {
            businessAPI.AddNameToRemoteHost(request.CustomerName);
        }

        /// <summary>
        /// The remote host gives up all its customer names.
        /// </summary>
        public void DeprovisionRemoteHost(Guid remoteHostId)
        {
            foreach (string name in GetRemoteHostConfig(remoteHostId).CustomerNames)
            {
                businessAPI.DeleteNameForRemoteHost(name);
            }
        }

        public void AddLocalRemoteHostInfo(LocalRemoteHostInfo hostInfo)
        {
            UpdateLocalRemoteHostInfo(hostInfo);
        }

        /// <summary>
        /// The versions; the e-mail address is the cloud's, which the server does not read back.
        /// </summary>
        public LocalRemoteHostInfo GetLocalRemoteHostInfo(Guid remoteHostId)
        {
            string noahVersion;
            List<string> webAPIVersions;
            GetNoahAndWebAPIVersion(remoteHostId, out noahVersion, out webAPIVersions);
            return new LocalRemoteHostInfo { RemoteHostId = remoteHostId, NoahVersion = noahVersion, WebAPIVersions = webAPIVersions };
        }

        /// <summary>
        /// The owner's e-mail address goes to the cloud through the server's provisioning.
        /// </summary>
        public bool UpdateLocalRemoteHostInfo(LocalRemoteHostInfo hostInfo)
        {
            businessAPI.ChangeEmail(hostInfo.Email);
            return true;
        }

        public void GetNoahAndWebAPIVersion(Guid remoteHostID, out string NoahVersion, out List<string> WebAPIVersions)
        {
            NoahVersion = NoahBusinessAPI.GetNoahProperties().ServerVersion.ToString();
            WebAPIVersions = GetSupportedWebAPIVersions();
        }

        public List<string> GetSupportedWebAPIVersions()
        {
            return CoreUtil.PublicUtil.SupportedWebAPIVersions.Select(v => v.ToString()).ToList();
        }
    }
}
