using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahGlobalObjects;
using NoahServerLib;
using Action = NoahDataObjects.Action;
using DataType = NoahGlobalObjects.DataType;

namespace NoahServerProxy
{
    /// <summary>
    /// The NOAH server over .NET Remoting: the client reaches tcp://server:port/ServerManagerConnector,
    /// hands in its callback object and gets its managers (GetNewStub); every INoahServer call goes to
    /// one of them, the data calls with NoahCallContext. A ping timer checks the link, tells NetPerf
    /// the round trip and connects anew when the server answers again after a loss.
    /// </summary>
    [ComVisible(false)]
    public class NoahServerProxy : INoahServerProxy, INoahServer, ILockPatient
    {
        private static readonly object ChannelLock = new object();
        private static TcpChannel Channel;

        private readonly object m_Lock = new object();
        private ServerClient m_Client;
        private IServerManagerConnector m_Connector;
        private INoahServerStub m_Stub;
        private NetPerfDel m_NetPerf;
        private int m_NetPerfThreshold;
        private Timer m_PingTimer;
        private int m_PingTime = 30000;
        private bool m_PingEnabled = true;

        public string ServerLocation { get; private set; }
        public int ServerTCPPort { get; private set; }
        public ConnectionStateType ConnectionState { get; private set; }
        public object NoahCallContext { get; set; }

        #region Connection
        public void Connect(string ServerName, int servertcpport, IServerEvents eventSink, bool enableUserLimit, NetPerfDel NetPerf, int NetPerfThreshold, Guid connectionGUID, string clientVersion)
        {
            Connect(ServerName, servertcpport, eventSink, enableUserLimit, NetPerf, NetPerfThreshold, connectionGUID, clientVersion, new ConnectParams());
        }

        public void Connect(string ServerName, int ServerTCPPort, IServerEvents eventSink, bool enableUserLimit, NetPerfDel NetPerf, int NetPerfThreshold, Guid connectionGUID, string clientVersion, ConnectParams connectParams)
        {
            lock (m_Lock)
            {
                Disconnect();
                this.ServerLocation = ServerName;
                this.ServerTCPPort = ServerTCPPort;
                m_NetPerf = NetPerf;
                m_NetPerfThreshold = NetPerfThreshold;
                SetupChannel(ServerName);
                m_Client = new ServerClient(eventSink, connectionGUID, clientVersion);
                m_Connector = (IServerManagerConnector)Activator.GetObject(typeof(IServerManagerConnector),
                    string.Format("tcp://{0}:{1}/ServerManagerConnector", ServerName, ServerTCPPort));
                // A server that does not answer is retried as often as the settings say.
                for (int attempt = 0; ; attempt++)
                {
                    try
                    {
                        m_Stub = m_Connector.GetNewStub(m_Client, ConnectedClientType.Client);
                        break;
                    }
                    catch (Exception)
                    {
                        if (attempt >= connectParams.ServerConnectRetry)
                        {
                            ConnectionState = ConnectionStateType.ConnectionError;
                            RemotingServices.Disconnect(m_Client);
                            m_Client = null;
                            throw;
                        }
                        Thread.Sleep(1000);
                    }
                }
                ConnectionState = ConnectionStateType.Connected;
                m_PingTime = Math.Max(1000, m_Stub.ServerDataManager.GetClientRemotingCnf().PingTime);
                m_PingTimer = new Timer(Ping, null, m_PingEnabled ? m_PingTime : Timeout.Infinite, m_PingTime);
            }
        }

        /// <summary>
        /// One TCP channel per process: it sends the calls and receives the server's notifications
        /// (any free port; on the loopback address when the server is on this machine).
        /// </summary>
        private static void SetupChannel(string ServerName)
        {
            lock (ChannelLock)
            {
                if (Channel != null)
                    return;
                IDictionary properties = new Hashtable();
                properties["name"] = "NoahServerProxyTcp";
                properties["port"] = 0;
                IPAddress address;
                if (ServerName == "localhost" || (IPAddress.TryParse(ServerName, out address) && IPAddress.IsLoopback(address)))
                    properties["bindTo"] = "127.0.0.1";
                Channel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
                ChannelServices.RegisterChannel(Channel, false);
            }
        }

