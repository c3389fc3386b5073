/*
 * Returns the server settings object at authorized GET api/noahserversettings after the version
 * check and identity context construction. Web API serializes the object exactly as the business
 * manager returns it, and NoahMobileExceptionFilter maps optimistic concurrency failures to 504.
 */
using Privevex.Noah.Interface;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    [NoahMobileExceptionFilter]
    public class NoahServerSettingsController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public NoahServerSettingsController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        [Route("api/noahserversettings")]
        [HttpGet]
        public NoahServerSettings Get()
        {
            return _businessManager.GetNoahServerSettings(Helper.VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "GET NOAHSERVERSETTINGS"));
        }
    }
}
