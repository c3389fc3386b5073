/*
 * Turns bytes, given directly or read from a file, into a struct of type T by copying them into
 * unmanaged memory and marshalling them back, then serializes that struct to JSON. Both ToJSON
 * overloads go through ReadStruct, which shows failures in a message box and returns default(T)
 * instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using log4net;

namespace PRIVEVEX.Noah.CommonUtil
{
    public static class LegacyFormatToJSON
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ReadStruct<T>(byte[] bytes)
        {
            T res = default(T);
            try
            {
                if (bytes == null || bytes.Length == 0)
                {
                    return default(T);
                }
                // Only the first Marshal.SizeOf(T) bytes are used; an array shorter than that
                // makes Array.Copy throw, so the error is shown and default(T) is returned.
                var length = Marshal.SizeOf(typeof(T));
                var pointer = Marshal.AllocHGlobal(length);
                var tempBytes = new byte[length];
                Array.Copy(bytes, tempBytes, tempBytes.Length);
                Marshal.Copy(tempBytes, 0, pointer, tempBytes.Length);
                res = (T)Marshal.PtrToStructure(pointer, typeof(T));
                Marshal.FreeHGlobal(pointer);
            }
            catch (Exception e)
            {
                Text.ErrorMessages.BoxShow(e.Message);
            }
            return res;
        }
         

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJSON<T>(byte[] legacyFormat)
        {
            return JSONOperator.ObjectToJSON(ReadStruct<T>(legacyFormat));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJSON<T>(string filePath)
        {
            return ToJSON<T>(FileOperator.ReadFileToBytes(filePath));
        }
    }
}
