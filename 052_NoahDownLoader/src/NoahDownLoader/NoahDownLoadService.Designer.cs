namespace NoahDownLoader
{
    partial class NoahDownLoadService
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        ServerHost serverHost;

        public NoahDownLoadService()
        {
            InitializeComponent();
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            log.Info("Noah download service starting...");
            log.InfoFormat("Command line: {0}", System.Environment.CommandLine);
            log.InfoFormat("OS version: {0}", System.Environment.OSVersion);
            log.InfoFormat("Processor count: {0}", System.Environment.ProcessorCount);
            log.InfoFormat("Machine name: {0}", System.Environment.MachineName);
            log.InfoFormat("User domain name: {0}", System.Environment.UserDomainName);
            log.InfoFormat("User name: {0}", System.Environment.UserName);
            log.InfoFormat("Entry assembly: {0}", System.Reflection.Assembly.GetEntryAssembly().FullName);
            log.InfoFormat("Executing assembly: {0}", System.Reflection.Assembly.GetExecutingAssembly().FullName);
            log.InfoFormat("CLR version: {0}", System.Environment.Version.ToString());
            this.ServiceName = "NoahDownLoadDemo";
            EventLog.Log = "Application";
            CanHandlePowerEvent = true;
            CanHandleSessionChangeEvent = true;
            CanPauseAndContinue = true;
            CanShutdown = true;
            CanStop = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "NoahDownLoadService";
        }

        #endregion
    }
}
