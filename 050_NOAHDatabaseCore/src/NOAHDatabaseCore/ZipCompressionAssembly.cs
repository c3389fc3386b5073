/*
 * Enumerates three choices, with None first, so it is the zero default.
 */
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
namespace NOAHDatabaseCore
{
    enum ZipCompressionAssembly
    {
        None, Java, ICSharpLib
    }

}
