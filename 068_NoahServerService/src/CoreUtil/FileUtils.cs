using System.IO;

namespace CoreUtil
{
    /// <summary>
    /// The service's small text files (the certificates' passphrase files), read and written whole.
    /// </summary>
    internal static class FileUtils
    {
        internal static string ReadTextFile(string filename)
        {
            return File.ReadAllText(filename);
        }

        internal static void WriteTextFile(string filename, string text)
        {
            File.WriteAllText(filename, text);
        }
    }

    /// <summary>
    /// Verbose trace of the service: level FAST goes to the log as information, FAST1 as debug.
    /// </summary>
    internal static class Logger
    {
        internal const int FAST = 1;
        internal const int FAST1 = 2;

        internal static void V(int level, string message)
        {
            if (level <= FAST)
            {
                log4net.l.log.Info(message);
            }
            else
            {
                log4net.l.log.Debug(message);
            }
        }
    }
}
