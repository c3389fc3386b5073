using log4net;

namespace NoahCfgDatabaseInterface
{
    /// <summary>
    /// The logger of the classes that have none of their own.
    /// </summary>
    internal static class LogFile
    {
        internal static readonly ILog log = LogManager.GetLogger(typeof(LogFile));
    }
}
