using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Privevex.Noah.Util
{
    /// <summary>
    /// Conversions between the REST API's strings and the server's values.
    /// </summary>
    public static class ICM
    {
        public static string GUIDToString(Guid guid)
        {
            return guid.ToString("N");
        }

        public static Guid StringToGUID(string text)
        {
            return new Guid(text);
        }

        // A date written in the given format; no date gives DateTime.MinValue.
        public static DateTime NoahRESTDateTime(string date, string format)
        {
            return string.IsNullOrEmpty(date) ? DateTime.MinValue : DateTime.ParseExact(date, format, CultureInfo.CurrentCulture);
        }
    }

    public static class HelperMethods
    {
        /// <summary>
        /// The login token: the text encrypted (AES) under the given 16-character key, in base64.
        /// </summary>
        public static class Security
        {
            public static string Encrypt(string text, string key)
            {
                using (Aes aes = Create(key))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }

            public static string Decrypt(string text, string key)
            {
                using (Aes aes = Create(key))
                {
                    byte[] data = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }

            private static Aes Create(string key)
            {
                Aes aes = Aes.Create();
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = aes.Key;
                return aes;
            }
        }
    }

    public static class HelperMethodsCore
    {
        public static class Misc
        {
            // The bytes as hex digits.
            public static string ByteArrayToString(byte[] bytes)
            {
                return bytes == null ? null : BitConverter.ToString(bytes).Replace("-", "");
            }

            // A birthday the server keeps as a special code (not an exact date) has no date to show.
            public static string PBDateTimeSpecialString(string specialCode)
            {
                return null;
            }

            // A date from the REST model as the server keeps a birthday; none for DateTime.MinValue.
            public static NoahDataObjects.DateTimeStamp PBDateTimeString(DateTime date)
            {
                return date == DateTime.MinValue ? null : new NoahDataObjects.DateTimeStamp { Type = NoahDataObjects.DateTimeStamp.dtposType.Exact, Date = date.Date };
            }
        }
    }

    public static class Encryption
    {
        public static byte[] ComputeHash(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            }
        }
    }

    public static class Log
    {
        public static void Information(string message)
        {
            log4net.l.log.Info(message);
        }
    }
}
