/*
 * Creates, stores and binds the TLS certificates for the service's REST and SignalR ports,
 * choosing a mode from the CA_Type setting. For a private CA it creates or loads a self-signed
 * root and a server certificate signed by it, saves both as passphrase-protected PKCS#12 files
 * under the common application data certs folder, installs them through SslUrlValidator, binds the
 * server certificate to both ports and starts a renewal timer. For a public CA it binds a
 * certificate already in the machine store. For any other value, or when the root install or first
 * binding fails, it only reserves the URLs. The server certificate's expiry is static state that
 * TLSCertRenewTimer reads and rewrites.
 */
using CoreUtil;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509.Extension;
using Org.BouncyCastle.X509;
using System.Security;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto.Prng;

namespace NoahServerService.TLS
{
    public class TLSCertificate
    {
        /// <summary>
        /// Certificate subject names and file names, read from settings once in the static
        /// constructor.
        /// </summary>
        private static PrivateCAConfig privCAConfig;
        private static int rootCertLifetimeYears;
        private static int srvCertLifetimeDays;
        private static int srvCertRenewBeforeExpireDays;
        private static int srvCertRenewTimerIntervalHours;
        private static string folderPath;
        /// <summary>
        /// Length requested from GeneratePassword for each new PKCS#12 passphrase.
        /// </summary>
        private const int passphraseLength = 30;
        internal const string entropy = @"F3kHJ09xtotdLzPfddAD0JZsoOcwZadqxibvrPSZ9x7BZTjQ1ue1QZEZUy4LGW9ICqwo1uXhDny6mzOk";    // now just used as salt, the value can be changed

        public static string CurrentCertPrivateKeyXML = null;
        /// <summary>
        /// Server certificate expiry in UTC; null means unknown, which makes the renewal timer
        /// regenerate on its next tick.
        /// </summary>
        private static DateTime? srvCertNotAfterDateUTC = null;
        /// <summary>
        /// The single renewal timer; null until StartRenewalTimer runs and again after
        /// StopRenewalTimer.
        /// </summary>
        private static TLSCertRenewTimer renewalTimer = null;

        /// <summary>
        /// Runs once before the type is first used, so the settings, the lifetimes (root 20 years,
        /// server 60 days, renewal 20 days before expiry) and the certs folder are set before any
        /// method reads them.
        /// </summary>
        static TLSCertificate()
        {
            privCAConfig = new PrivateCAConfig(Properties.Settings.Default.PrivCA_RootCert_SubjectName,
                                               Properties.Settings.Default.PrivCA_RootCert_FileName,
                                               Properties.Settings.Default.PrivCA_RootCert_PassphraseFileName,
                                               Properties.Settings.Default.PrivCA_SrvCert_SubjectName,
                                               Properties.Settings.Default.PrivCA_SrvCert_FileName,
                                               Properties.Settings.Default.PrivCA_SrvCert_PassphraseFileName);

            rootCertLifetimeYears = 20;
            srvCertLifetimeDays = 60;
            srvCertRenewBeforeExpireDays = 20;
            srvCertRenewTimerIntervalHours = 24;

            folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "certs");
        }

        internal static DateTime? SrvCertNotAfterDateUTC { get => srvCertNotAfterDateUTC; set => srvCertNotAfterDateUTC = value; }

        #region "Bind"

        internal static void BindCertificate(ushort restPortNumber, ushort signalRPortNumber)
        {
            // Any CA_Type other than the two names, including an empty one, reaches the default
            // branch.
            switch (Properties.Settings.Default.CA_Type)
            {
                case "PrivCA":
                    BindPrivCACert(privCAConfig.RootSubjectName,
                                   privCAConfig.RootFilename,
                                   privCAConfig.RootPassphraseFilename,
                                   privCAConfig.SrvCertSubjectName,
                                   privCAConfig.SrvCertFilename,
                                   privCAConfig.SrvCertPassphraseFilename,
                                   restPortNumber,
                                   signalRPortNumber);
                    break;
                case "PublicCA":
                    BindPublicCACert(Properties.Settings.Default.PublicCA_SrvCert_FriendlyName, restPortNumber, signalRPortNumber);
                    break;
                default:
                    // HTTP
                    BindPorts(restPortNumber, signalRPortNumber);
                    break;
            }
        }

