/*
 * Exposes patient, session, action, fast view and notification endpoints and forwards each request
 * to the injected IBusinessManager. Every action first calls Context with a fixed operation label.
 * It then passes the resulting IdentityContext to the manager, together with the values Web API
 * bound from the route, query string or body. The controller keeps no state beyond the manager
 * reference and returns the manager's result as is, except for the parameterless GetPatients.
 */
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Description;
using NoahPublicModel = Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
    /// <summary>
    /// Authorize on the class makes every action require an authenticated caller, which Context
    /// depends on when it reads User.Identity.Name.
    /// </summary>
    [Authorize]
    [NoahMobileExceptionFilter]
    public class PatientsController : ApiController
    {
        /// <summary>
        /// Supplied through constructor injection, so the Web API dependency resolver must be able
        /// to build an IBusinessManager.
        /// </summary>
        private readonly IBusinessManager businessManager;

        public PatientsController(IBusinessManager businessManager)
        {
            this.businessManager = businessManager;
        }

        /// <summary>
        /// Builds a context for the current request on every call instead of caching it. Overloads
        /// of one operation share a label, e.g. all three GetPatients actions pass "GET PATIENTS".
        /// </summary>
        private NoahPublicModel.IdentityContext Context(string callingFct)
        {
            return Helper.VersionAndContextHelper.CheckVersionGetContext(Request, User.Identity.Name, callingFct);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients")]
        [HttpPost]
        public NoahPublicModel.Patient NewPatient(NoahPublicModel.Patient patient)
        {
            return businessManager.NewPatient(Context("POST PATIENT"), patient);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients")]
        [HttpPut]
        public NoahPublicModel.Patient PutPatient(NoahPublicModel.Patient patient)
        {
            return businessManager.PutPatient(Context("PUT PATIENT"), patient);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients")]
        [HttpGet]
        public IEnumerable<NoahPublicModel.Patient> GetPatients()
        {
            // Web API selects this overload when the GET has no searchtext query value. It passes
            // null text with 0 for page and pageSize and returns only the Patients list, not the
            // PatientSearch wrapper.
            return businessManager.GetPatients(Context("GET PATIENTS"), null, 0, 0).Patients;
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients")]
        [HttpGet]
        public NoahPublicModel.PatientSearch GetPatients(string searchtext)
        {
            // The three GetPatients overloads share route and verb, so Web API chooses by the
            // query values present. ?searchtext=x lands here, with page and pageSize fixed at 0.
            return businessManager.GetPatients(Context("GET PATIENTS"), searchtext, 0, 0);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients")]
        [HttpGet]
        public NoahPublicModel.PatientSearch GetPatients(string searchtext, int page, int pageSize)
        {
            // For example, GET api/patients?searchtext=ab&page=2&pageSize=20 binds here and
            // forwards 2 and 20 unchanged, with no range check in the controller.
            return businessManager.GetPatients(Context("GET PATIENTS"), searchtext, page, pageSize);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/updates")]
        [HttpPost]
        public NoahPublicModel.PatientSearch GetUpdatedPatients(NoahPublicModel.UpdatedPatientsSearchFilter filter)
        {
            // The filter is bound from the request body as a complex type. Its StartDateTime,
            // EndDateTime, Page and PageSize go to the manager as separate arguments.
            return businessManager.GetUpdatedPatients(Context("POST PATIENTS UPDATES"), filter.StartDateTime, filter.EndDateTime, filter.Page, filter.PageSize);
        }

        [FctVersion(Version = "1.2")]
        [Route("api/patients/{patientId}/identification")]
        [HttpPut]
        public string PutPatientIdentification(int patientId, [FromBody] string identification)
        {
            // With [FromBody] on a string, the body must be one serialized value (in JSON a quoted
            // string such as "ABC123") rather than an object. The patient id comes from the route.
            return businessManager.PutPatientIdentification(Context("PUT PATIENT IDENTIFICATION"), patientId, identification);
        }

        [FctVersion(Version = "1.2")]
        [Route("api/patients/{patientId}/identification")]
        [HttpDelete]
        public string DeletePatientIdentification(int patientId, string identification)
        {
            // Without [FromBody], identification binds from the query string here, e.g. DELETE
            // api/patients/5/identification?identification=ABC123.
            return businessManager.DeletePatientIdentification(Context("DELETE PATIENT IDENTIFICATION"), patientId, identification);
        }

        [FctVersion(Version = "1.2")]
        [Route("api/patients/identification")]
        [HttpGet]
        public NoahPublicModel.PatientSearch GetPatientsFromIdentification(string identification, int page, int pageSize)
        {
            return businessManager.GetPatientsFromIdentification(Context("GET PATIENTS IDENTIFICATION"), identification, page, pageSize);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid}")]
        [ResponseType(typeof(NoahPublicModel.Patient))]
        [HttpGet]
        public NoahPublicModel.Patient GetPatient(int patientid)
        {
            return businessManager.GetPatient(Context("GET PATIENT"), patientid);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid}/sessions")]
        [HttpGet]
        public IEnumerable<NoahPublicModel.Session> GetSessions(int patientid)
        {
            return businessManager.GetSessions(Context("GET SESSIONS"), patientid);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid}/sessions/{sessionid}")]
        [HttpGet]
        public NoahPublicModel.Session GetSession(int patientid, int sessionid)
        {
            return businessManager.GetSession(Context("GET SESSION"), patientid, sessionid);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid}/sessions/{sessionid}/actions")]
        [HttpGet]
        public IEnumerable<NoahPublicModel.Action> GetActions(int patientid, int sessionid)
        {
            return businessManager.GetActions(Context("GET ACTIONS"), patientid, sessionid);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid}/sessions/{sessionid}/actions/{actionid}")]
        [HttpGet]
        public NoahPublicModel.Action GetAction(int patientid, int sessionid, int actionid, int? format = null)
        {
            // format is optional. When the query string omits it, null reaches the manager, while
            // ?format=2 passes 2.
            return businessManager.GetAction(Context("GET ACTION"), patientid, sessionid, actionid, format);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid:int}/actions")]
        [HttpPost]
        public NoahPublicModel.Action NewAction(int patientId, NoahPublicModel.Action action)
        {
            // Two int-keyed NewAction overloads share this route and verb, and this one is chosen
            // when no createDate query value is sent. The route's patientid fills patientId
            // because route value lookup ignores case.
            return businessManager.NewAction(Context("POST ACTION"), patientId, action);
        }

        [FctVersion(Version = "1.1")]
        [Route("api/patients/{patientid:int}/actions")]
        [HttpPost]
        public NoahPublicModel.Action NewAction(int patientId, NoahPublicModel.Action action, string createDate)
        {
            // Chosen when the POST carries a createDate query value, which is forwarded as the raw
            // string without parsing here.
            return businessManager.NewAction(Context("POST ACTION"), patientId, action, createDate);
        }

        [FctVersion(Version = "1.6")]
        [Route("api/patients/byguid/{patientguid}/actions")]
        [HttpPost]
        public NoahPublicModel.Action NewAction(Guid patientGuid, NoahPublicModel.Action action)
        {
            // Identifies the patient by GUID under the byguid segment and uses its own label, so
            // the manager receives a different operation name than for the int-keyed overloads.
            return businessManager.NewAction(Context("POST ACTION BYGUID"), patientGuid, action);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid}/sessions/{sessionid}/actions/{actionid}")]
        [HttpPut]
        public NoahPublicModel.Action PutAction(int patientId, int sessionId, int actionId, NoahPublicModel.Action action)
        {
            // All three ids come from the route and the action from the body. The controller does
            // not compare them with any ids inside the action object.
            return businessManager.PutAction(Context("PUT ACTION"), patientId, sessionId, actionId, action);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid}/actions/filter")]
        [HttpPost]
        public IEnumerable<NoahPublicModel.Action> GetFilteredActionsForPatient(int patientid, NoahPublicModel.ActionFilter filter)
        {
            return businessManager.GetFilteredActions(Context("POST ACTIONS FILTER"), patientid, filter);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/{patientid}/actions")]
        [HttpGet]
        public IEnumerable<NoahPublicModel.Action> GetActionsForPatient(int patientid)
        {
            return businessManager.GetActionsForPatient(Context("GET PATIENT ACTIONS"), patientid);
        }

        [FctVersion(Version = "1.0")]
        [Route("api/patients/actions/updates")]
        [HttpPost]
        public NoahPublicModel.ActionSearch GetUpdatedActions(NoahPublicModel.UpdatedActionsSearchFilter filter)
        {
            // Like GetUpdatedPatients, this unpacks a body filter into arguments, adding DataTypes
            // between the date range and the paging values.
            return businessManager.GetUpdatedActions(Context("POST ACTIONS UPDATES"), filter.StartDateTime, filter.EndDateTime, filter.DataTypes, filter.Page, filter.PageSize);
        }

        [FctVersion(Version = "1.6")]
        [Route("api/patients/{patientid}/sessions/{sessionid}/actions/{actionid}/fastview")]
        [HttpGet]
        public NoahPublicModel.FastView GetFastView(int patientid, int sessionid, int actionid)
        {
            return businessManager.GetFastView(Context("GET FASTVIEW"), patientid, sessionid, actionid);
        }

        [FctVersion(Version = "1.6")]
        [Route("api/patients/{patientid}/sessions/{sessionid}/actions/{actionid}/fastview")]
        [HttpPut]
        public NoahPublicModel.FastView PutFastView(int patientId, int sessionId, int actionId, NoahPublicModel.FastView fastView)
        {
            return businessManager.PutFastView(Context("PUT FASTVIEW"), patientId, sessionId, actionId, fastView);
        }

        [FctVersion(Version = "1.6")]
        [Route("api/patients/byguid/{patientguid}/notifications")]
        [HttpPost]
        public NoahPublicModel.NotificationResponse NewNotification(Guid patientGuid, NoahPublicModel.Notification notification)
        {
            return businessManager.NewNotification(Context("POST NOTIFICATION"), patientGuid, notification);
        }

        [FctVersion(Version = "1.5")]
        [Route("api/patients/notifications/categories")]
        [HttpGet]
        public IEnumerable<string> GetNotificationCategories()
        {
            return businessManager.GetNotificationCategories(Context("GET NOTIFICATION CATEGORIES"));
        }
    }
}
