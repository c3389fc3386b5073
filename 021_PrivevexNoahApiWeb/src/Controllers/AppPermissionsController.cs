/*
 * Gives mobile clients two authorized GET endpoints keyed by module id: one returns app
 * permissions and the other returns required fields, and each is marked with its own FctVersion.
 * Both build the identity context from the request and pass default(Guid) as the final argument.
 * NoahMobileExceptionFilter turns optimistic concurrency failures from either action into a 504
 * response.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;
using Privevex.Noah.Api.Web.Helper;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    [NoahMobileExceptionFilter]
    public class AppPermissionsController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public AppPermissionsController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [Route("api/apppermissions/{moduleid}")]
        [HttpGet]
        [FctVersion(Version = "1.0")]
        public List<AppPermission> GetMobileAppPermissions(int moduleid)
        {
            // default(Guid) is Guid.Empty, the same value the context helper uses when the
            // RemoteHostID header is absent.
            return _businessManager.GetMobileAppPermissions(VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "GET INVENTORIES TABS"), moduleid, default(Guid));
        }

        [Route("api/requiredfields/{moduleid}")]
        [HttpGet]
        [FctVersion(Version = "1.1")]
        public List<AppPermission> GetMobileAppRequiredFields(int moduleid)
        {
            return _businessManager.GetMobileAppRequiredFields(VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "GET REQUIRED FIELDS"), moduleid, default(Guid));
        }
    }
}
