namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// What a service-app event tells (the server's data-object events, member by member).
    /// </summary>
    public enum ServiceAppEventType { BackupCreated, BackupFinished, BackupStarted, BackupUploadCompleted, DownloadBackup, UpdateStatus, UploadBackup }

    public enum ServiceAppOperationType { Add, Delete, Update }
}
