/*
 * Downgrades a serialized 501-format XML document to 500 by mutating one XDocument in place and
 * serializing it without formatting. After the default namespace is switched back, 501-only
 * elements are deleted. Each Arrays block's Array3d value is copied into nearby Array1d elements,
 * and then the Arrays blocks are dropped. Enum values that 500 does not know are reset to None,
 * the root's version attributes are rewritten, and one root attribute is removed.
 */
using System.Linq;
using Privevex.Noah.DataStandard.ResourceUtils;
using System.Xml.Linq;

namespace Privevex.Noah.ActionConverters
{
    internal class Converter501To500
    {
        internal byte[] Convert(byte[] publicData)
        {
            var doc = XDocumentUtils.UpdateDefaultNamespace(XDocumentUtils.GetXDocument(publicData), XNamespace.Get(ManageXmlResources.XmlNamespace));
            Delete501Elements(doc);
            ComplexUpdates501Elements(doc);
            Update501EnumValues(doc);
            UpdateRootElementAttributes(doc);
            UpdateRootNameSpaces(doc);
            return XDocumentUtils.GetByteArray(doc, SaveOptions.DisableFormatting);
        }

        private void Delete501Elements(XDocument doc)
        {
            string[] removeElementNames = { ManageXmlResources.Id, ManageXmlResources.PathID, ManageXmlResources._3dRatePath,
                          ManageXmlResources._3dRateLeft, ManageXmlResources.BLF, ManageXmlResources.PlantarFlexionMark,
                          ManageXmlResources._3dRateRight,
                          ManageXmlResources.PositionMarks };
            foreach (string removeElementName in removeElementNames)
            {
                // Matches at any depth are removed with their whole subtree; the Remove extension
                // takes a snapshot of the sequence before detaching, so removing while the query
                // is live does not break enumeration.
                doc.Descendants().Where(p => p.Name.LocalName == removeElementName).Remove();
            }
        }

        private void ComplexUpdates501Elements(XDocument doc)
        {
            // For each Arrays element the last Array3d found beneath it wins, then every leaf
            // Array1d under the Arrays element's parent receives that value. Example: a parent
            // holding Array1d "1,2" and Arrays/Array3d "7,8" ends with Array1d "7,8". Without an
            // Array3d, Array1d values are left unchanged.
            foreach (var element in doc.Descendants().Where(e => e.Name.LocalName == ManageXmlResources.Arrays))
            {
                string originalValue = null;

                foreach (var childelement in element.Descendants())
                {
                    if (childelement.Name.LocalName == ManageXmlResources.Array3d)
                    {
                        originalValue = childelement.Value;
                    }
                }

                if (element.Parent != null)
                {
                    foreach (var childelement in element.Parent.Descendants().Where(p => !p.HasElements))
                    {
                        if (childelement.Name.LocalName == ManageXmlResources.Array1d && originalValue != null)
                        {
                            childelement.SetValue(originalValue);
                        }
                    }
              }
            }
            // Arrays elements are removed only after the loop, because removing them inside it
            // would detach nodes from the tree being enumerated.
            doc.Descendants().Where(e => e.Name.LocalName == ManageXmlResources.Arrays).Remove();
        }

        private void UpdateRootElementAttributes(XDocument doc)
        {
            if (doc.Root == null)
            {
                return;
            }
            // Version becomes the 500 value and the converted-from marker records 501, the reverse
            // of what Converter500To501 writes.
            foreach (var attribute in doc.Root.Attributes().ToList())
            {
                if (attribute.Name.LocalName.Equals(ManageXmlResources.Version))
                {
                    attribute.SetValue(ManageXmlResources.OldVersion500);
                }                
                else if (attribute.Name.LocalName.Equals(ManageXmlResources.ConvertedFromAttribute))
                {
                    attribute.SetValue(ManageXmlResources.OldVersion501);
                }
                else if(attribute.Name.LocalName.Equals(ManageXmlResources.OldCreatedBySoftware))
                {
                    attribute.SetValue(ManageXmlResources.OldCreatedBySoftwareName);
                }
            }
        }

        private void UpdateRootNameSpaces(XDocument doc)
        {
            if(doc.Root == null)
            {
                return;
            }
            // The ToList snapshot is needed because attributes are removed inside the loop. A
            // prefixed declaration such as xmlns:p has local name p, so it is removed when p
            // equals NameSpaceMahic.
            foreach (var attribute in doc.Root.Attributes().ToList())
            {
                if (attribute.Name.LocalName.Equals(ManageXmlResources.NameSpaceMahic))
                {
                    attribute.Remove();
                }
            }
        }

        private void Update501EnumValues(XDocument doc)
        {
            var updateElementNames = new[] { ManageXmlResources.Tibias, ManageXmlResources.BarefootSpeed };
            var removeElementValues = new[] { "10 % Pushoff Force", "10 % Heel Off", "15 % Heel Off", "20 % Heel Off", "25 % Heel Off", 
                                        "30 % Heel Off", "35 % Heel Off", "40 % Heel Off", "45 % Heel Off", "50 % Heel Off"};

            foreach (var updateElementName in updateElementNames)
            {
                var localUpdateElementName = updateElementName;
                foreach (var element in doc.Descendants().Where(p => p.Name.LocalName == localUpdateElementName))
                {
                    // The test is an exact, case-sensitive match against the element's whole text,
                    // so a value such as "10 % heel off" or one with extra spaces is kept.
                    if (removeElementValues.Contains(element.Value))
                    {
                        element.SetValue(ManageXmlResources.None);
                    }
                }
            }
        }
    }
}
