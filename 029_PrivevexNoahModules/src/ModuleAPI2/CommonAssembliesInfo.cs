namespace ModuleAPI2
{
    /// <summary>
    /// Feeds the hidden strings of the helpers (_enss, _lnss); their text is not part of this source,
    /// so none is given.
    /// </summary>
    internal sealed class CommonAssembliesInfo
    {
        private static readonly CommonAssembliesInfo _instance = new CommonAssembliesInfo();

        internal static CommonAssembliesInfo Instance
        {
            get { return _instance; }
        }

        internal string LogDirectory
        {
            get { return string.Empty; }
        }

        internal string VersionString
        {
            get { return string.Empty; }
        }
    }
}
