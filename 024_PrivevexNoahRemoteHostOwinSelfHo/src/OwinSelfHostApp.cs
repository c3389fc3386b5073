using Microsoft.Owin.Hosting;
using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// Owns the two running OWIN hosts. The hosts are kept in static fields, so there is only one
    /// pair per process.
    /// </summary>
    public static class OwinSelfHostApp
    {
        /// <summary>
        /// Disposing this handle shuts down the authorization host.
        /// </summary>
        private static IDisposable authServer;

        private static IDisposable apiServer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start()
        {
        }

        /// <summary>
        /// Takes the port number from an address string for use in the reservation and binding
        /// checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetPort(string addr)
        {
            return 0;
        }

        /// <summary>
        /// The result tells the caller whether both addresses passed the port checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ValidatePorts(string authAddress, string apiAddress)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateCertificate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Stop()
        {
        }
    }
}
