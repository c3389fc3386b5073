namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The hidden strings the API's classes keep (_ens). Their text is not part of this source: the
    /// fields are declared so the classes build, and hold no plain text.
    /// </summary>
    internal static class Info
    {
        internal static class ModuleAPI
        {
            internal static readonly string Enc = string.Empty;
        }
    }
}
