namespace Velnelin.Cloud.App.Public.ApiActions
{
    /// <summary>
    /// Routes of the App API's tenant resources that NoahCloudAppApiClient's versioned operations call,
    /// relative to the client's BaseUrl like the patient routes: "{tenantid}" is the tenant's schema name.
    /// </summary>
    internal static class AppRoutes
    {
        public const string ActivityLogs = "app/v1/t/{tenantid}/activity-logs";
        public const string AppPermissions = "app/v1/t/{tenantid}/app-permissions";
        public const string EventSubscriptions = "app/v1/t/{tenantid}/event-subscriptions";
        public const string ExternalEvents = "app/v1/t/{tenantid}/external-events";

        // The resources the Noah server's cloud database reads and writes by the Noah database's ids.
        public const string Patients = "app/v1/t/{tenantid}/patients";
        public const string Actions = "app/v1/t/{tenantid}/actions";
        public const string UnBoundActions = "app/v1/t/{tenantid}/unbound-actions";
        public const string PatientSetups = "app/v1/t/{tenantid}/patient-setups";
        public const string PatientIdentifications = "app/v1/t/{tenantid}/patient-identifications";
        public const string Users = "app/v1/t/{tenantid}/users";
        public const string Manufacturers = "app/v1/t/{tenantid}/manufacturers";
        public const string Metadata = "app/v1/t/{tenantid}/metadata";
        public const string ActionCategories = "app/v1/t/{tenantid}/action-categories";
        public const string DataTypes = "app/v1/t/{tenantid}/data-types";
        public const string ModuleCategories = "app/v1/t/{tenantid}/module-categories";
        public const string Protocols = "app/v1/t/{tenantid}/protocols";
    }
}
