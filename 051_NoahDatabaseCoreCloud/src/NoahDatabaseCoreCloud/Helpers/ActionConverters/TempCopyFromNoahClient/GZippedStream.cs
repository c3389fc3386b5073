using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace NoahDatabaseCoreCloud.Helpers.ActionConverters.TempCopyFromNoahClient
{
    /// <summary>
    /// Reads the gzip-compressed data of the stream it wraps.
    /// </summary>
    class GZippedStream : GZipStream
    {
        internal GZippedStream(Stream compressed) : base(compressed, CompressionMode.Decompress)
        {
        }
    }

    static class EnumerableExtensions
    {
        /// <summary>
        /// The items in reverse order, taken before the caller changes their source.
        /// </summary>
        internal static IEnumerable<T> ReverseSafe<T>(this IEnumerable<T> source)
        {
            return source.ToList().AsEnumerable().Reverse();
        }
    }
}
