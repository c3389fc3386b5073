/*
 * Lists manufacturers at GET api/manufacturers after the api-version check and identity context
 * construction. There is no Authorize attribute, so anonymous callers also reach this action.
 */
using System.Collections.Generic;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
    public class ManufacturersController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public ManufacturersController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        [Route("api/manufacturers")]
        [HttpGet]
        public List<Manufacturer> Get()
        {
            return _businessManager.GetManufacturers(Helper.VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "GET MANUFACTURERS"));
        }
    }
}
