using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// Checks the URL reservations for ports by running the network shell and parsing what it
    /// prints.
    /// </summary>
    public class UrlValidator
    {
        /// <summary>
        /// Holds a finished process's exit code and its captured output. Only subclasses can see
        /// it.
        /// </summary>
        protected class ProcessExitInfo
        {
            private int exitCode;

            private string output;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ProcessExitInfo(int exitCode, string output)
            {
            }

            public int ExitCode
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return default(int);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                }
            }

            public string Output
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                }
            }
        }

        /// <summary>
        /// Reservations read when the validator is built. Later changes to the system are not in
        /// this array.
        /// </summary>
        private readonly UrlReservation[] reservations;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UrlValidator()
        {
        }

        /// <summary>
        /// Virtual so that the SSL subclass can add its binding check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool VerifyPortIsBound(ushort port)
        {
            return true;
        }

        /// <summary>
        /// ssl defaults to true, so without an argument the reservation is made for the https form
        /// of the URL.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Task<bool> ReservePort(ushort port, bool ssl = true)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Task<UrlReservation[]> GetReservationsAsync()
        {
            return null;
        }

        /// <summary>
        /// With ssl left at its default of true, only https reservations count for the port.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsReserved(ushort port, IEnumerable<UrlReservation> reservations, bool ssl = true)
        {
            return true;
        }

        /// <summary>
        /// Protected so that the SSL subclass can use the same shell runner to read the bindings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static Task<ProcessExitInfo> GetNetshOutputAsync(string arguments)
        {
            return null;
        }

        /// <summary>
        /// Only sets up the process for the given arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Process MakeNetshProcess(string arguments)
        {
            return null;
        }
    }
}
