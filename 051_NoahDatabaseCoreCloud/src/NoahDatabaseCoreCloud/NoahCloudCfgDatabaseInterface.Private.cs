using NoahDatabaseCoreCloud.Helpers.Caches;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Velnelin.Cloud.App.ApiClient;
using Velnelin.Cloud.Common.Public.Model;
using Action = NoahDataObjects.Action;
using BO = Velnelin.Cloud.App.Public.Model;

namespace NoahDatabaseCoreCloud
{
    /// <summary>
    /// The private model of the cloud database: the private data and references of actions and unbound
    /// actions and the manufacturer setups, kept as tenant metadata; the patient setups, users, app
    /// permissions and unbound action headers of the tenant. A Noah 4 session and an identification
    /// have no private part. A delete answers true when nothing private is left.
    /// </summary>
    public partial class NoahCloudCfgDatabaseInterface
    {
        private readonly NoahCloudAppApiClient client;
        private readonly string tenantId;

        /// <summary>
        /// The configuration and private data of the tenant at the cloud App API (see CloudDataManager).
        /// </summary>
        public NoahCloudCfgDatabaseInterface(string name, Guid tenantId, Guid bpiToken, string apiHostname, int apiPort, Guid serverGuid)
            : this(new NoahCloudCfgDatabaseAccesslayer(tenantId, CloudDataManager.Mapper))
        {
            this.client = CloudDataManager.CreateClient(name, bpiToken, apiHostname, apiPort);
            this.tenantId = tenantId.ToString();
            this._NoahCfgDatabaseAccesslayer.ApiClient = client;
        }

        private static string ActionKey(int actionID, string part) { return "action." + actionID + "." + part; }
        private static string UnBoundActionKey(int actionID, string part) { return "unboundaction." + actionID + "." + part; }
        private static string ManufacturerSetupKey(int manufacturerID) { return "manufacturer." + manufacturerID + ".setup"; }

        private Task<byte[]> GetValueAsync(string key)
        {
            return client.TenantsApi.GetTenantMetadataByKeyAsync(tenantId, key);
        }

        private Task PutValueAsync(string key, byte[] value)
        {
            return client.TenantsApi.PutTenantMetadataAsync(tenantId, key, value);
        }

        private async Task<bool> DeleteValueAsync(string key)
        {
            try
            {
                await client.TenantsApi.DeleteTenantMetadataAsync(tenantId, key);
            }
            catch (ApiException e) when (e.StatusCode == 404)
            {
            }
            return true;
        }

        private async Task<int[]> GetReferencesAsync(string key)
        {
            byte[] value = await GetValueAsync(key);
            return value == null || value.Length == 0 ? new int[0] : Encoding.UTF8.GetString(value).Split(',').Select(int.Parse).ToArray();
        }

        private async Task<bool> PutReferencesAsync(string key, int[] references)
        {
            await PutValueAsync(key, Encoding.UTF8.GetBytes(string.Join(",", references)));
            return true;
        }

        /// <summary>
        /// True when the patient is in the tenant.
        /// </summary>
        public async Task<bool> CheckPatientModuleRelation(int patientId, int moduleId)
        {
            return await client.GetPatientByLegacyId(tenantId, patientId) != null;
        }

        #region Patient setups

        /// <summary>
        /// The setups of the patient, of one module (0: of every module).
        /// </summary>
        public async Task<PatientSetup[]> GetPatientsSetupAsync(int patientId, int moduleId)
        {
            var setups = await CloudDataManager.ReadAllAsync<BO.PatientSetup>(async (skip, take) => await client.PatientSetupsLegacyGetPagedAsync(patientId, skip, take, tenantId));
            return setups.Where(s => moduleId == 0 || s.ModuleId == moduleId).Select(ConvertSetup).ToArray();
        }

