/*
 * Keeps one process-wide instance that drives the mobile-services inactivity timer.
 * StartInActivityTimer ignores calls within 30 seconds of the worker's last run; otherwise it
 * starts a pooled task that reads the timeout in minutes from DataProvider's mobile configuration
 * and arms or re-arms a shared System.Timers.Timer. When the timer fires, the handler throws the
 * timer away, marks the mobile configuration as timed out, saves it and notifies other parts of
 * the server. The next start then builds a new timer. All timer state is static and guarded by
 * InactivityTimerLock.
 */
using NoahDataObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using CoreUtil.Message;

namespace NoahServerCore.Mobile
{
    class MobileConfig
    {
        private readonly List<int> _httpsPorts;
        public List<int> httpsPorts { get { return _httpsPorts; } }
        #region InActivityTimer
        private static System.Timers.Timer _InActivityTimer;
        private static double InActivityTime;
        private static object InactivityTimerLock;
        private static DateTime LastCallOfStartActivityTimer;
        #endregion


        /// <summary>
        /// Volatile so that the unlocked first check in Instance sees a fully published object.
        /// </summary>
        static volatile MobileConfig instance;

        private static readonly object MobileConfigLock;

        static MobileConfig()
        {
            InactivityTimerLock = new object();
            LastCallOfStartActivityTimer = DateTime.MinValue;
            MobileConfigLock = new object();
        }

        /// <summary>
        /// Double-checked lazy creation. The outer check skips the lock once the instance exists,
        /// and the inner check under MobileConfigLock stops two threads that both saw null from
        /// creating two instances.
        /// </summary>
        internal static MobileConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (MobileConfigLock)
                    {
                        if (instance == null)
                        {
                            instance = new MobileConfig();
                        }
                    }
                }

                return instance;
            }
        }

        private MobileConfig()
        {
        }

        #region InActivityTimer Functions
        /// <summary>
        /// Reads the timeout as whole minutes. Null, empty or non-integer text gives 30 minutes,
        /// and otherwise the number is used as is: "15" gives 900000 ms and "0" gives
        /// TimeSpan.Zero.
        /// </summary>
        private static TimeSpan GetTimeSpan(string timeOut)
        {
            if (string.IsNullOrEmpty(timeOut))
                return TimeSpan.FromMinutes(30);

            int value;
            if (int.TryParse(timeOut, out value))
                return TimeSpan.FromMinutes(value);

            return TimeSpan.FromMinutes(30);
        }
        /// <summary>
        /// The 30-second window is measured from LastCallOfStartActivityTimer, which the worker
        /// writes when it runs. The lock covers only this check and the hand-off; the worker itself
        /// runs later on a pool thread.
        /// </summary>
        public void StartInActivityTimer()
        {
            lock (InactivityTimerLock)
            {
                DateTime date = DateTime.UtcNow;
                TimeSpan minUpdateInActivityTimer = new TimeSpan(0, 0, 30);
                if ((date.Subtract(LastCallOfStartActivityTimer).CompareTo(minUpdateInActivityTimer)) < 0)
                {
                    Program.trace(TraceLevel.INFO, "Got a call of StartActivityTimer from UpdateActivityTime");
                    return;
                }
                StartInActivityTimerFctEntry();
            }
        }

        /// <summary>
        /// The continuation only logs a faulted task, so an exception in the worker never reaches
        /// the caller.
        /// </summary>
        public void StartInActivityTimerFctEntry()
        {
            Task.Factory.StartNew(() => MobileConfig.Instance.StartInActivityTime2()).ContinueWith(
                previousAction =>
                {
                    if (previousAction.Status == TaskStatus.Faulted)
                    {
                        Program.trace(TraceLevel.ERROR, "Error in StartInActivityTimer");
                    }
                });
        }

        /// <summary>
        /// A missing StationConfig, MobileConfiguration or inactivityTimeout is logged and ends the
        /// method with the timer unchanged. The timer is created once, with AutoReset and no
        /// synchronizing object, so Elapsed runs on a pool thread. Later calls set Interval again,
        /// and on an enabled System.Timers.Timer that restarts the countdown, so each accepted call
        /// pushes the timeout back. Example: "30" sets 1800000 ms.
        /// </summary>
        private void StartInActivityTime2()
        {
            LastCallOfStartActivityTimer = DateTime.UtcNow;
            StationConfig sc = DataProvider.Instance.MobileServicesConfig;
            if (sc == null)
            {
                Program.trace(TraceLevel.ERROR, "StartInActivityTimer: StationConfig is empty");
                return;
            }
            MobileConfiguration mc = sc.MobileConfiguration;
            if (mc == null)
            {
                Program.trace(TraceLevel.ERROR, "StartInActivityTimer: MobileConfiguration is empty");
                return;
            }
            string val = mc.inactivityTimeout;
            if (string.IsNullOrEmpty(val))
            {
                Program.trace(TraceLevel.ERROR, "StartInActivityTimer: InactivityTimeout is empty");
                return;
            }
            TimeSpan ts = GetTimeSpan(val);
            // A zero timeout stores a fixed large interval and returns early, without arming the
            // timer here.
            if (ts == TimeSpan.Zero)
            {
                Program.trace(TraceLevel.INFO, "StartInActivityTimer: Configuration has set the timeout to zero. Timer will be elapsed after 5 years.");
                InActivityTime = 158867000000;
                return;
            }
            InActivityTime = ts.TotalMilliseconds;
            if (_InActivityTimer == null)
            {
                Program.trace(TraceLevel.INFO, "Start InActivityTimer with: " + InActivityTime + " Millisec.");
                _InActivityTimer = new System.Timers.Timer();
                _InActivityTimer.AutoReset = true;
                _InActivityTimer.SynchronizingObject = null;
                _InActivityTimer.Interval = InActivityTime;
                _InActivityTimer.Elapsed += InActivityTimer_Elapsed;
            }
            LastCallOfStartActivityTimer = DateTime.UtcNow;
            _InActivityTimer.Interval = InActivityTime;
            _InActivityTimer.Enabled = true;
        }

        /// <summary>
        /// Takes the same lock as StartInActivityTimer. It disables, closes and nulls the timer
        /// first so that the next start builds a fresh one. It then sets MOBILSVCTIMEOUT, saves the
        /// state with writeConfig, resends room status, runs a state check and starts the cloud
        /// action trigger on a background task.
        /// </summary>
        private static void InActivityTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (InactivityTimerLock)
            {
                if (_InActivityTimer != null)
                {
                    _InActivityTimer.Enabled = false;
                    _InActivityTimer.Close();
                }
                _InActivityTimer = null;
                DataProvider.Instance.MobileServicesConfig.MobileConfigState = MobileSvcConfigState.MOBILSVCTIMEOUT;
                DataProvider.Instance.writeConfig();
                Provisioning.resendMobileRoomStatus();
                StateCheck stateCheck = new StateCheck();
                stateCheck.checkState();
                Task.Factory.StartNew(() => PubServerControlEx.triggerCloudActionArrayNTime());
                Program.trace(TraceLevel.INFO, "MobileServicesConfigState set to " + DataProvider.Instance.MobileServicesConfig.MobileConfigState + " after inactivity timeout");
            }
        }
        #endregion
    }

}
