using AutoMapper;
using Chroma;
using Privevex.Noah.NoahServerRESTApi.Exceptions;
using Privevex.Noah.NoahServerRESTApi.Model;
using Privevex.Noah.NoahServerRESTApi.AssignDataModel;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Responses;
using Privevex.NoahSystem.CoreDataAccess.Interfaces;
using Noah;
using Noah.GlobalObjectCore;
using Noah.GlobalObjectInterface;
using Noah.GlobalObjectSchema;
using Noah.NoahES.NoahObjectsInterface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Web.Http;
using System.Web.Http.Description;


namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
    /// <summary>
    /// Every route below is under "api/server". It uses the same exception filter and 500
    /// documentation as the patients controller.
    /// </summary>
    [RoutePrefix("api/server")]
    [NoahMobileExceptionFilter]
    [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
    public class ServerController : BaseController
    {
        /// <summary>
        /// These fields belong to one controller instance, and Web API normally creates a new one
        /// per request. Values stored here do not outlive that request.
        /// </summary>
        private string rootCertFilename;
        private string folderPath;

        /// <summary>
        /// NoInlining appears on every action and helper here. It keeps each method out of JIT
        /// inlining, so each one shows up as its own frame in stack traces and logs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("root-certificate-public-key")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetRootCertificatePublicKey()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("initialized-state")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetInitializedState()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("startup-result")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetStartupResult()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("license-info")]
        [ResponseType(typeof(LicenseInfo))]
        public HttpResponseMessage GetLicenseInfo()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("obtain-license")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PostObtainLicense()
        {
            return null;
        }

        /// <summary>
        /// locked comes from the query string and lockReason from the raw body. The GET on the same
        /// "locked" route is chosen by verb.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("locked")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PostLocked(bool locked, [FromBody]string lockReason)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("locked")]
        [ResponseType(typeof(GetServerLockResponse))]
        public HttpResponseMessage GetIsServerLocked()
        {
            return null;
        }

        /// <summary>
        /// This is private, so Web API does not expose it as an action. It takes the clientVersion
        /// string passed to PutConnect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetVersion(string clientVersion)
        {
            return null;
        }

        /// <summary>
        /// All eight arguments are simple types and are bound from the query string, so the request
        /// needs no body. A value missing for a non-nullable int, bool or Guid makes binding fail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("connect")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutConnect(string clientIP, string computerName, int userId, string userName, bool enableUserLimit, int remoteProcessId, Guid connectionGuid, string clientVersion)
        {
            return null;
        }

        /// <summary>
        /// This takes no arguments, unlike PutConnect and PutPing. It has no connectionGuid to name
        /// which client is disconnecting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("disconnect")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutDisconnect()
        {
            return null;
        }

        /// <summary>
        /// These are private helpers, not routed actions. They take a ClientData and a
        /// NoahServerLib client callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventThread(ClientData clientData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Notify(NoahServerLib.NotifyEventArgs args, NoahServerLib.INoahClient noahClient)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("version")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.ServerVersion))]
        public HttpResponseMessage GetServerVersion()
        {
            return null;
        }
        /// <summary>
        /// PutPing takes the same connectionGuid that was passed to PutConnect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("ping")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutPing(Guid connectionGuid)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("properties")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.ServerProperties))]
        public HttpResponseMessage GetServerProperties()
        {
            return null;
        }

        /// <summary>
        /// The data object arrives as a raw string in the body, so any structure in it is not
        /// checked by model binding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("handle-noah-engine-data-object")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage HandleNoahEngineDataObject([FromBody] string noahEngineDataObject)
        {
            return null;
        }

        /// <summary>
        /// connectionGuid is nullable, so it may be left out of the query string without failing
        /// binding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("handle-noah-data-object-wrapper")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage HandleNoahDataObjectWrapper([FromBody] string noahDataObjectWrapper, Guid? connectionGuid)
        {
            return null;
        }

        /// <summary>
        /// This has no [FromBody], unlike the wrapper action above. The wrapper string is therefore
        /// read from the query string and is subject to URL length limits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("handle-noah-data-object-wrapper-in-db")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage HandleNoahDataObjectWrapperInDb(string noahDataObjectWrapper, Guid? connectionGuid)
        {
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("action-categories")]
        [ResponseType(typeof(List<ActionCategory>))]
        public HttpResponseMessage GetActionCategories()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("module-categories")]
        [ResponseType(typeof(List<ModuleCategory>))]
        public HttpResponseMessage GetModuleCategories()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("protocols")]
        [ResponseType(typeof(List<Protocol>))]
        public HttpResponseMessage GetProtocols()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("data-types")]
        [ResponseType(typeof(List<DataType>))]
        public HttpResponseMessage GetDataTypes()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("globob-version")]
        [ResponseType(typeof(int))]
        public HttpResponseMessage GetGlobobVersion()
        {
            return null;
        }

        /// <summary>
        /// The response type is DateTime. Its kind and offset depend on how the value is produced
        /// and serialized.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("server-time")]
        [ResponseType(typeof(DateTime))]
        public HttpResponseMessage GetServerTime()
        {
            return null;
        }

        /// <summary>
        /// The count route is a literal two-segment path and sits alongside "connected-clients"
        /// without overlap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("connected-clients/count")]
        [ResponseType(typeof(int))]
        public HttpResponseMessage GetConnectedClientsCount()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("connected-clients")]
        [ResponseType(typeof(ConnectedClientInfo[]))]
        public HttpResponseMessage GetConnectedClientsInfo()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("update-global-objects-storage")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PostGlobalObjectsStorage([FromBody] string file)
        {
            return null;
        }

        /// <summary>
        /// With [FromUri], eventType binds from the query string and accepts either the enum name
        /// or its number. param4 is also read from the query.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("send-event-to-all")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage SendEventAllClients([FromUri] EventType eventType, string param4)
        {
            return null;
        }
        /// <summary>
        /// zipFile is bound from the query string, not the body, even though this is a PUT.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("update-schema-validation-files")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutSchemaValidationFiles(string zipFile)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("database-interface-path")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetDatabaseInterfacePath()
        {
            return null;
        }

        /// <summary>
        /// The route name is one lowercase token with no separators, so callers must match it
        /// exactly. The payload is a raw body string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("dataaccessnologin")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage DataAccessNoLogin([FromBody] string obj)
        {
            return null;
        }

        /// <summary>
        /// The route name uses the same one-token lowercase style as "dataaccessnologin", unlike
        /// the hyphenated routes elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("restcommenabled")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage RESTCommEnabled()
        {
            return null;
        }
    }
}
