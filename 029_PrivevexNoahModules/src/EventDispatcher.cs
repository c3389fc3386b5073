using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;
using CommonUtil;
using System.Collections;
using Privevex.Noah.Common;
using System.Threading;

namespace Privevex.Noah.Modules{
    /// <summary>
    /// Holds a queue, a wait handle, a lock object and a thread, yet every member body is empty, so
    /// events added are neither stored nor delivered.
    /// </summary>
    class EventDispatcher : IDisposable {
        readonly string _ens;
        readonly string _lns;
        readonly log4net.ILog log;

        readonly Queue<INCEventArgs> _queue;
        readonly EventWaitHandle waitHandle;
        readonly object _locker;
        readonly Thread _dispatcherThread;

        readonly EventPublisher _eventPublisher;

        public EventDispatcher(EventPublisher eventPublisher) { }

        public void AddEvent(INCEventArgs notifyEventArgument) { }

        private void Dispatcher() { }

        public void Dispose() { }
    }
}
