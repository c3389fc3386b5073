using log4net;
using NoahDataInterfacesExt;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace NoahDatabaseCoreCloud
{
    /// <summary>
    /// A set of engine data objects of one type.
    /// </summary>
    public class CntSet<T>
    {
        private readonly List<T> items = new List<T>();

        public void Add(T item)
        {
            items.Add(item);
        }

        public T[] GetItems()
        {
            return items.ToArray();
        }
    }

    /// <summary>
    /// Makes the engine data object an XML document describes. A configuration value is a document
    /// whose root holds CfgProperty elements (attributes Property and Value); it becomes a
    /// CntSet&lt;CfgProperty&gt;. Any other document gives null.
    /// </summary>
    public static class NoahEngineDataObjectFactory
    {
        public static Task<object> ProcessXmlDocumentAsync(XmlDocument doc)
        {
            object result = null;
            if (doc != null && doc.DocumentElement != null)
            {
                XmlNodeList properties = doc.DocumentElement.SelectNodes("CfgProperty");
                if (properties.Count > 0)
                {
                    var set = new CntSet<CfgProperty>();
                    foreach (XmlElement property in properties)
                    {
                        set.Add(new CfgProperty(property.GetAttribute("Property"), property.GetAttribute("Value")));
                    }
                    result = set;
                }
            }
            return Task.FromResult(result);
        }
    }

    /// <summary>
    /// A stored configuration value as it travels: the UTF-8 text of its XML document.
    /// </summary>
    public class EncodingUtil
    {
        /// <summary>
        /// The message block of a stored value: the value's bytes.
        /// </summary>
        public byte[] DecodeMessageBlockTransport(byte[] block)
        {
            return block;
        }
    }

    public static class NoahEngineTranslator
    {
        /// <summary>
        /// The text of a message block, without a byte order mark or trailing zero bytes.
        /// </summary>
        public static string GetSubMessageStr(byte[] messageBlock)
        {
            return Encoding.UTF8.GetString(messageBlock).TrimStart('\uFEFF').TrimEnd('\0');
        }
    }

    public enum DataLayerTraceLevel
    {
        ERR
    }

    /// <summary>
    /// The data layer's trace, written to the log.
    /// </summary>
    public static class DatabaseTrace
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DatabaseTrace));

        public static void DataLayerTrace(DataLayerTraceLevel level, string message)
        {
            log.Error(message);
        }
    }
}
