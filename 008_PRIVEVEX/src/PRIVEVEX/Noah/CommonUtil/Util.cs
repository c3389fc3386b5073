/*
 * Groups Windows interop, version tags, and per-process settings that are read once when the type
 * is first used. GetVersionEx fills an OSVERSIONINFO struct that the caller passes by reference.
 * The domain and data-path fields are set from environment variables and the common application
 * data folder during type initialization, and every caller in the process shares them. NoahVersion
 * holds five version parts; only code inside that class can set them.
 */
using IO = System.IO;
using ComponentModel = System.ComponentModel;
using ServiceProcess = System.ServiceProcess;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Serialization = System.Runtime.Serialization;
using Microsoft.Win32;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// Utility class with static methods
    /// </summary>
    public partial class Util
    {
        /// <summary>
        /// The caller must set dwOSVersionInfoSize to the struct's marshalled size before calling,
        /// or Windows rejects the call; a nonzero result means success.
        /// </summary>
        [DllImport("kernel32.Dll")] public static extern short GetVersionEx(ref OSVERSIONINFO o);

        /// <summary>
        /// The field order and types match the native Win32 layout, so reordering or retyping any
        /// field breaks the marshalling.
        /// </summary>
        public struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;

            /// <summary>
            /// ByValTStr with SizeConst 128 marshals an inline 128-character buffer, matching the
            /// native fixed-size field, not a pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        public static readonly string HWVersionPrefix = @"HW";

        public static readonly int HWVersion = 2;


        private static List<string> WebAPIVersions = new List<string>{ @"HWAPI3.0.0" };
        /// <summary>
        /// This list also contains the single tag held in WebAPIVersions, alongside the HW-prefixed
        /// tags.
        /// </summary>
        private static List<string> NoahSupportedWEBAPIVersions = new List<string>
        {
             @"HW1",
             @"HW2",
             @"HW3",
             @"HW4",
             @"HW5",
             @"HW6",
             @"HW7",
             @"HWAPI3.0.0"
        };

        public static readonly string ServiceAppLoginNamePreAndSuffix = @"@SERVICE_APP_ID";

        public static readonly string RefreshNoahESToken = @"RefreshNoahESToken";

        private static readonly string InstallingFile = IO.Path.Combine(GetTempPathAllUsers(), "");

        /// <summary>
        /// This is read once at type initialization, so later changes to the process environment
        /// are not seen; if the variable is unset, the field is null.
        /// </summary>
        private static string UserDNSDomain = Environment.GetEnvironmentVariable(@"USERDNSDOMAIN");     // Not always the NT domain

        private static string UserDomain = Environment.GetEnvironmentVariable(@"USERDOMAIN");     // Not always the NT domain

        private static string UserDomainRomaingProfile = Environment.GetEnvironmentVariable(@"USERDOMAIN_ROAMINGPROFILE");     // Not always the NT domain

        /// <summary>
        /// This is static and starts false, so the flag is shared by all callers in the process.
        /// </summary>
        private static bool DomainsHasBeenLogged = false;

        private static readonly string NoahDataPath = IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "");

        private static bool _isNoahConfigurable;

        private static string BasePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "";

        private static string ZipExt = "";

        [Serializable]
        public partial class NoahVersion
        {
            /// <summary>
            /// With this constructor, all four numeric parts stay 0 and PatchVersion stays null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public NoahVersion() { }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public NoahVersion(int fileMajorPart, int fileMinorPart, int fileBuildPart, int filePrivatePart, string patchVersion)
            {
                // The values go through SetVersionValues because the property setters are private
                // to NoahVersion.
                this.SetVersionValues(fileMajorPart, fileMinorPart, fileBuildPart, filePrivatePart, patchVersion);
            }

            /// <summary>
            /// The private setters mean other classes can read the version parts but not change
            /// them.
            /// </summary>
            public int FileMajorPart
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
            public int FileMinorPart
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
            public int FileBuildPart
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
            public int FilePrivatePart
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
            public string PatchVersion
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
        }
    }
}
