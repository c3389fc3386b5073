using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using log4net.Appender;
using log4net.Config;
using NOAHConsoleLib;
using NOAHConsoleLib.Common;
using Privevex.Noah.ClientIF;
using Privevex.Noah.NoahSettings;
using Xunit;
using MenuItem = System.Windows.Forms.MenuItem;

namespace NOAHConsole.Tests
{
    /// <summary>
    /// What the plug-ins written by the tests report: each is an empty subclass of this one in a DLL
    /// named like a plug-in the console looks for; Setups holds, by that name, what it answers.
    /// </summary>
    public class FakePlugin : IPlugin
    {
        public class Setup
        {
            public int Group;
            public PluginType Type;
            public bool Init = true;
            public bool Closes = true;
            public object Answer;
            public List<SubItem> SubItems;
        }

        public static Dictionary<string, Setup> Setups = new Dictionary<string, Setup>();
        public static List<string> Calls = new List<string>();

        private string Name { get { return GetType().Assembly.GetName().Name; } }
        private Setup My { get { return Setups[Name]; } }

        public INOAHConsoleObject NOAHConsoleObject { set { Calls.Add(Name + ".NOAHConsoleObject"); } }
        public string GroupCaption { get { return "Group " + My.Group; } }
        public string Caption { get { return Name; } }
        public int Group { get { return My.Group; } }
        public int SubIndex { get { return 0; } }
        public Icon CaptionIcon { get { return null; } }
        public bool HasTrayMenu { get { return false; } }
        public void AddTrayMenu(MenuItem itm) { }
        public List<SubItem> SubItems { get { return My.SubItems; } }
        public PluginType Plugin { get { return My.Type; } }
        public void ActivateSubItem(Guid guid) { }
        public bool CanClose() { Calls.Add(Name + ".CanClose"); return My.Closes; }
        public bool Initialize() { Calls.Add(Name + ".Initialize"); return My.Init; }

        public object SendMessage(PluginMsg Msg)
        {
            Calls.Add(Name + "." + Msg.Msg);
            if (My.Answer is Exception)
                throw (Exception)My.Answer;
            return My.Answer;
        }
    }

