using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using NoahDataObjects;
using NoahSystemCS_SharedLib;
using NoahWebIntegration;
using NOAHBSIntegServerDBCore;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoahWebIntegration.Tests
{
    /// <summary>
    /// The Noah database as the web integration sees it (what 050 hands in), kept in memory.
    /// </summary>
    public class FakeDatabase : IWebDatabaseCallback
    {
        public readonly Dictionary<int, Noah4Patient> Patients = new Dictionary<int, Noah4Patient>();
        public readonly List<Noah4Session> Sessions = new List<Noah4Session>();
        public readonly List<Noah4Action> Actions = new List<Noah4Action>();
        public bool Disposed;

        public Noah4Patient GetNoah4Patient(int PatientID) { Noah4Patient p; return Patients.TryGetValue(PatientID, out p) ? p : null; }
        public int PutNoah4Patient(Noah4Patient patient)
        {
            if (patient.ID == 0)
                patient.ID = Patients.Count + 1;
            Patients[patient.ID] = patient;
            return patient.ID;
        }
        public Noah4Session GetPutNoah4Session(Noah4Session session) { session.ID = Sessions.Count + 1; Sessions.Add(session); return session; }
        public Noah4Action PutNoah4Action(Noah4Action action) { action.ID = Actions.Count + 1; Actions.Add(action); return action; }
        public Noah4Session[] GetNoah4SessionsForPatient(int PatientID) { return Sessions.Where(s => s.PatientID == PatientID).ToArray(); }
        public Noah4Action[] GetNoah4ActionsForSession(int SessionID) { return Actions.Where(a => a.SessionID == SessionID).ToArray(); }
        public Noah4Action GetNoah4ActionFromID(int actionid) { return Actions.FirstOrDefault(a => a.ID == actionid); }
        public int GetPatientIdByBackEndSystemPatientId(string bespid) { return Patients.Values.Where(p => p.BackEndSystemPatientId == bespid).Select(p => p.ID).FirstOrDefault(); }
        public int[] GetPatientIdsByPatientFirstLastName(string firstname, string lastname) { return Patients.Values.Where(p => p.FirstName == firstname && p.LastName == lastname).Select(p => p.ID).ToArray(); }
        public int UpdatePatientIdBackEndSystemPatientId(int patientid, string BesPid) { Patients[patientid].BackEndSystemPatientId = BesPid; return 1; }
        public int UpdatePatientId(string NoahPatientId, string BesPid) { return 0; }
        public int isDBMergeingMode() { return 0; }
        public string LatestPatientRemoteID() { return "remote-1"; }
        public int InitializationCounter() { return 3; }
        public void Dispose() { Disposed = true; }

        public void HIPAALogAddRec(HIPAALogRec hlr) { }
        public int[] GetActionRefsForAction(int actionid) { return new int[0]; }
        public void PutActionRefsForAction(int actionId, int[] refActionIds) { }
        public void DeletePatient(int patientId) { Patients.Remove(patientId); }
        /// <summary>
        /// A back-end query is recorded and answered (with the patients of the back-end IDs and their actions) once
        /// BesQueryAnswer is set.
        /// </summary>
        public readonly System.Threading.SemaphoreSlim BesQueries = new System.Threading.SemaphoreSlim(0);
        public readonly System.Threading.ManualResetEventSlim BesQueryAnswer = new System.Threading.ManualResetEventSlim(true);
        public object[] LastBesQuery;
        public Dictionary<int, List<int>> WELVOLIABesQuery(DateTime? startdate, DateTime? enddate, int[] DataTypeCodes, string[] BusinessSystemPatientIDs)
        {
            LastBesQuery = new object[] { startdate, enddate, DataTypeCodes, BusinessSystemPatientIDs };
            BesQueries.Release();
            BesQueryAnswer.Wait();
            return Patients.Values.Where(p => BusinessSystemPatientIDs.Contains(p.BackEndSystemPatientId))
                .ToDictionary(p => p.ID, p => Actions.Where(a => Sessions.Any(s => s.ID == a.SessionID && s.PatientID == p.ID)).Select(a => a.ID).ToList());
        }
        public int GetUserIdFromUserInitials(string initials) { return 0; }
        public bool IsAutoNumberingEnabled { get { return false; } }
        public int GetPatientIDByPatientNo(string patientno) { return 0; }
        public List<Noah4CategoryReference> GetCategoryReferencesBypatientId(int patientId) { return new List<Noah4CategoryReference>(); }
        public Noah4Category GetCategoryByID(int categoryId) { return null; }
        public Noah4Category[] GetCategories() { return new Noah4Category[0]; }
        public int PutCategory(Noah4Category noah4Category) { return 0; }
        public void PutCategoryReference(Noah4CategoryReference noah4CategoryReference) { }
        public string GetPatientNoFromBespid(string bespId) { return null; }
        public Noah4PatientModuleSetupData[] GetPatientModuleSetupData(int PatientID) { return new Noah4PatientModuleSetupData[0]; }
        public Noah4PatientIdentification[] GetPatientIdentifications(int PatientID) { return new Noah4PatientIdentification[0]; }
        public Noah4PatientComment[] GetPatientComments(int PatientID) { return new Noah4PatientComment[0]; }
    }

    /// <summary>
    /// Each test has its own integration server database in a temp folder.
    /// </summary>
    public abstract class IntegrationTestBase : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "NoahWebIntegration.Tests." + Guid.NewGuid().ToString("N"));

        protected IntegrationTestBase()
        {
            Directory.CreateDirectory(dir);
            typeof(NoahBSIntegServerDblayer).GetField("databaseFile", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(dir, "NOAHBSIntegServer.sdf"));
        }

        public virtual void Dispose()
        {
            Directory.Delete(dir, true);
        }

        protected static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
