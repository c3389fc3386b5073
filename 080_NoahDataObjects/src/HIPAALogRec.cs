using System;

namespace NoahDataObjects
{
    /// <summary>
    /// One entry of the activity (HIPAA) log.
    /// </summary>
    [Serializable]
    public class HIPAALogRec
    {
        public int ID { get; set; }
        public DateTime Date { get; set; }
        public string UserID { get; set; }
        public string Computer { get; set; }
        public string PatientNo { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Activity { get; set; }
        public string Version { get; set; }
        public string Notes { get; set; }
        public string Association { get; set; }
    }
}

namespace NoahDataObjects.HIPAA
{
    /// <summary>
    /// Activity codes the database layer logs; lg is written on a login.
    /// </summary>
    public enum HIPAAActivityType { lg }

    /// <summary>
    /// Detail codes of a logged activity.
    /// </summary>
    public enum HIPAAActivityInf { i }
}
