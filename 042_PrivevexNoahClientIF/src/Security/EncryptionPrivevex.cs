using System;
using System.Security.Cryptography;
using System.Text;

namespace Privevex.Security
{
    public static class EncryptionPrivevex
    {
        /// <summary>
        /// MD5 of the text in the given encoding, as 32 lower-case hex digits.
        /// </summary>
        public static string CalcMd5(Encoding Enc, string Text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in md5.ComputeHash(Enc.GetBytes(Text)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
