using log4net;
using Velnelin.Cloud.App.Public.Model;
using Velnelin.Cloud.Common.Public.Model;
using Newtonsoft.Json;
using NoahDataInterfaces;
using NoahDataObjects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AppPermission = NoahDataObjects.AppPermission;
using DataType = Velnelin.Cloud.App.Public.Model.DataType;
using ManufacturerSetup = NoahDataObjects.ManufacturerSetup;
using Patient = NoahDataObjects.Patient;
using PatientSetup = NoahDataObjects.PatientSetup;
using Session = NoahDataObjects.Session;
using UnBoundAction = NoahDataObjects.UnBoundAction;

/// <summary>
/// interface to the noah cloud database
/// </summary>
namespace NoahDatabaseCoreCloud
{
    /// <summary>
    /// interface class to the noah cloud database
    /// </summary>
    public partial class NoahDatabaseCoreCloud
    {
        private CloudDataManager m_DataManager;
        private NoahCloudCfgDatabaseInterface m_DataCfgManager;
        private System.Guid serverGuid;
        private static object lockJobs = new object();
        private static Dictionary<string, JobInfo> jobs = new Dictionary<string, JobInfo>();
        private static Thread watchJobs = null;


        /// <summary>
        /// 
        /// </summary>
        /// <param name="apiHostname">URI of the API Server</param>
        /// <param name="apiPort">Port</param>
        /// <param name="tenantId">Tenant Id</param>
        /// <param name="bpiToken">BPI Token</param>
        /// <param name="serverGuid">Bridge Server Guid</param>
        public NoahDatabaseCoreCloud(string apiHostname, int apiPort, System.Guid tenantId, System.Guid bpiToken, System.Guid serverGuid)
        {
            try
            {
                this.serverGuid = serverGuid;

                // setup pub model
                m_DataManager = new CloudDataManager(this.GetType().Name +"Pub", tenantId, bpiToken, apiHostname, apiPort);

                // setup priv mopdel
                m_DataCfgManager = new NoahCloudCfgDatabaseInterface(this.GetType().Name + "Priv", tenantId, bpiToken, apiHostname, apiPort, serverGuid);

            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);
                Debug.Print(ex.StackTrace);

                log.Error("NoahDatabaseCoreCloud: the cloud database could not be set up", ex);
                throw; // after handling an exception, jump out after the code catch block                
            }
        }





        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientID"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<Patient> GetPatientAsync(int patientID)
        {
            Patient result = null;
            try
            {
                result = await m_DataManager.GetPatientAsync(patientID);
                if (result == null)
                {
                    return null;
                }
                else
                {
                    await m_DataManager.GetAppFrameworkAsync(result);
                    return result;
                }
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                string sMessage = "Corrupt patient information stored in the database, cannot get it from the database";
                log.Error(sMessage, ex);
                throw new Exception(sMessage); // after handling an exception, jump out after the code catch block
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientguid"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<Patient> GetPatientAsync(System.Guid patientguid)
        {
            Patient result = null;
            try
            {
                result = await m_DataManager.GetPatientAsync(patientguid);
                if (result == null)
                {
                    return null;
                }
                else
                {
                    await m_DataManager.GetAppFrameworkAsync(result);
                    return result;
                }
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                string sMessage = "Corrupt patient information stored in the database, cannot get it from the database";
                log.Error(sMessage, ex);
                throw new Exception(sMessage); // after handling an exception, jump out after the code catch block
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public async Task<PatientSetup[]> GetPatientsSetupAsync(int patientId, int moduleId)
        {
            PatientSetup[] result = null;

            bool isVerify = await this.m_DataCfgManager.CheckPatientModuleRelation(patientId,moduleId);
            if (!isVerify)
            {
                return new PatientSetup[0];
            }

            result = await this.m_DataCfgManager.GetPatientsSetupAsync(patientId, moduleId);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="moduleID"></param>
        /// <returns></returns>
        public async Task<byte[]> GetPatientSetupAsync(int patientID, int moduleID)
        {
            bool isVerify = await this.m_DataCfgManager.CheckPatientModuleRelation(patientID,moduleID);
            if (!isVerify)
            {
                return null;
            }

            byte[] result = await this.m_DataCfgManager.GetPatientSetupAsync(patientID, moduleID);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="moduleID"></param>
        /// <returns></returns>
        public async Task DeletePatientSetupAsync(int patientID, int moduleID)
        {
            bool isVerify = await this.m_DataCfgManager.CheckPatientModuleRelation(patientID,moduleID);
            if (!isVerify)
            {
                return;
            }

            await this.m_DataCfgManager.DelPatientSetupAsync(patientID, moduleID);
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="moduleID"></param>
        /// <param name="setupData"></param>
        /// <returns></returns>
        public async Task PutPatientSetupAsync(int patientID, int moduleID, byte[] setupData)
        {
            bool isVerify = await this.m_DataCfgManager.CheckPatientModuleRelation(patientID,moduleID);
            if (!isVerify)
            {
                throw new NoahDatabaseException(NoahErrorEnum.DBERR_ROC_DA_COULD_NOT_OPEN_EXISTING_RECORDSET, "Patient " + patientID + " was not found");
            }

            await this.m_DataCfgManager.PutPatientSetupAsync(patientID, moduleID, setupData);
        }





        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public async Task<PatientSetup[]> GetPatientSetupForCompanyModulesAsync(int moduleId)
        {
            // using config general svc ..
            PatientSetup[] result = this.m_DataCfgManager.GetPatientSetupForCompanyModulesAsync(moduleId).Result;
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<User> GetUserAsync(int id)
        {
            User result = await m_DataCfgManager.GetUserAsync(id);
            if (result == null)
            {
                return null;
            }
            else
            {
                await m_DataManager.GetAppFrameworkAsync(result);
                return result;
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<User> GetUserAsync(string UserName)
        {
            User result = await m_DataCfgManager.GetUserAsync(UserName);
            if (result == null)
            {
                return null;
            }
            else
            {
                await m_DataManager.GetAppFrameworkAsync(result);
                return result;
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="action"></param>
        /// <param name="publicData"></param>
        /// <param name="privateData"></param>
        /// <param name="modifyFastView"></param>
        /// <param name="fastView"></param>
        /// <param name="modifyActionRefs"></param>
        /// <param name="actionReferenceIds"></param>
        /// <exception cref="ArgumentException"></exception>
        public void PutAction(ref NoahDataObjects.Action action, byte[] publicData, byte[] privateData, bool modifyFastView, NoahDataObjects.FastView fastView, bool modifyActionRefs, int[] actionReferenceIds)
        {
            if (publicData == null)
                throw new ArgumentException("null is an invalid value for publicData", "publicData");

            // The public part first: a new action gets its id there, under which the rest is stored.
            action = m_DataManager.PutActionAsync(action, publicData).Result;
            m_DataCfgManager.PutActionPrivAsync(action, privateData).Wait();
            if (modifyFastView)
            {
                m_DataManager.PutFastViewAsync(action.sessionId, action.actionId, fastView).Wait();
            }

            if (modifyActionRefs)
            {
                PutActionReferencesAsync(action.actionId, actionReferenceIds).Wait();
            }
        }





        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="Exception"></exception>
        public async Task DeleteActionAsync(int actionID)
        {
            if (actionID <= 0)
                throw new ArgumentException("Invalid actionID. Valid range starts from 1.", "actionID");

            bool result = await m_DataCfgManager.DelActionPrivAsync(actionID);           
            if (result)
            {
                await m_DataManager.DelActionAsync(actionID);
                await m_DataManager.DelFastViewAsync(actionID);
                await DeleteActionReferencesAsync(actionID);
            }           
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public void PutSession(ref NoahDataObjects.Session session)
        {

            if (session == null)
                throw new ArgumentException("null is an invalid value for session", "session");

            m_DataManager.PutSessionAsync(session.Id, session).Wait();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <param name="fastView"></param>
        /// <exception cref="ArgumentException"></exception>
        public void GetFastView(int actionID, out NoahDataObjects.FastView fastView)
        {
            if (actionID <= 0)
                throw new ArgumentException("Invalid actionID. Valid range starts from 1.", "actionID");

            Task<FastView> task = m_DataManager.GetFastViewAsync(actionID);
            var taskResult = task.Result;
            fastView = taskResult;

        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <param name="publicData"></param>
        /// <param name="privateData"></param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="Exception"></exception>
        public void GetActionData(int actionID, out byte[] publicData, out byte[] privateData)
        {
            if (actionID <= 0)
                throw new ArgumentException("Invalid actionID. Valid range starts from 1.", "actionID");

            Task<byte[]> taskbyte = m_DataManager.GetActionDataAsync(actionID);
            publicData = taskbyte.Result;

            Task<byte[]> task = m_DataCfgManager.GetActionPrivAsync(actionID);
            privateData = task.Result; // wait until the task is completed 
            
           
        }





        /// <summary>
        /// Deletes the fast view associated with actionID.
        /// </summary>
        /// <param name="actionID">ID for the fast view.</param>
        /// <exception cref="Exception">In a case of unknown error.</exception>
        /// <exception cref="EndOfStreamException">If the end of the records stream has been reached before it was expected.</exception>
        /// <exception cref="ArgumentNullException">If one of the parameters is null.</exception>
        /// <exception cref="Exception">In a case of unknown error.</exception>
        public async Task DeleteFastViewAsync(int actionID)
        {
            await m_DataManager.DelFastViewAsync(actionID);
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientID"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<NoahDataObjects.Session[]> GetSessionsAsync(int patientID)
        {
            Session[] sessArray = await m_DataManager.GetSessionsAsync(patientID);
            if (sessArray == null)
            {
                return null;
            }

            await m_DataCfgManager.GetSessionsPrivAsync(patientID, sessArray);

            for (int i = 0; i < sessArray.Length; i++)
            {
                await m_DataManager.GetStreamingOptionsAsync(sessArray[i].Id, sessArray[i]);
                await m_DataManager.GetSourceAnalysisAsync(sessArray[i].Id, sessArray[i]);
                await m_DataManager.GetForceIdentificationChangeEventArrayAsync(sessArray[i].Id, sessArray[i]);
            }
            for (int i = 0; i < sessArray.Length; i++)
            {
                await m_DataManager.GetSessionExtraPublicDataAsync(sessArray[i].Id, sessArray[i]);
            }
            return sessArray;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<NoahDataObjects.Session> GetSessionAsync(int sessionID)
        {
            Session sess = await m_DataManager.GetSessionAsync(sessionID);
            if (sess == null)
            {
                return null;
            }

            await m_DataCfgManager.GetSessionsPrivAsync(sess);

            await m_DataManager.GetStreamingOptionsAsync(sess.Id, sess);
            await m_DataManager.GetSourceAnalysisAsync(sess.Id, sess);
            await m_DataManager.GetForceIdentificationChangeEventArrayAsync(sess.Id, sess);
            await m_DataManager.GetSessionExtraPublicDataAsync(sess.Id, sess);
            return sess;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task DeleteSessionAsync(int sessionID)
        {
            bool result = await m_DataCfgManager.DelSessionsPrivAsync(sessionID);
            if (result)
            {
                await m_DataCfgManager.DelSesPatRelAsync(sessionID);
                await m_DataManager.DelSessionAsync(sessionID);
            }
        }





        /// <summary>
        /// 
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<NoahDataObjects.Action[]> GetActionsAsync(int sessionID)
        {
            NoahDataObjects.Action[] result = await m_DataManager.GetActionsBySessionIDAsync(sessionID);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public async Task<int[]> GetActionReferencesAsync(int actionId)
        {
            if (actionId <= 0)
                throw new ArgumentException("Invalid actionId. Valid range starts from 1.", "actionId");

            var result = await m_DataCfgManager.GetActionReferencesPrivAsync(actionId);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="EndOfStreamException">If the end of the records stream has been reached before it was expected.</exception>
        /// <exception cref="ArgumentNullException">If one of the parameters is null.</exception>
        /// <exception cref="Exception">In a case of unknown error.</exception>
        private async Task DeleteActionReferencesAsync(int actionID)
        {
            if (actionID <= 0)
                throw new ArgumentException("Invalid actionID. Valid range starts from 1.", "actionID");

            bool result = await m_DataCfgManager.DelActionReferencesPrivAsync(actionID);
            if (result)
            {
                await m_DataManager.DelActionReferencesAsync(actionID);
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <param name="actionReferences"></param>
        /// <exception cref="ArgumentException"></exception>
        public async Task PutActionReferencesAsync(int actionID, int[] actionReferences)
        {
            if (actionID <= 0)
                throw new ArgumentException("Invalid actionID. Valid range starts from 1.", "actionID");
            if (actionReferences == null)
                throw new ArgumentException("null is an invalid value for actionReferences", "actionReferences");

            bool result = await m_DataCfgManager.PutActionReferencesPrivAsync(actionID, actionReferences);
            if (result)
            {
                await m_DataManager.PutActionReferencesAsync(actionID, actionReferences);
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="moduleID"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<NoahDataObjects.Action[]> GetActionCollectionAsync(int moduleID)
        {
            NoahDataObjects.Action[] result = await m_DataManager.GetActionCollectionAsync(moduleID);
            if (result == null)
            {
                return null;
            }

            try
            {
                Session[] sessions = new Session[result.Length];

                for (int i = 0; i < result.Length; i++)
                {
                    await m_DataCfgManager.GetActionPrivAsync(result[i]);
                    sessions[i] = m_DataManager.GetSessionAsync(result[i].sessionId).Result;

                    result[i].AttachSession(sessions[i]);
                }

                return result;

            }
            catch (Exception ex)
            {
                
                System.Diagnostics.Debug.Print(ex.Message);
                throw;
            }
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="noahDataObjectWrapper"></param>
        /// <returns></returns>
        public NoahDataObjects.DatabaseNotification HandleNoahDataObjectWrapper(ref object noahDataObjectWrapper)
        {
            return NoahDataObjects.DatabaseNotification.DataObjectUnknown;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="manufactureID"></param>
        /// <param name="identification"></param>
        /// <exception cref="ArgumentException"></exception>
        public async Task DeletePatientIdentificationAsync(int patientID, int manufactureID, string identification)
        {
            if (manufactureID <= 0)
            {
                throw new ArgumentException("Invalid manufactureID. Valid range starts from 1.", "manufactureID");
            }

            string sMessage = string.Empty;

            if (string.IsNullOrEmpty(identification))
            {
                sMessage = "Parameter name " + "\"" + "identification" + "\"" + ": parameter cannot be empty";

                throw new ArgumentException(sMessage, "identification");
            }

            bool result = false;

            result = await m_DataCfgManager.DelPatientIdentificationPrivAsync(patientID, manufactureID, identification);

            if (result)
            {
                await m_DataManager.DelPatientIdentificationAsync(patientID, manufactureID, identification);
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="identification"></param>
        /// <param name="manufactureID"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public async Task<int[]> GetPatientFromIdentificationAsync(string identification, int manufactureID)
        {
            if (manufactureID <= 0)
                throw new ArgumentException("Invalid manufactureID. Valid range starts from 1.", "manufactureID");

            string sMessage = string.Empty;

            if (identification != null && identification == string.Empty)
            {
                sMessage = "Parameter name " + "\"" + "identification" + "\"" + ": parameter cannot be empty";

                throw new ArgumentException(sMessage, "identification");
            }

            var result = await m_DataCfgManager.GetPatientFromIdentificationPrivAsync(identification, manufactureID);
            if (result == null)
            {
                return null;
            }

            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="manufactureID"></param>
        /// <param name="identification"></param>
        /// <exception cref="ArgumentException"></exception>
        public async Task PutPatientIdentificationAsync(int patientID, int manufactureID, string identification)
        {
            if (manufactureID <= 0)
                throw new ArgumentException("Invalid manufactureID. Valid range starts from 1.", "manufactureID");

            string sMessage = string.Empty;

            if (identification != null && identification == string.Empty)
            {
                sMessage = "Parameter name " + "\"" + "identification" + "\"" + ": parameter cannot be empty";
                throw new ArgumentException(sMessage, "identification");
            }

            bool result=  await m_DataCfgManager.PutPatientIdentificationPrivAsync(patientID, manufactureID, identification);
            if (result)
            {
                await m_DataManager.PutPatientIdentificationAsync(patientID, manufactureID, identification);
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="manufacturerid"></param>
        /// <param name="keys"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public async Task<ManufacturerSetup[]> GetManufacturerSetupAsync(int manufacturerid, string[] keys)
        {
            if (manufacturerid < 0)
                throw new ArgumentException("Invalid manufacturerid. Valid range starts from 0.", "manufacturerid");

            if (keys == null)
                throw new ArgumentException("null is an invalid value for keys", "keys");

            var result = await this.m_DataCfgManager.GetManufacturerSetupAsync(manufacturerid, keys);

            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="manufacturerid"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<string[]> GetManufacturerSetupKeysAsync(int manufacturerid)
        {
            var result = await this.m_DataCfgManager.GetManufacturerSetupKeysAsync(manufacturerid);

            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="setupdata"></param>
        /// <exception cref="ArgumentException"></exception>
        public async Task PutManufacturerSetupAsync(ManufacturerSetup[] setupdata)
        {
            if (setupdata == null)
            {
                throw new ArgumentException("null is an invalid value for setupdata", "setupdata");
            }

            await this.m_DataCfgManager.PutManufacturerSetupAsync(setupdata);
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="appPermissions"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public async Task PutAppPermissionsAsync(AppPermission[] appPermissions)
        {
            if (appPermissions == null)
            {
                throw new ArgumentException("null is an invalid value for setupdata", "setupdata");
            }
            await this.m_DataCfgManager.PutAppPermissionsAsync(appPermissions);
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public async Task<AppPermission[]> GetAppPermissionsAsync()
        {
            AppPermission[] result = await this.m_DataCfgManager.GetAppPermissionsAsync();
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="appPermissions"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">If the parameter is null.</exception>
        public async Task DelAppPermissionsAsync(AppPermission[] appPermissions)
        {
            if (appPermissions == null)
            {
                throw new ArgumentException("null is an invalid value for setupdata", "setupdata");
            }

            await this.m_DataCfgManager.DelAppPermissionsAsync(appPermissions);
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="patient"></param>
        /// <returns></returns>
        public async Task<Patient> PutPatientAsync(Patient patient)
        {
            // Sets the patient identification modules to "" as the user name in metadata is not to be stored on cloud
            patient.IdentificationModules = "";

            Patient result = await this.m_DataManager.PutPatientAsync(patient);
            return result;
        }




        /// <summary>
        /// The tenant's active user of that login name, whatever its case. The cloud keeps no
        /// password, so only the empty one signs in.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool ValidateLogin(string username, object password, out int userid)
        {
            var user = Array.Find(GetUsers(), u => string.Equals(u.UserName, username, StringComparison.OrdinalIgnoreCase));
            bool valid = user != null && user.UserActive && string.IsNullOrEmpty(password as string);
            userid = valid ? user.ID : 0;
            return valid;
        }




        public async Task<object> DataAccessNoLoginAsync(object obj)
        {

            object result = await m_DataManager.DataAccessNoLoginAsync(obj);
            return result;
        }






        /// <summary>
        /// Get a unbounded actionIDs
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        /// <exception cref="EndOfStreamException">If the end of the records stream has been reached before it was expected.</exception>
        /// <exception cref="ArgumentNullException">If one of the parameters is null.</exception>
        /// <exception cref="Exception">In a case of unknown error.</exception>
        public async Task<int[]> GetUnBoundActionIDsAsync(System.DateTime startDate, System.DateTime endDate)
        {
            int[] result = await m_DataCfgManager.GetUnBoundActionIDsPrivAsync(startDate, endDate);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="ActionID"></param>
        /// <returns></returns>
        public async Task<UnBoundAction> GetUnBoundActionAsync(int ActionID)
        {
            UnBoundAction result = await m_DataCfgManager.GetUnBoundActionPrivAsync(ActionID);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="action"></param>
        /// <param name="publicData"></param>
        /// <param name="privateData"></param>
        public void PutUnBoundAction(ref UnBoundAction action, byte[] publicData, byte[] privateData)
        {
            // As PutAction: the public part first, which numbers a new unbound action.
            action = m_DataManager.PutUnBoundActionAsync(action, publicData).Result;
            m_DataCfgManager.PutUnBoundActionPrivAsync(action, privateData).Wait();
        }





        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <param name="publicData"></param>
        /// <param name="privateData"></param>
        public void GetUnBoundActionData(int actionID, out byte[] publicData, out byte[] privateData)
        {
            Task<byte[]> taskbyte = m_DataManager.GetUnBoundActionDataAsync(actionID);
            publicData = taskbyte.Result;

            Task<byte[]> task = m_DataCfgManager.GetUnBoundActionDataPrivAsync(actionID); 
            privateData = task.Result; // wait until the task is completed 
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <returns></returns>
        public async Task<int[]> GetUnBoundActionReferencesAsync(int actionID)
        {
            var result = await m_DataCfgManager.GetUnBoundActionReferencesPrivAsync(actionID);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <exception cref="EndOfStreamException">If the end of the records stream has been reached before it was expected.</exception>
        /// <exception cref="Exception">In a case of unknown error.</exception>
        public async Task DeleteUnBoundActionAsync(int actionID)
        {          
            bool result = await m_DataCfgManager.DelUnBoundActionPrivAsync(actionID);
            if (result)
            {
                await m_DataManager.DelUnBoundActionAsync(actionID);
                await this.DeleteUnBoundActionReferencesAsync(actionID);
            }         
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <param name="actionReferences"></param>
        /// <exception cref="ArgumentException"></exception>
        public async Task PutUnBoundActionReferencesAsync(int actionID, int[] actionReferences)
        {
            if (actionID <= 0)
                throw new ArgumentException("Invalid actionID. Valid range starts from 1.", "actionID");
            if (actionReferences == null)
                throw new ArgumentException("null is an invalid value for actionReferences", "actionReferences");

            bool result = await m_DataCfgManager.PutUnBoundActionReferencesPrivAsync(actionID, actionReferences);
            if (result)
            {
                await m_DataManager.PutUnBoundActionReferencesAsync(actionID, actionReferences);
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionID"></param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="EndOfStreamException">If the end of the records stream has been reached before it was expected.</exception>
        /// <exception cref="Exception">In a case of unknown error.</exception>
        /// <exception cref="Exception">In a case of unknown error.</exception>        
        public async Task DeleteUnBoundActionReferencesAsync(int actionID)
        {
            if (actionID <= 0)
                throw new ArgumentException("Invalid actionID. Valid range starts from 1.", "actionID");

            bool result = await m_DataCfgManager.DelUnBoundActionReferencesPrivAsync(actionID);
            if (result)
            {
                await m_DataManager.DelUnBoundActionReferencesAsync(actionID);
            }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<byte[]> GetPreferenceAsync(int id)
        {
            byte[] result = await m_DataCfgManager.GetPreferenceAsync(id);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private async Task<LoginSystemInf> GetLoginSystemInfAsync()
        {
            System.Version version = null;
            System.Net.IPAddress nic;
            string userName = Environment.UserName;
            string computerName = Environment.UserDomainName;
            do
            {
                Debug.WriteLine("Current user-id = " + userName + " system = " + computerName);
                version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
                nic = System.Net.Dns.GetHostEntry(computerName).AddressList[0];
            } while (false);

            return await Task.FromResult(new LoginSystemInf(userName, computerName, nic.ToString(), version.ToString()));
            
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="ObjNextRec"></param>
        /// <param name="StartDT"></param>
        /// <param name="StopDT"></param>
        /// <returns></returns>
        public List<HIPAALogRec> HIPAALogRetrieveRecs(ref Object ObjNextRec, DateTime StartDT, DateTime StopDT)
        {
            return m_DataManager.HIPAALogRetrieveRecs(ObjNextRec, StartDT, StopDT);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionid"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<NoahDataObjects.Action> GetActionAsync(int actionid)
        {

            NoahDataObjects.Action result = null;
            try
            {
                result = await m_DataManager.GetActionAsync(actionid);
                if (result == null)
                    return null;
                await m_DataCfgManager.GetActionPrivAsync(result);
                return result;
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                string sMessage = "Corrupt session information stored in the database, cannot get the session from the database";
                log.Error(sMessage, ex);
                throw new Exception(sMessage); // after handling an exception, jump out after the code catch block
            }



        }




        /// <summary>
        ///  Get a group of unbounded action objects.
        /// </summary>
        /// <param name="actionIDs">Array of actionIDs to retrieve.</param>
        /// <returns></returns>
        /// <exception cref="EndOfStreamException">If the end of the records stream has been reached before it was expected.</exception>
        /// <exception cref="ArgumentNullException">If one of the parameters is null.</exception>
        /// <exception cref="Exception">In a case of unknown error.</exception>
        public async Task<UnBoundAction[]> GetUnBoundActionsAsync(int[] actionIDs)
        {
            UnBoundAction[] actionResults = new UnBoundAction[actionIDs.Length];

            int i = 0;
            foreach (int actionID in actionIDs)
            {
                UnBoundAction action = await GetUnBoundActionAsync(actionID);
                actionResults[i] = action;
                i++;
            }

            return actionResults;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="del"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        private string StartJob( AsyncMethodCaller del, object a )
        {
            KeyValuePair<string, JobInfo> node = new KeyValuePair<string, JobInfo>(Guid.NewGuid().ToString(), new JobInfo());
            lock ( lockJobs )
            {
                jobs[node.Key] = node.Value;
            }
            if ( watchJobs == null )
            {
                // Prevent the possibility of 2 watchers + let the current thread proceed to give it the chance to do the job
                lock ( lockJobs ) {
                    if ( watchJobs == null )
                    {
                        // Start the watching thread
                        watchJobs = new Thread(() => {
                            while ( jobs.Count > 0 )
                            {
                                // Give jobs a chance to do 1sec of job then check raw "LastPingTime" to avoid
                                //    thrashing to the lock cause by thread reponding to GetStatus()
                                Thread.Sleep( 1000 );
                                lock ( lockJobs )
                                {
                                    DateTime now = DateTime.Now;
                                    foreach ( KeyValuePair<string, JobInfo> item in jobs )
                                    {
                                        if ( (now - item.Value.LastPingTime).TotalMilliseconds > 5000 )
                                        {
                                            log.Error("Job timeout", new TimeoutException("Timeout" ) );
                                        }
                                    }
                                }
                            }
                            watchJobs = null;
                        });
                        watchJobs.Start();
                    }
                }
            }
            node.Value.del = del;
            node.Value.iasyncresult = del.BeginInvoke(a, null, null);
            return node.Key;
        }

        // Cancels the job
        /// <summary>
        /// 
        /// </summary>
        /// <param name="jobid"></param>
        private void CancelJob( string jobid )
        {
            lock ( lockJobs )
            {
                JobInfo item;
                if ( !jobs.TryGetValue( jobid, out item ) ) return;
                if ( item.iasyncresult.IsCompleted )
                {
                    // Finish the job if it completes after cancel. There is no locking issue because
                    //   between cancel attempting to grab lock and obtaining the lock managed thread has
                    //   been blocked, relinquishing its time slot.
                    if (item.iasyncresult.IsCompleted)
                        item.del.EndInvoke(item.iasyncresult);
                }
                jobs.Remove(jobid);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="jobid"></param>
        /// <returns></returns>
        private Object FinishJob(string jobid)
        {
            lock (lockJobs)
            {
                JobInfo item;
                if (!jobs.TryGetValue(jobid, out item)) return null;

                if (!item.iasyncresult.IsCompleted )
                    // EndInvoke shouldn't be called when the request is not finished
                    return null;

                // Finish the job before removal
                Object result = item.del.EndInvoke(item.iasyncresult);

                // Remove the job from the Jobs list
                jobs.Remove(jobid);
                return result;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="jobid"></param>
        /// <returns></returns>
        private int JobStatus( string jobid )
        {

            int stat;
            lock ( lockJobs )
            {
                // Since we're here, the job is alive; thus, update the LastPingTime
                JobInfo item;
                if ( !jobs.TryGetValue( jobid, out item ) ) return int.MinValue;
                // GET LastPingTime > 5000 TO DETERMINE TIMEOUT !!!
                item.LastPingTime = DateTime.Now;

                // Get Status: Anything above 0 should indicate the STATUS value as the JOB isn't finished
                if ( item.iasyncresult.IsCompleted ) return 0;
                return 5; // progress percent
            }
        }









        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public async Task ConnectAsync()
        {
            // test connection to cloud service
            User u = await m_DataCfgManager.GetUserAsync(1, false);
            
        }






        /// <summary>
        /// 
        /// </summary>
        public NoahCloudCfgDatabaseInterface CfgDatabaseInterface
        {
            get { return this.m_DataCfgManager; }
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="hlr"></param>
        /// <returns></returns>
        public async Task HIPAALogAddRecAsync(HIPAALogRec hlr )
        {
            await m_DataManager.HIPAALogAddRecAsync( hlr );
        }





        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public async Task<List<ActionCategory>> GetActionCategoriesAsync()
        {
            List<ActionCategory> result = await m_DataManager.GetActionCategoriesAsync();
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public async Task<List<DataType>> GetDataTypesAsync()
        {
            List<DataType> result = await m_DataManager.GetDataTypesAsync();
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public async Task<List<Manufacturer>> GetManufacturersAsync()
        {
            List<Manufacturer> result = await m_DataManager.GetManufacturersAsync();
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public async Task<List<ModuleCategory>> GetModuleCategoriesAsync()
        {
            List<ModuleCategory> result = await m_DataManager.GetModuleCategoriesAsync();
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public async Task<List<Protocol>> GetProtocolsAsync()
        {
            List<Protocol> result = await m_DataManager.GetProtocolsAsync();
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionGuid"></param>
        /// <returns></returns>
        public async Task<NoahDataObjects.Action> GetActionAsync(System.Guid actionGuid)
        {
            NoahDataObjects.Action result = await m_DataManager.GetActionAsync(actionGuid);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="sessionGuid"></param>
        /// <returns></returns>
        public async Task<Session> GetSessionAsync(System.Guid sessionGuid)
        {
            Session result = await m_DataManager.GetSessionAsync(sessionGuid);
            return result;
        }




        /// <summary>
        /// 
        /// </summary>
        internal class JobInfo
        {
            internal IAsyncResult iasyncresult;
            internal AsyncMethodCaller del;
            internal DateTime LastPingTime = DateTime.Now;
        }
    }
}