        public void Disconnect()
        {
            lock (m_Lock)
            {
                if (m_PingTimer != null)
                    m_PingTimer.Dispose();
                m_PingTimer = null;
                try
                {
                    if (m_Stub != null)
                        m_Stub.Dispose();
                }
                catch (Exception e)
                {
                    log4net.LogManager.GetLogger(typeof(NoahServerProxy)).WarnFormat("Releasing the server connection: {0}", e.Message);
                    ConnectionState = ConnectionStateType.DisposeConnectionError;
                }
                if (m_Client != null)
                    RemotingServices.Disconnect(m_Client);
                m_Stub = null;
                m_Client = null;
                if (ConnectionState != ConnectionStateType.DisposeConnectionError)
                    ConnectionState = ConnectionStateType.Unconnected;
            }
        }

        public void RTMHandlerDisconnect()
        {
            Disconnect();
        }

        public void Dispose()
        {
            Disconnect();
        }

        /// <summary>
        /// The remoting proxy does not talk REST.
        /// </summary>
        public bool RESTCommEnabled(RESTCommEnabledParams restCommEnabledParams)
        {
            return false;
        }

        // The server keeps no authentication token or device log-on for a remoting client.
        public void ResetAuthenticationToken()
        {
        }

        public void LogOffOnThisDevice()
        {
        }

        public INoahServer GetNoahServerManager() { return this; }
        public ILockPatient GetLockPatientManager() { return this; }
        public INoahServerSideManager GetNoahServerSideManager() { return Stub.NoahServerSideManager; }

        public bool ServerConnection()
        {
            return ConnectionState == ConnectionStateType.Connected;
        }

        private INoahServerStub Stub
        {
            get
            {
                INoahServerStub stub = m_Stub;
                if (stub == null)
                    throw new InvalidOperationException("Not connected to the NOAH server");
                return stub;
            }
        }

        private INoahDataManager Data { get { return Stub.NoahDataManager; } }
        private IServerDataManager ServerData { get { return Stub.ServerDataManager; } }
        private INotificationManager Notification { get { return Stub.NotificationManager; } }
        #endregion

        #region Ping
        public void EnablePingTimer(bool Enable)
        {
            lock (m_Lock)
            {
                m_PingEnabled = Enable;
                if (m_PingTimer != null)
                    m_PingTimer.Change(Enable ? m_PingTime : Timeout.Infinite, m_PingTime);
            }
        }

        public void SetNetPerfThreshold(int NetPerfThreshold)
        {
            m_NetPerfThreshold = NetPerfThreshold;
        }

