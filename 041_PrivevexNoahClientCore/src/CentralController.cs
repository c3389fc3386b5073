using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NoahServerLib;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.ClientCore
{
    /// <summary>
    /// The applications connected to this client (by InstanceID), the modules among them and the
    /// events the client passes on to them. Events go out in order on one thread of their own, so
    /// neither the server nor a calling application waits for the applications' handlers.
    /// </summary>
    internal class CentralController
    {
        internal class Instance
        {
            public int InstanceID;
            public NoahAppType AppType;
            public string ModuleName;
            public NCEventDelegate EventFct;
            public IMSCallBack MSCallBack;
            public BSLoginDelegate Login;
            public BSSetPatientIDByInfoDelegate SetPatientIDByInfo;
            public BSGetPatientIDsByInfoDelegate GetPatientIDsByInfo;
        }

        private readonly Dictionary<int, Instance> m_Instances = new Dictionary<int, Instance>();
        private readonly BlockingCollection<KeyValuePair<Func<Instance, bool>, NCEventArgs>> m_Events = new BlockingCollection<KeyValuePair<Func<Instance, bool>, NCEventArgs>>();
        private int m_LastInstanceID;
        internal readonly RunningModules m_RunningModules = new RunningModules();

        public CentralController()
        {
            new Thread(SendEvents) { IsBackground = true, Name = "NoahClient events" }.Start();
        }

        public int Add(Instance i)
        {
            lock (m_Instances)
            {
                i.InstanceID = ++m_LastInstanceID;
                m_Instances[i.InstanceID] = i;
                return i.InstanceID;
            }
        }

        public void Remove(int InstanceID)
        {
            lock (m_Instances)
                m_Instances.Remove(InstanceID);
        }

        public Instance Get(int InstanceID)
        {
            lock (m_Instances)
            {
                Instance i;
                if (!m_Instances.TryGetValue(InstanceID, out i))
                    throw new ArgumentException("No application is connected with InstanceID " + InstanceID);
                return i;
            }
        }

        public List<Instance> All()
        {
            lock (m_Instances)
                return m_Instances.Values.ToList();
        }

        /// <summary>
        /// The business system connected last (BSConnectNC); null when there is none.
        /// </summary>
        public Instance BusinessSystem
        {
            get { return All().LastOrDefault(i => i.Login != null); }
        }

        /// <summary>
        /// Every other module that can be asked agrees to a patient switch.
        /// </summary>
        public bool CanSwitchPatient(int InstanceID)
        {
            foreach (Instance i in All().Where(i => i.InstanceID != InstanceID && i.MSCallBack != null))
            {
                try
                {
                    if (!i.MSCallBack.CanSwitchPatient())
                        return false;
                }
                catch (Exception e)
                {
                    log4net.l.log.WarnFormat("CanSwitchPatient of {0} ({1}): {2}", i.InstanceID, i.ModuleName, e.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// The server's notice as the applications get it.
        /// </summary>
        public void NotifyModules(INotifyEventArgs Args)
        {
            NotifyEventArgs a = Args as NotifyEventArgs;
            NCEventType type;
            if (a == null || !EventTypes.TryGetValue(a.EventType, out type))
                return;
            // A client's notice the server passes on (ServerEventTrigger) names its patient or user in Param4.
            int id = a.Param4 is int ? (int)a.Param4 : 0;
            Fire(new NCEventArgs(type, a.ActionID, a.SessionID, a.PatientID == 0 && type == NCEventType.PatientUpdated ? id : a.PatientID)
            {
                ModuleId = a.ModuleID,
                ManufacturerID = a.ManufacturerID,
                UserId = a.UserID == 0 && type == NCEventType.UserUpdated ? id : a.UserID,
                Param1 = a.Param1,
                Param2 = a.Param2,
                Param3 = a.Param3,
                Param4 = a.Param4,
                StatusUpdateID = a.StatusUpdateID,
                TransactionID = a.TransactionID,
                TransactionItemID = a.TransactionItemID,
            }, ClientIF.Common.InstanceIDAllEvent);
        }

        private static readonly Dictionary<EventType, NCEventType> EventTypes = new Dictionary<EventType, NCEventType>
        {
            { EventType.DisableServerAccess, NCEventType.MustDisconnect },
            { EventType.PatientAdded, NCEventType.PatientAdded },
            { EventType.PatientUpdated, NCEventType.PatientUpdated },
            { EventType.PatientDeleted, NCEventType.PatientDeleted },
            { EventType.SessionAdded, NCEventType.SessionAdded },
            { EventType.SessionDeleted, NCEventType.SessionDeleted },
            { EventType.ActionAdded, NCEventType.ActionAdded },
            { EventType.ActionUpdated, NCEventType.ActionUpdated },
            { EventType.ActionDeleted, NCEventType.ActionDeleted },
            { EventType.UnBoundActionAdded, NCEventType.nceAddUnboundAction },
            { EventType.UnBoundActionUpdated, NCEventType.nceChangedUnboundAction },
            { EventType.UnBoundActionDeleted, NCEventType.nceDeletedUnboundAction },
            { EventType.ConfigurationChanged, NCEventType.DatabaseChanged },
            { EventType.UserUpdated, NCEventType.UserUpdated },
        };

        /// <summary>
        /// To every application but the sender (ClientIF.Common.InstanceIDAllEvent: to all).
        /// </summary>
        public void Fire(NCEventArgs ea, int SenderInstanceID)
        {
            m_Events.Add(new KeyValuePair<Func<Instance, bool>, NCEventArgs>(i => i.InstanceID != SenderInstanceID, ea));
        }

        /// <summary>
        /// To one application only.
        /// </summary>
        public void FireTo(int InstanceID, NCEventArgs ea)
        {
            m_Events.Add(new KeyValuePair<Func<Instance, bool>, NCEventArgs>(i => i.InstanceID == InstanceID, ea));
        }

        private void SendEvents()
        {
            foreach (KeyValuePair<Func<Instance, bool>, NCEventArgs> e in m_Events.GetConsumingEnumerable())
            {
                foreach (Instance i in All().Where(i => i.EventFct != null && e.Key(i)))
                {
                    try
                    {
                        i.EventFct(e.Value);
                    }
                    catch (Exception ex)
                    {
                        log4net.l.log.WarnFormat("Event {0} to {1} ({2}) not delivered: {3}", e.Value.EventType, i.InstanceID, i.ModuleName, ex.Message);
                    }
                }
            }
        }
    }
}
