using System;

namespace NoahServerPublic.Model
{
    public enum ServiceAppEventType { BackupCreated, BackupFinished, BackupStarted, BackupUploadCompleted, DownloadBackup, UpdateStatus, UploadBackup, Unknown }

    public enum ServiceAppOperation { Add, Delete, Update, Unknown }

    /// <summary>
    /// A server event as the service apps receive it.
    /// </summary>
    [Serializable]
    public class ServiceAppEvent
    {
        public ServiceAppEventType Event { get; set; }
        public ServiceAppOperation Operation { get; set; }
        public string ServiceSettings { get; set; }
        public string BackupFileName { get; set; }
        public string BackupCode { get; set; }
        public BackupUploadSettings BackupUploadSettings { get; set; }
        public BackupStateFile BackupStateFile { get; set; }
    }

    // Where a backup is uploaded to.
    [Serializable]
    public class BackupUploadSettings
    {
        public string BackupUploadSetDestination { get; set; }
        public string ConnectionPassword { get; set; }
        public string ServerAddress { get; set; }
        public string UploadPath { get; set; }
        public string UploadUser { get; set; }
    }

    [Serializable]
    public class BackupStateFile
    {
        public DateTime Started { get; set; }
        public DateTime Finished { get; set; }
        public string FileName { get; set; }
    }
}
