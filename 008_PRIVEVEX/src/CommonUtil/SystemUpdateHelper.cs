/*
 * Manages the schema package (Schemas.zip) for the services. A singleton polls for a newer
 * external copy of the package, reads version numbers from that copy and from a copy embedded in
 * the assembly, hands the package bytes to callers and unpacks its entries into the executable
 * folder. The constructor starts a background loop. While an XML file location is configured, the
 * loop runs a timer until the package's write time passes the last time seen, then re-reads the
 * embedded version and raises SystemUpdateEventHandler. The version lookups cache their results
 * and serialize on _locker; because Monitor locks re-enter, nested calls don't deadlock. An
 * external package is returned only when it carries a PayLoad.json, and, if a database server is
 * configured, the payload must also pass database and local-key checks.
 */
using com.galtelix.comanche.messages;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using Noah.AppSecurityLib;

namespace CommonUtil
{
    /// <summary>
    /// Provides auto-update functions for the Noah services to access
    /// system level configuration files through the Noah interface.
    /// 
    /// The system update file is a .zip file providing the following
    /// structure:
    ///     Schemas.zip
    ///         \Schemas
    ///             \XMLTemplates
    ///             \XSDs
    ///             \WPDTable_All.txt
    ///         \DataPlugIn
    ///             \CreateActions.sql
    ///     \SystemUpdate\<VersionNumber>\
    ///         Schemas.zip
    /// 
    /// The GetCurrentMaxVersion() function can be used to look for/retrieve
    /// a version number to determine if an update is needed.  Note that the 
    /// version numbers are positive values, and an increasing integer value.
    /// The preferred system update location is to write the .zip file to
    /// the "\SystemUpdate\<VersionNumber>\" as shown above.  The integer values
    /// of multiple folders are used to determine the:
    ///  - version number (high) and
    ///  - file name.
    /// </summary>
    public sealed partial class SystemUpdateHelper
    {
        /*
            Schemas.zip
                \Schemas
                    \XMLTemplates
                    \XSDs
                    \WPDTable_All.txt
                \DataPlugIn
                    \CreateActions.sql
             
            .\SystemUpdate\1\Schemas.zip
            .\SystemUpdate\2\Schemas.zip
         */
        /// <summary>
        /// Delegate handling code for the SystemUpdate event.
        /// </summary>
        public event EventHandler<EventArgs> SystemUpdateEventHandler = (a, e) => { };
        /// <summary>
        /// ProgramDataFolder plus "Schemas" with a trailing backslash, so UpdateSchemaDir can
        /// append names such as "Schemas2\" directly. Example: ProgramDataFolder C:\Data gives
        /// C:\Data\Schemas\.
        /// </summary>
        private readonly string _schemaAccess;
        /// <summary>
        /// Output root for unpacked package entries. Every install path is checked against it with
        /// IsWithinFolder before a file is written.
        /// </summary>
        private readonly string _schemaFolder;
        /// <summary>
        /// Serializes version caching, package reads and installs. Monitor locks re-enter, so the
        /// methods here can call one another while already holding it.
        /// </summary>
        private readonly object _locker;
        /// <summary>
        /// Manifest resource name of the embedded package. GetFileFromEmbeddedResource returns null
        /// while this is null.
        /// </summary>
        private readonly string FullEmbeddedResouceName;
        /// <summary>
        /// UTC write time of the newest package seen. It starts at construction time, so the
        /// watcher only reports a package written after the helper starts. The timer callback and
        /// GetFileFromExternalSystemUpdate update it, and it is passed by ref to the
        /// SystemUpdateChange overload.
        /// </summary>
        private DateTime _lastSystemUpdateTime;

        /// <summary>
        /// Singleton get pattern
        /// </summary>
        private static readonly Lazy<SystemUpdateHelper> _instance = new Lazy<SystemUpdateHelper>(() => { return new SystemUpdateHelper(); });
        /// <summary>
        /// Singleton get
        /// </summary>
        public static SystemUpdateHelper Instance => _instance.Value;

        /// <summary>
        /// Constructor for this class for Auto Update Monitoring.  This will
        /// start the system to watch for system-update files.
        /// </summary>
        private SystemUpdateHelper()
        {
            // Field setup and the watcher start run under a lock on the Lazy object. Lazy<T> in
            // its default thread-safe mode already runs this factory only once.
            lock (_instance)
            {
                _locker = new object();
                _schemaAccess = Path.Combine(GlobalAppPreferences.Instance.ProgramDataFolder, "Schemas") + "\\";
                _schemaFolder = AppDomain.CurrentDomain.BaseDirectory;   // Typically Engine Executable Work Folder
                _lastSystemUpdateTime = DateTime.UtcNow;
                // Started last, so the background loop sees every field already set.
                StartSystemUpdateWatcher();
            }
        }

