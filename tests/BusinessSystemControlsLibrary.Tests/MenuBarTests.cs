using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BusinessSystemControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Xunit;

namespace BusinessSystemControlsLibrary.Tests
{
    /// <summary>
    /// The menu bar's list of installed modules (File > Open), kept up to date by the client's
    /// module events.
    /// </summary>
    public class MenuBarTests
    {
        private static IModule Module(int id, string name)
        {
            return FakeNoahClient.Stub<IModule>(new Dictionary<string, object> { ["ModuleId"] = id, ["Name"] = name, ["Show"] = true });
        }

        private static void ClientEvent(BusinessAPI api, NCEventType type)
        {
            INCEventArgs ea = FakeNoahClient.Stub<INCEventArgs>(new Dictionary<string, object> { ["EventType"] = type });
            typeof(BusinessAPI).GetMethod("OnNCEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(api, new object[] { ea });
        }

        [Fact]
        public void TheModuleListIsReadAgainAfterAModuleIsAdded()
        {
            FakeNoahClient client = new FakeNoahClient();
            var modules = new List<IModule> { Module(0x10001, "Fitting"), Module(0x20001, "Audiometry") };
            client.Answers["GetModules"] = a => new List<IModule>(modules);
            MenuBarControlViewModel menu = new MenuBarControlViewModel(client.Api, null, null);
            Assert.True(menu.IsModuleListPopulated);
            Assert.Equal(new[] { "Fitting", "Audiometry" }, menu.InstalledModules.Select(m => m.Name));

            // Opening the submenu while the list is current reads nothing.
            menu.FileOpenSubmenuOpenedAction(null);
            Assert.Equal(1, client.Calls.Count(c => c == "GetModules"));

            modules.Add(Module(0x30001, "REM"));
            ClientEvent(client.Api, NCEventType.PatientUpdated);
            Assert.True(menu.IsModuleListPopulated);
            ClientEvent(client.Api, NCEventType.ModuleAdded);
            Assert.False(menu.IsModuleListPopulated);

            menu.FileOpenSubmenuOpenedAction(null);
            Assert.True(menu.IsModuleListPopulated);
            Assert.Equal(new[] { "Fitting", "Audiometry", "REM" }, menu.InstalledModules.Select(m => m.Name));
        }
    }
}
