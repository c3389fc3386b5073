/*
 * Keeps the client's table of connected modules, receives server notifications, and holds a
 * session's actions. RunningModules gives each connecting module a table handle once the registry
 * and the category limits allow it, and it tracks each module's state until Disconnect or
 * DisconnectForce removes the row. IMCRequest queues a client's object, and Connect hands that
 * object to the server module it names when that module connects. ServerEventHandler puts incoming
 * notifications on a queue, and one background thread passes them on, while backup failures are
 * handled at once on the caller's thread. Session holds a session's actions in two lists that
 * AddAction and RemoveAction keep side by side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NoahServerProxy;
using NoahServerLib;
using Privevex.Noah.ClientIF;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using NoahDataObjects;

using System.IO.Compression;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// The lock on m_RunningModules also guards m_IMCServerRequests. Monitor locks are reentrant,
    /// so Connect can call AddToTable and LegalToStartModule, which lock again, while it already
    /// holds the lock.
    /// </summary>
    internal class RunningModules
    {
        /// <summary>
        /// Each successful Connect adds one row here. Nothing stops one instance ID from having
        /// several rows.
        /// </summary>
        private List<RunningModule> m_RunningModules;
        private List<IMCServerRequest> m_IMCServerRequests;
        /// <summary>
        /// Last handle given out. AddToTable pre-increments it, so the first handle is 1.
        /// Initialize does not reset it, so a handle is not handed out twice while this object
        /// lives.
        /// </summary>
        private int m_TableHandles;
        /// <summary>
        /// Written to out parameters when no row was added or found.
        /// </summary>
        private static readonly int m_TableHandleNull = -1;

        /// <summary>
        /// NoInlining, used on most members here, keeps each method as its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int NoOfModuleCategory(int Category)
        {
            // Counts every state except Idle, so a row marked ExpectedToDisconnec still takes up a
            // place in its category.
            return m_RunningModules.Count(rm => rm.m_State != State.Idle && rm.m_ModuleCategory == Category);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogRunningModule(string Txt, RunningModule rm)
        {
            Debug.WriteLine(string.Format("[RMS]{0}: handle={1} ID={2} module={3} ({4}) category={5} state={6}", Txt, rm.m_TableHandle, rm.m_InstanceID, rm.m_ModuleId, rm.m_ModuleName, rm.m_ModuleCategory, rm.m_State));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private NCRCode AddToTable(State St, int InstanceID, int ModuleID, bool IsPrintHandler, bool IsIMCServer, bool SwitchPatientWithoutDisconnect, out int TableHandle)
        {
            Module m;
            TableHandle = m_TableHandleNull;
            // Legality is checked before the counter moves. On a refusal TableHandle stays -1,
            // m_TableHandles is unchanged and no row is added.
            NCRCode rc = LegalToStartModule(InstanceID, ModuleID, IsPrintHandler, IsIMCServer, out m);
            if (rc != NCRCode.NCR_OK)
                return rc;
            TableHandle = ++m_TableHandles;
            // The state comes from the caller, and Connect passes Connected.
            RunningModule rm = new RunningModule(TableHandle, InstanceID, St, m.ExeType, ModuleID, m.Name, m.Category, IsPrintHandler, IsIMCServer, SwitchPatientWithoutDisconnect);
            rm.m_ManufacturerID = m.ManufacturerID;
            m_RunningModules.Add(rm);
            LogRunningModule("Added", rm);
            return NCRCode.NCR_OK;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckTableHandle(int InstanceID, string FctName, int TableHandle)
        {
            // The row must match both the handle and the instance ID, so one instance cannot name
            // another instance's handle.
            if (!m_RunningModules.Exists(rm => rm.m_TableHandle == TableHandle && rm.m_InstanceID == InstanceID))
                throw new ArgumentException(string.Format("{0}: module handle {1} is not one of InstanceID {2}", FctName, TableHandle, InstanceID));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Initialize(int InstanceID)
        {
            // Both lists are cleared under the one lock, so no Connect can run between the two
            // Clear calls.
            lock (m_RunningModules)
            {
                m_RunningModules.Clear();
                m_IMCServerRequests.Clear();
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Uninitialize()
        {
            // Clears both tables the same way Initialize does.
            Initialize(ClientIF.Common.InstanceIDNotSet);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NCRCode IMCRequest(int InstanceID, int IMCServerID, int IMCClientID, object IMCClient)
        {
            // The IMC server module gets the client's object when it connects.
            if (Global.g_Root == null || Global.g_Root.Registry.FindModule(IMCServerID) == null)
                return NCRCode.NCR_MODULE_UNKNOWN;
            // The request is queued only after the server module is found in the registry. Several
            // requests for the same server may be queued, and Connect takes the first one.
            lock (m_RunningModules)
                m_IMCServerRequests.Add(new IMCServerRequest(IMCServerID, IMCClientID, IMCClient));
            return NCRCode.NCR_OK;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RevokeIMCRequest(int InstanceID, int ModuleID)
        {
            // Matches on the client ID, so every request from that client is dropped, whatever
            // server it named.
            lock (m_RunningModules)
                m_IMCServerRequests.RemoveAll(r => r.m_IMCClientID == ModuleID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NCRCode Connect(int ModuleID, int InstanceID, bool PrintHandler, bool SwitchPatientWithoutDisconnect, out object IMCModuleRef, out int TableHandle)
        {
            lock (m_RunningModules)
            {
                // A module started as the server of a queued IMC request gets the client's object.
                IMCServerRequest request = m_IMCServerRequests.Find(r => r.m_IMCServerID == ModuleID);
                // Stays null when the module was not named by a queued IMC request, or when the
                // connect was refused.
                IMCModuleRef = null;
                // A queued request marks the row as an IMC server, which exempts it from the
                // already-running check in LegalToStartModule.
                NCRCode rc = AddToTable(State.Connected, InstanceID, ModuleID, PrintHandler, request != null, SwitchPatientWithoutDisconnect, out TableHandle);
                // The request is used up only when the row was added. After a refusal it stays
                // queued for a later Connect.
                if (rc == NCRCode.NCR_OK && request != null)
                {
                    IMCModuleRef = request.m_IMCClient;
                    m_IMCServerRequests.Remove(request);
                }
                return rc;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Disconnect(int InstanceID, int TableHandle, out int ModuleID)
        {
            lock (m_RunningModules)
            {
                // Throws ArgumentException before anything changes, so the Find below always finds
                // a row.
                CheckTableHandle(InstanceID, "Disconnect", TableHandle);
                RunningModule rm = m_RunningModules.Find(r => r.m_TableHandle == TableHandle);
                ModuleID = rm.m_ModuleId;
                m_RunningModules.Remove(rm);
                LogRunningModule("Removed", rm);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExpectToDisconnect(int InstanceID, int TableHandle, out int InstanceIDOfModule)
        {
            lock (m_RunningModules)
            {
                // Looks the row up by handle only and returns the instance that owns it, whatever
                // InstanceID the caller passed.
                RunningModule rm = m_RunningModules.Find(r => r.m_TableHandle == TableHandle);
                InstanceIDOfModule = rm == null ? ClientIF.Common.InstanceIDNotSet : rm.m_InstanceID;
                if (rm == null)
                    return false;
                // The row stays in the table. It no longer blocks a new start of the same module,
                // but it still counts toward the category limit.
                rm.m_State = State.ExpectedToDisconnec;
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisconnectForce(int InstanceID, out int ModuleID, out int TableHandle)
        {
            lock (m_RunningModules)
            {
                // Removes only the first row of the instance. An instance with two rows needs two
                // calls, and the second call removes the other handle.
                RunningModule rm = m_RunningModules.Find(r => r.m_InstanceID == InstanceID);
                // With no row, ModuleID is 0 and TableHandle is -1.
                ModuleID = rm == null ? 0 : rm.m_ModuleId;
                TableHandle = rm == null ? m_TableHandleNull : rm.m_TableHandle;
                if (rm != null)
                {
                    m_RunningModules.Remove(rm);
                    LogRunningModule("Removed (forced)", rm);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IRunningModuleDescr> GetRunningModules()
        {
            // ToList runs inside the lock, so the snapshot is complete before the lock is
            // released. The caller gets new descriptor objects, not the rows themselves.
            lock (m_RunningModules)
                return m_RunningModules.Where(rm => rm.m_State != State.Idle).Select(rm => (IRunningModuleDescr)new RunningModuleDescr
                {
                    InstanceID = rm.m_InstanceID,
                    ModuleID = rm.m_ModuleId,
                    ManufacturerID = rm.m_ManufacturerID,
                    ModuleName = rm.m_ModuleName,
                    ModuleCategory = rm.m_ModuleCategory,
                    IsPrintHandler = rm.m_IsPrintHandler,
                    ExeType = rm.m_NoahVersionType,
                    KeepAlive = false,
                }).ToList();
        }

        /// <summary>
        /// The instances of the other running modules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[] GetInstanceIDArray(int InstanceID)
        {
            lock (m_RunningModules)
                return m_RunningModules.Where(rm => rm.m_InstanceID != InstanceID).Select(rm => rm.m_InstanceID).Distinct().ToArray();
        }

        /// <summary>
        /// Whether the module of the instance must disconnect on a patient switch; it is then
        /// expected to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DisconnectPatientSwitch(int InstanceID)
        {
            lock (m_RunningModules)
            {
                bool must = false;
                // Only Connected rows without the switch flag change. A row already marked
                // ExpectedToDisconnec does not make the result true a second time.
                foreach (RunningModule rm in m_RunningModules.Where(r => r.m_InstanceID == InstanceID && r.m_State == State.Connected && !r.m_SwitchPatientWithoutDisconnect))
                {
                    rm.m_State = State.ExpectedToDisconnec;
                    must = true;
                }
                return must;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetModuleID(int InstanceID, out int ModuleID)
        {
            // Row returns the first matching row, so with several rows per instance the earliest
            // one added answers.
            RunningModule rm = Row(r => r.m_InstanceID == InstanceID);
            ModuleID = rm == null ? 0 : rm.m_ModuleId;
            return rm != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInstanceID(int TableHandle)
        {
            RunningModule rm = Row(r => r.m_TableHandle == TableHandle);
            return rm == null ? ClientIF.Common.InstanceIDNotSet : rm.m_InstanceID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetModuleName(int InstanceID)
        {
            RunningModule rm = Row(r => r.m_InstanceID == InstanceID);
            return rm == null ? null : rm.m_ModuleName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetModuleID(int InstanceID)
        {
            int ModuleID;
            // Returns 0 when the instance has no row, like the out overload.
            GetModuleID(InstanceID, out ModuleID);
            return ModuleID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetModuleCategory(int TableHandle)
        {
            RunningModule rm = Row(r => r.m_TableHandle == TableHandle);
            return rm == null ? 0 : rm.m_ModuleCategory;
        }

        /// <summary>
        /// Runs List.Find under the lock and returns the first match or null.
        /// </summary>
        private RunningModule Row(Predicate<RunningModule> Match)
        {
            lock (m_RunningModules)
                return m_RunningModules.Find(Match);
        }

        /// <summary>
        /// A registered module may start unless it runs already (a print handler or IMC server
        /// beside it excepted) or its category has as many modules running as it allows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private NCRCode LegalToStartModule(int InstanceID, int ModuleID, bool IsPrintHandler, bool IsIMCServer, out Module m)
        {
            // A missing root is treated the same as a module that is not in the registry.
            m = Global.g_Root == null ? null : Global.g_Root.Registry.FindModule(ModuleID);
            if (m == null)
                return NCRCode.NCR_MODULE_UNKNOWN;
            lock (m_RunningModules)
            {
                // Print handler and IMC server starts skip this check. It counts only Connected
                // rows that are neither print handlers nor IMC servers, so a module marked
                // ExpectedToDisconnec may be started again.
                if (!IsPrintHandler && !IsIMCServer && m_RunningModules.Exists(rm => rm.m_ModuleId == ModuleID && rm.m_State == State.Connected && !rm.m_IsPrintHandler && !rm.m_IsIMCServer))
                    return NCRCode.NCR_MODULE_ALREADY_RUNNING;
                int cardinality = Global.g_Root.ModuleCategoryCardinality(m.Category);
                // A cardinality of 0 or less means no limit. With cardinality 2 and two non-Idle
                // rows in the category, the result is NCR_TOO_MANY_MODULES.
                if (cardinality > 0 && NoOfModuleCategory(m.Category) >= cardinality)
                    return NCRCode.NCR_TOO_MANY_MODULES;
            }
            return NCRCode.NCR_OK;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int NoOfRunningModules()
        {
            lock (m_RunningModules)
                return m_RunningModules.Count(rm => rm.m_State != State.Idle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NCRCode LegalToStartModule(int InstanceID, int ModuleID, bool IsPrinthandler, out Module m)
        {
            // This public overload never asks for the IMC server exemption.
            return LegalToStartModule(InstanceID, ModuleID, IsPrinthandler, false, out m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> GetInstanceIDsOfCategory(int ModuleCategory)
        {
            lock (m_RunningModules)
                return m_RunningModules.Where(rm => rm.m_ModuleCategory == ModuleCategory).Select(rm => rm.m_InstanceID).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> GetInstanceIDs()
        {
            lock (m_RunningModules)
                return m_RunningModules.Select(rm => rm.m_InstanceID).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> ManufacturerIDToInstanceIDs(int ManufacturerID)
        {
            lock (m_RunningModules)
                return m_RunningModules.Where(rm => rm.m_ManufacturerID == ManufacturerID).Select(rm => rm.m_InstanceID).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ModuleIDToInstanceID(int moduleID)
        {
            // With several rows for the module, the first one added gives the answer.
            RunningModule rm = Row(r => r.m_ModuleId == moduleID);
            return rm == null ? ClientIF.Common.InstanceIDNotSet : rm.m_InstanceID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DumpTable()
        {
            lock (m_RunningModules)
                foreach (RunningModule rm in m_RunningModules)
                    LogRunningModule("Table", rm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunningModules()
        {
            m_RunningModules = new List<RunningModule>();
            m_IMCServerRequests = new List<IMCServerRequest>();
        }

        /// <summary>
        /// One row of the table. Only m_State changes after construction.
        /// </summary>
        private class RunningModule
        {
            public int m_TableHandle;
            public State m_State;
            public int m_InstanceID;
            public NoahVersionType m_NoahVersionType;
            public int m_ManufacturerID;
            public int m_ModuleId;
            public string m_ModuleName;
            public int m_ModuleCategory;
            public bool m_IsPrintHandler;
            public bool m_IsIMCServer;
            public bool m_SwitchPatientWithoutDisconnect;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public RunningModule(int TableHandle, int InstanceID, State State, NoahVersionType ExeType, int ModuleId, string ModuleName, int ModuleCategory, bool IsPrintHandler, bool IsIMCServer, bool SwitchPatientWithoutDisconnect)
            {
                m_TableHandle = TableHandle;
                m_InstanceID = InstanceID;
                m_State = State;
                m_NoahVersionType = ExeType;
                m_ModuleId = ModuleId;
                m_ModuleName = ModuleName;
                m_ModuleCategory = ModuleCategory;
                m_IsPrintHandler = IsPrintHandler;
                m_IsIMCServer = IsIMCServer;
                m_SwitchPatientWithoutDisconnect = SwitchPatientWithoutDisconnect;
            }
        }

        /// <summary>
        /// Holds a client's object until the named server module connects.
        /// </summary>
        private class IMCServerRequest
        {
            public int m_IMCServerID;
            public int m_IMCClientID;
            public object m_IMCClient;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IMCServerRequest(int IMCServerID, int IMCClientID, object IMCClient)
            {
                m_IMCServerID = IMCServerID;
                m_IMCClientID = IMCClientID;
                m_IMCClient = IMCClient;
            }
        }

        /// <summary>
        /// Connect only ever stores Connected, and the two marking methods move rows to
        /// ExpectedToDisconnec.
        /// </summary>
        private enum State
        {
            Idle = 0,
            Connected = 1,
            ExpectedToDisconnec = 2,
        }
    }

    /// <summary>
    /// Notify is the producer and FireServerEventThread is the single consumer. As a
    /// MarshalByRefObject, an instance is passed by reference across remoting boundaries.
    /// </summary>
    public class ServerEventHandler : MarshalByRefObject, IServerEvents
	{
        bool Disposed;

        ClientRoot m_Root;
        ClientRoot.SyncObject SyncObj;
        /// <summary>
        /// A non-generic Queue. Every access is under its SyncRoot.
        /// </summary>
        Queue EventQue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerEventHandler(ClientRoot root)
		{
            SyncObj = new ClientRoot.SyncObject();
            EventQue = new Queue();

			m_Root = root;
            // A background thread does not keep the process alive. It starts in the constructor
            // and loops without end.
            Thread thread = new Thread(new ThreadStart(FireServerEventThread));
            thread.IsBackground = true;
            thread.Start();
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FireServerEventThread()
        {

            while (true)
            {
                object args;
                lock (EventQue.SyncRoot)
                {
                    // The consumer waits only on an empty queue, and Notify pulses when the queue
                    // goes from empty to one item.
                    if (EventQue.Count == 0)
                        Monitor.Wait(EventQue.SyncRoot);

                    // While disconnecting, queued events are thrown away and the loop goes back to
                    // waiting.
                    if (GlobalValues.Disconnecting)
                    {
                        EventQue.Clear();
                        continue;
                    }
                    args = EventQue.Dequeue();
                }

                // Runs outside the lock, so Notify callers are not held up while an event is
                // processed.
                SyncObj.GetSynchronously(args, null);
                SyncObj.synchLogic();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (Disposed)
                return;
            // Only sets the flag, and only the first call does that.
            Disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleBackupFailures(NoahBackupFaileurs Fail)
        {
            // The NOAH Console is asked to open its backup page.
            try
            {
                new NoahClientConnect().NoahConsoleActionRequestNoConnectCall(NoahConsoleAction.DatabaseBackup, NoahConsoleActionIcon.Error, "The NOAH database backup failed", -1);
            }
            catch (Exception e)
            {
                // The error is logged and not thrown again, so a failed console request does not
                // reach the notifier.
                log4net.l.log.ErrorFormat("Backup failure not passed to the NOAH Console: {0}", e.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FireEvent(INotifyEventArgs Args)
		{
			if(Args != null)
				switch(Args.State)
				{
					case NotifyEventArgs.NotifyState.BackupFailures  :
						// Backup failures go to the console request, and every other state goes to
						// the central controller.
						HandleBackupFailures((NoahBackupFaileurs)Args);
						break;
					default:
						m_Root.m_CentralController.NotifyModules(Args);
						break;
				}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Notify(INotifyEventArgs Args)
		{
            if (Args == null)
            {
                Debug.WriteLine("[EVH]" + "===Event Args are Null===");
                return;
            }

            // Backup failures skip the queue and are handled at once on the calling thread.
            NoahBackupFaileurs Fail = Args as NoahBackupFaileurs;
            if (Fail != null)
            {
                HandleBackupFailures(Fail);
                return;
            }
            lock (EventQue.SyncRoot)
            {
                EventQue.Enqueue(Args);
                // A pulse is needed only for the first item. With more items the consumer is
                // already awake, because it waits only when the queue is empty.
                if (EventQue.Count == 1)
                    Monitor.PulseAll(EventQue.SyncRoot);


            }
        }

	}


    /// <summary>
    /// Session wraps a data-layer session and its actions.
    /// </summary>
    public class Session : BaseObject, ISession, IBaseObject, IChainOfResponsibility
    {
        /// <summary>
        /// Kept in step with IActions by AddAction and RemoveAction.
        /// </summary>
        internal NoahObjectsCollectionWithChain<Action, Session> Actions;
        internal NoahDataObjects.Session SessionInfo;
        List<IAction> IActions;

        private DateTime m_CreateDate;

        // Called by Purge. Here we are not to call Actions.Clear, because Purge will call it.
        bool CalledFromPurge;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session()
        {
            Actions = new NoahObjectsCollectionWithChain<Action, Session>(this);
            IActions = new List<IAction>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetActions()
        {
            // nothing to do. is not sent from Server.
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session(Session OldSession)
            : this(OldSession.SessionInfo)
        {
            GetActions();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session(NoahDataObjects.Session session)
        {
            Actions = new NoahObjectsCollectionWithChain<Action, Session>(this);
            IActions = new List<IAction>();
            SessionInfo = session;
            // SID comes from the data object's Id.
            SID = session.Id;

            // Taken from server time, not the local clock.
            m_CreateDate = Utilities.GetServerTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Log(int InstanceID, string Blancs)
        {
            // Indents by the length of Blancs and pads the count to three digits: with Blancs of
            // two characters and 7 actions, the line starts with two spaces and shows 007. Each
            // action is logged two spaces deeper.
            Debug.WriteLine(string.Format("{0}[SES]Session[{1:000} ID={2}] Session id={3}"
                , new string(' ', Blancs.Length)
                , Actions.Count
                , InstanceID
                , SID));
            foreach (Action a in Actions)
                a.Log(InstanceID, Blancs + "  ");
        }

        /// <summary>
        /// HandleRequestメソッドの実装
        /// </summary>
        /// <param name="nt">得られた対照の通知</param>
        /// <returns>通知が正しく処理できたときはtrue</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool HandleRequest(Notification nt)
        {
            // Always returns true.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IChainOfResponsibility.HandleRequest(Notification nt)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime CreateDate(int InstanceID)
        {
            return m_CreateDate;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ActionCount(int InstanceID)
        {
            return Actions.Count;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAction ConvertToI(Action a)
        {
            return a;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IAction> ActionsIF(int InstanceID)
        {
            // Builds a new list, so changes to it do not touch Actions.
            return Actions.ConvertAll(x => (IAction)x);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IAction GetAction(int InstanceID, int actionID)
        {
            return Actions.Find(ia => ia.ActionID == actionID);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Purge(int InstanceID)
        {
            // Each action is disposed before the collection is emptied.
            foreach (Action a in Actions)
                Utilities.Disposable(a);
            // The flag is set only around Clear, so it is true only while Purge is clearing.
            CalledFromPurge = true;
            Actions.Clear();
            CalledFromPurge = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddAction(int InstanceID, Action a)
        {
            // The action is linked to this session before it goes into either list.
            a.SetSession(InstanceID, this);
            Actions.Add(InstanceID, a);
            IActions.Add(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveAction(int InstanceID, int ActionID)
        {
            // Checks with one predicate, then Find gets the matching action, and only that one is
            // removed from Actions.
            if (Actions.Contains(delegate(Action a)
            {
                return a.ActionID == ActionID;
            }))
            {
                var target = Actions.Find(x => x.ActionID == ActionID);
                Actions.Remove(InstanceID, target);

                // Removes the entries whose SessionID equals the InstanceID argument and whose
                // ActionID matches.
                IActions.RemoveAll(ia =>
                {
                    return ia.SessionID == InstanceID && ia.ActionID == ActionID;
                });
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private NoahDataObjects.Action[] ToDataActions()
        {

            List<NoahDataObjects.Action> actionsList = new List<global::NoahDataObjects.Action>();

            IActions.ForEach(delegate(IAction ia)
            {
                actionsList.Add(ia as NoahDataObjects.Action);
            });

            return actionsList.ToArray();
        }
    }
}
