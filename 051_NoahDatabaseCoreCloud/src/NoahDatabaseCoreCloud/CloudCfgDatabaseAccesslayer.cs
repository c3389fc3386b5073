/*
 * Maps the configuration operations of a local database interface onto metadata entries of a cloud
 * tenant, its users and its patients, reached through an API client. The small key classes only
 * hold metadata key names, grouped by the owner each entry belongs to. Each access method switches
 * on a data-type or scope string, picks the owner and key, and calls the matching tenant, user or
 * patient API; names it does not know are ignored. Reads block on the returned tasks and hand
 * results back through out parameters, while writes and deletes are awaited. The API client must
 * be assigned through ApiClient before any of these calls.
 */
using AutoMapper;
using BO =  Velnelin.Cloud.App.Public.Model;
using NoahDataInterfaces;
using NoahDataInterfacesExt;
using NoahServerLib;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace NoahDatabaseCoreCloud
{
    /// <summary>
    /// Tenant-level keys; Patients and ClientSettings group further key names under one object
    /// each, read as paths such as TenantMetadataKeys.Patients.Names.Categories.
    /// </summary>
    static class TenantMetadataKeys
    {
        public static string Preferences = "preferences";
        public static TenantMetadataPatients Patients = new TenantMetadataPatients();
        public static TenantMetadataClientSettings ClientSettings = new TenantMetadataClientSettings();
    }

    class TenantMetadataPatients
    {
        public string Context = "noah.cloud.server.ui";
        public TenantMetadataPatientsNames Names = new TenantMetadataPatientsNames();
    }

    class TenantMetadataPatientsNames
    {
        public string Categories = "categories";
    }

    class TenantMetadataClientSettings
    {
        public string Context = "noah.cloud.server.ui";
        public TenantMetadataClientSettingsNames Names = new TenantMetadataClientSettingsNames();
    }

    class TenantMetadataClientSettingsNames
    {
        public string FastViewsEnabled = "fastViewsEnabled";
        public string EditOldActions = "editOldActions";
    }

    /// <summary>
    /// Patient-level keys, used with a patient id taken from key1 or, for scope writes, from the
    /// payload.
    /// </summary>
    static class PatientMetadataKeys
    {
        public static string PatientCategories = "patientCategories";
        public static PatientMetadataWELVOLIA WELVOLIA = new PatientMetadataWELVOLIA();
    }

    class PatientMetadataWELVOLIA
    {
        public string Context = "noah.cloud.server.worklist";
        public PatientMetadataWELVOLIANames Names = new PatientMetadataWELVOLIANames();
    }

    class PatientMetadataWELVOLIANames
    {
        public string BackEndSystemPatientId = "backendSystemPatientId";
    }

    /// <summary>
    /// User-level keys, used with the user id passed as key1.
    /// </summary>
    static class UserMetadataKeys
    {
        public static string ModuleSetups = "moduleSetups";
    }

    public class NoahCloudCfgDatabaseAccesslayer
    {
        
        /// <summary>
        /// Set only through ApiClient; every access method dereferences it, so a call made before
        /// it is assigned throws NullReferenceException.
        /// </summary>
        Velnelin.Cloud.App.ApiClient.NoahCloudAppApiClient client;
        /// <summary>
        /// The tenant Guid in its default string form, passed as the first argument of every API
        /// call.
        /// </summary>
        string tenantId;
        IMapper mapper;

        /// <summary>
        /// Ctor
        /// </summary>
        public NoahCloudCfgDatabaseAccesslayer(System.Guid tenantId, IMapper mapper) 
        {
            this.tenantId = tenantId.ToString();
            this.mapper = mapper;
        }

        #region Properties

        internal Velnelin.Cloud.App.ApiClient.NoahCloudAppApiClient ApiClient
        {
            set
            {
                this.client = value;
            }
        }
        #endregion
        //DATABASEINTERFACE(5)
        internal async Task DeleteConfigurationDataAsync(string dataType, int key1, int key2)
        {
            // Removes the metadata entry named by dataType; key1 is read only for user and patient
            // entries, key2 never, and unknown names do nothing.
            switch (dataType)
            {
                // NOTE: Pay attention when changing interface, see NoahDatabaseEntityMapping.ResyncMetadata()
                //
                case "Preferences":
                    await client.TenantsApi.DeleteTenantMetadataAsync(tenantId, TenantMetadataKeys.Preferences);
                    break;

                case "PatientCategories":
                    await client.TenantsApi.DeleteTenantMetadataAsync(tenantId, TenantMetadataKeys.Patients.Names.Categories);
                    break;

                case "ModuleSetups":
                    await client.UsersApi.DeleteUserMetadataAsync(tenantId, key1.ToString(), UserMetadataKeys.ModuleSetups);
                    break;

                case "PatientCategoryEntityIds":
                    await client.PatientsApi.DeletePatientMetadataAsync(tenantId, key1.ToString(), PatientMetadataKeys.PatientCategories);
                    break;

                case "BackEndSystemPatientId":
                    await client.PatientsApi.DeletePatientMetadataAsync(tenantId, key1.ToString(), PatientMetadataKeys.WELVOLIA.Names.BackEndSystemPatientId);
                    break;

                // The two client settings are separate tenant keys and are deleted in turn; if the
                // first delete throws, the second is not attempted.
                case "ClientSettings":
                    await client.TenantsApi.DeleteTenantMetadataAsync(tenantId, TenantMetadataKeys.ClientSettings.Names.FastViewsEnabled);
                    await client.TenantsApi.DeleteTenantMetadataAsync(tenantId, TenantMetadataKeys.ClientSettings.Names.EditOldActions);
                    break;

                default:
                    break;
            }
        }

        internal async Task DeleteConfigurationDatabyIdAsync(int id)
        {
            // Intentionally left blank for this layer
        }

        //DATABASEINTERFACE(4)
        internal void GetConfigurationData(string scope, out byte[] scopeValues)
        {
            // Stays null for every scope other than Preferences and PatientCategories, and the
            // caller treats null as no data.
            scopeValues = null;

            switch (scope)
            {
                // NOTE: Pay attention when changing interface, see NoahDatabaseEntityMapping.ResyncMetadata()
                //
                case "Preferences":
                    var task = client.TenantsApi.GetTenantMetadataByKeyAsync(tenantId, TenantMetadataKeys.Preferences);
                    // Blocks until the request finishes; a failure surfaces from Wait as an
                    // AggregateException wrapping the API exception.
                    task.Wait();
                    scopeValues = (byte[])task.Result;
                    break;

                case "PatientCategories":
                    var task_Categories = client.TenantsApi.GetTenantMetadataByKeyAsync(tenantId, TenantMetadataKeys.Patients.Names.Categories);
                    task_Categories.Wait();
                    scopeValues = (byte[])task_Categories.Result;
                    break;

                case "DatabaseLocationConfigs":
                    // NOTE: intentionally not implemented here since we don't currently need cfg entries in other scopes
                    //
                    break;

                case "MachineCodes":
                    // NOTE: currently cannot be consumed
                    //
                    break;

                case "MachinePreferences":
                    // NOTE: common pc only, intentionally not implemented
                    //
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns at most one value per scope: the two supported scopes yield a list with exactly
        /// one element, and ids and lastMods stay null in every case.
        /// </summary>
        internal void GetAllConfigurationDataByScope(string scope, out List<byte[]> scopeValues, out List<int> ids, out List<DateTime> lastMods)
        {
            scopeValues = null;
            ids = null;
            lastMods = null;

            switch (scope)
            {
                // NOTE: Pay attention when changing interface, see NoahDatabaseEntityMapping.ResyncMetadata()
                //
                case "Preferences":
                    scopeValues = new List<byte[]>();
                    var task = client.TenantsApi.GetTenantMetadataByKeyAsync(tenantId, TenantMetadataKeys.Preferences);
                    task.Wait();
                    // Added even when the result is null, so the one-element list can hold a null
                    // entry.
                    scopeValues.Add((byte[])task.Result);
                    break;

                case "PatientCategories":
                    scopeValues = new List<byte[]>();
                    var task_Categories = client.TenantsApi.GetTenantMetadataByKeyAsync(tenantId, TenantMetadataKeys.Patients.Names.Categories);
                    task_Categories.Wait();
                    scopeValues.Add((byte[])task_Categories.Result);
                    break;

                case "DatabaseLocationConfigs":
                    // NOTE: intentionally not implemented here since we don't currently need cfg entries in other scopes
                    //
                    break;

                case "MachineCodes":
                    // NOTE: currently cannot be consumed
                    //
                    break;

                case "MachinePreferences":
                    // NOTE: common pc only, intentionally not implemented
                    //
                    break;

                default:
                    break;
            }
        }

        internal async Task<int> UpdateConfigurrationDataByIdAsync(int id, byte[] scopeValues)
        {
            return 0;
        }

        //DATABASEINTERFACE(3)
        internal void GetConfigurationData(string dataType, int key1, int key2, out byte[] data)
        {
            data = null;

            // key1 is the user id for ModuleSetups and the patient id for the patient entries;
            // ClientSettings ignores both keys and builds one buffer from two tenant keys.
            switch (dataType)
            {
                // NOTE: Pay attention when changing interface, see NoahDatabaseEntityMapping.ResyncMetadata()
                //
                case "ModuleSetups":
                    var task = this.client.UsersApi.GetUserMetadataByKeyAsync(tenantId, key1.ToString(), UserMetadataKeys.ModuleSetups);
                    task.Wait();
                    data = task.Result;
                    break;

                case "PatientCategoryEntityIds":
                    var task1 = this.client.PatientsApi.GetPatientMetadataByKeyAsync(tenantId, key1.ToString(), PatientMetadataKeys.PatientCategories);
                    task1.Wait();
                    data = task1.Result;
                    break;

                case "BackEndSystemPatientId":
                    var task2 = this.client.PatientsApi.GetPatientMetadataByKeyAsync(tenantId, key1.ToString(), PatientMetadataKeys.WELVOLIA.Names.BackEndSystemPatientId);
                    task2.Wait();
                    data = task2.Result;
                    break;

                case "ClientSettings":
                    // The buffer is a fixed seven-byte prefix, then the edit-old-actions part,
                    // then the whole stored fast-views value. With both keys stored as one byte
                    // each it is 7 + 2 + 1 = 10 bytes, edit-old-actions at index 8 and fast-views
                    // at index 9, the indexes PutConfigurationDataAsync reads.
                    var bytedat = new List<byte>();

                    var task_fastViewsEnabled = client.TenantsApi.GetTenantMetadataByKeyAsync(tenantId, TenantMetadataKeys.ClientSettings.Names.FastViewsEnabled);
                    task_fastViewsEnabled.Wait();
                    var bytearr_fastViewsEnabled = (byte[])task_fastViewsEnabled.Result ?? new byte[0];
                    
                    // Used when the key is absent or empty; this part then takes a single
                    // position, so a following fast-views byte lands at index 8 instead of 9.
                    var bytearr_EditOldActions = new byte[] { 48 };
                    var task_EditOldActions = client.TenantsApi.GetTenantMetadataByKeyAsync(tenantId, TenantMetadataKeys.ClientSettings.Names.EditOldActions);
                    task_EditOldActions.Wait();
                    var bytARR_EditOldActions = (byte[])task_EditOldActions.Result;

                    if (bytARR_EditOldActions != null)
                    {
                        if (bytARR_EditOldActions.Length > 0)
                        {
                            // Only the first stored byte is kept, after a leading 0x30, so this
                            // part is two bytes whenever a value is stored.
                            bytearr_EditOldActions = new byte[] { 0x30, bytARR_EditOldActions[0] };
                        }
                    }

                    bytedat.AddRange(new byte[] { 0x43, 0x4c, 0x49, 0x45, 0x4e, 0x54, 0x5f });
                    bytedat.AddRange(bytearr_EditOldActions);
                    // If the fast-views key is missing, no fast-views byte is appended.
                    bytedat.AddRange(bytearr_fastViewsEnabled);

                    data = bytedat.ToArray();
                    break;

                default:
                    break;
            }
        }

        internal async Task PutConfigurationdataByScopeAsync(string scope, byte[] scopeValue)
        {
            // Scope-level writes: tenant entries for Preferences and PatientCategories, one
            // patient entry for PatientCategoryEntityIds; other scopes are ignored.
            switch (scope)
            {
                case "Preferences":
                    await client.TenantsApi.PutTenantMetadataAsync(tenantId, TenantMetadataKeys.Preferences, scopeValue);
                    break;

                case "PatientCategories":
                    await client.TenantsApi.PutTenantMetadataAsync(tenantId, TenantMetadataKeys.Patients.Names.Categories, scopeValue);
                    break;

                case "PatientCategoryEntityIds":
                    // The patient id is the payload read as text and parsed as an integer, while
                    // the same bytes are stored as the value; text "007" gives id "7", and a
                    // payload that is not an integer string makes int.Parse throw FormatException
                    // before any request.
                    await client.PatientsApi.PutPatientMetadataAsync(tenantId, int.Parse(Encoding.Default.GetString(scopeValue)).ToString(), PatientMetadataKeys.PatientCategories, scopeValue);
                    break;
                    
                default:
                    break;
            }
        }

        //DATABASEINTERFACE(2)
        internal async Task PutConfigurationDataAsync(string dataType, int key1, int key2, byte[] data)
        {
            // ClientSettings here takes the layout GetConfigurationData gives: the prefix CLIENT_0,
            // edit-old-actions in data[8] and fast-views-enabled in data[9]; a value the data does
            // not hold is left as stored.
            switch (dataType)
            {
                // NOTE: Pay attention when changing interface, see NoahDatabaseEntityMapping.ResyncMetadata()
                //
                case "ModuleSetups":
                    await this.client.UsersApi.PutUserMetadataAsync(tenantId, key1.ToString(), UserMetadataKeys.ModuleSetups, data);
                    break;

                case "ClientSettings":
                    // data must not be null here. Each setting is written only if its index
                    // exists, so a 9-byte buffer updates edit-old-actions alone and a shorter one
                    // writes nothing.
                    if (data.Length > 9)
                        await client.TenantsApi.PutTenantMetadataAsync(tenantId, TenantMetadataKeys.ClientSettings.Names.FastViewsEnabled, new byte[] { data[9] });
                    if (data.Length > 8)
                        await client.TenantsApi.PutTenantMetadataAsync(tenantId, TenantMetadataKeys.ClientSettings.Names.EditOldActions, new byte[] { data[8] });
                    break;

                default:
                    break;
            }
        }
    }
}
