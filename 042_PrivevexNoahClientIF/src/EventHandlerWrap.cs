/*
 * Receives events from the remote server inside this process and stamps each one with this
 * connection's instance id. It then passes them to the caller's delegate until ResetEventFct
 * clears that delegate, under the lock shared with NoahClientConnect.
 */
using System;
using System.Data.SqlTypes;

namespace Privevex.Noah.ClientIF
{
    internal class EventHandlerWrap : MarshalByRefObject
    {
        int InstanceID;
        NCEventDelegate CallbackEventFct;
        object EventFctResetLocker;

        public EventHandlerWrap(NCEventDelegate ed, Object eventFctResetLock)
        {
            CallbackEventFct = ed;
            EventFctResetLocker = eventFctResetLock;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void SetInstanceID(int IID)
        {
            InstanceID = IID;
        }

        public void ResetEventFct()
        {
            lock (EventFctResetLocker)
            {
                CallbackEventFct = null;
            }
        }

        public void EventFct(INCEventArgs ea)
        {
            // The id is set before the null check, so events that arrive before SetInstanceID
            // carry InstanceIDNotSet, the default 0.
            ea.SetInstanceID(InstanceID);
            if (CallbackEventFct != null)
            {
                CallbackEventFct(ea);
            }
        }
    }
}
