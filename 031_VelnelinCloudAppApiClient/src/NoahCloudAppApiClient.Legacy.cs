using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Velnelin.Cloud.App.Public.ApiActions;
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.Common.Public.Model;

namespace Velnelin.Cloud.App.ApiClient
{
    /// <summary>
    /// The operations the Noah server's cloud database calls beside the generated ones: the resources
    /// addressed by the Noah database's integer (legacy) ids, the lookup lists, and the metadata of the
    /// tenant, its patients and users (TenantsApi, PatientsApi, UsersApi). A read of a resource that
    /// does not exist (404) gives null.
    /// </summary>
    public partial class NoahCloudAppApiClient
    {
        private Api.TenantsApi _tenantsApi;
        private Api.PatientsApi _patientsApi;
        private Api.UsersApi _usersApi;

        public Api.TenantsApi TenantsApi { get { return _tenantsApi ?? (_tenantsApi = new Api.TenantsApi(this)); } }

        public Api.PatientsApi PatientsApi { get { return _patientsApi ?? (_patientsApi = new Api.PatientsApi(this)); } }

        public Api.UsersApi UsersApi { get { return _usersApi ?? (_usersApi = new Api.UsersApi(this)); } }

        public Task<Patient> GetPatientByLegacyId(string tenantid, int legacyPatientId)
        {
            return OrNull(PatientsGetByLegacyIdAsync(legacyPatientId, tenantid));
        }

        public Task<Patient> PatientsGetByIdAsync(Guid patientId, string tenantid, CancellationToken cancellationToken = default)
        {
            return OrNull(SendAsync<Patient, object>(TenantRoute(AppRoutes.Patients + "/" + patientId, tenantid), m => { }, null, cancellationToken));
        }

        public Task<Manufacturer> GetManufacturerByMasterId(string tenantid, int masterId)
        {
            return OrNull(SendAsync<Manufacturer, object>(TenantRoute(AppRoutes.Manufacturers + "/by-master-id?MasterId=" + Number(masterId), tenantid), m => { }, null, CancellationToken.None, "GetManufacturerByMasterId"));
        }

        public Task<PagedCollectionOfManufacturer> ManufacturersGetPagedAsync(int skip, int take, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<PagedCollectionOfManufacturer, object>(TenantRoute(AppRoutes.Manufacturers + Paging(skip, take), tenantid), m => { }, null, cancellationToken);
        }

        /// <summary>
        /// One page of the tenant's user accounts (limit from offset); an empty filter does not filter.
        /// </summary>
        public Task<PagedCollectionOfUserAccount> GetUsersFilteredAsync(string tenantid, string name, string initials, string firstName, string lastName, int limit, int offset)
        {
            var route = new StringBuilder(AppRoutes.Users).Append(Paging(offset, limit));
            foreach (var filter in new[] { Tuple.Create("Name", name), Tuple.Create("Initials", initials), Tuple.Create("FirstName", firstName), Tuple.Create("LastName", lastName) })
            {
                if (!string.IsNullOrEmpty(filter.Item2))
                    route.Append('&').Append(filter.Item1).Append('=').Append(Uri.EscapeDataString(filter.Item2));
            }
            return SendAsync<PagedCollectionOfUserAccount, object>(TenantRoute(route.ToString(), tenantid), m => { }, null, CancellationToken.None, "GetUsersFilteredAsync");
        }

        public Task<Public.Model.Action> ActionsGetByLegacyIdAsync(int legacyActionId, string tenantid, CancellationToken cancellationToken = default)
        {
            return OrNull(SendAsync<Public.Model.Action, object>(TenantRoute(AppRoutes.Actions + "/by-legacy-id?LegacyActionId=" + Number(legacyActionId), tenantid), m => { }, null, cancellationToken));
        }

        public Task<Public.Model.Action> ActionsGetByIdAsync(Guid actionId, string tenantid, CancellationToken cancellationToken = default)
        {
            return OrNull(SendAsync<Public.Model.Action, object>(TenantRoute(AppRoutes.Actions + "/" + actionId, tenantid), m => { }, null, cancellationToken));
        }

