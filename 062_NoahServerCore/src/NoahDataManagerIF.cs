using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Runtime.CompilerServices;

using log4net;
using log4net.Config;

using PRIVEVEX.Noah.CommonUtil;
using PRIVEVEX.Noah.CoreUtil;
using PRIVEVEX.Noah.CoreUtil.Diagnostics;

using NoahServerLib;
using NoahDataObjects;
using NoahDataInterfaces;
using Action = NoahDataObjects.Action;

namespace NoahServerCore
{
    /// <summary>
    /// Data-access endpoint built per pair of INoahClient and NoahDataManager, so each connected
    /// client gets its own instance over the shared manager.
    /// </summary>
    public class NoahDataManagerIF : ManagerIF, INoahDataManager
    {
        /// <summary>
        /// A single static logger serves every instance; naming it by type makes log lines from
        /// this class filterable in the log4net configuration.
        /// </summary>
        private static  readonly    ILog                    logger = LogManager.GetLogger(typeof(NoahDataManagerIF));  // Log4Net
        
        #region Private

        /// <summary>
        /// NoInlining is set on every member so each method keeps its own stack frame and shows up
        /// by name in stack traces and log call sites.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void                    HandleException     ( Exception e )
        {
        }

        #endregion // Private
        #region Notify callbacks

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 NotifyAllClients    ( NotifyEventArgs args )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void                Notify              ( NotifyEventArgs args )
        {
        }

        #endregion // Notify callbacks 
        #region private

        /// <summary>
        /// The static constructor runs once per AppDomain, before the first use of the type. Every
        /// exception is caught here, because an exception escaping a type initializer would make
        /// the class unusable for the life of the process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static                      NoahDataManagerIF       ()
        {
            // Get a list of legacy managed data types, which historically have not restricted data types using validation.
            try
            {
                // Read once at type initialization, so later changes to the settings are not seen
                // until the process restarts. If the read throws, the field keeps whatever value
                // it had before.
                LegacyUncheckedDataTypes = NoahSettings.GetLegacyValidationUncheckedDT();
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Error encountered in Noah server open: Noah Core data manager instance constructor!", ex);
            }
        }

        #endregion // private
        #region Constructors

        /// <summary>
        /// The client and the manager are supplied by the caller; this class does not create either
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public                      NoahDataManagerIF       ( INoahClient noahClient, NoahDataManager noahDataManager )
        {
        }

        #endregion // Constructors
        #region IDispose pattern

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 Dispose                 ( )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void              InternalDispose         ( bool disposing )
        {
        }

        #endregion // IDispose pattern

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int                  GetNumberOfConnectedNoahClients ()
        {
            return 0;
        }

        #region Patient DataBase Interface Methods
        
        /// <summary>
        /// callContext is an untyped object passed along by the caller, and the same applies in
        /// every member that takes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient              GetPatient              ( int patientID, object callContext )
        {
            return null;
        }


        #endregion // Patient DataBase Interface Methods
        #region PatientSetup DataBase Interface Methods

        /// <summary>
        /// The setup blob is keyed by the pair of patient and module, so one patient can hold a
        /// separate setup for each module.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[]               GetPatientSetup         ( int patientID, int moduleID, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeletePatientSetup      ( int patientID, int moduleID, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PatientSetup[]       GetPatientSetupForCompanyModules( int moduleId, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PatientSetup[]       GetPatientsSetup        ( int patientId, int moduleId, object callContext )
        {
            return null;
        }

        /// <summary>
        /// setupData is an opaque byte array, stored against the same patient and module pair used
        /// by GetPatientSetup and DeletePatientSetup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutPatientSetup         ( int patientID, int moduleID, byte[] setupData, object callContext )
        {
        }

        #endregion // PatientSetup DataBase Interface Methods
        #region User DataBase Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public User                 GetUser                 ( int id, object callContext )
        {
            return null;
        }

        #endregion // User DataBase Interface Methods
        #region UserSetup DataBase Interface Methods

        /// <summary>
        /// UserID is an out parameter, so C# requires it to be assigned on every return path,
        /// including a failed login.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool                 ValidateLogin           ( string LoginName, object Password, out int UserID, object callContext )
        {
            UserID      = 0;
            return true;
        }

        /// <summary>
        /// User setups are keyed by user and module, in the same way as patient setups.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[]               GetUserSetup            ( int userID, int moduleID, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteUserSetup         ( int userID, int moduleID, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutUserSetup            ( int userID, int moduleID, byte[] setupData, object callContext )
        {
        }
        #endregion // UserSetup DataBase Interface Methods
        #region DbManagedAssm Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string               GetDbManagedAssemblyName()
        {
            return null;
        }

