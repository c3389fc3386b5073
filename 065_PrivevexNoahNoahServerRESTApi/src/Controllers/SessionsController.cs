using Privevex.Noah.NoahServerRESTApi.Filters;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Swashbuckle.Swagger.Annotations;
using Privevex.Noah.NoahServerRESTModel.Responses;
using System;
using AutoMapper;

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
	/// <summary>
	/// Every action here returns HttpResponseMessage, so ResponseType and SwaggerResponse only
	/// describe payloads in the generated Swagger document and do not shape the actual response.
	/// Exceptions are handled by NoahMobileExceptionFilter. The 500 body is documented as
	/// ExceptionResponce.
	/// </summary>
	[SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
	[NoahMobileExceptionFilter]
	[RoutePrefix("api/sessions")]
	public class SessionsController : BaseController
	{
		/// <summary>
		/// Method returns information of ceratian session
		/// </summary>
		/// <param name="sessionId">Id Session</param>
		/// <returns>Information about session</returns>
		[ResponseType(typeof(Session))]
		[Route("{sessionId}")]
		[HttpGet]
		public HttpResponseMessage GetSession([FromUri] int sessionId)
		{
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Session>(Connection.NoahDataManager.GetSession(sessionId, CallContext)));
		}

		/// <summary>
		/// Method deletes session
		/// </summary>
		/// <param name="sessionId">Id Session</param>
		/// <param name="cookie">Cookie</param>
		/// <param name="connectionGuid">connectionGuid</param>
		/// <returns>Delete session</returns>
		[Route("{sessionId}")]
		[HttpDelete]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage DelSession([FromUri] int sessionId, int cookie, Guid connectionGuid)
		{
			// cookie and connectionGuid are simple types with no binding attribute, so Web API
			// reads them from the query string. A DELETE has to carry them as query parameters,
			// next to the sessionId in the path.
			Connection.NoahDataManager.DeleteSession(sessionId, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}


		/// <summary>
		/// Method returns list actions of user
		/// </summary>
		/// <param name="sessionId">Id Session</param>
		/// <returns>List actions of user</returns>
		[ResponseType(typeof(List<NoahServerRESTModel.Action>))]
		[SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<ModelValidationError>))]
		[Route("{sessionId}/actions")]
		[HttpGet]
		public HttpResponseMessage GetActions([FromUri] int sessionId)
		{
			// The route "{sessionId}/actions" is a separate template from "{sessionId}", so the
			// two GET routes here do not compete.
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<NoahServerRESTModel.Action>>(Connection.NoahDataManager.GetActions(sessionId, CallContext)));
		}

	}
}
