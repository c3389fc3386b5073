using System;
using System.Collections.Generic;
using BusinessSystemExternalControlsLibrary.Controls.SubControls;
using Privevex.Noah.BusinessAPI;

namespace BusinessSystemExternalControlsLibrary
{
    /// <summary>
    /// Makes the window that shows a FastView.
    /// </summary>
    public delegate IFastViewWindow CreateFastViewWindowDelegate();

    /// <summary>
    /// What the alert dashboard asks of its host: the alerts and their changes, patient and user
    /// names, icons, FastViews, and opening an alert's URL, action or module.
    /// </summary>
    public interface IDashboardService
    {
        BusinessAPI BusinessAPI { get; }

        /// <summary>
        /// The alert the dashboard selects first, if any.
        /// </summary>
        Guid? InitialSelectedAlertGUID { get; }

        /// <summary>
        /// The patient to go back to when the dashboard closes.
        /// </summary>
        int? ExitPatientID { set; }

        IEnumerable<DashboardAlert> GetAlerts(DashboardAlertSearchOptions searchOptions);
        bool UpdateAlert(DashboardAlert dashboardAlert);
        bool ArchiveAlert(Guid alertGuid);
        void OpenAlert(DashboardAlert dashboardAlert, OpenAlertOption openAlertOption);

        /// <summary>
        /// False when the alert's patient is not found.
        /// </summary>
        bool GetPatientname(DashboardAlert dashboardAlert, out string patientFirstname, out string patientMiddlename, out string patientLastname);
        int GetPatientID(Guid patientGUID);
        void PatientChanged(int patientID);

        IEnumerable<DashboardUser> GetUsers();
        void GetUserFullname(int userId, out string userFullname, out string userInitials);

        /// <summary>
        /// The image for an alert's open button: the URL's icon, else the logo of the action's
        /// module, else of the module.
        /// </summary>
        object GetIcon(string url, int? actionId, int? moduleId);
        int[] GetIdsOfActionsWithFastView(int[] actionIds);
        IFastViewWindow CreateFastViewWindow();

        /// <summary>
        /// Forgets the patient and user names read so far.
        /// </summary>
        void ClearCaches();
    }
}
