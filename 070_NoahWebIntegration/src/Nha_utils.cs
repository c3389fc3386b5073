/*
 * Converts between byte arrays and marshalled struct layouts by copying through a temporary block
 * of unmanaged memory sized by Marshal.SizeOf.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace NoahWebIntegration
{
    class Nha_utils
    {
        //raw deserialization from binary memory buffer rawdatas
        internal static Object RawDeserialize(byte[] rawdatas, Type anytype)
        {
            int rawsize = Marshal.SizeOf(anytype);
            // Example: for an 8-byte layout a 6-byte array returns null, while a 12-byte array
            // uses only its first 8 bytes.
            if (rawsize > rawdatas.Length)
                return null;

            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(rawdatas, 0, buffer, rawsize);
            Object retobj = Marshal.PtrToStructure(buffer, anytype);
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }

        internal static byte[] RawSerialize(Object anything)
        {
            int rawSize = Marshal.SizeOf(anything);
            IntPtr buffer = Marshal.AllocHGlobal(rawSize);
            // false skips freeing old contents, since the buffer was just allocated and holds
            // none.
            Marshal.StructureToPtr(anything, buffer, false);
            byte[] rawDatas = new byte[rawSize];
            Marshal.Copy(buffer, rawDatas, 0, rawSize);
            Marshal.FreeHGlobal(buffer);
            return rawDatas;
        }
    }
}