        public async Task<byte[]> GetPatientSetupAsync(int patientID, int moduleID)
        {
            BO.PatientSetup setup = await CloudDataManager.OrNull(client.PatientSetupsGetByLegacyIdAndModuleIdAsync(patientID, moduleID, tenantId));
            return setup == null ? null : setup.Setup;
        }

        public async Task PutPatientSetupAsync(int patientID, int moduleID, byte[] setupData)
        {
            BO.PatientSetup setup = await CloudDataManager.OrNull(client.PatientSetupsGetByLegacyIdAndModuleIdAsync(patientID, moduleID, tenantId));
            if (setup != null)
            {
                await client.PatientSetupsPutUpdateAsync(setup.PatientId, setup.Id, new BO.UpdatePatientSetupRequest { ModuleId = moduleID, Setup = setupData }, tenantId);
            }
            else
            {
                Guid patientGuid = await PatientLegacyIds.GetGuidByLegacyIdAsync(patientID, client, tenantId);
                await client.PatientSetupsPostCreateAsync(patientGuid, new BO.CreatePatientSetupRequest { ModuleId = moduleID, Setup = setupData }, tenantId);
            }
        }

        public async Task DelPatientSetupAsync(int patientID, int moduleID)
        {
            BO.PatientSetup setup = await CloudDataManager.OrNull(client.PatientSetupsGetByLegacyIdAndModuleIdAsync(patientID, moduleID, tenantId));
            if (setup != null)
            {
                await client.PatientSetupsDeleteByIdAsync(setup.PatientId, setup.Id, tenantId);
            }
        }

        /// <summary>
        /// The setups of one module for all patients.
        /// </summary>
        public async Task<PatientSetup[]> GetPatientSetupForCompanyModulesAsync(int moduleId)
        {
            var setups = await CloudDataManager.ReadAllAsync<BO.PatientSetup>(async (skip, take) => await client.PatientSetupsGetPagedByModuleIdAsync(moduleId, skip, take, tenantId));
            return setups.Select(ConvertSetup).ToArray();
        }

        private static PatientSetup ConvertSetup(BO.PatientSetup s)
        {
            return new PatientSetup { CreateDate = s.CreateDate, PatientId = s.LegacyPatientId, ModuleId = s.ModuleId, Setup = s.Setup };
        }

        #endregion

        #region Users

        public Task<User> GetUserAsync(int id)
        {
            return GetUserAsync(id, true);
        }

        /// <summary>
        /// useCache false: read from the tenant's accounts whatever the cache holds.
        /// </summary>
        public async Task<User> GetUserAsync(int id, bool useCache)
        {
            Noah4User user = useCache
                ? await Users.GetDstUserByLegacyIdAsync(id, CloudDataManager.Mapper, client, tenantId)
                : (await Users.GetDstUsersAsync(CloudDataManager.Mapper, client, tenantId)).FirstOrDefault(u => u.LegacyId == id);
            return ConvertUser(user);
        }

        public async Task<User> GetUserAsync(string userName)
        {
            return ConvertUser(await Users.GetDstUserByLoginNameAsync(userName, CloudDataManager.Mapper, client, tenantId));
        }

        private static User ConvertUser(Noah4User u)
        {
            return u == null ? null : new User { Id = u.ID, LoginName = u.Name, Name = u.Name, UserInitials = u.Initials, UserGUID = u.UserGUID };
        }

        #endregion

        #region Actions and sessions

        public Task PutActionPrivAsync(Action action, byte[] privateData)
        {
            return PutValueAsync(ActionKey(action.actionId, "private"), privateData);
        }

        public Task<byte[]> GetActionPrivAsync(int actionID)
        {
            return GetValueAsync(ActionKey(actionID, "private"));
        }

        public async Task GetActionPrivAsync(Action action)
        {
            action.privateData = await GetActionPrivAsync(action.actionId);
        }

        public Task<bool> DelActionPrivAsync(int actionID)
        {
            return DeleteValueAsync(ActionKey(actionID, "private"));
        }

