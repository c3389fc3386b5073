namespace RuntimeSupport
{
    /// <summary>
    /// Stands in for the obfuscator's string table that SearchTextBox reads its property and event
    /// names from. Those names stay hidden: each ID gives a distinct placeholder name, not the text.
    /// </summary>
    internal static class Initializer
    {
        internal static string GetString(int id)
        {
            return "_" + id;
        }
    }
}
