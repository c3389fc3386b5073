/*
 * Declares string and TextReader extension methods returning UrlReservation and SslEntry sequences
 * or a string; every body returns null and never reads its argument.
 */
using System.Collections.Generic;
using System.IO;

namespace NoahServerService.TLS {
	public static class NetshExtensions {
		public static IEnumerable<UrlReservation> ParseUrlReservations(this string output) {
			return null;
		}

		private static IEnumerable<T> ParseBlocks<T>(this string output, System.Func<string, T> parserCallback) {
			return null;
		}

		public static IEnumerable<SslEntry> ParseSslEntries(this string output) {
			return null;
		}

		private static string BuildBlock(this TextReader reader) {
			return null;
		}
	}
}