        /// <summary>
        /// Times a round trip; a server lost is reached anew with a new stub once it answers.
        /// </summary>
        private void Ping(object state)
        {
            if (!Monitor.TryEnter(m_Lock))
                return;
            int millis = -1;
            bool available = false;
            try
            {
                if (m_Client == null)
                    return;
                Stopwatch watch = Stopwatch.StartNew();
                try
                {
                    if (ConnectionState == ConnectionStateType.Connected)
                        m_Stub.ServerDataManager.NetTest(new byte[16]);
                    else
                    {
                        ConnectionState = ConnectionStateType.Reconnecting;
                        m_Stub = m_Connector.GetNewStub(m_Client, ConnectedClientType.Client);
                    }
                    millis = (int)watch.ElapsedMilliseconds;
                    available = true;
                    ConnectionState = ConnectionStateType.Connected;
                }
                catch (Exception)
                {
                    ConnectionState = ConnectionStateType.ConnectionError;
                }
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
            NetPerfDel netPerf = m_NetPerf;
            if (netPerf != null)
                netPerf(millis, available);
        }

        public byte[] NetTest(byte[] ba) { return ServerData.NetTest(ba); }
        public void Test() { NetTest(new byte[0]); }
        #endregion

        #region Notifications and client settings
        public void ServerEventTrigger(EventType Event, object o) { Notification.ServerEventTrigger(Event, o); }
        public void SetGlobalClientSettings(string Key, object o) { Notification.SetGlobalClientSettings(Key, o); }
        public object GetGlobalClientSettings(string Key) { return Notification.GetGlobalClientSettings(Key); }
        public void RemoveGlobalClientSettings(string Key) { Notification.RemoveGlobalClientSettings(Key); }
        public void MobileAppEditPatientsEnable(bool Enable) { Notification.MobileAppEditPatientsEnable(Enable); }
        public bool MobileAppEditPatientsEnabled { get { return Notification.MobileAppEditPatientsEnabled; } }
        public void HIPAALogEnable(bool Enable) { Notification.HIPAALogEnable(Enable); }
        public bool HIPAALogEnabled { get { return Notification.HIPAALogEnabled; } }
        public void PatientSelected(int patientID) { Notification.PatientSelected(patientID); }
        public void UserSelected(int userID) { Notification.UserSelected(userID); }
        // Told to every client as the event of that name, the id as its message.
        public void PatientUpdated(int cookie, int patientID) { Notification.ServerEventTrigger(EventType.PatientUpdated, patientID); }
        public void UserUpdated(int cookie, int userID) { Notification.ServerEventTrigger(EventType.UserUpdated, userID); }
        #endregion

        #region Patients, users, setups
        public Patient GetPatient(int patientID) { return Data.GetPatient(patientID, NoahCallContext); }
        public Patient GetPatient(Guid patientGuid) { return Data.GetPatient(patientGuid, NoahCallContext); }
        public User GetUser(int userID) { return Data.GetUser(userID, NoahCallContext); }
        public User GetUser(string LoginName) { return Data.GetUser(LoginName, NoahCallContext); }
        public bool ValidateLogin(string LoginName, object Password, out int UserID, Guid? TenantId = null) { return Data.ValidateLogin(LoginName, Password, out UserID, NoahCallContext); }
        public Session[] GetSessions(int patientID) { return Data.GetSessions(patientID, NoahCallContext); }
        public byte[] GetPatientSetup(int patientID, int moduleID) { return Data.GetPatientSetup(patientID, moduleID, NoahCallContext); }
        public void DeletePatientSetup(int cookie, int patientID, int moduleID) { Data.DeletePatientSetup(patientID, moduleID, NoahCallContext); }
        public void PutPatientSetup(int cookie, int patientID, int moduleID, byte[] patientSetup) { Data.PutPatientSetup(patientID, moduleID, patientSetup, NoahCallContext); }
        public byte[] GetUserSetup(int userID, int moduleID) { return Data.GetUserSetup(userID, moduleID, NoahCallContext); }
        public void DeleteUserSetup(int cookie, int userID, int moduleID) { Data.DeleteUserSetup(userID, moduleID, NoahCallContext); }
        public void PutUserSetup(int Cookie, int userID, int ModuleID, byte[] userSetup) { Data.PutUserSetup(userID, ModuleID, userSetup, NoahCallContext); }
        public PatientSetup[] GetPatientSetupForCompanyModules(int moduleId) { return Data.GetPatientSetupForCompanyModules(moduleId, NoahCallContext); }
        public PatientSetup[] GetPatientsSetup(int patientId, int moduleId) { return Data.GetPatientsSetup(patientId, moduleId, NoahCallContext); }
        public Patient[] QueryPatient(Patient Params) { return Data.QueryPatient(Params, NoahCallContext); }
        public int QueryPatientCount(Patient Params) { return Data.QueryPatientCount(Params, NoahCallContext); }
        public Patient PutPatient(Patient patient) { return Data.PutPatient(patient, NoahCallContext); }
        public void PutPatientIdentification(int patientID, int manufactureID, string identification) { Data.PutPatientIdentification(patientID, manufactureID, identification, NoahCallContext); }
        public int[] GetPatientFromIdentification(string identification, int manufactureID) { return Data.GetPatientFromIdentification(identification, manufactureID, NoahCallContext); }
        public void DeletePatientIdentification(int patientID, int manufactureID, string identification) { Data.DeletePatientIdentification(patientID, manufactureID, identification, NoahCallContext); }
        #endregion

        #region Sessions and actions
        public Action[] GetActions(int sessionID) { return Data.GetActions(sessionID, NoahCallContext); }
        public Action GetAction(int actionID) { return Data.GetAction(actionID, NoahCallContext); }
        public Session GetSession(int sessionID) { return Data.GetSession(sessionID, NoahCallContext); }
        public void DeleteAction(int cookie, int actionID, int DataTypeCode) { Data.DeleteAction(actionID, DataTypeCode, NoahCallContext); }
        public void DeleteArchivedActions(int cookie, int actionId) { Data.DeleteArchivedActions(actionId, NoahCallContext); }
        public void PutAction(int cookie, int actionID, opType ot, ref Action action, byte[] publicData, byte[] privateData, FastView fastView) { Data.PutAction(ot, ref action, publicData, privateData, fastView, NoahCallContext); }
        public void ArchiveAction(int actionId) { Data.ArchiveAction(actionId, NoahCallContext); }
        public void GetActionData(int actionID, out byte[] publicData, out byte[] privateData) { Data.GetActionData(actionID, out publicData, out privateData, NoahCallContext); }
        public void GetFastView(int actionID, out FastView fastView) { Data.GetFastView(actionID, out fastView, NoahCallContext); }
        public void DeleteFastView(int actionID) { Data.DeleteFastView(actionID, NoahCallContext); }
        public void DeleteSession(int cookie, int sessionID) { Data.DeleteSession(sessionID, NoahCallContext); }
        public void PutSession(int cookie, ref Session session) { Data.PutSession(ref session, NoahCallContext); }
        public int[] GetActionReferences(int actionID) { return Data.GetActionReferences(actionID, NoahCallContext); }
        public void DeleteActionReferences(int cookie, int actionID) { Data.DeleteActionReferences(actionID, NoahCallContext); }
        public void PutActionReferences(int cookie, int ActionID, int[] actionReferences) { Data.PutActionReferences(ActionID, actionReferences, NoahCallContext); }
        public int GetActionCollectionCount(int moduleID) { return Data.GetActionCollectionCount(moduleID, NoahCallContext); }
        public Action[] GetActionCollection(int moduleID) { return Data.GetActionCollection(moduleID, NoahCallContext); }
        public int GetArchivedActionsCount(int actionId, bool selectUnBoundActionArchive)
        {
            return selectUnBoundActionArchive ? Data.GetArchivedUnBoundActionsCount(actionId, NoahCallContext) : Data.GetArchivedActionsCount(actionId, NoahCallContext);
        }
        public Action[] GetArchivedActions(int actionId) { return Data.GetArchivedActions(actionId, NoahCallContext); }
        #endregion

        #region Unbound actions
        public int[] GetUnBoundActionIDs(DateTime startDate, DateTime endDate) { return Data.GetUnBoundActionIDs(startDate, endDate, NoahCallContext); }
        public UnBoundAction[] GetUnBoundActions(int[] actionIDs) { return Data.GetUnBoundActions(actionIDs, NoahCallContext); }
        public UnBoundAction[] GetArchivedUnBoundActions(int actionId) { return Data.GetArchivedUnBoundActions(actionId, NoahCallContext); }
        public UnBoundAction GetUnBoundAction(int actionID) { return Data.GetUnBoundAction(actionID, NoahCallContext); }
        public void GetUnBoundActionData(int actionID, out byte[] publicData, out byte[] privateData) { Data.GetUnBoundActionData(actionID, out publicData, out privateData, NoahCallContext); }
        public void PutUnBoundAction(int cookie, int actionID, opType ot, ref UnBoundAction action, byte[] publicData, byte[] privateData) { Data.PutUnBoundAction(ot, ref action, publicData, privateData, NoahCallContext); }
        public void ArchiveUnBoundAction(int actionId) { Data.ArchiveUnBoundAction(actionId, NoahCallContext); }
        public void DeleteUnBoundAction(int cookie, int actionID, int DataTypeCode) { Data.DeleteUnBoundAction(actionID, DataTypeCode, NoahCallContext); }
        public void DeleteArchivedUnBoundActions(int cookie, int actionId) { Data.DeleteArchivedUnBoundActions(actionId, NoahCallContext); }
        public int[] GetUnBoundActionReferences(int actionID) { return Data.GetUnBoundActionReferences(actionID, NoahCallContext); }
        public void DeleteUnBoundActionReferences(int cookie, int actionID) { Data.DeleteUnBoundActionReferences(actionID, NoahCallContext); }
        public void PutUnBoundActionReferences(int cookie, int ActionID, int[] actionReferences) { Data.PutUnBoundActionReferences(ActionID, actionReferences, NoahCallContext); }
        #endregion

        #region Data objects, validation, preferences
        public void HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper) { Data.HandleNoahDataObjectWrapper(ref noahDataObjectWrapper); }
        public void HandleNoahEngineDataObject(ref object noahEngineDataObject) { Stub.NoahEngineDataManager.HandleNoahEngineDataObject(ref noahEngineDataObject); }
        public object DataAccessNoLogin(object obj) { return Data.DataAcessNoLogin(obj); }
        public bool ValidateXMLAudiogramFormat(byte[] data, ref string resultString) { return Data.ValidateXMLAudiogramFormat(data, ref resultString); }
        public bool ValidateXMLFormat(byte[] data, short dataTypeCode, short dataFmtStd, ref string resultString) { return Data.ValidateXMLFormat(data, dataTypeCode, dataFmtStd, ref resultString); }
        public void PutValidationFiles(byte[] ba) { Data.PutValidationFiles(ba); }
        public int GetNumberOfConnectedNoahClients() { return Data.GetNumberOfConnectedNoahClients(); }
        public string GetDbManagedAssemblyName() { return Data.GetDbManagedAssemblyName(); }
        public byte[] GetPreference(int id) { return Data.GetPreference(id, NoahCallContext); }
        public void SetPreference(int cookie, int id, byte[] preference, bool allowUpdate) { Data.SetPreference(id, preference, allowUpdate, NoahCallContext); }
        public void GetLicenseInfo(out LicenseInfo licenseInfo) { Stub.LicensenManager.GetLicenseInfo(out licenseInfo); }
        #endregion

