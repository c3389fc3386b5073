/*
 * Exposes the server's patient operations as REST actions under api/patients. Each action passes
 * its route, query and body values, together with the base class's CallContext, to a manager
 * reached through Connection, and wraps the result in a 200 response. Patient, session and setup
 * objects are translated with AutoMapper between the REST model types and NoahDataObjects. Raw
 * setups travel as Base64 strings through ToBase64 and FromBase64. The select, lock and signal
 * actions do not read patient data; they set state on the calling Client or call the lock and
 * notification managers. Swagger documents a 500 with ExceptionResponce for every action in the
 * class.
 */
using Privevex.Noah.NoahServerRESTApi.Exceptions;
using Privevex.Noah.NoahServerRESTApi.Model;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Privevex.Noah.NoahServerRESTModel.Responses;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Web.Http;
using System.Web.Http.Description;
using AutoMapper;
using Privevex.Noah.NoahServerRESTApi.Helpers;


namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
    /// <summary>
    /// Every route below is relative to this prefix, so GetPatient answers GET api/patients/5 with
    /// patient 5, and GetPatientSetupsByModuleId answers GET api/patients/setups/7 for module 7.
    /// </summary>
    [RoutePrefix("api/patients")]
    [NoahMobileExceptionFilter]
    [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
    public class PatientsController : BaseController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("{patientId:int}")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.Patient))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage GetPatient([FromUri] int patientId)
        {
            // The int constraint on the route means a segment such as api/patients/abc never
            // selects this action. The patient NoahDataManager returns is mapped to the REST
            // Patient before it is serialized.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.Patient>(Connection.NoahDataManager.GetPatient(patientId, CallContext)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("byguid/{patientGuid:Guid}")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.Patient))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage GetPatientByGuid([FromUri] Guid patientGuid)
        {
            // This is the same lookup as GetPatient, but it calls the Guid overload of GetPatient
            // and maps the result to the REST Patient in the same way.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.Patient>(Connection.NoahDataManager.GetPatient(patientGuid, CallContext)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("")]
        [ResponseType(typeof(int[]))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage GetPatientsByIdentification(string identification, int manufacturerId)
        {
            // Both parameters are simple types without FromBody, so they bind from the query
            // string, for example ?identification=X&manufacturerId=3. The manager's result is sent
            // as it is, with no mapping step.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.GetPatientFromIdentification(identification, manufacturerId, CallContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("{patientId}/select")]
        [ResponseType(typeof(bool))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage PutSelectPatient([FromUri] int patientId, Guid connectionGuid)
        {
            // The patient is stored on the calling Client before the notification manager hears of
            // it, so whatever runs inside PatientSelected already sees the new PatientID. The
            // reply is always true; a failure can only surface as an exception.
            Client.PatientID = patientId;
            Connection.NotificationManager.PatientSelected(patientId);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.Patient))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage PostPatient([FromBody] Privevex.Noah.NoahServerRESTModel.Patient patient)
        {
            // The posted REST patient is mapped to a NoahDataObjects.Patient for PutPatient. The
            // object PutPatient returns is kept as stored.
            NoahDataObjects.Patient stored = Connection.NoahDataManager.PutPatient(Mapper.Map<NoahDataObjects.Patient>(patient), CallContext);
            // The reply maps stored, not the posted body, so any values set during PutPatient
            // reach the caller.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.Patient>(stored));
        }

        /// <summary>
        /// The patients matching the patient in the body (the server's QueryPatient).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("query")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.Patient[]))]
        public HttpResponseMessage PostQueryPatient([FromBody] Privevex.Noah.NoahServerRESTModel.Patient patient)
        {
            // The posted patient is mapped to the server type and used as the query example.
            // Mapping to an array maps every patient QueryPatient finds, one element each.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.Patient[]>(Connection.NoahDataManager.QueryPatient(Mapper.Map<NoahDataObjects.Patient>(patient), CallContext)));
        }

        /// <summary>
        /// How many patients match the patient in the body (the server's QueryPatientCount).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("query/count")]
        [ResponseType(typeof(int))]
        public HttpResponseMessage PostQueryPatientCount([FromBody] Privevex.Noah.NoahServerRESTModel.Patient patient)
        {
            // The body goes through the same mapping as in PostQueryPatient, so for one body the
            // count and the query receive the same criteria. The count is sent back unmapped.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.QueryPatientCount(Mapper.Map<NoahDataObjects.Patient>(patient), CallContext));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("{patientId}/identification")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutPatientIdentification([FromUri]int patientId, [FromBody]Privevex.Noah.NoahServerRESTModel.Requests.UpdatePatientIdentification patientIdentification)
        {
            // The patient comes from the route, and the manufacturer and identification come from
            // the body. The body must be present, because its fields are read without a null
            // check.
            Connection.NoahDataManager.PutPatientIdentification(patientId, patientIdentification.ManufacturerId, patientIdentification.Identification, CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpDelete]
        [Route("{patientId}/identification")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage DeletePatientIdentification([FromUri]int patientId, [FromBody]Privevex.Noah.NoahServerRESTModel.Requests.DeletePatientIdentification patientIdentification)
        {
            // This DELETE carries its manufacturer and identification in the body, like the PUT
            // above. A request without a body leaves patientIdentification null before its fields
            // are read.
            Connection.NoahDataManager.DeletePatientIdentification(patientId, patientIdentification.ManufacturerId, patientIdentification.Identification, CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("{patientId}/sessions")]
        [ResponseType(typeof(string))]
        public HttpResponseMessage PostSession([FromUri] int patientId, [FromBody] string session, Guid connectionGuid)
        {
            // The session is the server's session object, serialized; it comes back as stored.
            NoahDataObjects.Session newSession = (NoahDataObjects.Session)ObjectSerializer.StringToObject(session);
            // The route's patientId replaces any patient id in the serialized session, so the
            // session is always filed under the patient in the URL.
            newSession.PatientId = patientId;
            // Because the session is passed by ref, the reply serializes whatever newSession holds
            // after PutSession, which is not necessarily the object deserialized above.
            Connection.NoahDataManager.PutSession(ref newSession, CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, ObjectSerializer.ObjectToString(newSession));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("{patientId}/sessions")]
        [ResponseType(typeof(List<Privevex.Noah.NoahServerRESTModel.Session>))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage GetPatientSessions([FromUri] int patientId)
        {
            // The sessions NoahDataManager returns for the patient are mapped one by one into a
            // list of REST Session objects.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<List<Privevex.Noah.NoahServerRESTModel.Session>>(Connection.NoahDataManager.GetSessions(patientId, CallContext)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("{patientId}/setup")]
        [ResponseType(typeof(string))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage GetPatientSetup([FromUri] int patientId, int moduleId)
        {
            // The module comes from the query string, as in GET api/patients/5/setup?moduleId=7.
            // The setup is sent as a Base64 string, and PutPatientSetup reverses that with
            // FromBase64.
            return Request.CreateResponse(HttpStatusCode.OK, ToBase64(Connection.NoahDataManager.GetPatientSetup(patientId, moduleId, CallContext)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("setups/{moduleId}")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.PatientSetup[]))]
        public HttpResponseMessage GetPatientSetupsByModuleId([FromUri] int moduleId)
        {
            // No patient is named here. GetPatientSetupForCompanyModules is given only the module
            // id, and its result is mapped to an array of REST PatientSetup objects.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.PatientSetup[]>(Connection.NoahDataManager.GetPatientSetupForCompanyModules(moduleId, CallContext)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("{patientId}/setup")]
        [ResponseType(typeof(bool))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage PutPatientSetup([FromUri] int patientId, int moduleId, [FromBody] UpdatePatientSetup setupRequest)
        {
            // The Base64 text in setupRequest.PatientSetup is decoded by FromBase64 before it is
            // stored for the patient and the query-string module. setupRequest must be present,
            // because it is read without a null check.
            Connection.NoahDataManager.PutPatientSetup(patientId, moduleId, FromBase64(setupRequest.PatientSetup), CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpDelete]
        [Route("{patientId}/setups")]
        [ResponseType(typeof(bool))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage DeletePatientSetup([FromUri] int patientId, int moduleId)
        {
            // This route uses the plural "setups", unlike the single-setup GET and PUT on "setup".
            // It removes the setup for the route's patient and the moduleId from the query.
            Connection.NoahDataManager.DeletePatientSetup(patientId, moduleId, CallContext);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpGet]
        [Route("{patientId}/setups")]
        [ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.PatientSetup[]))]
        [Swashbuckle.Swagger.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, Type = typeof(ResourceErrorResponse<Privevex.Noah.NoahServerRESTModel.Infrastructure.ModelValidationError>))]
        public HttpResponseMessage GetPatientSetups([FromUri] int patientId, int moduleId)
        {
            // GetPatientsSetup is called with both the patient and the module. Its result is
            // mapped to an array of REST PatientSetup objects, unlike GetPatientSetup, which
            // returns one Base64 string.
            return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.PatientSetup[]>(Connection.NoahDataManager.GetPatientsSetup(patientId, moduleId, CallContext)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("{patientId}/lock")]
        [ResponseType(typeof(PutLockPatientResponse))]
        public HttpResponseMessage PutLock([FromUri] int patientId, int userId, Guid connectionGuid)
        {
            int lockedBy;
            // LockPatient reports through its return value whether the lock was taken, and fills
            // lockedBy through the out parameter.
            bool locked = Connection.LockPatientManager.LockPatient(patientId, userId, out lockedBy);
            // Both values go back in one PutLockPatientResponse, so a caller whose lock failed
            // also receives the user id the manager reported.
            return Request.CreateResponse(HttpStatusCode.OK, new PutLockPatientResponse { Locked = locked, LockedByUserId = lockedBy });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("{patientId}/unlock")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PutUnlock([FromUri] int patientId, Guid connectionGuid)
        {
            // The manager's boolean is returned directly, so a false from UnlockPatient reaches
            // the caller as false.
            return Request.CreateResponse(HttpStatusCode.OK, Connection.LockPatientManager.UnlockPatient(patientId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("{patientId}/unlock-lock")]
        [ResponseType(typeof(PutLockPatientResponse))]
        public HttpResponseMessage PutUnlockLock([FromUri] int patientId, Guid oldConnectionGuid, int userId, Guid connectionGuid)
        {
            int lockedBy;
            // UnlockLockPatient is given the earlier connection's guid along with the new user.
            // The result and the out lockedBy are packaged exactly as in PutLock.
            bool locked = Connection.LockPatientManager.UnlockLockPatient(patientId, oldConnectionGuid, userId, out lockedBy);
            return Request.CreateResponse(HttpStatusCode.OK, new PutLockPatientResponse { Locked = locked, LockedByUserId = lockedBy });
        }

        /// <summary>
        /// This action goes to the LockPatientManager of the object ServerManager.Instance()
        /// returns, not the one on Connection. It keys on the Client's UserID rather than on any
        /// patient.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
        [Route("unlock-all")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage UnlockAll()
        {
            // The patients the client's user holds are let go.
            NoahServerCore.ServerManager.Instance().LockPatientManager.UnlockAllPatients(Client.UserID);
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// The update is broadcast through NotifyAllClients as a PatientUpdated event carrying the
        /// route's patient and the caller's UserID. NoahDataManager is cast to NoahDataManagerIF to
        /// reach that method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPost]
        [Route("{patientId}/signal-updated")]
        [ResponseType(typeof(bool))]
        public HttpResponseMessage PostPatientUpdatedEvent([FromUri] int patientId, int cookie)
        {
            ((NoahServerCore.NoahDataManagerIF)Connection.NoahDataManager).NotifyAllClients(new NoahServerLib.NotifyEventArgs(NoahServerLib.EventType.PatientUpdated) { PatientID = patientId, UserID = Client.UserID });
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }
    }
}
