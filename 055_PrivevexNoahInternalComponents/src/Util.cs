/*
 * Provides static helpers used across the components. These are an operating-system check and a
 * six-line system report for a sub-system. They also include lookups in an installation-info
 * registry key under HKEY_LOCAL_MACHINE, a gender mapping, the key builder behind every
 * manufacturer data record, and a temp folder shared by all users.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Microsoft.Win32;
using Privevex.Noah.ExternalComponents;
using System.Net.Sockets;
using System.Management;
using System.Runtime.InteropServices;

namespace Privevex.Noah.InternalComponents
{
	public static class Util
	{
		/// <summary>
		/// Paired with OSVERSIONINFO below. The caller sets dwOSVersionInfoSize to the structure's
		/// marshalled size before calling.
		/// </summary>
		[DllImport("kernel32.Dll")]
		public static extern short GetVersionEx(ref OSVERSIONINFO o);
		public static readonly string ManudacturerSubKeySeparator = "/";
		static readonly string InstallInfoRegKey = @"SOFTWARE\PRIVEVEX\Installationinfo\Noah\v4";
		public static bool? IsMinWindows8()
		{
			OperatingSystem os = Environment.OSVersion;
			if (os.Platform != PlatformID.Win32NT)
				return null;
			// Null when the platform is not Win32NT; otherwise true for version 6.2 or later. For
			// example, 6.1 gives false and 10.0 gives true.
			return os.Version >= new Version(6, 2);
		}
		public static int getOSArchitectureLegacy()
		{
			// Reports the width of the operating system, not of the process: a 32-bit process on a
			// 64-bit system gives 64.
			return Environment.Is64BitOperatingSystem ? 64 : 32;
		}
		public static string OSVersionString()
		{
			return Environment.OSVersion.VersionString + " " + getOSArchitectureLegacy() + "-bit";
		}
		/// <summary>
		/// The IPv4 addresses of this machine, comma separated.
		/// </summary>
		public static string GetIPAddresses()
		{
			// Lists only IPv4 addresses, and gives an empty string when the host has none.
			return string.Join(", ", Dns.GetHostAddresses(Dns.GetHostName()).Where(a => a.AddressFamily == AddressFamily.InterNetwork).Select(a => a.ToString()));
		}
		/// <summary>
		/// The lines of a system report: sub-system, its file and version, Noah, machine, OS and IP
		/// addresses.
		/// </summary>
		static string[] GetSystemInfo(string SubSystem, string SubSystemVersion, string AssemblyOrExePath)
		{
			// The version is empty when the path does not exist.
			string fileVersion = File.Exists(AssemblyOrExePath) ? FileVersionInfo.GetVersionInfo(AssemblyOrExePath).FileVersion : "";
			string ipAddresses;
			try
			{
				ipAddresses = GetIPAddresses();
			}
			catch (SocketException)
			{
				ipAddresses = "";
			}
			return new string[]
			{
				SubSystem + " " + SubSystemVersion,
				AssemblyOrExePath + " " + fileVersion,
				"Noah " + (GetVersionInfo("Version") ?? ""),
				"Computer " + Environment.MachineName,
				"OS " + OSVersionString(),
				"IP " + ipAddresses
			};
		}
		public static string[] GetSystemInfoExe(string SubSystemName, string SubSystemVersion)
		{
			// GetEntryAssembly is null when managed code is started from an unmanaged host, so the
			// executing assembly is used then.
			return GetSystemInfo(SubSystemName, SubSystemVersion, (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
		}
		/// <summary>
		/// No inlining keeps GetCallingAssembly pointing at the assembly that called this method,
		/// rather than one further up the stack.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] GetSystemInfoDll(string SubSystemName, string SubSystemVersion)
		{
			return GetSystemInfo(SubSystemName, SubSystemVersion, Assembly.GetCallingAssembly().Location);
		}
		public static bool IsNoahInstalled()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InstallInfoRegKey))
			{
				// True when the key can be opened, whatever it contains.
				return key != null;
			}
		}
		/// <summary>
		/// The value InstallKey of the installation info in the registry; null when it is missing.
		/// </summary>
		public static string GetVersionInfo(string InstallKey)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InstallInfoRegKey))
			{
				// Null when the key or the value is missing. A value of any type comes back as its
				// ToString text.
				return key == null ? null : key.GetValue(InstallKey)?.ToString();
			}
		}
		public static GenderEnum ToGenderEnum(short Gender)
		{
			switch (Gender)
			{
				case 1: return GenderEnum.Male;
				case 2: return GenderEnum.Female;
				// Any other code, such as 0 or 3, maps to Unknown.
				default: return GenderEnum.Unknown;
			}
		}
		public static string MakeManufacturerSetupKey(ManufacturerDataType DataType, ComponentName? Name, string[] SubKeys)
		{
			// Example: UserSignature with no name and subkeys {"AB"} gives "UserSignature/AB".
			// With a name, the name's text follows the type and comes before the subkeys. Null
			// SubKeys adds none.
			string[] names = Name == null ? new[] { DataType.ToString() } : new[] { DataType.ToString(), Name.ToString() };
			return string.Join(ManudacturerSubKeySeparator, names.Concat(SubKeys ?? new string[0]));
		}
		/// <summary>
		/// The machine-wide temp folder shared by all users; the process temp folder where the
		/// machine has none.
		/// </summary>
		public static string GetTempPathAllUsers()
		{
			string temp = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine);
			// Any %VAR% references in the machine value are expanded.
			return string.IsNullOrEmpty(temp) ? Path.GetTempPath() : Environment.ExpandEnvironmentVariables(temp);
		}
		/// <summary>
		/// Fixed layout for the kernel32 call. szCSDVersion is marshalled as an inline buffer of
		/// 128 characters.
		/// </summary>
		public struct OSVERSIONINFO
		{
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
		}
	}
}
