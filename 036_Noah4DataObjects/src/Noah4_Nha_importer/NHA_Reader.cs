using System;
using System.IO;
using System.Runtime.InteropServices;

#pragma warning disable 219

using NoahSystemCS_SharedLib;

using CommonUtil;
using NHAStructures;

namespace Noah4_Nha_importer
{
    /// <summary>
    /// Summary description for NHA_Reader.
    /// </summary>
    public class NHA_Reader : IDisposable
    {
        /// <summary>
        /// The NOAH rootsection information for this file
        /// </summary>
        public RootSection rootsection;

        private FileStream m_fs;
        private BinaryReader m_rdr;

        /// <summary>
        /// Opens the file and reads its root section, the blob at offset 0.
        /// </summary>
        public NHA_Reader(string filename)
        {
            m_fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            m_rdr = new BinaryReader(m_fs);
            byte[] data = ReadBlob(0);
            if (data == null || data.Length < Marshal.SizeOf(typeof(RootSection)))
            {
                Dispose();
                throw new InvalidDataException("Not an NHA file: " + filename);
            }
            rootsection = (RootSection)RawDeserialize(data, typeof(RootSection));
        }

        /// <summary>
        /// Reads the block at the offset: int total length (counting itself), uint type (high bit:
        /// compressed, then an int uncompressed length), then the data. Null when the block holds
        /// no data.
        /// </summary>
        public byte[] ReadBlob(int offset)
        {
            m_rdr.BaseStream.Position = offset;
            int size = m_rdr.ReadInt32();
            int dataLen = size - 4 - 4;
            if (dataLen < 1)
                return null;
            if ((m_rdr.ReadUInt32() & 0x80000000) != 0)
            {
                m_rdr.ReadInt32();
                return Compression.Decompress(m_rdr.ReadBytes(dataLen - 4));
            }
            return m_rdr.ReadBytes(dataLen);
        }

        /// <summary>
        /// Static: reads the index-th record of a patient directory blob, without touching the file.
        /// </summary>
        public static PatientSectionClientInfo GetClientInfo(ref byte[] inp, int index)
        {
            byte[] record = new byte[PatientSectionClientInfo.Size];
            Array.Copy(inp, index * PatientSectionClientInfo.Size, record, 0, record.Length);
            return (PatientSectionClientInfo)RawDeserialize(record, typeof(PatientSectionClientInfo));
        }

        internal static object RawDeserialize(byte[] rawdatas, Type anytype)
        {
            int rawsize = Marshal.SizeOf(anytype);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(rawdatas, 0, buffer, rawsize);
                return Marshal.PtrToStructure(buffer, anytype);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public void Dispose()
        {
            if (m_rdr != null)
            {
                m_rdr.Close();
                m_rdr = null;
            }
            if (m_fs != null)
            {
                m_fs.Dispose();
                m_fs = null;
            }
        }
    };
};
