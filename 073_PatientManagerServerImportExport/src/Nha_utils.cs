/*
 * Converts between byte arrays and marshalled structures such as PatientSectionClientInfo by
 * copying through unmanaged memory allocated and freed within each call.
 */
using System;
using System.Runtime.InteropServices;

namespace PatientManagerServer.ImportExport {
  class Nha_utils {
    internal static object RawDeserialize(byte[] rawdatas, Type anytype) {
      int rawsize = Marshal.SizeOf(anytype);
      // Null or too-short input returns null rather than throwing; extra bytes are ignored, so 100
      // bytes for a 96-byte type use only the first 96.
      if (rawdatas == null || rawsize > rawdatas.Length) return null;
      IntPtr buffer = Marshal.AllocHGlobal(rawsize);
      Marshal.Copy(rawdatas, 0, buffer, rawsize);
      object retobj = Marshal.PtrToStructure(buffer, anytype);
      Marshal.FreeHGlobal(buffer);
      return retobj;
    }

    internal static byte[] RawSerialize(object anything) {
      int rawSize = Marshal.SizeOf(anything);
      IntPtr buffer = Marshal.AllocHGlobal(rawSize);
      // false because the buffer was just allocated and holds no earlier structure whose contents
      // would need freeing.
      Marshal.StructureToPtr(anything, buffer, false);
      byte[] rawDatas = new byte[rawSize];
      Marshal.Copy(buffer, rawDatas, 0, rawSize);
      Marshal.FreeHGlobal(buffer);
      return rawDatas;
    }
  }
}
