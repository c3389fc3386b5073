/*
 * Compresses and decompresses blob payloads with SharpZipLib when that assembly can be loaded, and
 * otherwise passes the bytes through unchanged. The library check runs once per process, and its
 * result is cached in a static field that every call reads. Without a password, data goes through
 * a raw Deflater and Inflater. With a password, it is wrapped as a one-entry zip archive using
 * 256-bit AES and read back by joining every file entry.
 */
using System;
using System.IO;
using System.Reflection;

namespace PatientManagerServer.ImportExport {
  internal class Compression {
    internal enum ZipCompressionAssembly {
      NotInitialized = 0,
      None,
      Java,
      ICSharpLib,
      GZip
    }

    /// <summary>
    /// Starts at NotInitialized, the enum's zero value, and DetectCompressionMethod sets it once;
    /// in this class it only ever becomes None or ICSharpLib.
    /// </summary>
    private static ZipCompressionAssembly m_ZipType;

    internal static ZipCompressionAssembly ZipType {
      get {
        DetectCompressionMethod();
        return m_ZipType;
      }
    }

    internal static void DetectCompressionMethod() {
      if (m_ZipType != ZipCompressionAssembly.NotInitialized)
        return;
      try {
        // Set to None before the load is tried, so a failed load still marks detection as done and
        // is never retried.
        m_ZipType = ZipCompressionAssembly.None;
        if (AssemblyLoader("ICSharpCode.SharpZipLib") != null)
          m_ZipType = ZipCompressionAssembly.ICSharpLib;
      } catch (Exception ex) {
        log4net.l.log.Debug(ex);
      }
    }

    private static Assembly AssemblyLoader(string LoadedAssemblyName) {
      try {
        return Assembly.Load(LoadedAssemblyName);
      } catch (FileNotFoundException) { }
      return null;
    }

    internal static byte[] Compress(byte[] s, string password) {
      DetectCompressionMethod();
      switch (m_ZipType) {
        case ZipCompressionAssembly.ICSharpLib:
          if (String.IsNullOrEmpty(password))
            return CompressWithSharpZipLib(s);
          else {
            return CompressWithSharpZipLibWithPassword(s, password);
          }
        // With no library, the password is ignored and the input array itself is returned.
        default: return s;
      }
    }

    /// <summary>
    /// Returns the input as is when no library was detected; the password must match the one used for writing,
    /// since it selects the format.
    /// </summary>
    internal static byte[] Decompress(byte[] s, string password) {
      DetectCompressionMethod();
      switch (m_ZipType) {
        case ZipCompressionAssembly.ICSharpLib:
          if (String.IsNullOrEmpty(password))
            return DecompressWithSharpZipLib(s);
          else {
            return DecompressWithSharpZipLibWithPassword(s, password);
          }
      }
      return s;
    }

    private static byte[] DecompressWithSharpZipLib(byte[] s) {
      using (System.IO.MemoryStream outMemoryStream = new System.IO.MemoryStream()) {
        ICSharpCode.SharpZipLib.Zip.Compression.Inflater decInf = new
        ICSharpCode.SharpZipLib.Zip.Compression.Inflater();
        // Decompress the data
        decInf.SetInput(s);

        byte[] outBuf = new byte[1024];
        // The loop ends when the inflater finishes or a call yields no bytes, which it does when
        // it needs input it will never get; truncated data therefore ends with whatever output was
        // produced.
        while (!decInf.IsFinished) {
          int actual = decInf.Inflate(outBuf);
          outMemoryStream.Write(outBuf, 0, actual);
          if (actual == 0) break;
        }
        return outMemoryStream.ToArray();
      }
    }

    private static byte[] CompressWithSharpZipLib(byte[] s) {
      using (System.IO.MemoryStream outMemoryStream = new System.IO.MemoryStream()) {
        ICSharpCode.SharpZipLib.Zip.Compression.Deflater def = new
ICSharpCode.SharpZipLib.Zip.Compression.Deflater(ICSharpCode.SharpZipLib.Zip.Compression.Deflater.DEFAULT_COMPRESSION);
        // Do the compression;
        def.SetInput(s);
        // Finish has to come before Deflate so that the deflater flushes all its input and can
        // reach IsFinished; without it the loop would stop on a zero-byte call and the stream
        // would never be terminated.
        def.Finish();
        byte[] outBuf = new byte[1024];
        while (!def.IsFinished) {
          int actual = def.Deflate(outBuf);
          outMemoryStream.Write(outBuf, 0, actual);
          if (actual == 0) break;
        }
        return outMemoryStream.ToArray();
      }
    }

    private static byte[] DecompressWithSharpZipLibWithPassword(byte[] s, string password) {
      byte[] output = null;
      using (MemoryStream inputMemoryStream = new MemoryStream(s)) {
        ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(inputMemoryStream);
        zipFile.Password = password;
        using (MemoryStream outMemoryStream = new MemoryStream()) {
          // File entries are appended in archive order; archives from
          // CompressWithSharpZipLibWithPassword hold only the one "Data" entry. A wrong password
          // makes the library throw while entries are read, and ReadBlob maps that error.
          foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile) {
            if (entry.IsFile) {
              // extract data
              zipFile.GetInputStream(entry).CopyTo(outMemoryStream);
            }
          }
          output = outMemoryStream.ToArray();
        }
      }

      return output;
    }

    private static byte[] CompressWithSharpZipLibWithPassword(byte[] s, string password) {
      using (System.IO.MemoryStream outMemoryStream = new System.IO.MemoryStream()) {
        ICSharpCode.SharpZipLib.Zip.ZipOutputStream zOutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(outMemoryStream);
        zOutputStream.Password = password;
        // Level 9 is maximum deflate compression; the AESKeySize of 256 on the entry below selects
        // AES encryption for the password.
        zOutputStream.SetLevel(9);

        ICSharpCode.SharpZipLib.Zip.ZipEntry dataEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry("Data") {
          DateTime = DateTime.Now,
          AESKeySize = 256
        };
        zOutputStream.PutNextEntry(dataEntry);

        zOutputStream.Write(s, 0, s.Length);
        zOutputStream.CloseEntry();
        // Close finishes the archive by writing the zip central directory, and turning
        // IsStreamOwner off keeps it from closing outMemoryStream, which the using block disposes.
        zOutputStream.IsStreamOwner = false;
        zOutputStream.Close();

        outMemoryStream.Position = 0;
        return outMemoryStream.ToArray();
      }
    }
  }
}
