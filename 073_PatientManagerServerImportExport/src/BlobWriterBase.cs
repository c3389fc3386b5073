/*
 * Writes the blocks that BlobReaderBase reads, into a file that is created or truncated when
 * opened. Each WriteBlob call appends a size word and the type word, then the uncompressed length
 * for compressed data, then the payload.
 */
using System;
using System.IO;

namespace PatientManagerServer.ImportExport {
  internal class BlobWriterBase : IDisposable {
    FileStream m_fs;
    BinaryWriter m_wrt;

    internal BlobWriterBase(string filename) {
      m_fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
      m_wrt = new BinaryWriter(m_fs);
    }

    internal long Position {
      get { return m_wrt.BaseStream.Position; }
      set { m_wrt.BaseStream.Position = value; }
    }

    internal void Close() {
      if (m_fs != null) m_fs.Close();
      if (m_wrt != null) m_wrt.Close();
    }

    #region IDisposable Members

    bool _disposed;

    public void Dispose() {
      InternalDispose(true);
    }

    void InternalDispose(bool disposing) {
      if (!_disposed) {
        if (disposing) {
          GC.SuppressFinalize(this);
          if (m_fs != null) { m_fs.Dispose(); m_fs = null; }
          if (m_wrt != null) { m_wrt.Dispose(); m_wrt = null; }
        }
        _disposed = true;
      }
    }
    #endregion

    internal long WriteBlob(byte[] data, uint type, bool compressed, string password = null) {
      try {
        if (compressed) {
          int uncompressedLength = data.Length;
          data = Compression.Compress(data, password);
          // The top bit is what sends ReadBlob down its decompress path, so a type value that
          // already uses this bit would be read back as compressed even when written uncompressed.
          type |= 0x80000000;
          // The size covers the payload plus the size, type and length words: 100 compressed bytes
          // store 112, and the reader takes off 8 and then 4, which leaves 100.
          int blocklen = data.Length + sizeof(int) + sizeof(int) + sizeof(int);
          m_wrt.Write(blocklen);
          m_wrt.Write(type);
          m_wrt.Write(uncompressedLength);
        } else {
          // Two header words here: 100 bytes store 108, and the reader takes off 8, which leaves
          // exactly 100.
          int blocklen = data.Length + sizeof(int) + sizeof(int);
          m_wrt.Write(blocklen);
          m_wrt.Write(type);
        }
        m_wrt.Write(data);
      } catch (Exception ex) {
        log4net.l.log.Error("WriteBlob: " + ex);
        throw;
      }
      // The returned position is the end of this block, which is where the next block starts.
      // Errors are logged and rethrown, so a failed write returns no position.
      return m_wrt.BaseStream.Position;
    }
  }
}
