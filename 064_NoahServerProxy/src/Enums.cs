/*
 * Declares the contracts a client uses to reach the server, plus the enums they share, and holds
 * no state or logic of its own. INoahServerProxy is the entry point: it has two Connect overloads,
 * Disconnect and IDisposable, and returns the INoahServer, ILockPatient and INoahServerSideManager
 * contracts through its Get methods. INoahServer is the wide public surface for patients, users,
 * actions, sessions, setups, the activity log, agreements, mobile apps and file access. The
 * internal INoahServerConnection repeats part of that surface but exposes manager objects as
 * properties instead of declaring the data calls itself.
 */
using System;
using System.Runtime.InteropServices;
using NoahDataObjects;
using NoahGlobalObjects;
using NoahServerLib;
using NoahDataInterfaces;
using System.Collections.Generic;
using Action = NoahDataObjects.Action;
using DataType = NoahGlobalObjects.DataType;

namespace NoahServerProxy
{
    /// <summary>
    /// Internal, so it is usable only inside this assembly, and ComVisible(false) also keeps it out
    /// of COM type export. It takes its event sink in SetupConnection and reports ConnectionState,
    /// which INoahServer does not declare.
    /// </summary>
    [ComVisible(false)]
    internal interface INoahServerConnection
    {
        void SetupConnection(IServerEvents eventSink, bool enableUserLimit);
        void ReleaseConnection();
        void CheckConnectionState();

        /// <summary>
        /// Holds one of the ConnectionStateType values declared below.
        /// </summary>
        ConnectionStateType ConnectionState { get; }
        string ServerLocation { get; }
        int ServerTCPPort { get; }
        DateTime serverTime { get; }

        byte[] NetTest ( byte [] ba );
        void SetNetPerfThreshold ( int NetPerfThreshold );
        void EnablePingTimer ( bool Enable );
        void ServerEventTrigger ( EventType Event, object o );
        /// <summary>
        /// Set, Get and Remove share one string key, and values are typed object, so a reader must
        /// cast what GetGlobalClientSettings returns.
        /// </summary>
        void SetGlobalClientSettings(string Key, object o);
        object GetGlobalClientSettings(string Key);
        void RemoveGlobalClientSettings(string Key);
        void MobileAppEditPatientsEnable(bool Enable);
        bool MobileAppEditPatientsEnabled { get; }
        void HIPAALogEnable(bool Enable);
        bool HIPAALogEnabled { get; }
        void PatientSelected ( int patientID );
        void UserSelected ( int userID );
        ServerVersion GetServerVersion();
        ServerProperties GetServerProperties();

        INoahDataManager NoahDataManager { get; }
        INoahEngineDataManager NoahEngineDataManager { get; }
        IGlobalObjectsManager GlobalObjectsManager { get; }

        INotificationManager NotificationManager { get; }
        INoahLicenseManager LicensenManager { get; }
        ILockPatientManager LockPatientManager { get; }
        INoahServerSideManager NoahServerSideManager { get; }
        IServerDataManager ServerDataManager{ get; }

        /// <summary>
        /// The Guid returned by FileOpen is the handle that FileRead, FileWrite and FileClose take;
        /// the path-based Delete, Copy and Move calls need no handle. Mode and Access are the
        /// System.IO enums, for example FileMode.Open with FileAccess.Read.
        /// </summary>
        Guid FileOpen( string Path, System.IO.FileMode Mode, System.IO.FileAccess Access);
        /// <summary>
        /// Count is Int32 here and int in INoahServer, which are the same type, so one method can
        /// satisfy both declarations.
        /// </summary>
        byte [] FileRead(Guid FileHandle, Int32 Count);
        void FileWrite(Guid FileHandle, byte [] Data);
        void FileClose(Guid FileHandle);
        void FileDelete(string Path);
        void FileCopy(string SourcePath, string DestinationPath);
        void FileMove(string SourcePath, string DestinationPath);
    }
	
	/// <summary>
	/// Public contract returned by INoahServerProxy.GetNoahServerManager; the regions only group
	/// members and have no effect on compilation. It declares Dispose itself without deriving from
	/// IDisposable, so a using statement cannot be applied to an INoahServer variable directly.
	/// </summary>
	[ComVisible(false)]
    public interface INoahServer
    {
        #region Debug purpose methods
        void Test();
        byte [] NetTest ( byte [] ba );

        #endregion

        #region Client/Server operational methods
        void SetNetPerfThreshold ( int NetPerfThreshold );
        void EnablePingTimer ( bool Enable );
        void ServerEventTrigger ( EventType Event, object o );
        /// <summary>
        /// Values are typed object, so the result of GetGlobalClientSettings must be cast by the
        /// caller.
        /// </summary>
        void SetGlobalClientSettings(string Key, object o);
        object GetGlobalClientSettings(string Key);
        void RemoveGlobalClientSettings(string Key);
        void MobileAppEditPatientsEnable(bool Enable);
        bool MobileAppEditPatientsEnabled { get; }
        void HIPAALogEnable(bool Enable);
        bool HIPAALogEnabled { get; }
        #endregion

