using System;

namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// An alert shown on the dashboard of the clients.
    /// </summary>
    public class DashboardAlert
    {
        public Guid AlertGUID { get; set; }
        public int? NotificationActionID { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public Guid PatientGUID { get; set; }
        public int? ActionID { get; set; }
        public string Url { get; set; }
        public int? ModuleID { get; set; }
        public string ModuleParameter { get; set; }
        public Guid? Group { get; set; }
        public int AppModuleID { get; set; }
        public DateTime ReceivedUtc { get; set; }
        public DateTime LastModifiedUtc { get; set; }
        public int Priority { get; set; }
        public int? AssigneeUserID { get; set; }
        public bool IsRead { get; set; }
        public string IconUrl { get; set; }
    }

    /// <summary>
    /// Whose alerts a search returns: 0 all, 1 my user, 2 unassigned, 3 my unresolved, 4 anyone.
    /// </summary>
    public class DashboardAlertSearchOptions
    {
        public int Assignee { get; set; }
    }
}
