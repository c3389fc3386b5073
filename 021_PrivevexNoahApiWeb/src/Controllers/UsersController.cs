/*
 * Returns the user record for the caller at GET api/users/current, an action marked with
 * FctVersion 1.7. It does this once VersionAndContextHelper has validated the api-version header
 * and built the identity context from the caller's name, and the controller carries no Authorize
 * attribute.
 */
using Privevex.Noah.Interface;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
    public class UsersController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public UsersController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [Route("api/users/current")]
        [HttpGet]
        [FctVersion(Version = "1.7")]
        public User GetCurrentUser()
        {
            return _businessManager.GetCurrentUser(Helper.VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "GET CURRENT USER"));
        }

    }
}
