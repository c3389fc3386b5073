/*
 * Loads the licence file through the loader, derives a status code from its secret and dates,
 * counts connected servers against the licence limit, and reloads the file when it changes on
 * disk. LoadLicenseFile runs the first load, starts a file watcher and a polling timer, and checks
 * the licence. The watcher only sets bReloadFlag; the timer later calls Check2ReLoad and
 * CheckLicense on a thread-pool thread. While a reload is pending or running, the running-licence
 * count is neither raised nor lowered.
 */
using System;
using CoreUtil;
using System.IO;
using NoahLib;
using NoahDataObjects;
using System.Globalization;
using System.Threading;
using NOAHErrorLib;

namespace NoahL
{
    /// <summary>
    /// Signature of the loader's initialize method; its argument says whether the caller is the
    /// server.
    /// </summary>
    public delegate void LoadLicenseHandler(bool noahSystem);

    public class LicenseManager
    {
        // The licence file the loader read last; a reload replaces it.
        private LicenseFile licenseFile { get { return Loader.LicenseFile; } }
        /// <summary>
        /// Created lazily by Instance as the server manager; the public constructor still allows
        /// other instances, such as one with noahSystem false.
        /// </summary>
        private static LicenseManager instance;
        private static readonly object instanceLock = new object();
        private FileSystemWatcher licenseFileWatcher;
        private Timer reloadTimer;
        /// <summary>
        /// Milliseconds between polls of bReloadFlag, also used as the timer's first delay.
        /// </summary>
        private const int ReloadCheckInterval = 5000;
        /// <summary>
        /// Connected servers; changed under runningLicensesMonitor and held at 0 or above.
        /// </summary>
        private int runningLicenses = 0;
        private readonly object runningLicensesMonitor = new object();
        private readonly bool noahSystem;  
        /// <summary>
        /// 99 until CheckLicense sets it to 0 (OK), 2 (blacklisted), 4 (suspicious) or 5 (no file).
        /// </summary>
        private int licenseStatus = 99;
        private object flaglockobj = new object();
        /// <summary>
        /// Set by the watcher when the file changes and cleared at the end of Check2ReLoad; while
        /// it is set, server counts are not changed.
        /// </summary>
        private bool bReloadFlag = false;
        /// <summary>
        /// True only while Check2ReLoad runs the loader, so a second reload started in the meantime
        /// is turned away.
        /// </summary>
        private bool bInReloadFlag = false;
        private DateTime LicenseLoadedTime;
        private object lockobj = new object();

        public delegate void NlogHandle(int logCode, int errorCode, string detailMsg, params object[] WriteLines);
        public delegate string TorreRexMessageHandle(int msgCode);
        public delegate void LicenseFileLoadedHandler(bool Succeeded, NOAHErrorType error);

        // The event.
        public event LicenseFileLoadedHandler LicenseFileLoaded;

        /// <summary>
        /// noahSystem true marks the server: it turns on the connected-server limit and selects the
        /// Server wording in the load message.
        /// </summary>
        public LicenseManager(bool noahSystem)
        {
            this.noahSystem = noahSystem;
        }

        /// <summary>
        /// The server's licence manager.
        /// </summary>
        public static LicenseManager Instance
        {
            get
            {
                // The lock makes concurrent first calls create only one instance.
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new LicenseManager(true);
                    return instance;
                }
            }
        }

        /// <summary>
        /// The loaded licence, with the e-mail and host name it was issued for.
        /// </summary>
        public LicenseFile LicenseInfo
        {
            get { return licenseFile; }
        }

        /// <summary>
        /// Loads and checks the licence file, then tells LicenseFileLoaded whether the licence holds;
        /// afterwards a change of the file reloads and rechecks it.
        /// </summary>
        public void LoadLicenseFile()
        {
            // These defaults report a licence error if any step below throws.
            bool succeeded = false;
            NOAHErrorType error = NOAHErrorType.LicenseError;
            try
            {
                // Must run first: the watcher takes its folder and file name from the loaded
                // licence's Path, and CheckLicense needs the loaded file.
                LicenseFileInitializeThread();
                LicenseLoadedTime = DateTime.Now;
                // With this order, a failed check still leaves the watcher running, so a corrected
                // file is reloaded later.
                WatchLicenseFile();
                CheckLicense();
                succeeded = true;
                error = NOAHErrorType.NoError;
            }
            catch (Exception ex)
            {
                NConsole.WriteLine("License check failed: " + ex.Message);
            }
            // Raised once per call with the outcome; with no subscriber, nothing is raised.
            LicenseFileLoaded?.Invoke(succeeded, error);
        }

