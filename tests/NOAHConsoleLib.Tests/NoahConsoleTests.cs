using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using NOAHConsoleLib;
using NOAHConsoleLib.Common;
using Privevex.Noah.NoahSettings;
using Xunit;

namespace NOAHConsoleLib.Tests
{
    public class NoahConsoleTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ConsoleLibTests" + Guid.NewGuid().ToString("N"));

        public NoahConsoleTests()
        {
            Directory.CreateDirectory(_dir);
            SettingsXML.MachineSettingsFile = Path.Combine(_dir, "MachineSettings.xml");
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Writes a plug-in assembly: one public class implementing IPlugin (every member throws).
        /// </summary>
        void BuildPlugin(string name)
        {
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, _dir);
            ModuleBuilder mb = ab.DefineDynamicModule(name, name + ".dll");
            TypeBuilder tb = mb.DefineType(name + ".Plugin", TypeAttributes.Public | TypeAttributes.Class, typeof(object), new[] { typeof(IPlugin) });
            tb.DefineDefaultConstructor(MethodAttributes.Public);
            foreach (MethodInfo m in typeof(IPlugin).GetMethods())
            {
                MethodBuilder impl = tb.DefineMethod(m.Name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.Final,
                    m.ReturnType, m.GetParameters().Select(p => p.ParameterType).ToArray());
                ILGenerator il = impl.GetILGenerator();
                il.Emit(OpCodes.Newobj, typeof(NotImplementedException).GetConstructor(Type.EmptyTypes));
                il.Emit(OpCodes.Throw);
                tb.DefineMethodOverride(impl, m);
            }
            tb.CreateType();
            ab.Save(name + ".dll");
        }

        void SetCommType(string commType)
        {
            File.WriteAllText(SettingsXML.MachineSettingsFile, "<NoahSettings><Communication><CommType>" + commType + "</CommType></Communication></NoahSettings>");
        }

        [Fact]
        public void FindPluginsListsEachPluginOnceAndNoah4PluginsOnlyForNoah4()
        {
            BuildPlugin("TorreRexUtil");
            BuildPlugin("NoahMessagePlugin");
            File.WriteAllText(Path.Combine(_dir, "Other.dll"), "not a plug-in");

            SetCommType("DIRECTTCP");
            List<AvailablePlugin> first = NoahConsole.FindPlugins(_dir, "IPlugin");
            List<AvailablePlugin> second = NoahConsole.FindPlugins(_dir, "IPlugin");
            Assert.Equal(new[] { "NoahMessagePlugin.Plugin", "TorreRexUtil.Plugin" }, first.Select(p => p.ClassName).OrderBy(n => n));
            Assert.Equal(2, second.Count);
            Assert.True(first.All(p => p.HasIPlugin && !p.HasINOAHEngineObject));

            SetCommType("WEBCONNECT");
            Assert.Equal(new[] { "TorreRexUtil.Plugin" }, NoahConsole.FindPlugins(_dir, "IPlugin").Select(p => p.ClassName));
        }

        [Fact]
        public void PluginControlsSortByGroupThenSubIndex()
        {
            List<PluginControl> controls = new List<PluginControl>
            {
                new PluginControl("c") { Group = 1, SubIndex = 0 },
                new PluginControl("b") { Group = 0, SubIndex = 2 },
                new PluginControl("a") { Group = 0, SubIndex = 1 },
            };
            controls.Sort();
            Assert.Equal("abc", String.Concat(controls.Select(c => c.Caption)));

            System.Collections.ArrayList list = new System.Collections.ArrayList { controls[2], null, controls[1], controls[0] };
            list.Sort(new PluginControl(""));
            Assert.Equal(new object[] { controls[0], controls[1], controls[2], null }, list.ToArray());
            Assert.Equal(0, controls[0].CompareTo(new PluginControl("x") { Group = 0, SubIndex = 1 }));
        }
    }
}
