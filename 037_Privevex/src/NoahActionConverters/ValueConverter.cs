/*
 * Converts numeric values between a scaled integer form and a decimal form, chosen by a type code
 * string. Codes "1052" to "1055" use a factor of 100, "1046" uses 10, and any other code leaves
 * the value unscaled. The helpers parse text with the invariant culture.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace NoahActionConverters
{
    internal class ValueConverter
    {

        /// <summary>
        /// 1234 with "1052" gives 12.34, and 57 with "1046" gives 5.7. Equals is called on
        /// valueType, so it must not be null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetFormat501ComplianceValue(int val, string valueType)
        {
            if (valueType.Equals("1052") || valueType.Equals("1053") || valueType.Equals("1054") || valueType.Equals("1055"))
            {
                return Math.Round(val / 100D, 2);
            }
            else if (valueType.Equals("1046"))
            {
                return Math.Round(val / 10d, 1);
            }
            else
            {
                return val;
            }
        }

        /// <summary>
        /// Reverses the 501 conversion; Convert.ToInt32 rounds ties to even, so 0.125 with "1052"
        /// gives 12, and values outside the int range throw OverflowException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetFormat500ComplianceValue(double val, string valueType)
        {
            if (valueType.Equals("1052") || valueType.Equals("1053") || valueType.Equals("1054") || valueType.Equals("1055"))
            {
                return Convert.ToInt32(val * 100);
            }
            else if (valueType.Equals("1046"))
            {
                return Convert.ToInt32(val * 10);
            }
            else
            {
                return Convert.ToInt32(val);
            }
        }

        /// <summary>
        /// A missing element or empty text yields 0 rather than null, while text that is not a
        /// number throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int? GetFormat500ComplianceValue(XElement elm, string valueType)
        {
            if (elm == null)
            {
                return 0;
            }

            var val = GetValueOrNull<double>(elm.Value);

            if (val == null)
            {
                return 0;
            }

            if (valueType.Equals("1052") || valueType.Equals("1053") || valueType.Equals("1054") || valueType.Equals("1055"))
            {
                return Convert.ToInt32(val * 100);
            }
            else if (valueType.Equals("1046"))
            {
                return Convert.ToInt32(val * 10);
            }
            else
            {
                return Convert.ToInt32(val);
            }
        }

        /// <summary>
        /// The invariant culture makes the dot the decimal separator whatever the machine's
        /// culture.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetDoubleValue(string valueStr)
        {
            return Double.Parse(valueStr, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only null or empty text gives null; any other text must convert to T, for example "2.5"
        /// to double, or ChangeType throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T? GetValueOrNull<T>(string valueAsString) where T : struct
        {
            if (string.IsNullOrEmpty(valueAsString)) return null;
            return (T)Convert.ChangeType(valueAsString, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads element.Value, and also returns null when the element itself is null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T? GetValueOrNull<T>(XElement element) where T : struct
        {

            if (element == null) return null;

            var val = element.Value;

            if (string.IsNullOrEmpty(val)) return null;

            return (T)Convert.ChangeType(val, typeof(T), CultureInfo.InvariantCulture);

        }
    }
}
