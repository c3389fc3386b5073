/*
 * Carries one dashboard alert as a serializable set of values: its own Guid and the patient Guid,
 * category and description text, and link targets (a URL, an optional module ID with a parameter,
 * and an app module ID). It also holds timestamps, a priority, an assignee and a read flag.
 * Optional links and owners are nullable, so "not set" differs from zero. Every other value takes
 * its type default when unassigned. Properties map one to one onto private fields and enforce no
 * rule between them.
 */
using System;

namespace NoahDataObjects
{
    [Serializable]
    public class DashboardAlert
    {
        #region Private
        Guid m_alertGuid;
        /// <summary>
        /// The nullable ints here and below (action, module, assignee) let an absent value be told
        /// apart from an ID of 0.
        /// </summary>
        int? m_notificationActionID;
        string m_strCategory;
        string m_strDescription;
        Guid m_patientGUID;
        int? m_actionID;
        string m_strUrl;
        int? m_moduleID;
        string m_moduleParameter;
        /// <summary>
        /// This is a nullable Guid, so an alert can have no group at all instead of a default Guid.
        /// </summary>
        Guid? m_group;
        int m_appModuleID;
        /// <summary>
        /// Both timestamps are named as UTC, but a plain DateTime does not enforce its Kind, so
        /// callers must supply UTC values.
        /// </summary>
        DateTime m_receivedUtc;
        DateTime m_lastModifiedUtc;
        /// <summary>
        /// Priority is a bare int; this class defines no range and no direction of ordering.
        /// </summary>
        int m_priority;
        int? m_assigneeUserID;
        bool m_isRead;
        string m_iconUrl;
        #endregion

        #region Properties
        public Guid AlertGUID
        {
            get { return m_alertGuid; }
            set { m_alertGuid = value; }
        }

        public int? NotificationActionID
        {
            get { return m_notificationActionID; }
            set { m_notificationActionID = value; }
        }

        public string Category
        {
            get { return m_strCategory; }
            set { m_strCategory = value; }
        }

        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public Guid PatientGUID
        {
            get { return m_patientGUID; }
            set { m_patientGUID = value; }
        }

        public int? ActionID
        {
            get { return m_actionID; }
            set { m_actionID = value; }
        }

        public string Url
        {
            get { return m_strUrl; }
            set { m_strUrl = value; }
        }

        public int? ModuleID
        {
            get { return m_moduleID; }
            set { m_moduleID = value; }
        }

        public string ModuleParameter
        {
            get { return m_moduleParameter; }
            set { m_moduleParameter = value; }
        }

        public Guid? Group
        {
            get { return m_group; }
            set { m_group = value; }
        }

        public int AppModuleID
        {
            get { return m_appModuleID; }
            set { m_appModuleID = value; }
        }

        public DateTime ReceivedUtc
        {
            get { return m_receivedUtc; }
            set { m_receivedUtc = value; }
        }

        public DateTime LastModifiedUtc
        {
            get { return m_lastModifiedUtc; }
            set { m_lastModifiedUtc = value; }
        }

        public int Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        public int? AssigneeUserID
        {
            get { return m_assigneeUserID; }
            set { m_assigneeUserID = value; }
        }

        public bool IsRead
        {
            get { return m_isRead; }
            set { m_isRead = value; }
        }

        public string IconUrl
        {
            get { return m_iconUrl; }
            set { m_iconUrl = value; }
        }
        #endregion
    }
}
