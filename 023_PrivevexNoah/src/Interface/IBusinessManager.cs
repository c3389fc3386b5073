/*
 * Declares one service contract covering app registration, patient, session and action records,
 * fast views, notifications, data chunks and remote host setup. Most calls take an IdentityContext
 * as their first argument, while the data chunk, discovery, connection status, name check and
 * remote host calls take none. Patients are addressed by int id, except for the NewAction and
 * NewNotification overloads that take a patient Guid. Paged searches take a page number and a page
 * size.
 */
using System;
using System.Collections.Generic;
using Privevex.Noah.Public.Model;
using Privevex.Noah.Cloud.Model;
using Action = Privevex.Noah.Public.Model.Action;

namespace Privevex.Noah.Interface
{
    public interface IBusinessManager
    {
        void RegisterApp(IdentityContext ctx, AppRegInfo reginfo);
        void UnregisterApp(IdentityContext ctx, int moduleId);
        List<AppPermission> GetMobileModuleAppPermissions(IdentityContext ctx, int moduleid);
        List<AppPermission> GetMobileModuleRequiredFields(IdentityContext ctx, int moduleid);

        User GetUser(IdentityContext ctx, bool getCurrentUser);
        Patient GetPatient(IdentityContext ctx, int patientId);
        Patient NewPatient(IdentityContext ctx, Patient patient);
        Patient PutPatient(IdentityContext ctx, Patient patient);
        PatientSearch GetPatients(IdentityContext ctx, string searchText, int page, int pageSize);
        List<Session> GetSessions(IdentityContext ctx, int patientId);
        Session GetSession(IdentityContext ctx, int patientId, int sessionId);
        /// <summary>
        /// convertTo is a nullable int, so callers may pass null here.
        /// </summary>
        Action GetAction(IdentityContext ctx, int patientId, int sessionId, int actionId, int? convertTo);
        /// <summary>
        /// createDate is a string that defaults to null, so callers of this overload can leave it
        /// out.
        /// </summary>
        Action NewAction(IdentityContext ctx, int patientId, Action action, String createDate = null);
        /// <summary>
        /// This overload addresses the patient by Guid instead of int id and has no createDate
        /// parameter.
        /// </summary>
        Action NewAction(IdentityContext ctx, Guid patientGuid, Action action);
        List<Action> GetActions(IdentityContext ctx, int patientId, int sessionId);
        List<Action> GetActionsForPatient(IdentityContext ctx, int patientId);
        Action PutAction(IdentityContext ctx, int patientId, int sessionId, int actionId, Action action);
        List<Manufacturer> GetManfacturers(IdentityContext ctx);
        List<ActionConverter> GetActionconverters(IdentityContext ctx);
        List<Action> GetFilteredActions(IdentityContext ctx, int patientId, ActionFilter filter);
        /// <summary>
        /// The time range is passed as two strings, not DateTime values.
        /// </summary>
        PatientSearch GetUpdatedPatients(IdentityContext ctx, string startDateTime, string endDateTime, int page, int pageSize);
        string PutPatientIdentification(IdentityContext ctx, int patientId, string identification);
        string DeletePatientIdentification(IdentityContext ctx, int patientId, string identification);
        PatientSearch GetPatientsFromIdentification(IdentityContext ctx, string identification, int page, int pageSize);
        /// <summary>
        /// DataTypes is an int array that is passed along with the time range and the paging
        /// values.
        /// </summary>
        ActionSearch GetUpdatedActions(IdentityContext ctx, string startDateTime, string endDateTime, int[] DataTypes, int page, int pageSize);

        FastView GetFastView(IdentityContext ctx, int patientId, int sessionId, int actionId);
        FastView PutFastView(IdentityContext ctx, int patientId, int sessionId, int actionId, FastView fastView);

        NotificationResponse NewNotification(IdentityContext ctx, Guid patientGuid, Notification notification);
        IEnumerable<string> GetNotificationCategories(IdentityContext ctx);

        NoahServerSettings GetNoahServerSettings(IdentityContext ctx);
        void PutHipaaLogEntry(IdentityContext ctx, string logEntry);

        /// <summary>
        /// Client and non-client data chunks have separate add and get pairs, and each chunk is
        /// read back as a string by its Guid.
        /// </summary>
        void AddClientDataChunk(DataChunk dataChunk);
        string GetClientDataChunk(Guid dataChunkId);

        void AddDataChunk(DataChunk dataChunk);
        string GetDataChunk(Guid dataChunkId);

        string GetRemoteHostID();

        DiscoveryResponse GetDiscoveryByName(string cusomerName, ConnectionPreferenceType connectionPreference, Uri address);

        int PostConnectionStatus(ConnectionStatus newConnectionStatus);

        RemoteHostConfig GetRemoteHostConfig(Guid remoteHostId);

        bool IsNameAvailable(string remoteHostName);

        /// <summary>
        /// This overload adds a boolean, addToDnsServerRepository, alongside the name being
        /// checked.
        /// </summary>
        bool IsNameAvailable(string remoteHostName, bool addToDnsServerRepository);

        void ProvisionNewRemoteHost(NewRemoteHostRequest request);

        void DeprovisionRemoteHost(Guid remoteHostId);

        void AddLocalRemoteHostInfo(LocalRemoteHostInfo hostInfo);

        LocalRemoteHostInfo GetLocalRemoteHostInfo(Guid remoteHostId);

        bool UpdateLocalRemoteHostInfo(LocalRemoteHostInfo hostInfo);

        /// <summary>
        /// Both results come back through out parameters instead of a return value, so callers must
        /// supply variables for them.
        /// </summary>
        void GetNoahAndWebAPIVersion(Guid remoteHostID, out string NoahVersion, out List<string> WebAPIVersions);
        //to get the web api versions
        List<string> GetSupportedWebAPIVersions();
    }
}