        #region Client Server Connection
        bool ServerConnection();
        void Dispose();
        #endregion

        #region Client notifications
        void PatientSelected ( int patientID );
        void UserSelected ( int userID );
        #endregion
      
        #region Helper methods
        /// <summary>
        /// GetPatient is overloaded on int here and on Guid further down, and GetUser on int and
        /// string, so the argument's static type alone picks which overload is called.
        /// </summary>
        Patient GetPatient ( int patientID );
        User GetUser ( int userID );
        User GetUser ( string LoginName );
        /// <summary>
        /// TenantId is optional and nullable, so callers may omit it and null is passed; UserID is
        /// an out parameter and must be assigned before the method returns normally. Password is
        /// typed object, so a value-type argument is boxed.
        /// </summary>
        bool ValidateLogin(string LoginName, object Password, out int UserID, Guid? TenantId = null);
        Session[] GetSessions ( int patientID );
        #endregion

        #region Patient / User Setup methods
        /// <summary>
        /// Setups are addressed by the pair of a patient or user ID and a moduleID; the Delete and
        /// Put calls in this region take a leading cookie argument that the Get calls do not.
        /// </summary>
        byte [] GetPatientSetup( int patientID, int moduleID );
        void DeletePatientSetup ( int cookie, int patientID, int moduleID );
        void PutPatientSetup ( int cookie, int patientID, int moduleID, byte[] patientSetup );
        byte[] GetUserSetup ( int userID, int moduleID );
        void DeleteUserSetup ( int cookie, int userID, int moduleID );
        void PutUserSetup(int Cookie, int userID, int ModuleID, byte[] userSetup);
        #endregion

        #region  Type specific db source methods
        Action[] GetActions ( int sessionID );
        void DeleteAction ( int cookie, int actionID, int DataTypeCode );
        void DeleteArchivedActions(int cookie, int actionId);
        /// <summary>
        /// action is passed by ref, so the callee may replace the caller's Action reference; ot is
        /// the opType from NoahServerLib, and publicData, privateData and fastView go along in the
        /// same call. GetActionData and GetFastView hand the same pieces back through out
        /// parameters.
        /// </summary>
        void PutAction ( int cookie, int actionID, opType ot, ref Action action, byte[]  publicData, byte[]  privateData, FastView fastView );
        void ArchiveAction(int actionId);
        void GetActionData(int actionID, out byte[] publicData, out byte[] privateData);
        void GetFastView(int actionID, out FastView fastView);
        void DeleteFastView( int actionID);

        void DeleteSession ( int cookie, int sessionID );
        void PutSession ( int cookie, ref Session session );

        /// <summary>
        /// References for an actionID are read and written as whole int arrays.
        /// </summary>
        int [] GetActionReferences ( int actionID );
        void DeleteActionReferences ( int cookie, int actionID );
        void PutActionReferences ( int cookie, int ActionID, int[] actionReferences );
        #endregion

        #region Generic db source methods
        void PatientUpdated(int cookie, int patientID);
		void UserUpdated ( int cookie, int userID );
		int GetActionCollectionCount(int moduleID);
		Action[] GetActionCollection(int moduleID);
        int GetArchivedActionsCount(int actionId, bool selectUnBoundActionArchive);
        Action[] GetArchivedActions(int actionId);
		PatientSetup[] GetPatientSetupForCompanyModules(int moduleId);
		PatientSetup[] GetPatientsSetup(int patientId, int moduleId);
		Patient [] QueryPatient ( Patient Params );
		void PutPatientIdentification ( int patientID, int manufactureID, string identification );
		int[] GetPatientFromIdentification(string identification, int manufactureID);
		void DeletePatientIdentification ( int patientID, int manufactureID, string identification );
		/// <summary>
		/// Both arguments are object passed by ref, so the callee may hand back a different object,
		/// and the caller's variable then refers to it.
		/// </summary>
		void HandleNoahDataObjectWrapper ( ref object noahDataObjectWrapper );
		void HandleNoahEngineDataObject ( ref object noahEngineDataObject );
		/// <summary>
		/// resultString is ref, so it carries a value in and may be replaced on return alongside
		/// the bool result.
		/// </summary>
		bool ValidateXMLAudiogramFormat (byte [] data, ref string resultString );
		bool ValidateXMLFormat ( byte[] data, short dataTypeCode, short dataFmtStd, ref string resultString  );
		void PutValidationFiles ( byte [] ba );
		int GetNumberOfConnectedNoahClients();
		string GetDbManagedAssemblyName();
        Patient PutPatient(Patient patient);
        int QueryPatientCount(Patient Params);
        #endregion

