using System;
using System.Runtime.InteropServices;

namespace NHAStructures
{
    /// <summary>
    /// One entry of the patient directory of an NHA file: a fixed 96-byte record (21+31+31+9
    /// characters and the file offset of the patient's XML blob).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    [Serializable]
    public struct PatientSectionClientInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string PatientNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string FirstName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string LastName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string BirthDay;
        [MarshalAs(UnmanagedType.I4)]
        public int FileOffset;

        public static int Size
        {
            get { return Marshal.SizeOf(typeof(PatientSectionClientInfo)); }
        }
    }
}