    /// <summary>
    /// The plug-in DLLs, written once: names no part ships, so no built DLL of that name sits
    /// beside the tests.
    /// </summary>
    public class PluginFiles : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "NOAHConsolePlugins" + Guid.NewGuid().ToString("N"));

        public PluginFiles()
        {
            Directory.CreateDirectory(Dir);
            foreach (string name in new[] { "NoahInfPlugin", "NoahBackupPlugin", "NoahNetworkToolConfig" })
            {
                AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, Dir);
                ModuleBuilder mb = ab.DefineDynamicModule(name, name + ".dll");
                TypeBuilder tb = mb.DefineType(name + ".Plugin", TypeAttributes.Public | TypeAttributes.Class, typeof(FakePlugin));
                tb.DefineDefaultConstructor(MethodAttributes.Public);
                tb.CreateType();
                ab.Save(name + ".dll");
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (UnauthorizedAccessException) { }
        }
    }

    public class PluginHostTests : IDisposable, IClassFixture<PluginFiles>
    {
        private readonly string PluginDir;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "NOAHConsoleTests" + Guid.NewGuid().ToString("N"));

        public PluginHostTests(PluginFiles plugins)
        {
            PluginDir = plugins.Dir;
            Directory.CreateDirectory(_dir);
            SettingsXML.MachineSettingsFile = Path.Combine(_dir, "MachineSettings.xml");
            // A Noah4 server, so the console also looks for the Noah4 plug-ins.
            File.WriteAllText(SettingsXML.MachineSettingsFile, "<NoahSettings><Communication><CommType>DIRECTTCP</CommType></Communication></NoahSettings>");
            FakePlugin.Calls.Clear();
            FakePlugin.Setups.Clear();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void LoadsThePluginsInListOrderAndOpensThePagesOtherProgramsAskFor()
        {
            Guid subItem = Guid.NewGuid();
            FakePlugin.Setups["NoahInfPlugin"] = new FakePlugin.Setup { Group = 0, Type = PluginType.Information, Init = false };
            FakePlugin.Setups["NoahBackupPlugin"] = new FakePlugin.Setup { Group = 7, Type = PluginType.Backup };
            FakePlugin.Setups["NoahNetworkToolConfig"] = new FakePlugin.Setup { Group = 3, Type = PluginType.NetworkToolConfig, SubItems = new List<SubItem> { new SubItem("Ports", Guid.NewGuid()) { SubItems = new List<SubItem> { new SubItem("TCP", subItem) } } } };

            // A request made before the console starts waits for it.
            new NoahClientConnect().NoahConsoleActionRequestNoConnectCall(NoahConsoleAction.DatabaseBackup, NoahConsoleActionIcon.Error, "The NOAH database backup failed", -1);

            PluginHost host = new PluginHost();
            host.LoadPlugins(PluginDir, null);

            Assert.Equal(new[] { "NoahNetworkToolConfig", "NoahBackupPlugin" }, host.Plugins.Select(p => p.Caption));
            Assert.Equal(Path.Combine(PluginDir, "NoahBackupPlugin.dll"), host.Plugins[1].AssemblyFile);
            Assert.True(FakePlugin.Calls.IndexOf("NoahInfPlugin.NOAHConsoleObject") < FakePlugin.Calls.IndexOf("NoahInfPlugin.Initialize"));
            Assert.Same(host.Plugins[0], host.FindOwner(subItem));
            Assert.Null(host.FindOwner(Guid.NewGuid()));

            List<string> actions = new List<string>();
            AutoResetEvent got = new AutoResetEvent(false);
            host.StartActionWatch((action, icon, text, timeout) =>
            {
                lock (actions)
                    actions.Add(String.Join("|", action, icon, text, timeout, host.Find(action) == null ? "-" : host.Find(action).Caption));
                got.Set();
            });
            try
            {
                Assert.True(got.WaitOne(5000));
                new NoahClientConnect().NoahConsoleActionRequestNoConnectCall(NoahConsoleAction.NetworkDiagnostic, NoahConsoleActionIcon.Information, "", 30);
                Assert.True(got.WaitOne(5000));
                new NoahClientConnect().NoahConsoleActionRequestNoConnectCall(NoahConsoleAction.WebIntegration, NoahConsoleActionIcon.None, "", -1);
                Assert.True(got.WaitOne(5000));
            }
            finally
            {
                host.StopActionWatch();
            }
            Assert.Equal(new[]
            {
                "DatabaseBackup|Error|The NOAH database backup failed|-1|NoahBackupPlugin",
                "NetworkDiagnostic|Information||30|NoahNetworkToolConfig",
                "WebIntegration|None||-1|-",
            }, actions);
            Assert.Null(host.Find(NoahConsoleAction.LogViewer));
        }

        [Fact]
        public void TheConsoleShipsAllSevenPluginsAndFindsThem()
        {
            // Mono has no WPF, so a plug-in FindPlugins picks but cannot inspect here is logged by its path.
            MemoryAppender log = new MemoryAppender();
            BasicConfigurator.Configure(log);
            string consoleDir = Path.GetDirectoryName(typeof(PluginHost).Assembly.Location);
            List<string> found = NoahConsole.FindPlugins(consoleDir, "IPlugin").Select(p => p.AssemblyPath)
                .Concat(log.GetEvents().Select(e => e.RenderedMessage).Where(m => m.Contains("Unable to load plugin")).Select(m => m.Split('"')[1])).ToList();
            Assert.Equal(new[] { "DuplicatePatientSearchPlugin", "HIPAALogPlugin", "NoahMessagePlugin", "NoahMobilePlugin", "NoahServerAdministration", "TorreRexUtil", "UserAdministration" },
                found.Where(f => Path.GetDirectoryName(f) == consoleDir).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n));
        }

        [Fact]
        public void MessagesReachEveryPluginAndTheFirstThatRefusesKeepsTheConsoleOpen()
        {
            FakePlugin.Setups["NoahInfPlugin"] = new FakePlugin.Setup { Group = 0, Answer = new InvalidOperationException("broken") };
            FakePlugin.Setups["NoahBackupPlugin"] = new FakePlugin.Setup { Group = 1, Closes = false };
            FakePlugin.Setups["NoahNetworkToolConfig"] = new FakePlugin.Setup { Group = 2, Answer = false };

            PluginHost host = new PluginHost();
            host.LoadPlugins(PluginDir, null);

            Assert.False(host.GetShowMessages());
            Assert.Equal(new object[] { true }, host.SendMessage(new PluginMsg(PluginMsgType.NetworkConfigSetShowMsg, true)).Select(a => (object)!(bool)a));
            Assert.Contains("NoahBackupPlugin.NetworkConfigSetShowMsg", FakePlugin.Calls);

            FakePlugin.Setups["NoahNetworkToolConfig"].Answer = null;
            Assert.True(host.GetShowMessages());

            FakePlugin.Calls.Clear();
            Assert.False(host.CanClose());
            Assert.Equal(new[] { "NoahInfPlugin.CanClose", "NoahBackupPlugin.CanClose" }, FakePlugin.Calls);
        }
    }
}
