/*
 * Downloads one build file through a BITS manager and reports each stage to subscribers of
 * HandleDownloadEvent, then emails the result to an administrator. Download creates the manager,
 * hooks its events, creates a single job, adds the URL and target path, and resumes the job, all
 * in that order. From then on, the manager's callbacks drive the rest: modification and file
 * events become progress notifications, and a finished transfer is checked and completed. Both
 * error and completion end by mailing the administrator and disposing the manager. The type's
 * static constructor first sets up log4net and the application configuration file before the
 * logger is created.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommonUtil;
using log4net;
using log4net.Config;
using NoahL;
using System.Net.BITS;
namespace NoahDownLoader
{
    internal partial class NoahBITSDownloader
    {
        /// <summary>
        /// Shared by every instance, and assigned only at the end of the static constructor, after
        /// log4net has been configured.
        /// </summary>
        private static ILog log;
        /// <summary>
        /// Created anew by each Download call and disposed when the job ends, whether it failed or
        /// completed.
        /// </summary>
        private Manager mgr;
        /// <summary>
        /// Index of this downloader's job in mgr.Jobs, used by every later job access and by every
        /// event argument.
        /// </summary>
        private int jobNumber;
        private string Url;
        private string Filename;
        private string Buildnumber;
        private string DownloadDir;
        private string EmailAccount;
        private string EmailServer;
        private string EmailSender;
        private string EmailServerport;
        private string EmailServerUser;
        private string EmailServerPwd;
        /// <summary>
        /// Delegate behind HandleDownloadEvent; it stays null until someone subscribes, so
        /// OnTransfereError checks it before invoking.
        /// </summary>
        private DownloadFilesTransferred handleDownload;
        public event DownloadFilesTransferred HandleDownloadEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                handleDownload += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                handleDownload -= value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static NoahBITSDownloader()
        {
            Localization.Initializer.Initialize();
            Bootstrap.Startup.Touch();
            // The logging configuration file name is the assembly's path with a suffix from the
            // localization table appended.
            string file = Assembly.GetExecutingAssembly().Location + Localization.Initializer.GetString(2590);
            // A copy under the common application data folder takes precedence; the file next to
            // the assembly is used only when that copy is missing.
            FileInfo fileInfo = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(Localization.Initializer.GetString(2608), Path.DirectorySeparatorChar, Path.GetFileName(file))));
            if (!fileInfo.Exists)
            {
                fileInfo = new FileInfo(file);
            }
            if (fileInfo.Exists)
            {
                // Applies the logging settings and watches the file, so later edits take effect
                // without a restart.
                XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), fileInfo);
                // Stores the chosen file's full path in the application domain data under a name
                // from the localization table.
                AppDomain.CurrentDomain.SetData(Localization.Initializer.GetString(2676), fileInfo.FullName);
                FieldInfo[] array = null;
                // Looks up a nonpublic nested type of ConfigurationManager and two of its
                // nonpublic static fields by names from the localization table. If any lookup
                // fails, the reflection step is skipped.
                Type nestedType = typeof(ConfigurationManager).GetNestedType(Localization.Initializer.GetString(2710), BindingFlags.NonPublic);
                if (nestedType != null)
                {
                    array = nestedType.GetFields();
                }
                FieldInfo field = typeof(ConfigurationManager).GetField(Localization.Initializer.GetString(2732), BindingFlags.Static | BindingFlags.NonPublic);
                FieldInfo field2 = typeof(ConfigurationManager).GetField(Localization.Initializer.GetString(2758), BindingFlags.Static | BindingFlags.NonPublic);
                if (field != null && field2 != null && array != null)
                {
                    // Sets the first field to the value of the second field of the nested type,
                    // and clears the second field.
                    field.SetValue(null, array[1].GetValue(null));
                    field2.SetValue(null, null);
                }
                // Opening the configuration and reading a section right afterward makes
                // ConfigurationManager load the settings again.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                ConfigurationManager.GetSection(Localization.Initializer.GetString(2790));
            }
            NoahBITSDownloader.log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahBITSDownloader(string url, string filename, string buildnumber, string downloaddir, string emailAccount, string emailServer, string emailSender, string emailServerPort, string emailServerPwd, string emailServerUser)
        {
            Url = url;
            Filename = filename;
            Buildnumber = buildnumber;
            DownloadDir = downloaddir;
            EmailAccount = emailAccount;
            EmailServer = emailServer;
            EmailSender = emailSender;
            EmailServerport = emailServerPort;
            EmailServerPwd = emailServerPwd;
            EmailServerUser = emailServerUser;
        }
        /// <summary>
        /// Starts the transfer of Url to FileToDownload in DownloadDir and returns; HandleDownloadEvent
        /// tells how it goes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Download()
        {
            // The four steps depend on one another in order: the job needs the manager, the file
            // needs the job, and resuming needs the file.
            log.InfoFormat("Download of build {0}: {1} to {2}", Buildnumber, Url, Path.Combine(DownloadDir, Filename));
            ConnectToBITS();
            CreateJob();
            AddJobFiles();
            StartJob();
        }
        /// <summary>
        /// After cancelling the job, this handler notifies listeners before disposing the manager,
        /// because OnTransfereError reads mgr.Jobs[jobNumber] for its event argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mgr_OnError(object sender, JobErrorEventArgs e)
        {
            log.ErrorFormat("Download of {0} failed: {1}", Url, e.Error);
            e.Job.Cancel();
            OnTransfereError(this, TransferreArg.TransEventTypes.ErrorInDownload, e.Error);
            SendmailMessageToAdmin(e.Error);
            mgr.Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mgr_OnFileTransferred(object sender, FileTransferredEventArgs e)
        {
            log.InfoFormat("{0}: {1} bytes transferred", e.File.RemoteName, e.File.BytesTransferred);
            OnTransfere(this, TransferreArg.TransEventTypes.FileTransFerredOk);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mgr_OnModfication(object sender, JobModificationEventArgs e)
        {
            // Only the Connecting state gets its own event type; every other state change is
            // reported as DownloadModified.
            OnTransfere(this, e.Job.State == JobState.Connecting ? TransferreArg.TransEventTypes.Connecting : TransferreArg.TransEventTypes.DownloadModified);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mgr_OnTransferred(object sender, JobTransferredEventArgs e)
        {
            // The job-transferred callback defers to WasJobSuccesfull, which decides between
            // completing the job and reporting an error.
            WasJobSuccesfull();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendmailMessageToAdmin()
        {
            SendmailMessageToAdmin(null);
        }
        /// <summary>
        /// Tells the administrator (EmailAccount) how the download went, through the SMTP server of the
        /// settings; with no server or account set, nothing is sent. A null errorMessage means success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendmailMessageToAdmin(string errorMessage)
        {
            if (string.IsNullOrEmpty(EmailServer) || string.IsNullOrEmpty(EmailAccount))
            {
                return;
            }
            try
            {
                int port;
                // If the port setting is empty or not a number, port 25 is used. For example,
                // "587" gives 587, and "" or "abc" gives 25.
                using (SmtpClient client = new SmtpClient(EmailServer, int.TryParse(EmailServerport, out port) ? port : 25))
                using (MailMessage mail = new MailMessage(string.IsNullOrEmpty(EmailSender) ? EmailAccount : EmailSender, EmailAccount))
                {
                    // Credentials are sent only when a user name is set. Otherwise the SMTP client
                    // keeps its default credentials.
                    if (!string.IsNullOrEmpty(EmailServerUser))
                    {
                        client.Credentials = new NetworkCredential(EmailServerUser, EmailServerPwd);
                    }
                    mail.Subject = errorMessage == null ? "Noah download of build " + Buildnumber + " OK" : "Noah download of build " + Buildnumber + " FAILED";
                    mail.Body = Url + " -> " + Path.Combine(DownloadDir, Filename) + (errorMessage == null ? "" : "\r\n" + errorMessage);
                    client.Send(mail);
                }
            }
            catch (Exception ex)
            {
                // A mail failure is logged but never thrown, so a completed or failed download
                // still finishes its cleanup.
                log.ErrorFormat("Mail to {0} not sent: {1}", EmailAccount, ex.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTransfere(object sender, TransferreArg.TransEventTypes traceEventType)
        {
            OnTransfereError(sender, traceEventType, "");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTransfereError(object sender, TransferreArg.TransEventTypes traceEventType, string error)
        {
            // Every notification carries the event type, an error text that is empty for progress
            // events, and the current job taken from mgr.Jobs.
            handleDownload?.Invoke(sender, new TransferreArg(traceEventType, error, mgr.Jobs[jobNumber]));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectToBITS()
        {
            // Subscribing before the job is created and resumed means no callback for this job is
            // missed.
            mgr = new Manager();
            mgr.OnJobError += mgr_OnError;
            mgr.OnFileTransferred += mgr_OnFileTransferred;
            mgr.OnJobModification += mgr_OnModfication;
            mgr.OnJobTransferred += mgr_OnTransferred;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateJob()
        {
            mgr.CreateJob("Noah build " + Buildnumber, JobType.Download);
            // Assumes the new job is last in the list. For example, with three jobs listed after
            // creation, jobNumber is 2.
            jobNumber = mgr.Jobs.Count - 1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddJobFiles()
        {
            // Creating the folder is a no-op when it already exists, and it makes sure the target
            // path is valid before BITS writes there.
            Directory.CreateDirectory(DownloadDir);
            mgr.Jobs[jobNumber].AddFile(Url, Path.Combine(DownloadDir, Filename));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartJob()
        {
            // A newly created BITS job stays suspended until it is resumed, so the transfer only
            // starts here.
            mgr.Jobs[jobNumber].Resume();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WasJobSuccesfull()
        {
            // Any state other than Transferred is reported to listeners as a download error, with
            // the state's name as the message.
            if (mgr.Jobs[jobNumber].State == JobState.Transferred)
            {
                CompleateJob();
            }
            else
            {
                OnTransfereError(this, TransferreArg.TransEventTypes.ErrorInDownload, mgr.Jobs[jobNumber].State.ToString());
            }
        }
        /// <summary>
        /// Moves the transferred file into place, tells the listeners and the administrator, and lets
        /// go of the manager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompleateJob()
        {
            try
            {
                // A BITS job's file is not usable at its final path until the job is completed.
                // File and permission errors caught here are reported as a failed download.
                mgr.Jobs[jobNumber].Complete();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                log.ErrorFormat("Download of {0} not completed: {1}", Url, ex.Message);
                OnTransfereError(this, TransferreArg.TransEventTypes.ErrorInDownload, ex.Message);
                SendmailMessageToAdmin(ex.Message);
                mgr.Dispose();
                return;
            }
            log.InfoFormat("Download of build {0} finished: {1}", Buildnumber, Path.Combine(DownloadDir, Filename));
            OnTransfere(this, TransferreArg.TransEventTypes.DownLoadFinsihedOk);
            SendmailMessageToAdmin();
            mgr.Dispose();
        }
        /// <summary>
        /// Name of the file in DownloadDir that the download writes.
        /// </summary>
        public string FileToDownload
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Changing the value after AddJobFiles does not affect the running job, which
                // already holds the path built from the old name.
                return Filename;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Filename = value;
            }
        }
    }
}
