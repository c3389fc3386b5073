using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.ServiceProcess;
using NoahServerCore;
using NoahServerLib;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using PRIVEVEX.Noah.CommonUtil;
using Microsoft.Owin.Hosting;

namespace NoahServerService
{
    /// <summary>
    /// Hosts the data server: takes the single-instance mutex, starts the server core
    /// (ServerManager) and the REST listener, and stops both in Dispose.
    /// </summary>
    public class ServerHost : ServerHostBase
    {
        /// <summary>
        /// Read by Service.OnStart when a start fails, to tell a second instance apart from any
        /// other start error.
        /// </summary>
        public static bool MutexAquired = false;
        private static ushort portNumber;
        private static string baseAddress;
        private static IDisposable restAPIServer = null;

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public ServerHost(IntPtr hService) {

            if (log4net.LogManager.GetLogger(typeof(ServerHost)).IsDebugEnabled) {
                log4net.LogManager.GetLogger(typeof(ServerHost)).DebugFormat("Proxy Server Host");
            }

            Trace.WriteLine("Proxy Server Host");

            // A zero handle means console mode, so the mutex is skipped and several console hosts
            // can run side by side.
            if (hService != IntPtr.Zero) {
                // AcquireMutex throws rather than returning false when the mutex is held, so the
                // caller's catch sees this with MutexAquired still false.
                if (!AcquireMutex()) {
                    MutexAquired = false;

                    EventLog eventLog = EventLogger.NoahServerEventLog;
                    eventLog.WriteEntry("ServerHost: Failed to Acquire Mutex");

                    return;
                }
                else {
                    MutexAquired = true;
                }
            }

            Trace.WriteLine("Service Thread Start");


            // The core starts its managers only when the licence holds; a refused start is
            // reported like a held port below, after the core and the mutex are let go.
            CResult startupResult;
            ServerManager.Instance().GetStartupResult(out startupResult);
            if (!startupResult.Succeeded) {
                string errorMsg = string.Format("Server core did not start ({0}): {1}", startupResult.ErrorType, startupResult.Message);
                Trace.WriteLine(errorMsg);
                log4net.LogManager.GetLogger(typeof(ServerHost)).Error(errorMsg);
                EventLogger.NoahServerEventLog.WriteEntry(errorMsg, EventLogEntryType.Error);
                Dispose();

                throw new ApplicationException(errorMsg);
            }

            uint portNumber = ServerPrefs.RESTAPIHttpPort;
            // The REST listener only starts when the port is free; otherwise restAPIServer stays
            // null and the check below rejects the start. It listens on the server's bind address
            // (RemotingSettings.cfg, bindTo), else on every address.
            if (!Util.IsPortInUse(portNumber) )	
				{
                    restAPIServer = WebApp.Start<Startup>($"http://{ServerPrefs.ServerBindAddress ?? "+"}:{portNumber}");
					if (null == restAPIServer) throw new Exception($"Init on {portNumber} failed");
					log4net.l.log.Info($"PRIVEVEX RESTApi is listening on {portNumber}");
				}

            // Same port as above, read again; a held port ends the start with FileLoadException
            // after logging it to trace, log4net and the event log, and stopping the core.
            var httpApiPortNumber = NoahServerLib.ServerPrefs.RESTAPIHttpPort;
            if (null == restAPIServer && Util.IsPortInUse(httpApiPortNumber)) {
                string errorMsg = string.Format("Port number {0} is already in use. Cannot start server.", httpApiPortNumber);
                Trace.WriteLine(errorMsg);
                log4net.LogManager.GetLogger(typeof(ServerHost)).Info(errorMsg);
                EventLog aLog = EventLogger.NoahServerEventLog;
                aLog.WriteEntry(errorMsg);
                Dispose();

                throw new FileLoadException(errorMsg);
            }

            log4net.l.log.Info("noah server service started");
        }

        private static void DoWork() {
            System.Threading.Thread.Sleep(60000);
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public override void Dispose() {
            Trace.WriteLine("ServerHost Dispose");

            // The core is stopped before the REST server goes, and the base Dispose releases the
            // mutex last, so a new instance cannot start while this one still holds the port.
            ServerManager.Cleanup();

            restAPIServer?.Dispose();
            restAPIServer = null;

            base.Dispose();

            log4net.l.log.Info($"noah server service stopped");

        }

        private static void aquireMutexThread() {
            if (!ServerHostBase.AcquireMutex()) {
                return;
            }
        }
    }
}
