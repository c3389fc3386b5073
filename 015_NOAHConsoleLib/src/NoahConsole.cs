/*
 * Discovers plugin classes in a directory. FindPlugins asks GetDLLs for the paths of whitelisted
 * DLLs, loads each assembly and lets AddPlugins pick the first public, non-abstract type that
 * implements the requested interface or INOAHEngineObject. The whitelist is the static PluginNames
 * list, extended on each call with PluginNamesNoah4 when the server reports NoahServerType.Noah4;
 * the static constructor fills both lists once. A failure in a single file is swallowed or logged
 * so the search goes on, while errors outside the per-file loop are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Privevex.Noah.ClientIF;

namespace NOAHConsoleLib
{
    public static class NoahConsole
    {
        static List<string> PluginNames { get; set; }
        /// <summary>
        /// Searched besides PluginNames only when the practice server reports itself as Noah4.
        /// </summary>
        static readonly List<string> PluginNamesNoah4;

        /// <summary>
        /// Numbered from 0: NoahInfPlugin is 0, UserAdministration is 1, and each later member is
        /// one more, so TorreRexUtil is 10.
        /// </summary>
        public enum PluginOrder
        {
            NoahInfPlugin = 0,
            UserAdministration = 1,
            NoahBackupPlugin,
            NoahServerAdministration,
            NoahMobilePlugin,
            DuplicatePatientSearchPlugin,
            NoahInternetUpdatePlugin,
            NoahNetworkToolConfig,
            NoahMessagePlugin,
            HIPAALogPlugin,
            TorreRexUtil,
        }
        static NoahConsole()
        {
            PluginNames = new List<string> { "NoahInfPlugin.dll", "TorreRexUtil.dll", "UserAdministration.dll", "DuplicatePatientSearchPlugin.dll" };
            PluginNamesNoah4 = new List<string> { "NoahBackupPlugin.dll", "NoahMessagePlugin.dll", "NoahNetworkToolConfig.dll", "NoahServerAdministration.dll", "NoahMobilePlugin.dll", "HIPAALogPlugin.dll"};

        }

        /// <summary>
        /// Returns at most one AvailablePlugin per whitelisted DLL, in the order Directory.GetFiles
        /// lists the files; strInterface is an interface name matched case-insensitively, not a
        /// Type.
        /// </summary>
        public static List<AvailablePlugin> FindPlugins(string strPath, string strInterface)
        {
            try
            {
                List<AvailablePlugin> Plugins;
                Plugins = new List<AvailablePlugin>();
                var DLLs = GetDLLs(strPath);

                foreach (string str in DLLs)
                {
                    try
                    {
                        if (str.EndsWith("log4net.dll"))
                        {
                            continue;
                        }
                        // A file that is not a .NET assembly raises BadImageFormatException and is
                        // skipped without logging, as is a FileLoadException.
                        Assembly assembly = Assembly.LoadFrom(str);
                        AddPlugins(assembly, strInterface, Plugins);
                    }
                    catch (FileLoadException)
                    { }
                    catch (BadImageFormatException)
                    { }
                    catch (Exception ex)
                    {
                        // Any other failure, including a type-loading error thrown by GetTypes
                        // inside AddPlugins, is logged, and the loop moves on to the next DLL.
                        log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType).ErrorFormat("NoahConsole.FindPlugins: Unable to load plugin \"{0}\": Exception: {1}", str, ex.ToString());
                    }
                }

                return Plugins;
            }
            catch (Exception e)
            {
                log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType).ErrorFormat    ("NoahConsole.FindPlugins: Exception caught: {0}", e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Matches bare file names in the top directory only, ignoring case: for example
        /// "noahinfplugin.DLL" matches "NoahInfPlugin.dll", while a matching file in a subfolder is
        /// ignored.
        /// </summary>
        static List<string> GetDLLs(string basePath)
        {
            List<string> pluginNamesAndPath = new List<string>();
            try
            {
                // Works on a copy so that the Noah4 names added below never accumulate in the
                // static PluginNames across calls.
                List<string> pluginNames = new List<string>(PluginNames);
                // The Noah 4 plugins are only loaded if connected to Noah4
                NoahClientConnect cc = new NoahClientConnect();
                bool blnDBOK;
                // The server type is queried on every call, so the set of plugins found follows
                // whatever server type the client reports at that moment.
                NoahServerType type = cc.GetNoahServerTypeNoConnectCall(out blnDBOK);
                if (type == NoahServerType.Noah4)
                {
                    foreach (string pluginNameNoah4 in PluginNamesNoah4)
                    {
                        pluginNames.Add(pluginNameNoah4);
                    }
                }

                foreach (string filename in Directory.GetFiles(basePath, "*.dll", SearchOption.TopDirectoryOnly))
                {
                    if (pluginNames.Contains(Path.GetFileName(filename), StringComparer.InvariantCultureIgnoreCase))
                    {
                        pluginNamesAndPath.Add(filename);
                    }
                }

                return pluginNamesAndPath;
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType).Error("NoahConsole.GetDLLs (2): Exception caught:", ex);
                // A bare throw keeps the original stack trace for FindPlugins, whose outer catch
                // logs the error again and rethrows it.
                throw;
            }
        }

        /// <summary>
        /// Adds an entry for the first qualifying type only and then returns, so an assembly with
        /// several plugin classes yields one AvailablePlugin; which type counts as first depends on
        /// the order GetTypes returns.
        /// </summary>
        static void AddPlugins(Assembly assembly, string strInterface, List<AvailablePlugin> Plugins)
        {
            foreach (Type pluginType in assembly.GetTypes())
            {
                if (pluginType.IsPublic)
                {
                    // Abstract types, which include interfaces and static classes, are skipped
                    // because they cannot be instantiated.
                    if ((pluginType.Attributes & TypeAttributes.Abstract) != TypeAttributes.Abstract)
                    {
                        bool blnAdd = false;

                        AvailablePlugin newPlugInfo = new AvailablePlugin();
                        newPlugInfo.AssemblyPath = assembly.Location;
                        newPlugInfo.ClassName = pluginType.FullName;

                        if (pluginType.GetInterface(strInterface, true) != null)
                        {
                            blnAdd = true;
                            newPlugInfo.HasIPlugin = true;
                        }

                        // Both checks run, so a type implementing both interfaces gets both flags
                        // set on a single entry.
                        if (pluginType.GetInterface("INOAHEngineObject", true) != null)
                        {
                            blnAdd = true;
                            newPlugInfo.HasINOAHEngineObject = true;
                        }

                        if (blnAdd)
                        {
                            Plugins.Add(newPlugInfo);
                            return;
                        }
                    }
                }
            }
        }
    }
}
