/*
 * Converts values to and from database column form and reads Access dates stored as numbers. It
 * clamps dates to the SQL datetime range. Byte arrays are compressed and decompressed with
 * SharpZipLib's Deflater and Inflater, both in their default settings, so Decompress reads what
 * Compress writes. The GetDataForSql overloads write DBNull for missing values, while the NotNull
 * overloads write an empty or clamped value instead; the GetDataAs readers turn null or DBNull
 * back into a default. It also reports free disk space and reads text embedded as a manifest
 * resource.
 */
using ICSharpCode.SharpZipLib.Zip.Compression;
using Microsoft.SqlServer.Server;
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Schema;

namespace NoahDatabaseCommon
{
	public static class Utility
	{
		private enum SQLCEVersion
		{
			SQLCE20,
			SQLCE30,
			SQLCE35,
			SQLCE40
		}

		public static bool AllowUpgradeToSqlCeEngineVersion40 = true;

		[DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceExA", CharSet = CharSet.None, ExactSpelling = false, SetLastError = false)]
		private static extern long GetDiskFreeSpaceEx(string lpDirectoryName, out long lpFreeBytesAvailableToCaller, out long lpTotalNumberOfBytes, out long lpTotalNumberOfFreeBytes);

		internal static long _GetFreeDiskSpace(string driveName)
		{
			long freeBytesAvailable, totalBytes, totalFreeBytes;
			// The free bytes available to the caller can be fewer than the total free bytes when
			// disk quotas apply.
			GetDiskFreeSpaceEx(driveName, out freeBytesAvailable, out totalBytes, out totalFreeBytes);
			return freeBytesAvailable;
		}

		public static long GetFreeDiskSpace(string driveName)
		{
			// kernel32 exists on Windows only; elsewhere the drive holding the path answers.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				return _GetFreeDiskSpace(driveName);
			}
			return new DriveInfo(driveName).AvailableFreeSpace;
		}

		public static DateTime TruncToDateOnly(DateTime date)
		{
			return date.Date;
		}

		public static DateTime FromSqlDateTime(object o)
		{
			return GetDataAsDateTime(o);
		}

		public static object GetDataForSql(Guid guid)
		{
			// Guid.Empty is written as NULL, and GetDataAsGuid turns NULL back into Guid.Empty, so
			// the value survives a round trip.
			return guid == Guid.Empty ? DBNull.Value : (object)guid;
		}

		public static object GetDataForSql(string s)
		{
			return s == null ? DBNull.Value : (object)s;
		}

		public static object GetDataForSqlNotNull(string s)
		{
			// A null string becomes an empty string, for columns that do not accept NULL.
			return s ?? string.Empty;
		}

		public static object GetDataForSql(byte[] o)
		{
			return o == null ? DBNull.Value : (object)o;
		}

		public static object GetDataForSqlNotNull(byte[] o)
		{
			return o ?? new byte[0];
		}

		public static object ToSqlDateTime(DateTime dt)
		{
			// Dates outside the range of the SQL datetime type are moved to its nearest end.
			if (dt < SqlDateTime.MinValue.Value)
			{
				// Example: DateTime.MinValue is below the range and comes back as
				// SqlDateTime.MinValue.Value.
				return SqlDateTime.MinValue.Value;
			}
			if (dt > SqlDateTime.MaxValue.Value)
			{
				return SqlDateTime.MaxValue.Value;
			}
			return dt;
		}

		public static bool IsValidSqlDateTime(DateTime dt)
		{
			return dt >= SqlDateTime.MinValue.Value && dt <= SqlDateTime.MaxValue.Value;
		}

		public static object GetDataForSql(DateTime o)
		{
			// Unlike GetDataForSqlNotNull, a date outside the range is written as NULL instead of
			// being moved to an end of the range.
			return IsValidSqlDateTime(o) ? (object)o : DBNull.Value;
		}

		public static object GetDataForSqlNotNull(DateTime o)
		{
			return ToSqlDateTime(o);
		}

		public static object GetDataForSqlNullableGUID(Guid? guid)
		{
			return guid.HasValue ? (object)guid.Value : DBNull.Value;
		}

		public static Guid GetDataAsGuid(object o)
		{
			return GetDataAsNullableGUID(o) ?? Guid.Empty;
		}

		public static Guid? GetDataAsNullableGUID(object o)
		{
			if (o == null || o is DBNull)
			{
				return null;
			}
			// A Guid is passed through as it is. Any other value is read through its text, such as
			// a Guid kept in a text column; text that is not a Guid makes the constructor throw
			// FormatException.
			return o is Guid ? (Guid)o : new Guid(o.ToString());
		}