        private static void BindPrivCACert(string rootSubjectName,
                                           string rootFilename, string rootPassphraseFilename,
                                           string srvCertSubjectName,
                                           string srvCertFilename, string srvCertPassphraseFilename,
                                           ushort restPortNumber, ushort signalRPortNumber)
        {
            // When either PKCS#12 file is missing, forceCreate makes CheckOrCreateCerts write a
            // new server certificate.
            bool forceCreate = !File.Exists(folderPath + "\\" + rootFilename) ||
                             !File.Exists(folderPath + "\\" + srvCertFilename);

            // Create certificate
            CheckOrCreateCerts(rootSubjectName, rootFilename, rootPassphraseFilename,
                               srvCertSubjectName, srvCertFilename, srvCertPassphraseFilename,
                               forceCreate);

            var sslbinder = new SslUrlValidator();
            // The root must install before any server binding. If it fails, or the REST port
            // binding fails, control drops to the URL-reservation fallback at the end and no
            // renewal timer starts.
            if (sslbinder.LoadRootCert(rootSubjectName, folderPath + "\\" + rootFilename, folderPath + "\\" + rootPassphraseFilename))
            {
                if (sslbinder.ApplyPrivCAServerCert(srvCertSubjectName, folderPath + "\\" + srvCertFilename, folderPath + "\\" + srvCertPassphraseFilename, restPortNumber, out var notAfterDateUTC))
                {
                    // A failed second binding leaves the expiry unknown, so the renewal timer
                    // retries it.
                    sslbinder.ApplyPrivCAServerCert(srvCertSubjectName, folderPath + "\\" + srvCertFilename, folderPath + "\\" + srvCertPassphraseFilename, signalRPortNumber, out var notAfterDateUTC2);

                    // Both bindings use the same file, so the REST port's date also stands for the
                    // SignalR port.
                    srvCertNotAfterDateUTC = notAfterDateUTC2 == null ? (DateTime?)null : notAfterDateUTC;

                    StartRenewalTimer(rootSubjectName, rootFilename, rootPassphraseFilename,
                                      srvCertSubjectName, srvCertFilename, srvCertPassphraseFilename,
                                      restPortNumber, signalRPortNumber);

                    return;
                }
            }

            BindPorts(restPortNumber, signalRPortNumber);
        }

        private static void BindPublicCACert(string friendlyName,
                                             ushort restPortNumber, ushort signalRPortNumber)
        {
            var sslbinder = new SslUrlValidator();
            // Once the REST port is bound, the SignalR result is ignored; only a failed REST
            // binding falls back to URL reservations.
            if (sslbinder.ApplyPublicCAServerCert(friendlyName, restPortNumber))
            {
                sslbinder.ApplyPublicCAServerCert(friendlyName, signalRPortNumber);

                return;
            }

            BindPorts(restPortNumber, signalRPortNumber);
        }

        // Bind without certificate (http)
        private static void BindPorts(ushort restPortNumber, ushort signalRPortNumber)
        {
            var binder = new UrlValidator();
            binder.VerifyPortIsBound(restPortNumber);
            binder.VerifyPortIsBound(signalRPortNumber);
        }

        #endregion

        #region "Certificate Management"

        /// <summary>
        /// The root is handled first because its private key signs the server certificate. The
        /// server certificate is regenerated when forced or when the root was just recreated.
        /// </summary>
        internal static void CheckOrCreateCerts(string rootSubjectName, string rootFilename, string rootPassphraseFilename,
                                                string srvSubjectName, string srvCertFilename, string srvCertPassphraseFilename,
                                                bool forceCreate)
        {
            bool generateRootCert;
            var caPrivateKey = GetOrCreateRootCert(rootSubjectName, folderPath + "\\" + rootFilename, folderPath + "\\" + rootPassphraseFilename, out generateRootCert);
            CheckOrCreateServerCert(srvSubjectName, folderPath + "\\" + srvCertFilename, rootSubjectName, caPrivateKey, folderPath + "\\" + srvCertPassphraseFilename, forceCreate || generateRootCert);
        }

        /// <summary>
        /// Reads the root with the Exportable flag so TransformRSAPrivateKey can export its private
        /// key. A missing file, or one ReadCertificate cannot open (for example because of a
        /// mismatched passphrase file), leads to a new root with generated set to true, which
        /// forces a new server certificate as well.
        /// </summary>
        private static AsymmetricKeyParameter GetOrCreateRootCert(string subjectName, string filename, string rootPassphraseFilename, out bool generated)
        {
            generated = false;

            if (!File.Exists(filename))
            {
                generated = true;

                return GenerateAndSaveRootCertificate(subjectName, filename, rootPassphraseFilename);
            }

            X509Certificate2 certificate = (X509Certificate2)ReadCertificate(subjectName, filename, rootPassphraseFilename, true);
            generated = certificate == null;

            return certificate == null ? GenerateAndSaveRootCertificate(subjectName, filename, rootPassphraseFilename) : TransformRSAPrivateKey(certificate.PrivateKey);
        }

