/*
 * Caches this assembly's manifest module in a static field, which the static constructor sets
 * once.
 */
using System.Reflection.Emit;
using System.Reflection;

namespace ModuleSupport
{
    class ModuleLoader
    {
        internal static System.Reflection.Module CurrentModule;

        internal static void InitializeType(int typemdt)
        {

        }

        static ModuleLoader()
        {
            CurrentModule = typeof(ModuleLoader).Assembly.ManifestModule;

        }
    }
}
