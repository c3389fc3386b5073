using CoreUtil;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace NoahServerService.TLS
{
    /// <summary>
    /// One binding from the "netsh http show sslcert" output, created only through Parse; the
    /// private setters fix the values once parsing is done.
    /// </summary>
    public class SslEntry
    {
        public string IpPort { get; private set; }
        public string CertificateHash { get; private set; }
        public Guid ApplicationId { get; private set; }

        /// <summary>
        /// Lines without a recognised label are ignored, so a block missing a field leaves that
        /// property null or Guid.Empty. IpPort stays null too, and IsBound then skips that
        /// entry.
        /// </summary>
        public static SslEntry Parse(string block)
        {
            var entry = new SslEntry();
            var lines = block.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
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

        private static string ParseIpPort(string line)
        {
            var match = Regex.Match(line, @".+?: (.+)$");
            return match.Groups[1].Value;
        }
        /// <summary>
        /// Same pattern as ParseIpPort: the hash is the text after the first ": ".
        /// </summary>
        private static string ParseCertHash(string line)
        {
            var match = Regex.Match(line, @".+?: (.+)$");
            return match.Groups[1].Value;
        }
        /// <summary>
        /// Captures from the first opening brace to the last closing brace on the line, because the
        /// .+ inside the group is greedy, and hands that braced text to the Guid constructor.
        /// </summary>
        private static Guid ParseAppId(string line)
        {
            var match = Regex.Match(line, @".*?({.+}).*?");
            if (match.Groups.Count >= 2)
            {
                var guid = match.Groups[1].Value;
                return new Guid(guid);
            }
            return Guid.Empty;
        }
    }

    /// <summary>
    /// Adds SSL-binding checks and certificate installation on top of UrlValidator's URL
    /// reservations; constructing one runs netsh twice (urlacl in the base constructor, then
    /// sslcert) and blocks until both have finished.
    /// </summary>
    internal class SslUrlValidator : UrlValidator
    {
        /// <summary>
        /// Snapshot of the SSL bindings taken when the validator is constructed.
        /// </summary>
        private readonly SslEntry[] sslEntries;

        public SslUrlValidator()
        {
            // Blocks on the async netsh call with .Result, so the constructor returns only after
            // netsh has exited.
            sslEntries = GetSslEntriesAsync().Result;
        }

        private static async System.Threading.Tasks.Task<SslEntry[]> GetSslEntriesAsync()
        {
            // A non-zero netsh exit code gives an empty array, so IsBound then reports every port
            // as unbound and VerifyPortIsBound falls back to the URL reservation check.
            var result = await GetNetshOutputAsync("http show sslcert");
            if (result.ExitCode != 0)
            {
                return Array.Empty<SslEntry>();
            }

            var text = result.Output;
            // Splitting on all three line-ending forms means no line keeps a trailing '\r'.
            var lines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
            int i = 0;
            string line;
            // Scans for the header line and leaves i at the index just after it; if the header
            // never appears, i ends at lines.Length. Split always returns at least one element, so
            // the first read of lines[0] always finds one.
            do
            {
                line = lines[i];
                i++;
                if (line.StartsWith("SSL Certificate bindings"))
                {
                    // this is the first line we want to parse.
                    break;
                }
            } while (i < lines.Length);
            // Hands the lines from index i onward to BlockSplitter and parses each block it yields
            // into an SslEntry.
            return BlockSplitter.SplitBlocks(lines, i).Select(SslEntry.Parse).ToArray();
        }

        public override bool VerifyPortIsBound(ushort port)
        {
            bool result = IsBound(port);
            if (result == false)
            {
                result = base.VerifyPortIsBound(port);
            }
            return result;
        }

        internal bool IsBound(ushort port)
        {
            // Since the user can alter the ssl settings from the webpage, we have to reload every time from the system
            SslEntry[] sslEntries = GetSslEntriesAsync().Result;
            return sslEntries.Any(x => x.IpPort != null && x.IpPort.EndsWith(":" + port));
        }

        /// <summary>
        /// Installs the root certificate file into the LocalMachine AuthRoot store under the
        /// friendly name "RootCA". The first load, with the Exportable flag, throws on an
        /// unreadable file or a wrong passphrase; that is reported as false before anything is
        /// installed, and so is any exception from the install step.
        /// </summary>
        internal bool LoadRootCert(string subjectName, string filename, string passphraseFilename)
        {
            X509Certificate2 certificate;
            try
            {
                // Connection only allowed from own machine
                certificate = (X509Certificate2)LoadCertificate(subjectName, filename, passphraseFilename, true);

                if (TryInstallCert("RootCA", filename, passphraseFilename, StoreName.AuthRoot, out certificate) == true)
                {
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        internal bool ApplyPrivCAServerCert(string subjectName, string filename, string passphraseFilename, ushort port, out Nullable<DateTime> notAfterDateUTC)
        {
            X509Certificate2 certificate;
            notAfterDateUTC = null;

            try
            {
                // Many connections to ip:port with csp private key
                certificate = (X509Certificate2)LoadCertificate(subjectName, filename, passphraseFilename, false);

                // The load above only shows that the file and passphrase open; the certificate
                // that gets installed and bound comes from TryInstallCert. Its NotAfter is local
                // time, so it is converted to UTC to match the DateTime.UtcNow test in
                // TLSCertRenewTimer.
                if (TryInstallCert("SrvCert", filename, passphraseFilename, StoreName.My, out certificate) == true)
                {
                    // Record NotAfterDate
                    notAfterDateUTC = certificate.NotAfter.ToUniversalTime();

                    BindCertificate(certificate.Thumbprint, port);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Binds a certificate already present in LocalMachine My, found case-insensitively by
        /// friendly name; nothing is installed here. The result is false only when an exception is
        /// thrown.
        /// </summary>
        internal bool ApplyPublicCAServerCert(string friendlyName, ushort port)
        {
            X509Certificate2 certificate;

            try
            {
                // Many connections to ip:port with csp private key
                certificate = FindCertificateByFriendlyName(StoreName.My, friendlyName);

                if (certificate != null)
                {
                    BindCertificate(certificate.Thumbprint, port);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        private void BindCertificate(string thumbprint, ushort port)
        {
            // Binds on all local addresses for the port. The tripled braces in the interpolated
            // string emit literal braces around Guid.Empty, giving appid={...}. WaitForExit makes
            // the method return only after netsh finishes.
            var proc = Process.Start("netsh", $"http add sslcert ipport=0.0.0.0:{port} certhash={thumbprint} appid={{{Guid.Empty}}}");
            proc.WaitForExit();
        }

        /// <summary>
        /// Opens the PKCS#12 bytes with the same passphrase derivation as LoadCertificate and then
        /// installs them. Exceptions from reading or decrypting propagate to the catch in
        /// LoadRootCert or ApplyPrivCAServerCert.
        /// </summary>
        private bool TryInstallCert(string friendlyName, string filename, string passphraseFilename, StoreName storeName, out X509Certificate2 certificate)
        {
            // MachineKeySet together with PersistKeySet keeps the private key in the machine key
            // store after this object is released, which the binding needs.
            certificate = new X509Certificate2(File.ReadAllBytes(filename),
                               GenerateHelper.passphraseFromString(FileUtils.ReadTextFile(passphraseFilename), TLSCertificate.entropy),
                               X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
            certificate.FriendlyName = friendlyName;

            return InstallCertificate(certificate, storeName);
        }

        /// <summary>
        /// Opens read-write by default; the caller owns the returned store and disposes it with
        /// using.
        /// </summary>
        private static X509Store OpenStore(StoreName name, StoreLocation location, OpenFlags flags = OpenFlags.ReadWrite)
        {
            var rootStore = new X509Store(name, location);
            rootStore.Open(flags);
            return rootStore;
        }

        /// <summary>
        /// Certificates found by the new certificate's subject name are removed before the add, and
        /// validOnly false makes expired or untrusted matches count too. The method always returns
        /// true; failures surface as exceptions.
        /// </summary>
        private static bool InstallCertificate(X509Certificate2 certificate, StoreName storeName)
        {
            // Assuming machine level only.

            // Remove any prior certime
            using (X509Store store = new X509Store(storeName, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);

                foreach (X509Certificate2 existingCert in store.Certificates.Find(X509FindType.FindBySubjectName, certificate.SubjectName.Name, false))
                {
                    store.Remove(existingCert);
                }

                store.Add(certificate);

                store.Close();
            }

            return true;
        }

        /// <summary>
        /// Opens the file with the Exportable flag when asked, otherwise with PersistKeySet; a
        /// missing file or wrong passphrase throws.
        /// </summary>
        private X509Certificate LoadCertificate(string subjectName, string filename, string passphraseFilename, bool exportable)
        {
            X509Certificate2 ret = new X509Certificate2(filename, GenerateHelper.passphraseFromString(FileUtils.ReadTextFile(passphraseFilename), TLSCertificate.entropy), (exportable) ? X509KeyStorageFlags.Exportable : X509KeyStorageFlags.PersistKeySet);

            return ret;
        }

        /// <summary>
        /// Case-insensitive thumbprint lookup in the LocalMachine store; returns the first match or
        /// null.
        /// </summary>
        private static X509Certificate2 FindCertificateByThumbprint(StoreName storeName, string thumbprint)
        {
            using (var rootStore = OpenStore(storeName, StoreLocation.LocalMachine))
            {
                var storeCertificates = rootStore.Certificates;

                var cert = storeCertificates.Cast<X509Certificate2>()
                    .Where(x => x.Thumbprint.Equals(thumbprint, StringComparison.OrdinalIgnoreCase))
                    .ToArray();

                return cert.FirstOrDefault();
            }
        }

        /// <summary>
        /// Like FindCertificateByThumbprint but matches FriendlyName case-insensitively. It returns
        /// null when nothing matches, and ApplyPublicCAServerCert then binds nothing.
        /// </summary>
        private static X509Certificate2 FindCertificateByFriendlyName(StoreName storeName, string friendlyName)
        {
            using (var rootStore = OpenStore(storeName, StoreLocation.LocalMachine))
            {
                var storeCertificates = rootStore.Certificates;

                var cert = storeCertificates.Cast<X509Certificate2>()
                    .Where(x => x.FriendlyName.Equals(friendlyName, StringComparison.OrdinalIgnoreCase))
                    .ToArray();

                return cert.FirstOrDefault();
            }
        }
    }
}
