/*
 * Lets an authenticated caller read, create and remove a remote host's configuration keyed by a
 * Guid, delegating each operation to IBusinessManager. Each action first calls CheckVersion with
 * the request, the host id and a fixed label, then the manager. Get, Post and Delete map to HTTP
 * verbs through Web API's method-name convention.
 */
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using NoahPublicModel = Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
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
            Helper.VersionAndContextHelper.CheckVersion(Request, id, "GET PROVISIONING");
            return _businessManager.GetRemoteHostConfig(id);
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Post(NoahPublicModel.NewRemoteHostRequest request)
        {
            Helper.VersionAndContextHelper.CheckVersion(Request, request.RemoteHostId, "POST PROVISIONING");
            _businessManager.ProvisionNewRemoteHost(request);
            return Request.CreateResponse(HttpStatusCode.Created);
        }

        [FctVersion(Version = "1.0")]
        public void Delete(string id)
        {
            // Guid.Parse throws FormatException for text that is not a GUID, so such a request
            // fails before CheckVersion runs.
            Guid remoteHostId = Guid.Parse(id);
            Helper.VersionAndContextHelper.CheckVersion(Request, remoteHostId, "DELETE PROVISIONING");
            _businessManager.DeprovisionRemoteHost(remoteHostId);
        }
    }
}