        #region Server information, global objects
        public ServerVersion GetServerVersion() { return ServerData.GetServerVersion(); }
        public ServerProperties GetServerProperties() { return ServerData.GetServerProperties(); }
        public DateTime serverTime { get { return ServerData.ServerTime; } }
        public void PutNewStorage(string stgName) { Stub.GlobalObjectsManager.PutNewStorage(stgName); }
        public int GlobobVersion { get { return Stub.GlobalObjectsManager.GlobobVersion; } }
        public List<ActionCategory> ActionCategories { get { return Stub.GlobalObjectsManager.ActionCategories; } }
        public List<DataType> DataTypes { get { return Stub.GlobalObjectsManager.DataTypes; } }
        public List<Manufacturer> Manufacturers { get { return Stub.GlobalObjectsManager.Manufacturers; } }
        public List<ModuleCategory> ModuleCategories { get { return Stub.GlobalObjectsManager.ModuleCategories; } }
        public List<Protocol> Protocols { get { return Stub.GlobalObjectsManager.Protocols; } }
        // The NOAH server keeps no global files (the cloud does).
        public NoahGlobalFiles GetLatestNoahGlobalFile(NoahGlobalFilesType fileType) { return null; }
        public void GetUrlContent(string url, string path)
        {
            using (WebClient web = new WebClient())
                web.DownloadFile(url, path);
        }
        #endregion

