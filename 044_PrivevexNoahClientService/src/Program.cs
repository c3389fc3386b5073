using System;
using System.ServiceProcess;
using System.Threading;

using Privevex.Noah.ClientCore.Util;
using Privevex.Noah.ClientCore.Threads;
using Privevex.Noah.ClientCore;
using Privevex.Noah.ClientCore.Language;
using Privevex.Noah.ClientCore.Controls;

namespace Privevex.Noah.ClientService
{
    /// <summary>
    /// Entry point that hands the process to Main2.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Name of the mutex used to tell whether another client instance is running.
        /// </summary>
        static string NoahClientMutexName = "NoahClientMutex";

        static bool Locked;
        static Mutex mutex;

        static void CtrlCHandler(object sender, ConsoleCancelEventArgs args)
        {
        }

        static int RunAsConsoleProgram(string[] args)
        {
            return 0;
        }

        /// <summary>
        /// Returns null and sets CreatedNew to false, so callers must handle a null mutex.
        /// </summary>
        public static Mutex MutexSessionIndepend(
           bool InitialOwned,
           string MutexName,
           out bool CreatedNew)
        {
            CreatedNew = false;
            return null;
        }

        static bool IsNoahClientRunning()
        {
            // Always returns true as shown.
            return true;
        }

        private static void Cleanup()
        {
        }

        internal static void LogInfo(string s)
        {
        }

        internal static void LogError(string s)
        {
        }

        internal static void LogError(string s, Exception err)
        {
        }

        /// <summary>
        /// Called by OnStart before the client starts, so configuration is read before ClientApp is
        /// created.
        /// </summary>
        internal static void LoadConfigFile()
        {
        }

        static int Main(string[] args)
        {
            // Main2's return value becomes the process exit code.
            return Program.Main2(args);
        }

        static int Main2(string[] args)
        {
            return 0; 
        }
    }
}
