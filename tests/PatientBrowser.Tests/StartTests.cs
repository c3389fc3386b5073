using System.Reflection;
using System.Resources;
using System.Text;
using BusinessSystemExternalControlsLibrary;
using PatientBrowser.ViewModel;
using Xunit;

namespace PatientBrowser.Tests
{
    /// <summary>
    /// What of the browser runs without WPF (absent under Mono): the patient banner's close, and the
    /// application resources the libraries look up by key when the window starts.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheBannerShowsThePatientAndItsXAsksTheBrowserToCloseThePatient()
        {
            PatientBannerControlViewModel banner = new PatientBannerControlViewModel();
            object closedBy = null;
            banner.RaisePatientBannerCloseEvent += sender => closedBy = sender;
            Patient patient = new Patient { ID = 4, FirstName = "Ann", LastName = "Lee" };

            banner.Init(patient);
            // The X's command (DelegateCommand needs WPF's Application) runs this handler.
            typeof(PatientBannerControlViewModel).GetMethod("OnClosePatientBannerCommand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(banner, new object[] { null });

            Assert.Same(patient, banner.ActivePatient);
            Assert.Same(banner, closedBy);
        }

        [Fact]
        public void TheApplicationHoldsTheResourcesTheLibrariesLookUpByKey()
        {
            // FindResource (071's column headers) and the cast of FontSize12 (007's default style,
            // set up by the main view model) throw when a key is missing.
            string app;
            using (var reader = new ResourceReader(typeof(PatientBannerControlViewModel).Assembly.GetManifestResourceStream("PatientBrowser.g.resources")))
            {
                string type;
                byte[] data;
                reader.GetResourceData("src/app.baml", out type, out data);
                app = Encoding.UTF8.GetString(data);
            }
            foreach (string key in new[] { "HeaderTemplateSortNon", "HeaderTemplateSortAsc", "HeaderTemplateSortDesc", "FontSize12",
                "_White", "_Orange", "_DarkBlue", "ActiveModuleButtonBackgroundBrush", "ListViewBackgroundGradientBrush", "StatusBarBackgroundGradientBrush" })
                Assert.Contains(key, app);
        }
    }
}
