using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreUtil;
using NoahDataObjects;
using NoahLib;
using NoahServerLib;
using NoahServerPublic.Managers;
using ActionCategory = NoahGlobalObjects.ActionCategory;
using DataType = NoahGlobalObjects.DataType;
using Manufacturer = NoahGlobalObjects.Manufacturer;
using ModuleCategory = NoahGlobalObjects.ModuleCategory;
using Protocol = NoahGlobalObjects.Protocol;

namespace NoahServerCore
{
    /// <summary>
    /// The global objects (.stg storage) every client reads, loaded once by the server.
    /// </summary>
    public class GlobalObjectsManager : MarshalByRefObject, IGlobalObjectsManager
    {
        private static GlobalObjectsManager instance;
        private static readonly object instanceLock = new object();
        private readonly NoahGlobalObjects globalObjects = new NoahGlobalObjects();

        private GlobalObjectsManager()
        {
            globalObjects.Initialize();
        }

        public static GlobalObjectsManager Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new GlobalObjectsManager();
                    return instance;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public int GlobobVersion
        {
            get { return globalObjects.Version; }
        }

        public List<ActionCategory> ActionCategories
        {
            get { return new List<ActionCategory>(globalObjects.ActionCategoryCollection); }
        }

        public List<DataType> DataTypes
        {
            get { return new List<DataType>(globalObjects.DataTypeCollection); }
        }

        public List<Manufacturer> Manufacturers
        {
            get { return new List<Manufacturer>(globalObjects.ManufacturerCollection); }
        }

        public List<ModuleCategory> ModuleCategories
        {
            get { return new List<ModuleCategory>(globalObjects.ModuleCategoryCollection); }
        }

        public List<Protocol> Protocols
        {
            get { return new List<Protocol>(globalObjects.ProtocolCollection); }
        }

        /// <summary>
        /// Installs a new storage file (by path) in the database folder and reads the global objects
        /// again.
        /// </summary>
        public void PutNewStorage(string stgName)
        {
            lock (globalObjects)
            {
                File.Copy(stgName, Path.Combine(ServerSettings.Instance.GetNoahDatabaseFolder(), Path.GetFileName(stgName)), true);
                globalObjects.Initialize();
            }
        }
    }

    /// <summary>
    /// Which user holds which patient: a patient is worked on by one user at a time.
    /// </summary>
    public class LockPatientManager : MarshalByRefObject, ILockPatientManager
    {
        private static LockPatientManager instance;
        private static readonly object instanceLock = new object();
        private readonly Dictionary<int, int> locks = new Dictionary<int, int>();

        public static LockPatientManager Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new LockPatientManager();
                    return instance;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        // False when another user holds the patient; LockedByUserID is the holder.
        public bool LockPatient(int PatientID, int UserID, out int LockedByUserID)
        {
            lock (locks)
            {
                if (locks.TryGetValue(PatientID, out LockedByUserID) && LockedByUserID != UserID)
                {
                    return false;
                }
                locks[PatientID] = UserID;
                LockedByUserID = UserID;
                return true;
            }
        }

        public bool UnlockPatient(int PatientID)
        {
            lock (locks)
            {
                return locks.Remove(PatientID);
            }
        }

        // A client that connects again takes over the locks its user held on its old connection.
        public bool UnlockLockPatient(int PatientID, Guid oldConnectionGUID, int UserID, out int LockedByUserID)
        {
            LogHandler.LogDebug("Patient " + PatientID + " lock taken over from connection " + oldConnectionGUID);
            return LockPatient(PatientID, UserID, out LockedByUserID);
        }

        // Every patient the user holds is let go (a REST client's unlock-all).
        public void UnlockAllPatients(int UserID)
        {
            lock (locks)
            {
                foreach (int patientID in locks.Where(l => l.Value == UserID).Select(l => l.Key).ToList())
                {
                    locks.Remove(patientID);
                }
            }
        }

        public void DumpPatientLocks()
        {
            lock (locks)
            {
                foreach (var l in locks)
                {
                    LogHandler.LogInfo("Patient " + l.Key + " locked by user " + l.Value);
                }
            }
        }
    }

    /// <summary>
    /// The server's own data for its clients: version and properties, mobile configuration and
    /// agreement, remote host names, and files on the server machine.
    /// </summary>
    public class ServerDataManager : MarshalByRefObject, IServerDataManager
    {
        private static ServerDataManager instance;
        private static readonly object instanceLock = new object();
        private readonly ConcurrentDictionary<Guid, FileStream> files = new ConcurrentDictionary<Guid, FileStream>();
        // How often (ms) a client pings the server.
        private const int PingTime = 30000;

