/*
 * Forwards patient, session, action, permission, mobile-app and user calls to the database
 * interface of a NoahDataManager, which must already be connected when this class is constructed.
 * Most methods wrap the call in try/catch, log through HandleException and rethrow with throw;,
 * which keeps the original stack trace. Of the methods that take a CloudCallContextInfo, only the
 * last three read it; they turn it into a call context through ValidateLogin. Sessions and actions
 * are committed here, and activity records go to the log that the database itself supplies.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using log4net;
using NoahServerPublic.Model;
using NoahDataObjects.HIPAA;
using NoahDataObjects;
using NoahDataInterfaces;
using NoahCore;
using CommonUtil;
using Action = NoahDataObjects.Action;
using LogError = System.Tuple<System.Exception, System.Net.HttpStatusCode, string, bool>;

namespace NoahServerCore
{
	public class NoahDataManagerExt1 : IDisposable
	{
		List<CallContext> _callContextsList = new List<CallContext>();
		/// <summary>
		/// Guards only InternalDispose.
		/// </summary>
		Mutex accessMutex = new Mutex();
		NoahDataManager noahDataManager;
		/// <summary>
		/// The database's own activity log, fetched once in the constructor. It can differ from
		/// NoahDataManager.HIPAALog when a separate log plug-in is configured there.
		/// </summary>
		INoah4HIPAALog inoah4hipaalog;
		private bool disposed = false;

        #region " Constructors / Finalizers "
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NoahDataManagerExt1(NoahDataManager noahDataManager)
		{
			this.noahDataManager = noahDataManager;
			// The data manager must already be connected; otherwise NoahDatabase is null and this
			// throws NullReferenceException.
			inoah4hipaalog = noahDataManager.NoahDatabase.GetHIPAALogInterface();
		}
		#endregion " Constructors / Finalizers "

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            InternalDispose(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InternalDispose(bool disposing)
        {
            try
            {
                // Only the log interface is released here; the data manager passed in is not
                // disposed by this class.
                accessMutex.WaitOne();

                if (!disposed)
                {
                    if (disposing) 
                    {
                        if (inoah4hipaalog != null) 
                        {
                            inoah4hipaalog.Dispose();
                            inoah4hipaalog = null;
                        }
                    }
                }
            }
            finally
            {
                accessMutex.ReleaseMutex();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandleException(Exception e)
        {
            // Logs one fixed message with the exception; each caller then rethrows, so the failure
            // still reaches its own caller.
            NoahLib.LogHandler.LogError("NoahDataManagerExt1: call failed", e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyAllClients(NoahServerLib.NotifyEventArgs args)
        {
            // Goes through the static NoahDataManagerIF, not through this instance's data manager.
            NoahDataManagerIF.NotifyAll(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient [] GetPatients(string searchText, int Page, int PageSize, ref Int32? QueryTotalNoOfPatients, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                // The incoming value of the ref count is ignored: the database's out parameter
                // overwrites it, so after a successful call it holds what the database reported.
                return noahDataManager.NoahDatabase.GetPatients(searchText, Page, PageSize, out QueryTotalNoOfPatients);
            }
            catch(Exception ex)
            {
                
                HandleException(ex);
                throw;;
            }
        }

        /// <summary>
        /// Two overloads look up a patient by numeric id or by GUID; both forward the value
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient GetPatient(int patientID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetPatient(patientID);
            }
            catch(Exception ex)
            {   
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient GetPatient(Guid patientGUID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetPatient(patientGUID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session [] GetSessions(int patientID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetSessions(patientID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session GetSession(int patientID, int sessionID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetSession(patientID, sessionID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        /// <summary>
        /// Another GetActions overload further down filters a patient's actions with an
        /// ActionFilter instead of naming a session.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action [] GetActions(int patientID, int sessionID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetActions(patientID, sessionID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action GetAction(int patientID, int sessionID, int actionID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetAction(patientID, sessionID, actionID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int [] GetActionReferences(int actionID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetActionReferences(actionID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutActionReferences(int patientID, int sessionID, int actionID, int [] actionReferences, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                // Passes the whole reference array on in one call.
                noahDataManager.NoahDatabase.PutActionReferences(patientID, sessionID, actionID, actionReferences);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action GetActionWithData(int patientID, int sessionID, int actionID, out byte[ ] publicdata, out byte[ ] privatedata, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {                
                // The public and private data come back through out parameters beside the returned
                // action.
                return noahDataManager.NoahDatabase.GetActionWithData(patientID, sessionID, actionID, out publicdata, out privatedata);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastView GetFastView(int actionID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                var ret = noahDataManager.NoahDatabase.GetFastView(actionID);
                return ret;
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteFastView(int actionID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                noahDataManager.NoahDatabase.DeleteFastView(actionID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutSession(int patientID, ref Session session, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                // The session goes by ref, so whatever the database changes in it reaches the
                // caller. Commit runs only after PutSession returns; if PutSession throws, Commit
                // is skipped and the exception is rethrown.
                noahDataManager.NoahDatabase.PutSession(patientID, ref session);
                noahDataManager.NoahDatabase.Commit();
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		string GetUserInitials(User user)
		{
			// FirstOrDefault on a string gives its first character, or '\0' for an empty one,
			// which still adds one character. For example, "Ann", "" and "Lee" give "A\0L". A null
			// name throws ArgumentNullException.
			return user.FirstName.FirstOrDefault().ToString()
				+ user.MiddleName.FirstOrDefault().ToString()
				+ user.LastName.FirstOrDefault().ToString();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void PutAction(int patientID, ref Action action, byte[ ] publicData, byte[ ] privateData, FastView fastView, CloudCallContextInfo cloudCallContextInfo, string UserName)
        {
            try
            {
                // The action goes by ref, so the fast-view step below sees the action as the
                // database left it.
                noahDataManager.NoahDatabase.PutAction(patientID, ref action, publicData, privateData);

                if(fastView != null)
                {
                    // Uses action.actionId as it stands after PutAction, so the fast view is
                    // stored under the id of the action just written.
                    noahDataManager.NoahDatabase.PutFastView(action.actionId, fastView);
                }
                // A single Commit covers both the action and its fast view; if either write
                // throws, Commit is not called.
                noahDataManager.NoahDatabase.Commit();
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateLogin(string username, string password, string remoteHostid, string aliasName, out int userID, out string loginName, out object callContext)
        {
            try
            {
                // The same id is used as both the remote host and the remote address of the
                // context.
                string remoteHost = remoteHostid;
                string remoteAddress = remoteHostid;

                // Each call makes a new context GUID, so repeated logins by one user give distinct
                // contexts.
                Guid callContextGuid = Guid.NewGuid();

                // The database must implement the user-info interface; otherwise the cast below
                // throws InvalidCastException, which is logged and rethrown.
                CallContext context;
                // Note that for some user databases the login name to be used to get user 
                // information is not the same as that used for login purpose. We therefore 
                // determine the login name (which could as well be the user's email) by 
                // calling ValidateLogin() here BEFORE _noahDatabase.GetUser() is called.
                bool isValidUser = 
					((NoahDataInterfaces.INoah4UserInfoDatabase) noahDataManager.NoahDatabase)
						.ValidateLogin(username, password, out userID, out loginName);
                
                // A rejected login still yields a context, built from the user looked up by the
                // name as typed; an accepted login uses the id and login name that validation
                // returned.
                if(!isValidUser)
                {
                    User tempUser = noahDataManager.NoahDatabase.GetUser(username);
                    context = new CallContext(callContextGuid, tempUser.Id, tempUser.Name, remoteHost, remoteAddress, aliasName);
                }
                else
                {
					User user = noahDataManager.NoahDatabase.GetUser(userID);					
                    context = new CallContext(callContextGuid, userID, loginName, remoteHost, remoteAddress, aliasName);
                }

                // callContext is set only when no exception occurs; the same context is then
                // appended to _callContextsList, for accepted and rejected logins alike.
                callContext = context;
                _callContextsList.Add(context);
                return isValidUser;
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object GetCallContext(CloudCallContextInfo cloudCallContextInfo)
        {
            int userID;
            string loginName;
            object callContext;

            // Reuses ValidateLogin with the cloud context's user name and password, passes the
            // tick count of its Date in decimal as the remote host id, and gives no alias.
            // CloudCallContext must not be null.
            ValidateLogin(cloudCallContextInfo.CloudCallContext.Username, cloudCallContextInfo.CloudCallContext.Password, cloudCallContextInfo.CloudCallContext.Date.Ticks.ToString(), null, out userID, out loginName, out callContext);
            return callContext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToCallContext(object callContext, int userID, string loginName)
        {
            // Throws InvalidCastException when the object is not a CallContext.
            CallContext context = (CallContext)callContext;
            context.UserId = userID;
            context.LoginName = loginName;
        }

        /// <summary>
        /// The three mobile-app permission methods take a module id; Put and Del pass the whole
        /// permission array on in one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutMobileAppPermissions(int ModuleID, int [ ] PermissionIDs, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                noahDataManager.NoahDatabase.PutMobileAppPermissions(ModuleID, PermissionIDs);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int [ ] GetMobileAppPermissions(int ModuleID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetMobileAppPermissions(ModuleID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelMobileAppPermissions(int ModuleID, int [ ] PermissionIDs, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                noahDataManager.NoahDatabase.DelMobileAppPermissions(ModuleID, PermissionIDs);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        /// <summary>
        /// Put and Del for app permissions take the full array and forward it as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutAppPermissions(AppPermission [ ] appPermissions, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                noahDataManager.NoahDatabase.PutAppPermissions(appPermissions);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPermission [ ] GetAppPermissions(CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetAppPermissions();
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        /// <summary>
        /// Returns the raw preference bytes stored under the id; nothing is decoded here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Byte [ ] GetPreferences(int id, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetPreferences(id);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelAppPermissions(AppPermission [ ] appPermissions, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                noahDataManager.NoahDatabase.DelAppPermissions(appPermissions);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterMobileApp(MobileApp mobileApp, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                noahDataManager.NoahDatabase.RegisterMobileApp(mobileApp);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterMobileApp(int ModuleID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                noahDataManager.NoahDatabase.UnregisterMobileApp(ModuleID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public User GetServiceAppUser(int ModuleID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetServiceAppUser(ModuleID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobileApp [ ] GetMobileApps(CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetMobileApps();
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient PutPatient(Patient patient, string UserName, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                // CreateAndPutPatient returns a wrapper, and only its Object is returned to the
                // caller; UserName is passed along to the database.
                var ret = noahDataManager.NoahDatabase.CreateAndPutPatient(patient, UserName);
                
				return ret.Object;
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserPrivilege GetUserPrivilege(int userID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetUserPrivilege(userID);;
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        /// <summary>
        /// Looks up the user by name, the same lookup ValidateLogin uses for a rejected login.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User GetUser(string name, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetUser(name);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        string FormatActions(Action[] actions)
        {
            // Builds a comma-separated list of parenthesised ids: ids 3, 7 and 9 give "(3), (7),
            // (9)", and a single id 3 gives "(3)". An empty array reaches actions[-1] and throws
            // IndexOutOfRangeException; a null array throws NullReferenceException.
            string actionIDFilter = "";
            if(actions.Length == 1)
            {
                actionIDFilter = "(" + actions[0].actionId + ")";
            }
            else
            {
                for(int i = 0; i < actions.Length - 1; ++i)
                {
                    actionIDFilter += "("+ actions[i].actionId +"), "; 
                }

                actionIDFilter += "("+ actions[actions.Length-1].actionId +")"; 
            }

            return actionIDFilter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action[] GetActions(int PatientID, ActionFilter ActionFilter, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetActions(PatientID, ActionFilter);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        /// <summary>
        /// Page, page size and time window are passed through unchanged; a null EndDateTime stays
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public Patient [] GetUpdatedPatients(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.GetUpdatedPatients(Page, PageSize, StartDateTime, EndDateTime);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        /// <summary>
        /// Returns whatever string the database gives back for the assignment;
        /// DeletePatientIdentification below mirrors this with the delete call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public string PutPatientIdentification(int patientId, int manufacturerId, string identification, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.AssignPatientToManufacturerId(patientId, manufacturerId, identification);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public string DeletePatientIdentification(int patientId, int manufacturerId, string identification, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.DeleteManufacturerIdFromPatient(patientId, manufacturerId, identification);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public Patient [] GetPatientsFromIdentification(int manufacturerId, string identification, int page, int pageSize, CloudCallContextInfo cloudCallContextInfo)
        {
            Int32? totalNbOfPatients;
            try
            {
                // The database's total count is received here but not returned to the caller.
                return noahDataManager.NoahDatabase.GetPatients(manufacturerId, identification, page, pageSize, out totalNbOfPatients);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public ActionEx [] GetUpdatedActions(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, int [] DataTypes, CloudCallContextInfo cloudCallContextInfo)
        {
            try
			{
				// The DataTypes array goes to the database as given, together with the paging and
				// time window.
				ActionEx[] actionExs = noahDataManager.NoahDatabase.GetUpdatedActions(Page, PageSize, StartDateTime, EndDateTime, DataTypes);
				
				return actionExs;
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int [] ActionReferencedBy(int ActionID, CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                return noahDataManager.NoahDatabase.ActionReferencedBy(ActionID);
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HIPAALogAddRec(HIPAALogRec hlr)
        {
			try
			{
				// Writes to the database's own activity log taken in the constructor, not to a
				// separately configured log plug-in; the second argument is passed as null.
				inoah4hipaalog.HIPAALogAddRec(hlr, null);
			}
			catch(Exception ex)
			{
				HandleException(ex);
				throw;;
			}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public bool AutomaticPatientNumbering(CloudCallContextInfo cloudCallContextInfo)
        {
            try
            {
                // A property read, wrapped like the calls so that a failing getter is logged too.
                return noahDataManager.NoahDatabase.AutomaticPatientNumbering;;
            }
            catch(Exception ex)
            {
                HandleException(ex);
                throw;;
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CreateDashboardAlert(DashboardAlert dashboardAlert, CloudCallContextInfo cloudCallContextInfo)
		{
			// No try/catch here, so failures reach the caller without HandleException logging
			// them; the call context comes from a fresh ValidateLogin.
			noahDataManager.NoahDatabase.CreateDashboardAlert(dashboardAlert, GetCallContext(cloudCallContextInfo));
		}

		// The alert moves to the archived alerts.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ArchiveDashboardAlert(Guid alertGUID, CloudCallContextInfo cloudCallContextInfo)
		{
			// One call context serves all three steps below.
			object callContext = GetCallContext(cloudCallContextInfo);
			DashboardAlert alert = noahDataManager.NoahDatabase.RetrieveDashboardAlert(alertGUID, callContext);
			// The archived copy is created before the original is deleted, so a failure between
			// the two leaves the alert in place rather than losing it.
			noahDataManager.NoahDatabase.CreateArchivedDashboardAlert(alert, callContext);
			noahDataManager.NoahDatabase.DeleteDashboardAlert(alertGUID, callContext);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Action GetAction(Guid actionGUID, CloudCallContextInfo cloudCallContextInfo)
		{
			// Looks up the action by GUID with a call context built from the cloud credentials,
			// unlike the id-based overload, which passes none.
			return noahDataManager.NoahDatabase.GetAction(actionGUID, GetCallContext(cloudCallContextInfo));
		}
    }
}
