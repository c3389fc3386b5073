using System;
using System.IO;
using System.Xml;

namespace PRIVEVEX.Noah.CommonUtil
{
    /// <summary>
    /// Reads an XML stream for the checks of the public blob data.
    /// </summary>
    internal sealed class XmlDataValidation : IDisposable
    {
        private readonly XmlReader _reader;

        internal XmlDataValidation(Stream stream)
        {
            _reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
        }

        /// <summary>
        /// True when any element carries a namespace prefix, as in &lt;n:Audiogram&gt;.
        /// </summary>
        internal bool NamespaceIdentifiersPresenceInElement()
        {
            while (_reader.Read())
            {
                if (_reader.NodeType == XmlNodeType.Element && _reader.Prefix.Length > 0)
                    return true;
            }
            return false;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
