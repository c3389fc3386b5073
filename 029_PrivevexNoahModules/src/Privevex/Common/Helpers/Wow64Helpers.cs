/*
 * Static class with three lookups for 32-bit registry values and program file folders, each of
 * which returns null whatever it is given, plus a class logger.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using ModuleAPI2;

namespace Privevex.Common.Helpers
{
    internal class Wow64Helpers
    {
        /// <summary>
        /// Field initializers run before the static constructor body, so
        /// CommonAssembliesInfo.Instance is read before the logger exists; its LogDirectory and
        /// VersionString are kept in _enss and _lnss.
        /// </summary>
        private static readonly string _enss = CommonAssembliesInfo.Instance.LogDirectory;
        private static readonly string _lnss = CommonAssembliesInfo.Instance.VersionString;
        static readonly log4net.ILog log;

        #region Constructors and Destructors

        static Wow64Helpers()
        {
            log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        }
        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Get32BitRegistryValue(RegistryHive rootKey, string keyName, string valueName)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string Get32BitProgramFilesFolder()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string Get32BitCommonProgramFilesFolder()
        {
            return null;
        }

        #endregion
    }
}
