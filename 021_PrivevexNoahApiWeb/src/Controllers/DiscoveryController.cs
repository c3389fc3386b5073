/*
 * Answers discovery lookups for a customer name and connection preference at a fixed route. The
 * controller has no Authorize attribute, so callers need not be signed in, and the identity
 * context is built with a null user name. The api-version header is still required.
 */
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;
using System;
using Privevex.Noah.Api.Web.Helper;

namespace Privevex.Noah.Api.Web.Controllers
{
    [NoahMobileExceptionFilter]
    public class DiscoveryController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public DiscoveryController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [Route("api/discovery/{customername}/preference/{connectionpreference}")]
        [HttpGet]
        [ResponseType(typeof(DiscoveryResponse))]
        [FctVersion(Version = "1.0")]
        public HttpResponseMessage GetDiscoveryByName(string customername, ConnectionPreferenceType connectionpreference)
        {
            return _businessManager.GetDiscHow(VersionAndContextHelper.CheckVersionGetContext(Request, null, "GET DISCOVERY"), customername, connectionpreference);
        }

    }
}
