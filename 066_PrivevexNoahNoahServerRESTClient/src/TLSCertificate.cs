using Microsoft.AspNet.SignalR.Client;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Privevex.Noah.NoahServerRESTClient
{
    /// <summary>
    /// Keeps a per-host root certificate in the CurrentUser Root store and accepts a server only if
    /// its chain contains that root.
    /// </summary>
    class TLSCertificate
    {
        /// <summary>
        /// Root certificate obtained from the server is saved here after it is retrieved from the
        /// server.
        /// </summary>
        static string folderPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ".Privevex/");
        /// <summary>
        /// Name parts: host "srv" gives file "_rootCertificate_srv.crt" under folderPath and
        /// subject "CN=srv".
        /// </summary>
        static string subjectNamePrefix = "CN=";
        static string filenamePrefix = "_rootCertificate_";
        static string fileExtension = ".crt";

        /// <summary>
        /// Static and set only by CheckOrGetCert. While it is null, PinPublicKey rejects every
        /// server, so LoadRootCertificate must run before any HTTPS or SignalR connection.
        /// </summary>
        static string rootThumbprint; 

        #region Public entry functions

        /// <summary>
        /// If we haven't previously obtained the root certificate from the server then do it now
        /// </summary>
        /// <param name="hostname">Server's hostname</param>
        /// <param name="serverPort">Server's port</param>
        internal static void LoadRootCertificate(string hostname, int serverPort)
        {
            // Throws instead of returning so no caller carries on without a pinned thumbprint.
            if (!CheckOrGetCert(hostname, serverPort))
            {
                throw new ApplicationException("Unable to retrieve root certificate from server " + hostname);
            }
        }
        #endregion

        #region Server side load operations

        /// <summary>
        /// Check if root certificate was already loaded. If so we don't have to walk the disk
        /// and read from the file, we can just check the Windows certstore to find if the certificate
        /// has already been added there. If it has then we're done. If it hasn't well then we have
        /// to install it.
        /// </summary>
        /// <param name="hostname">Server's hostname</param>
        /// <param name="serverPort">Server's port</param>
        static bool CheckOrGetCert(string hostname, int serverPort)
        {
            // The root certificate already exists. Let's double check if it's really
            // loaded
            X509Certificate2 certificate = null;
            // found starts false, so the first pass always runs.
            bool found = false;

            // Check if we already have the root certificate.
            if (!found)
            {
                // First pass: install from a file downloaded earlier. The friendly name is "Root"
                // for every host.
                found = TryInstallCert(
                    GenerateCertificateName("Root", "", ""),
                    Path.Combine(folderPath, 
                        GenerateCertificateName(filenamePrefix, hostname, fileExtension)),
                    StoreName.Root,
                    GenerateCertificateName(subjectNamePrefix, hostname, ""),
                    out certificate);
                // A certificate may come back while found stays false, as when it was already in
                // the store. Its thumbprint is kept either way.
                if (certificate != null)
                    rootThumbprint = certificate.Thumbprint;
            }

            // Download only when the first pass installed nothing.
            if(!found)
            {
                found = GetRootCertificateFromServer(hostname, serverPort,
                    GenerateCertificateName(filenamePrefix, hostname, fileExtension));

                if (found)
                {
                    TryInstallCert(
                        GenerateCertificateName("Root", "", ""),
                        Path.Combine(folderPath,
                            GenerateCertificateName(filenamePrefix, hostname, fileExtension)),
                        StoreName.Root,
                        GenerateCertificateName(subjectNamePrefix, hostname, ""),
                        out certificate);
                    if (certificate != null)
                        rootThumbprint = certificate.Thumbprint;
                    // After a download, success means a thumbprint is known, not that
                    // TryInstallCert returned true.
                    found = rootThumbprint != null;
                }
            }
            return found;
        }

        // get the root certificate for the computer, in case the client doesn't
        // already have it.
        static bool GetRootCertificateFromServer(string hostname, int serverPort, string filename)
        {
            // Does nothing if the folder already exists. DownloadFile needs the folder to be
            // present.
            Directory.CreateDirectory(folderPath);

            var certificatePath = Path.Combine(folderPath, filename);

            var webClient = new WebClient();
            webClient.DownloadFile(string.Format("http://{0}:{1}/", hostname, serverPort), certificatePath);

            return true;
        }
        #endregion

        #region Helper functions

        // if prefix = "CN=", this will generate the cert name for the subject of the root certificate
        // (the equivalent of the domain; for Noah a hostname is the equivalent of a domain)
        static string GenerateCertificateName(string prefix, string hostname, string postfix)
        {
            // Example: ("CN=", "srv", "") gives "CN=srv", and ("Root", "", "") gives "Root".
            return String.Format(prefix + hostname + postfix);
        }

        // preRead cert walks disk for file, returns X509Certificate2 object
        static X509Certificate2 ReadCertificate(string subjectName, string filename)
        {
            X509Certificate2 rootCertificate = null;

            if (File.Exists(filename))
            {
                rootCertificate = new X509Certificate2(filename);

                rootCertificate.FriendlyName = subjectName;
            }

            return rootCertificate;
        }

        static X509Certificate2 FindCertificateByThumbprint(StoreName storeName, string thumbprint)
        {
            // Read-only is enough for a lookup; the store is closed when the using block ends.
            using (var store = OpenStore(storeName, StoreLocation.CurrentUser, OpenFlags.ReadOnly))
            {
                // validOnly false returns the certificate even when Windows does not trust its
                // chain.
                return store.Certificates.Find(X509FindType.FindByThumbprint,
                    thumbprint.ToUpper(), false).
                    Cast<X509Certificate2>().FirstOrDefault();
            }
        }

        static X509Certificate2 FindCertificateByFriendlyName(StoreName storeName, string friendlyName)
        {
            using (var store = OpenStore(storeName, StoreLocation.CurrentUser, OpenFlags.ReadOnly))
            {
                // Only the first match counts; later certificates with the same friendly name are
                // ignored.
                return store.Certificates.Cast<X509Certificate2>().
                    FirstOrDefault(x => x.FriendlyName.Equals(friendlyName));
            }
        }
        #endregion

        #region Certificate management operations

        /// <summary>
        /// Install a certificate given a subject name and a filename. Can either find the certificate
        /// in the local system's certificate store or it can install it in there.
        /// </summary>
        /// <param name="friendlyName">A string we can use as a friendly name for the cert we're trying
        /// to install</param>
        /// <param name="filename">Filename where the root certificate we're looking for is stored</param>
        /// <param name="storeName">Store name to search for the certificate in or to install the
        /// certificate into</param>
        /// <param name="subjectName">Subject name of the certificate being searched for or installed</param>
        /// <param name="certificate">If true then the certificate was installed/found in the system's
        /// certificate store</param>
        /// <returns>true if successful, false otherwise</returns>
        static bool TryInstallCert(
            string friendlyName, string filename, 
            StoreName storeName, string subjectName,
            out X509Certificate2 certificate)
        {
            bool certificateInstalled = false;
            certificate = null;

            // See if certificate is already installed on this machine. If it is then
            // some other instance of this app has already installed it or this same instance
            // of this app had already installed it and since the app hasn't been restarted
            // since it was installed we now confirm that it is installed in the machine's
            // certificate manager.
            try
            {
                // A certificate found here is returned as is; certificateInstalled stays false in
                // that case.
                certificate = FindCertificateByFriendlyName(storeName, friendlyName);
                if(certificate == null)
                {
                    // Load certificate from local disk
                    var serverCertificate = LoadCertificate(subjectName, filename);
                    if(serverCertificate != null)
                    {
                        var rootCertificate = new X509Certificate2(serverCertificate);
                        rootCertificate.FriendlyName = friendlyName;
                        if(InstallCertificate(rootCertificate, storeName, subjectName))
                        {
                            // Re-read from the store so the caller gets the stored instance, found
                            // by thumbprint.
                            certificate = FindCertificateByThumbprint(storeName, rootCertificate.Thumbprint);
                            certificateInstalled = true;
                        }
                    }
                    else
                    {
                        // This and any exception from LoadCertificate are caught below. The result
                        // is false, with the message written only to debug output.
                        throw new ApplicationException("Unable to load the root certificate");
                    }
                }
            }
            catch(Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            return certificateInstalled;
        }
        #endregion

        #region WinRT CryptoMath certificate management operations

        // load the certificate from local disk
        // certificates are stored with the subjectName in CN=host
        static X509Certificate LoadCertificate(string subjectName, string filename)
        {
            X509Certificate serverCertificate = null;

            if (File.Exists(filename))
            {
                // Subject is compared exactly, e.g. "CN=srv", so a file issued for another host is
                // refused.
                serverCertificate = X509Certificate.CreateFromCertFile(filename);
                // Parent certificate binds by subject name not file name.
                if (!serverCertificate.Subject.Equals(subjectName))
                {
                    throw new ApplicationException("How did I get Root certificate with \n" + 
                        serverCertificate.Subject + " rather than " + subjectName + "?");
                }
            }
            else
            {
                throw new FileNotFoundException("Unable to find root certificate '" + filename + "'");
            }
            return serverCertificate;
        }

        // install the certificate to the local certificate cache
        static bool InstallCertificate(X509Certificate2 certificate, StoreName storeName, string subjectName)
        {
            bool loaded = false;

            using (var store = OpenStore(storeName, StoreLocation.CurrentUser))
            {
                var existing = store.Certificates.Find(
                    X509FindType.FindBySubjectName,
                    subjectName,
                    false);
                Console.WriteLine("Found " + existing.Count + " certificates");


                // Adds only when no certificate with this subject is present, and reports success
                // either way.
                if (existing.Count.Equals(0))
                {
                    store.Add(certificate);
                }
                loaded = true;
            }
            return loaded;
        }

        /// <summary>
        /// A helper function to shorten the syntax needed to open a certificate store with Read/Write
        /// access
        /// </summary>
        /// <param name="name">The certificate store's name</param>
        /// <param name="location">Current User/Local Machine</param>
        /// <returns>The opened certificate store</returns>
        static X509Store OpenStore(StoreName name, StoreLocation location, OpenFlags flags = OpenFlags.ReadWrite)
        {
            X509Store store = new X509Store(name, location);
            // Defaults to ReadWrite because InstallCertificate adds to the store.
            store.Open(flags);
            return store;
        }
        #endregion

        #region SSL/TLS functions for SignalR's HTTPS connection to the NoahServerREST's Kestral server

        /// <summary>
        /// Callback function used for server certificate validation. It implements the 
        /// SSL/TLS "pinned public key" algorithm which is used in many mobile app scenarios.
        /// This callback allows us to override the server certificate validation process for the
        /// purposes of allowing the self-signed server certificate.
        /// </summary>
        static bool PinPublicKeyUnknown(object sender, X509Certificate certificate,
            X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            var localRootCert = new X509Certificate2(Path.Combine(folderPath,
                GenerateCertificateName(filenamePrefix, "localhost", fileExtension)));
            var parentCert = chain.ChainElements[1].Certificate;
            return parentCert.RawData.SequenceEqual(localRootCert.RawData);
        }

        /// <remarks>
        /// Similar to PinPublicKey but logs certificate validation information messages which is useful
        /// to the client program when its logging messages are enabled. Subscribed by SignalR's client
        /// class.
        /// </remarks>
        internal static bool PinPublicKeyLogging(object sender, X509Certificate certificate,
            X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Same verdict as PinPublicKey; this only prints the outcome to the console.
            bool valid = PinPublicKey(sender, certificate, chain, sslPolicyErrors);
            Console.WriteLine("CertificateValidationStatus:" + (valid ? "Success" : "Failure"));
            return valid;
        }

        // this is called/registered as a callback from the http client class which implements
        // the validation of the server certificate while in communication with the server
        // this is the entry point you should take if your server side service is using
        // a self-signed certificate.  This function implements the "pinned public key" algorithm
        // that is used by many mobile apps today.
        internal static bool PinPublicKey(object sender, X509Certificate certificate,
            X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // The outcome rests only on matching the pinned thumbprint. It stays false until
            // LoadRootCertificate has set it.
            if (certificate == null || chain == null || rootThumbprint == null)
                return false;

            foreach (X509ChainElement element in chain.ChainElements)
            {
                // Any element counts, the leaf included. Thumbprints are hex strings, so case is
                // ignored.
                if (string.Equals(element.Certificate.Thumbprint, rootThumbprint, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
        #endregion
    }
}
