using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// Adds SSL certificate binding checks to the URL reservation checks of the base class.
    /// </summary>
    public class SslUrlValidator : UrlValidator
    {
        /// <summary>
        /// The certificate file and friendly name are used to find or install the certificate that
        /// a port is bound to.
        /// </summary>
        private readonly string certificateFile;

        private readonly string certFriendlyName;

        /// <summary>
        /// A snapshot of the bindings taken once for this validator. Bindings added later are not
        /// in it.
        /// </summary>
        private readonly SslEntry[] sslEntries;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SslUrlValidator(string certificateFile, string certFriendlyName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Task<SslEntry[]> GetSslEntriesAsync()
        {
            return null;
        }

        /// <summary>
        /// Overrides the base check so it can also cover the SSL binding for the port.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool VerifyPortIsBound(ushort port)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsBound(ushort port, IEnumerable<SslEntry> sslEntries)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Task<bool> ApplySslCert(ushort port)
        {
            return null;
        }

        /// <summary>
        /// The out certificate is null in every case, whatever the result says.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryInstallCert(string friendlyName, out X509Certificate2 certificate)
        {
            certificate = null;
            return true;
        }

        /// <summary>
        /// Defaults to ReadWrite, because installing needs write access to the store.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static X509Store OpenStore(StoreName name, StoreLocation location, OpenFlags flags = OpenFlags.ReadWrite)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InstallCertificate(X509Certificate2 certificate)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private X509Certificate LoadCertificate(string filename)
        {
            return null;
        }

        /// <summary>
        /// Looks the certificate up by friendly name, not by thumbprint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static X509Certificate2 FindCertificate(string friendlyName)
        {
            return null;
        }
    }
}
