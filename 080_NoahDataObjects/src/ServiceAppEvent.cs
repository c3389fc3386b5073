using System;

namespace NoahDataObjects
{
    /// <summary>
    /// An event for the registered service apps (backup and upload jobs, data changes).
    /// </summary>
    [Serializable]
    public class ServiceAppEvent
    {
        public enum ServiceAppEventType { BackupCreated, BackupFinished, BackupStarted, BackupUploadCompleted, DownloadBackup, UpdateStatus, UploadBackup }

        public enum ServiceAppOperation { Add, Delete, Update }

        [Serializable]
        public class UploadSettings
        {
            public string BackupUploadSetDestination { get; set; }
            public string ConnectionPassword { get; set; }
            public string ServerAddress { get; set; }
            public string UploadPath { get; set; }
            public string UploadUser { get; set; }
        }

        [Serializable]
        public class StateFile
        {
            public DateTime Started { get; set; }
            public DateTime Finished { get; set; }
            public string FileName { get; set; }
        }

        public ServiceAppEventType Event { get; set; }
        public ServiceAppOperation Operation { get; set; }
        public string ServiceSettings { get; set; }
        public string BackupFileName { get; set; }
        public string BackupCode { get; set; }
        public UploadSettings BackupUploadSettings { get; set; }
        public StateFile BackupStateFile { get; set; }
        public int? ActionDataType { get; set; }
        public int ID { get; set; }
        public Guid GuidID { get; set; }
        public int? SessionID { get; set; }
        public int? PatientID { get; set; }
    }

    /// <summary>
    /// Handed by the server to the database layer, which sends its service-app events through it.
    /// </summary>
    public class ServiceAppEventCallback
    {
        private readonly System.Action<ServiceAppEvent> handler;

        public ServiceAppEventCallback(System.Action<ServiceAppEvent> handler)
        {
            this.handler = handler;
        }

        public void SendServiceAppEvent(object sender, ServiceAppEvent serviceAppEvent)
        {
            handler(serviceAppEvent);
        }
    }
}
