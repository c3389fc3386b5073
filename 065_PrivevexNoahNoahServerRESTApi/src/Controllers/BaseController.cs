#region Using

using Privevex.Noah;
using Privevex.Noah.NoahServerRESTApi.Model;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Privevex.Noah.NoahServerRESTModel.Responses;
using Swashbuckle.Swagger.Annotations;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Filters;

#endregion

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
	/// <summary>
	/// API for working with current connections to the NOAH REST server.
	/// </summary>
	[RoutePrefix("api/base")]
	[NoahMobileExceptionFilter]
	[SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
	public partial class BaseController : ApiController
	{
		// Connection guid == clientData
		private static Dictionary<Guid, ClientData> clients = new Dictionary<Guid, ClientData>();
		/// <summary>
		/// This hands out the shared static map itself, not a copy. Every controller instance and
		/// request sees and changes the same entries.
		/// </summary>
		internal static Dictionary<Guid, ClientData> Clients
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return BaseController.clients;
			}
		
		}
		/// <summary>
		/// Get global call context of session
		/// </summary>
		/// <returns>String of context</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("call-context")]
		[HttpGet]
		[ResponseType(typeof(string))]
		public HttpResponseMessage GetCallContext()
		{
			return Request.CreateResponse(HttpStatusCode.OK, Convert.ToString(CallContext));
		}

		/// <summary>
		/// Set global call context of session
		/// </summary>
		/// <param name="callContext">Context</param>
		/// <remarks>This API method calls <see cref="PutCallContextRq"/> NOAH C/S API function.</remarks>
		/// <returns>True</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("call-context")]
		[HttpPut]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage PutCallContext(string callContext)
		{
			// Log
			log4net.l.log.Debug("callContext=" + callContext);
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Set static (application-level) call context
		/// </summary>
		/// <remarks><para>This property is used to store the call context element String for operations where the client does not supply it themselves. The value is saved and gets used for all operations that have the callContext field (even in a different client). It is application wide - not data base or per user. 
		/// Note that the Data string is a list of lists of key, type value entries separated by tilde (‘~’) characters of the form:</para>
		/// <para>“key”,”[”,”type”,”value”[“,”,”type”,”value”]*,”]”</para>
		/// <para>Where item in bold type is the literal key of the call context element, square brackets enclose the portion of the list that might be repeated (for clarity), the italic item is an integer value that specifies the type of value that follows. These constants are defined:</para>
		/// <para>"CALLCONTEXTSTRING_TYPE_STRING" 2  string literal</para>
		/// <para>"CALLCONTEXTSTRING_TYPE_INT" 3  integer</para>
		/// <para>"CALLCONTEXTSTRING_TYPE_BOOL" 4  boolean</para>
		/// <para>"CALLCONTEXTSTRING_TYPE_FONT" 5  font description string</para>
		/// <para>and the bold italic item is finally the key value of the call context element. Note that all the quotation marks shown are literal and all commas are needed.</para></remarks>
		/// <returns>True on success</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("put-static-call-context")]
		[HttpPut]
		[ResponseType(typeof(bool))]
		public HttpResponseMessage PutStaticCallContext([FromBody] string StaticCallContext)
		{
			// Log
			log4net.l.log.Debug("StaticCallContext=" + StaticCallContext);
			// Call function
			ClientData.StaticCallContext = StaticCallContext;
			// The static value is stored in ClientData before the data manager call. If that call
			// throws, the new value stays set even though the client gets an error.
			Connection.NoahDataManager.PutStaticCallContext(StaticCallContext, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static BaseController()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal string GetClientIP(HttpRequestMessage request = null)
		{
			string result;
			object obj;
			// With no request given, the controller's own request is used.
			HttpRequestMessage message = request ?? this.Request;
			// Under OWIN hosting the request carries the OWIN context under "MS_OwinContext".
			// Without it, the address comes from the System.Web HttpContext.
			if (!message.Properties.TryGetValue("MS_OwinContext", out obj))
			{
				result = HttpContext.Current.Request.UserHostAddress;
			}
			else
			{
				// The address is taken from the OWIN request, which is present only when the key
				// was found above.
				result = ((message.Properties["MS_OwinContext"] as Microsoft.Owin.OwinContext).Request.RemoteIpAddress);
			}
			return result;
		}
	}

	/// <summary>
	/// Noah mobile exception filter
	/// </summary>
	public class NoahMobileExceptionFilter : ExceptionFilterAttribute
	{
		/// <summary>
		/// On exception
		/// </summary>
		/// <param name="actionExecutedContext"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnException(HttpActionExecutedContext actionExecutedContext)
		{
			// The base handler runs first. The response set below then replaces anything it may
			// have produced.
			base.OnException(actionExecutedContext);
			// A request without a valid token is answered 401, bad arguments 400, anything else 500.
			Exception exception = actionExecutedContext.Exception;
			// UnauthorizedAccessException is tested before ArgumentException. Subclasses such as
			// ArgumentNullException and ArgumentOutOfRangeException also give 400, and any other
			// exception gives 500.
			HttpStatusCode status = exception is UnauthorizedAccessException ? HttpStatusCode.Unauthorized
				: exception is ArgumentException ? HttpStatusCode.BadRequest : HttpStatusCode.InternalServerError;
			// The body always carries the exception type and message, so the client sees the
			// server-side text for every error.
			actionExecutedContext.Response = actionExecutedContext.Request.CreateResponse(status,
				new ExceptionResponce { ExceptionType = exception.GetType(), Message = exception.Message });
		}
	}
}
