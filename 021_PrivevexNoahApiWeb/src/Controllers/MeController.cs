/*
 * Returns the authenticated caller's identity name, with no version check.
 */
using System.Web.Http;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    public class MeController : ApiController
    {
        public string Get()
        {
            return User.Identity.Name;
        }
    }
}
