namespace PRIVEVEX.Noah.TorreRexUtil
{
    /// <summary>
    /// Names of the setup: the installer keeps its log and error output in
    /// %AppData%\PUBLISHER\ProductName-Service, which gatherAndZip adds to the zip.
    /// </summary>
    static class Application
    {
        internal static class Setup
        {
            internal const string PUBLISHER = "PRIVEVEX";
            internal const string ProductName = "Noah";
        }
    }
}
