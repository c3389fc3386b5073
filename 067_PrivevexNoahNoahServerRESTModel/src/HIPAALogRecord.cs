using System;

namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// One activity-log record.
    /// </summary>
    public class HIPAALogRecord
    {
        public int ID { get; set; }
        public DateTime Date { get; set; }
        public string userid { get; set; }
        public string computer { get; set; }
        public string PatientNo { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Activity { get; set; }
        public string Version { get; set; }
        public string Notes { get; set; }
        public string association { get; set; }
    }
}
