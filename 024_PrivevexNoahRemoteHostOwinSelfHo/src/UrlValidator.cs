/*
 * Checks and creates http.sys URL reservations by running netsh and reading its output. The
 * constructor snapshots the existing reservations from "http show urlacl". VerifyPortIsBound looks
 * a port up in that snapshot and, when it is missing, reserves an https URL on it for the current
 * Windows user. Netsh runs without a window, and the async calls are waited on through Result.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    public class UrlValidator
    {
        /// <summary>
        /// Exit code and captured standard output of one netsh run; callers treat a non-zero code
        /// as failure.
        /// </summary>
        protected class ProcessExitInfo
        {
            private int exitCode;

            private string output;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ProcessExitInfo(int exitCode, string output)
            {
                this.exitCode = exitCode;
                this.output = output;
            }

            public int ExitCode
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return exitCode;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                    exitCode = value;
                }
            }

            public string Output
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return output;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                    output = value;
                }
            }
        }

        private readonly UrlReservation[] reservations;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UrlValidator()
        {
            // Blocks until netsh finishes; when it fails the list is empty, so every checked port
            // gets a reservation attempt.
            reservations = GetReservationsAsync().Result;
        }

        /// <summary>
        /// Virtual so that the SSL subclass can add its binding check. A port without a
        /// reservation is reserved now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool VerifyPortIsBound(ushort port)
        {
            return IsReserved(port, reservations) || ReservePort(port).Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<bool> ReservePort(ushort port, bool ssl = true)
        {
            var result = await GetNetshOutputAsync($"http add urlacl url=http{(ssl ? "s" : "")}://+:{port}/ user=\"{System.Security.Principal.WindowsIdentity.GetCurrent().Name}\"");
            return result.ExitCode == 0;
        }

        /// <summary>
        /// None when netsh fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<UrlReservation[]> GetReservationsAsync()
        {
            var result = await GetNetshOutputAsync("http show urlacl");
            return result.ExitCode != 0 ? new UrlReservation[0] : result.Output.ParseUrlReservations().ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsReserved(ushort port, IEnumerable<UrlReservation> reservations, bool ssl = true)
        {
            return reservations.Any(r => r.Url.StartsWith(ssl ? "https:" : "http:") && r.Url.Contains(":" + port + "/"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static async Task<ProcessExitInfo> GetNetshOutputAsync(string arguments)
        {
            using (Process process = MakeNetshProcess(arguments))
            {
                process.Start();
                // Output is read to the end before WaitForExit so netsh cannot stall on a full
                // output pipe while this waits for it.
                string output = await process.StandardOutput.ReadToEndAsync();
                process.WaitForExit();
                return new ProcessExitInfo(process.ExitCode, output);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Process MakeNetshProcess(string arguments)
        {
            // UseShellExecute must be false for standard output to be redirected.
            return new Process
            {
                StartInfo = new ProcessStartInfo("netsh", arguments) { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true }
            };
        }
    }
}