        /// <summary>
        /// Any failure to open the file is swallowed and returned as null, which
        /// GetOrCreateRootCert treats as a reason to regenerate.
        /// </summary>
        internal static X509Certificate2 ReadCertificate(string subjectName, string filename, string passphraseFilename, bool exportable)
        {
            X509Certificate2 ret = null;

            try
            {
                ret = new X509Certificate2(filename, GenerateHelper.passphraseFromString(FileUtils.ReadTextFile(passphraseFilename), entropy), (exportable) ? X509KeyStorageFlags.Exportable : X509KeyStorageFlags.PersistKeySet);
            }
            catch (Exception e)
            {
                e.ToString();
            }

            return ret;
        }

        /// <summary>
        /// Converts a .NET RSA private key into a BouncyCastle key for signing. Keys that are
        /// neither RSACryptoServiceProvider nor RSACng give null.
        /// </summary>
        private static AsymmetricKeyParameter TransformRSAPrivateKey(AsymmetricAlgorithm privateKey)
        {
            RSACryptoServiceProvider rsaPriv1 = privateKey as RSACryptoServiceProvider;

            if (rsaPriv1 != null)
                return DotNetUtilities.GetRsaKeyPair(rsaPriv1.ExportParameters(true)).Private;

            RSACng rsaPriv = privateKey as RSACng;
            if (rsaPriv != null)
            {
                var param = rsaPriv.ExportParameters(true);

                // This is why the other RSACryptoServiceProvider is the first test, because the 
                // use of ToRSAParameters(true) from an RSACryptoServiceProvider was supported, but
                // the RSACng failure point was the Exponent containing 2 bytes instead of 4.
                //
                // So by sending the RSACryptoServiceProvider cast instead, we get a working conversion.
                var rsaPriv2 = new RSACryptoServiceProvider();
                rsaPriv2.ImportParameters(param);

                return DotNetUtilities.GetRsaKeyPair(rsaPriv2.ExportParameters(true)).Private;
            }
            return null;
        }

        private static void CheckOrCreateServerCert(string srvSubjectName, string srvCertFilename, string caSubjectName, AsymmetricKeyParameter caPrivateKey, string srvCertPassphraseFilename, bool forceCreate)
        {
            if (forceCreate || !File.Exists(srvCertFilename))
            {
                // If root cert has been regenerated, then 'srv cert' needs to be regenerated as well (otherwise REST client connection fails)
                GenerateAndSaveServerCertificate(srvSubjectName, srvCertFilename, caSubjectName, caPrivateKey, srvCertPassphraseFilename);
            }
        }

        /// <summary>
        /// Writes the root as PKCS#12 protected by the passphrase from GeneratePassword and returns
        /// its private key. The passphrase file receives savePassphrase only when bGenerated is
        /// set. Whatever that file holds must turn back into the export passphrase through
        /// passphraseFromString, because ReadCertificate and SslUrlValidator reopen the file that
        /// way.
        /// </summary>
        private static AsymmetricKeyParameter GenerateAndSaveRootCertificate(string subjectName, string filename, string rootPassphraseFilename)
        {
            //Certificates with RSA bit length less than 2048 are considered Unsecure. this could lead to security issues

            AsymmetricKeyParameter rootCAsubjectKeyPair = null;
            var rootCert = GenerateCACertificate(subjectName, ref rootCAsubjectKeyPair);
            string passphrase = GenerateHelper.GeneratePassword(passphraseLength, entropy, out string savePassphrase, out bool bGenerated);
            // A PKCS#12 export packs the certificate together with the private key set in
            // GenerateCACertificate.
            File.WriteAllBytes(filename, rootCert.Export(X509ContentType.Pkcs12, passphrase));
            if (bGenerated)
            {
                FileUtils.WriteTextFile(rootPassphraseFilename, savePassphrase);
            }

            return rootCAsubjectKeyPair;
        }

