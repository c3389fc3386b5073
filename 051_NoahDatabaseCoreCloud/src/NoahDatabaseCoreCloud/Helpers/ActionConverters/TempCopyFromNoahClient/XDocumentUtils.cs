using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace NoahDatabaseCoreCloud.Helpers.ActionConverters.TempCopyFromNoahClient
{
    internal class XDocumentUtils
    {
        /// <summary>
        /// Update the default element of an XDocument to a new namespace. This is 
        /// now required for all xml documents. Prior to version 2, the namespaces
        /// were not required and some local installed data items may have it set
        /// to NULL namespace. 
        /// </summary>
        internal static XDocument UpdateDefaultNamespace(XDocument xmlDocument, XNamespace newNamespace)
        {
            XNamespace originalNamespace = xmlDocument.Root.Name.Namespace;
            return GetUpdatedXDocument(xmlDocument, originalNamespace, newNamespace);
        }

        private static XDocument GetUpdatedXDocument(XDocument source, XNamespace originalNamespace, XNamespace newNamespace)
        {
            // The root is rebuilt with only its no-namespace attributes. Namespace declarations
            // and namespaced attributes such as schemaLocation are not carried over, so they must
            // be added again afterwards.
            var doc = new XDocument(
                new XElement(
                    newNamespace + source.Root.Name.LocalName,
                    source.Root.Attributes()
                        .Where(y => y.Name.Namespace == XNamespace.None),
                    source.Root.Nodes().Select(n => UpdateNamespacesRecursive(n, originalNamespace, newNamespace))
                ));

            return doc;
        }

        /// <summary>
        /// Update all namepsaces in a document to a new namespace. This gets called
        /// recursively for all elements and nodes that are not null and the Namespace matches
        /// the original namespace. 
        /// </summary>
        private static XNode UpdateNamespacesRecursive(XNode original, XNamespace originalNamespace, XNamespace newNamespace)
        {
            var element = original as XElement;

            if (element != null)
            {
                // Elements in the original namespace are moved, including elements in no
                // namespace when the root itself had no namespace.
                if (element.Name.Namespace == originalNamespace)
                {
                    XName key = newNamespace + element.Name.LocalName;

                    // This keeps attributes in no namespace and attributes in any namespace other
                    // than the original. Only attributes in the original namespace are dropped.
                    XElement replace = new XElement(
                        key,
                        element.Attributes().Where(y => y.Name.Namespace == XNamespace.None || y.Name.Namespace != originalNamespace),
                        element.Nodes()
                            .Select(n => UpdateNamespacesRecursive(n, originalNamespace, newNamespace)));

                    return replace;
                }
                // Elements in other namespaces keep their name but are still copied, so that their
                // descendants in the original namespace get moved too.
                return new XElement(
                    element.Name,
                    element.Attributes(),
                    element.Nodes()
                        .Select(n => UpdateNamespacesRecursive(n, originalNamespace, newNamespace)));
            }
            // Text, comments and other non-element nodes are returned as they are. Adding a node
            // that already has a parent to a new element makes a copy, so the source document is
            // not changed.
            return original;
        }

        /// <summary>
        /// Remove all empty Element nodes from an xml document
        /// </summary>
        public static void RemoveEmptyElements(XDocument doc)
        {
            // The string cast joins all descendant text. An element counts as empty when it has
            // only whitespace text, even if it has attributes or children with no text. Such an
            // element is removed together with its subtree.
            var nodesToEliminate = doc.Descendants()
              .Where(n => n.NodeType == XmlNodeType.Element)
              .Where(e => string.IsNullOrWhiteSpace((string)e))
              .ToList();
            nodesToEliminate.Remove();
        }

        /// <summary>
        /// Remove all empty namespaces from an xml document.
        /// </summary>
        public static void RemoveEmptyNamespaces(XDocument doc)
        {
            // Descendants yields elements only, so this removes elements named "xmlns" in no
            // namespace, not xmlns attribute declarations.
            doc.Descendants()
                .Where(e => e.Name.LocalName == "xmlns" && string.IsNullOrEmpty(e.Name.NamespaceName))
                .Remove();
        }

        public static XDocument GetXDocument(byte[] publicData)
        {
            string s = Encoding.UTF8.GetString(publicData);
            var result = XDocument.Parse(s);
            return result;
        }

        public static byte[] GetByteArray2(XDocument doc, SaveOptions options = SaveOptions.DisableFormatting)
        {
            // A plain StringWriter reports UTF-16, which would put encoding="utf-16" in the
            // declaration. The override makes the declaration say utf-8 so it matches the bytes.
            using (var sw = new StringWriterUtf8()) // uses UTF-8 encoding
            {
                doc.Save(sw, options);
                return Encoding.UTF8.GetBytes(sw.ToString());
            }
        }

        public static byte[] GetByteArray(XDocument doc, SaveOptions saveOptions)
        {
            // ToString leaves out the XML declaration, unlike GetByteArray2.
            string s = doc.ToString(saveOptions);
            return Encoding.UTF8.GetBytes(s);
        }

        internal static XDocument GetNewImpedanceDocument(int version)
        {
            XElement xsequence = new XElement(Constants.Namespaces_1_3.ns_impedance + "instructions");
            XDocument doc = new XDocument(
                xsequence
                );
            // The timestamp is UTC with a literal " UTC" suffix, for example in the form
            // "yyyy-MM-dd HH:mm:ss UTC".
            xsequence.Add(new XAttribute("created", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss UTC")),
                new XAttribute(Constants.Namespaces_1_3.ns_schemaLocation + "schemaLocation", Constants.Namespaces_1_3.ns_impedance + Constants.Namespaces_1_3.ns_impedancequalifier),
                new XAttribute("version", version.ToString()),
                new XAttribute("converted-from-data-standard", version.ToString()));
            return doc;
        }

        internal static string GetRootAttribute(XDocument doc, string attributeName)
        {
            // The match is by local name in any namespace. This returns null when the attribute is
            // missing.
            return doc.Root.Attributes().Where(e => e.Name.LocalName == attributeName).Select(e => e.Value).FirstOrDefault();
        }
        internal static void UpdateConvertedFromDataStandardAttribute(XDocument doc, string attributeValue)
        {
            // If the attribute is missing, it is added in no namespace.
            XAttribute att = doc.Root.Attributes().
                Where(e => e.Name.LocalName == Constants_1742_2008.attr_converted_from_iso_standard).FirstOrDefault();
            if (att != null)
                att.SetValue(attributeValue);
            else doc.Root.Add(new XAttribute(Constants_1742_2008.attr_converted_from_iso_standard, attributeValue));
        }


        private class StringWriterUtf8 : StringWriter
        {
            public override Encoding Encoding { get { return Encoding.UTF8; } }
        }
    }
}