        #region LicenseInfo methods

        void GetLicenseInfo(out LicenseInfo licenseInfo);

        #endregion

        #region UnBoundAction methods

        /// <summary>
        /// These calls follow the shape of the bound action calls above, except that they are
        /// addressed by actionID or a date range instead of sessionID, and PutUnBoundAction takes
        /// no FastView.
        /// </summary>
        int[] GetUnBoundActionIDs(DateTime startDate, DateTime endDate);
        UnBoundAction[] GetUnBoundActions(int[] actionIDs);
        UnBoundAction[] GetArchivedUnBoundActions(int actionId);
        UnBoundAction GetUnBoundAction(int actionID);
        void GetUnBoundActionData(int actionID, out byte[] publicData, out byte[] privateData);
        void PutUnBoundAction(int cookie, int actionID, opType ot, 
            ref UnBoundAction action, byte[] publicData, byte[] privateData);
        void ArchiveUnBoundAction(int actionId);
        void DeleteUnBoundAction(int cookie, int actionID, int DataTypeCode);
        void DeleteArchivedUnBoundActions(int cookie, int actionId);

        int[] GetUnBoundActionReferences(int actionID);
        void DeleteUnBoundActionReferences(int cookie, int actionID);
        void PutUnBoundActionReferences(int cookie, int ActionID, int[] actionReferences);
        #endregion

        #region Preference methods
        byte[] GetPreference(int id);
        void SetPreference(int cookie, int id, byte[] preference, bool allowUpdate);
        #endregion
        void PutNewStorage(string stgName);

        #region ServerInformation
        ServerVersion GetServerVersion();
        ServerProperties GetServerProperties();
        DateTime serverTime { get; }
        #endregion

        #region Single row Action and Session retrieval
        Action GetAction(int actionID);
        Session GetSession(int sessionID);
        #endregion

        #region Activity log
        void HIPAALogAddRec(HIPAALogRec hlr);
        void HIPAALogExAddRec(HIPAALogRec hlr);
        /// <summary>
        /// ObjNextRec is passed by ref, so each call can replace the caller's value; StartDT and
        /// StopDT bound the request, and the archived variant adds an archiveFile argument.
        /// </summary>
        List<HIPAALogRec> HIPAALogRetrieveRecs(ref object ObjNextRec, DateTime StartDT, DateTime StopDT);
        List<HIPAALogRec> HIPAALogRetrieveArchivedRecords(ref object ObjNextRec, DateTime StartDT, DateTime StopDT, string archiveFile);
        string HIPAALogGetArchivedPath();
        bool HIPAALogSaveArchivedPath(string path);
        string[] HIPAALogGetArchivedFiles();
        /// <summary>
        /// Both the archive and delete calls take a cutoff date and return an int.
        /// </summary>
        int HIPAALogArchiveRecords(DateTime priorToDate);
        int HIPAALogDeleteRecords(DateTime priorToDate);
        object HIPAALogBackupActivityLog(string backupPath);
        object HIPAALogRestoreActivityLog(string backupPath);
        HIPAALogCapabilities HIPAALogGetCapabilties();
        #endregion

        #region Agreements
        DataProcessingAgreement GetAgreement(DataProcessingAgreement agreement);
        bool AcceptAgreement(AcceptDataProcessingAgreement acceptedAgreement);
        bool RevokeAgreement();
        #endregion

        object DataAccessNoLogin(object obj);
		int GlobobVersion { get; }
		List<ActionCategory> ActionCategories { get; }
		List<DataType> DataTypes { get; }
		List<Manufacturer> Manufacturers { get; }
		List<ModuleCategory> ModuleCategories { get; }
		List<Protocol> Protocols { get; }

