/*
 * Restarts the server service once a day when this is allowed. Run creates a System.Timers.Timer
 * only if the database settings turn on automatic restart. Each tick checks, in order: the
 * installation flag and registry entry, the restart time window, the registry switch, the gap to a
 * scheduled backup, unsent UUIDs and connected clients. It then either restarts the service or
 * moves the timer's next tick. ServerManager creates the restarter in Initialize and calls Stop
 * when it is disposed, which closes the timer.
 */
using NoahServerCore.OasCommunication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Microsoft.Win32;
using NoahLib;
using NoahServerLib;
using NoahServerCore.Properties;
using NoahServerPublic.Managers;

namespace NoahServerCore
{
    internal class NoahServerServiceRestarter
    {
        private readonly NoahDataInterfaces.INoahBackup _noahBackup;
        /// <summary>
        /// Null until Run finds automatic restart turned on, and null again after Stop. AutoReset
        /// keeps its default, so the timer keeps firing at whatever interval was set last.
        /// </summary>
        private Timer _timer;
        
        public NoahServerServiceRestarter(NoahDataInterfaces.INoahBackup noahBackup)
        {
            _noahBackup = noahBackup;
        }

        public void Run()
        {
            NoahDataObjects.DbSettings dbSettings = ServerManager.Instance().NoahEngineDataManager.GetAllDatabaseSettings();
            // Null settings count as automatic restart turned off: no timer is created, and Stop
            // then does nothing.
            if (dbSettings != null && dbSettings.AutomaticServerRestart)
            {
                LogHandler.LogInfo("NoahServerServiceRestarter");
                _timer = new Timer();
                _timer.Enabled = true;
                _timer.Elapsed += RestartServiceCheck;
                SetTimerInterval(_timer, Settings.Default.DefaultServiceRestartCheckInterval);
            }
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Close();
                _timer = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for every tick. Any exception is logged and the interval
        /// stays as it was, so the check runs again on the next tick. One example is
        /// Convert.ToInt32 failing on a non-numeric registry value.
        /// </summary>
        private void RestartServiceCheck(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (IsOasInstallation())
                {
                    if (IsCurrentTimeWithinValidRange())
                    {
                        if (IsRestartEnabled() && !RestartConflictsWithScheduledBackup())
                        {
                            var configFileHandler = new ConfigFileHandler();

                            if (configFileHandler.AreUnsentUuidsWaitingInFile())
                            {
                                LogHandler.LogWarning("NoahServerServiceRestarter: Restart will be attempted again at maximum daily restart time since there are unsent UUIDs waiting.");
                                // Moves the next tick to the restart time of day tomorrow: the
                                // time left until midnight plus the configured hours, minutes and
                                // seconds. Example: now 03:04 with restart time 03:00 gives 20:56
                                // plus 3:00, which is 23:56, so the next tick lands at 03:00 the
                                // next day.
                                SetTimerInterval(_timer, DateTime.Now.Date.AddDays(1).Subtract(DateTime.Now).Add(
                                    new TimeSpan(Settings.Default.DefaultServiceRestartTime.Hours, Settings.Default.DefaultServiceRestartTime.Minutes, Settings.Default.DefaultServiceRestartTime.Seconds)));
                                return;
                            }

                            // Any connected client whose type is below CommTest puts the check off
                            // by five minutes. The interval then stays at five minutes until
                            // another branch changes it.
                            var numberOfActivePatients = GetNumberOfActivePatients(ConnectionManager.Instance.ConnectedClients);
                            if (numberOfActivePatients == 0)
                            {
                                RestartService();
                            }
                            else
                            {
                                SetTimerInterval(_timer, TimeSpan.FromMinutes(5));
                            }
                        }
                    }
                }
                else
                {
                    // Without the installation flag and registry entry, the timer is stopped, and
                    // nothing in this class starts it again.
                    _timer.Stop();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogException("NoahServerServiceRestarter.RestartServiceCheck: ", ex);
            }
        }

        private void SetTimerInterval(System.Timers.Timer timer, TimeSpan interval)
        {
            // System.Timers.Timer rejects an interval of zero or less, so a zero or negative span
            // is clamped to one millisecond.
            timer.Interval = Math.Max(1, interval.TotalMilliseconds);
            LogHandler.LogDebug("Next timer interval: " + interval);
        }

        private bool RestartConflictsWithScheduledBackup()
        {
            var noahDataManager = ServerManager.Instance().NoahDataManager;
            var backupTime = noahDataManager.GetScheduledBackupTime();
            var restartTime = DateTime.Now.Date.Add(Settings.Default.DefaultServiceRestartTime);
            if (backupTime != null)
            {
                // Example: backup at 03:20 today, restart at 03:00, minimum 30 minutes. The
                // difference of 20 is below 30, so this tick skips the restart. The backup value
                // is a full date and time, so a backup on another day gives a large difference and
                // no conflict.
                var result = Math.Abs((backupTime - restartTime).Value.TotalMinutes) <
                             Settings.Default.MinimumTimeDifferenceBetweenBackupTimeAndRequestedRestartTimeMinutes;
                return result;
            }
            return false;
        }

        private bool IsCurrentTimeWithinValidRange()
        {
            var now = DateTime.Now;
            var restartTime = DateTime.Now.Date.Add(Settings.Default.DefaultServiceRestartTime);
            var difference = (now - restartTime).TotalMinutes;
            // The window runs from the restart time up to, but not including, ten minutes later.
            // With restart time 03:00, a tick at 03:07 gives 7 and passes. A tick at 02:59 gives
            // -1 and one at 03:10 gives 10, and both are rejected.
            if (difference >= 0 && difference < 10)
            {
                LogHandler.LogInfo("Requested restart time reached");
                return true;
            }

            LogHandler.LogDebug("Requested restart time not reached");
            return false;
        }

        private int GetNumberOfActivePatients(IEnumerable<ConnectedClientInfo> connectedClients)
        {
            // Depends on the declaration order of ConnectedClientType: only members whose value is
            // below CommTest are counted.
            return connectedClients.Count(connectedClient => connectedClient.ClientType < ConnectedClientType.CommTest);
        }

        internal static bool IsOasInstallation()
        {
            if (Settings.Default.IsOasInstalled)
            {
                // Needs both the setting and the presence of this value in the 32-bit HKLM
                // registry view. The value's content is never read.
                var shme = Get32BitHklmRegValue(@"SOFTWARE\Siemens\NOAH3", "SHMemPath");
                return shme != null;
            }

            return false;
        }

        private bool IsRestartEnabled()
        {
            var result = Get32BitHklmRegValue(@"SOFTWARE\Siemens\NOAH4", "ServerRestartEnabled");
            // A missing value counts as enabled. Otherwise only a value that converts to 1 turns
            // the restart on.
            return result == null || Convert.ToInt32(result) == 1;
        }

        private static object Get32BitHklmRegValue(string keyname, string valuename)
        {
            return RegistryWowAccess.GetRegistryValue(RegistryHive.LocalMachine, RegistryView.Registry32, keyname, valuename, null);
        }

        private void RestartService()
        {
            var noah = ServerManager.Instance();
            if (noah != null)
            {
                // Cleanup disposes the ServerManager singleton. Disposal stops and closes this
                // restarter's timer from inside its own Elapsed handler. Only after that is the
                // service controller run with "start" and the configured service name.
                ServerManager.Cleanup();
                var args = new[] { "start", Settings.Default.RestartService };
                NoahServerCore.SSF1Service.NoahServerServiceController.Run(args);
            }
        }
    }
}
