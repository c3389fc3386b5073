using System;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// An alert of the dashboard (the server's DashboardAlert, its priority named).
    /// </summary>
    public class DashboardAlert
    {
        public DashboardAlert()
        {
        }

        internal DashboardAlert(NoahDataObjects.DashboardAlert a)
        {
            AlertGUID = a.AlertGUID;
            NotificationActionID = a.NotificationActionID;
            Category = a.Category;
            Description = a.Description;
            PatientGUID = a.PatientGUID;
            ActionID = a.ActionID;
            Url = a.Url;
            ModuleID = a.ModuleID;
            ModuleParameter = a.ModuleParameter;
            Group = a.Group;
            AppModuleID = a.AppModuleID;
            ReceivedUtc = a.ReceivedUtc;
            LastModifiedUtc = a.LastModifiedUtc;
            Priority = (Priority)a.Priority;
            AssigneeUserID = a.AssigneeUserID;
            IsRead = a.IsRead;
            IconUrl = a.IconUrl;
        }

        internal NoahDataObjects.DashboardAlert ToServer()
        {
            return new NoahDataObjects.DashboardAlert
            {
                AlertGUID = AlertGUID, NotificationActionID = NotificationActionID, Category = Category, Description = Description,
                PatientGUID = PatientGUID, ActionID = ActionID, Url = Url, ModuleID = ModuleID, ModuleParameter = ModuleParameter,
                Group = Group, AppModuleID = AppModuleID, ReceivedUtc = ReceivedUtc, LastModifiedUtc = LastModifiedUtc,
                Priority = (int)Priority, AssigneeUserID = AssigneeUserID, IsRead = IsRead, IconUrl = IconUrl
            };
        }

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
        public Priority Priority { get; set; }
        public int? AssigneeUserID { get; set; }
        public bool IsRead { get; set; }
        public string IconUrl { get; set; }
    }

    /// <summary>
    /// Which alerts to read; IsRead (null: both) is applied to the server's answer.
    /// </summary>
    public class DashboardAlertSearchOptions
    {
        public DashboardAlertSearchOptions()
        {
        }

        public DashboardAlertSearchOptions(AlertAssignee assignee)
        {
            Assignee = assignee;
        }

        public AlertAssignee Assignee { get; set; }
        public bool? IsRead { get; set; }
    }
}
