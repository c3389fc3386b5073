/*
 * Reads length-prefixed blobs, each possibly compressed, from a file opened read-only with shared
 * read access or from a byte array in memory. A blob at an offset starts with an 8-byte header,
 * which holds the marker and type as BlobWriterBase.WriteBlob lays them out. An Int32 payload
 * length, a Boolean compressed flag and the payload follow. Close and Dispose release the streams
 * and reader, after which Position and ReadBlob cannot be used.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace NoahWebIntegration
{
    internal class BlobReaderBase : System.IDisposable
    {
        FileStream m_fs = null;
        MemoryStream m_ms = null;
        BinaryReader m_rdr = null;

        private bool _disposed;

        internal BlobReaderBase(String filename)
        {
            m_fs = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            m_rdr = new BinaryReader(m_fs);
        }


        internal BlobReaderBase(byte[] data)
        {
            m_ms = new MemoryStream(data);
            m_rdr = new BinaryReader(m_ms);
        }

        /// <summary>
        /// Each field is set to null after it is closed, so a second call does nothing.
        /// </summary>
        internal void Close()
        {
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

            if (m_rdr != null)
            {
                m_rdr.Close();
                m_rdr = null;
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

        internal long Position
        {
            get { return m_rdr.BaseStream.Position; }
            set { m_rdr.BaseStream.Position = value; }
        }

        internal byte[] ReadBlob(long offset)
        {
            // Example: a blob at offset 100 has its length at 108, its flag at 112 and its payload
            // from 113. A compressed payload goes to Compression.Decompress, which throws unless
            // DetectCompressionMethod has already run.
            m_rdr.BaseStream.Position = offset;
            //skip "BLOB" + type
            m_rdr.ReadBytes(8);
            int read = m_rdr.ReadInt32();
            bool compressed = m_rdr.ReadBoolean();

            byte[] data = m_rdr.ReadBytes(read);
            
            if (compressed)
            {
                return Compression.Decompress(data);
            }

            return data;
        }
    }
}
