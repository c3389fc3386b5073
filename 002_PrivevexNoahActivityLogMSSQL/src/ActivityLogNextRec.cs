using System;

namespace Privevex.Noah.ActivityLogMSSQL
{
    [Serializable]
    public class ActivityLogNextRec
    {
        /// <summary>
        /// Both fields stay 0 because the constructor ignores its arguments.
        /// </summary>
        public int RecNo;
        public int TotalRecords;
        public ActivityLogNextRec(int recNo, int totalRec)
        {
        }
    }
}
