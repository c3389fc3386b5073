/*
 * Accepts an audit trail entry as a raw string from the request body at api/audittrails. It
 * records the entry through the business manager after the version check and answers with a
 * default response.
 */
using System.Net.Http;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;

namespace Privevex.Noah.Api.Web.Controllers
{
    [NoahMobileExceptionFilter]
    [Authorize]
    public class AudittrailsController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public AudittrailsController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        [HttpPost]
        [Route("api/audittrails")]
        public HttpResponseMessage Post([FromBody]string logEntry)
        {
            _businessManager.PostAudittrail(Helper.VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "POST AUDITTRAIL"), logEntry);
            // A new HttpResponseMessage defaults to 200 OK with no content, so failures surface
            // only as exceptions from the calls above.
            return new HttpResponseMessage();
        }

    }
}
