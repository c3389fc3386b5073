using System;
using System.IO;

namespace NoahDownLoader
{
    /// <summary>
    /// Raised by the downloader for each step of a download: obj is the downloader, arg says what
    /// happened.
    /// </summary>
    public delegate void DownloadFilesTransferred(object obj, TransferreArg arg);

    internal static class Global
    {
        /// <summary>
        /// Name of the AppDomain data entry that holds the path of the log4net configuration in use.
        /// </summary>
        public const string gLog4NetConfigFileName = "NoahDownLoaderLog4NetConfigFile";
    }

    /// <summary>
    /// The program's debug switch: on while the shared logger writes debug output.
    /// </summary>
    internal static class applog4net
    {
        public static bool Debug
        {
            get { return log4net.l.log.IsDebugEnabled; }
        }
    }

    internal static class GlobalHelpers
    {
        /// <summary>
        /// A service starts in the system folder; relative paths of the settings resolve from the
        /// program's folder instead.
        /// </summary>
        public static void ChangeWorkingDirectory()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
