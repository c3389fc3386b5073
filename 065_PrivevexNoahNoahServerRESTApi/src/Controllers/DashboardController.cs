using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Swashbuckle.Swagger.Annotations;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using AutoMapper;

namespace Privevex.Noah.NoahServerRESTApi.Controllers 
{
	/// <summary>
	/// The dashboard alerts, kept by the server's database. Errors are routed through the exception
	/// filter and documented as an internal server error carrying an exception response.
	/// </summary>
	[NoahMobileExceptionFilter]
    [SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
    [RoutePrefix("api/dashboard")]
    public class DashboardController : BaseController
    {
        /// <summary>
        /// Create a new dashboard alerts
        /// </summary>
        /// <param name="dashboardAlert">a dashboard, alert config</param>
        [HttpPost]
        [Route("alerts")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage CreateDashboardAlert([FromBody]DashboardAlert dashboardAlert)
        {
            Connection.NoahDataManager.CreateDashboardAlert(Mapper.Map<NoahDataObjects.DashboardAlert>(dashboardAlert), CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Udates an existing dashboard alert
        /// </summary>
        /// <param name="dashboardAlert">an updated alert</param>
        [HttpPut]
        [Route("alerts")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage UpdateDashboardAlert([FromBody]DashboardAlert dashboardAlert)
        {
            Connection.NoahDataManager.UpdateDashboardAlert(Mapper.Map<NoahDataObjects.DashboardAlert>(dashboardAlert), CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Archive a dashboard alert
        /// </summary>
        /// <param name="alertguid">the alerts guid</param>
        [HttpDelete]
        [Route("alerts/{alertguid}")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage ArchiveDashboardAlert([FromUri]Guid alertguid)
        {
            Connection.NoahDataManager.ArchiveDashboardAlert(alertguid, CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Gets a list of dashboard alers.
        /// </summary>
        /// <param name="searchOptions">Parameters that specify, which alerts to return</param>
        /// <returns>A list of dashboard alerts</returns>
        [Route("alerts/search")]
        [HttpPost]
        [ResponseType(typeof(DashboardAlert[]))]
        [SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<ModelValidationError>))]
        public HttpResponseMessage GetDashboardAlerts([FromBody] DashboardAlertSearchOptions searchOptions)
        {
            // Search uses POST with a body so the options object can be bound whole; a bad request
            // is documented with a list of model validation errors.
            NoahDataObjects.DashboardAlert[] alerts = Connection.NoahDataManager.GetDashboardAlerts(Mapper.Map<NoahDataObjects.DashboardAlertSearchOptions>(searchOptions), CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<DashboardAlert[]>(alerts));
        }

        /// <summary>
        /// Gets a list with the IDs of actions which belong to the group 
        /// <param name="groupGUID" >the group's GUID, choose RootGUID to return all actions assigned to the connection</param> 
        /// </summary>
        /// <returns>List of Action IDs</returns>
        [Route("group/{groupguid}/actions")]
        [HttpGet]
        [ResponseType(typeof(List<int>))]
        public HttpResponseMessage GetActionIDsFromDashboardGroup([FromUri]System.Guid groupGUID)
        {
            // The route segment is spelled groupguid while the parameter is groupGUID; Web API
            // matches route values to parameters without regard to case, so both bind.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.GetActionIDsFromDashboardGroup(groupGUID, CallContext));
        }
    }
}
