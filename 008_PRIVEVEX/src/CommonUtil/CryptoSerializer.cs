/*
 * Writes an object graph to a file as encrypted BinaryFormatter output, and reads it back.
 * CryptoKeyUtility supplies the key and does the combined serialize-and-encrypt and
 * decrypt-and-deserialize steps. Deserialize mirrors Serialize: it sets up the formatter the same
 * way, including the optional assembly format, and takes the key from the same source.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;

namespace CommonUtil
{
    public class CryptoSerializer
    {
        public static void Serialize(string filename, object data, System.Runtime.Serialization.Formatters.FormatterAssemblyStyle? assemblyFormat = null)
        {
            // File.Create overwrites an existing file, and it runs before encryption does, so an
            // exception during encryption leaves the file empty.
            using (Stream file = File.Create(filename))
            {
                var formatter = new BinaryFormatter();
                if (assemblyFormat != null)
                    formatter.AssemblyFormat = assemblyFormat.Value;  // Needed for the LegacyConnectionConfig format (was IM, now in Engine

                // The key is fetched on every call, so a file can only be read back while GetKey
                // returns the key it was written with.
                byte[] key = CryptoKeyUtility.GetKey();

                byte[] encrypted = CryptoKeyUtility.GetEncryptedSerialize(formatter, data, key);
                file.Write(encrypted, 0, encrypted.Length);
            }
        }

        public static object Deserialize(string filename, System.Runtime.Serialization.Formatters.FormatterAssemblyStyle? assemblyFormat = null)
        {
            // The whole file is read into memory before decryption.
            byte[] encrypted = File.ReadAllBytes(filename);

            var formatter = new BinaryFormatter();
            if (assemblyFormat != null)
                formatter.AssemblyFormat = assemblyFormat.Value;  // Needed for the LegacyConnectionConfig format (was IM, now in Engine

            byte[] key = CryptoKeyUtility.GetKey();

            object data = CryptoKeyUtility.GetDecryptedDeserialize(formatter, encrypted, key);

            return data;
        }
    }
}