        /// <summary>
        /// Same save pattern as the root, including the passphrase-file rule. The server
        /// certificate is not put in any store here; SslUrlValidator installs it when binding.
        /// </summary>
        private static void GenerateAndSaveServerCertificate(string subjectName, string filename, string rootSubjectName, AsymmetricKeyParameter caPrivateKey, string srvCertPassphraseFilename)
        {
            //Certificates with RSA bit length less than 2048 are considered Unsecure. this could lead to security issues

            var Server = GenerateServerCertificate(subjectName, rootSubjectName, caPrivateKey);
            string passphrase = GenerateHelper.GeneratePassword(passphraseLength, entropy, out string savePassphrase, out bool bGenerated);
            File.WriteAllBytes(filename, Server.Export(X509ContentType.Pkcs12, passphrase));
            if (bGenerated)
            {
                FileUtils.WriteTextFile(srvCertPassphraseFilename, savePassphrase);
            }
            Logger.V(Logger.FAST, "Generated Server Certificate with subject: " + subjectName);
        }

        /// <summary>
        /// Builds a self-signed root: issuer and subject are both CN=subjectName, and validity runs
        /// from today's date for rootCertLifetimeYears. The new 2048-bit key signs the certificate
        /// itself with SHA-512/RSA and is returned through CaPrivateKey. The certificate is also
        /// added to the LocalMachine Root store.
        /// </summary>
        private static X509Certificate2 GenerateCACertificate(string subjectName, ref AsymmetricKeyParameter CaPrivateKey)
        {
            //Certificates with RSA bit length less than 2048 are considered Unsecure. this could lead to security issues

            //Generate CA Certificate
            X509V3CertificateGenerator CAGen = new X509V3CertificateGenerator();
            // The serial is a random value from 1 to Int64.MaxValue, drawn from the same generator
            // that later seeds the RSA key.
            SecureRandom random = new SecureRandom(new CryptoApiRandomGenerator());
            BigInteger serialNumber = BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);
            CAGen.SetSerialNumber(serialNumber);
            CAGen.SetIssuerDN(new X509Name("CN=" + subjectName));
            CAGen.SetSubjectDN(new X509Name("CN=" + subjectName));
            CAGen.SetNotBefore(DateTime.Now.Date);

            CAGen.SetNotAfter(DateTime.Now.Date.AddYears(rootCertLifetimeYears));

            //CA KEY
            var keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair caKeyPair = keyPairGenerator.GenerateKeyPair();
            CaPrivateKey = caKeyPair.Private;
            CAGen.SetPublicKey(caKeyPair.Public);

            //KEY USAGE 
            var usage = KeyUsage.CrlSign | KeyUsage.DataEncipherment | KeyUsage.DecipherOnly | KeyUsage.DigitalSignature | KeyUsage.EncipherOnly | KeyUsage.KeyAgreement | KeyUsage.KeyCertSign | KeyUsage.KeyEncipherment | KeyUsage.NonRepudiation;
            var usageExtension = new KeyUsage(usage);
            // Both the key usage and extended key usage extensions are marked critical.
            CAGen.AddExtension(X509Extensions.KeyUsage.Id, true, usageExtension);

            //EXTENDED KEY USAGE
            var oids = new ArrayList();
            oids.Add(KeyPurposeID.IdKPServerAuth);
            oids.Add(KeyPurposeID.IdKPClientAuth);
            var extendedUsage = new ExtendedKeyUsage(oids);
            CAGen.AddExtension(X509Extensions.ExtendedKeyUsage.Id, true, extendedUsage);

