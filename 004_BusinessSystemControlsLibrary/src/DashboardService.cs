/*
 * Connects a BusinessAPI instance, a user manager and the dashboard window that owns it to the
 * IDashboardService operations the dashboard control calls. These operations fetch, update and
 * archive alerts, open an alert's target, resolve patient and user names, and pick launch icons.
 * Alert changes are written through BusinessAPI first and only then reported to the window through
 * its AlertUpdated callback. Patient and user names are kept in two per-instance lists that only
 * grow until ClearCaches replaces them. Lookups that BusinessAPI has no method for go through
 * DatabaseCommandHandler, which passes a command object by reference to HandleNoahDataWrapper and
 * returns whatever comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using PRIVEVEX.Noah.CommonUtil;
using BusinessSystemExternalControlsLibrary.ViewModel;
using BusinessSystemExternalControlsLibrary.Controls.SubControls;
using System.Windows;
using System.Diagnostics;
using BusinessSystemExternalControlsLibrary.Converters;
using BusinessSystemExternalControlsLibrary;

namespace BusinessSystemControlsLibrary
{
    public class DashboardService : IDashboardService
    {
        private UserManager.UserManager _userManager;
        private CreateFastViewWindowDelegate _createFastViewWindowDelegate;
        private NoahDashboardWindow _noahDashboardWindow;
        /// <summary>
        /// Patient names looked up by GetPatientname, added on first use and never refreshed, so a
        /// renamed patient keeps the old name until ClearCaches swaps the list.
        /// </summary>
        private List<CachedPatientName> _cachedPatientNames = new List<CachedPatientName>();
        /// <summary>
        /// User names and initials looked up by GetUserFullname, including placeholder entries for
        /// ids the user manager did not know at lookup time.
        /// </summary>
        private List<CachedUsername> _cachedUsernames = new List<CachedUsername>();

        public DashboardService(BusinessAPI businessApi, UserManager.UserManager userManager, CreateFastViewWindowDelegate createFastViewWindowDelegate, NoahDashboardWindow noahDashboardWindow, Guid? initialSelectedAlertGUID)
        {
            try
            {
                // With a null businessApi the constructor returns early and leaves every field
                // except the two caches at its default, including BusinessAPI;
                // DatabaseCommandHandler checks for that and returns null.
                if (businessApi == null)
                {
                    l.log.ErrorFormat("DashboardService.DashboardService: BusinessSer is null");
                    return;
                }

                BusinessAPI = businessApi;
                _userManager = userManager;
                _createFastViewWindowDelegate = createFastViewWindowDelegate;
                _noahDashboardWindow = noahDashboardWindow;
                InitialSelectedAlertGUID = initialSelectedAlertGUID;
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.DashboardService: {0}", ex);
                throw;
            }
        }

        public IEnumerable<DashboardAlert> GetAlerts(DashboardAlertSearchOptions searchOptions)
        {
            try
            {
                // A null result from the API becomes an empty array, so callers can enumerate
                // without a null check.
                return BusinessAPI.GetDashboardAlerts(searchOptions) ?? new DashboardAlert[0];
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.GetAlerts: {0}", ex);
                throw;
            }
        }

        public bool UpdateAlert(DashboardAlert dashboardAlert)
        {
            try
            {
                BusinessAPI.UpdateDashboardAlert(dashboardAlert);
                // The window is notified only after the API call returns; if UpdateDashboardAlert
                // throws, no callback runs. False is passed here and true in ArchiveAlert, so the
                // callback can tell an edit from an archive.
                _noahDashboardWindow.AlertUpdated.Invoke(dashboardAlert.AlertGUID, false);
                // Never returns false; every failure reaches the caller as the rethrown exception.
                return true;
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.UpdateAlert: {0}", ex);
                throw;
            }
        }

        public bool ArchiveAlert(Guid alertGuid)
        {
            try
            {
                // Any answer other than Yes returns false without touching the alert or notifying
                // the window.
                if (MessageBox.Show("Are you sure you want to remove the alert?", "Remove alert", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    BusinessAPI.ArchiveDashboardAlert(alertGuid);
                    _noahDashboardWindow.AlertUpdated.Invoke(alertGuid, true);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.ArchiveAlert: {0}", ex);
                throw;
            }
        }
        
        /// <summary>
        /// Unlike the other public methods, this one catches every exception and does not rethrow,
        /// so a failed open never reaches the caller.
        /// </summary>
        public void OpenAlert(DashboardAlert dashboardAlert, OpenAlertOption openAlertOption)
        {
            try
            {
                switch (openAlertOption)
                {
                    case OpenAlertOption.Url:
                        l.log.DebugFormat("DashboardService.OpenAlert: OpenAlertOption=Url, Url='{0}'", dashboardAlert.Url);
                        Uri alertUri;
                        if (Uri.TryCreate(dashboardAlert.Url, UriKind.Absolute, out alertUri)
                            && (alertUri.Scheme == Uri.UriSchemeHttp || alertUri.Scheme == Uri.UriSchemeHttps))
                        {
                            Process.Start(alertUri.AbsoluteUri);
                        }
                        else
                        {
                            l.log.WarnFormat("DashboardService.OpenAlert: Url '{0}' is not a web address.", dashboardAlert.Url);
                        }
                        break;
                    case OpenAlertOption.Action:
                        l.log.DebugFormat("DashboardService.OpenAlert: OpenAlertOption=Action, ActionID={0}, ModuleParameter='{1}'", dashboardAlert.ActionID.Value, dashboardAlert.ModuleParameter);
                        Privevex.Noah.BusinessAPI.Action act = null;
                        // Scans every action of every session of the current patient. The loop
                        // does not stop at a match, so if two actions share the ID the last one
                        // wins; if none matches, act is passed on as null.
                        foreach (var session in BusinessAPI.CurrentPatient.Sessions)
                        {
                            foreach (var action in session.Actions)
                            {
                                if (action.ID == dashboardAlert.ActionID.Value)
                                {
                                    act = action;
                                }
                            }
                        }
                        _noahDashboardWindow.LaunchAction(act, dashboardAlert.ModuleParameter);
                        break;
                    case OpenAlertOption.Module:
                        l.log.DebugFormat("DashboardService.OpenAlert: OpenAlertOption=Module, ModuleID={0}, ModuleParameter='{1}'", dashboardAlert.ModuleID.Value, dashboardAlert.ModuleParameter);
                        if (dashboardAlert.ModuleID.HasValue)
                        {
                            // A false return from the window is treated as the module not being
                            // installed and leads only to a warning.
                            if (!_noahDashboardWindow.LaunchModule(dashboardAlert.ModuleID.Value, dashboardAlert.ModuleParameter))
                            {
                                l.log.WarnFormat("DashboardService.OpenAlert: ModuleId {0} not installed.", dashboardAlert.ModuleID.Value);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.OpenAlert: {0}", ex);
            }
        }

        internal class CachedPatientName
        {
            public Guid GUID { get; set; }
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string LastName { get; set; }
        }

        /// <summary>
        /// Returns true with the names from the cache or from GetPatient. It returns false only
        /// when the database reports that the patient's record set cannot be opened; in that case
        /// it archives the alert and fills all three names with a placeholder.
        /// </summary>
        public bool GetPatientname(DashboardAlert dashboardAlert, out string patientFirstname, out string patientMiddlename, out string patientLastname)
        {
            bool result = true;

            try
            {
                // The lookup uses the alert's PatientGUID, while new entries are stored under the
                // PatientGUID that GetPatient returns. SingleOrDefault throws if two entries ever
                // share a GUID.
                var cachedPatientName = _cachedPatientNames.SingleOrDefault(x => x.GUID == dashboardAlert.PatientGUID);
                if (cachedPatientName == null)
                {
                    var patientData = BusinessAPI.GetPatient(dashboardAlert.PatientGUID);
                    cachedPatientName = new CachedPatientName() { GUID = patientData.PatientGUID, FirstName = patientData.FirstName, MiddleName = patientData.MiddleName, LastName = patientData.LastName };
                    _cachedPatientNames.Add(cachedPatientName);
                }

                patientFirstname = cachedPatientName.FirstName;
                patientMiddlename = cachedPatientName.MiddleName;
                patientLastname = cachedPatientName.LastName;
            }
            catch (NoahDataInterfaces.NoahDatabaseException ex1)
            {
                // This one error code is taken to mean the patient no longer exists. Any other
                // database error is rethrown, and the out parameters stay unassigned on those
                // paths.
                if (ex1.Error == NoahDataInterfaces.NoahErrorEnum.DBERR_ROC_DA_COULD_NOT_OPEN_EXISTING_RECORDSET)
                {
                    l.log.InfoFormat("DashboardService.GetPatientname: {0}", ex1);
                    l.log.InfoFormat("DashboardService.GetPatientname: Archiving alert '{0}' because there is no patient.", dashboardAlert.AlertGUID);
                    patientFirstname = patientMiddlename = patientLastname = "Patient Not Found";
                    // The alert is archived without confirmation and without an AlertUpdated
                    // callback, unlike ArchiveAlert.
                    BusinessAPI.ArchiveDashboardAlert(dashboardAlert.AlertGUID);
                    result = false;
                }
                else
                {
                    l.log.ErrorFormat("DashboardService.GetPatientname: {0}", ex1);
                    throw;
                }
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.GetPatientname: {0}", ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Builds a new list on every call with no caching. It keeps only active users whose names
        /// do not start with "*#".
        /// </summary>
        public IEnumerable<DashboardUser> GetUsers()
        {
            try
            {
                List<DashboardUser> result = new List<DashboardUser>();
                foreach (var user in _userManager.GetUsers())
                {
                    if (!user.Name.StartsWith("*#")) // Exclude console working users
                    {
                        if (user.UserActive)
                        {
                            result.Add(new DashboardUser() { ID = user.Id, Fullname = user.Name });
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.GetUsers: {0}", ex);
                throw;
            }
        }

        internal class CachedUsername
        {
            public int ID { get; set; }
            public string Fullname { get; set; }
            public string Initials { get; set; }
        }

        /// <summary>
        /// Resolves an id through the user cache, falling back to the user manager and caching the
        /// result either way, so each id reaches the user manager at most once between ClearCaches
        /// calls.
        /// </summary>
        public void GetUserFullname(int userId, out string userFullname, out string userInitials)
        {
            try
            {
                // Assigning both out parameters up front satisfies definite assignment on every
                // path, including the rethrow.
                userFullname = userInitials = null;

                var cachedUsername = _cachedUsernames.SingleOrDefault(x => x.ID == userId);
                if (cachedUsername == null)
                {
                    // SingleOrDefault throws if the user manager returns two users with the same
                    // Id.
                    var user = _userManager.GetUsers().SingleOrDefault(x => x.Id == userId);
                    if (user == null)
                    {
                        // An unknown id, for example 0, is cached as "Unassigned" with "???"
                        // initials. A user created later under that id stays shown this way until
                        // ClearCaches.
                        cachedUsername = new CachedUsername() { ID = userId, Fullname = "Unassigned", Initials = "???" };
                        _cachedUsernames.Add(cachedUsername);
                    }
                    else
                    {
                        cachedUsername = new CachedUsername() { ID = user.Id, Fullname = user.Name, Initials = user.Initials };
                        _cachedUsernames.Add(cachedUsername);
                    }
                }

                if (cachedUsername != null)
                {
                    userFullname = cachedUsername.Fullname;
                    userInitials = cachedUsername.Initials;
                }
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.GetUserFullname: {0}", ex);
                throw;
            }
        }

        public BusinessAPI BusinessAPI { get; private set; }

        /// <summary>
        /// Sends the given ids as command data and casts the reply to int[]. If the handler returns
        /// null because BusinessAPI is unset, the result is null rather than empty. Any exception,
        /// including an InvalidCastException from an unexpected reply type, is swallowed and the
        /// empty array is returned.
        /// </summary>
        public int[] GetIdsOfActionsWithFastView(int[] actionIds)
        {
            var result = new int[0];

            try
            {
                // Use a Noah4SystemCommand with NoahSystemCS_SharedLib.Noah4SystemCommandEnum.GetActionIDsWithFastView
                // because it is so complex to get it to go through Business API (no Noah4SystemSend in BusinessAPI)
                result = (int[])DatabaseCommandHandler(new NoahSystemCS_SharedLib.Noah4SystemCommand() { Command = NoahSystemCS_SharedLib.Noah4SystemCommandEnum.GetActionIDsWithFastView, Data = actionIds });
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.GetIdsOfActionsWithFastView: {0}", ex);
            }

            return result;
        }

        /// <summary>
        /// The command goes into HandleNoahDataWrapper through a ref variable, and whatever object
        /// the call leaves there is returned as the reply. Returns null when BusinessAPI was never
        /// set.
        /// </summary>
        private object DatabaseCommandHandler(object cmd)
        {
            try
            {
                if (BusinessAPI != null)
                {
                    object result = cmd;
                    BusinessAPI.HandleNoahDataWrapper(ref result);
                    return result;
                }
                return null;
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.DatabaseCommandHandler: {0}", ex);
                throw;
            }
        }

        public IFastViewWindow CreateFastViewWindow()
        {
            // The delegate comes from the constructor and is invoked on each call; this method
            // does not reuse a window.
            return _createFastViewWindowDelegate();
        }

        public int GetPatientID(Guid patientGUID)
        {
            try
            {
                // Unlike the patient names, this lookup is not cached, so each call reaches the
                // API.
                return BusinessAPI.GetPatient(patientGUID).ID;
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("DashboardService.GetPatientID: {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Return ImageDPF image of arrow used to launch other Noah apps 
        /// </summary>
        /// <param name="url">preference given to the 'url' if specified</param>
        /// <param name="actionId">used in case url is not specified</param>
        /// <param name="moduleId">used in case url and actionId are not specified</param>
        /// <returns>image to be used for jumping pad</returns>
        public object GetIcon(string url, int? actionId, int? moduleId)
        {
            // Precedence runs url, then the action's module, then moduleId. Each later step runs
            // only while image is still null. With a non-blank url, the string itself is returned
            // rather than a converted image, so callers get either a string or a converter result.
            object image = null;
            if (!string.IsNullOrWhiteSpace(url))
            {
                image = url;
            }
            // Both null and 0 count as no action; a whitespace-only url also counts as absent. For
            // example, url "  " with actionId 5 goes to the action lookup.
            if (actionId != null && actionId != 0 && image == null)
            {
                // Get the action so that we can identify the module and pick up the image from that
                
                // Get ACT_ACTION_NR
                NoahSystemCS_SharedLib.Noah4Action action = (NoahSystemCS_SharedLib.Noah4Action)DatabaseCommandHandler(new NoahSystemCS_SharedLib.Noah4SystemCommand()
                {
                    Command = NoahSystemCS_SharedLib.Noah4SystemCommandEnum.GetNoah4Action,
                    Data = actionId.Value
                });
                // If the action is not found or its module is not in BusinessAPI.Modules, image
                // stays null and the moduleId step below gets its turn.
                if (action != null)
                {
                    // Get module
                    var module = BusinessAPI.Modules.FirstOrDefault(x => x.ModuleID == action.ModuleID);
                    if (module != null)
                    {
                        // Convert dll image to DPF image
                        image =  new ModuleImageConverter().Convert(module.LogoDLLPath, null, null, null);
                    }
                }
            }

            // This step is reached only if neither the url nor the action produced an image; 0
            // again counts as no module.
            if (moduleId != null && moduleId != 0 && image == null)
            {
                // Just get the module
                var module = BusinessAPI.Modules.FirstOrDefault(x => x.ModuleID == moduleId);
                if (module != null)
                {
                    image = new ModuleImageConverter().Convert(module.LogoDLLPath, null, null, null);
                }
            }


            return image;
        }

        // Used to open an alert from the Dashboards overview window, use this alert as default selection
        public Guid? InitialSelectedAlertGUID { get; private set; }

        /// <summary>
        /// Write-only; the value is stored on the window, which uses it when closing to switch the
        /// current patient.
        /// </summary>
        public int? ExitPatientID
        {
            set
            {
                _noahDashboardWindow.ExitPatientID = value;
            }
        }

        public void PatientChanged(int patientID)
        {
            _noahDashboardWindow.PatientChanged.Invoke(patientID);
        }

        /// <summary>
        /// Replaces the lists rather than clearing them, so every name is fetched again on its next
        /// lookup.
        /// </summary>
        public void ClearCaches()
        {
            this._cachedPatientNames = new List<CachedPatientName>();
            this._cachedUsernames = new List<CachedUsername>();
        }
    }
}
