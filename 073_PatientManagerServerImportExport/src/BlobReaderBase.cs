/*
 * Reads length-prefixed binary blocks from a file opened read-only, one block per call, at an
 * offset the caller supplies. Each block starts with a 32-bit total size and a 32-bit type word
 * whose top bit marks compressed data. Compressed blocks carry one more 32-bit word before the
 * payload, which goes to Compression.Decompress with the caller's password. Wrong-password
 * failures from the zip library surface as an ArgumentException carrying a resource key.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace PatientManagerServer.ImportExport {
  internal class BlobReaderBase : IDisposable {
    FileStream m_fs;
    BinaryReader m_rdr;

    internal BlobReaderBase(string filename) {
      m_fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
      m_rdr = new BinaryReader(m_fs);
    }

    internal void Close() {
      if (m_fs != null) m_fs.Close();
      if (m_rdr != null) m_rdr.Close();
    }

    #region IDisposable Members

    private bool _disposed;

    public void Dispose() {
      InternalDispose(true);
    }

    private void InternalDispose(bool disposing) {
      if (!_disposed) {
        if (disposing) {
          GC.SuppressFinalize(this);
          if (m_fs != null) { m_fs.Dispose(); m_fs = null; }
          if (m_rdr != null) { m_rdr.Dispose(); m_rdr = null; }
        }
        _disposed = true;
      }
    }

    #endregion

    internal byte[] ReadBlob(long offset, string password = null) {
      try {
        m_rdr.BaseStream.Position = offset;
        int size = m_rdr.ReadInt32();
        // The stored size counts the size word and the type word, so 8 is taken off: a stored size
        // of 20 leaves 12 bytes, or 8 payload bytes once a compressed block's extra word is read.
        int dataLen = size - 4 - 4;
        // Any stored size below 13 makes the block count as empty and returns null, whether or not
        // it is compressed; the stream is then left just after the size word.
        if (dataLen - 4 < 1) return null;
        byte[] data;
        if ((m_rdr.ReadUInt32() & 0x80000000) != 0) {
          // This word holds the uncompressed length; it is read only to step past it, since
          // Decompress does not take it.
          m_rdr.ReadInt32();
          data = m_rdr.ReadBytes(dataLen - 4);
          data = Compression.Decompress(data, password);
        } else {
          data = m_rdr.ReadBytes(dataLen);
        }
        return data;
      } catch (ZipException ex) {
        log4net.l.log.Error("ReadBlob: " + ex);
        // Both branches match library message text to map a wrong password (ZipCrypto or AES) to
        // a resource-keyed error; any other error is rethrown as it is.
        if (ex.Message == "Invalid password" || ex.Message == "Invalid password for AES") { throw new ArgumentException("ErrorMessagesRes:tbInvalidPasswordForDecryption"); }
        throw;
      } catch (Exception ex) {
        // Other failures, such as an EndOfStreamException when the offset or size points past the
        // end of the file, are logged and rethrown unchanged.
        log4net.l.log.Error("ReadBlob: " + ex);
        if (ex.Message == "Invalid password for AES") { throw new ArgumentException("ErrorMessagesRes:tbInvalidPasswordForDecryption"); }
        throw;
      }
    }

    /// <summary>
    /// Lets callers seek, or find where reading stopped, without going through ReadBlob.
    /// </summary>
    internal long Position {
      get { return m_rdr.BaseStream.Position; }
      set { m_rdr.BaseStream.Position = value; }
    }
  }
}
