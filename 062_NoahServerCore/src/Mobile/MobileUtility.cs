/*
 * Conversion helpers for the mobile layer. They build and parse invariant UTC date strings, put a
 * placeholder in place of empty text, copy byte arrays, and map nullable values to and from the
 * int and short codes used on the server side.
 */
using CoreUtil.Server;
using NoahDataObjects;
using System;

namespace NoahServerCore.Mobile
{
    static class MobileUtility
    {
        /// <summary>
        /// Null or empty text becomes ApplicationStringResource.NODATA_AVIABLE; anything else is
        /// returned as is.
        /// </summary>
        internal static string HandleEmptyValue(string src)
        {
            if (string.IsNullOrEmpty(src) == false)
            {
                return src;
            }
            else
            {
                return ApplicationStringResource.NODATA_AVIABLE;
            }
        }
        /// <summary>
        /// Parses with the invariant culture. Null, empty or malformed input falls back to the
        /// current local time instead of throwing. A string ending in Z comes back converted to
        /// local time.
        /// </summary>
        internal static DateTime NoahMobileParse2DateTime(string s)
        {
            try
            {
                return DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex1)
            {
                return DateTime.Now;
            }
        }
        /// <summary>
        /// Converts to UTC first, and a value of Unspecified kind is treated as local. The result
        /// has millisecond precision and a literal Z.
        /// </summary>
        internal static string NoahMobileDateTime2String(DateTime d)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fffZ}", d.ToUniversalTime());
        }
        /// <summary>
        /// Only null maps to null. An empty or malformed string still becomes the current time.
        /// </summary>
        internal static DateTime? NoahMobileParse2DateTimeNullable(string s)
        {
            if (s == null)
                return null;
            return NoahMobileParse2DateTime(s);
        }
        /// <summary>
        /// Copies each element into a new array of the same length; null stays null.
        /// </summary>
        internal static byte[] CopyBytes(byte[] Src)
        {
            if (Src != null)
            {
                byte[] Digest = new byte[Src.Length];
                for (int i = 0; Src.Length > i; ++i)
                {
                    Digest[i] = Src[i];
                }
                return Digest;
            }
            return null;
        }
        internal static int ToInt(int? field)
        {
            return field.GetValueOrDefault(0);
        }
        /// <summary>
        /// true maps to CurrentlyActive, false to NotCurrentlyActive, and null to InitialState.
        /// </summary>
        internal static short ToShortActivePatient(bool? field)
        {
            if (field == true)
            {
                return (short)ConvertDataTypes.PatientActiveState.Enum.CurrentlyActive;
            }
            else if (field == false)
            {
                return (short)ConvertDataTypes.PatientActiveState.Enum.NotCurrentlyActive;
            }
            else
            {
                return (short)ConvertDataTypes.PatientActiveState.Enum.InitialState;
            }
        }
        /// <summary>
        /// Zero becomes null, so ToInt(ToNullableInt(0)) gives 0 back and 5 round-trips as 5.
        /// </summary>
        internal static int? ToNullableInt(int value)
        {
            if (value == 0)
                return null;
            return value;
        }
        /// <summary>
        /// -1 means true and 0 means false; any other value, such as 1, gives null.
        /// </summary>
        internal static bool? ToNullableBool(short value)
        {
            if (value == -1)
            {
                return true;
            }
            else if (value == 0)
            {
                return false;
            }
            else
            {
                return null;
            }
        }
        
        internal static short ToShort(short? field)
        {
            return field.GetValueOrDefault(0);
        }
    }
}
