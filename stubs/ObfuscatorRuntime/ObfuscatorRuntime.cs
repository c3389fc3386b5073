// Stand-in for the obfuscator's runtime, which the obfuscated classes of the downloader (052) call
// from their static constructors: Localization.Initializer (the string table) and Bootstrap.Startup.
// The hidden strings stay hidden: there is no table here, and GetString hands back the string's
// number as its text, never the string itself.
namespace Localization
{
    public static class Initializer
    {
        public static void Initialize()
        {
        }

        public static string GetString(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace Bootstrap
{
    public static class Startup
    {
        public static void Touch()
        {
        }
    }
}