        #region ManufacturerSetup methods
        string[] GetManufacturerSetupKeys(int manufacturerid);
        NoahDataObjects.ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys);
        void PutManufacturerSetup(NoahDataObjects.ManufacturerSetup[] setupdata);
        #endregion
        #region MobileApp methods
        void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs);
        int[] GetMobileAppPermissions(int ModuleID);
        void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs);
        void PutAppPermissions(AppPermission[] appPermissions);
        AppPermission[] GetAppPermissions();
        void DelAppPermissions(AppPermission[] appPermissions);
        MobileApp[] GetMobileApps();
        void RegisterMobileApp(MobileApp mobileApp);
        void UnregisterMobileApp(int ModuleID);
        bool IsHostNameAvailable(string hostName);
        void PutMobileCnf(MobileCnf mobileCnf);
        MobileCnf GetMobileCnf();
        void AddNameToRemoteHost(string hostName);
        void DeleteNameForRemoteHost(string hostName);
        /// <summary>
        /// Returned as IEnumerable&lt;string&gt;, so a caller must enumerate the sequence to learn
        /// how many names it holds.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> GetNamesForRemoteHost();
        System.Collections.Generic.IEnumerable<string> ClaimRemoteHostNames(string ownershipKey);
        void ChangeEmail(string email);
        #endregion
        #region File Access Methods
        Guid FileOpen(string Path, System.IO.FileMode Mode, System.IO.FileAccess Access);
        byte[] FileRead(Guid FileHandle, int Count);
        void FileWrite(Guid FileHandle, byte[] Data);
        void FileClose(Guid FileHandle);
        void FileDelete(string Path);
        void FileCopy(string SourcePath, string DestinationPath);
        void FileMove(string SourcePath, string DestinationPath);
        #endregion
        void RestartMobileServices(bool INet, bool local);
        /// <summary>
        /// The setter takes nullable flags, while GetMobileServicesRunningState reports plain bools
        /// through out parameters.
        /// </summary>
        void SetMobileServicesRunningState(bool? INetStart, bool? localStart);
        void GetMobileServicesRunningState(out bool INETRunning, out bool localRunning);
        void PutAppAcceptStates(AppAcceptState[] appAccepts);
        void PutServiceAppDataRequirements(int ModuleID, AppDataRequirements appDataRequirements);
        Patient GetPatient(Guid patientGuid);
        void CreateDashboardAlert(DashboardAlert dashboardAlert);
        void UpdateDashboardAlert(DashboardAlert dashboardAlert);
        void ArchiveDashboardAlert(Guid alertGUID);
        DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions);
        int[] GetActionIDsFromDashboardGroup(Guid group);
        void PutStaticCallContext(string CallContext);
        NoahGlobalFiles GetLatestNoahGlobalFile(NoahGlobalFilesType fileType);
        void GetUrlContent(string url, string path);
    }

    /// <summary>
    /// Check is pinned to 0 and the rest follow by position, so ThresholdTimeExceeded is 1,
    /// ServerConnectionLost 2 and ReestablishServerConnection 3; reordering the members changes
    /// those numbers.
    /// </summary>
    public enum NetPerfReason
    {
        Check = 0,
        ThresholdTimeExceeded,
        ServerConnectionLost,
        ReestablishServerConnection
    }

    /// <summary>
    /// Unconnected is 0, which is also default(ConnectionStateType), so an unassigned field of this
    /// type reads as Unconnected; the remaining members run from Connected at 1 to Reconnecting at
    /// 4.
    /// </summary>
    public enum ConnectionStateType
    {
        Unconnected=0,      // No connection established yet
        Connected,          // Client application (this dll) connected with NoahServer
        ConnectionError,    // Connection Error
        DisposeConnectionError, // Connection Error
        Reconnecting        // reconnecting
    }

	// opType (the operation codes of PutAction/PutUnBoundAction) is declared in NoahServerLib, beside the
	// manager contract that takes it.
    public enum NoahGlobalFilesType { Undefined = 0, NoahClientUpdate }

    /// <summary>
    /// Factory that produces an INoahServerProxy without taking any arguments.
    /// </summary>
    [ComVisible(false)]
    public interface ICloudRestClientShimCreator
    {
        INoahServerProxy GetNoahCloudRestClientShim( );
    }

    /// <summary>
    /// Derives from IDisposable, so it can be used in a using statement, unlike INoahServer.
    /// </summary>
    [ComVisible(false)]
    public interface INoahServerProxy : IDisposable
    {

        string ServerLocation { get; }
        int ServerTCPPort { get; }

        /// <summary>
        /// Both overloads take the same eight leading arguments; the second adds a trailing
        /// ConnectParams.
        /// </summary>
        void Connect(string ServerName, int servertcpport, IServerEvents eventSink, bool enableUserLimit, NetPerfDel NetPerf, int NetPerfThreshold, System.Guid connectionGUID, string clientVersion);
        void Connect(string ServerName, int ServerTCPPort, IServerEvents eventSink, bool enableUserLimit, NetPerfDel NetPerf, int NetPerfThreshold, System.Guid connectionGUID, string clientVersion, ConnectParams connectParams);
        void Disconnect();
        void RTMHandlerDisconnect();
        bool RESTCommEnabled(RESTCommEnabledParams restCommEnabledParams);
        void ResetAuthenticationToken();
        void LogOffOnThisDevice();

        /// <summary>
        /// The third getter's return type is qualified with NoahServerLib, although that namespace
        /// is not imported in this file.
        /// </summary>
        INoahServer GetNoahServerManager();
        ILockPatient GetLockPatientManager();
        NoahServerLib.INoahServerSideManager GetNoahServerSideManager();


        /// <summary>
        /// Typed Object with a setter, so any value can be stored and a reader must cast it back.
        /// </summary>
        Object NoahCallContext { get; set; }
    }
}
