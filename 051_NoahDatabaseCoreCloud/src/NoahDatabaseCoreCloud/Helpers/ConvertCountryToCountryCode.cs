/*
 * Maps a few country names and three-letter abbreviations to two-letter country codes and passes
 * anything unknown through unchanged.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace NoahDatabaseCoreCloud.Helpers
{
    class ConvertCountryToCountryCode
    {
        private static Dictionary<string, string> countries = new Dictionary<string, string>()
        {
            { "USA", "US" },
            { "United States", "US" },
            { "CAN", "CA" },
            { "Canada", "CA" },
            { "Mexico", "MX" },
            { "Russia", "RU" },
            { "Singapore", "SG" },
            { "ITA", "IT" },
            { "Italy", "IT" },
            { "Slovakia", "SK" },
            { "UKR", "UA" },
            { "Ukraine", "UA" },
            { "China", "CN" },
            { "Switzerland", "CH" },
            { "Swtz", "CH" },
            { "AUT", "AT" },
            { "Austria", "AT" }
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string Convert(string country)
        {
            // Lookup is case-sensitive: "Canada" gives "CA", but "canada" or an unlisted name such
            // as "France" is returned as given, and null returns null without touching the
            // dictionary.
            return country != null && countries.TryGetValue(country, out string code) ? code : country;
        }
    }
}
