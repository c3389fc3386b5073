namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// The server's routes (065), one a call. Each is "VERB route|": the caller appends the call's
    /// values after the '|', separated by '/', and the route takes them as {0}, {1}, ...; {guid} is
    /// the client's connection and {Name} the member Name of what the call sends (what it sends
    /// itself where that is a text or bytes); a list goes as the query value repeated, and
    /// {n:date} is a date the caller gives as DateTime.ToBinary.
    /// </summary>
    internal static class Resources
    {
        // connection
        internal const string Connect = "PUT api/server/connect?clientIP=&computerName={0}&userId=0&userName=&enableUserLimit={1}&remoteProcessId={2}&connectionGuid={guid}&clientVersion={3}|";
        internal const string Disconnect = "PUT api/server/disconnect|";
        internal const string Ping = "PUT api/server/ping?connectionGuid={guid}|";
        internal const string RefreshToken = "POST api/users/RefreshToken|";
        internal const string ValidateLoginAuthToken = "POST api/users/ValidateLogin?userName={userName}|";
        internal const string LogOffOnThisDevice = "GET api/users/log-off/{0}|";
        internal const string PutCallContext = "PUT api/base/call-context?callContext={CallContext}|";
        internal const string DataAccessNoLogin = "POST api/server/dataaccessnologin|";

        // server
        internal const string GetServerVersion = "GET api/server/version|";
        internal const string GetServerProperties = "GET api/server/properties|";
        internal const string GetLicenseInfo = "GET api/server/license-info|";
        internal const string IsServerLocked = "GET api/server/locked|";
        internal const string GlobobVersion = "GET api/server/globob-version|";
        internal const string ActionCategories = "GET api/server/action-categories|";
        internal const string DataTypes = "GET api/server/data-types|";
        internal const string ModuleCategories = "GET api/server/module-categories|";
        internal const string Protocols = "GET api/server/protocols|";
        internal const string PutNewStorage = "POST api/server/update-global-objects-storage|";
        internal const string PutValidationFiles = "PUT api/server/update-schema-validation-files?zipFile={zipFile}|";
        internal const string GetLatestNoahGlobalFile = "GET api/server/global-files/{0}/latest|";
        internal const string HandleNoahDataObjectWrapper = "POST api/server/handle-noah-data-object-wrapper?connectionGuid={guid}|";
        internal const string HandleNoahDataObjectWrapperInDb = "POST api/server/handle-noah-data-object-wrapper-in-db?connectionGuid={guid}|";
        internal const string HandleNoahEngineDataObject = "POST api/server/handle-noah-engine-data-object|";
        internal const string LockServer = "POST api/server/locked?locked={0}|";
        internal const string ConnectedClients = "GET api/server/connected-clients|";
        internal const string SendEventToAll = "POST api/server/send-event-to-all?eventType={Item1}&param4={Item2}|";

        // files on the server
        internal const string FileOpen = "GET api/files/fileopen?path={Item1}&mode={Item2}&access={Item3}|";
        internal const string FileRead = "GET api/files/fileread?fileHandle={0}&count={1}|";
        internal const string FileWrite = "PUT api/files/filewrite?fileHandle={0}|";
        internal const string FileClose = "PUT api/files/fileclose?fileHandle={0}|";
        internal const string FileDelete = "PUT api/files/filedelete?path={path}|";
        internal const string FileCopy = "PUT api/files/filecopy?sourcePath={Item1}&destinationPath={Item2}|";
        internal const string FileMove = "PUT api/files/filemove?sourcePath={Item1}&destinationPath={Item2}|";

        // settings
        internal const string EnableHIPAALog = "GET api/settings/enable-hipaalog|";
        internal const string PutEnableHIPAALog = "PUT api/settings/enable-hipaalog?connectionGuid={guid}|";
        internal const string EnableMobileAppEditPatients = "GET api/settings/enable-mobile-app-edit-patients|";
        internal const string PutEnableMobileAppEditPatients = "PUT api/settings/enable-mobile-app-edit-patients|";
        internal const string GetPreference = "GET api/settings/preferences/{0}|";
        internal const string SetPreference = "PUT api/settings/preferences/{1}?cookie={0}&allowUpdate={allowUpdate}|";
        internal const string ChangeEmail = "PUT api/settings/e-mail|";
        internal const string PutMobileCnf = "PUT api/settings/mobile-cnf|";
        internal const string GetMobileCnf = "GET api/settings/mobile-cnf|";
        internal const string HIPAALogGetArchivedPath = "GET api/settings/hipaalog-archived-path|";
        internal const string HIPAALogSaveArchivedPath = "PUT api/settings/hipaalog-archived-path|";
        internal const string GlobalClientSettings = "PUT api/settings/global-client-settings/{Item1}|";
        internal const string GetGlobalClientSettings = "GET api/settings/global-client-settings/{key}|";
        internal const string RemoveGlobalClientSettings = "DELETE api/settings/global-client-settings/{key}|";
        internal const string BroadcastEnabled = "GET api/settings/broadcast-enabled|";
        internal const string PutBroadcastEnabled = "PUT api/settings/broadcast-enabled?enabled={0}|";

        // patients, users, setups and locks
        internal const string GetPatientById = "GET api/patients/{0}|";
        internal const string GetPatientByGuid = "GET api/patients/byguid/{0}|";
        internal const string PostPatient = "POST api/patients|";
        internal const string GetQueryPatient = "POST api/patients/query|";
        internal const string GetQueryPatientCount = "POST api/patients/query/count|";
        internal const string PatientUpdated = "POST api/patients/{1}/signal-updated?cookie={0}|";
        internal const string SelectPatient = "PUT api/patients/{0}/select?connectionGuid={guid}|";
        internal const string GetSessions = "GET api/patients/{0}/sessions|";
        internal const string PutSession = "POST api/patients/{PatientId}/sessions?connectionGuid={guid}|";
        internal const string GetPatientSetup = "GET api/patients/{0}/setup?moduleId={1}|";
        internal const string PutPatientSetup = "PUT api/patients/{1}/setup?moduleId={2}|";
        internal const string DeletePatientSetup = "DELETE api/patients/{1}/setups?moduleId={2}|";
        internal const string GetPatientsSetup = "GET api/patients/{0}/setups?moduleId={1}|";
        internal const string GetPatientSetupForCompanyModules = "GET api/patients/setups/{0}|";
        internal const string GetPatientFromIdentification = "GET api/patients?identification={0}&manufacturerId={1}|";
        internal const string PutPatientIdentification = "PUT api/patients/{0}/identification|";
        internal const string DeletePatientIdentification = "DELETE api/patients/{0}/identification|";
        internal const string LockPatient = "PUT api/patients/{0}/lock?userId={1}&connectionGuid={guid}|";
        internal const string UnlockPatient = "PUT api/patients/{0}/unlock?connectionGuid={guid}|";
        internal const string UnlockLockPatient = "PUT api/patients/{0}/unlock-lock?oldConnectionGuid={1}&userId={2}&connectionGuid={guid}|";
        internal const string GetUserById = "GET api/users/{0}|";
        internal const string GetUserByLoginName = "GET api/users/ByLoginName/{0}|";
        internal const string UserUpdated = "POST api/users/{1}/signal-updated?cookie={0}|";
        internal const string SelectUser = "PUT api/users/{0}/select?connectionGuid={guid}|";
        internal const string GetUserSetup = "GET api/users/{0}/setup?moduleId={1}|";
        internal const string PutUserSetup = "PUT api/users/{1}/setup?moduleId={2}&connectionGuid={guid}|";
        internal const string DeleteUserSetup = "DELETE api/users/{1}/setup?cookie={0}&moduleId={2}|";

        // sessions and actions
        internal const string GetSession = "GET api/sessions/{0}|";
        internal const string DeleteSession = "DELETE api/sessions/{1}?cookie={0}&connectionGuid={guid}|";
        internal const string GetActions = "GET api/sessions/{0}/actions|";
        internal const string GetAction = "GET api/actions/{0}|";
        internal const string PutActionRequestor = "PUT api/actions/{1}?connectionGuid={guid}|";
        internal const string DeleteAction = "DELETE api/actions/{Item2}?cookie={Item1}&dataTypeCode={Item3}&connectionGuid={guid}|";
        internal const string ArchiveAction = "POST api/actions/{1}/archive|";
        internal const string GetActionData = "GET api/actions/{0}/data|";
        internal const string GetActionCollectionCount = "GET api/actions/modules/{0}/count|";
        internal const string GetActionCollection = "GET api/actions/modules/{0}|";
        internal const string GetArchivedActions = "GET api/actions/{0}/archived|";
        internal const string GetArchivedActionsCount = "GET api/actions/{0}/archived/count?selectUnBoundActionArchive={1}|";
        internal const string DeleteArchivedActions = "DELETE api/actions/{1}/archived?cookie={0}|";
        internal const string GetActionReferences = "GET api/actions/{0}/references|";
        internal const string PutActionReferences = "PUT api/actions/{1}/references?cookie={0}|";
        internal const string DeleteActionReferences = "DELETE api/actions/{1}/references?cookie={0}&connectionGuid={guid}|";
        internal const string GetFastView = "GET api/actions/{0}/fast-view|";
        internal const string DeleteFastView = "DELETE api/actions/{0}/fast-view|";
        internal const string XmlValidationAudiogram = "POST api/actions/validate-xml-audiogram-format|";
        internal const string XmlValidation = "POST api/actions/validate-xml-format?dataTypeCode={Item1}&dataFmtStd={Item2}|";

        // unbound actions
        internal const string GetUnBoundActionIDs = "GET api/actions/unbound-actions/ids?startDate={0}&endDate={1}|";
        internal const string GetUnBoundActions = "GET api/actions/unbound-actions?actionIds={actionIDs}|";
        internal const string GetUnBoundAction = "GET api/actions/unbound-actions/{0}|";
        internal const string GetUnBoundActionData = "GET api/actions/unbound-actions/{0}/data|";
        internal const string PutUnBoundActionRequestor = "PUT api/actions/unbound-actions/{1}?cookie={0}|";
        internal const string ArchiveUnBoundAction = "POST api/actions/unbound-actions/{0}/archive|";
        internal const string DeleteUnBoundAction = "DELETE api/actions/unbound-actions/{Item2}?cookie={Item1}&dataTypeCode={Item3}|";
        internal const string GetArchivedUnBoundActions = "GET api/actions/unbound-actions/{0}/archived|";
        internal const string DeleteArchivedUnBoundActions = "DELETE api/actions/unbound-actions/{1}/archived?cookie={0}|";
        internal const string GetUnBoundActionReferences = "GET api/actions/unbound-actions/{0}/references|";
        internal const string PutUnBoundActionReferences = "PUT api/actions/unbound-actions/{1}/references?cookie={0}|";
        internal const string DeleteUnBoundActionReferences = "DELETE api/actions/unbound-actions/{1}/references?cookie={0}|";

        // activity log
        internal const string HIPAALogAddRec = "POST api/hipaalog|";
        internal const string HIPAALogExAddRec = "POST api/hipaalogex|";
        internal const string HIPAALogRetrieveRecsRequest = "POST api/hipaalog/get-paged|";
        internal const string HIPAALogRetrieveArchivedRecords = "POST api/hipaalog/archived/get-paged|";
        internal const string HIPAALogGetArchivedFiles = "GET api/hipaalog/archived-files|";
        internal const string HIPAALogArchiveRecords = "GET api/hipaalog/archived/count?priorToDate={0:date}|";
        internal const string HIPAALogDeleteRecords = "DELETE api/hipaalog?priorToDate={0:date}|";
        internal const string HIPAALogBackupActivityLog = "POST api/hipaalog/backup|";
        internal const string HIPAALogRestoreActivityLog = "POST api/hipaalog/restore-from-backup|";
        internal const string HIPAALogGetCapabilties = "GET api/hipaalog/capabilities|";

        // manufacturers
        internal const string Manufacturers = "GET api/manufacturers/manufacturers|";
        internal const string GetManufacturerSetupKeys = "GET api/manufacturers/manufacturers/{0}/setup-keys|";
        internal const string GetManufacturerSetup = "GET api/manufacturers/manufacturers/{0}/setup?keys={keys}|";
        internal const string PutManufacturerSetup = "PUT api/manufacturers/manufacturers/setup?connectionGuid={guid}|";

        // mobile and remote host
        internal const string Agreement = "POST api/noah-mobile/agreement|";
        internal const string AcceptAgreement = "PUT api/noah-mobile/agreement|";
        internal const string RevokeAgreement = "DELETE api/noah-mobile/agreement|";
        internal const string GetMobileApps = "GET api/noah-mobile/apps|";
        internal const string PutAppPermissions = "PUT api/noah-mobile/app-permissions|";
        internal const string GetAppPermissions = "GET api/noah-mobile/app-permissions|";
        internal const string DelAppPermissions = "DELETE api/noah-mobile/app-permissions|";
        internal const string PutMobileAppPermissions = "PUT api/noah-mobile/apps/{0}/permissions|";
        internal const string GetMobileAppPermissions = "GET api/noah-mobile/apps/{0}/permissions|";
        internal const string DelMobileAppPermissions = "DELETE api/noah-mobile/apps/{0}/permissions|";
        internal const string PutAppAcceptStates = "PUT api/noah-mobile/apps/accept-states|";
        internal const string PutServiceAppDataRequirements = "PUT api/noah-mobile/apps/{0}/data-requirements|";
        internal const string IsHostNameAvailable = "POST api/noah-mobile/is-hostname-available?hostname={0}|";
        internal const string AddNameToRemoteHost = "PUT api/noah-mobile/remote-hostnames|";
        internal const string DeleteNameForRemoteHost = "DELETE api/noah-mobile/remote-hostnames|";
        internal const string GetNamesForRemoteHost = "GET api/noah-mobile/remote-hostnames|";
        internal const string ClaimRemoteHostNames = "GET api/noah-mobile/claim-remote-hostnames/{ownershipKey}|";
        internal const string RestartMobileServices = "POST api/noah-mobile/restart-services?internetService={INet}&localService={local}|";
        internal const string SetMobileServicesRunningState = "PUT api/noah-mobile/services-states?runInternetService={INetStart}&runLocalService={localStart}|";
        internal const string GetMobileServicesRunningState = "GET api/noah-mobile/services-states|";

        // dashboard
        internal const string CreateDashboardAlert = "POST api/dashboard/alerts|";
        internal const string UpdateDashboardAlert = "PUT api/dashboard/alerts|";
        internal const string ArchiveDashboardAlert = "DELETE api/dashboard/alerts/{0}|";
        internal const string GetDashboardAlerts = "POST api/dashboard/alerts/search|";
        internal const string GetActionIDsFromDashboardGroup = "GET api/dashboard/group/{0}/actions|";
    }
}
