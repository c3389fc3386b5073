using AutoMapper;
using log4net;
using Newtonsoft.Json.Linq;
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.Common.Public.Model;
using NoahDatabaseCoreCloud.Helpers;
using NoahDatabaseCoreCloud.Helpers.Caches;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using NoahWebIntegration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace NoahDatabaseCoreCloud
{
    /// <summary>
    /// This class offers the web integration database callbacks on top of the cloud API.
    /// 
    /// This wrapper offers methods to work with the patient data, action data, session data, user data. 
    /// </summary>
    public class WebDbWrapper : IWebDatabaseCallback, IDisposable
    {
        private CloudDataManager m_DataManager;
        private readonly bool m_IsReadOnly;

        /// <summary>
        /// Initialize the object with the CloudDataManager object so the functions in this class can use it.
        /// </summary>
        /// <param name="dbm"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebDbWrapper(CloudDataManager dbm)
        {
            try
            {
                m_DataManager = dbm;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Clean up the the dbm object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.m_DataManager = null;
        }

        #endregion

        #region IWebDatabaseCallback Members

        /// <summary>
        /// HIPAA log records are not saved by this wrapper.
        /// </summary>
        /// <param name="hlr"></param>

        [MethodImpl(MethodImplOptions.NoInlining)] public void HIPAALogAddRec(HIPAALogRec hlr)
        {
        }

        /// <summary>
        /// Buid a Noah4Patient object to return
        /// </summary>
        /// <param name="PatientID">the patientId of the patient</param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4Patient GetNoah4Patient(int PatientID)
        {
            if (m_DataManager.PatientIDExists(PatientID, out Guid patientId, out string patientNo))
            {
                var client = BridgeFactory.GetCloudDataAdapter(false);
                var patientData = Task.Run(() => client.GetPatient(TenancyContext.CurrentTenant, patientId)).Result;
                var patient = patientData.ConvertPatientToEMR();

                PublicDataTypeMap.LoadPatientsTypeMap(m_DataManager);

                //need to add str obJ for categoryreferences
                var categoryRefs = client.GetPatientCategoryReferences(TenancyContext.CurrentTenant, patientData.PatientGuid);
                var catRefstrObjList = ObjectSerializer.ObjectToString(categoryRefs.ToList());
                patient.LstCategoryReferences = catRefstrObjList;
                return patient;
            }
            else return null;
        }//GetNoah4Patient

        /// <summary>
        /// Get all the Noah4Session objects
        /// </summary>
        /// <param name="PatientID">The PatientID of the patient attached to the session </param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4Session[] GetNoah4SessionsForPatient(int PatientID)
        {
            try
            {
                string sqlFilter = "WHERE NS_SESSION.PatNumber = " + PatientID;
                List<Noah4Session> sessions = m_DataManager.ReadTopNoah4Session(9999, sqlFilter).ToList();
                sqlFilter = "WHERE Act_Session.PatNumber = " + PatientID;
                Noah4Action[] actions = m_DataManager.ReadTopNoah4Action(9999, sqlFilter);
                foreach (Noah4Action actionItem in actions)
                {
                    for (int i = 0; i < sessions.Count; i++)
                    {
                        if (sessions[i].noah4Actions == null)
                        {
                            sessions[i].noah4Actions = new List<Noah4Action>();
                        }
                        if (sessions[i].SessionID == actionItem.SessionID)
                        {
                            sessions[i].noah4Actions.Add(actionItem);
                        }
                    }
                }
                return sessions.ToArray();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//GetNoah4SessionsForPatient

        /// <summary>
        /// This method calls the "GetNoah4Session" method to get every action tied to a particular sessionID. 
        /// </summary>
        /// <param name="SessionId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4Action[] GetNoah4ActionsForSession(int SessionID)
        {
            try
            {
                Noah4Session noah4Session = m_DataManager.ReadNoah4Session(SessionID);

                if (noah4Session != null)
                {
                    return noah4Session.noah4Actions.ToArray();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns an action from the database with the given action ID.
        /// </summary>
        /// <param name="actionid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4Action GetNoah4ActionFromID(int actionid)
        {
            return m_DataManager.ReadNoah4Action(actionid);
        }

        /// <summary>
        /// Action references are not supported; always returns null.
        /// </summary>
        /// <param name="actionid">The actionId of who you are getting the references for</param>
        /// <returns></returns>

        [MethodImpl(MethodImplOptions.NoInlining)] public int[] GetActionRefsForAction(int actionid)
        {
            return null;
        }

        /// <summary>
        /// Gets the patient's module setup data from the database.
        /// </summary>
        /// <param name="PatientID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4PatientModuleSetupData[] GetPatientModuleSetupData(int PatientID)
        {
            if (m_DataManager.PatientIDExists(PatientID, out Guid patientId, out string patientNo))
            {
                var client = BridgeFactory.GetCloudDataAdapter(false);

                var patientModuleSetupData = Task.Run(() => client.GetPatientModuleSetups(TenancyContext.CurrentTenant, patientId)).Result;

                return patientModuleSetupData.ConvertModuleSetupToEMR().ToArray();
            }

            return null;
        }

        /// <summary>
        /// Get the patient identifications and their type names from the database.
        /// </summary>
        /// <param name="PatientID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4PatientIdentification[] GetPatientIdentifications(int PatientID)
        {
            if (m_DataManager.PatientIDExists(PatientID, out Guid patientId, out string patientNo))
            {
                var client = BridgeFactory.GetCloudDataAdapter(false);
                var identifications = client.GetPatientIdentifications(TenancyContext.CurrentTenant, patientId);

                return identifications.ConvertPatientIdentificationToEMR(m_DataManager, patientId, patientNo).ToArray();
            }
            else return null;

        }//GetPatientIdentifications

        /// <summary>
        /// Get the patient comments from the database.
        /// </summary>
        /// <param name="PatientID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4PatientComment[] GetPatientComments(int PatientID)
        {
            if (m_DataManager.PatientIDExists(PatientID, out Guid patientId, out string patientNo))
            {
                var client = BridgeFactory.GetCloudDataAdapter(false);
                var comments = client.GetPatientComments(TenancyContext.CurrentTenant, patientId);

                return comments.ConvertPatientCommentsToEMR(m_DataManager, patientId, patientNo).ToArray();
            }

            return null;
        }//GetPatientComments

        /// <summary>
        /// Get the Noah4User object.
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4User GetUser(int userID)
        {
            try
            {
                string sqlFilter = "WHERE User_ID = " + userID;
                Noah4User[] users = m_DataManager.ReadTopNoah4User(1, sqlFilter);

                if (users == null)
                    return null;
                else
                    return (Noah4User)users[0];

            }//try
            catch (Exception ex)
            {
                throw ex;
            }//catch

        }// GetUser

        /// <summary>
        /// Get all the users.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4User[] GetUsers()
        {
            try
            {
                return m_DataManager.ReadTopNoah4User(1000);
            }//try
            catch (Exception ex)
            {
                throw ex;
            }//catch
        }//GetUsers

        /// <summary>
        /// Write a single NoahUser to the database. 
        /// </summary>
        /// <param name="user"></param>

        [MethodImpl(MethodImplOptions.NoInlining)] public void PutUser(Noah4User user)
        {
            if (user == null) throw new ArgumentException("User is null!");

            m_DataManager.WriteNoah4User(user);

        }

        /// <summary>
        /// Action references are not stored.
        /// </summary>
        /// <param name="actionId">The actionId to put the references for</param>
        /// <param name="refActionIds">The array of actionIds to put as references</param>

        [MethodImpl(MethodImplOptions.NoInlining)] public void PutActionRefsForAction(int actionId, int[] refActionIds)
        {
            // It hasn't been decided if we are using this legacy stuff on the cloud. 
        }//PutActionRefsForAction

        /// <summary>
        /// Delete the patient
        /// </summary>
        /// <param name="patientId">The PatientId of the patient to delete</param>

        [MethodImpl(MethodImplOptions.NoInlining)] public void DeletePatient(int patientId)
        {
            if (m_DataManager.PatientIDExists(patientId, out Guid patientGuid, out string patientNo))
            {
                var client = BridgeFactory.GetCloudDataAdapter(false);
                client.RemovePatient(TenancyContext.CurrentTenant, patientGuid, false).Wait();
            }
        }//DeletePatient

        /// <summary>
        /// Write the Noah4PatientModuleSetupData objects to the database.
        /// </summary>
        /// <param name="noah4PatientModuleSetupData"></param>

        [MethodImpl(MethodImplOptions.NoInlining)] public void PutPatientModuleSetupData(Noah4PatientModuleSetupData noah4PatientModuleSetupData)
        {
            if (m_DataManager.PatientIDExists(noah4PatientModuleSetupData.PatientID, out Guid patientId, out string patientNo))
            {
                var patientModuleSetup = noah4PatientModuleSetupData.ConvertModuleSetupToPublicData(this.m_DataManager, patientId);

                var client = BridgeFactory.GetCloudDataAdapter(false);

                client.PutPatientModuleSetup(TenancyContext.CurrentTenant, patientModuleSetup).Wait();

                return;
            }

            throw new ApplicationException("PutPatientModuleSetupData: Data error");
        }//PutPatientModuleSetupData

        /// <summary>
        /// Writes a Noah4PatientComment to the database. 
        /// </summary>
        /// <param name="noah4PatientComment"></param>

        [MethodImpl(MethodImplOptions.NoInlining)] public void PutPatientComment(Noah4PatientComment noah4PatientComment)
        {
            if (m_DataManager.PatientIDExists(noah4PatientComment.PatientID, out Guid patientId, out string patientNo))
            {
                var patientComments = noah4PatientComment.ConvertPatientCommentsToPublicModel(this.m_DataManager, patientId);
                var client = BridgeFactory.GetCloudDataAdapter(false);

                if (noah4PatientComment.PatientCommentID > 0 && noah4PatientComment.LastUpdate != DateTime.MinValue)
                {
                    client.UpdatePatientComment(TenancyContext.CurrentTenant, patientComments).Wait();
                }
                else
                {
                    client.AddPatientComment(TenancyContext.CurrentTenant, patientComments).Wait();
                }

                return;
            }

            throw new ApplicationException("PutPatientComment: No patient found");
        }//PutPatientComment

        /// <summary>
        /// Writes the given Noah4PatientIdentification to the database.
        /// </summary>
        /// <param name="noah4PatientIdentification"></param>

        [MethodImpl(MethodImplOptions.NoInlining)] public void PutPatientIdentification(Noah4PatientIdentification noah4PatientIdentification)
        {
            if (m_DataManager.PatientIDExists(noah4PatientIdentification.PatientID, out Guid patientId, out string patientNo))
            {
                var patientIdentification = noah4PatientIdentification.ConvertPatientIdentificationToPublicAPIModel(this.m_DataManager, patientId, patientNo);
                var client = BridgeFactory.GetCloudDataAdapter(false);
                var privatePath = System.Configuration.ConfigurationManager.AppSettings["TempFilePath"];
                if (!string.IsNullOrWhiteSpace(patientIdentification.NameLast))
                {
                    client.AddPatientName(TenancyContext.CurrentTenant, patientIdentification, privatePath);
                }
                else if (!string.IsNullOrWhiteSpace(patientIdentification.AddressCity))
                {
                    client.AddPatientAddress(TenancyContext.CurrentTenant, patientIdentification);
                }
                else if (!string.IsNullOrWhiteSpace(patientIdentification.BackEndSystemPatientID))
                {
                    client.AddPatientSystemId(TenancyContext.CurrentTenant, patientIdentification);
                }
                else
                {
                    client.AddPatientContact(TenancyContext.CurrentTenant, patientIdentification);
                }

                return;
            }

            throw new ApplicationException("PutPatientIdentification: No identification data");

        }//PutPatientIdentification


        /// <summary>
        /// Looks up the patient IDs for the given back end system patient IDs.
        /// 
        /// The session and action query is not supported; the result is always null.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="dataTypeCodes"></param>
        /// <param name="backendSystemPatientId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Dictionary<int, List<int>> WELVOLIABesQuery(DateTime? startDate, DateTime? endDate, int[] dataTypeCodes, string[] backendSystemPatientId)
        {
            if (backendSystemPatientId == null || backendSystemPatientId.Length <= 0 || backendSystemPatientId[0].Trim().Length <= 0)
            {
                backendSystemPatientId = null;
            }

            try
            {
                int[] patientIds = m_DataManager.WebGetPatientIdsFrombpeIds(backendSystemPatientId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return null;
        }//WELVOLIABesQuery

        /// <summary>
        /// Calls the data manager's method to see if the new maps correct so the HMIS or our software
        /// has the correct Patient ID. 
        /// </summary>
        /// <param name="oldBesPid"></param>
        /// <param name="besPid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int UpdatePatientId(string oldBesPid, string besPid)
        {
            int idRowsAffected;

            try
            {
                m_DataManager.WebPatientIdTrackingAddUpdate(out idRowsAffected, out _, oldBesPid, besPid);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return idRowsAffected;
        }//UpdatePatientId

        /// <summary>
        /// Updats the patientId to be replaced with the new one.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="besPid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int UpdatePatientIdBackEndSystemPatientId(int patientId, string besPid)
        {
            int idRowsAffected;

            try
            {
                m_DataManager.WebPatientIdTrackingAddNewID(out idRowsAffected, patientId, besPid);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return idRowsAffected;
        }//UpdatePatientIdBackEndSystemPatientId

        /// <summary>
        /// Saves the noah4Patient data in the database. 
        /// </summary>
        /// <param name="patient"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int PutNoah4Patient(Noah4Patient patient)
        {
            var client = BridgeFactory.GetCloudDataAdapter(false);

            if (m_DataManager.PatientIDExists(patient.PatientID, out Guid patientId, out string existingPatientID, DataManager.Noah5PatientStatusCodes.Draft))
            {
                patient.InjectConvertPatientDataToPublicAPIModel(this.m_DataManager, patientId, existingPatientID, m_DataManager);
                client.UpdatePatient(TenancyContext.CurrentTenant, hydratedPatient: patient.internalPatient).Wait();

                return patient.PatientID;
            }
            else
            {
                patient.InjectConvertPatientDataToPublicAPIModel(this.m_DataManager, null, null, m_DataManager);
                patientId = client.AddPatient(TenancyContext.CurrentTenant, patient.internalPatient).Result;
                var adaptedPatientID = 0;
                if (string.IsNullOrEmpty(existingPatientID))
                {
                    adaptedPatientID = m_DataManager.AdaptGetIntIDFromGUID(patientId, DataManager.AdaptIDTypeCodes.Patient);
                    if (adaptedPatientID >= DataManager.AdaptWebIDStart)
                    {
                        DataManager.LongActionStatus luaRes = m_DataManager.AdaptSavePatient(patientId, patient.PatientID, patientNo: string.Empty);
                        adaptedPatientID = m_DataManager.AdaptGetIntIDFromGUID(patientId, DataManager.AdaptIDTypeCodes.Patient);
                        if (luaRes == DataManager.LongActionStatus.PCPIssue)
                            adaptedPatientID *= -1;
                    }
                }

                return (adaptedPatientID != 0) ? adaptedPatientID : m_DataManager.AdaptGetIntIDFromGUID(patientId, DataManager.AdaptIDTypeCodes.Patient);
            }
        }

        /// <summary>
        /// Returns the UserID from the user initials. 
        /// </summary>
        /// <param name="initials"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int GetUserIdFromUserInitials(string initials)
        {
            Noah4User[] users = m_DataManager.ReadTopNoah4User(1, "WHERE User_User_Initials = '" + (initials ?? string.Empty).Replace("'", "''") + "'");
            if (users != null && users.Length > 0)
            {
                return users[0].UserId;
            }
            else
            {
                throw new NoahApplicationException(enumApplicationNoahErrorCodes.ERR_NOAH_WI_WEBBRIDGE_USERINITIALS_NONE);
            }
        }

        /// <summary>
        /// Writes the given Noah4Action to the database.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4Action PutNoah4Action(Noah4Action action)
        {
            Dictionary<int, Guid> actionsMap = new Dictionary<int, Guid>();

            var client = BridgeFactory.GetCloudDataAdapter(false);

            if (m_DataManager.SessionExists(action.SessionID, out Guid legacySessionGuid))
            {
                // Convert Noah4Action To Action object
                var actionObj = action.ConvertActionToPublicAPIModel(m_DataManager, actionsMap, legacySessionGuid, out var actionID);

                if (actionID != null)
                {
                    actionObj.MasterActionId = actionID.LegacyActionID;
                    actionObj.CreatedOverrideDateTime = actionID.CreatedOverrideDateTime == DateTime.MinValue ? DateTime.Now : actionID.CreatedOverrideDateTime;
                    actionObj.ModifiedOverrideDateTime = action.LastUpdate;
                    actionObj.ActionId = actionID.ActionGuid;

                    if (action.LastUpdate > DateTime.MinValue)
                    {
                        client.UpdateAction(TenancyContext.CurrentTenant, actionObj).Wait();

                        return action;
                    }

                    if (actionID.ActionGuid != null)
                    {
                        actionObj.ActionId = actionID.ActionGuid;
                    }

                    client.AddAction(TenancyContext.CurrentTenant, actionObj).Wait();

                    if (actionsMap.ContainsKey(action.ActionID))
                    {
                        action = m_DataManager.ConvertAction(actionsMap[action.ActionID]);
                    }
                }

                return action;
            }

            return null;
        }//PutNoah4Action

        /// <summary>
        /// Writes the Noah4Session to the database.
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4Session GetPutNoah4Session(Noah4Session session)
        {
            Dictionary<int, Guid> sessionMap = new Dictionary<int, Guid>();
            Dictionary<int, Guid> existingSessionMap = new Dictionary<int, Guid>();

            if (m_DataManager.PatientIDExists(session.PatientID, out Guid patientId, out string patientNo))
            {
                if (session.SessionID > 0 && m_DataManager.SessionExists(session.SessionID, out Guid existingSessionGuid))
                    existingSessionMap[session.SessionID] = existingSessionGuid;

                var sessionObj = session.ConvertSessionToPublicAPIModel(m_DataManager, sessionMap, patientId);

                if (sessionMap.ContainsKey(session.SessionID))
                {
                    sessionObj.SessionId = sessionMap[session.SessionID];
                }
                else if (existingSessionMap.ContainsKey(session.SessionID))
                {
                    sessionObj.SessionId = existingSessionMap[session.SessionID];
                }

                var client = BridgeFactory.GetCloudDataAdapter(false);

                if (session.SessionID > 0 && existingSessionMap.ContainsKey(session.SessionID))
                {
                    client.UpdateSession(TenancyContext.CurrentTenant, sessionObj).Wait();
                }
                else
                {//does not exist yet

                    client.AddSession(TenancyContext.CurrentTenant, sessionObj).Wait();
                    if (sessionMap.ContainsKey(session.SessionID))
                    {
                        session = sessionMap.ContainsKey(session.SessionID) ? m_DataManager.ConvertSession(sessionMap[session.SessionID]) : new Noah4Session();
                    }
                }
                return session;
            }
            return null;
        }//GetPutNoah4Session

        /// <summary>
        /// Returns the patientID from the Back End Patient ID.
        /// </summary>
        /// <param name="bespid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int GetPatientIdByBackEndSystemPatientId(string bespid)
        {
            return m_DataManager.WebGetPatientIdFrombpeId(bespid);
        }

        /// <summary>
        /// Get an array of patient IDs by the first name and last name of the patient. 
        /// </summary>
        /// <param name="firstname">Patient first name</param>
        /// <param name="lastname">Patient last name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int[] GetPatientIdsByPatientFirstLastName(string firstname, string lastname)
        {
            return m_DataManager.ReadNoah4PatientIdsByFirstLastName(firstname, lastname);
        }

        /// <summary>
        /// Сouple with another PID auto number paradigm to determine if we should assign a PID to a new import patient or use their back end system patientID.
        /// </summary>
        public bool IsAutoNumberingEnabled => true; 

        /// <summary>
        /// Gets the PatientID from the manually input number that Noah displays. 
        /// </summary>
        /// <param name="patientno"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int GetPatientIDByPatientNo(string patientno)
        {
            return m_DataManager.ReadPatientIDByPatientNo(patientno);
        }//GetPatientIDByPatientNo

        /// <summary>
        /// Get a Noah4PatientData object given the patientData.
        /// </summary>
        /// <param name="patientData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4PatientData GetPatientData(Noah4PatientData patientData)
        {
            PublicDataTypeMap.LoadPatientsTypeMap(m_DataManager);

            if (m_DataManager.PatientIDExists(patientData.PatientID, out _, out _))
            {
                return patientData;
            }

            return null;
        }

        /// <summary>
        /// Write the Noah4PatientData to the patient in the database.
        /// </summary>
        /// <param name="patientData"></param>

        [MethodImpl(MethodImplOptions.NoInlining)] public void PutPatientData(Noah4PatientData patientData)
        {
            PublicDataTypeMap.LoadPatientsTypeMap();

            if (m_DataManager.PatientIDExists(patientData.PatientID, out Guid patientId, out string patientNo, DataManager.Noah5PatientStatusCodes.Draft))
            {
                var client = BridgeFactory.GetCloudDataAdapter(false);

                patientData.InjectConvertPatientDataToPublicAPIModel(m_DataManager, patientId, patientNo);
                client.UpdatePatient(TenancyContext.CurrentTenant, hydratedPatient: patientData.internalPatient).Wait();
            }
            else
            {
                throw new ApplicationException("PutPatientData: No patient found");
            }
        }//PutPatientData


        /// <summary>
        /// Gets all categoryReferences for a patient by patient ID
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public List<Noah4CategoryReference> GetCategoryReferencesBypatientId(int patientId)
        {
            if (m_DataManager.PatientIDExists(patientId, out var patientGuid))
            {
                var client = BridgeFactory.GetCloudDataAdapter(false);

                var categoryRefs = client.GetPatientCategoryReferences(TenancyContext.CurrentTenant, patientGuid);

                return categoryRefs.Select(cr => cr.ConvertCategoryReferenceToEMR(patientGuid, m_DataManager)).ToList();
            }
            else return null;
        }



        /// <summary>
        /// Gets a Noah4Category by its categoryID
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4Category GetCategoryByID(int categoryId)
        {
            var client = BridgeFactory.GetCloudDataAdapter(false);
            var guid = m_DataManager.CategoryDictionary[categoryId];
            var cat = Task.Run(() => client.GetCategory(TenancyContext.CurrentTenant, guid)).Result;

            if (cat != null)
            {

                var noahCat = cat.ConvertCategoryToEMR(m_DataManager);

                return noahCat;
            }
            else return null;
        }


        /// <summary>
        /// Gets all Noah4Categories
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public Noah4Category[] GetCategories()
        {
            var client = BridgeFactory.GetCloudDataAdapter(false);

            var categories = Task.Run(() => client.GetCategories(TenancyContext.CurrentTenant).GetAwaiter().GetResult()).Result;

            if (categories != null)
            {
                var noahCats = categories.Select(c => c.ConvertCategoryToEMR());

                return noahCats.ToArray();
            }
            else return null;
        }


        /// <summary>
        /// Puts a Noah4Category
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public int PutCategory(Noah4Category noah4Category)
        {
            ILog logger = LogManager.GetLogger(typeof(WebDbWrapper));
            int newCatID;

            var client = BridgeFactory.GetCloudDataAdapter(false);

            if (noah4Category.CategoryID > 0)
            {

                string tenantId = TenancyContext.CurrentTenant;

                var categoryObject = new Category
                {
                    Id = noah4Category.CategoryID,
                    Name = noah4Category.Name,
                    Description = noah4Category.CategoryDescription,
                    CreatedOverrideDateTime = noah4Category.CreatedOverrideDateTime,
                    ModifiedOverrideDateTime = noah4Category.LastUpdate

                };

                client.UpdateCategory(tenantId, categoryObject).Wait();

                newCatID = m_DataManager.ReadCategoryWithBestIDMatch(noah4Category.Name, noah4Category.CategoryDescription);
                logger.Info("category updated - ID:" + newCatID + " xml: " + noah4Category.ToXmlString());

            }
            else
            {

                var categoryObject = new Category
                {
                    Name = noah4Category.Name,
                    Description = noah4Category.CategoryDescription,
                    CreatedOverrideDateTime = noah4Category.CreatedOverrideDateTime,
                    ModifiedOverrideDateTime = noah4Category.LastUpdate

                };

                client.AddCategory(TenancyContext.CurrentTenant, categoryObject).Wait();


                newCatID = m_DataManager.ReadCategoryWithBestIDMatch(noah4Category.Name, noah4Category.CategoryDescription);
                logger.Info("category added - ID:" + newCatID + " xml: " + noah4Category.ToXmlString());
            }
            //Adaptation to allow for newly added Category to return a category ID equal to the integer ID (NOT the guid from API)
            var getAllCategories = Task.Run(() => client.GetCategories(TenancyContext.CurrentTenant).GetAwaiter().GetResult()).Result;
            var maxId = getAllCategories.Max(c => c.Id);
            
            return newCatID > 0 ? newCatID : maxId;
        }


        /// <summary>
        /// Saves a Noah4CategoryRef to the DB
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void PutCategoryReference(Noah4CategoryReference noah4CategoryReference)
        {
            if (m_DataManager.PatientIDExists(noah4CategoryReference.PatientId, out var patientGuid))
            {
                var client = BridgeFactory.GetCloudDataAdapter(false);

                client.UpdatePatientCategoryReferences(TenancyContext.CurrentTenant, patientGuid, noah4CategoryReference.ConvertCategoryReferenceToCloud(m_DataManager));
            }
        }

        /// <summary>
        /// Get the patient number from the back end system ID.
        /// </summary>
        /// <param name="bespId">The back end system patient ID.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public string GetPatientNoFromBespid(string bespId)
        {
            var patientId = m_DataManager.WebGetPatientIdFrombpeId(bespId);

            if (patientId > 0)
            {
                if (m_DataManager.PatientIDExists(patientId, out Guid patientGuid, out string patientNo, DataManager.Noah5PatientStatusCodes.Active))
                    return patientNo;
            }

            return null;
        }
        #endregion
    }
}
