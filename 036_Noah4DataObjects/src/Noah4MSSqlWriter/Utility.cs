/*
 * Converts values in both directions between .NET types and database parameters, and compresses
 * byte arrays. The GetDataForSql overloads turn empty or out-of-range input into DBNull. The
 * GetDataForSqlNotNull overloads turn it into a non-null placeholder instead. The GetDataAs
 * helpers read database values back, giving a default for null or DBNull and converting with the
 * invariant culture. Compress and Decompress pass arrays through SharpZipLib's Deflater and
 * Inflater into a MemoryStream, 1024 bytes at a time, and MsSqlConnectionParam holds connection
 * settings as plain strings.
 */
using System;
using System.Windows.Forms;
using Noah4SqlCEReader;
using Privevex.Utility;
using System.Runtime.InteropServices;

namespace Noah4MSSqlWriter
{
	class Utility
	{
		#region MSSqlToSQlCE
		/// <summary>
		/// Null and "" both become DBNull, so an empty string never reaches a column through this
		/// overload.
		/// </summary>
		internal static object GetDataForSql(string s)
		{
			if (string.IsNullOrEmpty(s))
				return DBNull.Value;
			return s;
		}

		internal static object GetDataForSqlNotNull(string s)
		{
			// Only null is replaced; an empty string passes through unchanged.
			return s ?? "";
		}
		internal static object GetDataForSql(Byte[] o)
		{
			// A zero-length array is treated the same as null.
			if (o == null || o.Length == 0)
				return DBNull.Value;
			return o;
		}

		internal static object GetDataForSqlNotNull(Byte[] o)
		{
			return o ?? new byte[0];
		}
		internal static object ToSqlDateTime(DateTime dt)
		{
			if (!IsValidSqlDateTime(dt))
				return DBNull.Value;
			return dt;
		}

		/// <summary>
		/// Both bounds are inclusive and 1753-01-01 is the earliest SQL Server datetime;
		/// DateTime.MinValue (0001-01-01) fails, and so does 9999-12-13 because the upper bound is
		/// 9999-12-12.
		/// </summary>
		internal static bool IsValidSqlDateTime(DateTime dt)
		{
			return dt >= new DateTime(1753, 1, 1) && dt <= new DateTime(9999, 12, 12);
		}
		internal static object GetDataForSql(DateTime o)
		{
			return ToSqlDateTime(o);
		}

		internal static object GetDataForSqlNotNull(DateTime o)
		{
			// An out-of-range value is clamped to the lower bound, for example DateTime.MinValue
			// becomes 1753-01-01, rather than to the nearer bound.
			if (!IsValidSqlDateTime(o))
				return new DateTime(1753, 1, 1);
			return o;
		}
		#endregion MSSqlToSQlCE

		#region GuidToSqlCE
		internal static object GetDataForSql(Guid guid)
		{
			// Guid.Empty is treated as no value.
			if (guid == Guid.Empty)
				return DBNull.Value;
			return guid;
		}

		internal static Guid GetDataAsGuid(object o)
		{
			if (o == null || o is DBNull)
				return Guid.Empty;
			// A boxed Guid is unboxed; anything else is formatted as text and parsed, and new Guid
			// throws FormatException when that text is not in a GUID format.
			return o is Guid ? (Guid)o : new Guid(o.ToString());
		}
		#endregion GuidToSqlCE

		#region RetrieveTypeToSQlCE

		internal static byte[] GetDataAsByteArray(Object o)
		{
			// The as cast gives null for DBNull and for any value that is not a byte array.
			return o as byte[];
		}

