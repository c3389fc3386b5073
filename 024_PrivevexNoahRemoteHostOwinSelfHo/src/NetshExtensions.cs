using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// Extension methods that turn the text output of the network shell into typed reservation and
    /// SSL binding records.
    /// </summary>
    public static class NetshExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<UrlReservation> ParseUrlReservations(this string output)
        {
            return default(IEnumerable<UrlReservation>);
        }

        /// <summary>
        /// Shared by both public parsers; each block of output is passed to the callback, which
        /// produces one item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<T> ParseBlocks<T>(this string output, Func<string, T> parserCallback)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<SslEntry> ParseSslEntries(this string output)
        {
            return default(IEnumerable<SslEntry>);
        }

        /// <summary>
        /// Reads from the reader to form one block of text for the parsers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string BuildBlock(this TextReader reader)
        {
            return null;
        }

        /// <summary>
        /// Joins the strings with glue placed between the items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CombineToString(this IEnumerable<string> source, string glue)
        {
            return null;
        }
    }
}
