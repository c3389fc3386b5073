using System;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Text;
using Xunit;

namespace PatientManagerGUI.Tests
{
    /// <summary>
    /// What of the program's start runs without WPF (absent under Mono): how it tells a start by
    /// NOAH from a desktop start, and the application resources the libraries look up by key.
    /// </summary>
    public class StartTests
    {
        private static LaunchInfo Launch(params string[] commandLine)
        {
            return (LaunchInfo)Activator.CreateInstance(typeof(LaunchInfo), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { commandLine }, null);
        }

        [Fact]
        public void NoahsModuleCommandLineMakesAResidentStartAndNamesTheModule()
        {
            // The command line BusinessAPI's Module.Launch writes.
            LaunchInfo byNoah = Launch("PatientManagerGUI.exe", "-NoahModuleAPI", "Module=327698", "Action=12", "Print=True");
            Assert.True(byNoah.StartedFromNoah);
            Assert.Equal(327698, byNoah.StartedFromModuleID);

            // Registration switches and other arguments are a desktop start.
            LaunchInfo desktop = Launch("PatientManagerGUI.exe", "install", "Module=7");
            Assert.False(desktop.StartedFromNoah);
            Assert.Null(desktop.StartedFromModuleID);
            Assert.Null(Launch("PatientManagerGUI.exe", "-NoahModuleAPI").StartedFromModuleID);
        }

        [Fact]
        public void TheApplicationHoldsTheResourcesTheLibrariesLookUpByKey()
        {
            // FindResource (071's column headers) and the cast of FontSize12 (007's default style,
            // the first step of the start) throw when a key is missing.
            string app = null;
            using (var reader = new ResourceReader(typeof(LaunchInfo).Assembly.GetManifestResourceStream("PatientManagerGUI.g.resources")))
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
