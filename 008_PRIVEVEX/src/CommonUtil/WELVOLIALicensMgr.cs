/*
 * Opens a trial licence file through the native licence library and exposes its fields as a
 * LicenseInfo. The constructor builds both candidate paths from the program's base directory and
 * calls Initialize, logging any failure as a warning instead of passing it on. Initialize, holding
 * the mutex, picks the file and reads its password line. It then opens the file with pp_eztrial1,
 * which fills lfhandle, rejects an expired licence, and lets SetProperties read the limit, count,
 * company and hard expiry date. Every getter passes lfhandle to the library, so their values only
 * mean something after Initialize has succeeded.
 */
namespace CommonUtil {
	using System;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Threading;
	using System.Security.Cryptography;
	using NoahDataObjects;
	using log4net;
	/// <summary>
	/// Wraps a trial licence file opened through keylib32v3.dll; the native calls share the handle
	/// held in lfhandle. The licence file is WELVOLIA.lic beside the program (else the demo licence
	/// WELVOLIADemo.lic); licenseinfo stays null when none opens.
	/// </summary>
	public class WELVOLIALicensMgr {
		/// <summary>
		/// Serialises Initialize. The mutex is created unowned, so WaitOne and ReleaseMutex must
		/// run on the same thread.
		/// </summary>
		private readonly System.Threading.Mutex lfAccess;
		public static string lfPath;
		private string welvoliaLFFilepath;
		private string welvoliaDemoLFFilepath;
		public LicenseInfo licenseinfo;
		/// <summary>
		/// Filled by pp_eztrial1 through a ref argument, and set back to 0 after a refusal or after
		/// Uninitialize closes it.
		/// </summary>
		private int lfhandle;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public WELVOLIALicensMgr() {
			lfAccess = new Mutex();
			welvoliaLFFilepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WELVOLIA.lic");
			welvoliaDemoLFFilepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WELVOLIADemo.lic");
			try {
				Initialize();
			}
			catch (Exception e) {
				// Only the message is logged, and licenseinfo stays null, so callers must check
				// it.
				LogManager.GetLogger(typeof(WELVOLIALicensMgr)).Warn("No WELVOLIA licence: " + e.Message);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Uninitialize() {
			// The handle is zeroed after closing, so later getters pass 0 rather than a closed
			// handle.
			pp_lfclose(lfhandle);
			lfhandle = 0;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetProperties() {
			// welvoliaLFFilepath holds the file actually opened, which may be the demo one. If the
			// date read fails, GetDate gives default(DateTime), which formats as "0001-01-01".
			licenseinfo = new LicenseInfo(GetValue(PP_VAR_NUM.VAR_LAN_LIMIT), GetValue(PP_VAR_NUM.VAR_LAN_COUNT), welvoliaLFFilepath, GetString(PP_VAR_CHAR.VAR_COMPANY), null,
				GetDate(PP_VAR_DATE.VAR_EXP_DATE_HARD).ToString("yyyy-MM-dd"), 0, null, null);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool IsValidEvenEZreturnsExpired() {
			// A failed pp_daysleft leaves 0, so it counts as not valid, just like zero or negative
			// days.
			return daysleft() > 0;
		}
		/// <summary>
		/// Opens the licence file (else the demo licence) through the licence library with the password
		/// the file names (SPassword=...) and reads it into licenseinfo; an expired licence is closed
		/// again. Throws "No licence" when neither file is there, else with the library's refusal.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void Initialize() {
			lfAccess.WaitOne();
			try {
				// The demo licence is used only when the main file is missing. When both are
				// missing, the next check throws.
				string file = File.Exists(welvoliaLFFilepath) ? welvoliaLFFilepath : welvoliaDemoLFFilepath;
				if (!File.Exists(file))
					throw new Exception("No licence");
				// Takes the first line starting with the exact, case-sensitive prefix
				// "SPassword="; Substring(10) drops that prefix, so "SPassword= abc " gives "abc".
				// With no such line, null is passed to the library.
				string password = File.ReadAllLines(file).Where(line => line.StartsWith("SPassword=", StringComparison.Ordinal)).Select(line => line.Substring(10).Trim()).FirstOrDefault();
				int errorCode = 0;
				// Any non-zero result is a refusal, and errorCode carries the library's reason
				// into the message.
				int result = Eztrial1(file, password, ref errorCode);
				if (result != 0) {
					lfhandle = 0;
					throw new Exception(string.Format("The licence library refused {0} (result {1}, error {2})", file, result, errorCode));
				}
				// An expired flag is tolerated while daysleft is still positive. Only an expired
				// flag together with no days left closes the handle and throws.
				if (expired() != 0 && !IsValidEvenEZreturnsExpired()) {
					Uninitialize();
					throw new Exception("The licence " + file + " has expired");
				}
				// Records the opened file so LicenseInfo reports the demo path when that was used.
				welvoliaLFFilepath = file;
				SetProperties();
			}
			finally {
				// Runs on every path, including the throws above, so the mutex is always released.
				lfAccess.ReleaseMutex();
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int Eztrial1(string demoLFFilepath, string passWord, ref int errorCode) {
			return pp_eztrial1(demoLFFilepath, passWord, ref errorCode, ref lfhandle);
		}
		[DllImport("keylib32v3.dll", EntryPoint = "pp_eztrial1")]
		private static extern int pp_eztrial1(string filename, string password, ref int errorcode, ref int lfhandle);
		[DllImport("keylib32v3.dll", EntryPoint = "pp_lfclose")]
		private static extern int pp_lfclose(int handle);
		[DllImport("keylib32v3.dll", EntryPoint = "pp_expired")]
		public static extern int pp_expired(int handle);
		[DllImport("keylib32v3.dll", EntryPoint = "pp_valdate")]
		public static extern int pp_valdate(int handle);
		[DllImport("keylib32v3.dll", EntryPoint = "pp_daysleft")]
		public static extern int pp_daysleft(int handle, ref int daysLeft);
		[DllImport("keylib32v3.dll", EntryPoint = "pp_getvarchar")]
		private static extern int pp_getvarchar(int handle, int varNo, [MarshalAs(UnmanagedType.LPStr)]StringBuilder buffer);
		[DllImport("keylib32v3.dll", EntryPoint = "pp_getvarnum")]
		private static extern int pp_getvarnum(int handle, int varNo, ref int value);
		[DllImport("keylib32v3.dll", EntryPoint = "pp_getvardate")]
		private static extern int pp_getvardate(int handle, int varNo, ref int monthHours, ref int dayMinutes, ref int yearSeconds);
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal string GetString(PP_VAR_CHAR varNo) {
			// Capacity 256; a non-zero return from the library yields null instead of the buffer.
			StringBuilder buffer = new StringBuilder(256);
			return pp_getvarchar(lfhandle, (int)varNo, buffer) == 0 ? buffer.ToString() : null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal int GetValue(PP_VAR_NUM varNo) {
			int value = 0;
			// The return code is ignored, so a failed read returns 0.
			pp_getvarnum(lfhandle, (int)varNo, ref value);
			return value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DateTime GetDate(PP_VAR_DATE varNo) {
			int month = 0, day = 0, year = 0;
			// A non-zero return gives default(DateTime). Otherwise the DateTime constructor throws
			// ArgumentOutOfRangeException if the library reports an impossible date.
			if (pp_getvardate(lfhandle, (int)varNo, ref month, ref day, ref year) != 0)
				return default(DateTime);
			return new DateTime(year, month, day);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal int expired() {
			return pp_expired(lfhandle);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal int daysleft() {
			int daysLeft = 0;
			// The return code is ignored; on failure daysLeft stays 0.
			pp_daysleft(lfhandle, ref daysLeft);
			return daysLeft;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal int valdate() {
			return pp_valdate(lfhandle);
		}
	}
	internal class PP_RET_CODE {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PP_RET_CODE() {
		}
	}
}
