using CoreUtil;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System;
using System.Security.Cryptography;
using System.Text;

namespace NoahServerService.TLS
{
    /// <summary>
    /// Passphrases and keys of the private CA's certificates. A passphrase file holds a random text;
    /// the PKCS#12 password is derived from that text with a salt, so the file alone does not open
    /// the certificate.
    /// </summary>
    internal static class GenerateHelper
    {
        private const string passphraseChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private const int rsaKeyBits = 2048;

        /// <summary>
        /// A new random text of the given length to save (savePassphrase) and the password made from
        /// it; every call generates one.
        /// </summary>
        internal static string GeneratePassword(int length, string entropy, out string savePassphrase, out bool bGenerated)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }

            var text = new StringBuilder(length);
            foreach (byte b in bytes)
            {
                text.Append(passphraseChars[b % passphraseChars.Length]);
            }

            savePassphrase = text.ToString();
            bGenerated = true;

            return passphraseFromString(savePassphrase, entropy);
        }

        /// <summary>
        /// The password for a saved passphrase text: PBKDF2 of the text, the entropy as its salt.
        /// </summary>
        internal static string passphraseFromString(string text, string entropy)
        {
            using (var kdf = new Rfc2898DeriveBytes(text, Encoding.UTF8.GetBytes(entropy), 10000))
            {
                return Convert.ToBase64String(kdf.GetBytes(24));
            }
        }

        /// <summary>
        /// A new RSA key pair for the certificate named; returns the public key.
        /// </summary>
        internal static AsymmetricKeyParameter GenerateRandomKeys(string name, out RsaPrivateCrtKeyParameters privateKey)
        {
            var keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(new KeyGenerationParameters(new SecureRandom(), rsaKeyBits));
            AsymmetricCipherKeyPair keyPair = keyPairGenerator.GenerateKeyPair();
            privateKey = (RsaPrivateCrtKeyParameters)keyPair.Private;
            Logger.V(Logger.FAST1, "Generated RSA keys (" + rsaKeyBits + " bits) for " + name);

            return keyPair.Public;
        }
    }
}
