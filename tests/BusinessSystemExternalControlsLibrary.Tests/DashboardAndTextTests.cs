using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using BusinessSystemExternalControlsLibrary.Controls.SubControls;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using WPFLocalizeExtension.Engine;
using Xunit;

namespace BusinessSystemExternalControlsLibrary.Tests
{
    public class DashboardAndTextTests
    {
        private class Service : IDashboardService
        {
            public Dictionary<Guid, string[]> Patients = new Dictionary<Guid, string[]>();
            public int UserLookups;

            public BusinessAPI BusinessAPI { get { return null; } }
            public Guid? InitialSelectedAlertGUID { get { return null; } }
            public int? ExitPatientID { set { } }
            public IEnumerable<DashboardAlert> GetAlerts(DashboardAlertSearchOptions searchOptions) { return new DashboardAlert[0]; }
            public bool UpdateAlert(DashboardAlert dashboardAlert) { return true; }
            public bool ArchiveAlert(Guid alertGuid) { return true; }
            public void OpenAlert(DashboardAlert dashboardAlert, OpenAlertOption openAlertOption) { }
            public int GetPatientID(Guid patientGUID) { return 0; }
            public void PatientChanged(int patientID) { }
            public IEnumerable<DashboardUser> GetUsers() { return new DashboardUser[0]; }
            public object GetIcon(string url, int? actionId, int? moduleId) { return null; }
            public int[] GetIdsOfActionsWithFastView(int[] actionIds) { return actionIds; }
            public IFastViewWindow CreateFastViewWindow() { return null; }
            public void ClearCaches() { }

            public bool GetPatientname(DashboardAlert dashboardAlert, out string first, out string middle, out string last)
            {
                string[] name;
                first = middle = last = null;
                if (!Patients.TryGetValue(dashboardAlert.PatientGUID, out name))
                    return false;
                first = name[0];
                middle = name[1];
                last = name[2];
                return true;
            }

            public void GetUserFullname(int userId, out string userFullname, out string userInitials)
            {
                UserLookups++;
                userFullname = "Dr. Jensen";
                userInitials = "DJ";
            }
        }

        // The dashboard's alert view model is internal to the library (Mono cannot open the
        // library's internals to a friend assembly, as it carries WPF attributes).
        private static object Alert(DashboardAlert alert, IDashboardService service)
        {
            Type type = typeof(BusinessSystemSettings).Assembly.GetType("BusinessSystemExternalControlsLibrary.ViewModel.AlertWrapper");
            return Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance, null, new object[] { alert, service }, null);
        }

        private static object Get(object alert, string property)
        {
            try
            {
                return alert.GetType().GetProperty(property).GetValue(alert);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void AnAlertShowsItsPatientAssigneeAndCategory()
        {
            Service service = new Service();
            Guid patient = Guid.NewGuid();
            service.Patients[patient] = new[] { "Anna", " ", "Berg" };

            object assigned = Alert(new DashboardAlert { PatientGUID = patient, AssigneeUserID = 3, Category = "RemoteFittingStatus" }, service);
            Assert.Equal(true, Get(assigned, "PatientFound"));
            Assert.Equal("Anna Berg", Get(assigned, "PatientFullname"));
            Assert.Equal("Dr. Jensen", Get(assigned, "UserFullname"));
            Assert.Equal("DJ", Get(assigned, "UserInitials"));
            Assert.Equal("Remote fitting status", Get(assigned, "CategoryAsText"));

            object unassigned = Alert(new DashboardAlert { PatientGUID = Guid.NewGuid(), Category = "Undefined" }, service);
            Assert.Equal(false, Get(unassigned, "PatientFound"));
            Assert.Equal("", Get(unassigned, "PatientFullname"));
            Assert.Equal("Unassigned", Get(unassigned, "UserFullname"));
            Assert.Equal(1, service.UserLookups);
            Assert.Equal("", Get(unassigned, "CategoryAsText"));

            object unknown = Alert(new DashboardAlert { PatientGUID = patient, Category = "Weather" }, service);
            Assert.Throws<Exception>(() => Get(unknown, "CategoryAsText"));
        }

        [Fact]
        public void TextsAreReadInTheChosenCultureAndFallBackToEnglish()
        {
            Assert.Equal("All alerts", DefaultConfigurationData.GetEmbeddedResourceByName("AllAlerts", 1033));
            LocalizeDictionary.Instance.Culture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("My alerts", DefaultConfigurationData.GetEmbeddedResourceByName("MyAlerts"));
                Assert.Equal("NoSuchText", DefaultConfigurationData.GetEmbeddedResourceByName("NoSuchText"));
            }
            finally
            {
                LocalizeDictionary.Instance.Culture = null;
            }
        }

        [Fact]
        public void AnErrorTextSplitsIntoCodeTitleAndMessage()
        {
            int code;
            string title, message;
            DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_Already_LaunchedException", out code, out title, out message, 1033);
            Assert.Equal(5, code);
            Assert.Equal("Module already running", title);
            Assert.Equal("The module is already running.", message);

            // A text that is not an error text gives the fixed fatal error.
            DefaultConfigurationData.GetEmbeddedError("NoSuchError", out code, out title, out message, 1033);
            Assert.Equal(50125, code);
            Assert.Equal("Fatal error loading NoSuchError.", title);
        }
    }
}