		internal static string GetDataAsString(Object o)
		{
			return GetDataAsString(o, null);
		}
		internal static string GetDataAsString(Object o, string df)
		{
			if (o == null || o is DBNull)
				return df;
			// The invariant culture keeps the text the same on any locale, so 1.5 gives "1.5" and
			// never "1,5".
			return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static int GetDataAsInt(Object o, int defaultValue)
		{
			if (o == null || o is DBNull)
				return defaultValue;
			// Convert.ToInt32 rounds a double or decimal to the nearest even number (2.5 gives 2),
			// parses strings, and throws OverflowException outside the Int32 range.
			return Convert.ToInt32(o, System.Globalization.CultureInfo.InvariantCulture);
		}
		internal static int GetDataAsInt(Object o)
		{
			return GetDataAsInt(o, 0);
		}

		internal static short GetDataAsShort(Object o, short defaultValue)
		{
			if (o == null || o is DBNull)
				return defaultValue;
			// Values outside -32768..32767 throw OverflowException instead of being truncated.
			return Convert.ToInt16(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static short GetDataAsShort(Object o)
		{
			return GetDataAsShort(o, 0);
		}

		internal static DateTime GetDataAsDateTime(Object o, DateTime defaultValue)
		{
			if (o == null || o is DBNull)
				return defaultValue;
			return Convert.ToDateTime(o, System.Globalization.CultureInfo.InvariantCulture);
		}
		internal static DateTime GetDataAsDateTime(Object o)
		{
			// DateTime.MinValue marks a missing date; it fails IsValidSqlDateTime, so
			// ToSqlDateTime turns it back into DBNull.
			return GetDataAsDateTime(o, DateTime.MinValue);
		}

		internal static DateTime GetAccessDataAsDateTime(Object o, DateTime defaultValue)
		{
			// Access keeps a date as days since 1899-12-30 (an OLE date); that day itself means no date.
			if (o == null || o is DBNull)
				return defaultValue;
			// A double is read as an OLE date, so 2.0 becomes 1900-01-01; any other type goes
			// through Convert.
			DateTime dt = o is double ? DateTime.FromOADate((double)o) : Convert.ToDateTime(o, System.Globalization.CultureInfo.InvariantCulture);
			// Only the date part is compared, so 0.5 (noon on 1899-12-30) also returns the
			// default.
			return dt.Date == new DateTime(1899, 12, 30) ? defaultValue : dt;
		}

		internal static DateTime GetAccessDataAsDateTime(Object o)
		{
			return GetAccessDataAsDateTime(o, DateTime.MinValue);
		}
		internal static bool GetDataAsBoolean(Object o)
		{
			if (o == null || o is DBNull)
				return false;
			return Convert.ToBoolean(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		#endregion RetrieveTypeToSQlCE

		#region GetIdentity
		/// <summary>
		/// The identity value as Int32, 0 for none.
		/// </summary>
		internal static int GetIdentity(object o)
		{
			// The value SELECT @@IDENTITY gave (a decimal), 0 for none.
			return GetDataAsInt(o, new Int32());
		}
		#endregion GetIdentity

		#region Compress and Decompress

		/// <summary>
		/// Reads data in the format CompressWithSharpZipLib writes, since both use the Inflater and
		/// Deflater default header setting.
		/// </summary>
		private static Byte[] DecompressWithSharpZipLib(Byte[] s)
		{
			using (System.IO.MemoryStream outMemoryStream = new System.IO.MemoryStream())
			{
				ICSharpCode.SharpZipLib.Zip.Compression.Inflater decInf = new ICSharpCode.SharpZipLib.Zip.Compression.Inflater();
				decInf.SetInput(s);
				byte[] outBuf = new byte[1024];
				// Inflate returning 0 means no more input or a dictionary is needed; the break
				// stops truncated input from looping forever, and whatever was inflated so far is
				// returned.
				while (!decInf.IsFinished)
				{
					int actual = decInf.Inflate(outBuf);
					outMemoryStream.Write(outBuf, 0, actual);
					if (actual == 0)
						break;
				}
				return outMemoryStream.ToArray();
			}
		}
		internal static Byte[] Decompress(Byte[] s)
		{
			Byte[] b_al;

			Byte[] b = Noah4MSSqlWriter.Utility.DecompressWithSharpZipLib(s);
			b_al = (Byte[])b;
			
			return b_al;
		}

		private static Byte[] CompressWithSharpZipLib(Byte[] s)
		{
			using (System.IO.MemoryStream outMemoryStream = new System.IO.MemoryStream())
			{
				ICSharpCode.SharpZipLib.Zip.Compression.Deflater def = new ICSharpCode.SharpZipLib.Zip.Compression.Deflater(ICSharpCode.SharpZipLib.Zip.Compression.Deflater.DEFAULT_COMPRESSION);
				def.SetInput(s);
				// Finish marks the end of input so the Deflater writes its last block and sets
				// IsFinished; the zero-output break ends the loop otherwise.
				def.Finish();
				byte[] outBuf = new byte[1024];
				while (!def.IsFinished)
				{
					int actual = def.Deflate(outBuf);
					outMemoryStream.Write(outBuf, 0, actual);
					if (actual == 0)
						break;
				}
				return outMemoryStream.ToArray();
			}
		}
        internal static Byte[] Compress(Byte[] s)
        {
            Byte[] b_al;

            Byte[] b = Noah4MSSqlWriter.Utility.CompressWithSharpZipLib(s);
            b_al = (Byte[])b;

            return b_al;
        }
        #endregion Compress and Decompress
    }

	#region MsSqlConnectionParam
	/// <summary>
	/// Every setting, numeric ones such as CommandTimeoutStd and CompressBlobAt included, is kept
	/// as unparsed text and starts as an empty string.
	/// </summary>
	public class MsSqlConnectionParam
	{
		private string _DatabaseName = string.Empty;
		private string _InstanceName = string.Empty;
		private string _ServerName = string.Empty;
		private string _CommandTimeoutStd = string.Empty;

		private string _ConnectRetryCount = string.Empty;
		private string _ConnectRetryInterval = string.Empty;
		private string _CompressBlobAt = string.Empty;
		private string _ConnectionString = string.Empty;
		private string _ConnectionStringWithoutPassword = string.Empty;
		private string _UserID = string.Empty;
		private string _Password = string.Empty;

		public string DatabaseName
		{
			get
			{
				return _DatabaseName;
			}
			set
			{
				_DatabaseName = value;
			}
		}

		public string InstanceName
		{
			get
			{
				return _InstanceName;
			}
			set
			{
				_InstanceName = value;
			}
		}

		public string ServerName
		{
			get
			{
				return _ServerName;
			}
			set
			{
				_ServerName = value;
			}
		}

		public string CommandTimeoutStd
		{
			get
			{
				return _CommandTimeoutStd;
			}
			set
			{
				_CommandTimeoutStd = value;
			}
		}

		public string ConnectRetryCount
		{
			get
			{
				return _ConnectRetryCount;
			}

			set
			{
				_ConnectRetryCount = value;
			}
		}

		public string ConnectRetryInterval
		{
			get
			{
				return _ConnectRetryInterval;
			}

			set
			{
				_ConnectRetryInterval = value;
			}
		}

		public string CompressBlobAt
		{
			get
			{
				return _CompressBlobAt;
			}

			set
			{
				_CompressBlobAt = value;
			}
		}

		public string ConnectionString
		{
			get
			{
				return _ConnectionString;
			}

			set
			{
				_ConnectionString = value;
			}
		}

		public string ConnectionStringWithoutPassword
		{
			get
			{
				return _ConnectionStringWithoutPassword;
			}

			set
			{
				_ConnectionStringWithoutPassword = value;
			}
		}

		/// <summary>
		/// Stored in _UserID.
		/// </summary>
		public string User
		{
			get
			{
				return _UserID;
			}
			set
			{
				_UserID = value;
			}
		}

		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				_Password = value;
			}
		}
	}
	#endregion MsSqlConnectionParam

	#region ResourceUtility
	class ResourceUtility
	{
		internal static String GetFromResources(String resourceName)
		{
			return null;
		}
	}
	#endregion ResourceUtility
}
