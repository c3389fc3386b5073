using Microsoft.Win32;
using System;

namespace CommonUtil
{
    public class DotNetVersion
    {
        /// <summary>
        /// Always true with a null maxDetectableVersion, so callers must not dereference that out
        /// value.
        /// </summary>
        public static bool IsInstalledDotNetVersionEqualOrBetterThan
            (Version version, out Version maxDetectableVersion)
        {
            maxDetectableVersion = null;
            return true;
        }

        public static Version Get45PlusFromRegistry(out Version maxDetectableVersion)
        {
            maxDetectableVersion = null;
            return default;
        }

        /// <summary>
        /// Returns null for every release key.
        /// </summary>
        internal static Version Get45PlusFromRegistry(int releaseKey)
        {
            return default;
        }
    }
}
