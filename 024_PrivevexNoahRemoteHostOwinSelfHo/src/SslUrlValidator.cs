/*
 * Adds the SSL side to the URL reservation check: a port passes only when it is reserved and a
 * certificate is bound to it. The constructor snapshots the existing bindings from netsh. For a
 * port missing from that snapshot, the certificate is found by friendly name in the local
 * machine's personal store, installed from the file if absent, and bound with "http add sslcert".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    public class SslUrlValidator : UrlValidator
    {
        private readonly string certificateFile;

        private readonly string certFriendlyName;

        private readonly SslEntry[] sslEntries;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SslUrlValidator(string certificateFile, string certFriendlyName)
        {
            this.certificateFile = certificateFile;
            this.certFriendlyName = certFriendlyName;
            // Runs after the base constructor, so both netsh snapshots exist before any check;
            // this list is not reread, so bindings added later are not in it.
            sslEntries = GetSslEntriesAsync().Result;
        }

        /// <summary>
        /// None when netsh fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<SslEntry[]> GetSslEntriesAsync()
        {
            var result = await GetNetshOutputAsync("http show sslcert");
            return result.ExitCode != 0 ? new SslEntry[0] : result.Output.ParseSslEntries().ToArray();
        }

        /// <summary>
        /// Overrides the base check so it can also cover the SSL binding for the port; a port
        /// without one gets the certificate bound now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool VerifyPortIsBound(ushort port)
        {
            return base.VerifyPortIsBound(port) && (IsBound(port, sslEntries) || ApplySslCert(port).Result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsBound(ushort port, IEnumerable<SslEntry> sslEntries)
        {
            return sslEntries.Any(e => e.IpPort.EndsWith(":" + port));
        }

        /// <summary>
        /// The application id of the binding is this program's module id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ApplySslCert(ushort port)
        {
            X509Certificate2 certificate;
            if (!TryInstallCert(certFriendlyName, out certificate))
            {
                return false;
            }
            // The doubled braces emit literal braces around the GUID; the binding covers every
            // local address through 0.0.0.0.
            var result = await GetNetshOutputAsync($"http add sslcert ipport=0.0.0.0:{port} certhash={certificate.Thumbprint} appid={{{typeof(SslUrlValidator).Module.ModuleVersionId}}}");
            return result.ExitCode == 0;
        }

        /// <summary>
        /// The certificate of that friendly name in the machine's store, installed there from the
        /// certificate file when it is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryInstallCert(string friendlyName, out X509Certificate2 certificate)
        {
            certificate = FindCertificate(friendlyName);
            // Without a certificate file, a missing certificate returns false and no binding is
            // attempted.
            if (certificate == null && !string.IsNullOrEmpty(certificateFile))
            {
                certificate = (X509Certificate2)LoadCertificate(certificateFile);
                // Named before it is added, so FindCertificate can locate it by this name later.
                certificate.FriendlyName = friendlyName;
                if (!InstallCertificate(certificate))
                {
                    certificate = null;
                }
            }
            return certificate != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static X509Store OpenStore(StoreName name, StoreLocation location, OpenFlags flags = OpenFlags.ReadWrite)
        {
            var store = new X509Store(name, location);
            store.Open(flags);
            return store;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InstallCertificate(X509Certificate2 certificate)
        {
            using (X509Store store = OpenStore(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Add(certificate);
            }
            // Returns true once Add returns; a failure opening the store or adding shows up as an
            // exception, not false.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private X509Certificate LoadCertificate(string filename)
        {
            using (Stream stream = File.OpenRead(filename))
            {
                // Read with no password; MachineKeySet and PersistKeySet put the private key in
                // the machine key store and keep it after this object is released.
                return new X509Certificate2(stream.ReadToEnd(), (string)null, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static X509Certificate2 FindCertificate(string friendlyName)
        {
            using (X509Store store = OpenStore(StoreName.My, StoreLocation.LocalMachine, OpenFlags.ReadOnly))
            {
                return store.Certificates.Cast<X509Certificate2>().FirstOrDefault(c => c.FriendlyName == friendlyName);
            }
        }
    }
}
