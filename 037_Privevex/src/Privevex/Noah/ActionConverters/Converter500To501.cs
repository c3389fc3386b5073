/*
 * Upgrades a serialized 500-format XML document to 501 by parsing the bytes, moving elements from
 * the root's default namespace into the 501 namespace, rewriting root version attributes and
 * appending a PositionMarks child to each assessment element, then serializing without formatting.
 */
using System.Linq;
using System.Xml.Linq;
using Privevex.Noah.DataStandard.ResourceUtils;

namespace Privevex.Noah.ActionConverters
{
    internal class Converter500To501
    {
        internal byte[] Convert(byte[] publicData)
        {
            // The namespace swap runs first, so the default namespace that ExtendSpeechPoints
            // reads from the root is already the 501 one, and the new children land in it.
            var doc = XDocumentUtils.UpdateDefaultNamespace(XDocumentUtils.GetXDocument(publicData), XNamespace.Get(ManageXmlResources.XmlNamespaceof501));
            UpdateRootElementAttributes(doc);
            ExtendSpeechPoints(doc);
            return XDocumentUtils.GetByteArray(doc, SaveOptions.DisableFormatting);
        }

        private void ExtendSpeechPoints(XDocument doc)
        {
            if(doc.Root == null)
            {
                return;
            }
            var defaultNameSpace = doc.Root.GetDefaultNamespace();

            string[] currentParentElements = { ManageXmlResources.PressurePlateAssessment, ManageXmlResources.GaitAssessment, ManageXmlResources.ActivityTreadmillAssessment, ManageXmlResources.BarefootAssessment};
            foreach(string currentParentElement in currentParentElements)
            {
                // Matching is by local name only, so assessment elements at any depth and in any
                // namespace each get one new PositionMarks child holding the None value, placed
                // after their existing children.
                foreach (var parentElement in doc.Descendants().Where(p => p.Name.LocalName == currentParentElement))
                {
                    parentElement?.Add(new XElement(defaultNameSpace + ManageXmlResources.PositionMarks, ManageXmlResources.None));
                }
            }
        }
        
        private void UpdateRootElementAttributes(XDocument doc)
        {
            if(doc.Root == null)
            {
                return;
            }
            // Only attributes already on the root are rewritten, matched by local name; a missing
            // Version or converted-from attribute stays missing.
            foreach (var attribute in doc.Root.Attributes().ToList())
            {
                if (attribute.Name.LocalName.Equals(ManageXmlResources.Version))
                {
                    attribute.SetValue(ManageXmlResources.OldVersion501);
                }
                else if(attribute.Name.LocalName.Equals(ManageXmlResources.ConvertedFromAttribute))
                {
                    attribute.SetValue(ManageXmlResources.OldVersion500);
                }
                else if (attribute.Name.LocalName.Equals(ManageXmlResources.OldCreatedBySoftware))
                {
                    attribute.SetValue(ManageXmlResources.OldCreatedBySoftwareName);
                }
            }
        }
    }
}
