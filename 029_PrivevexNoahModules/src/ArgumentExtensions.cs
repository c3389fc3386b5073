using System;
using System.Collections.Generic;
using System.Linq;

namespace Privevex.Noah.Modules
{
    internal static class ArgumentExtensions
    {
        /// <summary>
        /// Create the default value for this type. This can be handy if you need to create a T to compare to a T.
        /// </summary>
        public static T CreateDefault<T>()
        {
            // Gives null for reference types and zero for numeric value types.
            return default(T);
        }

        /// <summary>
        /// Ensures that the data is not null.
        /// </summary>
        public static void NotNull<T>(this T data, string argumentName)
            where T : class
        {
            // Compares the reference to null directly because T is constrained to class.
            if (data == null)
                throw new ArgumentNullException(argumentName, $"Value for '{argumentName}' cannot be null");
        }

        /// <summary>
        /// Checks whether the data is null or empty depending on the type. This is usually used for strings or generic container types (like
        /// List).
        /// </summary>
        public static bool IsNullOrEmpty<T>(T data)
        {
            // For value types this treats zero, or false, as empty, so an int of 0 counts as null
            // or empty.
            if (EqualityComparer<T>.Default.Equals(data, default(T)))
                return true;

            // Strings are handled before the IEnumerable check because a string is also a
            // character sequence; whitespace-only text counts as empty here.
            if (typeof(T) == typeof(string))
            {
                var value = data as string;
                return string.IsNullOrWhiteSpace(value);
            }

            var enumerable = data as System.Collections.IEnumerable;

            if (enumerable != null)
            {
                // Only the first element is pulled, so a lazy sequence is started but not fully
                // enumerated. An empty collection returns true.
                return !enumerable.Cast<object>().Any();
            }

            // Reached only for non-null values that are neither strings nor enumerables, so this
            // always returns false.
            return data == null;
        }

        /// <summary>
        /// Checks whether the data is null or the default value of its type.
        /// </summary>
        public static bool IsNull<T>(T data)
        {
            // This logic checks if data is null or default. This is used to check if data equals null OR is the default value for a double/float/int type.
            return EqualityComparer<T>.Default.Equals(data, default(T));
        }

        /// <summary>
        /// Ensures that the data value is within the designed range of values.
        /// </summary>
        /// <param name="minValue">The minimum value that data can be.</param>
        /// <param name="maxValue">The maximum value that data can be.</param>
        public static void ValidRange<T>(this T data, string argumentName, T minValue, T maxValue)
            where T : IComparable<T>
        {

            // We want this method to be inclusive that is why we have GreaterThanOrEqual and LessThanOrEqual.
            if (data.CompareTo(maxValue) <= 0 && data.CompareTo(minValue) >= 0)
                return;

            // Both bounds are inclusive: with min 1 and max 10, values 1 and 10 pass and 0 or 11
            // throw.
            var errorMessage = $"Value for '{argumentName}' ('{data}') is not within the expected range. MinValue: ('{minValue}') MaxValue: ('{maxValue}')";
            throw new ArgumentOutOfRangeException(argumentName, errorMessage);
        }

        /// <summary>
        /// Ensures that the data value is NOT greater then the maximum allowed value.
        /// </summary>
        /// <param name="maxValue">The maximum value that data can be.</param>
        public static void NotGreaterThan<T>(this T data, string argumentName, T maxValue)
            where T : IComparable<T>
        {
            // Equal to the maximum is allowed; with a max of 5, a value of 5 passes and 6 throws.
            if (data.CompareTo(maxValue) <= 0)
                return;

            var errorMessage = $"Value for '{argumentName}' (value='{data}') is not less than or equal to the maximum value of '{maxValue}'";
            throw new ArgumentOutOfRangeException(argumentName, errorMessage);
        }

        /// <summary>
        /// Ensures that the data value is NOT less then the minimum allowed value.
        /// </summary>
        /// <param name="minValue">The minimum value that data can be.</param>
        public static void NotLessThan<T>(this T data, string argumentName, T minValue)
            where T : IComparable<T>
        {
            // Equal to the minimum is allowed; with a min of 0, a value of 0 passes and -1 throws.
            if (data.CompareTo(minValue) >= 0)
                return;

            var errorMessage = $"Value for '{argumentName}' (value='{data}') is not greater than or equal to the minimum value of '{minValue}'";
            throw new ArgumentOutOfRangeException(argumentName, errorMessage);
        }
    }
}