        #region Activity log
        public void HIPAALogAddRec(HIPAALogRec hlr) { Data.HIPAALogAddRec(hlr, NoahCallContext); }
        public void HIPAALogExAddRec(HIPAALogRec hlr) { Data.HIPAALogAddRec(hlr, NoahCallContext); }
        public List<HIPAALogRec> HIPAALogRetrieveRecs(ref object ObjNextRec, DateTime StartDT, DateTime StopDT) { return Data.HIPAALogRetrieveRecs(ref ObjNextRec, StartDT, StopDT, NoahCallContext); }
        public List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object ObjNextRec, DateTime StartDT, DateTime StopDT, string archiveFile) { return Data.HIPAALogRetrieveArchivedRecords(ref ObjNextRec, StartDT, StopDT, archiveFile, NoahCallContext); }
        public string HIPAALogGetArchivedPath() { return Data.HIPAALogGetArchivedPath(NoahCallContext); }
        public bool HIPAALogSaveArchivedPath(string path) { return Data.HIPAALogSaveArchivedPath(path, NoahCallContext); }
        public string[] HIPAALogGetArchivedFiles() { return Data.HIPAALogGetArchivedFiles(NoahCallContext); }
        public int HIPAALogArchiveRecords(DateTime priorToDate) { return Data.HIPAALogArchiveRecords(priorToDate, NoahCallContext); }
        public int HIPAALogDeleteRecords(DateTime priorToDate) { return Data.HIPAALogDeleteRecords(priorToDate, NoahCallContext); }
        public object HIPAALogBackupActivityLog(string backupPath) { return Data.HIPAALogBackupActivityLog(backupPath, NoahCallContext); }
        public object HIPAALogRestoreActivityLog(string backupPath) { return Data.HIPAALogRestoreActivityLog(backupPath, NoahCallContext); }
        public HIPAALogCapabilities HIPAALogGetCapabilties() { return Data.HIPAALogGetCapabilties(NoahCallContext); }
        #endregion