        #endregion // DbManagedAssm Interface Methods
        #region SchemaVerify methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateXMLAudiogramFormat(byte[] data, ref string resultString)
        {
            return true;
        }

        /// <summary>
        /// resultString is passed by ref so text can be handed back to the caller alongside the
        /// bool result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateXMLFormat(byte[] data, short dataTypeCode, short dataFmtStd, ref string resultString)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutValidationFiles( byte[] ba )
        {
        }

        #endregion // SchemaVerify methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckIfPublicBlobXmlDataValid(byte[] publicData)
        {
        }

        /// <summary>
        /// newDataFmt must be assigned on every path, so callers always receive a format value even
        /// when the data is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ConverToXMLIfNeeded(int moduleID, short dataType, short dataFmt, byte[] publicData, out short newDataFmt)
        {
            newDataFmt = 0;
            return null;
        }

        #region Action DataBase Interface Methods
        
        /// <summary>
        /// action is passed by ref so the caller sees any replacement object, for example one whose
        /// fields were filled in during the store.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutAction               ( opType ot, ref Action action, byte[] publicData, byte[] privateData, FastView fastView, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 ArchiveAction           ( int actionId, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteAction            ( int actionID, int DataTypeCode, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteArchivedActions   ( int actionId, object callContext )
        {
        }

        /// <summary>
        /// session is passed by ref for the same reason as action in PutAction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutSession              ( ref Session session, object callContext )
        {
        }

