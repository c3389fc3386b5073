using System;
using System.Resources;

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// Database kinds carry explicit numbers, so the stored or transmitted integer (0 or 1) stays
    /// stable even if members are reordered.
    /// </summary>
    public enum DatabaseType
    {
        SQLServerExpress = 0,
        SQLCE = 1
    }

    [Serializable]
    public enum ExternalEventType
    {
        /// <summary>
        /// Values are fixed explicitly, so the integer 0 or 1 keeps its meaning wherever an
        /// ExternalEventType is stored or passed as a number.
        /// </summary>
        PatientNhaxExport = 0,
        PatientOtherExport = 1
    }

    public enum LoginProvider
    {
        None = 0,
        ActiveDirectory = 1,
        OpenID = 2,
        OpenIDConnect = 3,
        /// <summary>
        /// Internal is sign-in against Noah's own users, the same as None (no outside provider).
        /// Hybrid mixes Active Directory sign-in with Noah's own users.
        /// </summary>
        Internal = None,
        /// <summary>
        /// Hybrid is given 4 explicitly because the member before it, Internal, equals None (0);
        /// without the number it would become 1 and collide with ActiveDirectory. Since Internal
        /// and None share 0, comparisons cannot tell them apart, and ToString on 0 may return
        /// either name.
        /// </summary>
        Hybrid = 4
    }

    /// <summary>
    /// Notification codes run 0 to 12 with explicit numbers; Undefined sits at 5, between the
    /// failure kinds, so code must not treat values above 4 as the non-failure group.
    /// </summary>
    public enum Noah4DBBackupNotificationType
    {
        CompactFailed = 0,
        RepairFailed = 1,
        RestoreFailed = 2,
        BackupFailed = 3,
        NewDbFailed = 4,
        Undefined = 5,
        UnsufficentSpace = 6,
        Authentication = 7,
        FileNotFound = 8,
        PathToLong = 9,
        DestinationPathCouldBeResolved = 10,
        DirectoryNotFound = 11,
        IoError = 12
    }

    public enum Noah4EngineCommandEnum
    {
        /// <summary>
        /// Commands run contiguously from 0 to 26. Several names repeat in Noah4SystemCommandEnum
        /// with other numbers (GetConfigurationData is 2 here but 24 there), so an integer command
        /// code is only meaningful together with the enum it came from.
        /// </summary>
        DeleteConfigurationData = 0,
        DeleteConfigurationDatabyScope = 1,
        GetConfigurationData = 2,
        PutConfigurationData = 3,
        PutConfigurationDataByPropertyValue = 4,
        GetConfigurationDataObjects = 5,
        GetAllConfigurationDataByScope = 6,
        DeleteConfigurationById = 7,
        UpdateConfigurrationDataById = 8,
        PutConfigurationdataByScope = 9,
        InstallNoah4UpdateService = 10,
        GetNumberOfChuncksFromFile = 11,
        GetChunckFromFile = 12,
        GetCollectComand = 13,
        GetDatabaseInfo = 14,
        CreateCFGBackup = 15,
        CompactCFGDB = 16,
        RepairCFGDB = 17,
        RestoreCFGDB = 18,
        NewCFGDB = 19,
        GetSystemHelperLevel = 20,
        GetSystemHelperFile = 21,
        SetSystemHelperFile = 22,
        GetTempPath = 23,
        FileSize = 24,
        SetSystemHelperFileGE48 = 25,
        GetSystemHelperVersion = 26
    }

    public enum Noah4NotificationTypeEnum
    {
        /// <summary>
        /// Values run 0 to 11; 0 is PatientAdded, so an unset field of this type reads as
        /// PatientAdded rather than as "no notification".
        /// </summary>
        PatientAdded = 0,
        PatientUpdated = 1,
        PatientDeleted = 2,
        UpdatePatientList = 3,
        InitiateImport = 4,
        NoahDbBackup = 5,
        NoahCfgValuesAdded = 6,
        LaunchConfigWizard = 7,
        MessageAdded = 8,
        MessageDeleted = 9,
        MessageIssueResolved = 10,
        ResolvePatient = 11
    }

    public enum Noah4SystemCommandEnum
    {
        /// <summary>
        /// Commands are numbered contiguously from 0 to 150, so a new command appended after 150
        /// keeps every existing code unchanged; inserting in the middle would shift all later
        /// numbers.
        /// </summary>
        ValidateUser = 0,
        ValidateUserSingleSignOn = 1,
        ManageSingleSignOnID = 2,
        GetSingleSignOnID = 3,
        IsLoginSystemEnabled = 4,
        GetUsers = 5,
        GetUser = 6,
        DeleteUser = 7,
        PutUser = 8,
        GetRoles = 9,
        GetDefaultRoles = 10,
        GetRole = 11,
        GetRoleFromUserID = 12,
        PutRole = 13,
        GetPatients = 14,
        GetPatientsCount = 15,
        GetPatient = 16,
        PutPatient = 17,
        DeletePatient = 18,
        GetPatientComment = 19,
        PutPatientComment = 20,
        GetDatabaseProperties = 21,
        DeleteConfigurationData = 22,
        DeleteConfigurationDatabyScope = 23,
        GetConfigurationData = 24,
        PutConfigurationData = 25,
        PutConfigurationDataByPropertyValue = 26,
        GetConfigurationDataObjects = 27,
        NotifyBackupToBeExecuted = 28,
        CreateCoreBackup = 29,
        CreateCFGBackup = 30,
        GetAllConfigurationDataByScope = 31,
        DeleteConfigurationById = 32,
        UpdateConfigurrationDataById = 33,
        PutConfigurationdataByScope = 34,
        GetAllScopes = 35,
        GetActionIDsWithFastView = 36,
        CreateEtonaBackup = 37,
        CheckDbSize = 38,
        CompactDB = 39,
        RepairDB = 40,
        RestoreDB = 41,
        NewDB = 42,
        CompactEtonaDB = 43,
        RepairEtonaDB = 44,
        GetActionsForPatient = 45,
        GetPurgeRestoreActionsForPatient = 46,
        PurgeActions = 47,
        RestoreActions = 48,
        SetLoginSystemInf = 49,
        GetLoginSystemInf = 50,
        GetPatientNumbering = 51,
        PutPatientNumbering = 52,
        CheckUniquepatientNo = 53,
        AdvancedSearch = 54,
        GetNoah4SessionsForPatient = 55,
        GetNoah4ActionsForSession = 56,
        GetNoah4ActionsInclusiveFastViewsForSession = 57,
        PutNoah4Action = 58,
        GetPutNoah4Session = 59,
        GetNoah4ActionForImportMerge = 60,
        GetActionRefsForAction = 61,
        PutActionRefsForAction = 62,
        PutBundledActionRefsForAction = 63,
        GetPatientComments = 64,
        GetPatientIdentifications = 65,
        PutPatientIdentification = 66,
        GetPatientModuleSetupData = 67,
        PutPatientModuleSetupData = 68,
        SendNotificationToAll = 69,
        GetActionManufacturers = 70,
        CancelJob = 71,
        JobStatus = 72,
        FinishJob = 73,
        StartAdvancedSearchJob = 74,
        StartCoreBackupJob = 75,
        StartCompactDBJob = 76,
        StartRepairDBJob = 77,
        StartRestoreDBJob = 78,
        StartNewDBJob = 79,
        GetDatabaseInfo = 80,
        CompactCFGDB = 81,
        RepairCFGDB = 82,
        RestoreCFGDB = 83,
        NewCFGDB = 84,
        GetPatientsAsync = 85,
        GetPatientsCountAsync = 86,
        GetPatientIdByBackEndSystemPatientId = 87,
        GetUserIdFromUserInitials = 88,
        IsResolveNeeded = 89,
        IsWELVOLIAEnabled = 90,
        GetPatientsToResolve = 91,
        UpdateResolvedPatientInWELVOLIA = 92,
        GetPatientIdsByPatientFirstLastName = 93,
        GetNoah4Action = 94,
        WebExportNoah4Action = 95,
        GetWELVOLIAConfiguration = 96,
        GetCustomMetaDataAssembly = 97,
        UpdatePatientIdBackEndSystemPatientId = 98,
        GetUnInstalledModulesDef = 99,
        CheckDuplicatePatient = 100,
        GetAllMessages = 101,
        GetActiveMessagesByMessageGroup = 102,
        GetMessage = 103,
        PutMessage = 104,
        DeleteMessage = 105,
        GetJournalActions = 106,
        GetPatientData = 107,
        PutPatientData = 108,
        GetCategoryByID = 109,
        GetCategories = 110,
        PutCategory = 111,
        GetCategoryReferenceBypatientId = 112,
        PutCategoryRefeence = 113,
        DeleteCategory = 114,
        DeleteCategoryReference = 115,
        ResetBespid = 116,
        GetCategoryReferenceByCategoryId = 117,
        GetPcIdentifier = 118,
        SearchForDuplicatePatientsAsync = 119,
        GetDuplicatePatientsDataAsync = 120,
        MergeDuplicatePatients = 121,
        GetMergedDuplicatesInfo = 122,
        DeleteMergedDuplicatesInfo = 123,
        UnmergePatient = 124,
        ActionGUIDExists = 125,
        GetNoah4PatientsToResolve = 126,
        SetTotalTime = 127,
        RemoveTotalTime = 128,
        GetTotalTimeSet = 129,
        IsTimeRunning = 130,
        /// <summary>
        /// The "2" variants take their own codes (127 to 130 versus 131 to 134), so both sets can
        /// be dispatched separately.
        /// </summary>
        SetTotalTime2 = 131,
        RemoveTotalTime2 = 132,
        GetTotalTimeSet2 = 133,
        IsTimeRunning2 = 134,
        CreateActivityLogBackup = 135,
        StartActivityLogBackupJob = 136,
        RestoreActivityLog = 137,
        StartRestoreActivityLogJob = 138,
        PutNoah4ActionNHAXImport = 139,
        GetPatientExportData = 140,
        ImportPatients = 141,
        GetActionsForAllSessions = 142,
        GenerateExternalEvent = 143,
        GetNoahESUsers = 144,
        GetPortalInfos = 145,
        LogOffOnThisDevice = 146,
        ImportPatientData = 147,
        GetPatientGroups = 148,
        PutPatientGroupPatientMember = 149,
        DeletePatientGroupPatientMember = 150
    }

    public enum NoahESRoleId
    {
        /// <summary>
        /// These numbers differ from RoleID: Level1 is 3 here but 1 in RoleID, so converting
        /// between the two role enums through their integer values maps the wrong role.
        /// </summary>
        BusinessDecisionMaker = 0,
        TechnicalAdministration = 1,
        AdministrativeSupport = 2,
        Level1 = 3,
        Level2 = 4
    }

    public enum NoahMessageGroupEnum
    {
        /// <summary>
        /// None is 0, so default(NoahMessageGroupEnum) and any unset field are None.
        /// </summary>
        None = 0,
        DatabaseBackup = 1,
        SoftwareUpdates = 2,
        DatabaseSize = 3,
        WELVOLIALicense = 4
    }

    public enum NoahMessageSeverityEnum
    {
        /// <summary>
        /// None is 0 and is the default; the named severities take 1 to 3, so sorting by numeric
        /// value puts Critical before Severe before Info.
        /// </summary>
        None = 0,
        Critical = 1,
        Severe = 2,
        Info = 3
    }

    [Serializable]
    public enum PatientGroupType
    {
        /// <summary>
        /// The numbers have a gap: Location is 0 and PatientGroup is 10, with 1 to 9 unnamed.
        /// Casting such an integer still yields a PatientGroupType, and the default value is
        /// Location.
        /// </summary>
        Location = 0,
        PatientGroup = 10
    }

    public enum RoleID
    {
        /// <summary>
        /// None is -1 rather than 0, so default(RoleID) and any unassigned RoleID field are
        /// Administrator (0), not None; code that means "no role" must set None explicitly.
        /// </summary>
        None = -1,
        Administrator = 0,
        Level1 = 1,
        Level2 = 2
    }
    
    [Flags]
    public enum UserRights
    {
        /// <summary>
        /// Each right is a single bit from 1 to 2048, so rights combine with bitwise OR and are
        /// tested with (rights &amp; X) == X; for example, 1 | 4 = 5 grants SetUserCnfOptions and
        /// ImpExpNativeNoahFormat, and ToString on 5 gives "SetUserCnfOptions,
        /// ImpExpNativeNoahFormat".
        /// </summary>
        None = 0,
        SetUserCnfOptions = 1,
        SetUserPassword = 2,
        ImpExpNativeNoahFormat = 4,
        ImpExpOtherFormat = 8,
        DeleteData = 16,
        PrintClientDemographicData = 32,
        ViewNoahRelatedActions = 64,
        PrintNoahRelatedActions = 128,
        InstUInstModules = 256,
        DBAdm = 512,
        SetupClientDemographicData = 1024,
        ViewActivityLogFile = 2048,
        /// <summary>
        /// All is 4095, which is 2^12 - 1, the OR of all twelve single-bit rights; a new right at
        /// 4096 would not be included in All unless this value is raised to 8191.
        /// </summary>
        All = 4095
    }

    public enum ValidateUserResult
    {
        /// <summary>
        /// Failure is 0, so an uninitialised ValidateUserResult reads as Failure; NoConnectedUser
        /// and UserAlreadyConnected are separate from both Success and Failure, so a check for
        /// Success alone rejects them too.
        /// </summary>
        Failure = 0,
        Success = 1,
        NoConnectedUser = 2,
        UserAlreadyConnected = 3
    }

}
