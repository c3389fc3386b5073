using log4net;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// The log4net logger of the data processing (conversion, settings, network) in CommonUtil.
    /// </summary>
    public static class LoggerManager
    {
        public static readonly ILog ProcessDataLogger = LogManager.GetLogger("ProcessDataLogger");
    }
}
