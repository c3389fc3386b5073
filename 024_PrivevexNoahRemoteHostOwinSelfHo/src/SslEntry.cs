using System;
using System.Security.Principal;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// One SSL certificate binding read from the network shell output. The setters are private, so
    /// an instance can't change once it has been parsed.
    /// </summary>
    public class SslEntry
    {
        private string ipPort;

        private string hash;

        private Guid appId;

        /// <summary>
        /// Holds the IP and port pair as the shell prints it, not a split address.
        /// </summary>
        public string IpPort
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

        /// <summary>
        /// Holds the certificate thumbprint text from the binding.
        /// </summary>
        public string CertificateHash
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

        /// <summary>
        /// Holds the application GUID that owns the binding.
        /// </summary>
        public Guid ApplicationId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Guid);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        /// <summary>
        /// Builds an entry from one block of output. Each private Parse helper reads a single line
        /// of that block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SslEntry Parse(string block)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ParseIpPort(string line)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ParseCertHash(string line)
        {
            return null;
        }

        /// <summary>
        /// Turns the text of the application id line into a Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Guid ParseAppId(string line)
        {
            return default(Guid);
        }
    }
}
