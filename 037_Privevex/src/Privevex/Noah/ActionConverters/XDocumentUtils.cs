/*
 * Helpers the converters share to move XML between byte arrays and XDocument, rewrite the default
 * namespace, prune empty or namespace-less elements, build an empty versioned root document, and
 * read or set root attributes. A conversion calls GetXDocument, then UpdateDefaultNamespace, edits
 * the returned instance and finishes with GetByteArray, which produces UTF-8 bytes whose
 * declaration also says UTF-8.
 */
using System;
using System.Text;

namespace Privevex.Noah.ActionConverters
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Privevex.Noah.DataStandard.ResourceUtils;

    internal class XDocumentUtils
    {
        internal static XDocument UpdateDefaultNamespace(XDocument xmlDocument, XNamespace newNamespace)
        {
            if (xmlDocument.Root != null)
            {
                // The same XDocument is mutated and returned; without a root, null is returned.
                return GetUpdatedXDocument(xmlDocument, xmlDocument.Root.GetDefaultNamespace(), newNamespace);
            }
            return null;
        }

        private static XDocument GetUpdatedXDocument(XDocument source, XNamespace originalNamespace, XNamespace newNamespace)
        {
            // Only elements in the root's original default namespace are renamed; elements in
            // other namespaces and all attributes keep their names.
            foreach (var xElement in source.Descendants().Where(x => x.Name.Namespace == originalNamespace))
            {
                if (xElement.Name != null)
                {
                    xElement.Name = newNamespace + (xElement.Name.LocalName);
                }
            }

            // Explicit xmlns declarations are rewritten too, because an old default declaration
            // left on a renamed element makes saving fail with the default prefix bound twice.
            foreach (var xElement in source.Descendants().Where(x => x.Attributes().Any(y => y.Name == "xmlns")))
            {
                xElement.Attribute("xmlns").SetValue(newNamespace);
            }

            return source;
        }

        public static void RemoveEmptyElements(XDocument doc)
        {
            if (doc.Root != null)
            {
                // An element counts as empty when it is self-closing or its combined descendant
                // text is blank, so an element holding only attributes or whitespace is removed
                // with its subtree; the root is kept.
                doc.Root.Descendants().Where(e => e.IsEmpty || string.IsNullOrWhiteSpace(e.Value)).Remove();
            }
        }

        public static void RemoveEmptyNamespaces(XDocument doc)
        {
            if (doc.Root == null)
            {
                return;
            }
            // Descendants come in document order, so a parent is renamed before its children: with
            // root in N, child a with xmlns="" and grandchild b, a takes N first and b then takes
            // N from a.
            foreach (var xElement in doc.Root.Descendants().Where(n => n.Name.NamespaceName == string.Empty))
            {
                xElement.Attributes("xmlns").Remove();
                if (xElement.Parent != null)
                {
                    xElement.Name = xElement.Parent.Name.Namespace + xElement.Name.LocalName;
                }
            }
        }

        public static XDocument GetXDocument(byte[] publicData)
        {
            using (var memoryStream = new MemoryStream(publicData))
            {
                return XDocument.Load(memoryStream);
            }
        }

        private class StringWriterUtf8 : StringWriter
        {
            public StringWriterUtf8(StringBuilder sb) : base(sb)
            {
            }

            /// <summary>
            /// A StringWriter otherwise reports UTF-16, which Save would write into the XML
            /// declaration; reporting UTF-8 makes the declaration match the bytes GetByteArray
            /// returns.
            /// </summary>
            public override Encoding Encoding => Encoding.UTF8;
        }

        public static byte[] GetByteArray2(XDocument doc, SaveOptions options = SaveOptions.DisableFormatting)
        {
            // Unlike GetByteArray, this rejects a document without a root, and the output encoding
            // is not forced by this method.
            if (doc == null || doc.Root == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            using (var memoryStream = new MemoryStream())
            {
                doc.Save(memoryStream, options);

                return memoryStream.ToArray();
            }
        }

        public static byte[] GetByteArray(XDocument doc, SaveOptions saveOptions)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            StringBuilder sb = new StringBuilder();
            using (TextWriter tw = new StringWriterUtf8(sb))
            {
                doc.Save(tw, saveOptions);
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        internal static XDocument GetNewImpedanceDocument(int version)
        {
            var xmlns = XNamespace.Get(ManageXmlResources.Xmlns);
            var xmlnsXsi = XNamespace.Get(ManageXmlResources.Xsi);
            var xmlnsXsd = XNamespace.Get(ManageXmlResources.Xsd);
            var rootName = ManageXmlResources.HermesData;

            // Versions above 500 get the NOAH root and a namespace made by appending the number to
            // XmlnsWithVersion, so 501 yields XmlnsWithVersion followed by "501"; 500 and below
            // keep Xmlns and HermesData.
            if (version > 500)
            {
                xmlns = XNamespace.Get(ManageXmlResources.XmlnsWithVersion + version);
            }

            if (version > 500)
            {
                rootName = ManageXmlResources.NOAH;
            }

            return new XDocument(new object[]
            {
                new XElement(xmlns + rootName,
                    new XAttribute(XNamespace.Xmlns + ManageXmlResources.NameSpaceXsi, xmlnsXsi),
                    new XAttribute(XNamespace.Xmlns + ManageXmlResources.NameSpaceXsd, xmlnsXsd),
                    new XAttribute(ManageXmlResources.Version, version.ToString()))
            });
        }

        internal static string GetRootAttribute(XDocument doc, string attributeName)
        {
            if (doc.Root == null)
            {
                return null;
            }

            // The name carries no namespace, so a prefixed attribute with the same local name is
            // not found and null is returned.
            var attribute = doc.Root.Attribute(attributeName);
            return attribute?.Value;
        }

        internal static void UpdateConvertedFromDataStandardAttribute(XDocument doc, string attributeValue)
        {
            if (doc.Root == null)
            {
                return;
            }
            var currentAttribute = doc.Root.Attribute(ManageXmlResources.ConvertedFromAttribute);
            //Update the attribute
            if (string.IsNullOrEmpty(currentAttribute?.Value))
            {
                doc.Root.SetAttributeValue(ManageXmlResources.ConvertedFromAttribute, attributeValue);
            }
        }
    }
}
