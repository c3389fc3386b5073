/*
 * Checks whether a customer name is still free through an authorized POST. After the version check
 * it passes only the CustomerName from the request body to the business manager and returns that
 * layer's response.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    public class IsNameAvailableController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public IsNameAvailableController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Post(CheckNameRequest request)
        {
            return _businessManager.IsCustomerNameAvailable(Helper.VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "POST ISNAMEAVAILABLE"), request.CustomerName);
        }
    }
}