		public static byte[] GetDataAsByteArray(object o)
		{
			// Anything that is not a byte array, DBNull included, gives null.
			return o as byte[];
		}

		public static string GetDataAsString(object o)
		{
			return GetDataAsString(o, null);
		}

		public static string GetDataAsString(object o, string df)
		{
			return o == null || o is DBNull ? df : o.ToString();
		}

		public static int GetDataAsInt(object o, int defaultValue)
		{
			// Convert.ToInt32 rounds a decimal or double to the nearest even integer, so 2.5 gives
			// 2. It throws OverflowException beyond the int range.
			return o == null || o is DBNull ? defaultValue : Convert.ToInt32(o);
		}

		public static int GetDataAsInt(object o)
		{
			return GetDataAsInt(o, 0);
		}

		public static short GetDataAsShort(object o, short defaultValue)
		{
			// Values outside the short range throw OverflowException.
			return o == null || o is DBNull ? defaultValue : Convert.ToInt16(o);
		}

		public static short GetDataAsShort(object o)
		{
			return GetDataAsShort(o, 0);
		}

		public static DateTime GetDataAsDateTime(object o, DateTime defaultValue)
		{
			return o == null || o is DBNull ? defaultValue : Convert.ToDateTime(o);
		}

		public static DateTime GetDataAsDateTime(object o)
		{
			return GetDataAsDateTime(o, DateTime.MinValue);
		}

		public static DateTime GetAccessDataAsDateTime(object o, DateTime defaultValue)
		{
			// Access keeps a date as a number of days since 30 December 1899.
			if (o is double)
			{
				// The fraction is the time of day, so a value ending in .5 gives noon. Any other
				// type goes through the ordinary conversion.
				return DateTime.FromOADate((double)o);
			}
			return GetDataAsDateTime(o, defaultValue);
		}

		public static DateTime GetAccessDataAsDateTime(object o)
		{
			return GetAccessDataAsDateTime(o, DateTime.MinValue);
		}

		public static bool GetDataAsBoolean(object o)
		{
			// Null and DBNull give false. A string must read True or False, in any case, or
			// Convert.ToBoolean throws.
			return o != null && !(o is DBNull) && Convert.ToBoolean(o);
		}

		public static int GetIdentity(object o)
		{
			// SELECT @@IDENTITY gives a decimal, or DBNull when nothing was inserted.
			return GetDataAsInt(o);
		}

		public static byte[] Decompress(byte[] s)
		{
			return DecompressWithSharpZipLib(s);
		}

		private static byte[] DecompressWithSharpZipLib(byte[] s)
		{
			Inflater inflater = new Inflater();
			inflater.SetInput(s);
			MemoryStream ms = new MemoryStream();
			// Each Inflate call fills at most this 64 KB buffer. The loop runs until the end of
			// the compressed stream is reached, and the output grows in the MemoryStream.
			byte[] buffer = new byte[65536];
			while (!inflater.IsFinished)
			{
				int count = inflater.Inflate(buffer);
				// Input that ends before the stream does gives nothing more.
				if (count == 0 && !inflater.IsFinished && inflater.IsNeedingInput)
				{
					throw new InvalidDataException("Compressed data ends early");
				}
				ms.Write(buffer, 0, count);
			}
			return ms.ToArray();
		}

		public static byte[] Compress(byte[] s)
		{
			return CompressWithSharpZipLib(s);
		}

		private static byte[] CompressWithSharpZipLib(byte[] s)
		{
			Deflater deflater = new Deflater();
			deflater.SetInput(s);
			// Finish must come before the loop: without it the deflater keeps waiting for input,
			// IsFinished never turns true and the loop would not end.
			deflater.Finish();
			MemoryStream ms = new MemoryStream();
			byte[] buffer = new byte[4096];
			while (!deflater.IsFinished)
			{
				int count = deflater.Deflate(buffer);
				ms.Write(buffer, 0, count);
			}
			return ms.ToArray();
		}

		public static string GetFromResources(string resourceName)
		{
			// resourceName must be the full manifest name in this assembly. A name that is not
			// found gives a null stream, and the StreamReader constructor then throws
			// ArgumentNullException.
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			using (StreamReader reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}

		public static void EnsureSqlCeEngineVersion40(string connectionString, string logLineHeader, Action<string> logWriteAction, bool makePreupgradeFile = true)
		{
			// No SQL CE engine exists here: the SqlServerCe stand-in keeps its databases in its own
			// format, which has no older engine versions to upgrade from.
		}

		private static SQLCEVersion DetermineVersion(string filename)
		{
			// Gives the first member, SQLCE20, for any file name without reading the file.
			SQLCEVersion result = default(SQLCEVersion);
			return result;
		}
	}
}
