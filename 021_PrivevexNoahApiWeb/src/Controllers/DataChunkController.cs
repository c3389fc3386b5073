/*
 * Stores and fetches data chunks for authorized callers. POST hands a DataChunk to the business
 * manager and returns its response, while GET by Guid returns only the JsonData string of the
 * stored chunk. Both actions go through the same version check and identity context construction
 * first.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;
using Privevex.Noah.Api.Web.Helper;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    public class DataChunkController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        [FctVersion(Version = "1.0")]
        public DataChunkController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Post(DataChunk dataChunk)
        {
            return _businessManager.PostDataChunk(VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "POST DATACHUNK"), dataChunk);
        }

        [FctVersion(Version = "1.0")]
        public string Get(Guid id)
        {
            // Only the JsonData text is returned, which Web API serializes as a single string
            // value.
            return _businessManager.GetDataChunk(VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "GET DATACHUNK"), id).JsonData;
        }
    }
}
