#region Using Directives

// SYSTEM
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Validation.Providers;
// THIRD PARTY
using AutoMapper;
using Swashbuckle.Swagger.Annotations;
// PROJECT
using Privevex.Noah;
using Privevex.Noah.NoahServerRESTApi.Model;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Privevex.Noah.NoahServerRESTModel.Responses;
using Privevex.Noah.NoahServerRESTApi.Helpers;
#endregion

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
	/// <summary>
	/// API for working with actions
	/// </summary>
	[RoutePrefix("api/actions")]
	[NoahMobileExceptionFilter]
	[SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
	public partial class ActionsController : BaseController
	{
		/// <summary>
		/// Edit action
		/// </summary>
		/// <param name="actionId">action ID</param>
		/// <param name="putActionRequest">Data for edit. "PutActionRequest" class instance, see below</param>
		/// <param name="connectionGuid">Connection guid</param>
		/// <remarks><p>Usage rules:</p><ul>
		/// <li>At least ActionTitle must be set</li>
		/// <li>Shared folder can be leaved as null, in this case only private folder properties are used</li>
		/// <li>Folder properties saved only if main property not null</li>
		/// <li>Client should check if given folderId exists in SupportUserFolders property, if not - NULL should be used as ServerUserFolderId property.
		/// NOTE: it is possible to pass ALL NULL and empty string in ServerUserFolder to "move out" given action (it will be moved to root level (NULL) and have NULL folder - not archived!</li></ul>
		/// </remarks>
		[Route("{actionId}")]
		[HttpPut]
		[ResponseType(typeof(string))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage PutAction([FromUri] int actionId, [FromBody] PutActionRequest putActionRequest, Guid connectionGuid)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionId=" + actionId.ToString());
			// Check parameters
			if (putActionRequest == null)
			{
				// A missing body throws ArgumentException, which NoahMobileExceptionFilter turns
				// into a 400 response with the message, not a 500.
				throw new ArgumentException("putActionRequest is null");
			}
			// The body can bind with Action left out, so this is checked on its own before the
			// string is deserialized.
			if (putActionRequest.Action == null)
			{
				throw new ArgumentException("putActionRequest.Action is null");
			}
			// The action is the server's action object, serialized; it comes back as stored.
			NoahDataObjects.Action action = (NoahDataObjects.Action)ObjectSerializer.StringToObject(putActionRequest.Action);
			// The id in the route wins over any id carried inside the serialized action, so a
			// client cannot write to a different action than the URL names.
			action.actionId = actionId;
			// The action goes in by ref, so whatever the data manager sets on it (such as a new
			// cookie) is what gets serialized back. Public and private data come in as Base64 text
			// and the fast view is mapped to the native type first.
			Connection.NoahDataManager.PutAction(putActionRequest.OperationType, ref action, FromBase64(putActionRequest.PublicData), FromBase64(putActionRequest.PrivateData),
				Mapper.Map<NoahDataObjects.FastView>(putActionRequest.FastView), CallContext);
			// The client gets the action as it stands after the update and should use this copy,
			// not the one it sent, for later calls.
			return Request.CreateResponse(System.Net.HttpStatusCode.OK, ObjectSerializer.ObjectToString(action));
		}

		/// <summary>
		/// Archive action
		/// </summary>
		/// <param name="actionId">action ID</param>
		/// <returns></returns>
		[Route("{actionId}/archive")]
		[HttpPost]
		[ResponseType(typeof(Boolean))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage ArchiveAction([FromUri] int actionId)
		{
			// There is no failure return. Any error from the data manager surfaces as an exception
			// and the filter answers it.
			Connection.NoahDataManager.ArchiveAction(actionId, CallContext);
			// This is always true once the call returns. A false value is never sent.
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Get action descriptor by actionId
		/// </summary>
		/// <param name="actionId"></param>
		/// <remarks>This method returns an action model, containing:<ul>
		/// <li>ActionId</li>
		/// <li>Pointers to bound document;</li>
		/// <li>The action's title;</li>
		/// <li>ID's of people benefiting from the action;</li>
		/// <li>Arrays with the ID of document types represented in the action (ex. audiogram, action history log, etc);</li>
		/// <li>Arrays of flags indicating if each document is published;</li>
		/// <li>ArrayStates, a bitfield of states for each document representing: checked out, in use, or compliant.</li></ul></remarks>
		/// <returns>Model of action descriptor</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[HttpGet]
		[ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.Action))]
		[Route("{actionId}")]
		public HttpResponseMessage GetAction([FromUri] int actionId)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionId=" + actionId.ToString());
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.Action>(Connection.NoahDataManager.GetAction(actionId, CallContext)));
		}

		/// <summary>
		/// Get count of actions by module ID
		/// </summary>
		/// <param name="moduleId">Module id</param>
		/// <returns>Count of actions</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("modules/{moduleId}/count")]
		[HttpGet]
		[ResponseType(typeof(int))]
		public HttpResponseMessage GetActionsCountByModuleId([FromUri]int moduleId)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("moduleId=" + moduleId.ToString());
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.GetActionCollectionCount(moduleId, CallContext));
		}
		
		/// <summary>
		/// Get action descriptors by module id
		/// </summary>
		/// <param name="moduleId"></param>
		/// <returns>Array of action descriptor</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("modules/{moduleId}")]
		[HttpGet]
		[ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.Action[]))]
		public HttpResponseMessage GetActionsByModuleId([FromUri]int moduleId)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("moduleId=" + moduleId.ToString());
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.Action[]>(Connection.NoahDataManager.GetActionCollection(moduleId, CallContext)));
		}
	
		/// <summary>
		/// Get all archieved actions by id of client (bound action)
		/// </summary>
		/// <returns></returns>
		[Route("{actionId}/archived")]
		[HttpGet]
		[ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.Action[]))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage GetArchivedActions([FromUri] int actionId)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionId=" + actionId.ToString());
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.Action[]>(Connection.NoahDataManager.GetArchivedActions(actionId, CallContext)));
		}

		/// <summary>
		/// Get archived actions count by client id
		/// </summary>
		/// <param name="actionId">Action id</param>
		/// <param name="selectUnBoundActionArchive">Count all actions if this parameter is true, if false - standart parameter "SELECT_DEFAULT"</param>
		/// <returns></returns>
		[Route("{actionId}/archived/count")]
		[HttpGet]
		[ResponseType(typeof(int))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage GetArchivedActionsCount([FromUri] int actionId, bool selectUnBoundActionArchive)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionId=" + actionId.ToString());
			// count the archived unbound actions, or the archived actions
			int count = selectUnBoundActionArchive ? Connection.NoahDataManager.GetArchivedUnBoundActionsCount(actionId, CallContext)
				: Connection.NoahDataManager.GetArchivedActionsCount(actionId, CallContext);
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, count);
		}

		/// <summary>
		/// Deletes all archived unbound actions by id of action
		/// </summary>
		[Route("unbound-actions/{actionId}/archived")]
		[HttpDelete]
		[ResponseType(typeof(Boolean))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage DelArchivedUnboundActions([FromUri] int actionId, int cookie)
		{
			// Only the id and CallContext reach the data manager.
			Connection.NoahDataManager.DeleteArchivedUnBoundActions(actionId, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}
		
		/// <summary>
		/// Updates an unbound action with the specified structure
		/// </summary>
		/// <remarks>One must specify ActionId and Cookie, another fields can be null. UnboundAction structure consist of ActionId, Cookie, Descriptor (UnBoundActionDescriptor) and Data (array of bytes). Descriptor consist of (at least necessary) SourceId, DocClassId, TestTypeId and Reserved (integer array).</remarks>
		/// <param name="actionId">action ID</param>
		/// <param name="cookie">Cookie, a 32bit integer used to check the object has been modified concurrently.</param>
		/// <param name="putUnboundActionRequest">UnboundAction structure</param>
		[Route("unbound-actions/{actionId}")]
		[HttpPut]
		[ResponseType(typeof(string))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage PutUnboundAction(int actionId, int cookie, [FromBody] PutUnboundAction putUnboundActionRequest)
		{
			// A missing body and a missing UnboundAction string give the same message. Both map to
			// 400.
			if (putUnboundActionRequest == null || putUnboundActionRequest.UnboundAction == null)
			{
				throw new ArgumentException("putUnboundActionRequest.UnboundAction is null");
			}
			// The unbound action is the server's object, serialized; it comes back as stored.
			NoahDataObjects.UnBoundAction action = (NoahDataObjects.UnBoundAction)ObjectSerializer.StringToObject(putUnboundActionRequest.UnboundAction);
			// As with bound actions, the route id overrides the id inside the serialized object.
			action.ID = actionId;
			// The object goes in by ref, so the stored state (for example an updated cookie) is
			// what is returned.
			Connection.NoahDataManager.PutUnBoundAction(putUnboundActionRequest.OperationType, ref action, FromBase64(putUnboundActionRequest.PublicData), FromBase64(putUnboundActionRequest.PrivateData), CallContext);
			// The response is the serialized object after the update, in the same string form the
			// client sent.
			return Request.CreateResponse(HttpStatusCode.OK, ObjectSerializer.ObjectToString(action));
		}

		/// <summary>
		/// Get ids of unbound actions
		/// </summary>
		/// <param name="startDate">Date of begin search</param>
		/// <param name="endDate">Date of end search</param>
		/// <remarks>Returns the id of all unbound actions in the specified date range.</remarks>
		/// <returns>Array of ids of unbound actions</returns>
		[Route("unbound-actions/ids")]
		[HttpGet]
		[ResponseType(typeof(int[]))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage GetUnboundActionIds(DateTime startDate, DateTime endDate)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("startDate=" + startDate.ToString()+",endDate="+endDate.ToString());
			// Check parameter
			if (endDate < startDate)
			{
				// Only a reversed range is rejected. Equal start and end dates pass through to the
				// data manager.
				throw new ArgumentException("Wrond parameter: endDate:"+endDate.ToString()+" < startDate:"+startDate.ToString());
			}
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.GetUnBoundActionIDs(startDate, endDate, CallContext));
		}

		/// <summary>
		/// Get unbound action by action id
		/// </summary>
		[Route("unbound-actions/{actionId}")]
		[HttpGet]
		[ResponseType(typeof(UnBoundAction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage GetUnboundAction(int actionId)
		{
			// The native unbound action is mapped to the REST model. Its raw data is fetched
			// separately through the data route.
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<UnBoundAction>(Connection.NoahDataManager.GetUnBoundAction(actionId, CallContext)));
		}

		/// <summary>
		/// Get unbound actions by action ids list
		/// </summary>
		/// <param name="actionIds">Unbound action ids</param>
		/// <returns>List of unbound actions</returns>
		[Route("unbound-actions")]
		[HttpGet]
		[ResponseType(typeof(UnBoundAction[]))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage GetUnboundActions([FromUri]int[] actionIds)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionIds");
			// Check parameters
			if (actionIds == null)
			{
				// Null happens when no actionIds are in the query string. It maps to 400.
				throw new ArgumentException("actionIds is null");
			}
			if (actionIds != null && actionIds.Length == 0)
			{
				// An empty list is rejected as well, so the data manager never gets a zero-length
				// id array.
				throw new ArgumentException("actionIds.Length=0");
			}
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<UnBoundAction[]>(Connection.NoahDataManager.GetUnBoundActions(actionIds, CallContext)));
		}

		/// <summary>
		/// Delete unbound action by id
		/// </summary>
		/// <param name="actionId">Unbound action id</param>
		/// <param name="cookie">Optimistic transaction cookies</param>
		/// <param name="dataTypeCode">Data type code</param>
		/// <returns></returns>
		[Route("unbound-actions/{actionId}")]
		[ResponseType(typeof(Boolean))]
		[HttpDelete]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage DelUnboundAction([FromUri]int actionId, int cookie, int dataTypeCode)
		{
			// dataTypeCode is passed through unchanged and selects which data type of the action
			// is deleted.
			Connection.NoahDataManager.DeleteUnBoundAction(actionId, dataTypeCode, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Archive unbound action
		/// </summary>
		/// <param name="actionId">Unbound action id</param>
		/// <returns></returns>
		[Route("unbound-actions/{actionId}/archive")]
		[HttpPost]
		[ResponseType(typeof(Boolean))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage ArchiveUnboundAction([FromUri] int actionId)
		{
			// This returns true whenever no exception was thrown. Failures reach the client only
			// through the exception filter.
			Connection.NoahDataManager.ArchiveUnBoundAction(actionId, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Get archived unbound actions by id of common part of action
		/// </summary>
		/// <param name="actionId">Action id</param>
		/// <returns></returns>
		[Route("unbound-actions/{actionId}/archived")]
		[HttpGet]
		[ResponseType(typeof(UnBoundAction[]))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage GetArchivedUnboundActions(int actionId)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionId=" + actionId.ToString());
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<UnBoundAction[]>(Connection.NoahDataManager.GetArchivedUnBoundActions(actionId, CallContext)));
		}

		/// <summary>
		/// Get action data by id
		/// </summary>
		/// <param name="actionId"></param>
		/// <returns>Action data model</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[HttpGet]
		[ResponseType(typeof(GetActionDataResult))]
		[Route("{actionId}/data")]
		public HttpResponseMessage GetActionData([FromUri] int actionId)
		{
			// Get bound action data
			byte[] publicData, privateData;
			// Both arrays come back through out parameters and are sent as they are. Either may be
			// whatever the data manager left in it.
			Connection.NoahDataManager.GetActionData(actionId, out publicData, out privateData, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, new GetActionDataResult { PublicData = publicData, PrivateData = privateData });
		}

		/// <summary>
		/// Get unbound action data by id
		/// </summary>
		/// <param name="actionId"></param>
		/// <returns>Action data model</returns>
		[Route("unbound-actions/{actionId}/data")]
		[HttpGet]
		[ResponseType(typeof(GetUnBoundActionDataResult))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage GetUnboundActionData([FromUri]int actionId)
		{
			// Get unbound action data
			byte[] publicData, privateData;
			// This is the same pattern as bound action data, but it reads the unbound store.
			Connection.NoahDataManager.GetUnBoundActionData(actionId, out publicData, out privateData, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, new GetUnBoundActionDataResult { PublicData = publicData, PrivateData = privateData });
		}
		
		/// <summary>
		/// Updates references associated with an unbound action.
		/// </summary>
		/// <param name="actionId"></param>
		/// <param name="cookie"></param>
		/// <param name="actionReferences"></param>
        /// <remarks>Use actionId 0 to get a new action id.</remarks>
		[Route("unbound-actions/{actionId}/references")]
		[HttpPut]
		[ResponseType(typeof(bool))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage PutUnboundActionReferences([FromUri]int actionId, int cookie, [FromBody] int[] actionReferences)
		{
			// The id list from the body is handed over as given. Any check on its contents is up
			// to the data manager.
			Connection.NoahDataManager.PutUnBoundActionReferences(actionId, actionReferences, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}
		
		/// <summary>
		/// Get references, list of id actions by id of action
		/// </summary>
		/// <param name="actionId">Action id</param>
		/// <returns>List of bound action (actionId) reference ids.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("unbound-actions/{actionId}/references")]
		[HttpGet]
		[ResponseType(typeof(List<int>))]
		public HttpResponseMessage GetUnboundActionReferences([FromUri]int actionId)
		{
			// The reference list is returned as produced, with no mapping step.
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.GetUnBoundActionReferences(actionId, CallContext));
		}

		/// <summary>
		/// Delete references by id of action
		/// </summary>
		/// <param name="actionId">Action id</param>
		/// <remarks>Includes any references of the action.</remarks>
		[Route("unbound-actions/{actionId}/references")]
		[ResponseType(typeof(bool))]
		[HttpDelete]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage DelUnboundActionReferences([FromUri]int actionId, int cookie)
		{
			// Only the id and CallContext are passed. The result is true unless an exception is
			// thrown.
			Connection.NoahDataManager.DeleteUnBoundActionReferences(actionId, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Updates references associated with an action.
		/// </summary>
		/// <remarks>Before calling this function you must call ActionGet.</remarks>
		/// <param name="actionId">Action id</param>
		/// <param name="actionReferences">A list of related action ids.</param>
		/// <returns></returns>
		[Route("{actionId}/references")]
		[ResponseType(typeof(bool))]
		[HttpPut]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage PutActionReferences([FromUri]int actionId, int cookie, [FromBody] int[] actionReferences)
		{
			// The reference list from the body is forwarded unchanged for the bound action.
			Connection.NoahDataManager.PutActionReferences(actionId, actionReferences, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Get references list of bound action
		/// </summary>
		/// <param name="actionId">Id of the action containing the references</param>
		/// <returns>List of bound action (actionId) reference ids.</returns>
		[Route("{actionId}/references")]
		[HttpGet]
		[ResponseType(typeof(List<int>))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage GetActionReferences([FromUri]int actionId)
		{
			// The ids are returned as produced by the data manager, with no mapping.
			return Request.CreateResponse(HttpStatusCode.OK, Connection.NoahDataManager.GetActionReferences(actionId, CallContext));
		}

		/// <summary>
		/// Delete action
		/// </summary>
		/// <param name="actionId">action ID</param>
		/// <remarks>
		/// {
		///   "ActionId":2145084215,"Cookie":0,"ArchiveId":0,"DataTypeCode":51,
		///   "SourceId":21474,"DocClassId":1010,"Date":0,"TestTypeId":0,
		///   "DiscloserId":{"value__":2136409141},"ReceiverId":{"value__":2136409147},"AuthorId":0,
		///   "PhysicianId":0,"ClinicId":0,"AltReceiverId":2147483647,"InsuranceTypeCode":0,"ReasonForFailureCode":0,
		///   "Title":"PRIVEVEX.Noah.Client.Http.Test","PayUnitNumber":0,"ActionStatus":0,
		///   "PriorActionId":0,"ParentProcessActionId":0,
		///   "DocClasses":[{"DataTypeCode":52,"IsPublished":true,"IsChecked":false,"IsOpen":false,"IsInUse":false,"IsCompliant":false},
		///                 {"DataTypeCode":512,"IsPublished":true,"IsChecked":false,"IsOpen":false,"IsInUse":false,"IsCompliant":false},
		///                 {"DataTypeCode":701,"IsPublished":true,"IsChecked":false,"IsOpen":false,"IsInUse":false,"IsCompliant":false},
		///                 {"DataTypeCode":1326,"IsPublished":true,"IsChecked":false,"IsOpen":false,"IsInUse":false,"IsCompliant":false},
		///                 {"DataTypeCode":1325,"IsPublished":true,"IsChecked":false,"IsOpen":false,"IsInUse":false,"IsCompliant":false},
		///                 {"DataTypeCode":1327,"IsPublished":true,"IsChecked":false,"IsOpen":false,"IsInUse":false,"IsCompliant":false},
		///                 {"DataTypeCode":621,"IsPublished":true,"IsChecked":false,"IsOpen":false,"IsInUse":false,"IsCompliant":false}]}
        /// </remarks>
        /// <param name="cookie">The cookie from the previous action operation. If zero then none was available.</param>
		[Route("{actionId}")]
		[HttpDelete]
		[ResponseType(typeof(Boolean))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage DelAction([FromUri] int actionId, int cookie, int dataTypeCode/*One of DataType*/, Guid connectionGuid)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionId=" + actionId.ToString()+ ", cookie=" + cookie.ToString()
				+ ", dataTypeCode=" + dataTypeCode.ToString());
			// Call native function
			Connection.NoahDataManager.DeleteAction(actionId, dataTypeCode, CallContext);
			// This is always true on return. A failed delete arrives as an exception and is
			// answered by the filter.
			return Request.CreateResponse(System.Net.HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Delete action references
		/// </summary>
		/// <param name="actionId">action ID</param>
		/// <param name="cookie">The cookie from the previous action operation. If zero then none was available.</param>
		[Route("{actionId}/references")]
		[HttpDelete]
		[ResponseType(typeof(Boolean))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage DelActionReferences([FromUri] int actionId, int cookie,  Guid connectionGuid)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionId=" + actionId.ToString()
				+ ", cookie=" + cookie.ToString() );
			// Call native function
			Connection.NoahDataManager.DeleteActionReferences(actionId, CallContext);
			// Only the id and CallContext reach the data manager. The logged cookie is for tracing
			// only.
			return Request.CreateResponse(System.Net.HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Delete all archived actions
		/// </summary>
		/// <param name="actionId">Action id</param>
		/// <param name="cookie">The cookie from the previous action operation. If zero then none was available.</param>
		[Route("{actionId}/archived")]
		[HttpDelete]
		[ResponseType(typeof(Boolean))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage DelArchivedActions([FromUri] int actionId, int cookie)
		{
			// This removes every archived action under the given id in one call, and answers true
			// when no exception is thrown.
			Connection.NoahDataManager.DeleteArchivedActions(actionId, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Get fast view data by action id
		/// </summary>
		/// <param name="actionId"></param>
		/// <returns>Model of fast view</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("{actionId}/fast-view")]
		[HttpGet]
		[ResponseType(typeof(Privevex.Noah.NoahServerRESTModel.FastView))]
		public HttpResponseMessage GetFastView([FromUri] int actionId)
		{
			// Log
			HTTPHeaders.LogRESTCall.Debug("actionId=" + actionId.ToString());
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, Mapper.Map<Privevex.Noah.NoahServerRESTModel.FastView>(Connection.NoahDataManager.GetFastView(actionId, CallContext)));
		}

		/// <summary>
		/// Delete fast view data
		/// </summary>
		/// <param name="actionId">Action id</param>
		[Route("{actionId}/fast-view")]
		[HttpDelete]
		[ResponseType(typeof(Boolean))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage DelFastView([FromUri] int actionId)
		{
			// This returns true unless the data manager throws. Deleting is not reported as found
			// or not found.
			Connection.NoahDataManager.DeleteFastView(actionId, CallContext);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}

		/// <summary>
		/// Validate xml data for additional data concerning an audiogram
		/// </summary>
		/// <param name="data">String representation of xml data</param>
		/// <returns>Validation result</returns>
		[Route("validate-xml-audiogram-format")]
		[ResponseType(typeof(ValidateXMLFormatResponse))]
		[HttpPost]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage ValidateXMLAudiogramFormat([FromBody] string data)
		{
			// The audiogram data type (621) in its XML format
			string result = null;
			// A missing body is sent as zero bytes, so the validator decides the outcome instead
			// of GetBytes throwing on null. The message comes back through the ref argument and
			// may stay null.
			bool isSuccess = Connection.NoahDataManager.ValidateXMLAudiogramFormat(Encoding.UTF8.GetBytes(data ?? ""), ref result);
			return Request.CreateResponse(HttpStatusCode.OK, new ValidateXMLFormatResponse { Success = isSuccess, ValidationMessage = result });
		}

		/// <summary>
		/// Validate xml data for additional data concerning an action
		/// </summary>
		/// <param name="dataTypeCode">Data Type Code</param>
		/// <param name="dataFmtStd">fmtStd from XML header of data</param>
		/// <param name="data">String representation of xml data</param>
		/// <returns>Validation result</returns>
		[Route("validate-xml-format")]
		[ResponseType(typeof(ValidateXMLFormatResponse))]
		[HttpPost]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HttpResponseMessage ValidateXMLFormat(short dataTypeCode,short dataFmtStd, [FromBody] string data)
		{
			// Validate the data as the data type's XML
			string result = null;
			// The type code and fmtStd go to the validator as given. A null body becomes an empty
			// byte array, the same as in the audiogram check.
			bool isSuccess = Connection.NoahDataManager.ValidateXMLFormat(Encoding.UTF8.GetBytes(data ?? ""), dataTypeCode, dataFmtStd, ref result);
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, new ValidateXMLFormatResponse { Success = isSuccess, ValidationMessage = result });
		}
	}
}
