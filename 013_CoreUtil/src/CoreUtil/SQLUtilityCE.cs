/*
 * Converts between database cell values and C# values. The GetDataAs methods read a cell and treat
 * both null and DBNull.Value as missing, giving a default or a caller-supplied value. Otherwise
 * they cast or call Convert. The GetSQLData methods go the other way, turning null, or a date
 * outside MinSqlDate..MaxSqlDate, into DBNull.Value. GetSQLDataNotNull instead clamps a date into
 * that range.
 */
using System;
using NoahDataObjects;

namespace CoreUtil
{
    public class SQLUtilityCE
    {
        //Some sql datatypes have a smaller range than the c# types, so we need to
        //check if dates, for example, are within the supported range.
        //I put the values in a field because the values are hardcoded: we do not
        //need to compute them everytime there is a check.
        public static readonly DateTime MinSqlDate = new DateTime(1753, 1, 1);
        /// <summary>
        /// Subtracting one millisecond from the start of the last day of year 9999 gives the final
        /// millisecond of the day before. Any time during that last day therefore counts as above
        /// the range.
        /// </summary>
        public static readonly DateTime MaxSqlDate = new DateTime(9999, 12, 31).AddMilliseconds(-1);

        private static bool IsNull(object o)
        {
            // A C# null and DBNull.Value, which data readers return for SQL NULL, both count as
            // missing.
            return o == null || o == DBNull.Value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid GetDataAsGuid(object o)
        {
            // A value that is present must already be a boxed Guid. The cast does not parse text,
            // so a string cell throws InvalidCastException.
            return IsNull(o) ? Guid.Empty : (Guid)o;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetDataAsByteArray(object o)
        {
            // Any value that is present but not a byte[] throws InvalidCastException.
            return IsNull(o) ? null : (byte[])o;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static AppType GetAppDataType(object o)
        {
            // A missing cell becomes AppType.UnknowApp. Any other integer is cast to the enum
            // without checking, so numbers that have no named member pass through.
            return (AppType)GetDataAsInt(o, (int)AppType.UnknowApp);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDataAsString(object o)
        {
            return GetDataAsString(o, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid GetDataAsGUID(object o)
        {

            return GetDataAsGuid(o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid? GetDataAsNullableGUID(object o)
        {
            // Unlike GetDataAsGuid, a missing cell here stays distinguishable from a stored
            // Guid.Empty.
            return IsNull(o) ? (Guid?)null : (Guid)o;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDataAsString(object o, string df)
        {
            // Any value that is present goes through ToString, so numbers and dates come back as
            // text in the current culture's format.
            return IsNull(o) ? df : o.ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetDataAsInt(object o, int defaultValue)
        {
            // Convert.ToInt32 accepts other numeric types and numeric strings. A double is rounded
            // to the nearest even integer at .5, so 2.5 gives 2. A value beyond the Int32 range
            // throws OverflowException.
            return IsNull(o) ? defaultValue : Convert.ToInt32(o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetDataAsInt(object o)
        {
            return GetDataAsInt(o, 0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static short GetDataAsShort(object o, short defaultValue)
        {
            // Works like GetDataAsInt; a value outside -32768..32767 throws OverflowException.
            return IsNull(o) ? defaultValue : Convert.ToInt16(o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static short GetDataAsShort(object o)
        {
            return GetDataAsShort(o, 0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime GetDataAsDateTime(object o, DateTime defaultValue)
        {
            // A string cell is parsed using the current culture.
            return IsNull(o) ? defaultValue : Convert.ToDateTime(o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime GetDataAsDateTime(object o)
        {
            // A missing value gives DateTime.MinValue, year 1, which lies below MinSqlDate.
            return GetDataAsDateTime(o, DateTime.MinValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetDataAsBoolean(object o)
        {
            // Numbers convert as nonzero meaning true, so 2 gives true.
            return !IsNull(o) && Convert.ToBoolean(o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(byte[] bs)
        {
            // null becomes DBNull.Value, the value ADO.NET parameters use for SQL NULL.
            return bs == null ? DBNull.Value : (object)bs;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(string s)
        {
            return s == null ? DBNull.Value : (object)s;
        }

        /// <summary>
        /// DateTime.MinValue, the default returned by GetDataAsDateTime, lies below MinSqlDate. It
        /// is therefore written back as NULL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(DateTime dt)
        {
            // A date outside the SQL range is stored as no date.
            return dt < MinSqlDate || dt > MaxSqlDate ? DBNull.Value : (object)dt;
        }

        /// <summary>
        /// Always returns a boxed DateTime, so the column never receives NULL. For example,
        /// DateTime.MinValue becomes MinSqlDate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLDataNotNull(DateTime dt)
        {
            // A date outside the SQL range is moved to the nearest bound.
            return dt < MinSqlDate ? MinSqlDate : dt > MaxSqlDate ? MaxSqlDate : dt;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(int? i)
        {
            // Only a missing value becomes DBNull.Value; 0 is sent as 0.
            return i.HasValue ? (object)i.Value : DBNull.Value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(Guid? guid)
        {
            // Guid.Empty counts as a value and is sent as it is.
            return guid.HasValue ? (object)guid.Value : DBNull.Value;
        }
    }
}
