#region Using

using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Swashbuckle.Swagger.Annotations;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Web.Http;
using System.Web.Http.Description;

#endregion

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
	/// <summary>
	/// API for working with HIPAA extra log
	/// </summary>
	[RoutePrefix("api/hipaalogex")]
	[NoahMobileExceptionFilter]
	[SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
	public class HIPAALogExController : BaseController
	{
		/// <summary>
		/// Write a HIPAA log record to the HIPAA Log.
		/// </summary>
		/// <param name="record">HIPAA log record</param>
		/// <returns>True on success</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ResponseType(typeof(bool))]
		[Route("")]
		[HttpPost]
		public HttpResponseMessage PostRecord(HIPAALogRecord record)
		{
			// The REST record is mapped to the native HIPAA record before it is written. The
			// response is true unless the write throws.
			Connection.NoahDataManager.HIPAALogAddRec(AutoMapper.Mapper.Map<NoahDataObjects.HIPAALogRec>(record), CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}
	}
}