        private void WatchLicenseFile()
        {
            string folder = Path.GetDirectoryName(licenseFile?.Path ?? "");
            // Runs only once: an existing watcher, a licence with no path, or a missing folder
            // leaves reloading off.
            if (licenseFileWatcher != null || string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;
            // Filters on the file name alone; LicenseFile_Changed also compares the full path.
            licenseFileWatcher = new FileSystemWatcher(folder, Path.GetFileName(licenseFile.Path));
            licenseFileWatcher.Changed += LicenseFile_Changed;
            licenseFileWatcher.Created += LicenseFile_Changed;
            licenseFileWatcher.EnableRaisingEvents = true;
            // Change events only set a flag and this timer does the reload, so several events
            // within one interval lead to a single reload.
            reloadTimer = new Timer(ReloadIfChanged, null, ReloadCheckInterval, ReloadCheckInterval);
        }

        private void ReloadIfChanged(object state)
        {
            // Nothing to do unless the watcher has flagged a change since the last reload.
            if (!bReloadFlag)
                return;
            Check2ReLoad();
            try
            {
                // Exceptions here only reach the console; LicenseFileLoaded is not raised for
                // reloads.
                CheckLicense();
            }
            catch (Exception ex)
            {
                NConsole.WriteLine("License check failed: " + ex.Message);
            }
        }

        public int LicenseStatus
        {
            get
            {
                return licenseStatus;
            }
        }

        private void SetLicenOK()
        {
            licenseStatus = 0;
        }

        private void SetLicenseBlacklisted()
        {
            this.licenseStatus = 2;
        }

        private void SetLicenseSuspicious(DateTime? LastDay)
        {
            this.licenseStatus = 4;

            if (LastDay.HasValue)
            {
                NConsole.WriteLine("If you extend maintenance-period incorrectly then the license will be blacklisted : " + LastDay.Value);
            }
            else
            {
                NConsole.WriteLine("License expired. Please extend maintenance-period.");
            }
        }

        private void CheckServerStatus()
        {
            if (noahSystem)
            {
                lock (runningLicensesMonitor)
                {
                    // The limit is the smaller of the licence count and
                    // Constant.MaximumRunningServers. With 3 licences and a maximum of 10, the
                    // limit is 3 and a fourth server throws with the word license. With 12
                    // licences, the limit is 10 and the message says servers.
                    if (runningLicenses > Math.Min(licenseFile.NumberLicense, Constant.MaximumRunningServers))
                    {
                        throw new Exception("License exceeded! Only " + Math.Min(licenseFile.NumberLicense, Constant.MaximumRunningServers) +
                            (licenseFile.NumberLicense > Constant.MaximumRunningServers ? " servers" : " license") +
                            " allowed. Current number of connected servers: " + runningLicenses + " servers. Please wait a while and try again. If this error persists then you may need to extend your license.");
                    }
                }
            }
        }

        public void Check2ReLoad()
        {
            // Looks up the suspect entry whose path is the configured licence path. When that
            // entry carries a LastModified other than MinValue, its LastModified and LastReadLine
            // are copied onto licenseFile and the entry is added to TmpSuspects before the reload.
            var tmpSuspiciousFile = licenseFile.Suspects.Find((x) => { return x.Path == NoahConfiguration.Instance().LicenseFilePath; });
            if (tmpSuspiciousFile.LastModified != DateTime.MinValue)
            {
                licenseFile.LastModified = tmpSuspiciousFile.LastModified;
                licenseFile.LastReadLine = tmpSuspiciousFile.LastReadLine;
                licenseFile.TmpSuspects.Add(tmpSuspiciousFile);

            }

            // ReloadIfChanged calls this only with the flag set; a direct call without the flag
            // logs a line and then just clears the flag.
            if (bReloadFlag == true)
            {
                if (bInReloadFlag == false)
                {
                    NConsole.WriteDebug("ReLoad Start :: In-Time(" + DateTime.Now.ToString() + ")");
                    bInReloadFlag = true;
                    Loader.LicenseFileInitialize(noahSystem);
                    LicenseLoadedTime = DateTime.Now;
                    bInReloadFlag = false;

                    NConsole.WriteDebug("ReLoad End :: Out-Time(" + DateTime.Now.ToString() + "), LicenseLoadedTime(" + LicenseLoadedTime.ToString() + "), Sub(" + (DateTime.Now - LicenseLoadedTime).ToString() + ")");
                }
                else
                {
                    NConsole.WriteDebug("Blocked Recheck!!" + " :: In-Time(" + DateTime.Now.ToString() + ")");
                }
            }
            else NConsole.WriteLine("Not Loaded Flag!");
            // Cleared whether or not a reload ran, which lets server counts change again.
            bReloadFlag = false;
        }

        private void LicenseFile_Changed(object sender, FileSystemEventArgs e)
        {
            // Events for other files in the folder are ignored; string Equals compares exactly and
            // is case-sensitive.
            if (!e.FullPath.Equals(licenseFile.Path)) return;

            if (bReloadFlag == false)
            {
                NConsole.WriteDebug("blReloadFlag" + bReloadFlag + "Can't ReLoad :: Now-Time(" + DateTime.Now.ToString() + "), LicenseLoadedTime(" + LicenseLoadedTime.ToString() + "), Sub(" + (DateTime.Now - LicenseLoadedTime).ToString() + ")");
            }

            bReloadFlag = true;
            NConsole.WriteDebug("blReloadFlag" + bReloadFlag + "Changed!");
        }

        private void LicenseFileInitializeThread()
        {
            // The lock stops two initial loads from running at once; without the License_Filename
            // setting, no load happens here.
            lock (lockobj)
            {
                if (NoahConfiguration.Instance().Property("License_Filename") == null)
                    return;

                string whoIs = (noahSystem) ? "Server" : "Studio";
                NConsole.WriteLine("License.lic file of " + whoIs + " is initializating...");
                // The loader runs synchronously on this thread through the delegate.
                LoadLicenseHandler handler = new LoadLicenseHandler(Loader.LicenseFileInitialize);
                handler.Invoke(noahSystem);
            }
        }

        public void GetLicenseInfo(out LicenseInfo licenseInfo)
        {
            string IntersectionList = "";
            // Each entry is followed by a semicolon, so entries a and b give "a;b;" and an empty
            // list gives an empty string.
            foreach (var x in licenseFile.IntersectionList)
                IntersectionList += x + ";";
            licenseInfo = new LicenseInfo(licenseFile.NumberLicense, runningLicenses, licenseFile.LastReadLine,
                                                licenseFile.Issuer, licenseFile.Issued, licenseFile.Expiration,
                                                licenseFile.Secret.Value, IntersectionList, licenseFile.FieldList);
        }

        public int GetLicenseType()
        {
            // The secret's value is returned as the licence type after conversion to int.
            return Convert.ToInt32(Convert.ChangeType(licenseFile.Secret.Value, typeof(int)));
        }

        /// <summary>
        /// Order matters: a missing file (status 5) is checked first, then a missing or blacklisted
        /// secret, then dates. Without a LastDay, an expired licence is suspicious.
        /// </summary>
        public void CheckLicense()
        {
            // A licence count of zero is treated like a missing file.
            if (licenseFile == null || licenseFile.NumberLicense == 0)
            {
                this.licenseStatus = 5;
                throw new FileNotFoundException("No License.lic (License File)");
            }
            if (licenseFile.Secret.HasValue == false || licenseFile.Secret.Value == 1)
            {
                SetLicenseBlacklisted();
                throw new Exception("License exceeded.");
            }

            // Only the first 8 characters of Expiration are read, as yyyyMMdd. Before that
            // date the license is OK; up to and including LastDay (or with no LastDay) it is
            // suspicious; after LastDay it is blacklisted.
            if (DateTime.Now < DateTime.ParseExact(licenseFile.Expiration.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture.DateTimeFormat)) //OK
            {
                SetLicenOK();
                // OK and suspicious licences still throw when too many servers are connected, and
                // the status set just before is kept.
                CheckServerStatus();
                return;
            }
            else if (licenseFile.LastDay == null || DateTime.Now <= licenseFile.LastDay) // Suspicious
            {
                SetLicenseSuspicious(licenseFile.LastDay);
                CheckServerStatus();
                return;
            }
            else // Blacklisted
            {
                SetLicenseBlacklisted();
                throw new Exception("License exceeded.");
            }
        }

             
        /// <summary>
        /// The count is left unchanged while a reload is pending or running, and a skipped
        /// increment is not made up later.
        /// </summary>
        public void IncrementNumberOfRunningLicenses()
        {
            lock (flaglockobj)
            {
                if (bReloadFlag == true || bInReloadFlag == true)
                {
                    NConsole.WriteLine("ServerCount Not Increment Cause Being Reloading");
                    return;
                }
            }
            lock (runningLicensesMonitor)
            {
                runningLicenses++;
                NConsole.WriteLine("Connected Servercount = " + runningLicenses.ToString());
            }
        }

        public void DecrementNumberOfRunningLicenses()
        {
            // A negative count is reset without decrementing; this check runs outside either lock.
            if (runningLicenses < 0)
            {
                runningLicenses = 0;
                return;
            }
            lock (flaglockobj)
            {
                if (bReloadFlag == true || bInReloadFlag == true)
                {
                    NConsole.WriteLine("ServerCount Not Decrement Cause Being Reloading");
                    return;
                }
            }
            lock (runningLicensesMonitor)
            {
                runningLicenses--;
                // Clamps at 0, so more disconnects than connects leave the count at 0 rather than
                // negative.
                if (runningLicenses < 0) runningLicenses = 0;
                NConsole.WriteLine("Connected Servercount = " + runningLicenses.ToString());
            }
        }

        /// <summary>
        /// Only repairs a negative count; it reserves no licence and checks no limit.
        /// </summary>
        public void ObtainLicense()
        {
            if (runningLicenses < 0)
            {
                runningLicenses = 0;
            }
        }
    }
}
