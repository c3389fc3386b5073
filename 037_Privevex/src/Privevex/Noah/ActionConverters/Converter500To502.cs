/*
 * Turns format 500 audiogram XML into format 502. The bytes are parsed, the default namespace is
 * switched, the root format attributes are rewritten, and every speech point element gains a
 * status child. The document is then serialized without formatting.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters
{
    internal class Converter500To502
    {
        #region methods

        internal byte[] Convert(byte[] publicData)
        {
            var doc = XDocumentUtils.GetXDocument(publicData);
            // The namespace update comes first so the namespace read in ExtendSpeechPoints is the
            // one it left on the root.
            doc = XDocumentUtils.UpdateDefaultNamespace(doc, Constants.FileAttributes.PrivevexNameSpace_v1_0);
            UpdateRootElementAttributes(doc);
            ExtendSpeechPoints(doc);
            return XDocumentUtils.GetByteArray(doc, SaveOptions.DisableFormatting);
        }

        private void ExtendSpeechPoints(XDocument doc)
        {
            if (doc.Root == null) return;
            var ns = doc.Root.GetDefaultNamespace();

            // The new element is appended as the last child with text 1, in the root's default
            // namespace.
            void AddSpeechPointTypeStatus(XElement el) => el?.Add(new XElement(ns + "SpeechPointTypeStatus", "1"));

            foreach (var currentParentElement in new[] { "PTASpeechPoint", "StimulusLevelSpeechPoint", "MaskingLevelSpeechPoint", "UzlApproximationSpeechPoint" })
            {
                // Matching is by local name alone, so these elements are found whatever namespace
                // they carry.
                var elements = doc.Descendants().Where(p => p.Name.LocalName == currentParentElement);
                foreach (var parent in elements)
                {
                    AddSpeechPointTypeStatus(parent);
                }
            }
        }

        private void UpdateRootElementAttributes(XDocument doc)
        {
            if (doc.Root == null) return;

            // Only attributes already on the root are changed; a missing FileFormat, DataFormat or
            // DataSetID is not added.
            var attributes = doc.Root.Attributes().ToList();
            foreach (var attribute in attributes)
            {
                if (attribute.Name.LocalName.Equals("FileFormat"))
                {
                    attribute.SetValue("502");
                }
                else if (attribute.Name.LocalName.Equals("DataFormat"))
                {
                    attribute.SetValue("501");
                }
                else if (attribute.Name.LocalName.Equals("DataSetID"))
                {
                    attribute.SetValue("73a49792-bc2f-490c-a801-bafacba6e453");
                }
            }
        }
        #endregion
    }
}
