using System.Xml.Serialization;
using Microsoft.Win32;
using Privevex.Noah.ExternalComponents;
using System.Net.Sockets;
using System.Management;
using System.Runtime.InteropServices;

namespace Privevex.Noah.InternalComponents
{
	/// <summary>
	/// Operating system, network and install details used for system reports and registry keys.
	/// </summary>
	public static class Util
	{
		[DllImport("kernel32.Dll")]
		public static extern short GetVersionEx(ref OSVERSIONINFO o);
		public static readonly string ManudacturerSubKeySeparator;
		static readonly string InstallInfoRegKey;
		/// <summary>
		/// Null when the version cannot be determined.
		/// </summary>
		public static bool? IsMinWindows8()
		{
			return default;
		}
		public static int getOSArchitectureLegacy()
		{
			return default;
		}
		public static string OSVersionString()
		{
			return default;
		}
		public static string GetIPAddresses()
		{
			return default;
		}
		static string[] GetSystemInfo(string SubSystem, string SubSystemVersion, string AssemblyOrExePath)
		{
			return default;
		}
		public static string[] GetSystemInfoExe(string SubSystemName, string SubSystemVersion)
		{
			return default;
		}
		public static string[] GetSystemInfoDll(string SubSystemName, string SubSystemVersion)
		{
			return default;
		}
		public static bool IsNoahInstalled()
		{
			return true;
		}
		public static string GetVersionInfo(string InstallKey)
		{
			return default;
		}
		/// <summary>
		/// Maps the stored short value onto GenderEnum.
		/// </summary>
		public static GenderEnum ToGenderEnum(short Gender)
		{
			return default;
		}
		/// <summary>
		/// Joins the data type, an optional component name and the sub keys with
		/// ManudacturerSubKeySeparator.
		/// </summary>
		public static string MakeManufacturerSetupKey(ManufacturerDataType DataType, ComponentName? Name, string[] SubKeys)
		{
			return default;
		}
		public static string GetTempPathAllUsers()
		{
			return default;
		}
		public struct OSVERSIONINFO
		{
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			/// <summary>
			/// Fixed buffer of 128 characters for the service pack text, matching the native
			/// structure.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
		}
	}
}