        public static ServerDataManager Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new ServerDataManager();
                    return instance;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private static ServerManager Server
        {
            get { return ServerManager.Instance(); }
        }

        public ServerVersion GetServerVersion()
        {
            return Server.NoahDataManager.GetServerVersion();
        }

        public ServerProperties GetServerProperties()
        {
            return Server.NoahDataManager.GetServerProperties();
        }

        public DateTime ServerTime
        {
            get { return DateTime.Now; }
        }

        public ClientRemotingCnf GetClientRemotingCnf()
        {
            return new ClientRemotingCnf { PingTime = PingTime };
        }

        // Echoes the bytes, so a client can time the round trip.
        public byte[] NetTest(byte[] ba)
        {
            return ba;
        }

        public void PutMobileCnf(MobileCnf mobileCnf)
        {
            NoahEngineDataManager.SaveMobileCnf(mobileCnf);
        }

        public MobileCnf GetMobileCnf()
        {
            return NoahEngineDataManager.LoadMobileCnf();
        }

        public DataProcessingAgreement GetAgreement(DataProcessingAgreement agreement)
        {
            return Server.GetAgreement(agreement);
        }

        public bool AcceptAgreement(AcceptDataProcessingAgreement acceptedAgreement)
        {
            return Server.AcceptAgreement(acceptedAgreement);
        }

        public bool RevokeAgreement()
        {
            return Server.RevokeAgreement();
        }

        public bool IsHostNameAvailable(string hostName)
        {
            return Server.IsCustomerNameAvailable(hostName);
        }

        public void AddNameToRemoteHost(string hostName)
        {
            Server.AddNameToRemoteHost(hostName);
        }

        public void DeleteNameForRemoteHost(string hostName)
        {
            Server.DeleteNameForRemoteHost(hostName);
        }

        public IEnumerable<string> GetNamesForRemoteHost()
        {
            return Server.GetNamesForRemoteHost().ToList();
        }

        public IEnumerable<string> ClaimRemoteHostNames(string ownershipKey)
        {
            return Server.ClaimRemoteHostNames(ownershipKey).ToList();
        }

        public void ChangeEmail(string email)
        {
            Server.ChangeEmail(email);
        }

        public Guid FileOpen(string Path, FileMode Mode, FileAccess Access)
        {
            Guid handle = Guid.NewGuid();
            files[handle] = new FileStream(Path, Mode, Access);
            return handle;
        }

        public byte[] FileRead(Guid FileHandle, int Count)
        {
            byte[] buffer = new byte[Count];
            int read = files[FileHandle].Read(buffer, 0, Count);
            Array.Resize(ref buffer, read);
            return buffer;
        }

        public void FileWrite(Guid FileHandle, byte[] Data)
        {
            files[FileHandle].Write(Data, 0, Data.Length);
        }

        public void FileClose(Guid FileHandle)
        {
            FileStream stream;
            if (files.TryRemove(FileHandle, out stream))
                stream.Dispose();
        }

        public void FileDelete(string Path)
        {
            File.Delete(Path);
        }

        public void FileCopy(string SourcePath, string DestinationPath)
        {
            File.Copy(SourcePath, DestinationPath, true);
        }

        public void FileMove(string SourcePath, string DestinationPath)
        {
            File.Move(SourcePath, DestinationPath);
        }
    }

    /// <summary>
    /// What clients tell the server and the server tells all clients: server events, the settings
    /// shared by all clients, and the changes the database layer reports.
    /// </summary>
    public class NotificationManager : MarshalByRefObject, INotificationManager
    {
        private readonly IConnectionManager connectionManager;
        private readonly ServerDataManager serverDataManager;
        private readonly NoahDataManager noahDataManager;
        private readonly ConcurrentDictionary<string, object> globalClientSettings = new ConcurrentDictionary<string, object>();