        /// <summary>
        /// Initializes the system update file folder to monitor and starts file monitoring.
        /// 
        /// The location is the folder with the convention of the base folder before the
        /// version folder.  Ex.  The file named:
        ///     D:\SystemUpdate\2\Schemas.zip
        /// 
        /// The base folder is determined in the Registry to the Engine and IM Services
        /// and both have the same version.  If the file is held in the Engine folder then
        /// the registry value is overridden with the Engine version.
        /// </summary>
        private void StartSystemUpdateWatcher()
        {
            // The outer loop runs for the process lifetime. With no XmlFileLocation, it waits for
            // any running poll task to finish and then sleeps for 30 seconds. With a location, it
            // starts a poll task if none is running and awaits its result. The lambda is async, so
            // this Task's own work ends at the first await: t completes then, and its
            // continuations run then rather than when the loop stops.
            Task t = new Task(async () =>
            {
                // Holds the running poll task between passes of the loop; null means no poll task
                // is running.
                Task<bool> timerTask = null;

                while (true)
                {
                    /* Changed to polled system as file-watchers weren't working in all scenarios.
                        IAApi: Client Configured within same IIS Site as Central DB.
                        Web App: Central DB remoted from IIS Site.
                     */
                    if (string.IsNullOrWhiteSpace(GlobalAppPreferences.Instance.XmlFileLocation))
                    {
                        // The location was cleared, so wait for the poll task to finish. Its timer
                        // callback also sees the empty location and completes the task with true.
                        if (timerTask != null)
                        {
                            await timerTask;
                            timerTask = null;
                        }
                        // IA REST API is in the same IIS Site as Central DB so don't have a setting to grab.
                        await Delay(TimeSpan.FromSeconds(30));
                    }
                    else
                    {
                        if (timerTask == null)
                        {
                            Console.WriteLine("Starting task");
                            // The poll task blocks a thread-pool thread on tcs.Task.Result until
                            // the timer callback completes it. The result is true when
                            // XmlFileLocation becomes empty and false when a newer package is
                            // found.
                            timerTask = new Task<bool>(() =>
                            {
                                bool stopped = false;
                                // _timerInterval sets the period. System.Timers.Timer repeats by
                                // default (AutoReset is true), so Elapsed keeps firing every
                                // interval until the timer is disposed.
                                using (var timer = new Timer(_timerInterval.TotalMilliseconds))
                                {
                                    var tcs = new TaskCompletionSource<bool>();

                                    timer.Elapsed += (obj, args) =>
                                    {
                                        // The location was cleared, so polling stops. The outer
                                        // loop then takes the 30-second sleep branch.
                                        if (string.IsNullOrWhiteSpace(GlobalAppPreferences.Instance.XmlFileLocation))
                                        {
                                            stopped = true;
                                            tcs.TrySetResult(true);
                                        }
                                        else
                                        {
                                            // Checks _systemUpdateFileName as given first, then
                                            // the same name appended to XmlFileLocation. The two
                                            // strings are concatenated, not combined, so the
                                            // location needs its own trailing separator. Example:
                                            // location D:\Share\ and a name such as Schemas.zip
                                            // give D:\Share\Schemas.zip.
                                            FileInfo fInfo = new FileInfo(_systemUpdateFileName);
                                            bool hasChangeOccurred = false;

                                            // Only a write time later than the last one seen
                                            // counts. Storing it here keeps the same file from
                                            // being reported twice.
                                            if (fInfo.Exists && fInfo.LastWriteTimeUtc > _lastSystemUpdateTime)                                            
                                            {
                                                hasChangeOccurred = true;
                                                _lastSystemUpdateTime = fInfo.LastWriteTimeUtc;
                                            }
                                            else
                                            {
                                                fInfo = new FileInfo(GlobalAppPreferences.Instance.XmlFileLocation + _systemUpdateFileName);
                                                if (fInfo.Exists && fInfo.LastWriteTimeUtc > _lastSystemUpdateTime)
                                                {
                                                    hasChangeOccurred = true;
                                                    _lastSystemUpdateTime = fInfo.LastWriteTimeUtc;
                                                }
                                            }

                                            if (hasChangeOccurred)
                                            {
                                                // Disposing the timer stops further Elapsed events
                                                // before the result is set.
                                                timer.Dispose();
                                                Console.WriteLine("Timer disposed");
                                                // The result is false when a change is detected, so
                                                // the restart branch below runs only when the result
                                                // is false.
                                                tcs.TrySetResult(false);                                                
                                            }
                                        }
                                    };
                                    // Elapsed first fires one interval after Start, so a change is
                                    // noticed at most one interval after it happens.
                                    timer.Start();
                                    var task2 = tcs.Task;
                                    // Blocks until the callback sets the result. The using block
                                    // then disposes the timer.
                                    return task2.Result;
                                }                                    
                            });
                            timerTask.Start();
                        }
                        // The task is cleared after every result, so the next pass of the loop
                        // starts a fresh timer task.
                        bool restart = await timerTask;
                        timerTask = null;
                        if (restart == false)
                        {
                            Console.WriteLine("Restarting");
                            // On a change, re-reads the embedded package version (the returned
                            // number is discarded), then notifies subscribers with the local
                            // package name and Added. Handlers run on this background thread.
                            SchemaFilesFromResourceVersion();
                            SystemUpdateEventHandler?.Invoke(this, new SystemUpdateEventArgs() { FullPath = _systemUpdateFileName, Change = SystemUpdateChangeEvent.Added });
                        }
                    }
                }
            });

            // The continuation chain logs when t finishes. Because t's body is async, that happens
            // at the loop's first await, and the later links run right after, each printing a
            // line.
            t.ContinueWith(Forever)
                  .ContinueWith(_ => Forever2())
                  .ContinueWith(_ => Forever3())
                  .ContinueWith(_ => Forever4());
            t.Start();
        }

        private void Forever(Task prevTask)
        {
            Console.WriteLine("Theathead {0} finished.", prevTask.Id);
        }

        /// <summary>
        /// Forever2 to Forever4 only print a line. The chain ignores their return value of 42.
        /// </summary>
        private int Forever2()
        {
            Console.WriteLine("Some additional work");
            return 42;
        }

        private int Forever3()
        {
            Console.WriteLine("And some more additional work");
            return 42;
        }

        private int Forever4()
        {
            Console.WriteLine("Forever is over");
            return 42;
        }

