namespace Privevex.Noah.ActionConverters.Utility
{
    /// <summary>
    /// Stands in for the obfuscator's string table that the converters read hidden strings from
    /// (format strings, some tag names, log texts). Those strings stay hidden: each number gives a
    /// distinct placeholder name, not the text.
    /// </summary>
    internal static class HiddenStrings
    {
        internal static string GetString(this int id)
        {
            return "_" + id;
        }
    }
}