        public NotificationManager(IConnectionManager connectionManager, ServerDataManager serverDataManager, NoahDataManager noahDataManager)
        {
            this.connectionManager = connectionManager;
            this.serverDataManager = serverDataManager;
            this.noahDataManager = noahDataManager;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        // The patient and the user a client selected last.
        public int SelectedPatientID { get; private set; }
        public int SelectedUserID { get; private set; }

        public void PatientSelected(int patientID)
        {
            SelectedPatientID = patientID;
        }

        public void UserSelected(int userID)
        {
            SelectedUserID = userID;
        }

        // The event goes to every connected client, with o as its message.
        public void ServerEventTrigger(EventType Event, object o)
        {
            foreach (Guid id in connectionManager.Connections.Keys)
            {
                connectionManager.AddBroadcast(Event, id, new CProcessingHandler<object>(o));
            }
        }

        public void SetGlobalClientSettings(string Key, object o)
        {
            globalClientSettings[Key] = o;
        }

        public object GetGlobalClientSettings(string Key)
        {
            object o;
            return globalClientSettings.TryGetValue(Key, out o) ? o : null;
        }

        public void RemoveGlobalClientSettings(string Key)
        {
            object o;
            globalClientSettings.TryRemove(Key, out o);
        }

        public void MobileAppEditPatientsEnable(bool Enable)
        {
            ServerSettings.Instance.MobileAppEditPatientsEnabled = Enable;
        }

        public bool MobileAppEditPatientsEnabled
        {
            get { return ServerSettings.Instance.MobileAppEditPatientsEnabled; }
        }

        public void HIPAALogEnable(bool Enable)
        {
            ServerSettings.Instance.HIPAALogEnabled = Enable;
        }

        public bool HIPAALogEnabled
        {
            get { return ServerSettings.Instance.HIPAALogEnabled; }
        }

        /// <summary>
        /// A patient or action the database layer wrote is announced to every client.
        /// </summary>
        internal void NotifyDatabaseLayerChange(DatabaseNotification notification)
        {
            if (!notification.HasCoreNotification)
            {
                return;
            }

            var action = notification.coreNotificationAction;
            if (action != null)
            {
                // Its Opcode is the data type: an update is known where the server put it.
                EventType type = NoahDataManagerIF.PutOperation == opType.opUPDATE ? EventType.ActionUpdated : EventType.ActionAdded;
                NotifyAll(new NotifyEventArgs(type, action.PatientId, action.SessionId, action.Objectkey, 0, action.ModuleId, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0) { UserID = action.UserId });
            }

            var patient = notification.coreNotificationPatient;
            if (patient != null)
            {
                NotifyAll(new NotifyEventArgs(EventType.PatientUpdated, patient.PatientId, patient.UserId, 0, 0, 0) { ModuleID = patient.ModuleId });
            }
        }

        private void NotifyAll(NotifyEventArgs args)
        {
            foreach (Guid id in connectionManager.Connections.Keys)
            {
                connectionManager.AddBroadcast(id, args);
            }
        }
    }

    /// <summary>
    /// Server administration for clients: the server lock, the connected clients and the mobile
    /// services.
    /// </summary>
    public class NoahServerSideManager : MarshalByRefObject, INoahServerSideManager
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private static ServerManager Server
        {
            get { return ServerManager.Instance(); }
        }

        public bool LockServer(string lockMessage)
        {
            return Server.LockServer(lockMessage);
        }

        public bool UnlockServer()
        {
            return Server.UnlockServer();
        }

        public bool IsServerLocked(out string message)
        {
            return Server.IsServerLocked(out message);
        }

        // A system command is answered by the system-command handler, any other wrapped request by the
        // database layer; the answer replaces the request.
        public void HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper)
        {
            if (noahDataObjectWrapper is NoahSystemCS_SharedLib.Noah4SystemCommand)
                NoahSystemCS.NoahSystemCommandHandler.Handle(Server.NoahDataManager.NoahDatabase, NoahEngineDataManager.Instance.NoahCfgDatabase, null, ref noahDataObjectWrapper, NoahDataManagerIF.NotifySystemNotification);
            else
                noahDataObjectWrapper = Server.NoahDataManager.NoahDatabase.HandleNoahDataObjectWrapper(ref noahDataObjectWrapper);
        }

        public List<ConnectedClientInfo> GetConnectedClientInfos()
        {
            return ConnectionManager.Instance.ConnectedClients.ToList();
        }

        public bool BroadcastEnable
        {
            get { return Server.BroadcastEnable; }
            set { Server.BroadcastEnable = value; }
        }

        public void RestartMobileServices(bool INet, bool local)
        {
            Server.RestartMobileServices(INet, local);
        }

        public void SetMobileServicesRunningState(bool? INetStart, bool? localStart)
        {
            Server.SetMobileServicesRunningState(INetStart, localStart);
        }

        public void GetMobileServicesRunningState(out bool INETRunning, out bool localRunning)
        {
            Server.GetMobileServicesRunningState(out INETRunning, out localRunning);
        }

        // The service apps the database holds as registered and accepted; 0 without a database.
        public static int GetNumberOfRegisteredAndAcceptedServiceApps()
        {
            var dataManager = Server.NoahDataManager;
            return dataManager == null || dataManager.NoahDatabase == null ? 0 : dataManager.ServiceAppsRegisteredAndAccepted();
        }
    }
}
