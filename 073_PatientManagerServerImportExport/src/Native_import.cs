/*
 * Declares the import choices, the section codes of two binary file layouts and the fixed-size
 * root-section structures, which are laid out sequentially with explicit sizes so they match a
 * byte layout.
 */
using System;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using log4net;
using log4net.Plugin;


namespace PatientManagerServer.ImportExport
{
    public enum NativeImportOptions
    {
        New = 0,
        Replace = 1,
        Merge = 2,
        Skip = 3
    }

    /// <summary>
    /// Section codes for the layout whose root section is RootSection.
    /// </summary>
    internal enum NHAFileSections
    {
        ROOTSECTION = 0x1,
        CLIENTDIRECTORY = 0x2,
        USERSECTION = 0x3,
        MICSSECTION = 0x4,
        CLIENTSECTION = 0x5
    }

    /// <summary>
    /// The same five sections as NHAFileSections, each code raised by 0x200, for the layout whose
    /// root section is RootxSection.
    /// </summary>
    internal enum NHAxFileSections
    {
        ROOTSECTION = 0x201,
        PATIENTDIRECTORY = 0x202,
        USERSECTION = 0x203,
        MICSSECTION = 0x204,
        PATIENTSECTION = 0x205
    }

    /// <summary>
    /// Three 4-byte integer offsets in declared order, 3 × 4 = 12 bytes, which equals the declared
    /// Size.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct RootSection
    {
        [MarshalAs(UnmanagedType.I4)]
        public int PatientDirectoryOffset;
        [MarshalAs(UnmanagedType.I4)]
        public int UserOffset;
        [MarshalAs(UnmanagedType.I4)]
        public int MicsOffset;
    }

    /// <summary>
    /// The root section of an NHAX file: the magic number, then the offsets of the patient
    /// directory, the users and the misc section (four 8-byte values in declared order).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct RootxSection
    {
        internal const long NHAXMagicNumber = 48057234596338056L;

        [MarshalAs(UnmanagedType.I8)]
        public long MagicNumber;
        [MarshalAs(UnmanagedType.I8)]
        public long PatientDirectoryOffset;
        [MarshalAs(UnmanagedType.I8)]
        public long UserOffset;
        [MarshalAs(UnmanagedType.I8)]
        public long MicsOffset;
    }
}
