using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            // The heading blocks name no URL.
            return output.ParseBlocks(UrlReservation.Parse).Where(r => r.Url != null);
        }

        /// <summary>
        /// Shared by both public parsers; each block of output is passed to the callback, which
        /// produces one item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<T> ParseBlocks<T>(this string output, Func<string, T> parserCallback)
        {
            using (var reader = new StringReader(output))
            {
                string block;
                while ((block = reader.BuildBlock()) != null)
                {
                    yield return parserCallback(block);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<SslEntry> ParseSslEntries(this string output)
        {
            return output.ParseBlocks(SslEntry.Parse).Where(e => e.IpPort != null);
        }

        /// <summary>
        /// Reads from the reader to form one block of text for the parsers: the lines up to the
        /// next blank line, blank lines before them skipped; null at the end of the text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string BuildBlock(this TextReader reader)
        {
            var lines = new List<string>();
            string line;
            while ((line = reader.ReadLine()) != null && (line.Trim().Length > 0 || lines.Count == 0))
            {
                if (line.Trim().Length > 0)
                {
                    lines.Add(line);
                }
            }
            return lines.Count == 0 ? null : lines.CombineToString("\n");
        }

        /// <summary>
        /// Joins the strings with glue placed between the items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CombineToString(this IEnumerable<string> source, string glue)
        {
            return string.Join(glue, source);
        }
    }
}
