using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Privevex.Noah.NoahServerRESTClient.Helpers
{
    /// <summary>
    /// Object serializer to base64 encode an object or un-base 64 encode a string to get an object
    /// </summary>
    class ObjectSerializer
    {
        /// <summary>
        /// Convert a base64 string to an object
        /// </summary>
        /// <param name="base64String">Base 64 Encoded String</param>
        public static Object StringToObject(string base64String)
        {
            // Throws FormatException on malformed base64. The bytes must form a BinaryFormatter
            // stream, as ObjectToString produces.
            byte[] bytes = Convert.FromBase64String(base64String);
            using (MemoryStream stm = new MemoryStream(bytes))
                return new BinaryFormatter().Deserialize(stm);
        }

        /// <summary>
        /// Convert an object to a base64 string
        /// </summary>
        /// <param name="obj">Object to make base64 encoded string with</param>
        public static String ObjectToString(Object obj)
        {
            using (MemoryStream stm = new MemoryStream())
            {
                // Serialize throws unless the runtime type of obj, and everything it references,
                // is marked serializable.
                new BinaryFormatter().Serialize(stm, obj);
                // ToArray copies only the bytes written, not the stream's spare buffer capacity.
                return Convert.ToBase64String(stm.ToArray());
            }
        }
    }
}
