using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace CommonUtil
{
    /// <summary>
    /// The key and the AES encryption of CryptoSerializer. The key comes from the machine name, so
    /// a file reads back on the machine that wrote it.
    /// </summary>
    internal static class CryptoKeyUtility
    {
        internal static byte[] GetKey()
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
        }

        /// <summary>
        /// The serialized data encrypted with AES-256; the random IV leads the result.
        /// </summary>
        internal static byte[] GetEncryptedSerialize(IFormatter formatter, object data, byte[] key)
        {
            using (var aes = Aes.Create())
            using (var ms = new MemoryStream())
            {
                aes.Key = key;
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    formatter.Serialize(cs, data);
                return ms.ToArray();
            }
        }

        internal static object GetDecryptedDeserialize(IFormatter formatter, byte[] encrypted, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(encrypted, iv, iv.Length);
                aes.Key = key;
                aes.IV = iv;
                using (var ms = new MemoryStream(encrypted, iv.Length, encrypted.Length - iv.Length))
                using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    return formatter.Deserialize(cs);
            }
        }
    }
}
