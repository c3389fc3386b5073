/*
 * Stores and returns local information about a remote host identified by a Guid. The GET, POST and
 * PUT actions each call CheckVersion with the request, the host id and a fixed label before
 * calling IBusinessManager.
 */
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using NoahCloudModel = Privevex.Noah.Cloud.Model;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    public class RemoteHostInfoController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public RemoteHostInfoController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        public NoahCloudModel.LocalRemoteHostInfo Get(Guid id)
        {
            Helper.VersionAndContextHelper.CheckVersion(Request, id, "GET REMOTEHOSTINFO");
            return _businessManager.GetLocalRemoteHostInfo(id);
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Post(
            NoahCloudModel.LocalRemoteHostInfo remoteHostInfo)
        {
            Helper.VersionAndContextHelper.CheckVersion(Request, remoteHostInfo.RemoteHostId, "POST REMOTEHOSTINFO");
            _businessManager.AddLocalRemoteHostInfo(remoteHostInfo);
            // Replies 201 Created with an empty body, without echoing the stored object back.
            return Request.CreateResponse(HttpStatusCode.Created);
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Put(
            NoahCloudModel.LocalRemoteHostInfo remoteHostInfo)
        {
            Helper.VersionAndContextHelper.CheckVersion(Request, remoteHostInfo.RemoteHostId, "PUT REMOTEHOSTINFO");
            // The manager's boolean picks the status: true gives 200 OK and false gives 404 Not
            // Found, both without a body.
            return Request.CreateResponse(_businessManager.UpdateLocalRemoteHostInfo(remoteHostInfo) ? HttpStatusCode.OK : HttpStatusCode.NotFound);
        }
    }
}
