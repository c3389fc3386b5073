using System;
using log4net;

namespace NoahLib
{
    public static class LogHandler
    {
        public static void LogDebug(string message)
        {
            log4net.l.log.Debug(message);
        }

        public static void LogInfo(string message)
        {
            log4net.l.log.Info(message);
        }

        public static void LogWarning(string message)
        {
            log4net.l.log.Warn(message);
        }

        public static void LogError(string message)
        {
            log4net.l.log.Error(message);
        }

        public static void LogError(string message, Exception ex)
        {
            log4net.l.log.Error(message, ex);
        }

        public static void LogException(string message, Exception ex)
        {
            log4net.l.log.Error(message, ex);
        }
    }

    // The server's separate logs.
    public enum LogType
    {
        IPC
    }

    public static class CustomerLog
    {
        public enum LogStatus
        {
            STATUS_INFO
        }
    }

    public static class GenericToolbox
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// Writes a line to the log of the given type (log4net logger "NoahLib.&lt;type&gt;"), one
        /// writer at a time; with alsoToMainLog the line goes to the main log too.
        /// </summary>
        public static void SynchLogFile(LogType logType, string text, bool alsoToMainLog)
        {
            lock (logLock)
            {
                LogManager.GetLogger("NoahLib." + logType).Info(text);
                if (alsoToMainLog)
                    log4net.l.log.Info(text);
            }
        }
    }
}
