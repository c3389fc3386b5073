/*
 * Runs the client core as a Windows service. OnStart reloads the log configuration, reports
 * start-pending to the service manager, creates and starts a ClientApp, then reports running;
 * OnStop stops that same ClientApp. On suspend, power events turn off the ping timer of
 * Global.g_Root and call Standby. On resume, Resume is called and the timer is turned back on
 * under a Lock.dl write lock. The Sleep flag, guarded by SleepLock, links the two paths, so a
 * resume without a prior suspend does nothing. A session logoff resets the patient and user on the
 * same root object.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;

using System.ComponentModel;
using Privevex.Noah.ClientCore;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.ClientService
{
    public class NCService : ServiceBase
    {
        /// <summary>
        /// The installer registers the service under this same constant, so the installed name and
        /// ServiceName always agree.
        /// </summary>
        public const string ClientServiceName = "NoahClient";
        /// <summary>
        /// Set in OnStart2 and stopped in OnStop. It is null until a start has run, in which case
        /// OnStop's call throws and its catch only logs.
        /// </summary>
        private ClientApp nc;

       [DllImport("advapi32.dll", EntryPoint = "SetServiceStatus")]
        private static extern bool SetServiceStatus(IntPtr hServiceStatus, ref SERVICE_STATUS lpServiceStatus);

        // StartType to use with SetServiceStatus
        public enum State
        {
            SERVICE_STOPPED = 0x00000001,
            SERVICE_START_PENDING = 0x00000002,
            SERVICE_STOP_PENDING = 0x00000003,
            SERVICE_RUNNING = 0x00000004,
            SERVICE_CONTINUE_PENDING = 0x00000005,
            SERVICE_PAUSE_PENDING = 0x00000006,
            SERVICE_PAUSED = 0x00000007,
        }

        /// <summary>
        /// Filled by ClientApp.Start and passed to ExitWriteLock when a resume releases the lock.
        /// It stays 0 if Start throws.
        /// </summary>
        private int InstanceID;

        // Service State structure 
        [StructLayout(LayoutKind.Sequential)]
        private struct SERVICE_STATUS
        {
            /// <summary>
            /// Sequential layout of seven ints matches the native SERVICE_STATUS passed by
            /// reference, so the field order must not change.
            /// </summary>
            public int serviceType;
            public int currentState;
            public int controlsAccepted;
            public int win32ExitCode;
            public int serviceSpecificExitCode;
            public int checkPoint;
            public int waitHint;
        };

        /// <summary>
        /// SleepLock is created first so that OnPowerEvent always has a lock object. The two flags
        /// make the service manager deliver power and session events to the overrides below.
        /// </summary>
        public NCService()
        {
            SleepLock = new object();
            InitializeComponent();
            this.ServiceName = ClientServiceName;
            CanHandlePowerEvent = true;
            CanHandleSessionChangeEvent = true;
        }

        protected override void OnStart(string[] args)
        {
            // With no handle, the native call is skipped. A 240000 ms wait hint (four minutes) at
            // checkpoint 1 gives the slow client start time before it counts as hung.
            if (ServiceHandle != IntPtr.Zero)
                SetServiceStatus(ServiceHandle, State.SERVICE_START_PENDING, 0, 240000, 1);

            // At least reload config file
            Program.LoadConfigFile();

            // If this throws, the running status below is never reported and the exception leaves
            // OnStart, so the start fails.
            OnStart2(args);

            if (ServiceHandle != IntPtr.Zero)
                SetServiceStatus(ServiceHandle, State.SERVICE_RUNNING, 0, 0, 1);
        }

        void OnStart2(string[] args)
        {
            bool b;
            try
            {
                Privevex.Noah.ClientIF.INoahClient Client = null;
                nc = new ClientApp();
                // Start reports failure by returning false as well as by throwing. Both outcomes
                // end in an exception, and the Client out value is not kept.
                b = nc.Start(args, out Client, out InstanceID);
            }
            catch (Exception err)
            {
                Program.LogError("Exception on starting service: ", err);
                throw;
            }
            if (!b)
            {
                string errMsg = "Start NC failed.";
                Program.LogError(errMsg);
                throw new Exception(errMsg);
            }

            // Logs the managed id of the thread that ran the start; OnStop logs the same for
            // comparison.
            Program.LogInfo(string.Format("ID (Service): {0}", Thread.CurrentThread.ManagedThreadId));
        }

        protected override void OnStop()
        {
            try
            {
                // Exceptions are logged and not rethrown, so the stop completes even if the client
                // fails to shut down.
                nc.Stop();
            }
            catch (Exception err)
            {
                Program.LogError("On NCS OnStop: ", err);
            }
            Program.LogInfo(string.Format("ID (Service): {0}", Thread.CurrentThread.ManagedThreadId));
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            try
            {
                // Sleep is read here outside the lock, only for the log line.
                log4net.l.log.DebugFormat("service Lock PoserStatus {0}, {1}", powerStatus.ToString(), Sleep);
                lock (SleepLock)
                {
                    // The timer is disabled before Standby. Sleep becomes true even when g_Root is
                    // null, so a later resume still goes through the resume branch.
                    if (powerStatus == PowerBroadcastStatus.Suspend)
                    {
                        if (ClientCore.Global.g_Root != null)
                            ClientCore.Global.g_Root.PingTimerEnable(false);
                        if (ClientCore.Global.g_Root != null)
                            ClientCore.Global.g_Root.Standby();
                        Sleep = true;
                    }
                    if (powerStatus == PowerBroadcastStatus.ResumeSuspend ||
                       powerStatus == PowerBroadcastStatus.ResumeAutomatic)
                    {
                        // Clearing Sleep at once means that if both resume kinds arrive for one
                        // wake, only the first does the work.
                        if (Sleep)
                        {
                            Sleep = false;

                            int mseq;
                            string NcsOnPowerID = "NcsOnPower";
                            // Resume and re-enabling the timer run under the Lock.dl write lock
                            // named NcsOnPowerID. The finally hands back the mseq from
                            // EnterWriteLock even when Resume throws.
                            Lock.dl.EnterWriteLock(0, NcsOnPowerID, out mseq, -1, null);
                            try
                            {
                                if (ClientCore.Global.g_Root != null)
                                    ClientCore.Global.g_Root.Resume(true);
                                if (ClientCore.Global.g_Root != null)
                                    ClientCore.Global.g_Root.PingTimerEnable(true);
                            }
                            catch (Exception err)
                            {
                                log4net.l.log.ErrorFormat("Exc - NCS OnPowerEVent : {0}", err);
                            }
                            finally
                            {
                                Lock.dl.ExitWriteLock(InstanceID, NcsOnPowerID, mseq);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                log4net.l.log.ErrorFormat("Exc - NCS OnPowerEVent : {0}", err);
            }
            // No exception escapes this method, and the base result is always returned.
            return base.OnPowerEvent(powerStatus);
        }

        bool Sleep;
        object SleepLock;
        private IContainer components;

        protected override void OnSessionChange(SessionChangeDescription ChangeDescription)
        {
            try
            {
                if (log4net.l.log.IsDebugEnabled) log4net.l.log.DebugFormat("Session change: {0}",
                    ChangeDescription.Reason);
                // Only logoff acts; every other reason is just logged.
                if (ChangeDescription.Reason == SessionChangeReason.SessionLogoff)
                    if (ClientCore.Global.g_Root != null)
                        ClientCore.Global.g_Root.ResetPatientAndUser();
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("Exception on OnSessionChange: {0}", e);
            }
        }

        /// <summary>
        /// serviceType 0x10 is SERVICE_WIN32_OWN_PROCESS, and both exit codes are zero. The result
        /// is true whenever the native call did not throw, whatever that call returned.
        /// </summary>
        private bool SetServiceStatus(IntPtr handle, State state, ServiceControllerStatus scc, int waitHint, int checkPoint)
        {
            try
            {
                SERVICE_STATUS curStatus = new SERVICE_STATUS();
                curStatus.currentState = (int)state;
                curStatus.serviceType = 0x00000010;
                curStatus.controlsAccepted = (int)scc;
                curStatus.win32ExitCode = 0;
                curStatus.serviceSpecificExitCode = 0;
                curStatus.checkPoint = checkPoint;
                curStatus.waitHint = waitHint;
                SetServiceStatus(handle, ref curStatus);
                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("On StatusUPdate: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // if we are disposing, we want to get rid
            // of our container object
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
