// Stand-in for the obfuscator's string tables that the obfuscated client methods read their route, header
// and message literals from. The hidden strings stay hidden: there is no table here, and each lookup hands
// back the string's number as its text, never the string itself.
namespace Velnelin.Cloud.App.ApiClient
{
    internal static class MYcw9uffxdYPAXmUtn
    {
        internal static string pyM1eVFCveMv9BuGJ6(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    internal static class EncryptedStrings
    {
        internal static string Get(int id)
        {
            return MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(id);
        }
    }

    internal static class ProtectedStrings
    {
        internal static string Get(int id)
        {
            return MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(id);
        }
    }

    internal static class StringTable
    {
        internal static string Get(int id)
        {
            return MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(id);
        }

        internal static string Decode(int id)
        {
            return MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(id);
        }
    }
}
