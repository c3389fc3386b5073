using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Swashbuckle.Swagger.Annotations;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using AutoMapper;

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
    /// <summary>
    /// The manufacturers of the global objects and their setups, kept by the server's database.
    /// </summary>
    [NoahMobileExceptionFilter]
    [SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
    [RoutePrefix("api/manufacturers")]
    public class ManufacturersController : BaseController
    {
        /// <summary>
        /// Gets a list of manufacturers.
        /// </summary>
        /// <returns>A list of manufacturers.</returns>
        [Route("manufacturers")]
        [HttpGet]
        [ResponseType(typeof(List<Manufacturer>))]
        public HttpResponseMessage GetManufacturers()
        {
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<Manufacturer>>(Connection.GlobalObjectsManager.Manufacturers));
        }

        /// <summary>
        /// Updates or creates a manufacturer setup item. 
        /// </summary>
        /// <param name="setups">one or more manufacturer setups</param>
        /// <param name="connectionGuid">Guid of the connection, for which to change the setup </param>
        [Route("manufacturers/setup")]
        [HttpPut]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutManufacturerSetups([FromBody]ManufacturerSetup[] setups, Guid connectionGuid)
        {
            // connectionGuid carries no binding attribute and is a simple type, so Web API reads
            // it from the query string, while the setups array comes from the body.
            Connection.NoahDataManager.PutManufacturerSetup(Mapper.Map<NoahDataObjects.ManufacturerSetup[]>(setups), CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Gets the set up item of the manufacturer
        /// </summary>
        /// <param name="manufacturerId">Manufacturer Id identifies the manufacturer</param>
        [HttpGet]
        [ResponseType(typeof(List<ManufacturerSetup>))]
        [Route("manufacturers/{manufacturerId}/setup")]
        public HttpResponseMessage GetManufacturerSetup([FromUri]int manufacturerId, [FromUri]string [] keys)
        {
            // The keys array is bound from the query string, given as repeated keys values; when
            // none are sent the array may be empty or null.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<ManufacturerSetup>>(Connection.NoahDataManager.GetManufacturerSetup(manufacturerId, keys, CallContext)));
        }

        /// <summary>
        /// Gets a list of keys that are available for the manufacturer specific setups, in the system
        /// <param name="manufacturerId">Manufacturer Id identifies the manufacturer</param>
        /// </summary>
        /// <returns>List of Strings with the Keys</returns>
        [ResponseType(typeof(string[]))]
        [Route("manufacturers/{manufacturerId}/setup-keys")]
        [HttpGet]
        public HttpResponseMessage GetManufacturerSetupKeys([FromUri]int manufacturerId)
        {
            // Keys are documented as a plain string array, unlike the setup lookup, which is
            // documented as a list of setup objects.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.GetManufacturerSetupKeys(manufacturerId, CallContext));
        }
    }
}
