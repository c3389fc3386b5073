using NC = Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    public partial class BusinessAPI
    {
        /// <summary>
        /// The events BusinessAPIEvent raises. The applications name some events in more than one
        /// way; those names share a value. ToNOAHEventType says which ones the NOAH client raises.
        /// </summary>
        public enum NOAHEventType
        {
            NotAnEvent = 0,
            PatientChanged,
            PatientAdded,
            PatientDetailsUpdated,
            PatientDeleted,
            PatientLocked,
            PatientUnLocked,
            UserAdded,
            UserUpdated,
            UserDeleted,
            SessionAdded,
            SessionDeleted,
            MetaDataInserted,
            MetaDataUpdated,
            MetaDataDeleted,
            MetaDataPositionChanged,
            ModuleAdded,
            ModuleRemoved,
            ModuleUpdated,
            ModuleStarted,
            ModuleStopped,
            LANGUAGE_CHANGED,
            NOAHEVENT_CURRENT_USER_CHANGED,
            NOAHEVENT_NOAHDB_CHANGED,
            NOAHEVENT_DS_CODES_CHANGED,
            DatabaseCommandHandlerEvent,
            MustDisconnect,
            LostConnection,
            HandshakeComplete,
            GlobalClientSettingChanged,
            GlobalRightChanged,
            NoahMobileSettingsAdded,
            NoahMobileSettingsChanged,
            NoahMobileSettingsRemoved,
            NoahMobileLogReceived,
            MobilesUserRightUpdated,
            MobilityCnfAdded,
            MobilityCnfUpdated,
            MobilityCnfRemoved,
            BackupAdded,
            BackupDeleted,
            BackupUpdated,
            GetBackupLogs,
            RestoreCompleted,
            ConfigurationAdded,
            ConfigurationRemoved,
            ConfigurationUpdated,
            RoleAdded,
            RoleRemoved,
            RoleUpdated,
            RightsAdded,
            RightsRemoved,
            RightsUpdated,
            Msg_LoginLogoutFailed,
            ServerAdded,
            ServerDeleted,
            ServerChanged,
            PluginActivated,
            PluginDeactivated,
            PluginInstalled,
            PluginUninstalled,
            EngineDatabaseSynchronized,
            NoahESSynchronizeStarted,
            NoahESSynchronizeSendProgress,
            NoahESSynchronizeReceiveProgress,
            NoahModuleDatabaseUpdateNotification,
            UpdatedWELVOLIAPatientListRefreshed,
            DataReceived,
            DataSent,
            ExamModified,
            NewResultPosted,
            ExamResultsModified,
            ResultDeleted,
            AlertAssigned,
            AlertReceived,
            AlertClosed,
            AlertReopened,
            AlertArchived,
            DashboardOwnershipRemoved,
            DashboardPatientTickedReady,
            DashboardPatientTickedUnready,
            DASHBOARDALERT_COMPLETED,
            BARCODE_NOT_FOUND,
            MULTIPLE_BARCODE,
            MULITPLE_BARCODE_SINGLE_ACTION,
            EXIT_PATIENT,
            PATIENT_SELECTED,
            PATIENT_RESELECTED,
            PATIENTERASED,
            PATIENTMERGED,
            UPDATED_NUMBER_OF_TESTS,
            TEST_INCONSIST_EXIT,
            TEST_INCONSIST_RES_GOTO_EXIT,

            NOAHMustDisconnect = MustDisconnect,
            NOAHEVENT_PATIENT_CHANGED = PatientChanged,
            NOAHEVENT_LANGUAGECHANGED = LANGUAGE_CHANGED,
            NOAHEVENT_GPDP_EVENT_RECEIVED = DatabaseCommandHandlerEvent,
            MessageGPDPEvent = DatabaseCommandHandlerEvent,
            AppEvent = DatabaseCommandHandlerEvent,
            PatientDetailsDeleted = PatientDeleted,
            MODULE_ADDED = ModuleAdded,
            MODULE_REMOVED = ModuleRemoved,
            MODULE_UPDATED = ModuleUpdated,
            MODULE_CONNECTED = ModuleStarted,
            MODULE_DISCONNECTED = ModuleStopped,
            /// <summary>
            /// Each of the three refreshes the module menu: a module added, updated or removed.
            /// </summary>
            ModuleListChanged = ModuleAdded,
            ModuleDatabaseChanged = ModuleUpdated,
            ModuleServerChanged = ModuleRemoved,
        }

        /// <summary>
        /// The pages of the NOAH Console (same values as the client's).
        /// </summary>
        public enum NoahConsoleAction
        {
            None = NC.NoahConsoleAction.None,
            GeneralSystemAndPlugin = NC.NoahConsoleAction.GeneralSystemAndPlugin,
            UserAdmin = NC.NoahConsoleAction.UserAdmin,
            DatabaseBackup = NC.NoahConsoleAction.DatabaseBackup,
            MessageBoard = NC.NoahConsoleAction.MessageBoard,
            LogViewer = NC.NoahConsoleAction.LogViewer,
            NetworkDiagnostic = NC.NoahConsoleAction.NetworkDiagnostic,
            NoahMobileConfiguration = NC.NoahConsoleAction.NoahMobileConfiguration,
            NoahMobileSync = NC.NoahConsoleAction.NoahMobileSync,
            WebIntegration = NC.NoahConsoleAction.WebIntegration,
        }

        public enum NoahConsoleActionIcon
        {
            None = NC.NoahConsoleActionIcon.None,
            Information = NC.NoahConsoleActionIcon.Information,
            Warning = NC.NoahConsoleActionIcon.Warning,
            Error = NC.NoahConsoleActionIcon.Error,
        }

        /// <summary>
        /// The result of opening a patient (same values as the client's).
        /// </summary>
        public enum SwitchPatientRes
        {
            Success = NC.SwitchPatientRes.Success,
            Opened_Sucessfully = Success,
            Failure = NC.SwitchPatientRes.Failure,
            FailureUserLockedPatient = NC.SwitchPatientRes.FailureUserLockedPatient,
            FailureModuleLockedPatient = NC.SwitchPatientRes.FailureModuleLockedPatient,
            FailureConfidentalPatient = NC.SwitchPatientRes.FailureConfidentalPatient,
            FailureInactivePatient = NC.SwitchPatientRes.FailureInactivePatient,
            AlreadyLockedByCurrentUserSameModule = NC.SwitchPatientRes.AlreadyLockedByCurrentUserSameModule,
        }
    }

    /// <summary>
    /// The Noah Mobile data centre a remote host is provisioned in, by continent; the GDPR members
    /// switch the EU rules on or off.
    /// </summary>
    public enum GeoLocation
    {
        Undefined = 0,
        EU,
        NA,
        SA,
        AF,
        AN,
        AS,
        OC,
        EnableEUGDPR,
        DisableEUGDPR,
    }

    /// <summary>
    /// What a mobile app may read: nothing, the default permissions, or all.
    /// </summary>
    public enum AppAccessLevel
    {
        Default = NC.NCAppAccessLevel.Default,
        Block = NC.NCAppAccessLevel.Block,
        All = NC.NCAppAccessLevel.All,
    }

    /// <summary>
    /// Same values as the server's NoahDataObjects.AlertAssignee.
    /// </summary>
    public enum AlertAssignee
    {
        All = NoahDataObjects.AlertAssignee.All,
        MyUser = NoahDataObjects.AlertAssignee.MyUser,
        Unassigned = NoahDataObjects.AlertAssignee.Unassigned,
        MyUnresolved = NoahDataObjects.AlertAssignee.MyUnresolved,
        Anyone = NoahDataObjects.AlertAssignee.Anyone,
    }

    /// <summary>
    /// A dashboard alert's priority as the server stores it (1 highest).
    /// </summary>
    public enum Priority
    {
        Priority1 = 1,
        Priority2 = 2,
        High = Priority1,
        Normal = Priority2,
    }

    public enum SortOrder
    {
        Recent,
        RecentReverse,
        Lastname,
        LastnameReverse,
    }

    public enum OpenAlertOption
    {
        Url,
        Action,
        Module,
    }

    public enum HIPAPatientActivityInf
    {
        View,
        CreatePatient,
        EditPatient,
        Modify,
        DeletePatient,
        Delete,
        Patient_Data_Printout,
        Report_Printout,
        ExportPatients,
        ExportDataCSV,
        ExportData_XML,
        NewPatientImported,
        PatientAppendedViaImport,
        PatientReplacedViaImport,
    }

    public enum HIPAActionActivityInf
    {
        Print,
        FastView,
        Delete,
    }

    public enum HIPAASystemActivityInf
    {
        NoahAdministration,
        RolesManagement,
        ChangedLoginSystem,
        ConfigurationChanged,
    }

    public enum HIPAUserActivityInf
    {
        UserCreated,
        UserChanged,
        UserDeleted,
        RoleChanged,
    }
}
