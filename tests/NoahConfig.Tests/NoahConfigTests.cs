using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using CommandLine.Utility;
using CoreUtil;
using Xunit;

namespace NoahConfig.Tests
{
    public class NoahConfigTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "NoahConfigTests" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The admin options change the settings only for an elevated user (under Mono: root).
        /// </summary>
        private static readonly bool admin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);

        public NoahConfigTests()
        {
            // The server's settings file is pointed at a temp folder before the singleton is made.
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

        /// <summary>
        /// Runs the program's Main in this process; returns its exit code and what it printed.
        /// </summary>
        private static int Run(out string output, params string[] args)
        {
            MethodInfo main = typeof(Arguments).Assembly.GetType("NoahConfig.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                return (int)main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
                output = writer.ToString();
            }
        }

        [Fact]
        public void HipaaInterfaceAndEnabledAreSetInTheServerSettings()
        {
            string output;
            string hipaaLog = Path.Combine(folder, "PrivevexNoahActivityLog.dll");
            Assert.Equal(0, Run(out output, "-hipaaif=" + hipaaLog));
            Assert.Equal(0, Run(out output, "-hipaaenabled=true"));

            NewInstance();
            if (admin)
            {
                Assert.Equal(hipaaLog, ServerSettings.Instance.HIPAALogInterface);
                Assert.True(ServerSettings.Instance.HIPAALogEnabled);
            }
            else
            {
                Assert.Contains("The option hipaaenabled requires elevated rights", output);
                Assert.Equal("", ServerSettings.Instance.HIPAALogInterface);
                Assert.False(ServerSettings.Instance.HIPAALogEnabled);
            }
        }

        [Fact]
        public void HelpIsPrinted()
        {
            string output;
            Assert.Equal(0, Run(out output, "-?"));
            Assert.Contains("NoahConfig Utility", output);
            Assert.Contains("-hipaaif=HipaaDatabaseAssemblyPath", output);
        }

        [Fact]
        public void OptionsParseInTheSpaceAndTheEqualsForm()
        {
            Arguments args = new Arguments(new[] { "-dbif", @"C:\Noah\NoahDatabaseCore.dll", "-HipaaEnable=True", "-restcom", "-w" });
            Assert.Equal(new[] { "dbif", "hipaaenable", "restcom", "w" }, args.Args.ConvertAll(a => a.Key).ToArray());
            Assert.Equal(new[] { @"C:\Noah\NoahDatabaseCore.dll", "True", "", "" }, args.Args.ConvertAll(a => a.Value).ToArray());
        }

        [Fact]
        public void DocumentedHipaaenableFormIsTakenAndAnUnknownOptionFails()
        {
            string output;
            Assert.Equal(0, Run(out output, "-hipaaenable=true"));
            NewInstance();
            Assert.Equal(admin, ServerSettings.Instance.HIPAALogEnabled);

            Assert.Equal(1, Run(out output, "-nosuchoption"));
        }

        [Fact]
        public void NewDatabaseAssemblyKeepsTheFileNameOfAFullSqlServerInterface()
        {
            string dll = Path.Combine(folder, "Other", "MyDatabase.dll");
            Directory.CreateDirectory(Path.GetDirectoryName(dll));
            File.WriteAllText(dll, "");
            ServerSettings.Instance.ManagedDatabaseInterface = "/opt/noah/NoahDatabaseCore.dll";

            string output;
            Assert.Equal(0, Run(out output, "-dbif=" + dll));
            NewInstance();
            Assert.Equal(admin ? Path.Combine(folder, "Other", "NoahDatabaseCore.dll") : "/opt/noah/NoahDatabaseCore.dll", ServerSettings.Instance.ManagedDatabaseInterface);
        }
    }
}
