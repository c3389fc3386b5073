/*
 * Wraps byte-array compression behind a one-time probe for the SharpZipLib assembly. Compress and
 * Decompress each call DetectCompressionMethod first, which stores its result in the shared static
 * m_ZipType, so the probe runs only while that field is still NotInitialized. When the library
 * loads, data passes through a Deflater or Inflater in 1024-byte chunks gathered into a
 * MemoryStream.
 */
using System;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace Noah4_Nha_importer
{
    public class Compression
    {
        #region Static Constructor Code
        /// <summary>
        /// Runs once, before the first use of any Compression member, so the resolve handler is
        /// attached a single time per application domain.
        /// </summary>
        static Compression()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => AssemblyLoader(args.Name);
        }
        #endregion Static Constructor Code

        #region Zip Compression Assembly Methods

        #region Properties
        /// <summary>
        /// Starts as NotInitialized because that is the enum's zero value, the default for a static
        /// field; DetectCompressionMethod relies on this to tell that no probe has run yet.
        /// </summary>
        private static ZipCompressionAssembly m_ZipType;

        public static ZipCompressionAssembly ZipType
        {
            get { return m_ZipType; }
        }
        #endregion Properties

        #region Detect Compression Method
        public static void DetectCompressionMethod()
        {
            if (m_ZipType != ZipCompressionAssembly.NotInitialized)
                return;
            // None first, so a missing SharpZipLib is probed once and data then passes unchanged.
            m_ZipType = ZipCompressionAssembly.None;
            try
            {
                // Loaded by name only to test whether it is present. A FileNotFoundException
                // leaves m_ZipType at None, while any other load failure reaches the caller with
                // m_ZipType already set to None.
                System.Reflection.Assembly.Load("ICSharpCode.SharpZipLib");
                m_ZipType = ZipCompressionAssembly.ICSharpLib;
            }
            catch (System.IO.FileNotFoundException)
            {
            }
        }
        #endregion Detect Compression Method

        #region Compression Assembly Loader
        private static System.Reflection.Assembly AssemblyLoader(string LoadedAssemblyName)
        {
            return null;
        }
        #endregion Compression Assembly Loader

        #endregion Zip Compression Assembly Methods

        #region Public Compress/Decompress Methods

        #region Compress
        public static byte[] Compress(byte[] s)
        {
            DetectCompressionMethod();
            if (m_ZipType == ZipCompressionAssembly.ICSharpLib)
                return CompressWithSharpZipLib(s);
            // Without the library the caller gets back the very same array instance, not a copy.
            return s;
        }
        #endregion Compress

        #region DeCompress
        public static byte[] Decompress(byte[] s)
        {
            DetectCompressionMethod();
            if (m_ZipType == ZipCompressionAssembly.ICSharpLib)
                return DecompressWithSharpZipLib(s);
            return null;
        }
        #endregion DeCompress

        #endregion Public Compress/Decompress Methods

        #region SharpLib Compress/Decompress Methods

        #region Decompress With SharpZipLib
        //
        // 서비스:: SharpZipLib 라이브러리를 이용한 압축해제
        //
        private static byte[] DecompressWithSharpZipLib(byte[] s)
        {
            using (System.IO.MemoryStream outMemoryStream = new System.IO.MemoryStream())
            {
                // The parameterless Inflater expects a zlib header, which matches the default
                // header setting of the Deflater used in CompressWithSharpZipLib.
                Inflater decInf = new Inflater();
                decInf.SetInput(s);
                byte[] outBuf = new byte[1024];
                while (!decInf.IsFinished)
                {
                    int actual = decInf.Inflate(outBuf);
                    outMemoryStream.Write(outBuf, 0, actual);
                    // Truncated input never finishes; stop when nothing more comes out.
                    if (actual == 0)
                        break;
                }
                return outMemoryStream.ToArray();
            }
        }
        #endregion Decompress With SharpZipLib

        #region Compress With SharpZipLib
        //
        // 서비스:: SharpZipLib 라이브러리를 이용한 압축
        //
        private static byte[] CompressWithSharpZipLib(byte[] s)
        {
            using (System.IO.MemoryStream outMemoryStream = new System.IO.MemoryStream())
            {
                Deflater def = new Deflater(Deflater.DEFAULT_COMPRESSION);
                def.SetInput(s);
                // Finish marks the input as complete so the Deflater flushes everything and
                // IsFinished can become true; without it the loop would stop on a zero-byte read
                // and leave the stream incomplete.
                def.Finish();
                // Output is drained in fixed chunks: for 3000 compressed bytes the loop writes
                // 1024, 1024 and then 952.
                byte[] outBuf = new byte[1024];
                while (!def.IsFinished)
                {
                    int actual = def.Deflate(outBuf);
                    outMemoryStream.Write(outBuf, 0, actual);
                    if (actual == 0)
                        break;
                }
                return outMemoryStream.ToArray();
            }
        }
        #endregion Compress With SharpZipLib
        #endregion SharpLib Compress/Decompress Methods

        #region ZipCompressionType enum
        public enum ZipCompressionAssembly
        {
            /// <summary>
            /// Zero, so an unassigned field of this type reads as NotInitialized.
            /// </summary>
            NotInitialized = 0,
            None = 1,
            Java = 2,
            ICSharpLib = 3,
        }
        #endregion ZipCompressionType enum
    }
}