        #region Agreements, manufacturer setup, mobile, remote host, files
        public DataProcessingAgreement GetAgreement(DataProcessingAgreement agreement) { return ServerData.GetAgreement(agreement); }
        public bool AcceptAgreement(AcceptDataProcessingAgreement acceptedAgreement) { return ServerData.AcceptAgreement(acceptedAgreement); }
        public bool RevokeAgreement() { return ServerData.RevokeAgreement(); }
        public string[] GetManufacturerSetupKeys(int manufacturerid) { return Data.GetManufacturerSetupKeys(manufacturerid, NoahCallContext); }
        public ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys) { return Data.GetManufacturerSetup(manufacturerid, keys, NoahCallContext); }
        public void PutManufacturerSetup(ManufacturerSetup[] setupdata) { Data.PutManufacturerSetup(setupdata, NoahCallContext); }
        public void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs) { Data.PutMobileAppPermissions(ModuleID, PermissionIDs, NoahCallContext); }
        public int[] GetMobileAppPermissions(int ModuleID) { return Data.GetMobileAppPermissions(ModuleID, NoahCallContext); }
        public void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs) { Data.DelMobileAppPermissions(ModuleID, PermissionIDs, NoahCallContext); }
        public void PutAppPermissions(AppPermission[] appPermissions) { Data.PutAppPermissions(appPermissions, NoahCallContext); }
        public AppPermission[] GetAppPermissions() { return Data.GetAppPermissions(NoahCallContext); }
        public void DelAppPermissions(AppPermission[] appPermissions) { Data.DelAppPermissions(appPermissions, NoahCallContext); }
        public MobileApp[] GetMobileApps() { return Data.GetMobileApps(NoahCallContext); }
        public void RegisterMobileApp(MobileApp mobileApp) { Data.RegisterMobileApp(mobileApp, NoahCallContext); }
        public void UnregisterMobileApp(int ModuleID) { Data.UnregisterMobileApp(ModuleID, NoahCallContext); }
        public void PutAppAcceptStates(AppAcceptState[] appAccepts) { Data.PutAppAcceptStates(appAccepts, NoahCallContext); }
        public void PutServiceAppDataRequirements(int ModuleID, AppDataRequirements appDataRequirements) { Data.PutServiceAppDataRequirements(ModuleID, NoahCallContext, appDataRequirements); }
        public void PutStaticCallContext(string CallContext) { Data.PutStaticCallContext(CallContext, NoahCallContext); }
        public void CreateDashboardAlert(DashboardAlert dashboardAlert) { Data.CreateDashboardAlert(dashboardAlert, NoahCallContext); }
        public void UpdateDashboardAlert(DashboardAlert dashboardAlert) { Data.UpdateDashboardAlert(dashboardAlert, NoahCallContext); }
        public void ArchiveDashboardAlert(Guid alertGUID) { Data.ArchiveDashboardAlert(alertGUID, NoahCallContext); }
        public DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions) { return Data.GetDashboardAlerts(searchOptions, NoahCallContext); }
        public int[] GetActionIDsFromDashboardGroup(Guid group) { return Data.GetActionIDsFromDashboardGroup(group, NoahCallContext); }
        public bool IsHostNameAvailable(string hostName) { return ServerData.IsHostNameAvailable(hostName); }
        public void PutMobileCnf(MobileCnf mobileCnf) { ServerData.PutMobileCnf(mobileCnf); }
        public MobileCnf GetMobileCnf() { return ServerData.GetMobileCnf(); }
        public void AddNameToRemoteHost(string hostName) { ServerData.AddNameToRemoteHost(hostName); }
        public void DeleteNameForRemoteHost(string hostName) { ServerData.DeleteNameForRemoteHost(hostName); }
        public IEnumerable<string> GetNamesForRemoteHost() { return ServerData.GetNamesForRemoteHost(); }
        public IEnumerable<string> ClaimRemoteHostNames(string ownershipKey) { return ServerData.ClaimRemoteHostNames(ownershipKey); }
        public void ChangeEmail(string email) { ServerData.ChangeEmail(email); }
        public void RestartMobileServices(bool INet, bool local) { Stub.NoahServerSideManager.RestartMobileServices(INet, local); }
        public void SetMobileServicesRunningState(bool? INetStart, bool? localStart) { Stub.NoahServerSideManager.SetMobileServicesRunningState(INetStart, localStart); }
        public void GetMobileServicesRunningState(out bool INETRunning, out bool localRunning) { Stub.NoahServerSideManager.GetMobileServicesRunningState(out INETRunning, out localRunning); }
        public Guid FileOpen(string Path, System.IO.FileMode Mode, System.IO.FileAccess Access) { return ServerData.FileOpen(Path, Mode, Access); }
        public byte[] FileRead(Guid FileHandle, int Count) { return ServerData.FileRead(FileHandle, Count); }
        public void FileWrite(Guid FileHandle, byte[] Data) { ServerData.FileWrite(FileHandle, Data); }
        public void FileClose(Guid FileHandle) { ServerData.FileClose(FileHandle); }
        public void FileDelete(string Path) { ServerData.FileDelete(Path); }
        public void FileCopy(string SourcePath, string DestinationPath) { ServerData.FileCopy(SourcePath, DestinationPath); }
        public void FileMove(string SourcePath, string DestinationPath) { ServerData.FileMove(SourcePath, DestinationPath); }
        #endregion

        #region ILockPatient
        public bool LockPatient(int PatientID, int UserID, out int LockedByUserID) { return Stub.LockPatientManager.LockPatient(PatientID, UserID, out LockedByUserID); }
        public bool UnlockPatient(int PatientID) { return Stub.LockPatientManager.UnlockPatient(PatientID); }
        public bool UnlockLockPatient(int PatientID, Guid oldConnectionGUID, int UserID, out int LockedByUserID) { return Stub.LockPatientManager.UnlockLockPatient(PatientID, oldConnectionGUID, UserID, out LockedByUserID); }
        public void DumpPatientLocks() { Stub.LockPatientManager.DumpPatientLocks(); }
        #endregion

        /// <summary>
        /// This client as the server sees it: who it is, and where the server's notifications go
        /// (the event sink given to Connect).
        /// </summary>
        private class ServerClient : MarshalByRefObject, INoahClient
        {
            private readonly IServerEvents m_EventSink;

            public ServerClient(IServerEvents EventSink, Guid ConnectionGUID, string ClientVersion)
            {
                m_EventSink = EventSink;
                this.ConnectionGUID = ConnectionGUID;
                this.ClientVersion = ClientVersion;
                Name = Environment.MachineName;
                ClientPid = Process.GetCurrentProcess().Id;
                IPAddress address = null;
                try
                {
                    address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
                }
                catch (Exception)
                {
                }
                IPAddress = (address ?? System.Net.IPAddress.Loopback).ToString();
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }

            public string Name { get; private set; }
            public string IPAddress { get; private set; }
            public int ClientPid { get; private set; }
            public Guid GUID { get { return ConnectionGUID; } }
            public Guid ConnectionGUID { get; private set; }
            public string ClientVersion { get; private set; }
            public object CallContext { get; set; }

            public void Notify(NotifyEventArgs args)
            {
                if (m_EventSink != null)
                    m_EventSink.Notify(args);
            }
        }
    }
}
