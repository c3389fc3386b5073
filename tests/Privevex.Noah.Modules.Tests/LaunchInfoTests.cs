using System;
using PRIVEVEX.Noah.CommonUtil;
using Xunit;

namespace Privevex.Noah.Modules.Tests
{
    /// <summary>
    /// How NOAH launched the module, read from the -NoahModuleAPI arguments (008 CmdLineModuleAPI's
    /// keys, as 082 writes them) before any connection.
    /// </summary>
    public class LaunchInfoTests
    {
        [Fact]
        public void LaunchInfoComesFromTheNoahModuleAPIArguments()
        {
            DateTime group = new DateTime(2024, 5, 6, 10, 30, 0);
            using (ModuleAPI api = new ModuleAPI(new[] { "Fitting.exe", "-NoahModuleAPI", "Module=327698", "Action=12", "ActionGroup=" + group.Ticks, "Print=False", "/x" }))
            {
                LaunchInfo info = api.GetLaunchInfo();
                Assert.Equal(327698, info.ModuleId);
                Assert.Equal(group, info.ActionGroup);
                Assert.False(info.Print);
                Assert.Null(info.Action);
            }
            using (ModuleAPI api = new ModuleAPI(new[] { "Fitting.exe", "Module=7" }))
            {
                Assert.Null(api.GetLaunchInfo());
            }
        }

        [Fact]
        public void UnboundAndArchivedActionsAndTheCallersOwnArgumentsAreToldApart()
        {
            CmdLineModuleAPI launch = ModuleAPI.ParseCommandLine(new[] { "-NoahModuleAPI", "UnboundAction=4", "AchivedAction=5", "/mode", "fast" });
            Assert.Equal(4, launch.UnboundActionID);
            Assert.Equal(5, launch.ArchivedActionID);
            Assert.Null(launch.ActionID);
            Assert.Null(launch.Print);
            Assert.Equal("/mode fast", launch.CustomCmdLineArg);
        }
    }
}
