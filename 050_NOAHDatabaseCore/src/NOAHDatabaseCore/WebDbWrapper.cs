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

namespace NOAHDatabaseCore
{
    /// <summary>
    /// Implements the web integration callback over the SQL Server data manager and the system
    /// database. The patient, his sessions and their actions (with data) are read from the system
    /// database (null for no patient); the other lookups return null or 0 and the writes do nothing,
    /// so callers must treat null as "no data" and 0 as "no id".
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
            return null;
        }
        public Noah4Action GetNoah4ActionFromID(int actionid)
        {
            return null;
        }

        Noah4Session[] IWebDatabaseCallback.GetNoah4SessionsForPatient(int PatientID)
        {
            return GetNoah4SessionsForPatient(PatientID);
        }

        public Noah4Action[] GetNoah4ActionsForSession(int SessionID)
        {
            return m_SystemDB.GetActions(SessionID, (object)null).Select(action =>
            {
                Noah4Action n = MSSQL2000DataManager.ToNoah4Action(action);
                m_SystemDB.GetActionData(action.actionId, out n.PublicBlob, out n.PrivateBlob, null);
                return n;
            }).ToArray();
        }

        /// <summary>
        /// Returns null rather than an empty array, so callers must check for null before
        /// enumerating.
        /// </summary>
        public int[] GetActionRefsForAction(int actionid)
        {
            return null;
        }

        Noah4PatientModuleSetupData[] IWebDatabaseCallback.GetPatientModuleSetupData(int PatientID)
        {
            return null;
        }

        Noah4PatientIdentification[] IWebDatabaseCallback.GetPatientIdentifications(int PatientID)
        {
            return null;
        }
        Noah4PatientComment[] IWebDatabaseCallback.GetPatientComments(int PatientID)
        {
            return null;
        }

        public Noah4PatientModuleSetupData[] GetPatientModuleSetupData(int PatientID)
        {
            return null;
        }

        public Noah4PatientIdentification[] GetPatientIdentifications(int PatientID)
        {
            return null;
        }
        public Noah4PatientComment[] GetPatientComments(int PatientID)
        {
            return null;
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
            return m_SystemDB.GetSessions(PatientID).Select(s => new Noah4Session { ID = s.Id, PatientID = s.PatientId }).ToArray();
        }

        /// <summary>
        /// 069's conversion with the stored GUID, title, state and user.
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

        }

        public Noah4Action PutNoah4Action(Noah4Action action)
        {
            return null;
        }

        public Noah4User GetUser(int userID)
        {
            return null;
        }

        public Noah4User[] GetUsers()
        {
            return null;

        }

        public void PutActionRefsForAction(int actionId, int[] refActionIds)
        {
        }

        public void DeletePatient(int patientId)
        {

        }

        public void PutPatientComment(Noah4PatientComment noah4PatientComment)
        {
        }

        public void PutPatientModuleSetupData(Noah4PatientModuleSetupData noah4PatientModuleSetupData)
        {
        }

        public void PutUser(Noah4User user)
        {
        }
        /// <summary>
        /// Returns null for any date range, type codes or patient ids, including null or empty
        /// arrays.
        /// </summary>
        public Dictionary<int, List<int>> WELVOLIABesQuery(DateTime? startdate, DateTime? enddate, int[] DataTypeCodes, string[] BusinessSystemPatientIDs)
        {

            return null;
        }

        /// <summary>
        /// Returns 0 for every back-end id, including null or empty, so 0 has to be read as "not
        /// found".
        /// </summary>
        public int GetPatientIdByBackEndSystemPatientId(string bespid)
        {
            return 0;
        }


        public int[] GetPatientIdsByPatientFirstLastName(string firstname, string lastname)
        {
            return null;
        }


        public Noah4Session GetPutNoah4Session(Noah4Session session)
        {
            return null;
        }

        /// <summary>
        /// Returns 0 for any initials, the same value the other lookups here use for "not found".
        /// </summary>
        public int GetUserIdFromUserInitials(string initials)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 as the new patient id, so a caller cannot tell the patient apart from a lookup
        /// miss.
        /// </summary>
        public int PutNoah4Patient(Noah4Patient patient)
        {
            return 0;
        }

        public int UpdatePatientId(string OldBesPid, string BesPid)
        {
            return 0;
        }

        public int UpdatePatientIdBackEndSystemPatientId(int patientid, string BesPid)
        {
            return 0;
        }

        /// <summary>
        /// Always reports auto numbering as enabled, whatever the database holds.
        /// </summary>
        public bool IsAutoNumberingEnabled { get { return true; } }

        public int GetPatientIDByPatientNo(string patientno)
        {
            return 0;
        }

        public Noah4PatientData GetPatientData(Noah4PatientData pd)
        {
            return null;
        }

        public void PutPatientData(Noah4PatientData pd)
        {
        }

        /// <summary>
        /// Returns null rather than an empty list.
        /// </summary>
        public List<Noah4CategoryReference> GetCategoryReferencesBypatientId(int patientId)
        {
            return null;
        }

        public Noah4Category GetCategoryByID(int categoryId)
        {
            return null;
        }

        public Noah4Category[] GetCategories()
        {
            return null;
        }

        /// <summary>
        /// Returns 0 as the category id for every input, including null.
        /// </summary>
        public int PutCategory(Noah4Category noah4Category)
        {
            return 0;
        }

        public void PutCategoryReference(Noah4CategoryReference noah4CategoryReference)
        {
        }

        public string GetPatientNoFromBespid(string bespId)
        {
            return null;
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
