using Microsoft.SqlServer.Server;
using System;
using System.Runtime.InteropServices;
using System.Xml.Schema;

namespace NoahDatabaseCommon
{
	public static class Utility
	{
		/// <summary>
		/// Members run from the oldest version to the newest, so their numeric values follow
		/// version order. Inserting or reordering members would break comparisons between versions.
		/// The default value of this enum is SQLCE20.
		/// </summary>
		private enum SQLCEVersion
		{
			SQLCE20,
			SQLCE30,
			SQLCE35,
			SQLCE40
		}

		/// <summary>
		/// This is a public static mutable field, so one assignment changes the setting for every
		/// caller in the process. It starts as true.
		/// </summary>
		public static bool AllowUpgradeToSqlCeEngineVersion40 = true;

		/// <summary>
		/// This binds the ANSI entry point explicitly. With CharSet.None the path string is
		/// marshalled as ANSI, which matches that entry point. Switching to the wide entry point
		/// would also need CharSet.Unicode. The exported function returns a Win32 BOOL, so only
		/// zero versus nonzero is meaningful.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceExA", CharSet = CharSet.None, ExactSpelling = false, SetLastError = false)]
		private static extern long GetDiskFreeSpaceEx(string lpDirectoryName, out long lpFreeBytesAvailableToCaller, out long lpTotalNumberOfBytes, out long lpTotalNumberOfFreeBytes);

		internal static long _GetFreeDiskSpace(string driveName)
		{
			return 0L;
		}

		public static long GetFreeDiskSpace(string driveName)
		{
			return 0L;
		}

		public static DateTime TruncToDateOnly(DateTime date)
		{
			DateTime result = default(DateTime);
			return result;
		}

		public static DateTime FromSqlDateTime(object o)
		{
			DateTime result = default(DateTime);
			return result;
		}

		public static object GetDataForSql(Guid guid)
		{
			object result = default(object);
			return result;
		}

		public static object GetDataForSql(string s)
		{
			object result = default(object);
			return result;
		}

		public static object GetDataForSqlNotNull(string s)
		{
			object result = default(object);
			return result;
		}

		public static object GetDataForSql(byte[] o)
		{
			object result = default(object);
			return result;
		}

		public static object GetDataForSqlNotNull(byte[] o)
		{
			object result = default(object);
			return result;
		}

		public static object ToSqlDateTime(DateTime dt)
		{
			object result = default(object);
			return result;
		}

		public static bool IsValidSqlDateTime(DateTime dt)
		{
			return true;
		}

		public static object GetDataForSql(DateTime o)
		{
			object result = default(object);
			return result;
		}

		public static object GetDataForSqlNotNull(DateTime o)
		{
			object result = default(object);
			return result;
		}

		public static object GetDataForSqlNullableGUID(Guid? guid)
		{
			object result = default(object);
			return result;
		}

		public static Guid GetDataAsGuid(object o)
		{
			Guid result = default(Guid);
			return result;
		}

		public static Guid? GetDataAsNullableGUID(object o)
		{
			Guid? result = default(Guid?);
			return result;
		}

		public static byte[] GetDataAsByteArray(object o)
		{
			byte[] result = default(byte[]);
			return result;
		}

		public static string GetDataAsString(object o)
		{
			string result = default(string);
			return result;
		}

		public static string GetDataAsString(object o, string df)
		{
			string result = default(string);
			return result;
		}

		public static int GetDataAsInt(object o, int defaultValue)
		{
			int result = default(int);
			return result;
		}

		public static int GetDataAsInt(object o)
		{
			int result = default(int);
			return result;
		}

		public static short GetDataAsShort(object o, short defaultValue)
		{
			short result = default(short);
			return result;
		}

		public static short GetDataAsShort(object o)
		{
			short result = default(short);
			return result;
		}

		public static DateTime GetDataAsDateTime(object o, DateTime defaultValue)
		{
			DateTime result = default(DateTime);
			return result;
		}

		public static DateTime GetDataAsDateTime(object o)
		{
			DateTime result = default(DateTime);
			return result;
		}

		public static DateTime GetAccessDataAsDateTime(object o, DateTime defaultValue)
		{
			DateTime result = default(DateTime);
			return result;
		}

		public static DateTime GetAccessDataAsDateTime(object o)
		{
			DateTime result = default(DateTime);
			return result;
		}

		public static bool GetDataAsBoolean(object o)
		{
			return true;
		}

		public static int GetIdentity(object o)
		{
			return 0;
		}

		public static byte[] Decompress(byte[] s)
		{
			byte[] result = default(byte[]);
			return result;
		}

		private static byte[] DecompressWithSharpZipLib(byte[] s)
		{
			byte[] result = default(byte[]);
			return result;
		}

		public static byte[] Compress(byte[] s)
		{
			byte[] result = default(byte[]);
			return result;
		}

		private static byte[] CompressWithSharpZipLib(byte[] s)
		{
			byte[] result = default(byte[]);
			return result;
		}

		public static string GetFromResources(string resourceName)
		{
			string result = default(string);
			return result;
		}

		/// <summary>
		/// makePreupgradeFile defaults to true, so callers that leave it out get that behaviour.
		/// logWriteAction takes each log message as a string, and logLineHeader is passed in
		/// separately from the message.
		/// </summary>
		public static void EnsureSqlCeEngineVersion40(string connectionString, string logLineHeader, Action<string> logWriteAction, bool makePreupgradeFile = true)
		{
		}

		private static SQLCEVersion DetermineVersion(string filename)
		{
			SQLCEVersion result = default(SQLCEVersion);
			return result;
		}
	}
}
