using System;
using System.Linq;
using System.Security.Cryptography;
using NoahSystemCS_SharedLib;
using NoahWebIntegration;

namespace Noah
{
    /// <summary>
    /// Reads what an export message carries through the web database callback.
    /// </summary>
    public class Export : IDisposable
    {
        private IWebDatabaseCallback m_DatabaseCallback;

        public Export(IWebDatabaseCallback dbcb, string extension)
        {
            m_DatabaseCallback = dbcb;
        }

        public Noah4Patient LoadPatient(int patientid)
        {
            return m_DatabaseCallback.GetNoah4Patient(patientid);
        }

        public class ExportAction
        {
            public readonly int ActionID;
            public readonly int PatientID;

            public ExportAction(int actionid, int patientid)
            {
                ActionID = actionid;
                PatientID = patientid;
            }
        }

        public void Dispose()
        {
            m_DatabaseCallback = null;
        }
    }

    public static class NoahnsFunc
    {
        /// <summary>
        /// DES (CBC, PKCS7 padding); key and IV are the two halves of the MD5 hash of the key bytes.
        /// </summary>
        public static byte[] DesEncrypt(byte[] key, byte[] data)
        {
            byte[] hash = MD5.Create().ComputeHash(key);
            using (DES des = DES.Create())
            {
                des.Key = hash.Take(8).ToArray();
                des.IV = hash.Skip(8).ToArray();
                return des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}

namespace NoahWebIntegration
{
    public enum NoahExceptions
    {
        AUTHORIZATION_FAILED
    }

    public class GeneralException : Exception
    {
        public NoahExceptions Code { get; private set; }
        public string Where { get; private set; }

        public GeneralException(NoahExceptions code, string where, string message) : base(message)
        {
            Code = code;
            Where = where;
        }

        public GeneralException(int code, string message) : base(message)
        {
            Code = (NoahExceptions)code;
        }
    }

    /// <summary>
    /// Signs an export message with a new RSA key; the public half travels with the message.
    /// </summary>
    internal class Signature
    {
        internal enum CryptSection
        {
            CRYPT_TYPE_RSA
        }

        private readonly RSACryptoServiceProvider rsa;

        internal Signature(CryptSection type, int keySize)
        {
            rsa = new RSACryptoServiceProvider(keySize);
        }

        internal byte[] SignData(byte[] data)
        {
            return rsa.SignData(data, new SHA1CryptoServiceProvider());
        }

        internal byte[] PublicKey
        {
            get { return rsa.ExportParameters(false).Modulus; }
        }

        internal byte[] PublicKeyExponent
        {
            get { return rsa.ExportParameters(false).Exponent; }
        }
    }
}
