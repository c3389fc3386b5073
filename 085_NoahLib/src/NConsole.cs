using System;

namespace NoahLib
{
    /// <summary>
    /// Messages of the server and its licensing: shown on the console (when run in console mode) and
    /// logged.
    /// </summary>
    public static class NConsole
    {
        public static void WriteLine(string text)
        {
            log4net.l.log.Info(text);
            Console.WriteLine(text);
        }

        public static void WriteDebug(string text)
        {
            log4net.l.log.Debug(text);
        }

        // Trace points numbered in the code that raises them.
        public static void WriteDebug(int msgCode)
        {
            WriteDebug("Trace " + msgCode);
        }
    }
}
