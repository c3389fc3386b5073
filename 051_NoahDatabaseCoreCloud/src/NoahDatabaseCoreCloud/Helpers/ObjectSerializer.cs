/*
 * Converts objects to and from Base64 text with BinaryFormatter and turns UTF-8 bytes into LINQ
 * XML. StringToObject decodes the text and deserializes through the nested binder, which resolves
 * each named type and throws unless both the assembly-name check and IsAllowed accept it.
 * ObjectToString writes without a binder, so its output reads back only when every type in it
 * passes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Linq;

namespace NoahDatabaseCoreCloud.Helpers
{
    /// <summary>
    /// Serialize objects back and forth for string, XML and byte array formats. 
    /// </summary>
    class ObjectSerializer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StringToObject(string base64String)
        {
            // Null or empty input yields null; text that is not valid Base64 makes
            // FromBase64String throw a FormatException.
            if (String.IsNullOrEmpty(base64String))
            {
                return null;
            }

            // Convert the Base64 UUEncoded input into binary output.

            byte[] arrBytes = Convert.FromBase64String(base64String);

            // Read the data into a MemoryStream and deserialize into an object
            // and return the value.

            using (MemoryStream mS = new MemoryStream(arrBytes))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder is set before Deserialize so every type named in the stream goes
                // through BindToType; a rejected type ends deserialization with a
                // SerializationException.
                bf.Binder = new AllowedTypesBinder();

                object result = bf.Deserialize(mS);

                return result;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ObjectToString(object obj)
        {
            // Memory stream into which we'll serialize.
            using (MemoryStream mS = new MemoryStream())
            {
                // Create a serializer
                BinaryFormatter bf = new BinaryFormatter();

                // Serialize the object into the stream.
                bf.Serialize(mS, obj);

                // Convert the byte array to a Base64 UUEncoded string and return.
                return System.Convert.ToBase64String(mS.ToArray());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static XDocument ConvertBytesToXML(byte[] data)
        {
            var document = new XmlDocument();
            // With no resolver, external resources the XML refers to are not fetched while
            // loading.
            document.XmlResolver = null;
            document.LoadXml(System.Text.Encoding.UTF8.GetString(data));

            var xDoc = new XDocument();
            // Disposing the writer at the end of the using statement commits the copied nodes into
            // xDoc before it is returned.
            using (var xmlWriter = xDoc.CreateWriter())
                document.WriteTo(xmlWriter);

            return xDoc;
        }

        /// <summary>
        /// Only lets types from the core library and the Noah libraries be deserialized.
        /// </summary>
        private sealed class AllowedTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                string name = new AssemblyName(assemblyName).Name;
                if (name != "mscorlib" && !name.StartsWith("Noah", StringComparison.OrdinalIgnoreCase))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }

                // Passing true makes an unknown type throw, so IsAllowed never receives null.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }

                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, recursively: int[][] leads to int[],
                // then to int.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }

                // For a closed generic, every type argument must pass before the open definition
                // is checked; List<Guid> passes on Guid, then on List<>'s namespace.
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                        {
                            return false;
                        }
                    }
                    type = type.GetGenericTypeDefinition();
                }

                if (typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }

                // Any non-delegate type from an assembly whose name begins with Noah, in any case,
                // is accepted without further checks.
                if (type.Assembly.GetName().Name.StartsWith("Noah", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                if (type.Assembly != typeof(object).Assembly)
                {
                    return false;
                }

                // Nullable<> is matched as an open definition because generic types were reduced
                // above, so Nullable<int> passes once int has.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                    || type == typeof(Guid) || type == typeof(Nullable<>) || type == typeof(object))
                {
                    return true;
                }

                // Remaining core-library types are accepted only when they live in one of these
                // four collection namespaces.
                string ns = type.Namespace;
                return ns == "System.Collections" || ns == "System.Collections.Generic"
                    || ns == "System.Collections.ObjectModel" || ns == "System.Collections.Concurrent";
            }
        }
    }
}
