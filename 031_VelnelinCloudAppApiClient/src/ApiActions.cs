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
    }
}