        /// <summary>
        /// Responsible for calling the services to process the returned
        /// pending system update file and update the destinations.
        /// </summary>
        internal void PerformRequiredUpdate()
        { 
            // Acts only when an XML file location is configured and no local package exists yet.
            // An existing local file is never replaced here.
            if (string.IsNullOrWhiteSpace(GlobalAppPreferences.Instance.XmlFileLocation) == false)
            {
                if (File.Exists(_systemUpdateFileName) == false)
                {   // The current executable folder version doesn't exist (yet)
                    try
                    {
                        // Copy the \SystemUpdate\Version\Schemas.zip file to the Executable folder system update location
                        IntegrationAdaptor.LogManager.WriteLogMessage("Copy Schemas.zip to: " + _systemUpdateFileName);
                        // Copies from XmlFileLocation plus the name to the local name.
                        // CopySystemUpdateFileIfNewer catches its own copy errors, so this catch
                        // mostly sees errors raised before its try block.
                        CopySystemUpdateFileIfNewer(GlobalAppPreferences.Instance.XmlFileLocation + _systemUpdateFileName, _systemUpdateFileName);                        
                    }
                    catch (Exception e)
                    {
                        IntegrationAdaptor.LogManager.WriteLogMessage("Unable to copy the Schemas.zip file from the SystemUpdate version folder to the installation folder." + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Copies unless the destination exists and is either newer than the source or the same
        /// length. It returns true also when File.Copy throws, after logging the error. Example:
        /// destination 10 KB and older, source 12 KB, so the file is copied. Destination 10 KB and
        /// older, source 10 KB, so the method returns false with no copy.
        /// </summary>
        private bool CopySystemUpdateFileIfNewer(string sourceFile, string destinationFile)
        {
            FileInfo destInfo = new FileInfo(destinationFile);
            FileInfo sourceInfo = new FileInfo(sourceFile);
            try
            {
                if (destInfo.Exists && destInfo.LastWriteTimeUtc > sourceInfo.LastWriteTimeUtc)
                    return false;
                // Equal length is taken to mean the same content, even when the source is newer.
                if (destInfo.Exists && destInfo.Length == sourceInfo.Length)
                    return false;
                // Overwrite is allowed, so an older local package is replaced in place.
                File.Copy(sourceFile, destinationFile, true);    // WritePlan and Schemas Files
            }
            catch (Exception e)
            {
                IntegrationAdaptor.LogManager.WriteLogMessage("Unable to copy the Schemas.zip file from the SystemUpdate version folder to the installation folder." + e.Message);
            }

            return true;
        }

        internal void ExtractAndInstallSchemaFiles()
        {
        }

        /// <summary>
        /// Handles the File Changed event under the executable folder for the Schemas.zip file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemUpdateChange(object sender, FileSystemEventArgs e)
        {
            // Has a FileSystemWatcher handler signature. Only a Changed event refreshes the
            // embedded version and raises the event, and it reports the local package name rather
            // than e.FullPath.
            WatcherChangeTypes wct = e.ChangeType;
            Console.WriteLine("File: " + e.FullPath + " " + e.ChangeType);

            IntegrationAdaptor.LogManager.WriteLogMessage("Occurs when a file or directory in the specified Path is created, or renamed. - wct=" + wct +
                ", path=" + e.FullPath +
                ", Name=" + e.Name);

            if (wct == WatcherChangeTypes.Changed)
            {
                SchemaFilesFromResourceVersion();
                SystemUpdateEventHandler?.Invoke(this, new SystemUpdateEventArgs() { FullPath = _systemUpdateFileName, Change = SystemUpdateChangeEvent.Added });
            }
        }

        /// <summary>
        /// Similar to Get Current Max Version in IntegrationAdapter.cs
        /// </summary>
        /// <param name="isExternalVersion"></param>
        /// <param name="version"></param>
        public void GetCurrentMaxVersion(out bool isExternalVersion, out int version)
        {
            // If the local package is missing, falls back to the copy under XmlFileLocation and
            // copies it locally first. It returns 0 and false only when neither exists. Otherwise
            // the external version is compared with the embedded one, and a tie goes to the
            // embedded one. Example: file 5 and resource 3 give 5 and true; both 4 give 4 and
            // false.
            lock (_locker)
            {
                FileInfo fInfo = new FileInfo(_systemUpdateFileName);
                if (fInfo.Exists == false)
                {   // Is there a later version of it in the System Update or the WritePlan folders?
                    fInfo = new FileInfo(GlobalAppPreferences.Instance.XmlFileLocation + _systemUpdateFileName);
                    if (fInfo.Exists == false)
                    {
                        version = 0;
                        isExternalVersion = false;
                        return;
                    }

                    // Copy the later file to the working directory to easy pickup
                    CopySystemUpdateFileIfNewer(fInfo.FullName, _systemUpdateFileName);
                }
                // Both values are cached. Each helper re-reads its package only when its cache is
                // -1 or the SystemUpdateChange overload reports a change.
                int fileV = GetVersionFromFileSystemUpdateFile();
                int resV = GetVersionFromResourceSystemUpdateFile();
                if (fileV > resV)
                {
                    version = fileV;
                    isExternalVersion = true;
                }
                else
                {
                    version = resV;
                    isExternalVersion = false;
                }
            }
        }

        /// <summary>
        /// Return the current highest version for the system update file.
        /// </summary>
        /// <returns>System.Int16 containing the current high system update file version.</returns>
        public int GetCurrentMaxVersion()
        {
            // Same lookup as the out overload, but it returns only the larger of the two versions,
            // or 0 when no package exists.
            lock (_locker)
            {
                FileInfo fInfo = new FileInfo(_systemUpdateFileName);
                if (fInfo.Exists == false)
                {   // Is there a later version of it in the System Update or the WritePlan folders?
                    fInfo = new FileInfo(GlobalAppPreferences.Instance.XmlFileLocation + _systemUpdateFileName);
                    if (fInfo.Exists == false)
                        return 0;

                    // Copy the later file to the working directory to easy pickup
                    CopySystemUpdateFileIfNewer(fInfo.FullName, _systemUpdateFileName);
                }
                int fileV = GetVersionFromFileSystemUpdateFile();
                int resV = GetVersionFromResourceSystemUpdateFile();
                return fileV > resV ? fileV : resV;
            }
        }

        /// <summary>
        /// Returns the embedded version in the build merged into the Engine System Update
        /// folder.
        /// </summary>
        /// <returns></returns>
        public int GetVersionFromEmbeddedSystemUpdate()
        {
            return GetVersionFromResourceSystemUpdateFile();
        }

        /// <summary>
        /// Gets the Schema version from the External file.  If no external file then returns 0.
        /// </summary>
        /// <returns></returns>
        public int GetCurrentExternalVersion()
        {
            return GetVersionFromFileSystemUpdateFile();
        }

        /// <summary>
        /// Similar to Get New External Version in IntegrationAdapter.cs
        /// </summary>
        /// <returns></returns>
        public int GetNewExternalVersion()
        {
            try
            {
                // The argument only appears in log text inside GetFileFromExternalSystemUpdate.
                // The same package file is read whatever name is passed.
                byte[] file = GetFileFromExternalSystemUpdate("Schemas.Zip");
                if (file == null)
                    return 0;

                using (var zipStream = new MemoryStream(file))
                {
                    using (var zipFile = new ZipFile(zipStream))
                    {
                        byte[] zipEntryData = null;
                        foreach (ZipEntry entry in zipFile)
                        {
                            // Entry names are compared with a fixed path that starts with a
                            // backslash, ignoring case. The first match is extracted.
                            if (entry.Name.Equals("\\Dataplugin\\Version.txt", StringComparison.OrdinalIgnoreCase) == false)
                                continue;
                            zipEntryData = ExtractFileFromZip(zipFile, entry.Name);
                            break;
                        }
                        // If no entry matched, zipEntryData is null and GetVersionInfo returns 0.
                        // Any exception along the way is logged and also gives 0.
                        return GetVersionInfo(zipEntryData);
                    }
                }
            }
            catch (Exception e)
            {
                IntegrationAdaptor.LogManager.WriteLogMessage("Unable to get new external version out to Schemas. " + e.Message, e);
                return 0;
            }
        }

        /// <summary>
        /// Responsible for handling request for the System Update File.
        /// </summary>
        /// <returns>A byte[] containing the system update file for distribution.</returns>
        public byte[] GetSystemUpdateFile(int minimumVersion)
        {
            // Returns null when nothing newer than minimumVersion exists. Example: max 4 with
            // minimum 4 gives null; with minimum 3, the package bytes are read.
            if (GetCurrentMaxVersion() <= minimumVersion)
                return null;
            lock (_locker)
            {
                FileInfo fInfo = new FileInfo(_systemUpdateFileName);
                // Runs only when a local package exists. The validated external package is
                // preferred; the fallback returns the entry named Schemas.Zip inside the embedded
                // package, not the embedded package itself.
                if (fInfo.Exists)
                {
                    byte[] file = GetFileFromExternalSystemUpdate("Schemas.Zip");
                    if (file != null)
                        return file;
                    file = GetFileFromEmbeddedResource("Schemas.Zip");
                    if (file != null)
                        return file;
                }
            }
            // An empty array, not null, means a newer version was reported but no bytes could be
            // read. Callers can tell this apart from the null "up to date" result.
            return new byte[] { };
        }

        /// <summary>
        /// Responsible for handling request to upload a new system update file.  This will extract the files in the file and
        /// move them to the approriate directories on this system.
        /// </summary>
        /// <param name="fileData">A byte[] containing the System Update file to be put in place on this system.</param>
        public void PutSystemUpdateFile(byte[] fileData)
        {
            // Place the new file in the appropriate directory
            lock (_locker)
            {
                // Picks one target: the local package if it exists, otherwise the copy under
                // XmlFileLocation if that exists, otherwise the path VersionPath reports. Before
                // overwriting, Hidden is cleared on the checked file, because File.WriteAllBytes
                // cannot overwrite a hidden file.
                FileInfo fInfo = new FileInfo(_systemUpdateFileName);
                if (fInfo.Exists == false)
                {   // Is there a later version of it in the System Update or the WritePlan folders?  Pickup the later directly to this folder.
                    fInfo = new FileInfo(GlobalAppPreferences.Instance.XmlFileLocation + _systemUpdateFileName);
                    if (fInfo.Exists == false)
                    {   // Put the new folder in the location specified in the config file.
                        // VersionPath decides the target when neither copy exists.
                        // getPathSystemUpdateLocation is called before the file name is read from
                        // it.
                        VersionPath versionPath = new VersionPath();
                        versionPath.getPathSystemUpdateLocation();
                        if (File.Exists(versionPath.getPathFileName()) == true)
                            File.SetAttributes(versionPath.getPathFileName(), File.GetAttributes(versionPath.getPathFileName()) & ~FileAttributes.Hidden);
                        File.WriteAllBytes(versionPath.getPathFileName(), fileData);    // Since this bypasses system update, make it available appropriately.
                    }
                    else
                    {
                        if (File.Exists(_systemUpdateFileName) == true)
                            File.SetAttributes(_systemUpdateFileName, File.GetAttributes(_systemUpdateFileName) & ~FileAttributes.Hidden);
                        // Writes over the copy under XmlFileLocation. Later reads copy it to the
                        // local name through CopySystemUpdateFileIfNewer.
                        File.WriteAllBytes(fInfo.FullName, fileData);
                    }
                }
                else
                {
                    if (File.Exists(_systemUpdateFileName) == true)
                        File.SetAttributes(_systemUpdateFileName, File.GetAttributes(_systemUpdateFileName) & ~FileAttributes.Hidden);
                    // Writes over the local package. Its new write time lets the polling watcher
                    // report it as a change.
                    File.WriteAllBytes(_systemUpdateFileName, fileData);
                }
            }
        }

        /// <summary>
        /// Completes a task after one interval without blocking a thread. AutoReset false makes the
        /// timer fire once, and the handler disposes it. The variable is declared before it is
        /// assigned so the lambda can refer to it.
        /// </summary>
        private static Task Delay(TimeSpan delay)
        {
            var tcs = new TaskCompletionSource<bool>();
            Timer timer = null;
            timer = new Timer(delay.TotalMilliseconds)
            {
                AutoReset = false
            };
            timer.Elapsed += (obj, args) =>
            {
                timer.Dispose();
                tcs.TrySetResult(true);
            };
            timer.Start();
            return tcs.Task;
        }

        /// <summary>
        /// Returns the whole external package, first copying it from XmlFileLocation to the local
        /// name if there is no local copy. The package must contain a PayLoad.json that parses into
        /// a Payload. When DBServerName and DBDatabaseName are both set, the payload's Guid must
        /// also match the stored value and its NoahVersion must equal the decrypted local key. Any
        /// failed check or exception returns null.
        /// </summary>
        internal byte[] GetFileFromExternalSystemUpdate(string file)
        {
            lock (_locker)
            {
                FileStream stream = null;
                try
                {   // Check here if there is a pending external system update version
                    FileInfo fInfo = new FileInfo(_systemUpdateFileName);
                    if (fInfo.Exists == false)
                    {   // If not in our executable folder, can there be one available in the SQL Directory Service?
                        fInfo = new FileInfo(GlobalAppPreferences.Instance.XmlFileLocation + _systemUpdateFileName);
                        if (fInfo.Exists == false)
                        {
                            return null;
                        }
                        // So we got one from the SQL Directory Service... Let's move it over locally to this file folder.
                        CopySystemUpdateFileIfNewer(fInfo.FullName, _systemUpdateFileName);

                        // Re-checks after the copy, since the copy can fail without throwing.
                        // Recording the copy's write time keeps the watcher from reporting this
                        // same file as a new change.
                        fInfo = new FileInfo(_systemUpdateFileName);
                        if (fInfo.Exists == false)
                        { 
                            return null;
                        }
                        _lastSystemUpdateTime = fInfo.LastWriteTimeUtc;
                    }

                    BinaryReader reader;
                    using (stream = new FileStream(_systemUpdateFileName, FileMode.Open))
                    {
                        stream.Position = 0;
                        reader = new BinaryReader(stream);
                        // The raw package bytes go into Job.ssqData before any check runs. The
                        // embedded-resource and install paths also write this shared field.
                        Job.ssqData = reader.ReadBytes((int)stream.Length);
                        Payload systemUpdatePayLoad = null;

                        using (var zipStream = new MemoryStream(Job.ssqData))
                        using (var zipFile = new ZipFile(zipStream))
                        {
                            byte[] zipEntryData = null;
                            // Finds the entry named \DataPlugIn\PayLoad.json, ignoring case. The
                            // JSON itself is fetched through UtilityHelper.QueryZipFile using only
                            // the file name; zipEntryData just marks that the entry was found.
                            foreach (ZipEntry entry in zipFile)
                            {
                                if (entry.Name.Equals("\\DataPlugIn\\PayLoad.json", StringComparison.OrdinalIgnoreCase) == false)
                                    continue;
                                zipEntryData = ExtractFileFromZip(zipFile, entry.Name);
                                var json = CommonUtil.UtilityHelper.QueryZipFile(zipFile, "PayLoad.json");
                                if (json != null)
                                    systemUpdatePayLoad = JsonConvert.DeserializeObject<Payload>(json);

                                break;
                            }

                            // A package without the payload entry is rejected.
                            if (zipEntryData == null)
                                return null;
                            // Every payload, the default server's (AIMXMLDEFAULT) too, must match
                            // the stored Guid and the decrypted key before the package is returned;
                            // a package without a readable payload is rejected.
                            if (systemUpdatePayLoad != null)
                            {
                                if (string.IsNullOrWhiteSpace(GlobalAppPreferences.Instance.DBServerName) == false &&
                                    string.IsNullOrWhiteSpace(GlobalAppPreferences.Instance.DBDatabaseName) == false)
                                {
                                    RemoteConnectionHelper ch = new RemoteConnectionHelper(new SqlFullConnectionInformation(GlobalAppPreferences.Instance.DBServerName, GlobalAppPreferences.Instance.DBDatabaseName, true), "PayloadValidation");
                                    // Queries the stored procedure with name "Guid" and the
                                    // package Guid as the value. The first column of the first row
                                    // must equal the Guid, ignoring case; no rows counts as a
                                    // mismatch. A non-string value makes guidValue null, and the
                                    // Equals call then throws, which the outer catch turns into
                                    // null.
                                    SqlParameter[] parameters = { new SqlParameter("@p_Name", "Guid"), new SqlParameter("@p_Value", systemUpdatePayLoad.Guid) };
                                    DataTable dt = ch.QueryIntegrationAdapterDataTable("spGetServerPayload500", parameters);
                                    bool guidMatched = false;
                                    if (dt != null && dt.Rows != null && dt.Rows.Count != 0)
                                    {
                                        string guidValue = dt.Rows[0][0] as string;
                                        if (guidValue.Equals(systemUpdatePayLoad.Guid, StringComparison.OrdinalIgnoreCase))
                                        {
                                            guidMatched = true;
                                        }
                                    }
                                    if (guidMatched == false)
                                    {
                                        IntegrationAdaptor.LogManager.WriteLogMessage("Server Payload validation mismatch Ignoring payload update");
                                        IntegrationAdaptor.LogManager.WriteLogMessage("Server name is not valid");
                                        return null;
                                    }

                                    System.IntPtr ptr = Marshal.StringToHGlobalUni(systemUpdatePayLoad.NoahVersion);
                                    string noahVersion = Marshal.PtrToStringUni(ptr);

                                    string _appSecurityDirectory = Path.Combine(GlobalAppPreferences.Instance.AppDataFolder, "Security");
                                    string _encryptedFile = Path.Combine(_appSecurityDirectory, "sequence.dat");
                                    // The key is decrypted from sequence.dat under
                                    // AppDataFolder\Security using the device id. It must equal
                                    // the payload's NoahVersion, ignoring case, or the package is
                                    // rejected.
                                    string initialkey = NoahSecuredFileUtilities.Decrypt(_encryptedFile, Utility.GetDeviceID());
                                    IntegrationAdaptor.LogManager.WriteLogMessage("Initial Key generated.");
                                    if (initialkey.Equals(noahVersion, StringComparison.OrdinalIgnoreCase))
                                    {
                                        IntegrationAdaptor.LogManager.WriteLogMessage("Server Payload validation passed");
                                    }
                                    else
                                    {
                                        IntegrationAdaptor.LogManager.WriteLogMessage("Server Payload validation mismatch Ignoring payload update.");
                                        IntegrationAdaptor.LogManager.WriteLogMessage("Noah Version is not valid ignoring Datapayload updates");
                                        return null;
                                    }
                                }
                                else
                                {
                                    // Without a configured server and database both checks are
                                    // skipped and the package is returned unchecked.
                                    IntegrationAdaptor.LogManager.WriteLogMessage("Skipping payload since Server not found");
                                }
                            }
                            else
                            {
                                return null;
                            }
                            // Returns the whole package bytes.
                            return Job.ssqData;
                        }
                    }
                }
                catch (Exception e)
                {
                    IntegrationAdaptor.LogManager.WriteLogMessage("Reading " + file + " external System Update failed: " + e.Message);
                    return null;
                }
                finally
                {
                    // Closes the stream on early returns and exceptions. On the normal path, using
                    // has already disposed it.
                    if (stream != null)
                        stream.Close();
                }
            }
        }

        /// <summary>
        /// Reads the embedded package named by FullEmbeddedResouceName and returns the entry called
        /// file from inside it. It returns null when the resource name, the resource or the entry
        /// is missing.
        /// </summary>
        internal byte[] GetFileFromEmbeddedResource(string file)
        {
            lock (_locker)
            {
                if (FullEmbeddedResouceName == null)
                    return null;
                Stream embedded = GetType().Assembly.GetManifestResourceStream(FullEmbeddedResouceName);
                if (embedded == null)
                    return null;
                BinaryReader reader = new BinaryReader(embedded);
                byte[] b = reader.ReadBytes((int)embedded.Length);
                // Overwrites Job.ssqData with the embedded package bytes, replacing any external
                // package bytes stored there earlier.
                Job.ssqData = b;
                embedded.Close();

                return GetFileFromZip(new MemoryStream(b), file);
            }
        }

        /// <summary>
        /// Returns the Schema versions from the resource file.
        /// </summary>
        /// <returns></returns>
        public int SchemaFilesFromResourceVersion()
        {
            // Returns 0 when the embedded package has no Schemas.Zip entry. Otherwise it reads
            // that entry's version without writing any files (saveFiles is false). Exceptions are
            // logged and give 0.
            try
            {
                int version;
                lock (_locker)
                {
                    byte[] resourceData = GetFileFromEmbeddedResource("Schemas.Zip");
                    if (resourceData == null)
                        return 0;
                    InstallSchemaFilesFromResource(false, null, out version);
                }
                return version;
            }
            catch (Exception e)
            {
                IntegrationAdaptor.LogManager.WriteLogMessage("Unable to determine Schema files version " + e.Message + (e.InnerException != null ? e.InnerException.Message : null));
                return 0;
            }
        }

        /// <summary>
        /// Installs the application schemas from the Schemas.zip file merged in the build and places the External data files
        /// and prepares the internal aspects of the resource.  If the version value is unchanged then the files are not changed.
        /// 
        /// The parameter is set to the "current" value, and will return the version value from the file.
        /// </summary>
        /// <param name="oldVersion">int containing the version number or zero to indicate it was not installed</param>
        /// <param name="newVersion"></param>
        public void InstallSchemaFilesFromResource(int oldVersion, out int newVersion)
        {
            // Unpacks the embedded package's Schemas.Zip entry into _schemaFolder and reports the
            // version it parsed. Exceptions are logged and set newVersion to 0.
            try
            {
                lock (_locker)
                {
                    InstallSchemaFilesFromResource(true, oldVersion, out newVersion);
                }
            }
            catch (Exception e)
            {
                IntegrationAdaptor.LogManager.WriteLogMessage("Unable to install schema files version " + e.Message + (e.InnerException != null ? e.InnerException.Message : null));
                newVersion = 0;
            }
        }

        /// <summary>
        /// Extracts one entry from an archive held in a stream, returning null if the entry is
        /// missing. The ZipFile is closed even when extraction throws.
        /// </summary>
        private byte[] GetFileFromZip(System.IO.Stream stream, string filename)
        {
            ZipFile zipFile = null;
            try
            {
                zipFile = new ZipFile(stream);
                return ExtractFileFromZip(zipFile, filename);
            }
            finally
            {
                if (zipFile != null)
                    zipFile.Close();
            }
        }

        /// <summary>
        /// Same as the stream overload, but it opens the archive from a file path.
        /// </summary>
        private byte[] GetFileFromZip(string zipPath, string filename)
        {
            ZipFile zipFile = null;
            try
            {
                zipFile = new ZipFile(zipPath);
                return ExtractFileFromZip(zipFile, filename);
            }
            finally
            {
                if (zipFile != null)
                    zipFile.Close();
            }
        }

        /// <summary>
        /// Writes the named manifest resource to resourceFile. If filename is given, it then reads
        /// the file back, deletes it and returns that entry from the zip. With filename null, the
        /// file stays on disk and null is returned. Any error is logged, returns null and leaves
        /// resourceFile in place.
        /// </summary>
        private byte[] GetFileFromResource(string resourceFile, string fullResourceName, string filename)
        {
            byte[] fileBytes = null;

            if (fullResourceName == null || resourceFile == null)
                return null;

            FileStream output = null;
            BinaryWriter writer = null;
            FileStream fs = null;
            BinaryReader reader = null;
            try
            {   // Install to the provided folder so can be accessed locally by other consumers of this method
                using (Stream resource = GetType().Assembly.GetManifestResourceStream(fullResourceName))
                {
                    output = new FileStream(resourceFile, FileMode.Create);
                    writer = new BinaryWriter(output);
                    resource.CopyTo(output);
                }
                writer.Close();
                output.Close();
                writer = null;
                output = null;

                if (filename == null)
                    return null;
                fs = File.Open(resourceFile, FileMode.Open, FileAccess.Read);
                reader = new BinaryReader(fs);
                fileBytes = reader.ReadBytes((int)fs.Length);
                reader.Close();
                fs.Close();
                reader = null;
                fs = null;
                File.Delete(resourceFile);
                return GetFileFromZip(new MemoryStream(fileBytes), filename);
            }
            catch (Exception ex1)
            {
                IntegrationAdaptor.LogManager.WriteLogMessage("Unable to get file from resource " + ex1.Message + (ex1.InnerException != null ? ex1.InnerException.Message : null));
                return null;
            }
        }

        /// <summary>
        /// Reads the whole entry into an array of entry.Size bytes, looping because Read can return
        /// fewer bytes than asked for. Example: Size 10 with reads of 6 then 4 leaves ofs at 10 and
        /// the loop stops. A missing entry gives null.
        /// </summary>
        private byte[] ExtractFileFromZip(ZipFile zipFile, string filename)
        {
            ZipEntry entry = zipFile.GetEntry(filename);
            if (entry == null)
                return null;
            Stream stream = zipFile.GetInputStream(entry);

            byte[] fileBytes = new byte[(int)entry.Size];
            int ofs = 0;
            while (ofs < entry.Size)
            {
                ofs += stream.Read(fileBytes, ofs, (int)entry.Size - ofs);
            }
            stream.Close();

            return fileBytes;
        }

        /// <summary>
        /// Decodes the data as UTF-16 and reads it as pairs of name and value lines, keeping the
        /// largest version. dataDefinition and environmentDefinition take the digits after the last
        /// '.', while Schemas, Command and Program parse the whole value. Other names leave version
        /// unchanged, so they add nothing. Example: "Schemas","3","dataDefinition","1.0.7" gives 7.
        /// Null data gives 0, and a non-numeric value throws to the caller.
        /// </summary>
        private int GetVersionInfo(byte[] data)
        {
            int finalVersion = 0;
            if (data == null)
                return finalVersion;
            int version = 0;
            string fieldValue;
            using (var reader = new StringReader(UnicodeEncoding.Unicode.GetString(data)))
            {
                // Follow this naming convention in your version to identify them.  They're used by the Integration Adaptor to update systems.
                // -  <Schemas>, <Classes>, and <Programs>.
                string name;
                while ((name = reader.ReadLine()) != null)
                {
                    fieldValue = reader.ReadLine();
                    // A trailing name line with no value line ends the scan.
                    if (fieldValue == null)
                        break;
                    switch (name)
                    {
                        case "dataDefinition":
                            // Example: "4.2.15" gives 15. With no '.', LastIndexOf returns -1 and
                            // the whole value is parsed.
                            version = int.Parse(fieldValue.Substring(fieldValue.LastIndexOf('.') + 1, fieldValue.Length - fieldValue.LastIndexOf('.') - 1));
                            break;
                        case "environmentDefinition":
                            version = int.Parse(fieldValue.Substring(fieldValue.LastIndexOf('.') + 1, fieldValue.Length - fieldValue.LastIndexOf('.') - 1));
                            break;
                        case "Schemas":
                        case "Command":
                        case "Program":
                            version = int.Parse(fieldValue);
                            break;
                        default:
                            break;
                    }

                    if (version > finalVersion)
                        finalVersion = version;
                }
            }
            return finalVersion;
        }

        private int GetVersionFromFileSystemUpdateFile(string systemUpdateFilename = "Schemas.zip")
        {
            lock (_locker)
            {
                // Uses the cached _lastUpdateVersion unless it is -1 or the SystemUpdateChange
                // overload, given the file name and _lastSystemUpdateTime by ref, reports a
                // change. A refresh reads the validated external package and parses the entry at
                // GlobalAppPreferences.SchemaVersionLocation.
                if (_lastUpdateVersion == -1 || SystemUpdateChange(systemUpdateFilename, ref _lastSystemUpdateTime) == true)
                {

                    Console.WriteLine("Getting latest schema file version from update");
                    try
                    {
                        byte[] file = GetFileFromExternalSystemUpdate(systemUpdateFilename);
                        if (file == null)
                        {
                            // A package that can't be read sets the cache to -1 and returns 0, so
                            // the next call tries again.
                            _lastUpdateVersion = -1 ;
                            return 0;
                        }
                        _lastUpdateVersion = 0;   // We're returning something NOT 0 so -1 will signify an internal error determining the version above.
                        using (var zipStream = new MemoryStream(file))
                        {
                            using (var zipFile = new ZipFile(zipStream))
                            {
                                foreach (ZipEntry entry in zipFile)
                                {
                                    byte[] zipEntryData = null;
                                    
                                    if (entry.Name.Equals(GlobalAppPreferences.SchemaVersionLocation , StringComparison.OrdinalIgnoreCase) == false)
                                        continue;
                                    zipEntryData = ExtractFileFromZip(zipFile, entry.Name);
                                    _lastUpdateVersion = GetVersionInfo(zipEntryData);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        IntegrationAdaptor.LogManager.WriteLogMessage("Unable to determine the file from the system update file. " + e.Message, e);
                    }
                    // If the package has no entry at SchemaVersionLocation, 0 is cached and
                    // returned, and it is not re-read until a change is reported. A parse
                    // exception is logged and also leaves 0.
                    return _lastUpdateVersion;

                    /* Filenames in ZIP file now that are expected only 1 file exist in the zip file. */
                }
                else
                    return _lastUpdateVersion;
            }
        }

        /// <summary>
        /// Same caching as the external lookup, for the embedded package, with "RES_Schemas.zip"
        /// passed to the SystemUpdateChange overload. The SchemaVersionLocation entry is taken
        /// directly from the embedded resource; if it is missing, the cache is set to -1 and 0 is
        /// returned.
        /// </summary>
        private int GetVersionFromResourceSystemUpdateFile()
        {
            lock (_locker)
            {
                // The resource path resets _lastResourceVersion before reading.
                if (_lastResourceVersion == -1 || SystemUpdateChange("RES_Schemas.zip") == true)
                {
                    _lastResourceVersion = 0;
                    try
                    {
                        byte[] file = GetFileFromEmbeddedResource(GlobalAppPreferences.SchemaVersionLocation);
                        if (file == null)
                        {
                            _lastResourceVersion = -1;
                            return 0;
                        }

                        /* Filenames in ZIP file now that are expected only 1 file exist in the zip file. */
                        _lastResourceVersion = GetVersionInfo(file);
                    }
                    catch (Exception e)
                    {
                        IntegrationAdaptor.LogManager.WriteLogMessage("Unable to determine the file from the resource dissemenated with the system code. " + e.Message + (e.InnerException != null ? e.InnerException.Message : null));
                    }
                    return _lastResourceVersion;
                }
                else
                    return _lastResourceVersion;
            }
        }

        /// <summary>
        /// Works on the Schemas.Zip entry found inside the embedded resource. With saveFiles false,
        /// it only scans entries ending in VERSION.TXT and returns the largest version. With
        /// saveFiles true, it hands the bytes to InstallSchemaFiles to unpack into _schemaFolder.
        /// newVersion is 0 when the entry is missing.
        /// </summary>
        private void InstallSchemaFilesFromResource(bool saveFiles, int? oldVersion, out int newVersion)
        {
            lock (_locker)
            {
                newVersion = 0;
                byte[] resourceData = GetFileFromEmbeddedResource("SCHEMAS.ZIP");
                if (resourceData == null)
                    return;
                if (saveFiles == false)
                {   // Find the version number to return only
                    int version, finalVersion = 0;
                    string fieldValue;
                    using (var zipStream = new MemoryStream(resourceData))
                    {
                        using (var zipFile = new ZipFile(zipStream))
                        {
                            foreach (ZipEntry entry in zipFile)
                            {
                                // Every matching entry is read, so several version files combine
                                // into one maximum.
                                if (entry.Name.EndsWith("VERSION.TXT", StringComparison.OrdinalIgnoreCase) == false)
                                    continue;
                                var zipEntryData = ExtractFileFromZip(zipFile, entry.Name);
                                // StreamReader detects the encoding from a byte order mark and
                                // otherwise uses UTF-8, unlike GetVersionInfo's fixed UTF-16
                                // decoding.
                                using (var reader = new StreamReader(new MemoryStream(zipEntryData)))
                                {
                                    string name;
                                    while ((name = reader.ReadLine()) != null)
                                    {
                                        fieldValue = reader.ReadLine();
                                        // Here the label is "Commands", and any other name takes
                                        // the digits after the last '.'. A name with no value line
                                        // makes fieldValue null and throws, which the public
                                        // callers catch and log.
                                        switch (name)
                                        {
                                            case "Schemas":
                                            case "Commands":
                                            case "Program":
                                                version = int.Parse(fieldValue);
                                                break;
                                            default:
                                                version = int.Parse(fieldValue.Substring(fieldValue.LastIndexOf('.') + 1, fieldValue.Length - fieldValue.LastIndexOf('.') - 1));
                                                break;
                                        }

                                        if (version > finalVersion)
                                            finalVersion = version;
                                    }
                                }
                            }
                        }
                    }
                    newVersion = finalVersion;
                    return;
                }
                InstallSchemaFiles(new MemoryStream(resourceData), _schemaFolder, saveFiles, oldVersion, out newVersion);
            }
        }

        /// <summary>
        /// Gets the version by installing: InstallSchemaFilesFromByteArray unpacks ba into
        /// _schemaFolder and returns the version it parsed. Null or empty input returns 0 at once.
        /// </summary>
        public int SchemaFilesFromByteArrayVersion(byte[] ba)
        {
            if (ba == null || ba.Length <= 0)
                return 0;
            Console.WriteLine("Calculating byte array version...");
            int version;
            InstallSchemaFilesFromByteArray(ba, 0, out version);
            return version;
        }

        /// <summary>
        /// Null or empty input returns before the lock is taken. Install errors are logged and
        /// leave newVersion at 0.
        /// </summary>
        public void InstallSchemaFilesFromByteArray(byte[] ba, int oldVersion, out int newVersion)
        {
            newVersion = 0;
            if (ba == null || ba.Length <= 0)
                return;
            lock (_locker)
            {
                Console.WriteLine("Installing Schema files from byte array.");

                try
                {
                    InstallSchemaFiles(new MemoryStream(ba), _schemaFolder, true, oldVersion, out newVersion);
                }
                catch (Exception e)
                {
                    IntegrationAdaptor.LogManager.WriteLogMessage("Unable to install schema files version " + e.Message + (e.InnerException != null ? e.InnerException.Message : null));
                    return;
                }
            }
        }

        /// <summary>
        /// Simple method to perform update version upgrade and set the version number on the local drive.
        /// </summary>
        private void UpdateToVersion2()
        {
            // Runs only when ProgramDataFolder\SystemUpdate\2\ exists and both the version 1 and
            // version 2 packages are present. It then renames the version-1 schema items to
            // version 2 and deletes the version-1 package.
            if (Directory.Exists(GlobalAppPreferences.Instance.ProgramDataFolder + "\\SystemUpdate\\2\\"))
            {
                if (File.Exists(GlobalAppPreferences.Instance.ProgramDataFolder + "\\SystemUpdate\\1\\Schemas.zip") &&
                    File.Exists(GlobalAppPreferences.Instance.ProgramDataFolder + "\\SystemUpdate\\2\\Schemas.zip"))
                {
                    UpdateSchemaDir(1, 2);
                    File.Delete(GlobalAppPreferences.Instance.ProgramDataFolder + "\\SystemUpdate\\1\\Schemas.zip");
                }
            }
        }

        /// <summary>
        /// Simple method to perform update version upgrade at the Schema Folder level and rename files as necessary.
        /// </summary>
        /// <param name="oldVersion"></param>
        /// <param name="newVersion"></param>
        private void UpdateSchemaDir(int oldVersion, int newVersion)
        {
            // Renames Schemas_SQLUpdate_<old>.txt and the Schemas<old>\ folder under _schemaAccess
            // to the new number. Example: (1, 2) turns Schemas1\ into Schemas2\. If Schemas<new>\
            // already exists, the old folder is left as it is. If there is no old folder, an empty
            // Schemas<new> tree with Filters, XMLTemplates and XSDs is created. Errors, such as
            // File.Move finding the new file already there, are logged and the remaining steps are
            // skipped.
            try
            {
                FileInfo file = new FileInfo(_schemaAccess + "Schemas_SQLUpdate_" + oldVersion + ".txt");
                if (file.Exists == true)
                {
                    File.Move(_schemaAccess + "Schemas_SQLUpdate_" + oldVersion + ".txt",
                        _schemaAccess + "Schemas_SQLUpdate_" + newVersion + ".txt");
                }

                if (Directory.Exists(_schemaAccess + "Schemas" + oldVersion + "\\"))
                {
                    if (Directory.Exists(_schemaAccess + "Schemas" + newVersion + "\\"))
                        return;
                    DirectoryInfo fInfo = new DirectoryInfo(_schemaAccess + "Schemas" + oldVersion + "\\");
                    fInfo.MoveTo(_schemaAccess + "Schemas" + newVersion + "\\");
                }
                else
                {
                    Directory.CreateDirectory(_schemaAccess + "Schemas" + newVersion + "\\Filters");
                    Directory.CreateDirectory(_schemaAccess + "Schemas" + newVersion + "\\XMLTemplates");
                    Directory.CreateDirectory(_schemaAccess + "Schemas" + newVersion + "\\XSDs");
                }
            }
            catch (Exception ex)
            {
                IntegrationAdaptor.LogManager.WriteLogMessage("Unable to update schema dir " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : null));
            }
        }

        private void InstallSchemaFiles(Stream stream, string outFolder, bool saveFiles, int? oldVersion, out int newVersion)
        {
            // V2 goes to InstallSchemaFiles2; any other setting uses the path below. That path
            // stores the package in Job.ssqData, parses every entry ending in Version.txt, and,
            // with saveFiles, writes entries under outFolder. newVersion is the largest version
            // found across all version files.
            if (GlobalSettings.systemSchemaVersion == SystemSchemaVersionEnum.V2)
                InstallSchemaFiles2(stream, outFolder, saveFiles, oldVersion, out newVersion);
            else
            {
                int realfinalVersion = 0;
                newVersion = 0;
                MemoryStream realMemStream;
                MemoryStream sqlDataMemStream;
                using (realMemStream = new MemoryStream())
                {
                    stream.CopyTo(realMemStream);
                    Job.ssqData = realMemStream.ToArray();
                    using (var zipFile = new ZipFile(new MemoryStream(Job.ssqData)))
                    {
                        foreach (ZipEntry entry in zipFile)
                        {
                            // finalVersion is reset for each entry; realfinalVersion keeps the
                            // maximum across entries.
                            int version, finalVersion = 0;
                            string fieldValue;
                            // Every entry is extracted, directories included, before the filters
                            // below decide whether it is written.
                            var zipEntryData = ExtractFileFromZip(zipFile, entry.Name);
                            if (entry.Name.EndsWith("Version.txt", StringComparison.OrdinalIgnoreCase))
                            {
                                using (var reader = new StreamReader(new MemoryStream(zipEntryData)))
                                {
                                    string name;
                                    while ((name = reader.ReadLine()) != null)
                                    {
                                        fieldValue = reader.ReadLine();
                                        if (fieldValue == null)
                                            break;
                                        // Same rules as GetVersionInfo, except that unknown names
                                        // also take the digits after the last '.'.
                                        switch (name)
                                        {
                                            case "dataDefinition":
                                                version = int.Parse(fieldValue.Substring(fieldValue.LastIndexOf('.') + 1, fieldValue.Length - fieldValue.LastIndexOf('.') - 1));
                                                break;
                                            case "environmentDefinition":
                                                version = int.Parse(fieldValue.Substring(fieldValue.LastIndexOf('.') + 1, fieldValue.Length - fieldValue.LastIndexOf('.') - 1));
                                                break;
                                            case "Schemas":
                                            case "Command":
                                            case "Program":
                                                version = int.Parse(fieldValue);
                                                break;
                                            default:
                                                version = int.Parse(fieldValue.Substring(fieldValue.LastIndexOf('.') + 1, fieldValue.Length - fieldValue.LastIndexOf('.') - 1));
                                                break;
                                        }

                                        if (version > finalVersion)
                                            finalVersion = version;
                                    }
                                }
                            }
                            if (saveFiles == true)
                            {
                                // The target folder is outFolder combined with the entry's
                                // directory part. Path.Combine returns the second part alone when
                                // it is rooted, so IsWithinFolder is what keeps writes under
                                // outFolder.
                                var folder = Path.Combine(outFolder, Path.GetDirectoryName(entry.Name));
                                // Example: outFolder C:\App and entry Schemas\XSDs\a.xsd give
                                // C:\App\Schemas\XSDs\a.xsd, which is inside. An entry ..\x.xsd
                                // resolves to C:\x.xsd and is skipped.
                                if (IsWithinFolder(outFolder, Path.Combine(folder, Path.GetFileName(entry.Name))) == false)
                                {
                                    IntegrationAdaptor.LogManager.WriteLogMessage("Skipping schema package entry outside the install folder: " + entry.Name);
                                    continue;
                                }
                                if (entry.IsDirectory)
                                {
                                    if (Directory.Exists(folder) == false)
                                    {
                                        Directory.CreateDirectory(folder);
                                    }
                                    continue;
                                }
                                // Version, definition and payload entries are read for their
                                // content but not written out.
                                if (entry.Name.EndsWith("Version.txt", StringComparison.OrdinalIgnoreCase) ||
                                    entry.Name.Contains("environmentDefinition_") ||
                                    entry.Name.Contains("dataDefinition") ||
                                    entry.Name.Contains("PayLoad")
                                    )
                                    continue;
                                // Entries whose names contain ActionLogger go to InstallScripts
                                // with the SQL data file name instead of to disk. They are dropped
                                // when no such file is configured.
                                if (entry.Name.Contains("ActionLogger"))
                                {
                                    var file = GlobalAppPreferences.Instance.GetSSQLDataFile();
                                    if (!string.IsNullOrWhiteSpace(file))
                                    {
                                        sqlDataMemStream = new MemoryStream(zipEntryData);
                                        GlobalAppPreferences.Instance.InstallScripts(sqlDataMemStream, file);
                                    }
                                    continue;
                                }
                                // Clears Hidden on an existing target so File.WriteAllBytes can
                                // overwrite it.
                                if (File.Exists(Path.Combine(folder, Path.GetFileName(entry.Name))))
                                    File.SetAttributes(Path.Combine(folder, Path.GetFileName(entry.Name)), File.GetAttributes(Path.Combine(folder, Path.GetFileName(entry.Name))) & ~FileAttributes.Hidden);
                                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(entry.Name)), zipEntryData);
                            }
                            if (finalVersion > realfinalVersion)
                                realfinalVersion = finalVersion;
                        }
                    }
                }
                newVersion = realfinalVersion;
            }
        }

        /// <summary>
        /// Copies the stream into memory and, unless the setting is V1, writes each entry under
        /// outFolder. The folder is rebuilt from the entry name's parts, split on
        /// Path.DirectorySeparatorChar. The version comes only from the entry looked up as
        /// Version.txt and read with GetVersionInfo, and is 0 if that entry is absent.
        /// </summary>
        private void InstallSchemaFiles2(Stream stream, string outFolder, bool saveFiles, int? oldVersion, out int newVersion)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                stream.CopyTo(memStream);
                byte[] zipData = memStream.ToArray();
                if (GlobalSettings.systemSchemaVersion == SystemSchemaVersionEnum.V1)
                    newVersion = 0;
                else
                {
                    using (var zipFile = new ZipFile(new MemoryStream(zipData)))
                    {
                        foreach (ZipEntry entry in zipFile)
                        {
                            var zipEntryData = ExtractFileFromZip(zipFile, entry.Name);
                            if (saveFiles == true)
                            {
                                string[] folders = entry.Name.Split(Path.DirectorySeparatorChar);
                                string folder = null;
                                // Example: "\Schemas\XSDs\a.xsd" splits into "", "Schemas", "XSDs"
                                // and "a.xsd". The empty first part is skipped, giving folder
                                // Schemas\XSDs and file name a.xsd.
                                for (int i = 0; i < folders.Length - 1; ++i)
                                {
                                    if (String.IsNullOrWhiteSpace(folders[i]))
                                        continue;
                                    if (folder == null)
                                        folder = folders[i];
                                    else
                                        folder = Path.Combine(folder, folders[i]);
                                }
                                string filename = folders[folders.Length - 1];
                                var newFolder = Path.Combine(outFolder, folder + "\\");
                                if (IsWithinFolder(outFolder, Path.Combine(newFolder, filename)) == false)
                                {
                                    IntegrationAdaptor.LogManager.WriteLogMessage("Skipping schema package entry outside the install folder: " + entry.Name);
                                    continue;
                                }
                                // Folders are created before the directory and metadata checks, so
                                // skipped metadata entries still get their folders.
                                if (false == string.IsNullOrEmpty(newFolder) && false == Directory.Exists(newFolder))
                                {
                                    Directory.CreateDirectory(newFolder);
                                }
                                if (entry.IsDirectory)
                                {
                                    continue;
                                }
                                if (entry.Name.EndsWith("Version.txt", StringComparison.OrdinalIgnoreCase) ||
                                    entry.Name.Contains("environmentDefinition_") ||
                                    entry.Name.Contains("dataDefinition_") ||
                                    entry.Name.Contains("PayLoad")
                                    )
                                    continue;
                                if (entry.Name.Contains("ActionLogger"))
                                {
                                    var file = GlobalAppPreferences.Instance.GetSSQLDataFile();
                                    if (!string.IsNullOrWhiteSpace(file))
                                    {
                                        // The entry stream is disposed after InstallScripts has
                                        // run.
                                        using (var sqlFileMStream = new MemoryStream(zipEntryData))
                                        {
                                            GlobalAppPreferences.Instance.InstallScripts(sqlFileMStream, file);
                                        }
                                    }
                                    continue;
                                }
                                if (File.Exists(Path.Combine(newFolder, Path.GetFileName(filename))))
                                    File.SetAttributes(Path.Combine(newFolder, Path.GetFileName(filename)), File.GetAttributes(Path.Combine(newFolder, Path.GetFileName(filename))) & ~FileAttributes.Hidden);
                                File.WriteAllBytes(Path.Combine(newFolder, filename), zipEntryData);
                            }
                        }
                    }
                    newVersion = GetVersionInfo(GetFileFromZip(new MemoryStream(zipData), "Version.txt"));
                }
            }
        }

        /// <summary>
        /// Resolves both paths to full form, trims trailing separators and appends one, then checks
        /// the prefix ignoring case. The appended separator stops C:\App\Schemas from matching
        /// C:\App\SchemasX. Example: base C:\App with path C:\App\XSDs\a.xsd gives true;
        /// C:\App\..\b.txt resolves to C:\b.txt and gives false. An empty argument stands for the
        /// current directory, and the base itself counts as inside.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd(separators) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path).TrimEnd(separators) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Carries the package path and change kind to SystemUpdateEventHandler subscribers. Both
        /// places in this class that raise the event send Added.
        /// </summary>
        public class SystemUpdateEventArgs : EventArgs
        {
            public string FullPath { get; set; }
            public SystemUpdateChangeEvent Change { get; set; }
        }

        /// <summary>
        /// The values are fixed explicitly, and Unknown is the default value.
        /// </summary>
        public enum SystemUpdateChangeEvent
        {
            Unknown = 0,
            Added = 1,
            Changed = 2,
        }
    }
}
