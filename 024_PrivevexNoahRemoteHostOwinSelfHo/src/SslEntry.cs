/*
 * Holds one SSL certificate binding read from the text netsh prints for "http show sslcert": its
 * IP:port, certificate hash and application GUID. Parse fills whichever of the three labels it
 * finds in one block. A block with no IP:port line keeps a null IpPort, which ParseSslEntries uses
 * to drop it.
 */
using System;
using System.Security.Principal;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    public class SslEntry
    {
        private string ipPort;

        private string hash;

        private Guid appId;

        public string IpPort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ipPort;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                ipPort = value;
            }
        }

        public string CertificateHash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return hash;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                hash = value;
            }
        }

        public Guid ApplicationId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return appId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                appId = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SslEntry Parse(string block)
        {
            var entry = new SslEntry();
            // A line is taken by the first label it contains, and a label seen twice keeps the
            // later value.
            foreach (string line in block.Split('\n'))
            {
                if (line.Contains("IP:port"))
                {
                    entry.IpPort = ParseIpPort(line);
                }
                else if (line.Contains("Certificate Hash"))
                {
                    entry.CertificateHash = ParseCertHash(line);
                }
                else if (line.Contains("Application ID"))
                {
                    entry.ApplicationId = ParseAppId(line);
                }
            }
            return entry;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ParseIpPort(string line)
        {
            return Regex.Match(line, @"port\s*:\s*(.+)$").Groups[1].Value.Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ParseCertHash(string line)
        {
            // Captures everything after the first colon, trimmed.
            return Regex.Match(line, @":\s*(.+)$").Groups[1].Value.Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Guid ParseAppId(string line)
        {
            Guid appId;
            // Takes the text from the first opening brace to the last closing one; Guid.Empty when
            // there is none or it does not parse as a GUID.
            return Guid.TryParse(Regex.Match(line, @"\{.+\}").Value, out appId) ? appId : Guid.Empty;
        }
    }
}
