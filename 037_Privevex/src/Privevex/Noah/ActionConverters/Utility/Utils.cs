/*
 * Helpers for data-format codes and for mapping raw numbers or strings to enum values. Format
 * codes group by hundreds, so IsOfDataFormat and TruncDataFormatCode treat the last two digits as
 * a version within a family. The enum helpers check Enum.IsDefined before converting and differ in
 * how they report a miss.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using log4net;

namespace Privevex.Noah.ActionConverters.Utility
{
    public static class Utils
    {
        /// <summary>Measurement parameter states; Undefined is the value of a field with no data.</summary>
        public enum eMeasParaf : short
        {
            Undefined = Definitions.NOT_AVAILABLE_INT16
        }

        /// <summary>Evaluates whether the datatype is of the specified dataformat version (0,100,200,300,400,500,...)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsOfDataFormat(this Int16 datatype, Int16 dt)
        {
            // e.g. 137 is of format 100 (100..199) but not of 200. The sum is done in int, so dt +
            // 99 cannot wrap.
            return datatype >= dt && datatype <= dt + 99;
        }

        /// <summary>Truncates the versioning part of a datatype to the next 100</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Int16 TruncDataFormatCode(Int16 dt)
        {
            // Floor rather than truncation toward zero: 250 gives 200, but -150 gives -200.
            return Convert.ToInt16(Math.Floor((double) dt/100)*100);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean TryParseEnum<TEnum>(this Int32 enumValue, out TEnum retVal)
        {
            retVal = default(TEnum);
            // The boxed Int32 must match TEnum's underlying type, or Enum.IsDefined throws an
            // ArgumentException rather than returning false.
            var success = Enum.IsDefined(typeof (TEnum), enumValue);
            if (success)
                retVal = (TEnum) Enum.ToObject(typeof (TEnum), enumValue);
            return success;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TEnum TryParseEnumWithDefault<TEnum>(this Int16 enumValue, TEnum defVal, ref List<String> errors,
            Int16? defaultValueIfError = null)
        {
            // Here the boxed Int16 must match TEnum's underlying type, as with eMeasParaf.
            if (Enum.IsDefined(typeof (TEnum), enumValue))
                return (TEnum) Enum.ToObject(typeof (TEnum), enumValue);
            // 0 and -32767 count as no value and return defVal silently. Any other undefined value
            // returns defaultValueIfError when one is given, with no message recorded. Otherwise
            // the message is added to errors when the list is non-null, and defVal is returned;
            // e.g. undefined 7 with no default adds one message.
            if (enumValue != 0 && enumValue != Definitions.NOT_AVAILABLE_INT16)
            {
                var m = String.Format(10056.GetString(), typeof (TEnum).ToString(), enumValue);
                if (defaultValueIfError != null)
                    return (TEnum) Enum.ToObject(typeof (TEnum), (Int16) defaultValueIfError);
                if (errors != null)
                    errors.Add(m);
            }
            return defVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean Try2Parse<T>(this Enum theEnum, string valueToParse, out T returnValue)
        {
            returnValue = default(T);
            if (String.IsNullOrWhiteSpace(valueToParse))
                return false;
            var enumType = typeof(T);
            // For a Nullable<TEnum>, the underlying enum type is used for both the check and the
            // conversion.
            if (enumType.IsGenericType && enumType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                var nullableConverter = new NullableConverter(typeof(T));
                enumType = nullableConverter.UnderlyingType;
            }
            // A string passed to IsDefined must match a member name exactly, so numeric strings or
            // names in other casing return false.
            if (Enum.IsDefined(enumType, valueToParse))
            {
                var enumConverter = TypeDescriptor.GetConverter(enumType);
                if (enumConverter != null)
                {
                    returnValue = (T)enumConverter.ConvertFromString(valueToParse);
                    return true;
                }
            }
            return false;
        }
    }
}
