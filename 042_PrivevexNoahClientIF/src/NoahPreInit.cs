/*
 * Prepares a background thread that opens and then closes a temporary BS connection whenever the
 * named connect event is set and the caller's RequestBSConnectNC has reported PreInitBsConnected
 * as true; any errors from that connection are ignored. PreInit must run before BSConnectNCWrapper
 * or PreUninit, because both use the handles it creates.
 */
using System;
using System.Threading;

namespace Privevex.Noah.ClientIF
{
    public static partial class NoahPreInit
    {
        public static RequestBSConnectNC ReqBSConnect;

        /// <summary>
        /// Manual-reset and named through MakeWaitHandleName from ConnectEventName, so other
        /// processes that use the same name share this event.
        /// </summary>
        private static EventWaitHandle ConnectEvent;
        private static AutoResetEvent ThreadStopEvent;
        private static WaitHandle[] WaitHandles;

        private static bool PreInitCalled;

        private static bool BSConnectNCWrapper()
        {
            PreInitCalled = true;
            ReqBSConnect(ref PreInitBsConnected);
            ConnectEvent.Set();
            return true;
        }

        private static void WaitNCConnectThread()
        {
            for (; ; )
            {
                int Signal = WaitHandle.WaitAny(WaitHandles);
                // Index 1 is ThreadStopEvent, given the order in which WaitHandles was filled; any
                // other signal is the connect event.
                if (Signal == 1) // ThreadStopEvent
                    break;

                if (PreInitBsConnected == false)
                    continue;

                try
                {
                    NoahApi ncTemp = new NoahApi();

                    ncTemp.BSConnectNC(NoahAppType.CLIENT);

                    ncTemp.BSDisconnect();
                }
                catch (Exception)
                {
                }
            }
        }

        public static bool PreInit(RequestBSConnectNC r)
        {
            ReqBSConnect = r;

            ConnectEvent = new EventWaitHandle(false, EventResetMode.ManualReset, Common.MakeWaitHandleName(ConnectEventName));

            ThreadStopEvent = new AutoResetEvent(false);

            WaitHandles = new WaitHandle[2];
            WaitHandles[0] = ConnectEvent;
            WaitHandles[1] = ThreadStopEvent;

            // The thread starts with execution context flow suppressed, so the caller's logical
            // call-context data does not flow into it; when flow is already suppressed, no thread
            // is started.
            if (ExecutionContext.IsFlowSuppressed() == false)
            {
                ExecutionContext.SuppressFlow();
                try
                {
                    Thread t = new Thread(WaitNCConnectThread);
                    t.IsBackground = true;
                    t.Start();
                }
                finally
                {
                    ExecutionContext.RestoreFlow();
                }
            }

            ReqBSConnect(ref PreInitBsConnected);

            return true;
        }

        public static bool PreUninit()
        {
            ThreadStopEvent.Set();
            return true;
        }

    }
}
