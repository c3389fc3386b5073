using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Privevex.Noah.NoahServerRESTApi.Filters;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Swashbuckle.Swagger.Annotations;
using Action = System.Action;
using AutoMapper;

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
	/// <summary>
	/// The routes below share a key or path between GET, PUT and DELETE and are told apart only by
	/// HTTP verb. Changing one route template without the others splits a setting across two URLs.
	/// </summary>
	[NoahMobileExceptionFilter]
	[RoutePrefix("api/settings")]
	[SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
	public class SettingsController :BaseController
	{
		/// <summary>
		/// Method sets setttings global
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>Information about settings</returns>
		[Route("global-client-settings/{key}")]
		[HttpPut]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage PutGlobalClientSettings([FromUri] string key, [FromBody] string value)
		{
			// Web API binds at most one [FromBody] parameter per action, so the new value travels
			// as a bare JSON string body. The key comes from the path.
			Connection.NotificationManager.SetGlobalClientSettings(key, value);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method returns setttings global
		/// </summary>
		/// <param name="key">Key</param>
		/// <returns>Information about settings</returns>
		[Route("global-client-settings/{key}")]
		[HttpGet]
		[ResponseType(typeof(string))]
		public HttpResponseMessage GetGlobalClientSettings([FromUri] string key)
		{
			object value = Connection.NotificationManager.GetGlobalClientSettings(key);
			return Request.CreateResponse(HttpStatusCode.OK, value == null ? null : value.ToString());
		}

		/// <summary>
		/// Method delete setttings global
		/// </summary>
		/// <param name="key">Key</param>
		/// <returns>Delete settings</returns>
		[Route("global-client-settings/{key}")]
		[ResponseType(typeof(bool))]
		[HttpDelete]
		public HttpResponseMessage DelGlobalClientSettings([FromUri] string key)
		{
			Connection.NotificationManager.RemoveGlobalClientSettings(key);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method returns client remoting confige
		/// </summary>
		/// <returns>Information about client</returns>
		[ResponseType(typeof(ClientRemotingConfig))]
		[SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<ModelValidationError>))]
		[Route("client-remoting-config")]
		[HttpGet]
		public HttpResponseMessage GetClientRemotingCnf()
		{
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<ClientRemotingConfig>(Connection.ServerDataManager.GetClientRemotingCnf()));
		}

		/// <summary>
		/// Method sets MobileAppEditPatients
		/// </summary>
		/// <param name="updateRequest"></param>
		/// <returns></returns>
		[HttpPut]
		[Route("enable-mobile-app-edit-patients")]
		[ResponseType(typeof(bool))]
		[SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<ModelValidationError>))]
		public HttpResponseMessage PutEnableMobileAppEditPatients([FromBody] UpdateEnableMobileAppEditPatients updateRequest)
		{
			Connection.NotificationManager.MobileAppEditPatientsEnable(updateRequest.Enable);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method gets MobileAppEditPatients
		/// </summary>
		/// <returns></returns>
		[ResponseType(typeof(bool))]
		[HttpGet]
		[Route("enable-mobile-app-edit-patients")]
		public HttpResponseMessage GetEnableMobileAppEditPatients()
		{
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NotificationManager.MobileAppEditPatientsEnabled);
		}

		/// <summary>
		/// Method gets EnableHIPAALogin
		/// </summary>
		/// <returns></returns>
		[ResponseType(typeof(bool))]
		[HttpGet]
		[Route("enable-hipaalog")]
		public HttpResponseMessage GetEnableHIPAALog()
		{
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NotificationManager.HIPAALogEnabled);
		}

		/// <summary>
		/// Method sets EnableHIPAALogin
		/// </summary>
		/// <param name="updateRequest"></param>
		/// <param name="connectionGuid"></param>
		/// <returns></returns>
		[HttpPut]
		[Route("enable-hipaalog")]
		[ResponseType(typeof(bool))]
		[SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<ModelValidationError>))]
		public HttpResponseMessage PutEnableHIPAALog([FromBody] EnableHIPAALog updateRequest, System.Guid connectionGuid)
		{
			// connectionGuid has no attribute and is a simple type, so it binds from the query
			// string. Only updateRequest is read from the body.
			Connection.NotificationManager.HIPAALogEnable(updateRequest.Enable);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method gets HIPAALogArchivedPath
		/// </summary>
		/// <returns></returns>
		[ResponseType(typeof(string))]
		[Route("hipaalog-archived-path")]
		[HttpGet]
		public HttpResponseMessage GetHIPAALogArchivedPath()
		{
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.HIPAALogGetArchivedPath(CallContext));
		}

		/// <summary>
		/// Method sets HIPAALogArchivedPath
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		[Route("hipaalog-archived-path")]
		[HttpPut]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage PutHIPAALogArchivedPath([FromBody] string path)
		{
			// The path is sent as a JSON string in the body rather than in the URL. This keeps
			// slashes and backslashes in a file path from interfering with routing.
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.HIPAALogSaveArchivedPath(path, CallContext));
		}

		/// <summary>
		/// Method set mobile configuration
		/// </summary>
		/// <param name="config">config</param>
		/// <returns>Saved mobile configuration </returns>
		[ResponseType(typeof(bool))]
		[Route("mobile-cnf")]
		[HttpPut]
		public HttpResponseMessage PutMobileCnf([FromBody] MobileCnf config)
		{
			Connection.ServerDataManager.PutMobileCnf(Mapper.Map<NoahDataObjects.MobileCnf>(config));
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method returns mobile configuration 
		/// </summary>
		/// <returns>Current mobile configurations</returns>
		[ResponseType(typeof(MobileCnf))]
		[Route("mobile-cnf")]
		[HttpGet]
		public HttpResponseMessage GetMobileCnf()
		{
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<MobileCnf>(Connection.ServerDataManager.GetMobileCnf()));
		}

		/// <summary>
		/// Method sets feedback e-mail adress
		/// </summary>
		/// <param name="email">New feedback e-mail adress</param>
		/// <returns>Changed</returns>
		[ResponseType(typeof(bool))]
		[Route("e-mail")]
		[HttpPut]
		public HttpResponseMessage PutEmail([FromBody] string email)
		{
			// The e-mail address arrives as a single JSON string body, not as a form field.
			Connection.ServerDataManager.ChangeEmail(email);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method returns value preference
		/// </summary>
		/// <param name="preferenceId">Id preference</param>
		/// <returns>Value preference</returns>
		[ResponseType(typeof(string))]
		[Route("preferences/{preferenceId}")]
		[HttpGet]
		public HttpResponseMessage GetPreference([FromUri] int preferenceId)
		{
			return Request.CreateResponse(HttpStatusCode.OK, ToBase64(Connection.NoahDataManager.GetPreference(preferenceId, CallContext)));
		}

		/// <summary>
		/// Method sets value preference 
		/// </summary>
		/// <param name="preferenceId">Id preference</param>
		/// <param name="cookie">Cookie</param>
		/// <param name="allowUpdate">Allow updte</param>
		/// <param name="preferenceValue">Value preference</param>
		/// <returns></returns>
		[Route("preferences/{preferenceId}")]
		[HttpPut]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage PutPreference([FromUri] int preferenceId, int cookie, bool allowUpdate, [FromBody] string preferenceValue)
		{
			// preferenceId comes from the path. cookie and allowUpdate come from the query string,
			// and preferenceValue is the only body value. A client that sends all of them in the
			// body will fail binding for the query parameters.
			Connection.NoahDataManager.SetPreference(preferenceId, FromBase64(preferenceValue), allowUpdate, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method returns enabled broadcast
		/// </summary>
		[HttpGet]
		[ResponseType(typeof(bool))]
		[Route("broadcast-enabled")]
		public HttpResponseMessage GetBroadcastEnabled()
		{
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahServerSideManager.BroadcastEnable);
		}

		/// <summary>
		///  Method sets enabled broadcast
		/// </summary>
		/// <param name="enabled">Enabled</param>
		[HttpPut]
		[ResponseType(typeof(bool))]
		[Route("broadcast-enabled")]
		public HttpResponseMessage PutBroadcastEnabled(bool enabled)
		{
			// enabled has no binding attribute and is a simple type, so it is read from the query
			// string even though this is a PUT.
			Connection.NoahServerSideManager.BroadcastEnable = enabled;
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}
	}
}
