namespace Privevex.Noah.Modules
{
    /// <summary>
    /// A hidden string (the _lns fields); its text is not part of this source and none is given.
    /// </summary>
    internal static class LogTypeServer
    {
        internal static new string ToString()
        {
            return string.Empty;
        }
    }
}
