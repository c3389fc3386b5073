using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Privevex.Noah.NoahServerRESTModel.Responses;
using Swashbuckle.Swagger.Annotations;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using AutoMapper;
using Privevex.Noah.NoahServerRESTModel.Domain;

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
    /// <summary>
    /// The server's Noah Mobile administration: agreement, apps and their permissions, remote host
    /// names and the mobile services. The exception filter and the internal server error response
    /// apply to each action.
    /// </summary>
    [RoutePrefix("api/noah-mobile")]
    [SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
    [NoahMobileExceptionFilter]
    public class NoahMobileController : BaseController
    {
        /// <summary>
        /// Accept the state of the license validation for the given app. 
        /// </summary>
        /// <param name="agreement">The agreement is identified by the guide and the cnnection guid</param>
        [Route("agreement")]
        [HttpPut]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage AcceptAgreement([FromBody]AcceptDataProcessingAgreement agreement)
        {
            return Request.CreateResponse(HttpStatusCode.OK, Connection.ServerDataManager.AcceptAgreement(Mapper.Map<NoahServerLib.AcceptDataProcessingAgreement>(agreement)));
        }

        /// <summary>
        /// get the agreement
        /// </summary>
        /// <param name="agreement">identifies the agreement</param>
        [ResponseType(typeof(DataProcessingAgreement))]
        [Route("agreement")]
        [HttpPost]
        public HttpResponseMessage GetAgreement([FromBody]DataProcessingAgreement agreement)
        {
            // Fetching the agreement uses POST so an agreement object can be sent in the body as
            // the lookup key, while PUT on the same route accepts it.
            NoahServerLib.DataProcessingAgreement published = Connection.ServerDataManager.GetAgreement(Mapper.Map<NoahServerLib.DataProcessingAgreement>(agreement));
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<DataProcessingAgreement>(published));
        }

        /// <summary>
        /// Revoke the agreement
        /// </summary>
        [ResponseType(typeof(bool))]
        [HttpDelete]
        [Route("agreement")]
        public HttpResponseMessage RevokeAgreement()
        {
            // Takes no arguments, so whatever is revoked is decided by the call's context rather
            // than by request data.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.ServerDataManager.RevokeAgreement());
        }

        /// <summary>
        /// Gets the mobile apps, provided by this connection.
        /// </summary>
        [ResponseType(typeof(List<MobileApp>))]
        [Route("apps")]
        [HttpGet]
        public HttpResponseMessage GetApps()
        {
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<MobileApp>>(Connection.NoahDataManager.GetMobileApps(CallContext)));
        }

        /// <summary>
        /// Add the reference for the index db (where are the permisions stored) and the permissions
        /// </summary>
        [Route("app-permissions")]
        [HttpPut]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutAppPermissions([FromBody]PutAppPermissionsRequest permissionsRequest)
        {
            Connection.NoahDataManager.PutAppPermissions(Mapper.Map<NoahDataObjects.AppPermission[]>(permissionsRequest.AppPermissions), CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Gets the References for app-permissions and the DBs
        /// </summary>
        [Route("app-permissions")]
        [HttpGet]
        [ResponseType(typeof(List<AppPermission>))]
        public HttpResponseMessage GetAppPermissions()
        {
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<AppPermission>>(Connection.NoahDataManager.GetAppPermissions(CallContext)));
        }

        /// <summary>
        /// Deletes the references for the AppPermissions
        /// </summary>
        [Route("app-permissions")]
        [HttpDelete]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage DeleteAppPermissions([FromBody]DeleteAppPermissionsRequest permissionsRequest)
        {
            // A DELETE with a body; some HTTP clients and proxies drop bodies on DELETE, so
            // callers should check theirs send one.
            Connection.NoahDataManager.DelAppPermissions(Mapper.Map<NoahDataObjects.AppPermission[]>(permissionsRequest.AppPermissions), CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Sets the permissions of the mobile apps, in the current connection.
        /// </summary>
        [Route("apps/{moduleId}/permissions")]
        [HttpPut]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutMobileAppPermissions([FromUri]int moduleId, [FromBody]int[] permissionIds)
        {
            // The module id comes from the route and the permission ids from the body as a bare
            // integer array.
            Connection.NoahDataManager.PutMobileAppPermissions(moduleId, permissionIds, CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Gets the permissions of the mobile apps, in the current connection.
        /// </summary>
        [Route("apps/{moduleId}/permissions")]
        [HttpGet]
        [ResponseType(typeof(GetMobileAppPermissionsResult))]
        public HttpResponseMessage GetMobileAppPermissions([FromUri]int moduleId)
        {
            return Request.CreateResponse(HttpStatusCode.OK, new GetMobileAppPermissionsResult { AppPermissions = Connection.NoahDataManager.GetMobileAppPermissions(moduleId, CallContext) });
        }

        /// <summary>
        /// Deletes mobile app permissions, in the current connection.
        /// </summary>
        [Route("apps/{moduleId}/permissions")]
        [HttpDelete]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage DeleteMobileAppPermissions([FromUri]int moduleId, [FromBody] DeleteMobileAppPermissionsRequest request)
        {
            Connection.NoahDataManager.DelMobileAppPermissions(moduleId, request.AppPermissions, CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Sets the data requirements of the mobile app.
        /// </summary>
        [Route("apps/{moduleId}/data-requirements")]
        [HttpPut]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutServiceAppDataRequirements([FromUri]int moduleId, [FromBody]AppDataRequirements requirements)
        {
            Connection.NoahDataManager.PutServiceAppDataRequirements(moduleId, CallContext, Mapper.Map<NoahDataObjects.AppDataRequirements>(requirements));
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Checks if the remote host name is available
        /// </summary>
        [Route("is-hostname-available")]
        [HttpPost]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage IsHostNameAvailable([FromUri]string hostname)
        {
            // Though posted, the host name is read from the query string, not the body.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.ServerDataManager.IsHostNameAvailable(hostname));
        }

        /// <summary>
        /// Assigns a dns name to the service ip address, which is specific to the current connection
        /// </summary>
        [Route("remote-hostnames")]
        [HttpPut]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage AddNameToRemoteHost([FromBody]AddNameToRemoteHostRequest request)
        {
            Connection.ServerDataManager.AddNameToRemoteHost(request.HostName);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// deletes the name of a remote host.
        /// </summary>
        [HttpDelete]
        [ResponseType(typeof(bool))]
        [Route("remote-hostnames")]
        public HttpResponseMessage DeleteNameForRemoteHost([FromBody]DeleteNameForRemoteHostRequest request)
        {
            Connection.ServerDataManager.DeleteNameForRemoteHost(request.HostName);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Gets the names for the remote host.
        /// </summary>
        [Route("remote-hostnames")]
        [ResponseType(typeof(List<string>))]
        [HttpGet]
        public HttpResponseMessage GetNamesForRemoteHost()
        {
            return Request.CreateResponse(HttpStatusCode.OK, new List<string>(Connection.ServerDataManager.GetNamesForRemoteHost()));
        }

        /// <summary>
        /// Claims host names which shgould point to the device (connection)
        /// </summary>
        [HttpGet]
        [Route("claim-remote-hostnames/{ownershipKey}")]
        [ResponseType(typeof(List<string>))]
        public HttpResponseMessage ClaimRemoteHostNames([FromUri]string ownershipKey)
        {
            // A GET that claims names; the ownership key travels in the URL path, so it can show
            // up in server and proxy logs.
            return Request.CreateResponse(HttpStatusCode.OK, new List<string>(Connection.ServerDataManager.ClaimRemoteHostNames(ownershipKey)));
        }

        /// <summary>
        /// Set states if the apps can be started (if they are installed)
        /// </summary>
        [Route("apps/accept-states")]
        [HttpPut]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutAppsAcceptStates(AppAcceptState[] appsAcceptStates)
        {
            // The array has no binding attribute; being a complex type, Web API reads it from the
            // body by default.
            Connection.NoahDataManager.PutAppAcceptStates(Mapper.Map<NoahDataObjects.AppAcceptState[]>(appsAcceptStates), CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Restart the mobile noah services
        /// </summary>
        [Route("restart-services")]
        [HttpPost]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage RestartMobileServices(bool internetService, bool localService)
        {
            // Both flags are simple types, so they are read from the query string and each must be
            // given, since neither has a default.
            Connection.NoahServerSideManager.RestartMobileServices(internetService, localService);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Activate/deactivate the mobile services
        /// </summary>
        [Route("services-states")]
        [ResponseType(typeof(bool))]
        [HttpPut]
        public HttpResponseMessage PutServicesStates(bool? runInternetService = null, bool? runLocalService = null)
        {
            // Both flags are optional and default to null, so a caller can send only one; a null
            // value leaves that service as it is, unlike false.
            Connection.NoahServerSideManager.SetMobileServicesRunningState(runInternetService, runLocalService);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Gets the states of synchnonisation engines
        /// </summary>
        [Route("services-states")]
        [ResponseType(typeof(GetMobileServiceStatesResponse))]
        [HttpGet]
        public HttpResponseMessage GetServicesStates()
        {
            bool internetServiceRunning, localServiceRunning;
            Connection.NoahServerSideManager.GetMobileServicesRunningState(out internetServiceRunning, out localServiceRunning);
            return Request.CreateResponse(HttpStatusCode.OK, new GetMobileServiceStatesResponse { InternetServiceRunning = internetServiceRunning, LocalServiceRunning = localServiceRunning });
        }
    }
}
