using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DrameFen;

namespace VelnelinDataObjects
{
    public enum LicenseType
    {
        Demo = 1,
        Enterprise = 2
    }

    public enum LicenseAlarm
    {
        NoAlarm, RepeatAlarm, LastDate, Expired
    }

    /// <summary>
    /// What the tool's licence grants, as the licence manager read it. This is the demo build: its licence
    /// comes from the licence folder.
    /// </summary>
    public class LicenseInfo
    {
        private LicenseAlarm _ExpirationAlarm = LicenseAlarm.Expired;

        public bool DemoVersion { get; set; } = true;
        public bool LicenseActive { get; set; }
        public string SharedPassword { get; set; } = "";
        public string LicenseOwner { get; set; } = "";
        public LicenseType LicenseType { get; set; }
        public string LicensLocation { get; set; } = "";
        public DateTime LicenseExpiration { get; set; } = DateTime.Today;
        public string LicenseServer { get; set; } = "";
        public string Product { get; set; } = "";
        public string ModuleCode { get; set; } = "";
        public string LicenseMessage { get; set; } = "";

        /// <summary>
        /// Called when the licence has been read again.
        /// </summary>
        public MyCallbackFunction LicenseChange;

        /// <summary>
        /// The licence manager sets the alarm last, so setting it reports the change.
        /// </summary>
        public LicenseAlarm ExpirationAlarm
        {
            get { return _ExpirationAlarm; }
            set
            {
                _ExpirationAlarm = value;
                if (LicenseChange != null)
                {
                    LicenseChange();
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Licensed to: {0}\r\nProduct: {1}\r\nModule: {2}\r\nType: {3}\r\nExpires: {4:d}\r\nLicence server: {5}\r\nLicence file: {6}\r\nActive: {7}\r\n{8}",
                LicenseOwner, Product, ModuleCode, LicenseType, LicenseExpiration, LicenseServer, LicensLocation, LicenseActive, LicenseMessage);
        }
    }

    public class LicenseInfoManager
    {
        /// <summary>
        /// The value of a "Name=Value" line of the licence file; empty when the file has none.
        /// </summary>
        public string GetPropertyString(string file, string name)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.StartsWith(name + "=", StringComparison.Ordinal))
                {
                    return line.Substring(name.Length + 1).Trim();
                }
            }
            return "";
        }
    }
}

namespace DrameFen
{
    public delegate void MyCallbackFunction();

    /// <summary>
    /// Return codes of the licence library.
    /// </summary>
    internal static class PPERRCODE
    {
        internal const int PPERR_NOERROR = 0;
        internal const int PPERR_NOHANDLE = 1;
        internal const int PPERR_BADKEY = 2;
        internal const int PPERR_BADKEYDATE = 3;
        internal const int PPERR_EVALEXPIRE = 4;
        internal const int PPERR_BUFFEROVERFILL = 5;

        internal static string GetPPERRCodeErrorString(int code)
        {
            switch (code)
            {
                case PPERR_NOERROR: return "No error.";
                case PPERR_NOHANDLE: return "The licence file could not be opened.";
                case PPERR_BADKEY: return "The licence key is not valid.";
                case PPERR_BADKEYDATE: return "The licence key does not match its date.";
                case PPERR_EVALEXPIRE: return "The evaluation period has expired.";
                case PPERR_BUFFEROVERFILL: return "The licence value does not fit the buffer.";
                default: return "Licence error " + code + ".";
            }
        }
    }

    /// <summary>
    /// The licence variables the tool reads; numbered as in the licence library's variable list, the
    /// product's own values in its user-defined slots.
    /// </summary>
    internal enum PP_VAR_CHAR
    {
        PP_VARCHAR_CUSTCODE = 1,
        PP_VARCHAR_PROD = 10,
        PP_VARCHAR_MODCODE = 11,
        PP_VARCHAR_EVALCODE = 12,
        PP_VARCHAR_SSCODE = 13,
        PP_VARCHAR_KEYNAME = 14,
        PP_VARCHAR_KEYPW = 33
    }

    internal enum PP_VAR_NUM
    {
        PP_VARNUM_FLOAT_NAMEDEF = 9
    }

    internal enum PP_VAR_DATE
    {
        PP_VARDATE_EXPEVAL = 1,
        PP_VARDATE_EXPEV = 2
    }

    internal partial class LicensMgr
    {
        /// <summary>
        /// Encrypts the licence file in place with the shared password, as the licence bundle is.
        /// </summary>
        private static void Encrypt(string file, string password)
        {
            using (RijndaelManaged rijAlg = Key(password))
            {
                byte[] plain = File.ReadAllBytes(file);
                File.WriteAllBytes(file, rijAlg.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        private static void Decrypt(string file, string password)
        {
            using (RijndaelManaged rijAlg = Key(password))
            {
                byte[] cipher = File.ReadAllBytes(file);
                File.WriteAllBytes(file, rijAlg.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static RijndaelManaged Key(string password)
        {
            RijndaelManaged rijAlg = new RijndaelManaged();
            Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password ?? "", new byte[16]);
            rijAlg.Key = key.GetBytes(rijAlg.KeySize / 8);
            rijAlg.IV = key.GetBytes(rijAlg.BlockSize / 8);
            return rijAlg;
        }
    }
}
