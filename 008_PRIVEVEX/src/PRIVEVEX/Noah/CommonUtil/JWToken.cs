/*
 * Builds and checks signed tokens of three dot-separated parts: the Base64 of the header JSON, the
 * Base64 of the payload JSON, and the Base64 of an HMAC-SHA256 over the first two parts joined by
 * a dot. MakeToken signs with a UTF-8 key string. ValidateToken splits a token through
 * GetTokenValues, signs its first two parts again with the same key, compares the signatures in
 * fixed time and then checks expiry. Standard Base64 with padding is used throughout, so parts may
 * contain '+', '/' and '='.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;

using PRIVEVEX.Noah.CommonUtil;

namespace PRIVEVEX.Noah.CommonUtil
{
    public class JWTokenHeader
    {
        public string alg { get; private set; }
        public string type { get; private set; }
    }

    public class JWTokenPayload
    {
        public string UserName { get; set; }
        public Guid GUID { get; set; }

        public DateTime ExpireryDate { get; set; }
        public int RefreshTimeSecs { get; set; }

        /// <summary>
        /// With no parameterless constructor, Json.NET deserialises through this one, matching its
        /// parameters to the JSON by name, and sets GUID afterwards.
        /// </summary>
        public JWTokenPayload(string userName, DateTime expireryDate, int refreshTimeSecs)
        {
            this.UserName = userName;
            this.ExpireryDate = expireryDate;
            this.RefreshTimeSecs = refreshTimeSecs;
        }
    }

    public class JWTSignature
    {
        public JWTSignature(byte[] signature)
        {
            this.Signature = signature;
        }

        public byte[] Signature { get; private set; }
    }

    public static class JWToken
    {
        static string Base64Encode(string plainText)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        static string Base64Decode(string base64EncodedData)
        {
            byte[] base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// ORs together the XOR of every byte pair instead of returning at the first difference, so
        /// the time taken depends only on the length; unequal lengths return false at once.
        /// </summary>
        private static bool FixedTimeEquals(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }

            int diff = 0;
            for (int i = 0; i < a.Length; i++)
            {
                diff |= a[i] ^ b[i];
            }

            return diff == 0;
        }

        public static string MakeToken(string Key, JWTokenHeader header, JWTokenPayload payload, out JWTSignature signature)
        {
            string serialisedHeader = JsonConvert.SerializeObject(header);
            serialisedHeader = Base64Encode(serialisedHeader);

            string serialisedPayload = JsonConvert.SerializeObject(payload);
            serialisedPayload = Base64Encode(serialisedPayload);

            string result = serialisedHeader + "." + serialisedPayload;

            // The key is the UTF-8 bytes of Key, and the signed text is the Base64 header and
            // payload exactly as they appear in the token.
            var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Key));
            var s = hmac.ComputeHash(Encoding.UTF8.GetBytes(result));

            signature = new JWTSignature(s);

            result += "." + System.Convert.ToBase64String(s);

            return result;
        }

        public static void GetTokenValues(string token, out JWTokenHeader h, out JWTokenPayload p, out JWTSignature signature)
        {
            // A token with fewer than three parts makes the indexing throw, and bad Base64 or JSON
            // throws from the decoders; nothing here catches these exceptions.
            string[] auth = token.Split('.');

            h = JsonConvert.DeserializeObject<JWTokenHeader>(Base64Decode(auth[0]));
            p = JsonConvert.DeserializeObject<JWTokenPayload>(Base64Decode(auth[1]));

            signature = new JWTSignature(Convert.FromBase64String(auth[2]));
        }

        public static bool ValidateToken(string Key, string token, out JWTokenPayload payload)
        {
            string[] auth = token.Split('.');

            // Header and payload combined and need to be checked, so create this string
            string headerAndPayloadConcat = auth[0] + '.' + auth[1];

            // Create the expected signature, that the passed value should be compared with
            JWTokenHeader header;
            JWTokenPayload tokenPayload;
            JWTSignature signature;

            GetTokenValues(token, out header, out tokenPayload, out signature);

            // Recreate a new token and check the values will be identical
            var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Key));
            // Signs the two parts as received, not a re-serialisation of the parsed objects, so
            // the check does not depend on how the JSON would be written back.
            var s = hmac.ComputeHash(Encoding.UTF8.GetBytes(headerAndPayloadConcat));

            // Set before the checks, so the caller gets the payload even when validation fails.
            payload = tokenPayload;

            // Compare signatures
            if (!FixedTimeEquals(signature.Signature, s))
            {
                return false;
            }

            // Check the expery date of the token hasn't been exceeded
            if (tokenPayload.ExpireryDate < DateTime.Now)
            {
                // Reached when the expiry is earlier than the local clock; the comparison ignores
                // DateTime.Kind, and an expiry equal to the current time still passes.
                return false;
            }

            // All checks have been passed successfully so return true
            return true;
        }
    }
}
