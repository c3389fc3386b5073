/*
 * Static helpers for encrypting and decrypting byte arrays with AES, formatting and truncating
 * times, giving the path of the remote host file, and loading a HIPAA logger from an assembly at
 * run time. WriteData and ReadData both build their cipher with CreateAes, which derives the same
 * key every time. Because of that, data written by one process can be read by another.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.IO;
using System.Security.Permissions;
using PRIVEVEX.Noah.CommonUtil;
using Privevex.Utility;
using NoahDataInterfaces;

namespace CoreHelper
{
    [Serializable]
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0024000004800000940000000602000000240000525341310004000001000100efc3b8412b0cb2e06553d994830aa5f6fc344340b45e219fab0dca4fb1f536cc4edadf0a641162e458c76c59016709ea75e27c95f7168fdafee0ae624da54d07bf6e67362dc5f8fc78d27d267bc649d5dec07b5ddbc94a6e735bde9be316f9b19cb6645adf54862fc2073d406ea89b4b66d73d44eaf43592fbdd17ec6276cbbd")]
    public class Utils
    {
        // Logger to log information
        public static log4net.ILog VLog = log4net.LogManager.GetLogger(typeof(Utils));

        /// <summary>
        /// The output is a 16-byte IV followed by CBC ciphertext with PKCS7 padding. For example, a
        /// 20-byte input is padded to 32 bytes, so the result is 48 bytes long.
        /// </summary>
        public static byte[] WriteData(byte[] input)
        {
            // AES with a fresh IV, which is written ahead of the encrypted bytes.
            using (Aes aes = CreateAes())
            using (MemoryStream ms = new MemoryStream())
            {
                aes.GenerateIV();
                ms.Write(aes.IV, 0, aes.IV.Length);
                // The CryptoStream must be disposed before ToArray, because disposing it writes
                // the final padded block. ToArray still works on the MemoryStream after it is
                // closed.
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    cs.Write(input, 0, input.Length);
                return ms.ToArray();
            }
        }

        public static byte[] ReadData(byte[] input)
        {
            using (Aes aes = CreateAes())
            {
                // BlockSize is 128 bits, so the first 16 bytes are taken as the IV. An input
                // shorter than 16 bytes makes Array.Copy throw.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(input, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(input, iv.Length, input.Length - iv.Length);
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(typeof(Utils).FullName));
            return aes;
        }

        // Location of the remote host cnf file on the local machine
        private static readonly string REMOTE_HOST_CNF_PATH =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                string.Format("PRIVEVEX{0}Noah4{0}RemoteHost.cnf", Path.DirectorySeparatorChar));

        public static string FormatDateTime(DateTime dt)
        {
            // The invariant culture and the 24-hour HH pattern give the same text whatever the
            // machine's locale is.
            return dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static DateTime DateTimePrecisionSeconds(DateTime dt)
        {
            // The fraction of a second is cut off.
            return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerSecond, dt.Kind);
        }

        public static string RemoteHostCnfPath
        {
            get
            {
                return REMOTE_HOST_CNF_PATH;
            }
        }

        public static INoah4HIPAALog LoadHIPAALogAssembly(string databaseInterfacePath)
        {
            // The first class of the assembly that implements INoah4HIPAALog is created; null when
            // the assembly cannot be loaded or holds none, so callers must cope with no HIPAA logger.
            try
            {
                // The type that GetTypes returns first wins. If that type has no parameterless
                // constructor, or GetTypes fails, the exception is logged below and null is
                // returned.
                foreach (Type type in Assembly.LoadFrom(databaseInterfacePath).GetTypes())
                {
                    if (type.IsClass && !type.IsAbstract && typeof(INoah4HIPAALog).IsAssignableFrom(type))
                        return (INoah4HIPAALog)Activator.CreateInstance(type);
                }
                VLog.ErrorFormat("Utils.LoadHIPAALogAssembly: No INoah4HIPAALog in {0}", databaseInterfacePath);
            }
            catch (Exception e)
            {
                VLog.ErrorFormat("Utils.LoadHIPAALogAssembly: Failed to load {0}: {1}", databaseInterfacePath, e);
            }
            return null;
        }
    }
}
