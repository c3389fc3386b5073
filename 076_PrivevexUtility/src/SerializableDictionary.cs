using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Privevex.Utility
{
    /// <summary>
    /// An implementation of the generic Dictionary object that can be serialized (e.g serialized to and from XML).
    /// </summary>
    [Serializable]
    public sealed class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
        where TValue : new()
    {
        #region Constructors
        /// <summary>
        /// Custom automatic XML serialization/serializable dictionary
        /// </summary>
        public SerializableDictionary() : base()
        { }

        /// <summary>
        /// Private constructor used only by binary deserialization, which the Serializable
        /// attribute allows.
        /// </summary>
        private SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Public Methods (IXmlSerializable Implementations)
        /// <summary>
        /// Gets the schema.
        /// </summary>
        /// <see cref="IXmlSerializable.GetSchema"/>
        public XmlSchema GetSchema()
        {
            // Returning null from GetSchema is what IXmlSerializable expects when no schema is
            // given.
            return null;
        }

        /// <summary>
        /// Reads the dictionary from XML.
        /// </summary>
        /// <see cref="IXmlSerializable.ReadXml(XmlReader)"/>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;
            while (reader.MoveToContent() != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                this.Add(key, value);
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the dictionary to XML.
        /// </summary>
        /// <see cref="IXmlSerializable.WriteXml(XmlWriter)"/>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
