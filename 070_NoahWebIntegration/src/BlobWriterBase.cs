/*
 * Writes blobs in the layout that BlobReaderBase.ReadBlob reads: a 4-byte marker, a UInt32 type,
 * an Int32 payload length, a Boolean compressed flag, then the payload. Output goes to a newly
 * created file or to a growable memory stream. Position and Writer let callers seek and write raw
 * fields between blobs.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace NoahWebIntegration
{
    internal class BlobWriterBase : System.IDisposable
    {
        FileStream m_fs = null;
        MemoryStream m_ms = null;
        BinaryWriter m_wrt = null;

        private bool _disposed;

        internal BlobWriterBase(String filename)
        {
            // CreateNew throws IOException if the file already exists, so an existing file is
            // never overwritten.
            m_fs = new FileStream(filename, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
            m_wrt = new BinaryWriter(m_fs);
        }

        internal BlobWriterBase()
        {
            m_ms = new MemoryStream(65536);
            m_wrt = new BinaryWriter(m_ms);
        }

        internal long Position
        {
            // After Close the getter reports 0 and the setter is ignored.
            get { return m_wrt != null ? m_wrt.BaseStream.Position : 0; }
            set { if (m_wrt != null) m_wrt.BaseStream.Position = value; }
        }

        internal void Close()
        {
            if (m_wrt != null)
            {
                m_wrt.Close();
                m_wrt = null;

            }
            if (m_fs != null)
            {
                m_fs.Close();
                m_fs = null;
            }
            if (m_ms != null)
            {
                m_ms.Close();
                m_ms = null;
            }
        }

        public void Dispose()
        {
	        InternalDispose(true);
	        System.GC.SuppressFinalize(this);
        }

        private void InternalDispose(bool disposing)
        {
	        if (!_disposed)
	        {
                Close();
                _disposed = true;
	        }
        }

        /// <summary>
        /// The flag is only recorded, so the caller must compress the data beforehand. Example: 10
        /// bytes written at position 0 return 0 and leave the position at 23, which is 13 header
        /// bytes plus the payload.
        /// </summary>
        internal long WriteBlob(byte[] data, uint type, bool compressed)
        {
            long blobOffset = m_wrt.BaseStream.Position;


            m_wrt.Write(new Byte[] { 0x42, 0x4C, 0x4F, 0x42 }); //BLOB
            m_wrt.Write(type);
            m_wrt.Write(data.Length);
            m_wrt.Write(compressed);
            m_wrt.Write(data);

            return blobOffset;
        }

        public BinaryWriter Writer
        {
            get { return m_wrt; }
        }
    }
}
