using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip;

namespace NoahWebIntegration
{
    /// <summary>
    /// Wraps the compression backend. The choice is static, process-wide state set by
    /// DetectCompressionMethod.
    /// </summary>
    internal class Compression
    {
        internal enum ZipCompressionAssembly 
        {
            NotInitialized=0, 
            None=1, 
            Java=2, 
            ICSharpLib=3, 
            GZip=4 
        };

        private static ZipCompressionAssembly m_ZipType = ZipCompressionAssembly.NotInitialized;


        internal static ZipCompressionAssembly ZipType
        {
            get { return Compression.m_ZipType; }
        }
        /// <summary>
        /// !!!!! Important!!!! Must be called before using Compress or Decompress
        /// </summary>
        internal static void DetectCompressionMethod()
        {
            // If the lookup below fails, the state stays NotInitialized. A later call then tries
            // again, and until one succeeds Compress and Decompress throw.
            if (m_ZipType != ZipCompressionAssembly.NotInitialized)
            {
                return;
            }

            try
            {
                //NOTE: Use ICSharp only because J# dll has policy problems
                //      When GZip works, use GZip for performance
                //
                Type compression = Type.GetType("ICSharpCode.SharpZipLib.Zip.Compression.Deflater, ICSharpCode.SharpZipLib");
                // Type.GetType returns null when the type cannot be found, so this check is the
                // usual failure path. The catch covers load errors that throw instead.
                if (compression != null)
                {                                                
                    m_ZipType = ZipCompressionAssembly.ICSharpLib;
                }
            }
            catch (Exception ex)
            {
		        Console.WriteLine( ex.Message );
            }
        }

        static Assembly AssemblyLoader(string LoadedAssemblyName)
        {
            return null;
        }
        
        /// <summary>
        /// Compress a block of memory with unspecified compression DLL
        /// required to be different than decompress
        /// </summary>
        /// <param name="s">raw data</param>
        /// <returns>new compressed data</returns>
        internal static byte[] Compress(byte[] s)
        {
            // Only the SharpZipLib backend is handled. Every other state, including
            // NotInitialized, throws.
            switch (m_ZipType)
            {
                case ZipCompressionAssembly.ICSharpLib:
                    {
                        byte[] ret = CompressWithSharpZipLib(s);
                        return ret;
                    }
                default:
                    // The codes differ (-40002 here, -40003 in Decompress) so a caller can tell
                    // which direction failed.
                    throw new NoahWebIntegration.GeneralException(-40002, "Compression library not loaded");
            }
        }

        /// <summary>
        /// Decompress a block of memory with unspecified compression DLL
        /// required to be different than compress
        /// </summary>
        /// <param name="s">Compressed data</param>
        /// <returns>Decompressed data</returns>
        internal static byte[] Decompress(byte[] s)
        {
            switch (m_ZipType)
            {
                case ZipCompressionAssembly.ICSharpLib:
                    {
                        return DecompressWithSharpZipLib(s);
                    }
                default:
                    throw new NoahWebIntegration.GeneralException(-40003, "Compression library not loaded");
            }
        }

        /// <summary>
        /// Decompress with ICSharp library (2005 whidbey compatible)
        /// Poorer effeciency, but necessary workaround for working
        /// over the Internet because of improper wininet cache
        /// behavior with /xmlexport generated files
        /// </summary>
        /// <param name="s">Compressed data</param>
        /// <returns>decompressed data</returns>
        private static byte[] DecompressWithSharpZipLib(byte[] s)
        {
            // Output is drained in 64 KB chunks into a growing MemoryStream, so the result size is
            // not limited by this buffer.
            byte[] buffer = new Byte[65536];
            long inPos = 0;

            //
            // We decompress into a managed byteArrayOutputstream object
            //      size defaults to 32 bytes as it grows automatically
            //
            System.IO.MemoryStream byteArrayOutputstream = new System.IO.MemoryStream();

            try
            {
                // The timing is used only for the debug log line below.
                long start = DateTime.Now.Second * 1000 + DateTime.Now.Millisecond;

                //
                // We retrieve the decompressed data
                //
                ICSharpCode.SharpZipLib.Zip.Compression.Inflater inflater = new ICSharpCode.SharpZipLib.Zip.Compression.Inflater();
                while (!inflater.IsFinished)
                {
                    if (inflater.IsNeedingInput)
                    {
                        // Without this check, truncated input would loop forever, because the
                        // inflater keeps asking for input that does not exist.
                        if (inPos >= s.Length)
                        {
                            throw new InvalidDataException("Compressed data ended before the stream was complete");
                        }
                        // Feeding resumes at TotalIn, the count of bytes consumed so far. For
                        // example, after 3000 of 5000 bytes are consumed, the remaining 2000 are
                        // passed.
                        inflater.SetInput(s, (int)inPos, s.Length-(int)inPos);
                    }
                    int count = inflater.Inflate(buffer);
                    if (count > 0)
                    {
                        byteArrayOutputstream.Write(buffer, 0, count);
                    }
                    inPos = inflater.TotalIn;
                }
                long end = DateTime.Now.Second * 1000 + DateTime.Now.Millisecond;
                Debug.WriteLine( "Decompression Elapsed time {0}, from {1} to {2}", end-start, s.Length, byteArrayOutputstream.Length);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message); throw ex;
            }
            return byteArrayOutputstream.ToArray();
        }

        /// <summary>
        /// Compress into new byte buffer with ICSharp library
        /// Must decompress using DecompressUsingSharpZipLib
        /// Used because of problems with WinInet cache and future proofing
        /// for EXE downloads
        /// </summary>
        /// <param name="s">raw data buffer</param>
        /// <returns>new compressed data buffer</returns>
        private static byte[] CompressWithSharpZipLib(byte[] s)
        {
            // Compress using Deflater.
            ICSharpCode.SharpZipLib.Zip.Compression.Deflater deflater = new ICSharpCode.SharpZipLib.Zip.Compression.Deflater();

            // Pass full buffer into Deflater.
            deflater.SetInput(s);

            // Compress.
            deflater.Finish();
            // Finish is called before the loop so Deflate flushes everything and IsFinished
            // eventually turns true. Output is drained 4 KB at a time. The default Deflater and
            // Inflater both use the zlib header, so the two directions match.
            MemoryStream ms = new MemoryStream();
            byte[] d = new byte[4096];
            while (!deflater.IsFinished)
            {
                int compressedSize = deflater.Deflate(d,0,d.Length);

                // Return NULL byteArray if there was a problem.
                if (compressedSize == 0)
                {
                    // A zero-byte deflate before finishing makes Compress return null, so callers
                    // must handle null.
                    return null;
                }
                ms.Write(d, 0, compressedSize);
            }

            return ms.ToArray();
        }        
    }
}
