/*
 * Paging cursor for record retrieval: the last ID read and how many records the requested range
 * held.
 */
using System;
using NoahDataInterfaces;
using NoahDataObjects;

namespace Privevex.Noah.ActivityLog
{
    [Serializable()]
    public class ActivityLogNextRec
    {
        public int RecNo;
        public int TotalRecords;

        public ActivityLogNextRec(int recNo, int totalRec)
        {
            RecNo = recNo;
            TotalRecords = totalRec;
        }
    }


}
