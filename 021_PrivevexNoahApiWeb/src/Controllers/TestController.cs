/*
 * Answers fixed sample values on GET, while its POST, PUT and DELETE actions do nothing. Unlike
 * the other controllers it has no Authorize attribute and calls neither VersionAndContextHelper
 * nor a business manager.
 */
using Privevex.Noah.Common;
using System.Collections.Generic;
using System.Web.Http;

namespace Privevex.Noah.Api.Web.Controllers
{
    public class TestController : ApiController
    {
        // GET api/<controller>
        [FctVersion(Version = "1.0")]
        public IEnumerable<string> Get()
        {
            return new string[] { "value1", "value2" };
        }

        // GET api/<controller>/5
        [FctVersion(Version = "1.0")]
        public string Get(int id)
        {
            // Returns the same string for any id, whether 5 or 0.
            return "value";
        }

        // POST api/<controller>
        [FctVersion(Version = "1.0")]
        public void Post([FromBody]string value)
        {
        }

        // PUT api/<controller>/5
        [FctVersion(Version = "1.0")]
        public void Put(int id, [FromBody]string value)
        {
        }

        // DELETE api/<controller>/5
        [FctVersion(Version = "1.0")]
        public void Delete(int id)
        {
        }
    }
}
