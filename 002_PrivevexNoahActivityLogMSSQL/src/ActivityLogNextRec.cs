using System;

namespace Privevex.Noah.ActivityLogMSSQL
{
    [Serializable]
    public class ActivityLogNextRec
    {
        /// <summary>
        /// The last record read and the number of records in the range.
        /// </summary>
        public int RecNo;
        public int TotalRecords;
        public ActivityLogNextRec(int recNo, int totalRec)
        {
            RecNo = recNo;
            TotalRecords = totalRec;
        }
    }
}
