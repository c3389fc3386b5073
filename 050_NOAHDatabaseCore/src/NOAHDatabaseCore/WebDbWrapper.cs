using PRIVEVEX.Noah.CommonUtil;
using NoahCfgDatabaseInterface;
using NoahDataInterfaces;
using NoahDataObjects;
using NoahDatabaseCommon;
using NoahSystemCS_SharedLib;
using NoahWebIntegration;
using System;
using System.Collections.Generic;
using System.Linq;
using Action = NoahDataObjects.Action;

namespace NOAHDatabaseCore
{
    /// <summary>
    /// Implements the web integration callback over the SQL Server data manager and the system
    /// database: patients, sessions, actions, setups and references go through the system database
    /// (its notifications included), what the facade's objects lack (the Noah4Patient fields beyond
    /// the Patients table, categories, comments, patient data) through the data manager. A patient or
    /// action that is not there reads as null, an ID that is not found as 0.
    /// </summary>
    public class WebDbWrapper : IWebDatabaseCallback, IDisposable
    {
        private readonly MSSQL2000DataManager m_DataManager;
        private INoah4HIPAALog m_hipaaif;
        private readonly NoahSystemDatabase m_SystemDB;

        /// <summary>
        /// Both references are stored as given without null checks; the wrapper never disposes
        /// them.
        /// </summary>
        internal WebDbWrapper(MSSQL2000DataManager dbm, NoahSystemDatabase systemDB)
        {
            m_DataManager = dbm;
            m_SystemDB = systemDB;
        }

        /// <summary>
        /// Releases nothing, because the wrapper holds no resources of its own; the data manager
        /// and system database belong to the creator.
        /// </summary>
        public void Dispose()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #region IWebDatabaseCallback Members

        /// <summary>
        /// The explicit interface members answer as the public members with the same names, so
        /// callers get the same answer whether they go through IWebDatabaseCallback or the class.
        /// </summary>
        Noah4Action[] IWebDatabaseCallback.GetNoah4ActionsForSession(int SessionID)
        {
            return GetNoah4ActionsForSession(SessionID);
        }

        Noah4Action IWebDatabaseCallback.GetNoah4ActionFromID(int actionid)
        {
            return GetNoah4ActionFromID(actionid);
        }
        public Noah4Action GetNoah4ActionFromID(int actionid)
        {
            try
            {
                return WithData(m_SystemDB.GetAction(actionid, null));
            }
            catch (NoahDatabaseException)
            {
                return null;
            }
        }

        Noah4Session[] IWebDatabaseCallback.GetNoah4SessionsForPatient(int PatientID)
        {
            return GetNoah4SessionsForPatient(PatientID);
        }

        public Noah4Action[] GetNoah4ActionsForSession(int SessionID)
        {
            return m_SystemDB.GetActions(SessionID, (object)null).Select(WithData).ToArray();
        }

        private Noah4Action WithData(Action action)
        {
            Noah4Action n = MSSQL2000DataManager.ToNoah4Action(action);
            m_SystemDB.GetActionData(action.actionId, out n.PublicBlob, out n.PrivateBlob, null);
            return n;
        }

        public int[] GetActionRefsForAction(int actionid)
        {
            return m_SystemDB.GetActionReferences(actionid, null);
        }

        Noah4PatientModuleSetupData[] IWebDatabaseCallback.GetPatientModuleSetupData(int PatientID)
        {
            return GetPatientModuleSetupData(PatientID);
        }

        Noah4PatientIdentification[] IWebDatabaseCallback.GetPatientIdentifications(int PatientID)
        {
            return GetPatientIdentifications(PatientID);
        }
        Noah4PatientComment[] IWebDatabaseCallback.GetPatientComments(int PatientID)
        {
            return GetPatientComments(PatientID);
        }

        public Noah4PatientModuleSetupData[] GetPatientModuleSetupData(int PatientID)
        {
            return m_SystemDB.GetPatientsSetup(PatientID, 0, null).Select(s => new Noah4PatientModuleSetupData { PatientID = s.PatientId, ModuleID = s.ModuleId, SetupData = s.Setup }).ToArray();
        }

        public Noah4PatientIdentification[] GetPatientIdentifications(int PatientID)
        {
            return m_DataManager.GetPatientIdentifications(PatientID);
        }
        public Noah4PatientComment[] GetPatientComments(int PatientID)
        {
            return m_DataManager.GetPatientComments(PatientID);
        }

