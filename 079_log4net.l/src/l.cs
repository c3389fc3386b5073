namespace log4net
{
    /// <summary>
    /// The program's shared logger holder: parts log through <c>log4net.l.log</c>
    /// (or <c>using static log4net.l;</c> and <c>log</c>).
    /// </summary>
    public static class l
    {
        public static readonly ILog log = LogManager.GetLogger("Noah");
    }
}
