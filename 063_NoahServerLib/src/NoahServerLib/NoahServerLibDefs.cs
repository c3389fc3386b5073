using System;

namespace NoahServerLib
{
    /// <summary>
    /// What a client is told by the server; the client reads the state first and casts to the
    /// concrete NotifyEventArgs (or NoahBackupFaileurs) for the rest.
    /// </summary>
    public interface INotifyEventArgs
    {
        NotifyEventArgs.NotifyState State { get; }
    }

    /// <summary>
    /// Kinds of server events sent to the connected clients; the data events carry the ids of what
    /// changed (patient, session, action).
    /// </summary>
    public enum EventType
    {
        DisableServerAccess,
        PatientAdded,
        PatientUpdated,
        PatientDeleted,
        SessionAdded,
        SessionDeleted,
        ActionAdded,
        ActionUpdated,
        ActionDeleted,
        UnBoundActionAdded,
        UnBoundActionUpdated,
        UnBoundActionDeleted,
        ConfigurationChanged,
        UserUpdated
    }

    /// <summary>
    /// How urgently a notification is passed on to the clients.
    /// </summary>
    public enum EventParams
    {
        LowNotify
    }

    /// <summary>
    /// Kinds of client connection; every kind below CommTest is a client working with patients.
    /// </summary>
    public enum ConnectedClientType
    {
        Client,
        CommTest
    }

    // Backup/restore progress in percent.
    public delegate void BackupRestoreProgressNotify(Int32 Pct);

    public delegate void ConnectionManagerNotifyHandler(ConnectionManagerEventArgs args);

    [Serializable]
    public class ConnectionManagerEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Sent to the clients when a database backup fails.
    /// </summary>
    [Serializable]
    public class NoahBackupFaileurs : NotifyEventArgs
    {
        public NoahBackupFaileurs()
        {
            State = NotifyState.BackupFailures;
        }
    }

    /// <summary>
    /// A client connection as the server sees it: who it is, its call context and the channel the
    /// server notifies it through.
    /// </summary>
    public interface INoahClient
    {
        string Name { get; }
        string IPAddress { get; }
        int ClientPid { get; }
        Guid GUID { get; }
        Guid ConnectionGUID { get; }
        string ClientVersion { get; }
        object CallContext { get; set; }
        void Notify(NotifyEventArgs args);
    }

    /// <summary>
    /// Operation codes are sent by value from 0 upward, so the order of members must not change.
    /// </summary>
    public enum opType : int { opADD = 0, opUPDATE, opREMOVE, opRESTORE, opPURGE }
}
