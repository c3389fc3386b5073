/*
 * Exposes an authorized GET at api/actionconverters. It first checks the api-version header and
 * builds the caller's identity context through VersionAndContextHelper, then returns the business
 * manager's action converter list unchanged.
 */
using System.Collections.Generic;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    public class ActionConvertersController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public ActionConvertersController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [Route("api/actionconverters")]
        [HttpGet]
        [FctVersion(Version = "1.0")]
        public List<ActionConverter> Get()
        {
            // A missing or unparsable api-version header ends the request with 400 before the
            // business manager is reached.
            return _businessManager.GetActionConverters(Helper.VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "GET ACTIONCONVERTERS"));
        }


    }
}
