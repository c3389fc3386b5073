using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using System;
using System.Net.Http;
using System.Web.Http;
using NoahPublicModel = Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
    /// <summary>
    /// This controller has no attribute routes, so it depends on the convention-based route table.
    /// Get, Post and Delete are matched by HTTP verb.
    /// </summary>
    [Authorize]
    public class ProvisioningController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public ProvisioningController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        public NoahPublicModel.RemoteHostConfig Get(Guid id)
        {
            return null;
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Post(NoahPublicModel.NewRemoteHostRequest request)
        {
            return null;
        }

        /// <summary>
        /// The parameter is named idG, not id, so a route template with {id} will not bind it by
        /// name.
        /// </summary>
        [FctVersion(Version = "1.0")]
        public void Delete(string idG)
        {
        }
    }
}
