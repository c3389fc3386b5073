using System;
using System.IO;
using System.Reflection;
using CoreUtil;
using Xunit;

namespace CoreUtil.Tests
{
    public class ServerSettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "CoreUtilTests" + Guid.NewGuid().ToString("N"));

        public ServerSettingsTests()
        {
            // Mono fixes the common application data folder, so the settings folder is pointed at
            // a temp folder before the singleton is made.
            typeof(ServerSettings).GetField("SettingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, folder);
            NewInstance();
        }

        private static void NewInstance()
        {
            typeof(ServerSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            NewInstance();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void SettingsAreSavedAndReadBackByANewInstance()
        {
            ServerSettings s = ServerSettings.Instance;
            Assert.True(s.BroadCastEnabled);
            Assert.False(s.TotalTimeSetSecondary);

            s.ManagedDatabaseInterface = "/opt/noah/NoahDatabaseCore.dll";
            s.HIPAALogEnabled = true;
            s.BroadCastEnabled = false;
            s.TotalTimeSetSecondary = true;
            s.Pre48LogsRemoved = true;
            s.RestartMobileServicesRetryTime = 1234;
            s.HipaaLogMaxFileSizeKb = 5000000000L;
            Assert.True(File.Exists(Path.Combine(folder, "ServerSettings.cfg")));

            NewInstance();
            ServerSettings r = ServerSettings.Instance;
            Assert.NotSame(s, r);
            Assert.Equal("/opt/noah/NoahDatabaseCore.dll", r.ManagedDatabaseInterface);
            Assert.True(r.HIPAALogEnabled);
            Assert.False(r.BroadCastEnabled);
            Assert.True(r.TotalTimeSetSecondary);
            Assert.True(r.Pre48LogsRemoved);
            Assert.Equal(1234, r.RestartMobileServicesRetryTime);
            Assert.Equal(5000000000L, r.HipaaLogMaxFileSizeKb);
            Assert.True(Directory.Exists(r.GetNoahDatabaseFolder()));
            Assert.StartsWith(folder, r.GetNoahDatabaseFolder());
        }
    }
}
