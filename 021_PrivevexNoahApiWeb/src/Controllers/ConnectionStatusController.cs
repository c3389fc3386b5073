/*
 * Receives a connection status report by convention-routed POST, checks the api-version header and
 * builds the identity context from the caller's name and headers. It then returns whatever
 * response the business manager produces for the report.
 */
using System.Net.Http;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using Privevex.Noah.Cloud.Model;
using Privevex.Noah.Api.Web.Helper;
using System;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    public class ConnectionStatusController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public ConnectionStatusController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Post(ConnectionStatus request)
        {
            return _businessManager.PostConnectionStatus(VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "POST CONNECTION STATUS"), request); 
        }
    }
}
