using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Privevex.Noah.NoahServerRESTApi.Helpers
{
    /// <summary>
    /// Objects of the server (sessions, actions, wrapped requests) travel in the REST calls as
    /// base64 of their binary serialization.
    /// </summary>
    partial class ObjectSerializer
    {
        public static object BytesToObject(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }

        public static byte[] ObjectToBytes(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }
    }
}
