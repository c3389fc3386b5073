using Microsoft.Win32;
using System;

namespace CommonUtil
{
    public class DotNetVersion
    {
        /// <summary>
        /// False when no .NET Framework 4.5 or later is registered; maxDetectableVersion is the
        /// newest version this class can tell apart.
        /// </summary>
        public static bool IsInstalledDotNetVersionEqualOrBetterThan
            (Version version, out Version maxDetectableVersion)
        {
            Version installed = Get45PlusFromRegistry(out maxDetectableVersion);
            return installed != null && installed >= version;
        }

        /// <summary>
        /// Reads the Release value of the .NET Framework 4 setup key; null when it is absent.
        /// </summary>
        public static Version Get45PlusFromRegistry(out Version maxDetectableVersion)
        {
            maxDetectableVersion = new Version(4, 8);
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                object release = ndpKey?.GetValue("Release");
                return release == null ? null : Get45PlusFromRegistry((int)release);
            }
        }

        /// <summary>
        /// The lowest release key of each version; null below 4.5.
        /// </summary>
        internal static Version Get45PlusFromRegistry(int releaseKey)
        {
            if (releaseKey >= 528040) return new Version(4, 8);
            if (releaseKey >= 461808) return new Version(4, 7, 2);
            if (releaseKey >= 461308) return new Version(4, 7, 1);
            if (releaseKey >= 460798) return new Version(4, 7);
            if (releaseKey >= 394802) return new Version(4, 6, 2);
            if (releaseKey >= 394254) return new Version(4, 6, 1);
            if (releaseKey >= 393295) return new Version(4, 6);
            if (releaseKey >= 379893) return new Version(4, 5, 2);
            if (releaseKey >= 378675) return new Version(4, 5, 1);
            if (releaseKey >= 378389) return new Version(4, 5);
            return null;
        }
    }
}
