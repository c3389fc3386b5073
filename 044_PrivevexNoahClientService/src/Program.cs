/*
 * Entry point choosing between the service manager and a console run. With no arguments it hands
 * an NCService to ServiceBase.Run. With any argument it first tries to own a machine-wide named
 * mutex and refuses to start if another process holds it. It then loads the log configuration,
 * starts ClientApp and blocks on StopEvent until Enter or Ctrl+C signals it. Finally it stops the
 * client and releases the mutex in Cleanup. The mutex and Locked fields carry ownership from
 * IsNoahClientRunning to Cleanup.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Threading;

using Privevex.Noah.ClientCore;

namespace Privevex.Noah.ClientService
{
    static class Program
    {
        static string NoahClientMutexName = "NoahClientMutex";

        static bool Locked;
        static Mutex mutex;
        /// <summary>
        /// Starts unsignaled; the console run blocks on it until Ctrl+C or a line from the console
        /// sets it.
        /// </summary>
        static readonly ManualResetEvent StopEvent = new ManualResetEvent(false);

        static void CtrlCHandler(object sender, ConsoleCancelEventArgs args)
        {
            // Ctrl+C stops the client the way Enter does.
            args.Cancel = true;
            // Cancel set to true keeps the process alive, so the client is stopped and Cleanup
            // runs.
            StopEvent.Set();
        }

        /// <summary>
        /// The client without the service manager: it runs until Enter or Ctrl+C.
        /// </summary>
        static int RunAsConsoleProgram(string[] args)
        {
            if (IsNoahClientRunning())
            {
                Console.Error.WriteLine("The NOAH client is running already.");
                return 1;
            }
            try
            {
                LoadConfigFile();
                Privevex.Noah.ClientIF.INoahClient Client;
                int InstanceID;
                ClientApp nc = new ClientApp();
                if (!nc.Start(args, out Client, out InstanceID))
                {
                    LogError("Start NC failed.");
                    return 1;
                }
                Console.CancelKeyPress += CtrlCHandler;
                // A background thread does not keep the process alive. If standard input is at its
                // end, ReadLine returns null, nothing is signaled, and only Ctrl+C stops the
                // client.
                new Thread(() => { if (Console.ReadLine() != null) StopEvent.Set(); }) { IsBackground = true }.Start();
                // The server connection is checked once, only for this message.
                Console.WriteLine("NOAH client running ({0}://{1}/{2}), NOAH server {3}; Enter or Ctrl+C stops it.", Privevex.Noah.ClientIF.NoahClientConnect.Protocol,
                    Privevex.Noah.ClientIF.NoahClientConnect.ServerName, Privevex.Noah.ClientIF.NoahClientConnect.URI, Client.IsServerConnected(InstanceID) ? "connected" : "not connected");
                StopEvent.WaitOne();
                // Reached only after StopEvent is set.
                nc.Stop();
                Console.WriteLine("NOAH client stopped.");
                return 0;
            }
            catch (Exception err)
            {
                LogError("NOAH client: ", err);
                Console.Error.WriteLine("NOAH client: {0}", err.Message);
                return 1;
            }
            finally
            {
                // Runs after every path inside the try, including a failed start that returns 1.
                Cleanup();
            }
        }

        public static Mutex MutexSessionIndepend(
           bool InitialOwned,
           string MutexName,
           out bool CreatedNew)
        {
            return Privevex.Noah.ClientIF.Common.MutexSessionIndepend(InitialOwned, MutexName, out CreatedNew);
        }

        /// <summary>
        /// True when another client holds the client mutex; else this one holds it until Cleanup.
        /// </summary>
        static bool IsNoahClientRunning()
        {
            bool CreatedNew;
            // The Global prefix puts the mutex in the kernel's global namespace, visible across
            // sessions. It is created unowned, and WaitOne(0) then tries to take it without
            // blocking.
            mutex = MutexSessionIndepend(false, "Global\\" + NoahClientMutexName, out CreatedNew);
            Locked = mutex.WaitOne(0);
            return !Locked;
        }

        private static void Cleanup()
        {
            if (mutex == null)
                return;
            // Releases only a mutex this thread actually took, since releasing one it does not own
            // throws.
            if (Locked)
                mutex.ReleaseMutex();
            mutex.Close();
            mutex = null;
            Locked = false;
        }

        internal static void LogInfo(string s)
        {
            log4net.l.log.Info(s);
        }

        internal static void LogError(string s)
        {
            log4net.l.log.Error(s);
        }

        internal static void LogError(string s, Exception err)
        {
            log4net.l.log.Error(s, err);
        }

        /// <summary>
        /// Called by OnStart before the client starts, so configuration is read before ClientApp is
        /// created: the log settings of ConfigFiles\&lt;program&gt;.config in the NOAH data folder, else
        /// of the program's own .config.
        /// </summary>
        internal static void LoadConfigFile()
        {
            // For a program file X.exe, the first candidate is the common application data folder
            // plus PRIVEVEX\Noah\ConfigFiles\X.exe.config. The fallback is X.exe.config next to
            // the program.
            string exe = typeof(Program).Assembly.Location;
            FileInfo config = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PRIVEVEX", "Noah", "ConfigFiles", Path.GetFileName(exe) + ".config"));
            if (!config.Exists)
                config = new FileInfo(exe + ".config");
            // ConfigureAndWatch reapplies the log settings when the file changes. If neither file
            // exists, the log configuration is left as it was.
            if (config.Exists)
                log4net.Config.XmlConfigurator.ConfigureAndWatch(config);
        }

        static int Main(string[] args)
        {
            return Program.Main2(args);
        }

        /// <summary>
        /// Any argument: the console mode; none: the Windows service.
        /// </summary>
        static int Main2(string[] args)
        {
            // The arguments are passed on unchanged to ClientApp.Start.
            if (args.Length > 0)
                return RunAsConsoleProgram(args);
            // Run blocks until the service stops, and 0 is returned whatever happened inside the
            // service.
            ServiceBase.Run(new NCService());
            return 0; 
        }
    }
}
