#region Using Directives

// SYSTEM
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Validation.Providers;
// THIRD PARTY
using Swashbuckle.Swagger.Annotations;
// PROJECT
using Privevex.Noah;
using Privevex.Noah.NoahServerRESTApi.Model;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Converters;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Privevex.Noah.NoahServerRESTModel.Responses;
using Privevex.Noah.NoahServerRESTModel.Utility;
using Privevex.Source.Common.CS.Log;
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
			ObjLog.LogDebug(new ObjLogParamData("actionId=" + actionId.ToString()));
			// Check parameters
			if (putActionRequest == null)
			{
				throw new ArgumentException("putActionRequest is null");
			}
			if (putActionRequest.ActionTitle == null)
			{
				throw new ArgumentException("putActionRequest.ActionTitle is null");
			}
			// Save to common cache
			string autoCompleteWords = actionId.ToString() + "|" + putActionRequest.ActionTitle;
			GlobalAutoCompleteUpdater.StoreActionToCache(putActionRequest.SourceId, actionId, autoCompleteWords);
			// Call native function
			uint logonId = 0;
			BaseController.ClientLogon(FaceNoahLayerMediator.Instance,
				connectionGuid, out logonId);
			String cookieXML = CreateLegacyCookieXmlString(connectionGuid);
			{ //scope
			  //prepare request
				ActionPutRq actionRq = new ActionPutRq();
				actionRq.ActionId = actionId;
				actionRq.Descriptor = new ActionDescriptor();
				ActionDescriptorConverter.ConvertFromModel(putActionRequest, actionRq.Descriptor);
				if (putActionRequest.DiscloserId.HasValue)
				{
					actionRq.Descriptor.DiscloserId = putActionRequest.DiscloserId.Value;
				}
				if (putActionRequest.ReceiverId.HasValue)
				{
					actionRq.Descriptor.ReceiverId = putActionRequest.ReceiverId.Value;

				}
				// Additional DocClasses
				if (putActionRequest.DocClasses != null)
				{
					foreach (var docClass in putActionRequest.DocClasses)
					{
						actionRq.Descriptor.DocClasses.Add((uint)docClass.DataTypeCode);
					}
				}
				// Create response
				var request = new ActionPutExRq();
				request.LogonId = logonId;
				request.CookieXML = cookieXML;
				request.ActionId = actionId;
				request.Descriptor = actionRq.Descriptor;
				var response = FaceNoahLayerMediator.Instance.ActionPutEx(request);
				// Write result:
				string result = CreateWriteNoahResult(0, null);
				return Request.CreateResponse(System.Net.HttpStatusCode.OK, result);
			} //end scope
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
			return null;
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
			ObjLog.LogDebug(new ObjLogParamData("actionId=" + actionId.ToString()));
			// Convert
			ActionDescriptorModel action = GetActionModel(actionId, false);
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, action);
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
			ObjLog.LogDebug(new ObjLogParamData("moduleId=" + moduleId.ToString()));
			// Check parameter
			WCheckNoahModuleIdValidRq rqCheckModuleValid = new WCheckNoahModuleIdValidRq();
			rqCheckModuleValid.ModuleId = moduleId;
			WCheckNoahModuleIdValidRs rsCheckModuleValid = FaceNoahLayerMediator.Instance.CheckNoahModuleIdValid(rqCheckModuleValid);
			if (rsCheckModuleValid.retVal == 0)
			{
				throw new ArgumentException("moduleId is not valid: " + moduleId.ToString());
			}
			// Log on
			uint logonId = 0;
			BaseController.ClientLogon(FaceNoahLayerMediator.Instance, Guid.NewGuid(), out logonId/*default logon*/);
			// Call function
			int retVal = 0;
			var request = new ActionCountGetExRq();
			request.ModuleId = moduleId;
			var response = FaceNoahLayerMediator.Instance.ActionCountGetEx(request);
			retVal = response.Count;
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, retVal);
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
			ObjLog.LogDebug(new ObjLogParamData("moduleId=" + moduleId.ToString()));
			// Call function
			List<ActionDescriptorModel> actions = GetActionModels(moduleId);
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, actions.ToArray());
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
			ObjLog.LogDebug(new ObjLogParamData("actionId=" + actionId.ToString()));
			// Call function
			List<ActionDescriptorModel> actions = GetActionModels(actionId, true);
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, actions.ToArray());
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
			ObjLog.LogDebug(new ObjLogParamData("actionId=" + actionId.ToString()));
			// choose parameter to count
			uint selection;
			if (selectUnBoundActionArchive == true)
			{
				selection = (uint)CountArchivesSelectType.SELECT_UNBOUND_ACTION;
			}
			else//default parameter
			{
				selection = (uint)CountArchivesSelectType.SELECT_DEFAULT;
			};
			// Call function
			var request = new ActionArchivesCountGetExRq();
			request.ActionId = actionId;
			request.Select = selection;
			var response = FaceNoahLayerMediator.Instance.ActionArchivesCountGetEx(request);
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, response.Count);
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
			return null;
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
			return null;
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
			ObjLog.LogDebug(new ObjLogParamData("startDate=" + startDate.ToString()+",endDate="+endDate.ToString()));
			// Check parameter
			if (endDate < startDate)
			{
				throw new ArgumentException("Wrond parameter: endDate:"+endDate.ToString()+" < startDate:"+startDate.ToString());
			}
			// Log on
			uint logonId = 0;
			BaseController.ClientLogon(FaceNoahLayerMediator.Instance, Guid.NewGuid(), out logonId/*default logon*/);
			// Create request
			var queryRq = new UnboundActionDateRangeGetExRq();
			queryRq.LogonId = logonId;
			queryRq.StartDate = Privevex.Noah.NoahServerRESTApi.Model.DateTimeHelper.GetTimetFromDate(startDate);
			queryRq.EndDate = Privevex.Noah.NoahServerRESTApi.Model.DateTimeHelper.GetTimetFromDate(endDate);
			queryRq.Count = Int32.MaxValue;// get All
			// Call function
			var response = FaceNoahLayerMediator.Instance.UnboundActionDateRangeGetEx(queryRq);
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, response.ActionIds.ToArray());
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
			return null;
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
			ObjLog.LogDebug(new ObjLogParamData("actionIds"));
			// Check parameters
			if (actionIds == null)
			{
				throw new ArgumentException("actionIds is null");
			}
			if (actionIds != null && actionIds.Length == 0)
			{
				throw new ArgumentException("actionIds.Length=0");
			}
			// Log on
			uint logonId = 0;
			BaseController.ClientLogon(FaceNoahLayerMediator.Instance, Guid.NewGuid(), out logonId/*default logon*/);
			// Create response
			List<UnBoundAction> actions = new List<UnBoundAction>();
			for (int i = 0; i < actionIds.Length; i++)
			{
				UnBoundAction action = GetUnBoundActionModel(actionIds[i], false/*not archived*/, logonId);
				actions.Add(action);
			};
			return Request.CreateResponse(HttpStatusCode.OK, actions.ToArray());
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
			return null;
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
			return null;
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
			ObjLog.LogDebug(new ObjLogParamData("actionId=" + actionId.ToString()));
			// Log on
			uint logonId = 0;
			BaseController.ClientLogon(FaceNoahLayerMediator.Instance, Guid.NewGuid(), out logonId/*default logon*/);
			// Call function
			List<UnBoundAction> actions = new List<UnBoundAction>();
			{
				//prepare request
				WUnboundActionArchivesGetExRq rq = new WUnboundActionArchivesGetExRq();
				rq.clientId = actionId;//action id
				rq.LogonId = logonId;
				//Try Get archived actions by client id
				var result = FaceNoahLayerMediator.Instance.UnboundActionArchivesGetEx(rq);
				if (result != null)
				{
					foreach (var archiveId in result.ActionIds)
					{
						UnBoundAction action = GetUnBoundActionModel(archiveId, true, logonId);
						actions.Add(action);
					};
				}
			}
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, actions.ToArray());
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
			return GetActionDataByID(actionId, false);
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
			return GetUnboundActionDataByID(actionId, false);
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
			return null;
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
			return null;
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
			return null;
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
			return null;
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
			return null;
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
			ObjLog.LogDebug(new ObjLogParamData("actionId=" + actionId.ToString()+ ", cookie=" + cookie.ToString() 
				+ ", dataTypeCode=" + dataTypeCode.ToString()));
			// Call native function
			uint logonId = 0;
			BaseController.ClientLogon(FaceNoahLayerMediator.Instance,
				connectionGuid, out logonId);
			String cookieXML = CreateLegacyCookieXmlString(connectionGuid);
			{ //scope
			  //prepare request
				var request = new ActionDeleteExRq();
				request.LogonId = logonId;
				request.CookieXML = cookieXML;
				request.ActionId = actionId;
				request.DataType = dataTypeCode;
				var response = FaceNoahLayerMediator.Instance.ActionDeleteEx(request);
				// Write result:
				String result = CreateWriteNoahResult(0, null);
				return Request.CreateResponse(System.Net.HttpStatusCode.OK, result);
			} //end scope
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
			ObjLog.LogDebug(new ObjLogParamData("actionId=" + actionId.ToString()
				+ ", cookie=" + cookie.ToString() ));
			// Call native function
			uint logonId = 0;
			BaseController.ClientLogon(FaceNoahLayerMediator.Instance,
				connectionGuid, out logonId);
			String cookieXML = CreateLegacyCookieXmlString(connectionGuid);
			{ //scope
			  //prepare request
				var request = new ActionXRefsPutExRq();
				request.LogonId = logonId;
				request.CookieXML = cookieXML;
				request.ActionId = actionId;
				request.XRefs = new uint[0]; // default is "Empty"
				var response = FaceNoahLayerMediator.Instance.ActionXRefsPutEx(request);
				// Write result:
				String result = CreateWriteNoahResult(0, null);
				return Request.CreateResponse(System.Net.HttpStatusCode.OK, result);
			} //end scope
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
			return null;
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
			ObjLog.LogDebug(new ObjLogParamData("actionId=" + actionId.ToString()));
			// Log on
			uint logonId = 0;
			BaseController.ClientLogon(FaceNoahLayerMediator.Instance, Guid.NewGuid(), out logonId/*default logon*/);
			// Call function
			FastView fastView = new FastView();
			{
				//Prepare input
				WUserActionFastViewGetExRq rq = new WUserActionFastViewGetExRq();
				rq.ActionId = actionId;
				rq.LogonId = logonId;
				var response = FaceNoahLayerMediator.Instance.UserActionFastViewGetEx(rq);
				// Fill Data in win structure
				fastView.Doctors = response.Doctors;
				fastView.Hospitals = response.Hospitals;
				fastView.Insurances = response.Insurances;
				fastView.AlternateReceivers = response.AlternateReceivers;
				fastView.Dates = response.Dates;
			}
			// Create response
			return Request.CreateResponse(HttpStatusCode.OK, fastView);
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
			return null;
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
			// Use other function
			short dataTypeCode = 621;
			short dataFmtStd = (short)DefaultBinaryDataFormats.FORMAT_NODE_STD1;
			return this.ValidateXMLFormat(dataTypeCode, dataFmtStd, data);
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
			// Convert data to xml elements an call ActionXMLFormatValidateEx
			ActionXMLFormatValidateEx(data, dataTypeCode, dataFmtStd, new bool[] {});
			// Create response
			bool isSuccess = true;
			int errorCode = 0;
			NoahError[] errorsArray = null;
			var response = new ValidateXMLFormatResponse(isSuccess, errorCode, errorsArray);
			return Request.CreateResponse(HttpStatusCode.OK, response);
		}
	}
}