            //SELF SIGNED OR USE CA
            var signatureFactory = new Asn1SignatureFactory("SHA512WITHRSA", CaPrivateKey);
            var bouncyCert = CAGen.Generate(signatureFactory);
            // Round-trips through DER so the .NET certificate can carry the private key converted
            // with DotNetUtilities.ToRSA. The cast needs an RSA CRT key, which RsaKeyPairGenerator
            // produces.
            var dotnetCert = new X509Certificate2(DotNetUtilities.ToX509Certificate(bouncyCert).Export(X509ContentType.Cert))
            {
                PrivateKey = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)CaPrivateKey),
                FriendlyName = subjectName
            };

            //Add to certificate store
            var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            store.Add(dotnetCert);
            store.Close();

            return dotnetCert;
        }

        /// <summary>
        /// Issues a server certificate under the issuer's CN, valid from today for
        /// srvCertLifetimeDays (60) and signed with the issuer's private key. Its subject
        /// alternative names list only two IP addresses, non-critical. The key pair comes from
        /// GenerateHelper.GenerateRandomKeys. The subject key identifier is built from the server's
        /// public key, and the authority key identifier from the issuer's public key rebuilt from
        /// its modulus and public exponent.
        /// </summary>
        private static X509Certificate2 GenerateServerCertificate(string subjectName,
                                                                  string issuerName,
                                                                  AsymmetricKeyParameter issuerPrivKey)
        {
            //Generate Server Certificate
            X509V3CertificateGenerator SrvGen = new X509V3CertificateGenerator();
            SecureRandom random = new SecureRandom(new CryptoApiRandomGenerator());
            BigInteger serialNumber = BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);
            SrvGen.SetSerialNumber(serialNumber);
            SrvGen.SetIssuerDN(new X509Name("CN=" + issuerName));
            SrvGen.SetSubjectDN(new X509Name("CN=" + subjectName));
            SrvGen.SetNotBefore(DateTime.Now.Date);
            SrvGen.SetNotAfter(DateTime.Now.Date.AddDays(srvCertLifetimeDays));

            // Required for SSL certificates
            SrvGen.AddExtension(X509Extensions.SubjectAlternativeName.Id, false, new DerSequence(new GeneralName(GeneralName.IPAddress, "127.0.0.1"),
                                                                                                 new GeneralName(GeneralName.IPAddress, "127.48.48.1")));

            //SERVER KEY
            RsaPrivateCrtKeyParameters PrivateKey;
            var publicKey = GenerateHelper.GenerateRandomKeys("SRV", out PrivateKey);
            SrvGen.SetPublicKey(publicKey);

            // The cast throws unless the issuer key is an RSA CRT private key.
            var issuerKey = (RsaPrivateCrtKeyParameters)issuerPrivKey;
            SrvGen.AddExtension(X509Extensions.SubjectKeyIdentifier.Id, false, new SubjectKeyIdentifierStructure(publicKey));
            SrvGen.AddExtension(X509Extensions.AuthorityKeyIdentifier.Id, false, new AuthorityKeyIdentifierStructure(new RsaKeyParameters(false, issuerKey.Modulus, issuerKey.PublicExponent)));

            //KEY USAGE 
            var usage = KeyUsage.CrlSign | KeyUsage.DataEncipherment | KeyUsage.DecipherOnly | KeyUsage.DigitalSignature | KeyUsage.EncipherOnly | KeyUsage.KeyAgreement | KeyUsage.KeyCertSign | KeyUsage.KeyEncipherment | KeyUsage.NonRepudiation;
            KeyUsage usageExtension = new KeyUsage(usage);
            SrvGen.AddExtension(X509Extensions.KeyUsage.Id, true, usageExtension);
            //EXTENDED KEY USAGE
            var oids = new ArrayList();
            oids.Add(KeyPurposeID.IdKPServerAuth); //better work for my REST
            var extendedUsage = new ExtendedKeyUsage(oids);
            SrvGen.AddExtension(X509Extensions.ExtendedKeyUsage.Id, true, extendedUsage);

            //SELF SIGNED OR USE CA
            var signatureFactory = new Asn1SignatureFactory("SHA512WITHRSA", issuerPrivKey);
            var bouncyCert = SrvGen.Generate(signatureFactory);
            var dotnetCert = new X509Certificate2(DotNetUtilities.ToX509Certificate(bouncyCert).Export(X509ContentType.Cert));
            // The private key is attached so the PKCS#12 export in
            // GenerateAndSaveServerCertificate includes it.
            dotnetCert.PrivateKey = DotNetUtilities.ToRSA(PrivateKey);

            return dotnetCert;
        }

        #endregion

        #region "Timer routines"

        /// <summary>
        /// Creates the timer only when the PrivCA_RootCert_Err setting is false and no timer exists
        /// yet, so repeated BindCertificate calls share one timer. The interval passed is 60 * 1000
        /// = 60000 ms, so the expiry is checked once a minute.
        /// </summary>
        private static void StartRenewalTimer(string rootSubjectName, string rootFilename, string rootPassphraseFilename,
                                              string srvCertSubjectName, string srvCertFilename, string srvCertPassphraseFilename,
                                              ushort restPortNumber, ushort signalRPortNumber)
        {
            if (Properties.Settings.Default.PrivCA_RootCert_Err == false)
            {
                if (renewalTimer == null)
                {
                    int minuteMS = 60 * 1000;
                    //with certificate
                    renewalTimer = new TLSCertRenewTimer(srvCertRenewBeforeExpireDays, rootSubjectName, rootFilename, rootPassphraseFilename,
                                                         srvCertSubjectName, srvCertFilename, srvCertPassphraseFilename,
                                                         restPortNumber, signalRPortNumber, minuteMS);
                }
            }
        }

        /// <summary>
        /// Clears the field after stopping so that a later StartRenewalTimer can create a fresh
        /// timer.
        /// </summary>
        internal static void StopRenewalTimer()
        {
            if (renewalTimer != null)
            {
                renewalTimer.Stop();
                renewalTimer = null;
            }
        }

        #endregion
    }
}