        /// <summary>
        /// Accepts null patient, actions or data without error, because none of the arguments is
        /// read.
        /// </summary>
        public void InformNoahCloudOnChangeInBackendSystem(int inboxId, Noah4Patient noah4Patient, List<Noah4Action> actions, byte [] data)
        {
            
        }

        Noah4Patient IWebDatabaseCallback.GetNoah4Patient(int PatientID)
        {
            return GetNoah4Patient(PatientID);
        }

        public Noah4Session[] GetNoah4SessionsForPatient(int PatientID)
        {
            return m_SystemDB.GetSessions(PatientID).Select(s => new Noah4Session { ID = s.Id, PatientID = s.PatientId, CreateDate = s.CreateDate }).ToArray();
        }

        /// <summary>
        /// 069's conversion with the stored GUID, title, state and user, and the fields the data
        /// manager keeps beside the patient (number, back-end system ID, address, phones, ...).
        /// </summary>
        public Noah4Patient GetNoah4Patient(int PatientID)
        {
            Patient patient;
            try
            {
                patient = m_SystemDB.GetPatient(PatientID);
            }
            catch (NoahDatabaseException)
            {
                return null;
            }
            Noah4Patient p = NoahSystemCS_SharedLib.Util.CreateNoah4PatientObjectFromPatientObject(patient, patient.userID);
            p.PatientGUID = patient.patientGuid;
            p.Title = patient.title;
            p.ActivePatient = patient.Active;
            m_DataManager.GetPatientDetails(p);
            return p;
        }

        /// <summary>
        /// Log records passed here are not stored anywhere.
        /// </summary>
        public void HIPAALogAddRec(HIPAALogRec hlr)
        {

        }

        public void PutPatientIdentification(Noah4PatientIdentification noah4PatientIdentification)
        {
            m_SystemDB.PutPatientIdentification(noah4PatientIdentification.PatientID, noah4PatientIdentification.ManufactureID, noah4PatientIdentification.IdentificationData, null);
        }

        /// <summary>
        /// Adds the action (ID 0) or writes it, with its data; the server hears of it as of any action.
        /// </summary>
        public Noah4Action PutNoah4Action(Noah4Action action)
        {
            m_DataManager.PutNoah4Action(action);
            m_SystemDB.NotifyActionChange(m_SystemDB.GetAction(action.ID, null), action.PublicBlob);
            return action;
        }

        public Noah4User GetUser(int userID)
        {
            return GetUsers().FirstOrDefault(user => user.ID == userID);
        }

        public Noah4User[] GetUsers()
        {
            return m_SystemDB.GetUsers();
        }

        public void PutActionRefsForAction(int actionId, int[] refActionIds)
        {
            m_SystemDB.PutActionReferences(actionId, refActionIds, null);
        }

        public void DeletePatient(int patientId)
        {
            m_SystemDB.DeletePatient(patientId, null);
        }

        public void PutPatientComment(Noah4PatientComment noah4PatientComment)
        {
            m_DataManager.PutPatientComment(noah4PatientComment);
        }

        public void PutPatientModuleSetupData(Noah4PatientModuleSetupData noah4PatientModuleSetupData)
        {
            m_SystemDB.PutPatientSetup(noah4PatientModuleSetupData.PatientID, noah4PatientModuleSetupData.ModuleID, noah4PatientModuleSetupData.SetupData, null);
        }

        public void PutUser(Noah4User user)
        {
            m_SystemDB.PutUser(user);
        }
        /// <summary>
        /// Patient ID and action IDs of the current actions changed in the range, of the data types and
        /// of the patients with those back-end system IDs; a null or empty argument does not narrow.
        /// </summary>
        public Dictionary<int, List<int>> WELVOLIABesQuery(DateTime? startdate, DateTime? enddate, int[] DataTypeCodes, string[] BusinessSystemPatientIDs)
        {
            return m_DataManager.WELVOLIABesQuery(startdate, enddate, DataTypeCodes, BusinessSystemPatientIDs);
        }

        /// <summary>
        /// 0 when no patient has the back-end id (or it is null or empty).
        /// </summary>
        public int GetPatientIdByBackEndSystemPatientId(string bespid)
        {
            return m_DataManager.GetPatientIdByDetail("BackEndSystemPatientId", bespid);
        }


        public int[] GetPatientIdsByPatientFirstLastName(string firstname, string lastname)
        {
            return m_DataManager.GetPatientIdsByName(firstname, lastname);
        }


