using Privevex.Noah.NoahServerRESTApi.Filters;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Privevex.Noah.NoahServerRESTModel.Responses;
using Swashbuckle.Swagger.Annotations;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using AutoMapper;
using Privevex.Noah.NoahServerRESTApi.Helpers;

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
	/// <summary>
	/// Routes under api/users mix numeric ids ("{userId}") with the fixed segments "ByLoginName",
	/// "ValidateLogin" and "RefreshToken". Those fixed segments differ by verb or path depth from
	/// the id routes.
	/// </summary>
	[SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
	[RoutePrefix("api/users")]
	[NoahMobileExceptionFilter]
	public class UsersController : BaseController
	{
		/// <summary>
		/// Method returns information about user
		/// </summary>
		/// <param name="userId">Id user</param>
		/// <returns>Information about user with entered id</returns>
		[Route("{userId}")]
		[HttpGet]
		[ResponseType(typeof(User))]
		public HttpResponseMessage GetUser([FromUri] int userId)
		{
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<User>(Connection.NoahDataManager.GetUser(userId, CallContext)));
		}

		/// <summary>
		/// Method returns information about user
		/// </summary>
		/// <param name="loginName">User login</param>
		/// <returns>Information abaut user with entered login</returns>
		[ResponseType(typeof(User))]
		[Route("ByLoginName/{loginName}")]
		[HttpGet]
		public HttpResponseMessage GetUserByLoginName([FromUri] string loginName)
		{
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<User>(Connection.NoahDataManager.GetUser(loginName, CallContext)));
		}

		/// <summary>
		/// Method select user, 
		/// </summary>
		/// <param name="userId">Id user</param>
		/// <param name="connectionGuid">Connection guid</param>
		[Route("{userId}/select")]
		[HttpPut]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage PutSelectUser([FromUri] int userId, Guid connectionGuid)
		{
			// connectionGuid binds from the query string because it is a simple type without an
			// attribute.
			Client.UserID = userId;
			Connection.NotificationManager.UserSelected(userId);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method Get user settings
		/// </summary>
		/// <param name="userId">Id user</param>
		/// <param name="moduleId">Id module</param>
		/// <returns>Setting as string</returns>
		[ResponseType(typeof(string))]
		[SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<ModelValidationError>))]
		[Route("{userId}/setup")]
		[HttpGet]
		public HttpResponseMessage GetUserSetup([FromUri] int userId, int moduleId)
		{
			return Request.CreateResponse(HttpStatusCode.OK, ToBase64(Connection.NoahDataManager.GetUserSetup(userId, moduleId, CallContext)));
		}

		/// <summary>
		/// Method set and update setting user
		/// </summary>
		/// <param name="userId">Id user</param>
		/// <param name="moduleId">Id modulel</param>
		/// <param name="userSetup"></param>
		/// <param name="connectionGuid">Connection guid</param>
		[Route("{userId}/setup")]
		[HttpPut]
		[SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<ModelValidationError>))]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage PutUserSetup([FromUri] int userId, int moduleId, [FromBody] UpdateUserSetup userSetup, Guid connectionGuid)
		{
			// moduleId and connectionGuid bind from the query string and userSetup from the body.
			// GET, PUT and DELETE on "{userId}/setup" all need moduleId to pick the per-module
			// setting.
			Connection.NoahDataManager.PutUserSetup(userId, moduleId, FromBase64(userSetup.UserSetup), CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method deletes user settings
		/// </summary>
		/// <param name="userId">User Id</param>
		/// <param name="cookie">Cookie user</param>
		/// <param name="moduleId">Id module</param>
		/// <returns>Deleted user settings</returns>
		[HttpDelete]
		[ResponseType(typeof(bool))]
		[Route("{userId}/setup")]
		[SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<ModelValidationError>))]
		public HttpResponseMessage DeleteUserSetup([FromUri] int userId, int cookie, int moduleId)
		{
			Connection.NoahDataManager.DeleteUserSetup(userId, moduleId, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method signal about updating user
		/// </summary>
		/// <param name="userId">UserId</param>
		/// <param name="cookie">Cookie user</param>
		/// <returns>Result of Notification</returns>
		[HttpPost]
		[Route("{userId}/signal-updated")]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage PostUserUpdatedEvent([FromUri] int userId, Int32 cookie)
		{
			// cookie binds from the query string. This POST carries no body.
			((NoahServerCore.NoahDataManagerIF)Connection.NoahDataManager).NotifyAllClients(new NoahServerLib.NotifyEventArgs(NoahServerLib.EventType.UserUpdated) { UserID = userId });
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Method compares the userName and Password and returns the userId
		/// </summary>
		/// <param name="userName">User name to be authenticated</param>
		/// <param name="PasswordObjAsString">Password to be authenticated</param>
		/// <returns>User Id</returns>
		[Route("ValidateLogin")]
		[HttpPost]
		[ResponseType(typeof(ValidateUserResponse))]
		public HttpResponseMessage PostValidateLogin(string userName, [FromBody] string PasswordObjAsString)
		{
			// userName binds from the query string while the password is the single JSON string
			// body. The password is therefore not part of the URL.
			// The password is the server's password object, serialized.
			int userID;
			bool validated = Connection.NoahDataManager.ValidateLogin(userName, ObjectSerializer.StringToObject(PasswordObjAsString), out userID, CallContext);
			if (validated)
			{
				Client.UserID = userID;
				Client.UserName = userName;
			}
			return Request.CreateResponse(HttpStatusCode.OK, new ValidateUserResponse { Validated = validated, UserID = userID });
		}

		/// <summary>
		/// Method refreshes the authentication token and extends it 
		/// </summary>
		/// <returns>auth token</returns>
		[Route("RefreshToken")]
		[HttpPost]
		[ResponseType(typeof(string))]
		public HttpResponseMessage PostRefeshToken()
		{
			// The action takes no parameters, so any token to refresh has to come from the request
			// itself, for example its headers.
			return Request.CreateResponse(HttpStatusCode.OK, HTTPHeaders.TokenRefresh(Request));
		}
	}
}
