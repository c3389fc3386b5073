using System;

namespace NoahServerLib
{
    /// <summary>
    /// What a client reaches at tcp://host:port/ServerManagerConnector: it hands in itself (the server
    /// notifies it through INoahClient.Notify) and gets its own managers.
    /// </summary>
    public interface IServerManagerConnector
    {
        INoahServerStub GetNewStub(INoahClient noahClient, ConnectedClientType clientType);
    }

    /// <summary>
    /// One client's managers; releasing it disconnects the client.
    /// </summary>
    public interface INoahServerStub : IDisposable
    {
        INoahDataManager NoahDataManager { get; }
        INoahEngineDataManager NoahEngineDataManager { get; }
        INoahLicenseManager LicensenManager { get; }
        IGlobalObjectsManager GlobalObjectsManager { get; }
        INotificationManager NotificationManager { get; }
        ILockPatientManager LockPatientManager { get; }
        INoahServerSideManager NoahServerSideManager { get; }
        IServerDataManager ServerDataManager { get; }
    }
}