        /// <summary>
        /// Adds the session (ID 0) or writes it; returns it with its ID and creation date.
        /// </summary>
        public Noah4Session GetPutNoah4Session(Noah4Session session)
        {
            Session stored = new Session { Id = session.ID, PatientId = session.PatientID, CreateDate = session.CreateDate };
            m_SystemDB.PutSession(ref stored, null);
            session.ID = stored.Id;
            session.CreateDate = stored.CreateDate;
            return session;
        }

        /// <summary>
        /// 0 when no user has the initials.
        /// </summary>
        public int GetUserIdFromUserInitials(string initials)
        {
            return m_DataManager.GetUserIdFromInitials(initials);
        }

        /// <summary>
        /// Adds the patient (ID 0) or writes him, through the system database (which tells the server)
        /// and with the fields the data manager keeps beside him; returns his ID. What the Noah4Patient
        /// does not carry (type, module, device flags) keeps its stored value.
        /// </summary>
        public int PutNoah4Patient(Noah4Patient patient)
        {
            Patient p = patient.ID == 0 ? new Patient() : m_SystemDB.GetPatient(patient.ID);
            Patient given = NoahSystemCS_SharedLib.Util.CreatePatientFronNoah4Patientobject(patient);
            p.patientID = given.patientID;
            p.firstName = given.firstName;
            p.midInit = given.midInit;
            p.lastName = given.lastName;
            p.birthday = patient.BirthDate == DateTime.MinValue ? null : given.birthday;
            p.sex = given.sex;
            p.title = patient.Title;
            p.Active = patient.ActivePatient;
            p.userID = patient.UserID;
            p.patientGuid = patient.PatientGUID;
            patient.ID = m_SystemDB.PutPatient(p, null).patientID;
            m_DataManager.PutPatientDetails(patient);
            return patient.ID;
        }

        /// <summary>
        /// The business system gave a patient another ID; returns how many patients had the old one.
        /// </summary>
        public int UpdatePatientId(string OldBesPid, string BesPid)
        {
            return m_DataManager.UpdateBackEndSystemPatientId(OldBesPid, BesPid);
        }

        public int UpdatePatientIdBackEndSystemPatientId(int patientid, string BesPid)
        {
            return m_DataManager.UpdateBackEndSystemPatientId(patientid, BesPid);
        }

        public bool IsAutoNumberingEnabled { get { return m_SystemDB.AutomaticPatientNumbering; } }

        public int GetPatientIDByPatientNo(string patientno)
        {
            return m_DataManager.GetPatientIdByDetail("PatientNo", patientno);
        }

        /// <summary>
        /// The patient's data of pd's type; null when there is none.
        /// </summary>
        public Noah4PatientData GetPatientData(Noah4PatientData pd)
        {
            return m_DataManager.GetPatientData(pd.PatientID, pd.DataType);
        }

        public void PutPatientData(Noah4PatientData pd)
        {
            m_DataManager.PutPatientData(pd);
        }

        public List<Noah4CategoryReference> GetCategoryReferencesBypatientId(int patientId)
        {
            return m_DataManager.GetCategoryReferences(patientId);
        }

        public Noah4Category GetCategoryByID(int categoryId)
        {
            return GetCategories().FirstOrDefault(category => category.id == categoryId);
        }

        public Noah4Category[] GetCategories()
        {
            return m_DataManager.GetCategories();
        }

        /// <summary>
        /// Adds the category (id 0) or writes it; returns its id.
        /// </summary>
        public int PutCategory(Noah4Category noah4Category)
        {
            return m_DataManager.PutCategory(noah4Category);
        }

        public void PutCategoryReference(Noah4CategoryReference noah4CategoryReference)
        {
            m_DataManager.PutCategoryReference(noah4CategoryReference);
        }

        public string GetPatientNoFromBespid(string bespId)
        {
            return m_DataManager.GetPatientNoFromBespid(bespId);
        }

        public void FireGPDPEvent(DatabaseNotification Event)
        {
        }

        /// <summary>
        /// This database is never merged or initialised again, and keeps no remote patient ID.
        /// </summary>
        public int isDBMergeingMode()
        {
            return 0;
        }

        public string LatestPatientRemoteID()
        {
            return string.Empty;
        }

        public int InitializationCounter()
        {
            return 0;
        }

        #endregion

    }
}
