using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using Privevex.Noah.Cloud.Model;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web
{
    /// <summary>
    /// The controllers' names for the business manager's operations, and the HTTP answers they
    /// return for them.
    /// </summary>
    public static class BusinessManagerAdapter
    {
        private static HttpResponseMessage Answer<T>(T value)
        {
            return new HttpResponseMessage { Content = new ObjectContent<T>(value, new JsonMediaTypeFormatter()) };
        }

        public static List<ActionConverter> GetActionConverters(this IBusinessManager businessManager, IdentityContext ctx)
        {
            return businessManager.GetActionconverters(ctx);
        }

        public static List<AppPermission> GetMobileAppPermissions(this IBusinessManager businessManager, IdentityContext ctx, int moduleid, Guid remoteHostId)
        {
            return businessManager.GetMobileModuleAppPermissions(ctx, moduleid);
        }

        public static List<AppPermission> GetMobileAppRequiredFields(this IBusinessManager businessManager, IdentityContext ctx, int moduleid, Guid remoteHostId)
        {
            return businessManager.GetMobileModuleRequiredFields(ctx, moduleid);
        }

        public static HttpResponseMessage PostAppRegInfo(this IBusinessManager businessManager, IdentityContext ctx, AppRegInfo appRegInfo)
        {
            businessManager.RegisterApp(ctx, appRegInfo);
            return new HttpResponseMessage();
        }

        public static HttpResponseMessage DeleteApp(this IBusinessManager businessManager, IdentityContext ctx, int moduleId)
        {
            businessManager.UnregisterApp(ctx, moduleId);
            return new HttpResponseMessage();
        }

        public static void PostAudittrail(this IBusinessManager businessManager, IdentityContext ctx, string logEntry)
        {
            businessManager.PutHipaaLogEntry(ctx, logEntry);
        }

        public static HttpResponseMessage PostConnectionStatus(this IBusinessManager businessManager, IdentityContext ctx, ConnectionStatus connectionStatus)
        {
            return Answer(businessManager.PostConnectionStatus(connectionStatus));
        }

        public static HttpResponseMessage PostDataChunk(this IBusinessManager businessManager, IdentityContext ctx, DataChunk dataChunk)
        {
            businessManager.AddDataChunk(dataChunk);
            return new HttpResponseMessage(HttpStatusCode.Created);
        }

        public static DataChunk GetDataChunk(this IBusinessManager businessManager, IdentityContext ctx, Guid id)
        {
            return new DataChunk { Id = id, JsonData = businessManager.GetDataChunk(id) };
        }

        /// <summary>
        /// 404 when no remote host answers to the name; the business manager names its own address.
        /// </summary>
        public static HttpResponseMessage GetDiscHow(this IBusinessManager businessManager, IdentityContext ctx, string customerName, ConnectionPreferenceType connectionPreference)
        {
            DiscoveryResponse response = businessManager.GetDiscoveryByName(customerName, connectionPreference, null);
            return response == null ? new HttpResponseMessage(HttpStatusCode.NotFound) : Answer(response);
        }

        public static HttpResponseMessage IsCustomerNameAvailable(this IBusinessManager businessManager, IdentityContext ctx, string customerName)
        {
            return Answer(businessManager.IsNameAvailable(customerName));
        }

        public static List<Manufacturer> GetManufacturers(this IBusinessManager businessManager, IdentityContext ctx)
        {
            return businessManager.GetManfacturers(ctx);
        }

        public static User GetCurrentUser(this IBusinessManager businessManager, IdentityContext ctx)
        {
            return businessManager.GetUser(ctx, true);
        }
    }
}
