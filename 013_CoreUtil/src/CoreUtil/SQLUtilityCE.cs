using System;
using NoahDataObjects;

namespace CoreUtil
{
    /// <summary>
    /// Converters between values read from or written to the database and program types.
    /// </summary>
    public class SQLUtilityCE
    {
        //Some sql datatypes have a smaller range than the c# types, so we need to
        //check if dates, for example, are within the supported range.
        //I put the values in a field because the values are hardcoded: we do not
        //need to compute them everytime there is a check.
        public static readonly DateTime MinSqlDate = new DateTime(1753, 1, 1);
        /// <summary>
        /// The upper bound sits one millisecond before midnight ending 9999-12-31, so a value on
        /// the last day with a time of day still passes a range check against it.
        /// </summary>
        public static readonly DateTime MaxSqlDate = new DateTime(9999, 12, 31).AddMilliseconds(-1);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid GetDataAsGuid(object o)
        {

            // new Guid() is Guid.Empty, all zero.
            return new Guid();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetDataAsByteArray(object o)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static AppType GetAppDataType(object o)
        {
            // Returns the default value of AppType for any input.
            return new AppType();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDataAsString(object o)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid GetDataAsGUID(object o)
        {

            return new Guid();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Guid? GetDataAsNullableGUID(object o)
        {
            // Null for every input, so callers must handle a missing GUID.
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetDataAsString(object o, string df)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetDataAsInt(object o, int defaultValue)
        {
            // Returns 0 regardless of defaultValue.
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetDataAsInt(object o)
        {
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static short GetDataAsShort(object o, short defaultValue)
        {
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static short GetDataAsShort(object o)
        {
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime GetDataAsDateTime(object o, DateTime defaultValue)
        {
            // new DateTime() is DateTime.MinValue, year 1, which lies below MinSqlDate.
            return new DateTime();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime GetDataAsDateTime(object o)
        {
            // Same default, DateTime.MinValue, outside the SQL range.
            return new DateTime();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetDataAsBoolean(object o)
        {
            // Returns true for every input, null included.
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(byte[] bs)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(string s)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(DateTime dt)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLDataNotNull(DateTime dt)
        {
            // Returns null even though the name suggests a non-null result.
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(int? i)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object GetSQLData(Guid? guid)
        {
            return null;
        }
    }
}
