/*
 * Declares the WCF service contracts that a business system calls for patient import and update,
 * configuration import, queries, job control, image rendering and conformance requests. A second
 * contract moves one patient's record as a byte array in each direction. The enums beside them
 * name import modes, input kinds, file section tags, native import choices and numbered PP_
 * variable slots. A patient subtype adds a read offset and import settings. IWebDatabaseCallback
 * lists the database operations the web side depends on, and it extends IDisposable so its holder
 * can release it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ICSharpCode.SharpZipLib.Zip;
using NoahDataObjects;
using NoahWebIntegration.NoahBusinessSystemSide;
using System.ServiceProcess;

using log4net;
using log4net.Config;

using NOAHBSIntegServerDBCore;
using NoahSystemCS_SharedLib;


namespace NoahWebIntegration
{
    /// <summary>
    /// In declared order Update is 0 and UpdateIncludingBespid is 3, so Update is what an unset
    /// field of this type holds.
    /// </summary>
    public enum ImportPatientType
    {
        Update, Insert, Resolve, UpdateIncludingBespid
    }

    /// <summary>
    /// One member names each operation of the record transfer contract below.
    /// </summary>
    public enum PatientRecordTransferInputEnum
    {
        PatientRecordTransfer, PatientRecordReceive
    }

    /// <summary>
    /// Members pair by name with ImportPatients, PatientUpdate, ImportConfigurationSettings and
    /// DoQuery; PatientImport is 0 and so the default.
    /// </summary>
    public enum WebInputEnum
    {
        PatientImport, PatientUpdate, ConfigurationImport, BesQuery
    }
    /// <summary>
    /// Same as the web service interface.
    /// </summary>
    [ServiceContract(Namespace = "http://privevex.org")]
    public interface INoahBusinessIntegrationWebInterface
    {
        /// <summary>
        /// The payload arrives as one string, with NoahLocation and BusinessSystemUserId alongside
        /// it. The operation returns nothing, so a failure can reach the caller only as a fault.
        /// </summary>
        [OperationContract]
        void ImportPatients(string NoahLocation, string BusinessSystemUserId, string data);

        [OperationContract]
        void PatientUpdate(string OldBusinessSystemPatientId, string BusinessSystemPatientId);

        [OperationContract]
        void ImportConfigurationSettings(ConfigurationType cfgType, string data);

        /// <summary>
        /// Unlike the import calls, this one hands its answer back to the caller as a string.
        /// </summary>
        [OperationContract]
        string DoQuery(string BusinessSystemUserId, string data);

        /// <summary>
        /// CancelJob, Resend and Status all address work by the same string job id; the first two
        /// answer with a bool, and Status answers with an array of JobStatus records.
        /// </summary>
        [OperationContract]
        bool CancelJob(string jobid);

        [OperationContract]
        void HaltTransmitter(bool bHalt);

        /// <summary>
        /// Output size is set by height, width and dpi; additionalProperties carries further
        /// Property items, and the result comes back as a string.
        /// </summary>
        [OperationContract]
        string GetImageOfData(int datatypecode, int dataformatcode, string publicdata,
                    int height, int width, int dpi,
                    string imagetype,
                    int regioncode, int languagecode, Property[] additionalProperties);

        [OperationContract]
        int RequestWELVOLIAConformanceLevel(int requestlevel);
        
        [OperationContract]
        bool Resend(string jobid);
        
        [OperationContract]
        JobStatus[] Status(string jobid);
    }

    /// <summary>
    /// Record Transfer interface.
    /// </summary>
    [ServiceContract(Namespace = "http://privevex.org")]
    public interface INoahBusinessPatientRecordTransferInteface
    {
        /// <summary>
        /// Returns one patient's record as raw bytes, looked up by the business system patient id.
        /// </summary>
        [OperationContract]
        byte[] PatientRecordTransfer(string BusinessSystemPatientId);

        /// <summary>
        /// Takes the record as raw bytes with a location and a user, as ImportPatients does with
        /// its string data, and returns an int.
        /// </summary>
        [OperationContract]
        int PatientRecordReceive(string NoahLocation, string BusinessSystemUserId, byte[] patientData);
    }


    /// <summary>
    /// With no access modifier this enum is internal to the assembly; the section tags run
    /// consecutively from 0x201 to 0x205.
    /// </summary>
    enum NHAxFileSections
    {
        ROOTSECTION = 0x00000201,

        PATIENTDIRECTORY = 0x00000202,

        USERSECTION = 0x00000203,

        MICSSECTION = 0x00000204,

        PATIENTSECTION = 0x00000205,
    }
    
    /// <summary>
    /// The defaults make a fresh instance describe a New import at offset 0, with forcedid 0 and
    /// ForceUseThisPatientNo set to true.
    /// </summary>
    public class Noah4PatientDirectory : NoahSystemCS_SharedLib.Noah4Patient
    {
        public long offset { get; set; } = 0;
        public NativeImportOptions ImportOption { get; set; } = NativeImportOptions.New;
        public int forcedid { get; set; } = 0;
        public bool ForceUseThisPatientNo { get; set; } = true;
    }

    /// <summary>
    /// New is declared first, so it is also the default value of this enum.
    /// </summary>
    public enum NativeImportOptions
    {
        New, Replace, Merge, Skip
    }

    /// <summary>
    /// The values are not in declared order, and VAR_USER_DEF_1 and VAR_USER_DEF_3 are both 10, so
    /// they compare equal as one value.
    /// </summary>
    public enum PP_ENUM_VERS
    {
        VAR_PRODUCT = 11,
        VAR_DISTRIBUTOR = 12,
        VAR_USER_DEF_1 = 10,
        VAR_USER_DEF_2 = 9,
        VAR_USER_DEF_3 = 10,
        VAR_USER_DEF_4 = 5
    }
    
    /// <summary>
    /// Numbered 1 to 33 without gaps, so 0 matches no member.
    /// </summary>
    public enum PP_VAR_CHAR
    {
        VAR_COMPANY = 1,
        VAR_NAME = 2,
        VAR_ADDRESS1 = 3,
        VAR_ADDRESS2 = 4,
        VAR_ADDRESS3 = 5,
        VAR_PHONE1 = 6,
        VAR_PHONE2 = 7,
        VAR_SERIAL_TEXT = 8,
        VAR_EXPIRE_TYPE = 9,
        VAR_UDEF_CHAR_1 = 10,
        VAR_UDEF_CHAR_2 = 11,
        VAR_UDEF_CHAR_3 = 12,
        VAR_UDEF_CHAR_4 = 13,
        VAR_UDEF_CHAR_5 = 14,
        VAR_UDEF_CHAR_6 = 15,
        VAR_UDEF_CHAR_7 = 16,
        VAR_UDEF_CHAR_8 = 17,
        VAR_UDEF_CHAR_9 = 18,
        VAR_UDEF_CHAR_10 = 19,
        VAR_EZTRIAL_COMPNO_DRIVE = 20,
        VAR_EZTRIAL_SYSDIR_FILENAME = 21,
        VAR_EZTRIG_COMPNO_DRIVE = 22,
        VAR_EZTRIAL_REG_ALIAS1 = 23,
        VAR_EZTRIAL_REG_ALIAS2 = 24,
        VAR_EZTRIG_DLG_LABELS = 25,
        VAR_AUTOCL_PROXY_ADDR = 26,
        VAR_AUTOCL_URL_VISIT = 27,
        VAR_AUTOCL_URL_BUYNOW = 28,
        VAR_AUTOCL_URL_UNLOCK = 29,
        VAR_AUTOCL_URL_REGISTER = 30,
        VAR_EZTRIAL_COMPNO_FILE = 31,
        VAR_EZTRIG_COMPNO_FILE = 32,
        VAR_LICENSEPW = 33
    }
    
    /// <summary>
    /// Numbered 1 to 9 without gaps, so 0 matches no member.
    /// </summary>
    public enum PP_VAR_DATE
    {
        VAR_EXP_DATE_SOFT = 1,
        VAR_EXP_DATE_HARD = 2,
        VAR_LAST_DATE = 3,
        VAR_LAST_TIME = 4,
        VAR_UDEF_DATE_1 = 5,
        VAR_UDEF_DATE_2 = 6,
        VAR_UDEF_DATE_3 = 7,
        VAR_UDEF_DATE_4 = 8,
        VAR_UDEF_DATE_5 = 9
    }
    
    /// <summary>
    /// Numbered 1 to 29 without gaps, so 0 matches no member.
    /// </summary>
    public enum PP_VAR_NUM
    {
        VAR_SERIAL_NUM = 1,
        VAR_EXP_COUNT = 2,
        VAR_EXP_LIMIT = 3,
        VAR_LAN_COUNT = 4,
        VAR_LAN_LIMIT = 5,
        VAR_INSTALL_COUNT = 6,
        VAR_INSTALL_LIMIT = 7,
        VAR_AUTHORIZED_COMPS = 8,
        VAR_UDEF_NUM_1 = 9,
        VAR_UDEF_NUM_2 = 10,
        VAR_UDEF_NUM_3 = 11,
        VAR_UDEF_NUM_4 = 12,
        VAR_UDEF_NUM_5 = 13,
        VAR_LF_CHECKSUM = 14,
        VAR_EZTRIAL_SOFT_BINDING = 15,
        VAR_EZTRIAL_HARD_BINDING = 16,
        VAR_EZTRIAL_COMPNO_THRESHOLD = 17,
        VAR_EZTRIAL_CONVERT_COPIES = 18,
        VAR_EZTRIAL_UPDATE_LAST_TIME = 19,
        VAR_EZTRIAL_COMPNO_ALGORITHMS = 20,
        VAR_EZTRIAL_FILE_VERSION = 21,
        VAR_EZTRIG_FLAGS = 22,
        VAR_EZTRIG_COMPNO_ALGORITHMS = 23,
        VAR_EZTRIG_SEED = 24,
        VAR_EZTRIG_REGKEY2SEED = 25,
        VAR_EZTRIAL_DAYS_TO_RUN = 26,
        VAR_EZTRIAL_TIMES_TO_RUN = 27,
        VAR_LICENSEID = 28,
        VAR_CUSTOMERID = 29
    }
    /// <summary>
    /// An interface which defines what the database-side of this web service needs to implement.
    /// </summary>
    public interface IWebDatabaseCallback : IDisposable
    {
        /// <summary>
        /// Most patient lookups below take an int id, and several methods map string ids such as
        /// bespid or patientno to that int.
        /// </summary>
        void HIPAALogAddRec(HIPAALogRec hlr);
        int[] GetActionRefsForAction(int actionid);
        void PutActionRefsForAction(int actionId, int[] refActionIds);
        void DeletePatient(int patientId);
        /// <summary>
        /// The Nullable parameters let either the start or the end date be left open; the result
        /// maps int keys to lists of ints.
        /// </summary>
        Dictionary<int, List<int>> WELVOLIABesQuery(Nullable<DateTime> startdate, Nullable<DateTime> enddate, int[] DataTypeCodes, String[] BusinessSystemPatientIDs);
        int UpdatePatientId(string NoahPatientId, string BesPid);
        int UpdatePatientIdBackEndSystemPatientId(int patientid, string BesPid);
        int GetUserIdFromUserInitials(string initials);
        int GetPatientIdByBackEndSystemPatientId(string bespid);
        int[] GetPatientIdsByPatientFirstLastName(string firstname, string lastname);
        /// <summary>
        /// Exposed as a read-only property rather than a method call.
        /// </summary>
        bool IsAutoNumberingEnabled { get; }
        int GetPatientIDByPatientNo(string patientno);
        List<NoahSystemCS_SharedLib.Noah4CategoryReference> GetCategoryReferencesBypatientId(int patientId);
        NoahSystemCS_SharedLib.Noah4Category GetCategoryByID(int categoryId);
        NoahSystemCS_SharedLib.Noah4Category[] GetCategories();
        int PutCategory(NoahSystemCS_SharedLib.Noah4Category noah4Category);
        void PutCategoryReference(NoahSystemCS_SharedLib.Noah4CategoryReference noah4CategoryReference);
        string GetPatientNoFromBespid(string bespId);
        Noah4Patient GetNoah4Patient(int PatientID);
        Noah4Session[] GetNoah4SessionsForPatient(int PatientID);
        Noah4Action[] GetNoah4ActionsForSession(int SessionID);
        Noah4Action GetNoah4ActionFromID(int actionid);
        Noah4PatientModuleSetupData[] GetPatientModuleSetupData(int PatientID);
        Noah4PatientIdentification[] GetPatientIdentifications(int PatientID);
        Noah4PatientComment[] GetPatientComments(int PatientID);
        int PutNoah4Patient(Noah4Patient patient);
        /// <summary>
        /// Takes a session and hands a session back, whereas PutNoah4Patient returns an int.
        /// </summary>
        Noah4Session GetPutNoah4Session(Noah4Session session);
        Noah4Action PutNoah4Action(Noah4Action action);
        /// <summary>
        /// The signature of an export names these: whether the database is being merged (0 = no), the
        /// remote ID of the patient read last, and how often the database was initialised again.
        /// </summary>
        int isDBMergeingMode();
        string LatestPatientRemoteID();
        int InitializationCounter();
    }
}
