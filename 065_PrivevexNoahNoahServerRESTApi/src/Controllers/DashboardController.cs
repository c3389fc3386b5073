using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Swashbuckle.Swagger.Annotations;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace Privevex.Noah.NoahServerRESTApi.Controllers 
{
	/// <summary>
	/// Every action in this controller only declares its route and documented response types; the
	/// bodies return null, so the API documentation describes a contract the handlers here do not
	/// fill. Errors are routed through the exception filter and documented as an internal server
	/// error carrying an exception response.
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
            // Returns null rather than a response message, so no status code or body is built
            // here.
            return null;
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
            return null;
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
            return null;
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
            return null;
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
            return null;
        }
    }
}
