using System;
using System.Configuration;
using System.IO;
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
        /// Assigned only at the end of the static constructor, after log4net has been configured.
        /// </summary>
        private static ILog log;
        private Manager mgr;
        private int jobNumber;
        private string Url;
        private string Filename;
        private string Buildnumber;
        private string DownloadDir;
        private string EmailAccount;
        private string EmailServer;
        private string EmailSender;
        /// <summary>
        /// The port is kept as text, so it must be converted before use as a number.
        /// </summary>
        private string EmailServerport;
        private string EmailServerUser;
        private string EmailServerPwd;
        private DownloadFilesTransferred handleDownload;
        public event DownloadFilesTransferred HandleDownloadEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }
        /// <summary>
        /// Sets up logging and reloads configuration once, before any instance exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static NoahBITSDownloader()
        {
            Localization.Initializer.Initialize();
            Bootstrap.Startup.Touch();
            string file = Assembly.GetExecutingAssembly().Location + Localization.Initializer.GetString(2590);
            // A copy of the log configuration in the common application data folder takes
            // precedence over the one next to the assembly.
            FileInfo fileInfo = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(Localization.Initializer.GetString(2608), Path.DirectorySeparatorChar, Path.GetFileName(file))));
            if (!fileInfo.Exists)
            {
                fileInfo = new FileInfo(file);
            }
            // If neither file exists, the configuration steps are skipped and the logger below
            // stays unconfigured.
            if (fileInfo.Exists)
            {
                // The file is watched, so later edits to it are applied without a restart.
                XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), fileInfo);
                AppDomain.CurrentDomain.SetData(Localization.Initializer.GetString(2676), fileInfo.FullName);
                FieldInfo[] array = null;
                Type nestedType = typeof(ConfigurationManager).GetNestedType(Localization.Initializer.GetString(2710), BindingFlags.NonPublic);
                if (nestedType != null)
                {
                    array = nestedType.GetFields();
                }
                FieldInfo field = typeof(ConfigurationManager).GetField(Localization.Initializer.GetString(2732), BindingFlags.Static | BindingFlags.NonPublic);
                FieldInfo field2 = typeof(ConfigurationManager).GetField(Localization.Initializer.GetString(2758), BindingFlags.Static | BindingFlags.NonPublic);
                // The reset runs only when both private fields and the nested type are found. The
                // nested type must expose at least two fields, because the second one is read.
                if (field != null && field2 != null && array != null)
                {
                    field.SetValue(null, array[1].GetValue(null));
                    field2.SetValue(null, null);
                }
                // Opening the configuration again after the reset makes later section reads use
                // the file path stored above.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                ConfigurationManager.GetSection(Localization.Initializer.GetString(2790));
            }
            // Takes the logger only after configuration, so it uses the loaded settings.
            NoahBITSDownloader.log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }
        /// <summary>
        /// The password comes before the user name here, which is the reverse of the field order,
        /// so callers must pass the arguments in this order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahBITSDownloader(string url, string filename, string buildnumber, string downloaddir, string emailAccount, string emailServer, string emailSender, string emailServerPort, string emailServerPwd, string emailServerUser)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Download()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mgr_OnError(object sender, JobErrorEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mgr_OnFileTransferred(object sender, FileTransferredEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mgr_OnModfication(object sender, JobModificationEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mgr_OnTransferred(object sender, JobTransferredEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendmailMessageToAdmin()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendmailMessageToAdmin(string errorMessage)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTransfere(object sender, TransferreArg.TransEventTypes traceEventType)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTransfereError(object sender, TransferreArg.TransEventTypes traceEventType, string error)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectToBITS()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateJob()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddJobFiles()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartJob()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WasJobSuccesfull()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompleateJob()
        {
        }
        public string FileToDownload
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }
}
