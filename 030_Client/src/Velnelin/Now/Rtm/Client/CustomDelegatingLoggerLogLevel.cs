namespace Velnelin.Now.Rtm.Client
{
    /// <summary>
    /// The levels of Microsoft.Extensions.Logging.LogLevel under this library's own name;
    /// CustomDelegatingLogger casts between the two, so the values must stay equal.
    /// </summary>
    public enum CustomDelegatingLoggerLogLevel
    {
        Trace = 0,
        Debug = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
        Critical = 5,
        None = 6
    }
}
