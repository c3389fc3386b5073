using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Security.Permissions;
using log4net;
using log4net.Core;

namespace Privevex.Utility
{
    /// <summary>
    /// Use this class to obfuscate objects to be used as hidden values in the settings collection.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey =
    "0024000004800000" +
    "940000000602000000240000" +
    "525341310004000001000100" +
    "EFC3B8412B0CB2E0" +
    "6553D994830AA5F6" +
    "FC344340B45E219F" +
    "AB0DCA4FB1F536CC" +
    "4EDADF0A641162E4" +
    "58C76C59016709EA" +
    "75E27C95F7168FDA" +
    "FEE0AE624DA54D07" +
    "BF6E67362DC5F8FC" +
    "78D27D267BC649D5" +
    "DEC07B5DDBC94A6E" +
    "735BDE9BE316F9B1" +
    "9CB6645ADF54862F" +
    "C2073D406EA89B4B" +
    "66D73D44EAF43592" +
    "FBDD17EC6276CBBD")]
    public sealed class Obfuscator
    {
        /// <summary>
        /// Private so the class is only used through its static members.
        /// </summary>
        private Obfuscator() { }

        /// <summary>
        /// Mixed into every byte; changing it makes hidden values saved earlier unreadable.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("Privevex.Utility.SettingsCollection");

        /// <summary>
        /// Turns a value into bytes that cannot be read in the settings file; GetHiddenObject
        /// reverses it.
        /// </summary>
        public static byte[] GetHiddenData(object data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, data);
                return WriteData(stream.ToArray());
            }
        }

        public static object GetHiddenObject(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(ReadData(data)))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// WriteData and ReadData must stay exact inverses, or hidden values saved earlier can no
        /// longer be read.
        /// </summary>
        private static byte[] WriteData(byte[] input)
        {
            // Each byte is mixed with the key and with the byte written before it.
            byte[] output = new byte[input.Length];
            byte previous = 0x5A;
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = (byte)(input[i] ^ Key[i % Key.Length] ^ previous);
                previous = output[i];
            }
            return output;
        }

        private static byte[] ReadData(byte[] input)
        {
            byte[] output = new byte[input.Length];
            byte previous = 0x5A;
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = (byte)(input[i] ^ Key[i % Key.Length] ^ previous);
                previous = input[i];
            }
            return output;
        }
    }
}
