/*
 * Holds a session's ID, its PatientID and its creation date, with no behaviour.
 */
using System;

namespace Noah4_Nha_importer
{
    public class Noah4Session
    {
        public int ID { get; set; }
        public int PatientID { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