        /// <summary>
        /// Both out arrays must be assigned before returning, so either one may come back null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 GetActionData           ( int actionID, out byte[] publicData, out byte[] privateData, object callContext )
        {
            publicData = null;
            privateData = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 GetFastView             ( int actionID, out FastView fastView, object callContext )
        {
            fastView = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteFastView          ( int actionID, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session              GetSession              ( int sessionID, object callContext )
        {
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Session[]            GetSessions             ( int patientID, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteSession           ( int sessionID, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action[]             GetActions              ( int sessionID, object callContext )
        {
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetActionReferences     ( int actionID, object callContext )
        {
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteActionReferences  ( int actionID, object callContext )
        {
        }


        /// <summary>
        /// The given references are tied to actionID; DeleteActionReferences removes them by the
        /// same key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutActionReferences     ( int actionID, int[] actionReferences, object callContext )
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int                  GetActionCollectionCount ( int moduleID, object callContext )
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action[]             GetActionCollection     ( int moduleID, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetArchivedActionsCount(int actionId, object callContext)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action[]             GetArchivedActions      ( int actionId, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient              PutPatient              ( Patient patient, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeletePatient           ( int patientId, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient[]            QueryPatient            ( Patient queryPatient, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int                  QueryPatientCount       ( Patient queryPatient, object callContext )
        {
            return 0;
        }

        /// <summary>
        /// The two dates bound the search range for unbound actions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetUnBoundActionIDs     ( DateTime startDate, DateTime endDate, object callContext )
        {
            return null;
        }

        #endregion // Action DataBase Interface Methods
        // NDM interfaces

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnBoundAction        GetUnBoundAction        ( int ActionID, object callContext )
        {
            return null;
        }

        /// <summary>
        /// The wrapper is passed by ref, so the object the caller holds afterwards may be a
        /// different one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 HandleNoahDataObjectWrapper( ref object noahDataObjectWrapper )
        {
        }


        /// <summary>
        /// action is passed by ref for the same reason as in PutAction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutUnBoundAction        ( opType ot, ref UnBoundAction action, byte[] publicData, byte[] privateData, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 ArchiveUnBoundAction    ( int actionId, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 GetUnBoundActionData    ( int actionID, out byte[] publicData, out byte[] privateData, object callContext )
        {
            publicData = null;
            privateData = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteUnBoundAction     ( int actionID, int DataTypeCode, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteArchivedUnBoundActions( int actionId, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetUnBoundActionReferences ( int actionID, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutUnBoundActionReferences ( int actionID, int[] actionReferences, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeleteUnBoundActionReferences ( int actionID, object callContext )
        {
        }

        /// <summary>
        /// bAllowUpdate is handed in by the caller together with the preference bytes stored under
        /// id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 SetPreference           ( int id, byte[] preference, bool bAllowUpdate, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[]               GetPreference           ( int id, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object               DataAcessNoLogin        ( object obj )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action               GetAction( int actionID, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastView             GetFastView( int actionID, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnBoundAction[]      GetUnBoundActions( int[] actionIDs, object callContext )
        {
            return null;
        }

        #region PatientIdentification DataBase Interface Methods

        /// <summary>
        /// An identification is keyed by patient, manufacturer and identification string together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DeletePatientIdentification ( int patientID, int manufactureID, string identification, object callContext )
        {
        }

        /// <summary>
        /// One identification string can map to several patients, so an array of patient ids is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetPatientFromIdentification ( string identification, int manufactureID, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutPatientIdentification    ( int patientID, int manufactureID, string identification, object callContext )
        {
        }

        #endregion // PatientIdentification DataBase Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetArchivedUnBoundActionsCount(int actionId, object callContext)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnBoundAction[]      GetArchivedUnBoundActions( int actionId, object callContext )
        {
            return null;
        }

        #region HIPAA Log Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 HIPAALogAddRec          (HIPAALogRec hlr, object callContext )
        {
        }

        /// <summary>
        /// ObjNextRec is passed by ref, so its value after the call is visible to the caller.
        /// StartDT and StopDT bound the records that are returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<HIPAALogRec>    HIPAALogRetrieveRecs    (ref Object ObjNextRec, DateTime StartDT, DateTime StopDT, object callContext )
        {
            return null;
        }

        /// <summary>
        /// Same shape as HIPAALogRetrieveRecs, but the records are read from the named archive
        /// file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<HIPAALogRec>    HIPAALogRetrieveArchivedRecords(ref Object ObjNextRec, DateTime StartDT, DateTime StopDT, string archiveFile, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long                 HIPAALogSize            ()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string               HIPAALogGetArchivedPath (object callContext)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HIPAALogSaveArchivedPath(string path, object callContext)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] HIPAALogGetArchivedFiles(object callContext)
        {
            return null;
        }

        /// <summary>
        /// Records dated before priorToDate are the ones selected; the int result is a count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int HIPAALogArchiveRecords(DateTime priorToDate, object callContext)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int HIPAALogDeleteRecords(DateTime priorToDate, object callContext)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object HIPAALogBackupActivityLog(string backupPath, object callContext)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object HIPAALogRestoreActivityLog(string backupPath, object callContext)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HIPAALogCapabilities HIPAALogGetCapabilties(object callContext)
        {
            return default(HIPAALogCapabilities);
        }

        #endregion

        // Manufacturer Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ManufacturerSetup[]  GetManufacturerSetup    ( int manufacturerid, string[]  keys, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[]             GetManufacturerSetupKeys( int manufacturerid, object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutManufacturerSetup    ( ManufacturerSetup[] setupdata, object callContext )
        {
        }

        // Patient Companion Interface Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string              FormatPermissionIDs     ( int[] PermissionIDs)
        {
            return null;
        }

        /// <summary>
        /// Permission ids are stored per ModuleID; DelMobileAppPermissions takes the same pair of
        /// arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutMobileAppPermissions ( int ModuleID, int[] PermissionIDs, object callContext )
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[]                GetMobileAppPermissions ( int ModuleID, object callContext )
        {
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DelMobileAppPermissions ( int ModuleID, int[] PermissionIDs, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string              FormatAppPermissions    ( AppPermission[] appPermissions )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 PutAppPermissions       ( AppPermission[] appPermissions, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPermission[]      GetAppPermissions       ( object callContext )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 DelAppPermissions       ( AppPermission[] appPermissions, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int[]               AppPermissionsToIntArray( AppPermission[] appPermissions )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 RegisterMobileApp       ( MobileApp mobileApp, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void                 UnregisterMobileApp     ( int ModuleID, object callContext )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string              FormatMobileApp         ( MobileApp[] mas )
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobileApp []         GetMobileApps           ( object callContext )
        {
            return null;
        }



        // RDS BETA

        [MethodImpl(MethodImplOptions.NoInlining)]
        public User GetUser(string UserName, object callContext)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutStaticCallContext(string StaticCallContext, object callContext)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutAppAcceptStates(AppAcceptState[] appAccepts, object callContext)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutServiceAppDataRequirements(Int32 ModuleID, Object callContext, AppDataRequirements appDataRequirements)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Patient GetPatient(Guid patientguid, object callContext)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateDashboardAlert(DashboardAlert dashboardAlert, object callContext)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDashboardAlert(DashboardAlert dashboardAlert, object callContext)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ArchiveDashboardAlert(Guid alertGUID, object callContext)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions, object callContext)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int[] GetActionIDsFromDashboardGroup(Guid group, object callContext)
        {
            // default(int[]) is null, not an empty array.
            return default(int[]);
        }

        /// <summary>
        /// Static helper, so it cannot touch instance state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string        Convert2String          ( int[] a )
        {
            return null;
        }
    }
}