        /// <summary>
        /// Writes the action with the legacy id (0: a new action the service numbers); the answer is the
        /// action stored.
        /// </summary>
        public Task<Public.Model.Action> ActionsPutUpdateLegacyAsync(int legacyActionId, UpdateActionRequest body, string tenantid, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            return SendAsync<Public.Model.Action>(TenantRoute(AppRoutes.Actions + "/" + Number(legacyActionId) + "/by-legacy-id", tenantid), m => SetBody(m, body, x_Api_Version, null, null), null, cancellationToken);
        }

        public Task ActionsDeleteByLegacyIdAsync(int legacyActionId, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.Actions + "/by-legacy-id?LegacyActionId=" + Number(legacyActionId), tenantid), m => { }, null, cancellationToken);
        }

        /// <summary>Sets the ids of the actions the action refers to.</summary>
        public Task ActionReferencesPutByLegacyIdAsync(int legacyActionId, int[] references, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.Actions + "/" + Number(legacyActionId) + "/references", tenantid), m => SetBody(m, references, APIVERSION, null, null), null, cancellationToken);
        }

        public Task ActionReferencesDeleteByLegacyIdAsync(int legacyActionId, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.Actions + "/" + Number(legacyActionId) + "/references", tenantid), m => { }, null, cancellationToken);
        }

        public Task<ActionFastView> ActionFastViewGetByLegacyIdAsync(int legacyActionId, string tenantid, CancellationToken cancellationToken = default)
        {
            return OrNull(SendAsync<ActionFastView, object>(TenantRoute(AppRoutes.Actions + "/" + Number(legacyActionId) + "/fast-view", tenantid), m => { }, null, cancellationToken));
        }

        public Task ActionFastViewPutByLegacyIdAsync(int legacyActionId, ActionFastView body, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.Actions + "/" + Number(legacyActionId) + "/fast-view", tenantid), m => SetBody(m, body, APIVERSION, null, null), null, cancellationToken);
        }

        public Task ActionFastViewDeleteByLegacyIdAsync(int legacyActionId, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.Actions + "/" + Number(legacyActionId) + "/fast-view", tenantid), m => { }, null, cancellationToken);
        }

        public Task<PagedCollectionOfAction> ActionsGetPagedByModuleIdAsync(int moduleId, int skip, int take, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<PagedCollectionOfAction, object>(TenantRoute(AppRoutes.Actions + "/by-module-id" + Paging(skip, take) + "&ModuleId=" + Number(moduleId), tenantid), m => { }, null, cancellationToken);
        }

        public Task<PagedCollectionOfPatientSetup> PatientSetupsGetPagedByModuleIdAsync(int moduleId, int skip, int take, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<PagedCollectionOfPatientSetup, object>(TenantRoute(AppRoutes.PatientSetups + "/by-module-id" + Paging(skip, take) + "&ModuleId=" + Number(moduleId), tenantid), m => { }, null, cancellationToken);
        }

        public Task PatientIdentificationsPutLegacyAsync(PatientIdentificationLegacyRequest body, string tenantid, string x_Api_Version = "1.0", CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.PatientIdentifications + "/by-legacy-id", tenantid), m => SetBody(m, body, x_Api_Version, null, null), null, cancellationToken);
        }

        public Task PatientIdentificationsDeleteLegacyAsync(int legacyPatientId, int legacyManufacturerId, string identification, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.PatientIdentifications + "/by-legacy-id?LegacyPatientId=" + Number(legacyPatientId) + "&LegacyManufacturerId=" + Number(legacyManufacturerId) + "&Identification=" + Uri.EscapeDataString(identification), tenantid), m => { }, null, cancellationToken);
        }

        public Task<UnBoundAction> UnBoundActionsGetByLegacyIdAsync(int legacyId, string tenantid, CancellationToken cancellationToken = default)
        {
            return OrNull(SendAsync<UnBoundAction, object>(TenantRoute(AppRoutes.UnBoundActions + "/by-legacy-id?LegacyId=" + Number(legacyId), tenantid), m => { }, null, cancellationToken));
        }

        /// <summary>
        /// Writes the unbound action with the legacy id (0: a new one the service numbers); the answer is
        /// the unbound action stored.
        /// </summary>
        public Task<UnBoundAction> UnBoundActionsPutUpdateLegacyAsync(int legacyId, UnBoundAction body, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<UnBoundAction>(TenantRoute(AppRoutes.UnBoundActions + "/" + Number(legacyId) + "/by-legacy-id", tenantid), m => SetBody(m, body, APIVERSION, null, null), null, cancellationToken);
        }

        public Task UnBoundActionReferencesPutByLegacyIdAsync(int legacyId, int[] references, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.UnBoundActions + "/" + Number(legacyId) + "/references", tenantid), m => SetBody(m, references, APIVERSION, null, null), null, cancellationToken);
        }

        public Task UnBoundActionReferencesDeleteByLegacyIdAsync(int legacyId, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.UnBoundActions + "/" + Number(legacyId) + "/references", tenantid), m => { }, null, cancellationToken);
        }

        public Task UnBoundActionsDeleteByLegacyIdAsync(int legacyId, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync(TenantRoute(AppRoutes.UnBoundActions + "/by-legacy-id?LegacyId=" + Number(legacyId), tenantid), m => { }, null, cancellationToken);
        }

        /// <summary>The unbound actions created from one date up to another.</summary>
        public Task<PagedCollectionOfUnBoundAction> UnBoundActionsGetPagedAsync(DateTime from, DateTime to, int skip, int take, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<PagedCollectionOfUnBoundAction, object>(TenantRoute(AppRoutes.UnBoundActions + Paging(skip, take) + Period(from, to), tenantid), m => { }, null, cancellationToken);
        }

        /// <summary>The activity log records dated from one time up to another.</summary>
        public Task<PagedCollectionOfActivityLogRecord> ActivityLogsGetPagedAsync(DateTime from, DateTime to, int skip, int take, string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<PagedCollectionOfActivityLogRecord, object>(TenantRoute(AppRoutes.ActivityLogs + Paging(skip, take) + Period(from, to), tenantid), m => { }, null, cancellationToken);
        }

        public Task<ICollection<ActionCategory>> ActionCategoriesGetAsync(string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<ICollection<ActionCategory>, object>(TenantRoute(AppRoutes.ActionCategories, tenantid), m => { }, null, cancellationToken);
        }

        public Task<ICollection<DataType>> DataTypesGetAsync(string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<ICollection<DataType>, object>(TenantRoute(AppRoutes.DataTypes, tenantid), m => { }, null, cancellationToken);
        }

        public Task<ICollection<ModuleCategory>> ModuleCategoriesGetAsync(string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<ICollection<ModuleCategory>, object>(TenantRoute(AppRoutes.ModuleCategories, tenantid), m => { }, null, cancellationToken);
        }

        public Task<ICollection<Protocol>> ProtocolsGetAsync(string tenantid, CancellationToken cancellationToken = default)
        {
            return SendAsync<ICollection<Protocol>, object>(TenantRoute(AppRoutes.Protocols, tenantid), m => { }, null, cancellationToken);
        }

        // The metadata calls of the Api groups: route is the metadata collection of the owner.
        internal async Task<byte[]> MetadataGetAsync(string route, string name, string tenantid)
        {
            var metadata = await OrNull(SendAsync<MetadataBase, object>(TenantRoute(route + "/" + Uri.EscapeDataString(name), tenantid), m => { }, null, CancellationToken.None, "MetadataGetAsync")).ConfigureAwait(false);
            return metadata == null ? null : metadata.Value;
        }

        internal Task MetadataPutAsync(string route, string name, byte[] value, string tenantid)
        {
            return SendAsync<MetadataBase>(TenantRoute(route + "/" + Uri.EscapeDataString(name), tenantid), m => SetBody(m, new MetadataBase { Name = name, Value = value }, APIVERSION, null, null), null, CancellationToken.None, "MetadataPutAsync");
        }

        internal Task MetadataDeleteAsync(string route, string name, string tenantid)
        {
            return SendAsync(TenantRoute(route + "/" + Uri.EscapeDataString(name), tenantid), m => { }, null, CancellationToken.None, "MetadataDeleteAsync");
        }

        private static async Task<T> OrNull<T>(Task<T> call) where T : class
        {
            try
            {
                return await call.ConfigureAwait(false);
            }
            catch (ApiException e) when (e.StatusCode == 404)
            {
                return null;
            }
        }

        private static string Number(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static string Period(DateTime from, DateTime to)
        {
            return "&From=" + Uri.EscapeDataString(from.ToString("o", CultureInfo.InvariantCulture)) + "&To=" + Uri.EscapeDataString(to.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}

namespace Velnelin.Cloud.App.ApiClient.Api
{
    using System.Threading.Tasks;
    using Velnelin.Cloud.App.Public.ApiActions;

    /// <summary>
    /// The tenant's metadata: a value stored under a key.
    /// </summary>
    public class TenantsApi
    {
        private readonly NoahCloudAppApiClient client;

        internal TenantsApi(NoahCloudAppApiClient client)
        {
            this.client = client;
        }

        public Task<byte[]> GetTenantMetadataByKeyAsync(string tenantid, string key)
        {
            return client.MetadataGetAsync(AppRoutes.Metadata, key, tenantid);
        }

        public Task PutTenantMetadataAsync(string tenantid, string key, byte[] value)
        {
            return client.MetadataPutAsync(AppRoutes.Metadata, key, value, tenantid);
        }

        public Task DeleteTenantMetadataAsync(string tenantid, string key)
        {
            return client.MetadataDeleteAsync(AppRoutes.Metadata, key, tenantid);
        }
    }

    /// <summary>
    /// The metadata of a patient, addressed by the patient's legacy id.
    /// </summary>
    public class PatientsApi
    {
        private readonly NoahCloudAppApiClient client;

        internal PatientsApi(NoahCloudAppApiClient client)
        {
            this.client = client;
        }

        public Task<byte[]> GetPatientMetadataByKeyAsync(string tenantid, string legacyPatientId, string key)
        {
            return client.MetadataGetAsync(Route(legacyPatientId), key, tenantid);
        }

        public Task PutPatientMetadataAsync(string tenantid, string legacyPatientId, string key, byte[] value)
        {
            return client.MetadataPutAsync(Route(legacyPatientId), key, value, tenantid);
        }

        public Task DeletePatientMetadataAsync(string tenantid, string legacyPatientId, string key)
        {
            return client.MetadataDeleteAsync(Route(legacyPatientId), key, tenantid);
        }

        private static string Route(string legacyPatientId)
        {
            return AppRoutes.Patients + "/" + System.Uri.EscapeDataString(legacyPatientId) + "/metadata";
        }
    }

    /// <summary>
    /// The metadata of a user, addressed by the user's legacy id.
    /// </summary>
    public class UsersApi
    {
        private readonly NoahCloudAppApiClient client;

        internal UsersApi(NoahCloudAppApiClient client)
        {
            this.client = client;
        }

        public Task<byte[]> GetUserMetadataByKeyAsync(string tenantid, string legacyUserId, string key)
        {
            return client.MetadataGetAsync(Route(legacyUserId), key, tenantid);
        }

        public Task PutUserMetadataAsync(string tenantid, string legacyUserId, string key, byte[] value)
        {
            return client.MetadataPutAsync(Route(legacyUserId), key, value, tenantid);
        }

        public Task DeleteUserMetadataAsync(string tenantid, string legacyUserId, string key)
        {
            return client.MetadataDeleteAsync(Route(legacyUserId), key, tenantid);
        }

        private static string Route(string legacyUserId)
        {
            return AppRoutes.Users + "/" + System.Uri.EscapeDataString(legacyUserId) + "/metadata";
        }
    }
}
