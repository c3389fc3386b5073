/*
 * Hands events from the caller's thread to one background consumer through a shared queue guarded
 * by _locker. AddEvent enqueues and signals the AutoResetEvent. Dispatcher takes one event at a
 * time under the lock and calls RaiseEvent outside it, so a slow handler does not block callers of
 * AddEvent. Dispose queues a null marker: events queued before it are still delivered, then the
 * thread ends.
 */
using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;
using CommonUtil;
using System.Collections;
using Privevex.Noah.Common;
using System.Threading;

namespace Privevex.Noah.Modules{
    /// <summary>
    /// Passes the NOAH client's events to the publisher in order, on a thread of its own, so the
    /// client's call returns before the module's handlers run.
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

        public EventDispatcher(EventPublisher eventPublisher) {
            log = log4net.LogManager.GetLogger(typeof(EventDispatcher));
            _eventPublisher = eventPublisher;
            _queue = new Queue<INCEventArgs>();
            waitHandle = new AutoResetEvent(false);
            _locker = new object();
            // A background thread does not keep the process alive at exit.
            _dispatcherThread = new Thread(Dispatcher) { IsBackground = true, Name = "ModuleAPI events" };
            _dispatcherThread.Start();
        }

        public void AddEvent(INCEventArgs notifyEventArgument) {
            lock (_locker)
                _queue.Enqueue(notifyEventArgument);
            // An AutoResetEvent stays set until a waiter takes it, so a Set that comes before
            // WaitOne still wakes the thread.
            waitHandle.Set();
        }

        /// <summary>
        /// Delivers the queued events until a null one (Dispose) ends it.
        /// </summary>
        private void Dispatcher() {
            while (true) {
                INCEventArgs args = null;
                bool queued;
                lock (_locker) {
                    queued = _queue.Count > 0;
                    if (queued)
                        args = _queue.Dequeue();
                }
                // Several Sets may merge into one wake-up, so the loop re-checks the queue instead
                // of taking one event per signal.
                if (!queued) {
                    waitHandle.WaitOne();
                    continue;
                }
                if (args == null)
                    return;
                // The error is logged and the loop goes on, so the later queued events are still
                // delivered.
                try {
                    _eventPublisher.RaiseEvent(args);
                }
                catch (Exception e) {
                    log.Error("Event " + args.EventType + " not delivered", e);
                }
            }
        }

        public void Dispose() {
            AddEvent(null);
        }
    }
}
