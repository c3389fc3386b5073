using System;
using System.IO;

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
        /// As shown, the constructor does not open the file, so m_fs and m_rdr stay null.
        /// </summary>
        public NHA_Reader(string filename) {}

        public byte[] ReadBlob(int offset)
        {
            return null;
        }

        /// <summary>
        /// Static: reads client info from the caller's buffer at the given index without touching
        /// the file. As shown it returns null.
        /// </summary>
        public static PatientSectionClientInfo GetClientInfo(ref byte[] inp, int index)
        {
            return null;
        }

        public void Dispose()
        {
        }
    };
};
