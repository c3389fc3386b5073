using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BusinessSystemExternalControlsLibrary.Implementation;
using Xunit;

namespace BusinessSystemExternalControlsLibrary.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "BusinessSystemSettingsTests" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            // Mono fixes the common application data folder, so the settings folder is pointed at
            // a temp folder.
            Directory.CreateDirectory(folder);
            typeof(BusinessSystemSettings).GetField("_settingsFolder", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ServerProfilesAreKeptInTheSettingsFile()
        {
            BusinessSystemSettings settings = new BusinessSystemSettings();
            Assert.Null(settings.GetServerProfiles());
            settings.AddServerProfile("Clinic", "srv01:8080", false, true, true, false, false);
            settings.AddServerProfile("Branch", "srv02", false, false, true, false, false);
            Assert.True(File.Exists(Path.Combine(folder, "BusinessSystemSettings.xml")));

            BusinessSystemSettings read = new BusinessSystemSettings();
            ServerProfile clinic = read.GetServerProfiles().Single(p => p.ProfileName == "Clinic");
            Assert.Equal("srv01", clinic.ServerName);
            Assert.Equal("8080", clinic.PortNo);
            Assert.True(clinic.IsLoginSystemEnabled);
            Assert.True(read.IsProfileAlreadyExists("Branch"));

            // The short form renames and moves a profile and keeps its port and flags.
            read.UpdateServerProfile("Clinic", "Main", "srv03");
            read.UpdateLastUsedProfile(read.GetServerProfiles().Single(p => p.ProfileName == "Branch"));
            read.DeleteServerProfile("Branch");

            BusinessSystemSettings again = new BusinessSystemSettings();
            ServerProfile main = again.GetServerProfiles().Single();
            Assert.Equal("Main", main.ProfileName);
            Assert.Equal("srv03", main.ServerName);
            Assert.Equal("8080", main.PortNo);
            Assert.True(main.IsLoginSystemEnabled);
            Assert.Null(again.GetLastUsedProfile());
        }

        [Fact]
        public void AProfileOfAnOlderFileWithoutTheLastUsedFlagLeavesTheLastUsedOneReadable()
        {
            File.WriteAllText(Path.Combine(folder, "BusinessSystemSettings.xml"),
                "<Settings><ServerProfiles><Profile ProfileName=\"Old\" ServerName=\"srv01\" PortNo=\"\" />" +
                "<Profile ProfileName=\"Clinic\" ServerName=\"srv02\" PortNo=\"8080\" LastUsedProfile=\"True\" /></ServerProfiles></Settings>");

            Assert.Equal("Clinic", new BusinessSystemSettings().GetLastUsedProfile().ProfileName);
        }

        [Fact]
        public void ModuleOrderIsKeptPerUser()
        {
            ModuleBarConfiguration anna = new ModuleBarConfiguration("anna");
            Assert.False(anna.IsUserDefined());
            anna.AddModule(7, 1000, "Fitting");
            anna.AddModule(8, 1000, "Audiometry");
            anna.AddModule(9, 1000, "Journal");
            anna.UpdateModulesPosition(new[] { 7, 8, 9 }, new[] { 2, 0, 1 }, Model.ModuleOrderType.userModulePosition);
            anna.RemoveModule(9);

            ModuleBarConfiguration bob = new ModuleBarConfiguration("bob");
            Assert.False(bob.IsUserDefined());
            Assert.Empty(bob.GetSortedModules());

            ModuleBarConfiguration annaAgain = new ModuleBarConfiguration("anna");
            Assert.True(annaAgain.IsUserDefined());
            Assert.Equal(new[] { "8", "7" }, annaAgain.GetSortedModules().Select(m => m.Attribute("ID").Value));

            annaAgain.UpdateModulesPosition(new[] { 7, 8 }, new[] { 0, 1 }, Model.ModuleOrderType.defaultModulePosition);
            Assert.False(new ModuleBarConfiguration("anna").IsUserDefined());
        }

        [Fact]
        public void MissingSettingsGetTheirDefaults()
        {
            BusinessSystemSettings settings = new BusinessSystemSettings();
            Assert.True(settings.GetShowFastViews());
            Assert.Equal(8300, settings.GetBroadcastPort());
            Assert.Equal("", settings.GetDisabledModules());
            Assert.False(settings.IsNoahConfigWizardAlreadyLaunched());

            settings.UpdateShowFastViews(false);
            settings.UpdateBroadcastPort(8400);
            settings.UpdateDisabledModules("Module A");
            settings.UpdateDisabledModules("Module B");
            settings.UpdateIsNoahConfigWizardAlreadyLaunched(true);

            BusinessSystemSettings read = new BusinessSystemSettings();
            Assert.False(read.GetShowFastViews());
            Assert.Equal(8400, read.GetBroadcastPort());
            Assert.Equal("Module A;Module B", read.GetDisabledModules());
            Assert.True(read.IsNoahConfigWizardAlreadyLaunched());
        }
    }
}