        public Task<int[]> GetActionReferencesPrivAsync(int actionID)
        {
            return GetReferencesAsync(ActionKey(actionID, "references"));
        }

        public Task<bool> PutActionReferencesPrivAsync(int actionID, int[] actionReferences)
        {
            return PutReferencesAsync(ActionKey(actionID, "references"), actionReferences);
        }

        public Task<bool> DelActionReferencesPrivAsync(int actionID)
        {
            return DeleteValueAsync(ActionKey(actionID, "references"));
        }

        public Task GetSessionsPrivAsync(int patientID, Session[] sessions) { return Task.CompletedTask; }

        public Task GetSessionsPrivAsync(Session session) { return Task.CompletedTask; }

        /// <summary>
        /// Removes the private data and references of the session's actions.
        /// </summary>
        public async Task<bool> DelSessionsPrivAsync(int sessionID)
        {
            BO.Session session = await CloudDataManager.OrNull(client.PatientSessionsGetByLegacySessionIdOnlyAsync(sessionID, tenantId));
            if (session != null)
            {
                var actions = await CloudDataManager.ReadAllAsync<BO.Action>(async (skip, take) => await client.GetPatientActionsByPatientIdAsync(session.LegacyPatientId, tenantId, skip, take, null, null, NoahCloudAppApiClient.APIVERSION, CancellationToken.None));
                foreach (BO.Action action in actions.Where(a => a.LegacySessionId == sessionID))
                {
                    await DelActionPrivAsync(action.LegacyActionId);
                    await DelActionReferencesPrivAsync(action.LegacyActionId);
                }
            }
            return true;
        }

        /// <summary>
        /// The session's patient is held by the cloud's session itself and goes with it.
        /// </summary>
        public Task DelSesPatRelAsync(int sessionID) { return Task.CompletedTask; }

        #endregion

        #region Identifications

        public Task<bool> PutPatientIdentificationPrivAsync(int patientID, int manufactureID, string identification) { return Task.FromResult(true); }

        public Task<bool> DelPatientIdentificationPrivAsync(int patientID, int manufactureID, string identification) { return Task.FromResult(true); }

        /// <summary>
        /// The ids of the patients the manufacturer's identification belongs to.
        /// </summary>
        public async Task<int[]> GetPatientFromIdentificationPrivAsync(string identification, int manufactureID)
        {
            var patients = await CloudDataManager.ReadAllAsync<BO.Patient>(async (skip, take) => await client.PatientsGetListByManufacturerCodeAndIdentificationAsync(manufactureID, identification ?? string.Empty, skip, take, tenantId));
            return patients.Select(p => p.LegacyPatientId).ToArray();
        }

        #endregion

        #region Manufacturer setups (one value of key/setup pairs per manufacturer)

        private async Task<Dictionary<string, byte[]>> GetManufacturerSetupsAsync(int manufacturerID)
        {
            byte[] value = await GetValueAsync(ManufacturerSetupKey(manufacturerID));
            return value == null ? new Dictionary<string, byte[]>() : JsonConvert.DeserializeObject<Dictionary<string, byte[]>>(Encoding.UTF8.GetString(value));
        }

        public async Task<ManufacturerSetup[]> GetManufacturerSetupAsync(int manufacturerID, string[] keys)
        {
            Dictionary<string, byte[]> setups = await GetManufacturerSetupsAsync(manufacturerID);
            return keys.Where(setups.ContainsKey).Select(k => new ManufacturerSetup { ManufacturerID = manufacturerID, Key = k, SetupData = setups[k] }).ToArray();
        }

        public async Task<string[]> GetManufacturerSetupKeysAsync(int manufacturerID)
        {
            return (await GetManufacturerSetupsAsync(manufacturerID)).Keys.ToArray();
        }

