using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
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
    /// applications do: BusinessAPI through the client service. It serves what the public API's
    /// controllers call; data chunks are kept in memory until read. The patient, provisioning and
    /// remote host operations have no controller calling them and are not served.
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

        public Patient GetPatient(IdentityContext ctx, int patientId) { throw NotServed(); }
        public Patient NewPatient(IdentityContext ctx, Patient patient) { throw NotServed(); }
        public Patient PutPatient(IdentityContext ctx, Patient patient) { throw NotServed(); }
        public PatientSearch GetPatients(IdentityContext ctx, string searchText, int page, int pageSize) { throw NotServed(); }
        public List<Session> GetSessions(IdentityContext ctx, int patientId) { throw NotServed(); }
        public Session GetSession(IdentityContext ctx, int patientId, int sessionId) { throw NotServed(); }
        public Action GetAction(IdentityContext ctx, int patientId, int sessionId, int actionId, int? convertTo) { throw NotServed(); }
        public Action NewAction(IdentityContext ctx, int patientId, Action action, String createDate = null) { throw NotServed(); }
        public Action NewAction(IdentityContext ctx, Guid patientGuid, Action action) { throw NotServed(); }
        public List<Action> GetActions(IdentityContext ctx, int patientId, int sessionId) { throw NotServed(); }
        public List<Action> GetActionsForPatient(IdentityContext ctx, int patientId) { throw NotServed(); }
        public Action PutAction(IdentityContext ctx, int patientId, int sessionId, int actionId, Action action) { throw NotServed(); }

        public List<Manufacturer> GetManfacturers(IdentityContext ctx)
        {
            return businessAPI.Manufactures.Select(m => new Manufacturer { Code = m.Code, Name = m.Name }).ToList();
        }

        public List<ActionConverter> GetActionconverters(IdentityContext ctx)
        {
            return businessAPI.ActionConverters.Select(c => new ActionConverter { DataType = c.DataType, FromDataFmt = c.FromDataFmt, ToDataFmt = c.ToDataFmt }).ToList();
        }

        public List<Action> GetFilteredActions(IdentityContext ctx, int patientId, ActionFilter filter) { throw NotServed(); }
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

        public RemoteHostConfig GetRemoteHostConfig(Guid remoteHostId) { throw NotServed(); }

        public bool IsNameAvailable(string remoteHostName)
        {
            return businessAPI.IsHostNameAvailable(remoteHostName);
        }

        public bool IsNameAvailable(string remoteHostName, bool addToDnsServerRepository) { throw NotServed(); }
        public void ProvisionNewRemoteHost(NewRemoteHostRequest request) { throw NotServed(); }
        public void DeprovisionRemoteHost(Guid remoteHostId) { throw NotServed(); }
        public void AddLocalRemoteHostInfo(LocalRemoteHostInfo hostInfo) { throw NotServed(); }
        public LocalRemoteHostInfo GetLocalRemoteHostInfo(Guid remoteHostId) { throw NotServed(); }
        public bool UpdateLocalRemoteHostInfo(LocalRemoteHostInfo hostInfo) { throw NotServed(); }
        public void GetNoahAndWebAPIVersion(Guid remoteHostID, out string NoahVersion, out List<string> WebAPIVersions) { throw NotServed(); }
        public List<string> GetSupportedWebAPIVersions() { throw NotServed(); }
    }
}
