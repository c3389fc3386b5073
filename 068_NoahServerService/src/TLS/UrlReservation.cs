/*
 * Reads and adds HTTP.sys URL reservations through netsh. UrlValidator loads the "http show
 * urlacl" output once in its constructor and splits it into blocks that UrlReservation.Parse turns
 * into objects. VerifyPortIsBound looks for a reservation whose URL carries the port and otherwise
 * runs "http add urlacl" for the current Windows user. The netsh runner and ProcessExitInfo are
 * protected so SslUrlValidator can reuse them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NoahServerService.TLS
{
    public class UrlReservation
    {
        public string Url { get; private set; }
        public string User { get; private set; }
        public bool Listen { get; private set; }
        public bool Delegate { get; private set; }

        /// <summary>
        /// Labels are tested in this order, so a line holding several labels counts only for the
        /// first one tested. When a label repeats, the last matching line wins.
        /// </summary>
        public static UrlReservation Parse(string text)
        {
            var reservation = new UrlReservation();
            var lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                if (line.Contains("Reserved URL"))
                {
                    reservation.Url = ParseUrl(line);
                }
                else if (line.Contains("User"))
                {
                    reservation.User = ParseUser(line);
                }
                else if (line.Contains("Listen"))
                {
                    reservation.Listen = ParseListen(line);
                }
                else if (line.Contains("Delegate"))
                {
                    reservation.Delegate = ParseDelegate(line);
                }
            }
            return reservation;
        }

        /// <summary>
        /// The value after the first ": " counts as true when it starts with "yes" in any letter
        /// case; a missing value gives false.
        /// </summary>
        private static bool ParseListen(string line)
        {
            var match = Regex.Match(line, @".+?: (.+)$");
            var value = match.Groups[1].Value.Trim().ToLowerInvariant();
            return value.StartsWith("yes");
        }
        private static bool ParseDelegate(string line)
        {
            var match = Regex.Match(line, @".+?: (.+)$");
            var value = match.Groups[1].Value.Trim().ToLowerInvariant();
            return value.StartsWith("yes");
        }
        /// <summary>
        /// Keeps only the part after the first backslash that follows ": ", so "User: NT
        /// AUTHORITY\SYSTEM" gives "SYSTEM"; a value without a backslash gives an empty string.
        /// </summary>
        private static string ParseUser(string line)
        {
            var match = Regex.Match(line, @".+?: .*?\\(.+)$");
            return match.Groups[1].Value.Trim();
        }
        private static string ParseUrl(string line)
        {
            var match = Regex.Match(line, @".+?: .+?\:(.+)$");
            return match.Groups[1].Value.Trim();
        }
    }

    internal class UrlValidator
    {
#pragma warning disable IDE0060
        private readonly UrlReservation[] reservations;

        public UrlValidator()
        {
            // Blocks until netsh has exited; a failed netsh run leaves an empty array, not null.
            reservations = GetReservationsAsync().Result;
        }
#pragma warning restore IDE0060

        protected class ProcessExitInfo
        {
            public ProcessExitInfo(int exitCode, string output)
            {
                ExitCode = exitCode;
                Output = output;
            }

            public int ExitCode { get; private set; }
            public string Output { get; private set; }
        }

        private static async System.Threading.Tasks.Task<UrlReservation[]> GetReservationsAsync()
        {
            var result = await GetNetshOutputAsync("http show urlacl");

            if (result.ExitCode != 0)
            {
                return Array.Empty<UrlReservation>();
            }

            var lines = result.Output.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
            // BlockSplitter receives start index 4, so the lines before that index are not parsed.
            return BlockSplitter.SplitBlocks(lines, 4).Select(UrlReservation.Parse).ToArray();
        }

        public virtual bool VerifyPortIsBound(ushort port)
        {
            bool result = false;

            if (reservations != null)
            {
                result = IsReserved(port, reservations, false);    // check urlacl binding
            }
            //     Certificate without urlacl is like interface without IP!...so both needed for binding
            //     However urlacl could have an X.509 certificate to delegate the SignalR binding to the dispatcher
            if (result == false)
            {
                result = ReservePort(port).Result;
            }

            return result;
        }

        private static async System.Threading.Tasks.Task<bool> ReservePort(ushort port, bool ssl = true)
        {
            var result = await GetNetshOutputAsync($"http add urlacl url=http{(ssl ? "s" : "")}://127.0.0.1:{port}/ user=\"{System.Security.Principal.WindowsIdentity.GetCurrent().Name}\"");
            if (result.ExitCode != 0)
            {
                return false;
            }

            var matches = result.Output.Contains("URL reservation successfully added");
            return matches;
        }

        /// <summary>
        /// Example: for port 80, the URL "//+:8080/" does not match because ":80" is followed by
        /// the digit 8, while "//+:80/" does match.
        /// </summary>
        private static bool IsReserved(ushort port, System.Collections.Generic.IEnumerable<UrlReservation> reservations, bool ssl = true)
        {
            // Matches ":port" only when no further digit follows. A reservation with a null Url is
            // skipped.
            var result = reservations.Any(x => x.Url != null && Regex.IsMatch(x.Url, ":" + port + @"(?!\d)"));
            return result;
        }

        protected static async System.Threading.Tasks.Task<ProcessExitInfo> GetNetshOutputAsync(string arguments)
        {
            var process = MakeNetshProcess(arguments);
            var sb = new StringBuilder();
            // Starts netsh on a thread-pool thread and reads all of standard output before
            // WaitForExit, so a full output pipe cannot stall netsh while this code waits. Only
            // standard output is returned, together with the exit code.
            await System.Threading.Tasks.Task.Run(() =>
            {
                process.Start();
                sb.Append(process.StandardOutput.ReadToEnd());

                process.WaitForExit();
                Debug.Flush();
            });
            return new ProcessExitInfo(process.ExitCode, sb.ToString());
        }

        private static Process MakeNetshProcess(string arguments)
        {
            // UseShellExecute must be false for the output redirection to work.
            return new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    RedirectStandardError = true,

                    FileName = "netsh",
                    Arguments = arguments,
                    Verb = "runas",

                    CreateNoWindow = true,
                    UseShellExecute = false
                }
            };
        }
    }
}
