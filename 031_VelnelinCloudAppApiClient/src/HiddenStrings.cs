// Stand-in for the obfuscator's string tables that the obfuscated client methods read their route, header
// and message literals from. The hidden strings stay hidden: there is no table here, and each lookup hands
// back the string's number as its text, never the string itself.
namespace Velnelin.Cloud.App.ApiClient
{
    internal static class EncryptedStrings
    {
        internal static string Get(int id)
        {
            return StringTable.Get(id);
        }
    }

    internal static class ProtectedStrings
    {
        internal static string Get(int id)
        {
            return StringTable.Get(id);
        }
    }

    internal static class StringTable
    {
        internal static string Get(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static string Decode(int id)
        {
            return StringTable.Get(id);
        }
    }
}
