namespace ModuleAPI2
{
    /// <summary>
    /// Names of this assembly for settings keys (e.g. "&lt;AssemblyName&gt;.Lock.Timeout").
    /// </summary>
    internal static class AssemblyHelper
    {
        internal static string AssemblyName
        {
            get { return typeof(AssemblyHelper).Assembly.GetName().Name; }
        }
    }
}