        public async Task PutManufacturerSetupAsync(ManufacturerSetup[] setupData)
        {
            foreach (var manufacturer in setupData.GroupBy(s => s.ManufacturerID))
            {
                Dictionary<string, byte[]> setups = await GetManufacturerSetupsAsync(manufacturer.Key);
                foreach (ManufacturerSetup setup in manufacturer)
                {
                    setups[setup.Key] = setup.SetupData;
                }
                await PutValueAsync(ManufacturerSetupKey(manufacturer.Key), Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(setups)));
            }
        }

        #endregion

        #region App permissions

        public async Task PutAppPermissionsAsync(AppPermission[] appPermissions)
        {
            foreach (AppPermission p in appPermissions)
            {
                await client.AppPermissionsPutUpdateLegacyAsync(p.PermissionID, new BO.UpdateAppPermissionLegacyRequest
                {
                    Name = p.Name, Type = (int)p.Type, Required = p.Required, Default = p.Default, ReadOnly = p.ReadOnly, MinLength = p.MinLength, MaxLength = p.MaxLength
                }, tenantId);
            }
        }

        public async Task<AppPermission[]> GetAppPermissionsAsync()
        {
            var permissions = await CloudDataManager.ReadAllAsync<BO.AppPermission>(async (skip, take) => await client.AppPermissionsGetPagedAsync(skip, take, tenantId));
            return permissions.Select(p => AppPermission.MakeAppPermission(p.LegacyId, p.Name, (DataType)p.Type, p.Required, p.Default, p.ReadOnly, p.MinLength, p.MaxLength)).ToArray();
        }

        public async Task DelAppPermissionsAsync(AppPermission[] appPermissions)
        {
            foreach (AppPermission p in appPermissions)
            {
                await client.AppPermissionDeleteByLegacyIdAsync(p.PermissionID, tenantId);
            }
        }

        #endregion

        #region Unbound actions

        /// <summary>
        /// The ids of the unbound actions created from one date up to another.
        /// </summary>
        public async Task<int[]> GetUnBoundActionIDsPrivAsync(DateTime startDate, DateTime endDate)
        {
            var actions = await CloudDataManager.ReadAllAsync<BO.UnBoundAction>(async (skip, take) => await client.UnBoundActionsGetPagedAsync(startDate, endDate, skip, take, tenantId));
            return actions.Select(a => a.LegacyId).ToArray();
        }

        public async Task<UnBoundAction> GetUnBoundActionPrivAsync(int actionID)
        {
            return CloudDataManager.ConvertUnBoundAction(await client.UnBoundActionsGetByLegacyIdAsync(actionID, tenantId));
        }

        public Task PutUnBoundActionPrivAsync(UnBoundAction action, byte[] privateData)
        {
            return PutValueAsync(UnBoundActionKey(action.ID, "private"), privateData);
        }

        public Task<byte[]> GetUnBoundActionDataPrivAsync(int actionID)
        {
            return GetValueAsync(UnBoundActionKey(actionID, "private"));
        }

        public Task<bool> DelUnBoundActionPrivAsync(int actionID)
        {
            return DeleteValueAsync(UnBoundActionKey(actionID, "private"));
        }

        public Task<int[]> GetUnBoundActionReferencesPrivAsync(int actionID)
        {
            return GetReferencesAsync(UnBoundActionKey(actionID, "references"));
        }

        public Task<bool> PutUnBoundActionReferencesPrivAsync(int actionID, int[] actionReferences)
        {
            return PutReferencesAsync(UnBoundActionKey(actionID, "references"), actionReferences);
        }

        public Task<bool> DelUnBoundActionReferencesPrivAsync(int actionID)
        {
            return DeleteValueAsync(UnBoundActionKey(actionID, "references"));
        }

        #endregion

        /// <summary>
        /// The cloud keeps one preferences value for the tenant; every id reads it.
        /// </summary>
        public Task<byte[]> GetPreferenceAsync(int id)
        {
            return GetValueAsync(TenantMetadataKeys.Preferences);
        }
    }
}
