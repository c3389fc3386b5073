using System;
using System.Collections.Generic;

namespace NoahDataObjects
{
    /// <summary>
    /// The server's handler for what the database layer reports; the database invokes it after a
    /// write.
    /// </summary>
    public delegate void DatabaselayerNotification(DatabaseNotification notification);

    /// <summary>
    /// What the database layer reports: a core notification after a write, or the changes asked
    /// for through a NoahDataObjectWrapper. ErrorState is true when the request failed.
    /// </summary>
    [Serializable]
    public class DatabaseNotification
    {
        public bool HasCoreNotification { get; set; }
        public bool HasAppNotification { get; set; }
        public bool HasCloseAppEvent { get; set; }
        public CoreNotificationAction coreNotificationAction;
        public CoreNotificationPatient coreNotificationPatient;
        /// <summary>
        /// CoreSendActionNotification and CoreDatabaseSpecificFlagsNotification entries.
        /// </summary>
        public List<object> CoreSpecificNotifications = new List<object>();
        public bool ErrorState { get; set; }
        public string ReturnMessage { get; set; }

        /// <summary>
        /// The answer of a database layer that does not handle the wrapped object.
        /// </summary>
        public static DatabaseNotification DataObjectUnknown
        {
            get { return new DatabaseNotification { ErrorState = true, ReturnMessage = "DataObjectUnknown" }; }
        }
    }

    [Serializable]
    public class CoreNotificationAction
    {
        public int Objectkey { get; set; }
        public int SessionId { get; set; }
        public int ModuleId { get; set; }
        public int UserId { get; set; }
        public int PatientId { get; set; }
        public int Opcode { get; set; }
        public byte[] Data { get; set; }
    }

    [Serializable]
    public class CoreNotificationPatient
    {
        public int Objectkey { get; set; }
        public int ModuleId { get; set; }
        public int UserId { get; set; }
        public int PatientId { get; set; }
        public CoreDatabasePatient patient;
    }

    [Serializable]
    public class CoreDatabasePatient
    {
        public int patientID;
        public Guid patientGuid;
        public int patientType;
        public string firstName;
        public string midInit;
        public string lastName;
        public DateTimeStamp birthday;
        public short sex;
        public string title;
        public bool? canBeHearingAid;
        public bool? canBeTinnitusMaskerDevice;
    }

    /// <summary>
    /// One changed action; its blobs travel as file names.
    /// </summary>
    [Serializable]
    public class CoreSendActionNotification
    {
        public int patientId;
        public int sessionId;
        public int moduleId;
        public int userId;
        public int actionId;
        public int opcode;
        public DateTime actionTime;
        public string name;
        public DateTime actionDate;
        public bool deleted;
        public bool archived;
        public string pdFilename;
        public string prFilename;
    }

    [Serializable]
    public class CoreDatabaseSpecificFlagsNotification
    {
        public int[] AllSessions { get; set; }
        public int[] AllActions { get; set; }
    }

    /// <summary>
    /// A request handed to the database layer: com says what to do, type which objects, time from
    /// when.
    /// </summary>
    [Serializable]
    public class NoahDataObjectWrapper
    {
        public const int SendSpecificDatabaseChanges = 1;
        public const int Action = 1;
        public const int Flag = 2;

        public int com;
        public int type;
        public DateTime time;
    }

    /// <summary>
    /// The broadcast that tells clients the server is locked.
    /// </summary>
    [Serializable]
    public class DisableServerAccess
    {
        public enum DisableServerAccessType { LockServer }

        public string Message { get; set; }
        public DisableServerAccessType DisableServerAccessEnum { get; set; }
    }
}
