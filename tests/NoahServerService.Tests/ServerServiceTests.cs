using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NoahServerLib;
using NoahServerService;
using Xunit;

namespace NoahServerService.Tests
{
    /// <summary>
    /// The server service as it starts: its console mode as a process, and the service's
    /// single-instance mutex.
    /// </summary>
    public class ServerServiceTests
    {
        // No licence file beside the program: the core refuses to start its managers, the
        // service says why and the console mode ends when its input ends.
        [Fact]
        public void ConsoleModeWithoutLicenceRefusesTheCoreAndExits()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Assert.False(File.Exists(Path.Combine(folder, "License.lic")));

            var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "NoahServerService.exe") + "\" console")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = folder
            };
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Close();

                Assert.True(process.WaitForExit(120000), "the console mode did not exit");
                string text = output.Result + error.Result;
                Assert.Contains("Starting service in console mode", text);
                Assert.Contains("License check failed: No License.lic", text);
                Assert.Contains("Server core did not start", text);
                Assert.Equal(0, process.ExitCode);
            }
        }

        // While a running server holds the service mutex, a second one refuses before it starts
        // the core.
        [Fact]
        public void SecondServiceInstanceRefusesWhileTheMutexIsHeld()
        {
            using (var held = new ManualResetEventSlim())
            using (var release = new ManualResetEventSlim())
            {
                var running = new Thread(() =>
                {
                    using (var mutex = new Mutex(false, ServerPrefs.ServerServiceMutexName))
                    {
                        mutex.WaitOne();
                        held.Set();
                        release.Wait();
                        mutex.ReleaseMutex();
                    }
                });
                running.Start();
                held.Wait();
                try
                {
                    var e = Assert.ThrowsAny<Exception>(() => new ServerHost(new IntPtr(1)));
                    Assert.Equal("Failed to aquire server host mutex", e.Message);
                    Assert.False(ServerHost.MutexAquired);
                }
                finally
                {
                    release.Set();
                    running.Join();
                }
            }
        }
    }
}
