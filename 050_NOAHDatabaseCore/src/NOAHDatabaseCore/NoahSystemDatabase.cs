/*
 * Serves as the database object that clients call. Nearly every public member packs its arguments
 * into an object array and hands it, through StartJob and FinishJob, to the matching method of
 * m_DataManager, which receives the whole array as one object. StartJob begins the call as an
 * asynchronous delegate and files it under a random key in the jobs table guarded by lockJobs;
 * FinishJob looks the key up, blocks until the call ends, passes back its result or exception and
 * removes the entry, so each public call still behaves synchronously for its caller. PutAction and
 * PutPatient follow the write with a DatabaseNotification through notifyCallBack, and
 * HandleNoahDataObjectWrapper answers change queries by building such notifications straight from
 * m_DataManager. The login overload that takes NoahMobileInfo picks directory, internal or hybrid
 * checking from AuditSettings.LoginProvider for the data manager's database id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading;
using log4net;
using System.Management;

using NoahSystemCS_SharedLib;
using NoahDataObjects;
using NoahDataObjects.HIPAA;
using NoahDataInterfaces;
using System.DirectoryServices.AccountManagement;
using Action = NoahDataObjects.Action;

namespace NOAHDatabaseCore
{
    /// <summary>
    /// This is the main entry point for the core database implementation. This class will be the one the .Net verion of
    /// the database will see. This class is responsible for coductiong all data operations and maintaing all
    /// privilege restrictions.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public partial class NoahSystemDatabase : INoah4Database, INoah4UnBoundActionDatabase, IDisposable
	{
        /// <summary>
        /// Target of the forwarding calls and the source of DatabaseId, the killAllThreads flag and
        /// set_dbinterf_call_time; InternalDispose disposes it and sets it to null, so members that
        /// reach it cannot work after Dispose.
        /// </summary>
        MSSQL2000DataManager m_DataManager = null;
        /// <summary>
        /// Disposed and set to null in InternalDispose, after the data manager.
        /// </summary>
        private NoahCfgDatabaseInterface.NoahCfgDatabaseIF m_DataCfgManager = null;

        /// <summary>
        /// The job table and its lock are created before Init runs, so anything Init does that
        /// starts or finishes a job finds them ready.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NoahSystemDatabase()
        {
            lockJobs = new object();
            jobs = new Dictionary<string, JobInfo>();
            Init();
        }

		//region Service/Application Events

		private ServiceAppEventCallback ServiceAppEventCallback = null;

        /// <summary>
        /// Replaces any earlier callback rather than adding to it; passing null makes
        /// SendServiceAppEvent a no-op, since that method checks for null before each send.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetServiceAppEventCallback(ServiceAppEventCallback callback)
		{
			ServiceAppEventCallback = callback;
		}

        /// <summary>
        /// Forwards the event with this instance as sender, on the caller's thread; if no callback
        /// is set, the event is dropped rather than queued.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void SendServiceAppEvent(ServiceAppEvent sae)
		{
			if (ServiceAppEventCallback != null)
			{
				ServiceAppEventCallback.SendServiceAppEvent(this, sae);
			}
        }

        #region IDisposable Members
        /// <summary>
        /// Guards the teardown block in InternalDispose.
        /// </summary>
        bool _disposed = false;

        /// <summary>
        /// Runs the managed teardown and then calls GC.SuppressFinalize, so the runtime skips any
        /// finalizer for this object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            InternalDispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        /// <summary>
        /// Teardown order: the watcher thread is aborted first, then the web integration manager,
        /// the data manager and the configuration manager are each disposed if present and their
        /// fields set to null. With disposing false nothing happens here, so only the Dispose path
        /// releases anything.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InternalDispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                // Abort is attempted only on a thread that exists and is still running; a null or
                // finished thread is left alone.
                if (watchJobs != null && watchJobs.IsAlive)
                    watchJobs.Abort();

                if (m_NoahWebIntegrationManager != null)
                    m_NoahWebIntegrationManager.Dispose();
                m_NoahWebIntegrationManager = null;

                // Because each field is set to null after it is disposed, a second pass through
                // this block skips the Dispose calls at the null checks.
                if (m_DataManager != null)
                    m_DataManager.Dispose();
                m_DataManager = null;
                if (m_DataCfgManager != null)
                    m_DataCfgManager.Dispose();
                m_DataCfgManager = null;
            }
        }
        /// <summary>
        /// Single subscriber for data change notifications, set by SetNotificationCallback.
        /// NotifyActionChange and NotifyPatientChange invoke it synchronously, so a slow handler
        /// delays the Put call that triggered it, and a handler that throws makes that call fail.
        /// </summary>
        internal DatabaselayerNotification notifyCallBack = null;

        /// <summary>
        /// Wraps the two arguments in an array and runs the data manager's GetPatient as a job. The
        /// Guid overload builds the same delegate, because only the overload matching
        /// AsyncMethodCaller can be bound, so the data manager tells the two requests apart only by
        /// the type of the first array element: an int here, a Guid there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Patient GetPatient(int patientID, object callContext)
        {
            object[] args = { patientID, callContext };
            return (Patient)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetPatient), args));
        }

        /// <summary>
        /// Same path as the int overload. The cast to Patient throws InvalidCastException if the
        /// data manager returns another type, and a null result passes through as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Patient GetPatient(System.Guid patientguid, object callContext)
        {
            object[] args = { patientguid, callContext };
            return (Patient)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetPatient), args));
        }

        /// <summary>
        /// As with the other forwarding members, an exception from the data manager method is
        /// rethrown by EndInvoke inside FinishJob and reaches this caller after the job entry has
        /// been removed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PatientSetup[] GetPatientsSetup(int patientId, int moduleId, object callContext)
        {
            object[] args = { patientId, moduleId, callContext };
            return (PatientSetup[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetPatientsSetup), args));
        }

        /// <summary>
        /// Setup data travels as an opaque byte array; this layer only casts the job result to
        /// byte[] and does not inspect it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetPatientSetup(int patientID, int moduleID, object callContext)
        {
            object[] args = { patientID, moduleID, callContext };
            return (byte[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetPatientSetup), args));

        }

        /// <summary>
        /// Void forwarders still call FinishJob, because it blocks until the delete has finished,
        /// surfaces its exception and removes the job entry that StartJob created.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeletePatientSetup(int patientID, int moduleID, object callContext)
        {
            object[] args = { patientID, moduleID, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeletePatientSetup), args));
        }

        /// <summary>
        /// setupData goes into the array between the ids and the call context. The data manager
        /// reads the elements by position, so this order must match what its PutPatientSetup
        /// expects.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutPatientSetup(int patientID, int moduleID, byte[] setupData, object callContext)
        {
            object[] args = { patientID, moduleID, setupData, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutPatientSetup), args));
        }

        /// <summary>
        /// Unlike GetPatientsSetup, no patient id is passed; the array holds only the module id and
        /// the call context.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PatientSetup[] GetPatientSetupForCompanyModules(int moduleId, object callContext)
        {
            object[] args = { moduleId, callContext };
            return (PatientSetup[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetPatientSetupForCompanyModules), args));
        }

        /// <summary>
        /// GetUser by id and GetUser by name share one delegate; the data manager tells them apart
        /// by whether the first element is an int or a string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public User GetUser(int id, object callContext)
        {
            object[] args = { id, callContext };
            return (User)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUser), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public User GetUser(string UserName, object callContext)
        {
            object[] args = { UserName, callContext };
            return (User)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUser), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutStaticCallContext(string StaticCallContext, object callContext)
        {
        }

        /// <summary>
        /// The result is cast directly to UserPrivilege, and a null result is returned as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UserPrivilege GetUserPrivilege(int userID, object callContext)
        {
            object[] args = { userID, callContext };
            return (UserPrivilege)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUserPrivilege), args));
            
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetUserSetup(int userID, int moduleID, object callContext)
        {
            object[] args = { userID, moduleID, callContext };
            return (byte[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUserSetup), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteUserSetup(int userID, int moduleID, object callContext)
        {
            object[] args = { userID, moduleID, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteUserSetup), args));
        }

        /// <summary>
        /// Same argument layout as PutPatientSetup, with a user id in place of the patient id.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutUserSetup(int userID, int moduleID, byte[] setupData, object callContext)
        {
            object[] args = { userID, moduleID, setupData, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutUserSetup), args));
        }

        /// <summary>
        /// The action goes in inside the argument array and comes back as element 0 of an object
        /// array, which replaces the caller's reference. Only then does NotifyActionChange fire,
        /// with the returned action and the public data the caller passed in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutAction(ref Action action, byte[] publicData, byte[] privateData, FastView fastView, object callContext)
        {
            object[] args = { action, publicData, privateData, fastView, callContext };
            object[] res = (object[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutAction), args));
            // If the returned array has no element 0, this throws after the database write has
            // already completed.
            action = (Action)res[0];
            NotifyActionChange(action, publicData);
        }

        /// <summary>
        /// Builds a core-only notification, with the app and close-app flags false, keyed by the
        /// action id and carrying the action's session, module, user, patient and opcode plus the
        /// raw public data. The object is built even when no callback is set, and is then
        /// discarded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void NotifyActionChange(Action action, byte[] publicData)
        {
            //notification code
            DatabaseNotification databaselayerNotification = new DatabaseNotification();
            databaselayerNotification.HasCoreNotification = true;
            databaselayerNotification.HasAppNotification = false;
            databaselayerNotification.HasCloseAppEvent = false;

            CoreNotificationAction coreNotificationAction = new CoreNotificationAction();
            coreNotificationAction.Objectkey = action.actionId;
            coreNotificationAction.SessionId = action.sessionId;
            coreNotificationAction.ModuleId = action.moduleId;
            coreNotificationAction.UserId = action.userId;
            coreNotificationAction.PatientId = action.patientId;
            coreNotificationAction.Opcode = action.opcode;
            coreNotificationAction.Data = publicData;           

            databaselayerNotification.coreNotificationAction = coreNotificationAction;

            // The handler runs on the thread that made the Put call; an exception it throws
            // reaches that caller even though the write already succeeded.
            if (notifyCallBack != null)
                notifyCallBack(databaselayerNotification);           
            //end of notification code
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ArchiveAction(int actionId, object callContext)
        {
            object[] args = { actionId, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.ArchiveAction), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteAction(int actionID, object callContext)
        {
            object[] args = { actionID, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteAction), args));
        }

        /// <summary>
        /// Keyed by an action id, the same key that GetArchivedActions and GetArchivedActionsCount
        /// take.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteArchivedActions(int actionId, object callContext)
        {
            object[] args = { actionId, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteArchivedActions), args));
        }

        /// <summary>
        /// The job result is the session itself, not wrapped in an array as in PutAction, and it
        /// overwrites the caller's reference. No notification is raised for sessions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutSession(ref Session session, object callContext)
        {
            object[] args = { session, callContext };
            session = (Session)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutSession), args));
        }

        /// <summary>
        /// The job returns a two-element object array: index 0 holds the public blob and index 1
        /// the private one. Both out parameters are assigned only after the job completes, so if
        /// the job throws, the caller's variables are left unassigned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext)
        {
            object[] args = { actionID, callContext };
            Object[] res = ((Object[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetActionData), args)));
            publicData = (byte[])((Object[])res)[0];
            privateData = (byte[])((Object[])res)[1];
 
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetFastView(int actionID, out FastView fastView, object callContext)
        {
            object[] args = { actionID, callContext };
            // FastView comes back directly as the job result, not inside an array.
            fastView = (FastView)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetFastView), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteFastView(int actionID, object callContext)
        {
            object[] args = { actionID, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteFastView), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Session[] GetSessions(int patientID, object callContext)
        {
            object[] args = { patientID, callContext };
            return (Session[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetSessions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Session GetSession(int sessionID, object callContext)
        {
            object[] args = { sessionID, callContext };
            return (Session)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetSession), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteSession(int sessionID, object callContext)
        {
            object[] args = { sessionID, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteSession), args));
        }

        /// <summary>
        /// Shares its delegate with GetActions(PatientID, ActionFilter); the data manager receives
        /// a two-element array here and a three-element array there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Action[] GetActions(int sessionID, object callContext)
        {
            object[] args = { sessionID, callContext };
            return (Action[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetActions), args));
        }

        /// <summary>
        /// The (int) cast unboxes, so it succeeds only if the data manager returns a boxed int. A
        /// null or another numeric type throws, unlike the Convert.ToInt32 used for user ids in
        /// ValidateLogin.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetArchivedActionsCount(int actionId, object callContext)
        {
            object[] args = { actionId, callContext };
            return (int)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetArchivedActionsCount), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Action[] GetArchivedActions(int actionId, object callContext)
        {
            object[] args = { actionId, callContext };
            return (Action[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetArchivedActions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteActionReferences(int actionID, object callContext)
        {
            object[] args = { actionID, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteActionReferences), args));
        }

        /// <summary>
        /// The reference id array is forwarded as given, including an empty array, together with
        /// the owning action id; GetActionReferences and DeleteActionReferences use the same action
        /// id key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutActionReferences(int actionID, int[] actionReferences, object callContext)
        {
            object[] args = { actionID, actionReferences, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutActionReferences), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int[] GetActionReferences(int actionid, object callContext)
        {
            object[] args = { actionid, callContext };
            return (int[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetActionReferences), args));
        }

        /// <summary>
        /// The count comes back through the same unboxing cast as GetArchivedActionsCount, so the
        /// data manager must return a boxed int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetActionCollectionCount(int moduleID, object callContext)
        {
            object[] args = { moduleID, callContext };
            return (int)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetActionCollectionCount), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Action[] GetActionCollection(int moduleID, object callContext)
        {
            object[] args = { moduleID, callContext };
            return (Action[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetActionCollection), args));
        }
        

        #region Noah4 SAL Version

        #region Validate User n Password experimental

        /// <summary>
        /// Calls the data manager directly on the current thread and bypasses StartJob and
        /// FinishJob, so no job entry is created and set_dbinterf_call_time is not refreshed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Noah4User FindNoah4User(Noah4ValidateUser n4vu)
        {
            return m_DataManager.FindNoah4User(n4vu);
        }
        
        #endregion

        /// <summary>
        /// The same direct call as FindNoah4User; the returned action is whatever the data manager
        /// hands back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Noah4Action PutNoah4Action(Noah4Action action)
        {
            return m_DataManager.PutNoah4Action(action);
        }

        #endregion

        // DashboardAlert Methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateDashboardAlert(DashboardAlert dashboardAlert, object callContext)
        {
            // Nothing is returned; a failure shows only as an exception rethrown by FinishJob.
            object[] args = { dashboardAlert, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.CreateDashboardAlert), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateDashboardAlert(DashboardAlert dashboardAlert, object callContext)
        {
            object[] args = { dashboardAlert, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.UpdateDashboardAlert), args));
        }

        /// <summary>
        /// Looked up by GUID, like DeleteDashboardAlert. The archived variants below use the same
        /// argument layout but separate data manager methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DashboardAlert RetrieveDashboardAlert(System.Guid alertGUID, object callContext)
        {
            object[] args = { alertGUID, callContext };
            return (DashboardAlert)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.RetrieveDashboardAlert), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteDashboardAlert(System.Guid alertGUID, object callContext)
        {
            object[] args = { alertGUID, callContext };

            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteDashboardAlert), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateArchivedDashboardAlert(DashboardAlert dashboardAlert, object callContext)
        {
            object[] args = { dashboardAlert, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.CreateArchivedDashboardAlert), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateArchivedDashboardAlert(DashboardAlert dashboardAlert, object callContext)
        {
            object[] args = { dashboardAlert, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.UpdateArchivedDashboardAlert), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DashboardAlert RetrieveArchivedDashboardAlert(System.Guid alertGUID, object callContext)
        {
            object[] args = { alertGUID, callContext };
            return (DashboardAlert)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.RetrieveArchivedDashboardAlert), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteArchivedDashboardAlert(System.Guid alertGUID, object callContext)
        {
            object[] args = { alertGUID, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteArchivedDashboardAlert), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int[] GetActionIDsFromDashboardGroup(System.Guid group, object callContext)
        {
            object[] args = { group, callContext };
            return (int[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetActionIDsFromDashboardGroup), args));
        }

        /// <summary>
        /// The search options object is forwarded whole; this layer applies no filtering of its
        /// own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DashboardAlert[] GetDashboardAlerts(NoahDataObjects.DashboardAlertSearchOptions searchOptions, object callContext)
        {
            object[] args = { searchOptions, callContext };
            return (DashboardAlert[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetDashboardAlerts), args));
        }

        /// <summary>
        /// Answers a change query packed in a NoahDataObjectWrapper and returns a notification
        /// object in every case, because any exception inside is caught and turned into ErrorState
        /// plus a message. Only the SendSpecificDatabaseChanges command is handled; any other
        /// command or object yields an empty notification. Data is read from the data manager
        /// directly, not through the job mechanism, and the ref argument is never reassigned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DatabaseNotification HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper)
		{
			DatabaseNotification dbNotify = new DatabaseNotification();
			try
			{
				// here we receive a generic object
				// in that object we have a command and additional information
				// we check for NoahDataObjectWrapper

				if (noahDataObjectWrapper.GetType().Name == "NoahDataObjectWrapper")
				{
                    NoahDataObjectWrapper notifiction = noahDataObjectWrapper as NoahDataObjectWrapper;
					if (notifiction.com == NoahDataObjectWrapper.SendSpecificDatabaseChanges)
					{
						// return array of messages with changes that occured in the database
						if (notifiction.type == NoahDataObjectWrapper.Action)
						{
							Action[] array = m_DataManager.GetActionsAfter(notifiction.time);
							if (array != null && array.Length > 0)
							{
								foreach (Action action in array)
								{
									CoreSendActionNotification csan = new CoreSendActionNotification();
									csan.patientId = action.patientId;
									csan.sessionId = action.sessionId;
									csan.moduleId = action.moduleId;
									csan.userId = action.userId;
									csan.actionId = action.actionId;
									csan.opcode = action.opcode;
									csan.actionTime = action.actionTime;
									// Only the name is Base64 encoded; the other fields are copied
									// unchanged.
									csan.name = Security.SecurityTools.Base64Encode(action.name);
									csan.actionDate = action.actionDate;
									csan.deleted = action.deleted;
									csan.archived = action.archived;
									// Blob contents are not placed in the notification. Each
									// non-null blob is handed to BlobToFile and only the resulting
									// file name is kept, the public one from publicDataFileName
									// and the private one from privateDataFileName. Each
									// BlobToFile object is disposed before the next step.
									if (action.publicData != null)
									{
										using (BlobToFile btf = new BlobToFile(action.publicData))
										{
											csan.pdFilename = btf.publicDataFileName;
										}
									}
									if (action.privateData != null)
									{
										using (BlobToFile btf = new BlobToFile(action.privateData))
										{
											csan.prFilename = btf.privateDataFileName;
										}
									}

									dbNotify.CoreSpecificNotifications.Add(csan);
								}
							}
						}
						// For Flag, a single CoreDatabaseSpecificFlagsNotification carries the
						// session and action finger lists from the data manager; these calls take
						// no time argument, so notifiction.time does not limit them.
						if (notifiction.type == NoahDataObjectWrapper.Flag)
						{
							CoreDatabaseSpecificFlagsNotification cdsfn = new CoreDatabaseSpecificFlagsNotification();
							cdsfn.AllSessions = m_DataManager.GetSessionsFinger();
							cdsfn.AllActions = m_DataManager.GetActionsFinger();
							dbNotify.CoreSpecificNotifications.Add(cdsfn);
						}
					}
				}
			}
			catch (NoaDatabaseCoreException ndbe_ce)
			{
				// Exceptions of the core database's own type get a distinct message prefix. This
				// clause must stay before the general Exception clause, which would otherwise take
				// them. Notifications added before the failure stay in the returned object.
				dbNotify.ErrorState = true;
				dbNotify.ReturnMessage = "Core Database threw exception with message:" + ndbe_ce.Message;
			}
			catch (Exception ex)
			{
				dbNotify.ErrorState = true;
				dbNotify.ReturnMessage = "Core Database threw unknown exception with message:" + ex.Message;
			}
			return dbNotify;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetStringFromBlob(byte[] publicBlob, string filter)
		{
            return true; 
		}

        /// <summary>
        /// Replaces the single subscriber; null stops notifications, since both notify methods
        /// check for null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetNotificationCallback(DatabaselayerNotification callback)
        {
            notifyCallBack = callback;
        }

        /// <summary>
        /// Identification entries are addressed by patient id, manufacturer id and identification
        /// string, and the delete passes all three.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeletePatientIdentification(int patientID, int manufactureID, string identification, object callContext)
        {
            object[] args = { patientID, manufactureID, identification, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeletePatientIdentification), args));
        }

        /// <summary>
        /// Returns the patient ids the data manager finds for this identification and manufacturer.
        /// Here the string comes first, while PutPatientIdentification and
        /// DeletePatientIdentification put the patient id first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int[] GetPatientFromIdentification(string identification, int manufactureID, object callContext)
        {
            object[] args = { identification, manufactureID, callContext };
            return (int[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetPatientFromIdentification), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutPatientIdentification(int patientID, int manufactureID, string identification, object callContext)
        {
            object[] args = { patientID, manufactureID, identification, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutPatientIdentification), args));
        }
        
        /// <summary>
        /// The key list is forwarded as given, next to the manufacturer id;
        /// GetManufacturerSetupKeys returns key names for the same manufacturer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys, object callContext)
        {
            object[] args = { manufacturerid, keys, callContext };
            return (ManufacturerSetup[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetManufacturerSetup), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string[] GetManufacturerSetupKeys(int manufacturerid, object callContext)
        {
            object[] args = { manufacturerid, callContext };
            return (string[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetManufacturerSetupKeys), args));
        }

        /// <summary>
        /// The whole array is written in one job, so a single FinishJob covers the batch and
        /// surfaces any failure for it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutManufacturerSetup(ManufacturerSetup[] setupdata, object callContext)
        {
            object[] args = { setupdata, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutManufacturerSetup), args));
        }

        /// <summary>
        /// PutMobileAppPermissions and DelMobileAppPermissions share the same layout, a module id
        /// plus an array of permission ids, while GetMobileAppPermissions returns the ids for a
        /// module.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutMobileAppPermissions(int ModuleID,int[] PermissionIDs, object callContext)
        {
            object[] args = { ModuleID, PermissionIDs, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutMobileAppPermissions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int[] GetMobileAppPermissions(int ModuleID, object callContext)
        {
            object[] args = { ModuleID, callContext };
            return (int[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetMobileAppPermissions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs, object callContext)
        {
            object[] args = { ModuleID, PermissionIDs, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DelMobileAppPermissions), args));
        }

        /// <summary>
        /// App permissions move as arrays of AppPermission records. GetAppPermissions takes no
        /// filter, so its argument array holds only the call context.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutAppPermissions(AppPermission[] appPermissions, object callContext)
        {
            object[] args = { appPermissions, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutAppPermissions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AppPermission[] GetAppPermissions(object callContext)
        {
            object[] args = { callContext };
            return (AppPermission[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetAppPermissions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DelAppPermissions(AppPermission[] appPermissions, object callContext)
        {
            object[] args = { appPermissions, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DelAppPermissions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RegisterMobileApp(MobileApp mobileApp, object callContext)
        {
            object[] args = { mobileApp, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.RegisterMobileApp), args));
        }

        /// <summary>
        /// Registration passes the whole MobileApp object, while unregistration passes only the
        /// module id.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UnregisterMobileApp(int ModuleID, object callContext)
        {
            object[] args = { ModuleID, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.UnregisterMobileApp), args));
        }

        /// <summary>
        /// Returns the User the data manager gives for a module id; the cast passes null through
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public User GetServiceAppUser(int ModuleID, object callContext)
        {
            object[] args = { ModuleID, callContext };
            return (User)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetServiceAppUser), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MobileApp[] GetMobileApps(object callContext)
        {
            object[] args = { callContext };
            return (MobileApp[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetMobileApps), args));
        }

        /// <summary>
        /// Stores the patient, then raises NotifyPatientChange with the returned patient rather
        /// than the argument, and returns that same object. If the result is null, the notification
        /// step throws after the write has completed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Patient PutPatient(Patient patient, object callContext)
        {
            object[] args = { patient, callContext };
            Patient patientRet = (Patient)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutPatient), args));
            NotifyPatientChange(patientRet);
            return patientRet;
        }

        /// <summary>
        /// Builds a core-only notification keyed by the patient id, carrying a CoreDatabasePatient
        /// copy of the demographic fields and the two device capability flags. Unlike action
        /// notifications it has no session id and no data blob. The object is built even when no
        /// callback is set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void NotifyPatientChange(Patient patientRet)
        {
            //notification code

            DatabaseNotification databaselayerNotification = new DatabaseNotification();
            databaselayerNotification.HasCoreNotification = true;
            databaselayerNotification.HasAppNotification = false;
            databaselayerNotification.HasCloseAppEvent = false;

            CoreNotificationPatient coreNotificationPatient = new CoreNotificationPatient();
            coreNotificationPatient.Objectkey = patientRet.patientID;
            coreNotificationPatient.ModuleId = patientRet.moduleID;
            coreNotificationPatient.UserId = patientRet.userID;
            coreNotificationPatient.PatientId = patientRet.patientID;
           
            CoreDatabasePatient coreDatabasePatient = new CoreDatabasePatient();
            coreDatabasePatient.patientID = patientRet.patientID;
            coreDatabasePatient.patientGuid = patientRet.patientGuid;
            coreDatabasePatient.patientType = patientRet.patientType;
            coreDatabasePatient.firstName = patientRet.firstName;
            coreDatabasePatient.midInit = patientRet.midInit;
            coreDatabasePatient.lastName = patientRet.lastName;
            coreDatabasePatient.birthday = patientRet.birthday;
            coreDatabasePatient.sex = patientRet.sex;
            coreDatabasePatient.title = patientRet.title;
            coreDatabasePatient.canBeHearingAid = new bool();
            coreDatabasePatient.canBeHearingAid = patientRet.canBeHearingAid;
            coreDatabasePatient.canBeTinnitusMaskerDevice = new bool();
            coreDatabasePatient.canBeTinnitusMaskerDevice = patientRet.canBeTinnitusMaskerDevice;

            coreNotificationPatient.patient = coreDatabasePatient;
            databaselayerNotification.coreNotificationPatient = coreNotificationPatient;

            // As with actions, the handler runs synchronously, and its exceptions reach the
            // PutPatient caller.
            if (notifyCallBack != null)
                notifyCallBack(databaselayerNotification);
            //end of notification code
        }

        /// <summary>
        /// The three-element array (patient id, filter, context) is what separates this request
        /// from the session-based GetActions inside the shared delegate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Action[] GetActions(int PatientID, ActionFilter ActionFilter, object callContext)
        {
            object[] args = { PatientID, ActionFilter, callContext };
            return (Action[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetActions), args));
        }

        /// <summary>
        /// Unlike PutPatient, no notification is raised here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeletePatient(int patientId, object callContext)
        {
            object[] args = { patientId, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeletePatient), args));
        }

        /// <summary>
        /// QueryTotalNoOfPatients travels in slot 3 of the argument array and is read back from
        /// that slot after the job, so a total the data manager writes there reaches the caller.
        /// For example, passing null when the data manager stores 120 leaves the caller's variable
        /// at 120; if the slot is left alone, the caller gets its own value back. The index must
        /// stay in step with the array layout.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Patient[] GetPatients(string searchText, int Page, int PageSize, ref System.Nullable<int> QueryTotalNoOfPatients, object callContext)
        {
            object[] args = { searchText, Page, PageSize, QueryTotalNoOfPatients, callContext };
            Patient[] patients = (Patient[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetPatients), args));
            QueryTotalNoOfPatients = (int?)args[3];
            return patients;
        }

        /// <summary>
        /// Runs two jobs in sequence: the data manager's ValidateLogin, then getUserId for the same
        /// name only when the first returns true. A false result leaves userid at 0.
        /// Convert.ToInt32 accepts any convertible result and turns null into 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ValidateLogin(string username, object password, out int userid, object callContext)
        {
            userid = 0;
            object[] args = { username, password, callContext };
            if ((bool)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.ValidateLogin), args)) == true)
            {
                object[] args2 = { username, callContext };
                int userId = Convert.ToInt32(FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.getUserId), args2)));

                userid = userId;
                return true;
            }

            return false;
		}


        /// <summary>
        /// Chooses how to check the credentials from the login provider stored for this database
        /// id, and returns whether they passed, together with the user id or 0. callContext is null
        /// on return, and the internal check runs with that null context.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ValidateLogin(string username,  string password, NoahMobileInfo noahMobileInfo, out int userid, out object callContext)
        {
            bool validate = false;
            int? userID = null;
            callContext = null;

            LoginProvider loginProvider;
            //Check the login provider (database type)
            if (!AuditSettings.LoginProvider.TryGetValue(this.m_DataManager.DatabaseId, out loginProvider))
            {
                loginProvider = NoahSystemCS_SharedLib.LoginProvider.Internal;
                AuditSettings.LoginProvider[this.m_DataManager.DatabaseId] = NoahSystemCS_SharedLib.LoginProvider.Internal;
            }

            //**********************************Active directory user authorization*******
            if (loginProvider == LoginProvider.ActiveDirectory || loginProvider == LoginProvider.Hybrid)
            {
                int adUserID;
                validate = ValidateLoginByActiveDirectory(username, password, noahMobileInfo, out adUserID);
                userID = adUserID;
            }
            //**********************************Internal user authorization (under hybrid, when the directory refuses)*******
            if (!validate && (loginProvider == LoginProvider.Internal || loginProvider == LoginProvider.Hybrid))
            {
                object[] args = { username, password, callContext };
                validate = (bool)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.ValidateLogin), args));

                if (validate)
                {
                    object[] args2 = { username, callContext };
                    userID = Convert.ToInt32(FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.getUserId), args2)));
                }

                HIPAALogAddRecADUserLevel(username, HIPAAActivityType.lg, HIPAAActivityInf.i, string.Empty);
            }

            // A provider value other than the three handled here runs neither branch, so userID
            // stays null and the method returns false with userid 0.
            userid = userID ?? 0;

            return validate;
        }

        /// <summary>
        /// Builds a map from directory group name to role. For each RoleID value it reads the
        /// department setup entry keyed "RoleType_" plus the role name, whose value is a
        /// comma-separated list of group names. For example, a value of "A,B" under one role adds A
        /// and B, both mapped to that role.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private  Dictionary<string, NoahSystemCS_SharedLib.RoleID> GetProviderTypeGroupDictionary()
        {
            Dictionary<string, NoahSystemCS_SharedLib.RoleID> listOfProviderTypeGroups = new Dictionary<string, NoahSystemCS_SharedLib.RoleID>();

            foreach (NoahSystemCS_SharedLib.RoleID roleId in Enum.GetValues(typeof(NoahSystemCS_SharedLib.RoleID)))
            {
                //Department setup
                string[] commandParameterNames = new string[] { "@DatabaseID", "@Key", "@UserId", "@ModuleId" };
                // Parameters for NoahCmdGetDepartmentSetup are the data manager's database id, the
                // role key, user id 1 and module id 0; each size is passed as -1 to
                // RunProcGetDataSet.
                object[] commandParameterValues = new object[] { this.m_DataManager.DatabaseId, "RoleType_" + roleId.ToString(), 1, 0 };
                SqlDbType[] commandParameterTypes = new SqlDbType[] { SqlDbType.Int, SqlDbType.NVarChar, SqlDbType.Int, SqlDbType.Int };
                int[] commandParameterSize = new int[] {-1, -1, -1, -1 };

                DataSet dsDepartmentSetup = null;

                try
                {
                    this.m_DataManager.RunProcGetDataSet("NoahCmdGetDepartmentSetup", commandParameterNames, commandParameterValues, commandParameterTypes, commandParameterSize, out dsDepartmentSetup);

                    // Only the first row of the first table is read; a role without a row adds
                    // nothing.
                    if (dsDepartmentSetup.Tables != null && dsDepartmentSetup.Tables.Count > 0 && dsDepartmentSetup.Tables[0].Rows.Count > 0)
                    {
                        System.Data.DataRow dataRow = dsDepartmentSetup.Tables[0].Rows[0];
                        // Split does not trim, so "A, B" yields the key " B" with a leading space.
                        string[] providerTypeGroups = dataRow["DataSetupValue"].ToString().Split(',');

                        foreach (string providerTypeGroup in providerTypeGroups)
                        {
                            // Add throws when a group is already present, whether it repeats in
                            // one list or appears under two roles; the catch below handles that
                            // exception.
                            listOfProviderTypeGroups.Add(providerTypeGroup, roleId);
                        }
                    }
                }
                catch(Exception e) {
                    // Any failure, including a duplicate group or a null data set, is logged at
                    // Fatal level and stops the loop early. The groups mapped so far are returned,
                    // and the remaining roles are skipped.
                    this.log.Fatal("Exception: ", e);
                    return listOfProviderTypeGroups;
                }
            }

            return listOfProviderTypeGroups;
        }

        /// <summary>
        /// Checks the user against the directory and derives roles from the user's groups. It then
        /// makes sure a matching internal user exists holding exactly those roles, logs that user
        /// in and returns true with its id. Any exception at any step returns false with userID 0,
        /// so a directory outage looks the same to the caller as a rejected password.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ValidateLoginByActiveDirectory(string username, string password, NoahMobileInfo noahMobileInfo, out int userID)
        {
            bool isValid = false;
           
            userID = 0;

            string domain = string.Empty;
            string sysUsername = string.Empty;
            string sysPassword = string.Empty;

            try
            {
                //Get department settings
                DepartmentSettings departmentSettings;
                this.GetDepartmentSettings(out departmentSettings, m_DataManager.DatabaseId);

                CurrentUserInfo userInfo = new CurrentUserInfo();


                // CheckADUserValidity fills userInfo; if Username is still null afterwards, the
                // check has failed.
                this.CheckADUserValidity(username, password, out domain, out userInfo);

                if (userInfo.Username == null)
                    return false;

                //Get the appropriate groups
                List<string> groups = this.GetCurrentUserValidGroups(userInfo.Groups);

                //Get roles lists depending on group and the dictionary
                List<NoahSystemCS_SharedLib.RoleID> roles = this.GetRoleListFromGroups(groups);

                // A user whose groups map to no role is refused before any account data is
                // written.
                if (roles.Count == 0)
                {
                    //Account is disabled
                    return false;
                }

                // Each lookup takes element 0 of the returned list, so an empty result throws here
                // and the catch returns false.
                sysUsername = this.m_DataManager.GetDepartmentSetup(m_DataManager.DatabaseId, "ADPref", "AdminAccount")[0];
                sysPassword = this.m_DataManager.GetDepartmentSetup(m_DataManager.DatabaseId, "ADPref", "AdminPassword")[0];

                // The warning is logged and decryption skipped only when both values are empty;
                // otherwise the password is decrypted with DataEncryptionTool.
                if (sysUsername == string.Empty && sysPassword == string.Empty)
                {
                    this.log.Warn("AD connection username/password can not be empty!");
                }
                else
                {
                    sysPassword = DataEncryptionTool.Decrypt(sysPassword);
                }

                isValid = m_DataManager.UsersExists(userInfo.Username, userInfo.Roles);

                //Update administrator in case directory server user/passwords changed
                this.m_DataManager.UpdateNoahUserByID(MSSQL2000DataManager.AdministratorID, userInfo.DepartmentUsername, userInfo.DepartmentPassword, noahMobileInfo);

                bool newUser = false;

                // TryAddingUser can change userInfo through ref, and its result says whether the
                // user was newly added. The steps below use userInfo.UserID as it stands after
                // this call.
                newUser = this.m_DataManager.TryAddingUser(ref userInfo);

                #region New Users and thier roles

                //Update Users data
                if (!newUser)
                    {
                        // An existing user first has its name and password refreshed and its
                        // directory roles removed, so the loop below replaces the role set instead
                        // of adding to it. A new user only gets the roles added.
                        this.m_DataManager.UpdateNoahUserByID(userInfo.UserID, userInfo.Username, userInfo.DepartmentPassword, noahMobileInfo);
                        this.m_DataManager.RemoveADUserRoles(userInfo.UserID);
                    }

                    // Roles are stored as the integer values of the RoleID enum.
                    foreach (NoahSystemCS_SharedLib.RoleID roleID in roles)
                        this.m_DataManager.AddUserRole((int)roleID, userInfo.UserID);
                    #endregion

                    //All is ok now log this user in
                    this.m_DataManager.LogUserIn(userInfo.UserID);

                    // userID is set only on this success path; every earlier return and the catch
                    // leave it at 0.
                    userID = userInfo.UserID;

                    return true;
           }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The reply object is always created, so a caller can read its Result even though the
        /// method returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool ValidateUserSingleSignOn(Noah4ValidateUserSingleSignOn loginUser, out Noah4ValidateUserReply  noah4ValidateUserReply)
		{
            // The request carries no proof from the provider that this database could check, so it is refused.
            noah4ValidateUserReply = new Noah4ValidateUserReply { Result = ValidateUserResult.Failure };
            return false; 
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HIPAALogAddRecADUserLevel(string userName, HIPAAActivityType activityType, HIPAAActivityInf activityInf, string notes)
        {
        }

        /// <summary>
        /// Paged by Page and PageSize over a time window; a null EndDateTime goes into the array as
        /// null and is passed on as such.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Patient[] GetUpdatedPatients(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, object callContext)
        {
            object[] args = { Page, PageSize, StartDateTime, EndDateTime, callContext };
            return (Patient[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUpdatedPatients), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ActionEx[] GetUpdatedActions(int Page, int PageSize, DateTime StartDateTime, DateTime? EndDateTime, int[] DataTypes, object callContext)
        {
            // Unlike the other queries, this calls the data manager directly with separate
            // arguments on the caller's thread, so no job entry is created and
            // set_dbinterf_call_time is not refreshed.
            return (ActionEx[])m_DataManager.GetUpdatedActions(Page, PageSize, StartDateTime, EndDateTime, DataTypes, callContext);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int[] ActionReferencedBy(int ActionID, object callContext)
        {
            object[] args = { ActionID, callContext };
            return (int[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.ActionReferencedBy), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object DataAccessNoLogin(object obj)
		{
			// The argument array holds only obj, with no call context, and the untyped job result
			// is returned as it is.
			object[] args = {obj};
            return FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DataAccessNoLogin), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int[] GetUnBoundActionIDs(DateTime startDate, DateTime endDate, object callContext)
        {
            // Both dates are forwarded as given, with no check that startDate precedes endDate.
            object[] args = { startDate,endDate,callContext };
            return (int[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUnBoundActionIDs), args));

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnBoundAction GetUnBoundAction(int ActionID, object callContext)
        {
            object[] args = { ActionID,callContext};
            return (UnBoundAction)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUnBoundAction), args));
        }

        /// <summary>
        /// The result has the same shape as in PutAction, element 0 of an object array replacing
        /// the caller's reference, but no notification follows for unbound actions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutUnBoundAction(ref UnBoundAction action, byte[] publicData, byte[] privateData, object callContext)
        {
            object[] args = {action,publicData,privateData, callContext};
            object[] res = (object[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutUnBoundAction), args));
            action = (UnBoundAction)res[0];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ArchiveUnBoundAction(int actionId, object callContext)
        {
            object[] args = {actionId,callContext};
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.ArchiveUnBoundAction), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetUnBoundActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext)
        {

            // Same two-element result as GetActionData: the public blob at index 0 and the private
            // blob at index 1.
            object[] args = { actionID, callContext };
            Object[] res = ((Object[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUnBoundActionData), args)));
            publicData = (byte[])((Object[])res)[0];
            privateData = (byte[])((Object[])res)[1];


        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteUnBoundAction(int actionID, object callContext)
        {
            object[] args = {actionID,callContext};
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteUnBoundAction), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteArchivedUnBoundActions(int actionId, object callContext)
        {
            object[] args = {actionId,callContext};
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteArchivedUnBoundActions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int[] GetUnBoundActionReferences(int actionID, object callContext)
        {
            object[] args = {actionID,callContext};
            return (int[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUnBoundActionReferences), args));

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PutUnBoundActionReferences(int actionID, int[] actionReferences, object callContext)
        {
            object[] args = {actionID,actionReferences,callContext};
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.PutUnBoundActionReferences), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteUnBoundActionReferences(int actionID, object callContext)
        {
            object[] args = {actionID,callContext};
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.DeleteUnBoundActionReferences), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPreference(int id, byte[] preference, bool bAllowUpdate, object callContext)
        {
            // bAllowUpdate is forwarded to the data manager with the id and the blob; this layer
            // does not check whether a preference already exists.
            object[] args = { id, preference, bAllowUpdate, callContext };
            FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.SetPreference), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetPreference(int id, object callContext)
        {
            object[] args = { id, callContext };
            return (byte[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetPreference), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Action GetAction(int actionid, object callContext)
        {
            // The int and Guid overloads share one delegate, and the data manager tells them apart
            // by the type of the first element.
            object[] args = { actionid, callContext };
            return (Action)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetAction), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Action GetAction(System.Guid actionGUID, object callContext)
        {
            object[] args = { actionGUID, callContext };
            return (Action)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetAction), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnBoundAction[] GetUnBoundActions(int[] actionIDs, object callContext)
        {
            // A batch of ids is fetched in one job rather than one job per id.
            object[] args = { actionIDs, callContext };
            return (UnBoundAction[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetUnBoundActions), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetArchivedUnBoundActionsCount(int actionId, object callContext)
        {
            object[] args = { actionId, callContext };
            // Same unboxing cast as GetArchivedActionsCount; a result that is not a boxed int
            // throws here.
            return (int)FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetArchivedUnBoundActionsCount), args));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnBoundAction[] GetArchivedUnBoundActions(int actionId, object callContext)
        {
            object[] args = { actionId, callContext };
            return (UnBoundAction[])FinishJob(this.StartJob(new AsyncMethodCaller(m_DataManager.GetArchivedUnBoundActions), args));
        }

        #region Job handling stuff

        //Data structure to keep track of jobs and past jobs.
        internal class JobInfo
        {
            /// <summary>
            /// Handle returned by BeginInvoke. FinishJob passes it to EndInvoke on the delegate in
            /// del, which is why both are stored together.
            /// </summary>
            internal IAsyncResult iasyncresult = null;
            internal AsyncMethodCaller del = null;
            /// <summary>
            /// Set when the job is created and refreshed by FinishJob and JobStatus.
            /// </summary>
            internal DateTime LastPingTime;
        }

        /// <summary>
        /// Each forwarded data manager method must fit this shape, one object in and one object
        /// out. Several arguments therefore travel as an object array, and several results come
        /// back as an object array or in slots of the argument array.
        /// </summary>
        internal delegate object AsyncMethodCaller(object obj);

        /// <summary>
        /// Begins the call before taking the lock, so the database work is already running while
        /// the key is chosen. The key is 16 random bytes in Base64, always 24 characters ending in
        /// "==", and is redrawn until it is not in the table. The entry is stored before the key is
        /// returned, so FinishJob called with that key finds it unless CancelJob removed it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string StartJob(AsyncMethodCaller del, object a)
        {
            JobInfo j = new JobInfo();
            j.del = del;
            j.LastPingTime = DateTime.Now;
            j.iasyncresult = del.BeginInvoke(a, null, null);
            string hash;
            lock (lockJobs)
            {
                // A new generator is created and disposed for each job, inside the lock.
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    do
                    {
                        Byte[] tmpHash = new Byte[16];
                        rng.GetBytes(tmpHash);
                        hash = Convert.ToBase64String(tmpHash);

                    } while (jobs.ContainsKey(hash));
                }
                jobs[hash] = j;
            }
            return hash;
        }

        /// <summary>
        /// Only forgets the job: the delegate keeps running, and a later FinishJob or JobStatus
        /// with this key throws KeyNotFoundException. Removing an unknown key does nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CancelJob(string jobid)
        {
            lock (lockJobs)
            {
                jobs.Remove(jobid);
            }
        }

        /// <summary>
        /// Refreshes the data manager's call time, looks the job up under the lock and then waits
        /// outside it, so other threads can start and finish jobs while this one blocks. EndInvoke
        /// returns the method's result or rethrows its exception, and in both cases the finally
        /// block removes the entry. An unknown key throws KeyNotFoundException from the indexer
        /// before any waiting.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object FinishJob(string jobid)
        {
            JobInfo j;

            m_DataManager.set_dbinterf_call_time();

            lock (lockJobs)
            {
                j = jobs[jobid];
                j.LastPingTime = DateTime.Now;
            }

            try
            {
                return j.del.EndInvoke(j.iasyncresult);
            }
            finally
            {
                lock (lockJobs)
                {
                    jobs.Remove(jobid);
                }
            }
        }

        /// <summary>
        /// Returns 1 when the asynchronous call has completed and 0 while it is still running,
        /// refreshing LastPingTime in both cases; an unknown key throws KeyNotFoundException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int JobStatus(string jobid)
        {
            lock (lockJobs)
            {
                JobInfo j = jobs[jobid];
                j.LastPingTime = DateTime.Now;
                if (j.iasyncresult.IsCompleted)
                {
                    return 1;
                }
                return 0;
            }
        }
        #region QueryJobList of JobInfo.
        /// <summary>
        /// Maps keys from StartJob to their JobInfo; after construction, these members read and
        /// write it only under lockJobs.
        /// </summary>
        private Dictionary<string, JobInfo> jobs;
        /// <summary>
        /// Aborted by InternalDispose if it is alive.
        /// </summary>
        private Thread watchJobs;
        /// <summary>
        /// Guards jobs; created in the constructor before Init runs.
        /// </summary>
        private object lockJobs;

        /// <summary>
        /// Refreshes the call time and starts a GetPatient call with a fixed patient id and a fresh
        /// SecurityParm buffer. It neither waits for the call nor keeps its handle, and returns its
        /// argument unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Object PingDataManager(object o)
        {
            m_DataManager.set_dbinterf_call_time();

            AsyncMethodCaller del = new AsyncMethodCaller(m_DataManager.GetPatient);
            object[] parms = { 24, new SecurityParm().GetObjectBuffer() };

            del.BeginInvoke(parms, null, null);

            return o;
        }

        /// <summary>
        /// Polls every 100 milliseconds and returns once the data manager's killAllThreads flag is
        /// true, so a thread running it ends within about one sleep interval of the flag being set;
        /// the true operand does not change the test.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MonitorJobs()
        {
            while (true && !m_DataManager.killAllThreads)
            {
                Thread.Sleep(100);
            }
        }
        #endregion

        #endregion


    }
}
