/*
 * Runs as a remoted object: it derives from MarshalByRefObject, and its InitializeLifetimeService
 * returns null, so its remoting lease never expires. The constructor starts a timer that calls
 * DoCleanUp once a day, which keeps running for the object's whole life.
 * GetPatientsForImportforUser reads one user's pending rows from the SNPATIENTIMPORT table through
 * the database layer. It returns their row IDs and data through out parameters and the row count
 * as its result.
 */
using NoahWebIntegration;
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Forms;
using NOAHBSIntegServerDBCore;
namespace NoahWebIntegration
{
    public partial class NOAHBSIntegMain : MarshalByRefObject
    {
        /// <summary>
        /// Database access for the import table; GetPatientsForImportforUser reads through it.
        /// </summary>
        private NoahBSIntegServerDblayer databaseLayer;

        public NOAHBSIntegMain()
        {
            // The timer starts at construction, so the first clean-up comes one full day after the
            // object is created, not at once.
            this.InitCleanTimer();
        }
        private System.Timers.Timer m_Timer;
        /// <summary>
        /// Created and started only in InitCleanTimer; as a field it stays referenced for the
        /// object's lifetime.
        /// </summary>
        private System.Timers.Timer m_CleanUpTimer;

        /// <summary>
        /// Runs the inbox clean-up once a day.
        /// </summary>
        private void InitCleanTimer()
        {
            // One day is 86,400,000 ms; AutoReset keeps its default of true, so Elapsed fires
            // every day, not just once.
            m_CleanUpTimer = new System.Timers.Timer(TimeSpan.FromDays(1).TotalMilliseconds);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so DoCleanUp runs off
            // the caller's thread and can overlap other calls on this object.
            m_CleanUpTimer.Elapsed += DoCleanUp;
            m_CleanUpTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoPingEvent(object sender, ElapsedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoCleanUp(object sender, ElapsedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QueryDeleteInboxData(DateTime dateTime)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object InitializeLifetimeService()
        {
            // A null lease tells remoting never to disconnect this object for being idle; it lives
            // as long as its application domain.
            return null;
        }

        /// <summary>
        /// gets all the patients to be imported for a particular user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="rowIds"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPatientsForImportforUser(string userId, out int[] rowIds, out string[] data)
        {
            // The third query argument "0/1/userId" pairs, by slash position, with the field path
            // "triggerflag/isnew/userid": rows of this user with triggerflag 0 and isnew 1.
            int count = Convert.ToInt32(databaseLayer.QueryData("SNPATIENTIMPORT", "triggerflag/isnew/userid", "0/1/" + userId, out rowIds, out data, false));
            // The result is QueryData's return value passed through Convert.ToInt32; rowIds and
            // data are filled by QueryData's out parameters.
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPatientsForImportforAllUsers(out int[] rowIds, out string[] data)
        {
            rowIds = null;
            data = null;
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateTriggerFlag(int rowId, string status, bool flag)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPatientsUpdates(out string noahPatientGuid, out string businessSystemId)
        {
            noahPatientGuid = null;
            businessSystemId = null;
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetLmod(int rowId, out string dateTime)
        {
            dateTime = null;
            return 0;
        }

        /// <summary>
        /// test method to test the service
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Test()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SendEvent()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetNoahBsPreference(int id)
        {
            return null;
        }
        /// <summary>
        /// to check whether the wcf service is alive
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IsAlive()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int OnPatientUpdate(string NoahGuid, string BusinessSystemID)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Notify(int type)
        {
        }
    }
}
