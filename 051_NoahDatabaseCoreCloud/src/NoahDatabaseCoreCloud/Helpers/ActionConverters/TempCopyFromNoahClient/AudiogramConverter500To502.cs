/*
 * Converts an audiogram payload read through GZippedStream into an XML document. It sets the
 * root's format attributes to the 502 values and inserts default entries after matching
 * AdditionalStimulusLevel elements. It then returns the saved XML as bytes. Both helpers change
 * the loaded XDocument in place, so they must run before Save. The result is written to a plain
 * MemoryStream and is not passed back through GZippedStream.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace NoahDatabaseCoreCloud.Helpers.ActionConverters.TempCopyFromNoahClient
{
    class AudiogramConverter500To502
    {
        internal byte[] Convert(byte[] publicData)
        {
            using (var memoryStream = new MemoryStream(publicData))
            using (var audiogramStream = new GZippedStream(memoryStream))
            {
                var sourceDocument = XDocument.Load(audiogramStream);

                UpdateRootElementAttributes(sourceDocument);
                ExtendSpeechPoints(sourceDocument);

                var stream = new MemoryStream();
                sourceDocument.Save(stream);
                // Rewinds the saved stream; without this CopyTo would start at the end and copy
                // nothing.
                stream.Position = 0;

                var destinationStream = new MemoryStream();
                stream.CopyTo(destinationStream);
                audiogramStream.Close();
                
                return destinationStream.ToArray();
            }
        }

        private void ExtendSpeechPoints(XDocument doc)
        {
            // Selects only those AdditionalStimulusLevel elements whose parent is named
            // AdditionalMaskingPoint, AdditionalMaskingLevel or AdditionalMaskingPointStatus.
            var speechPoints = from p in doc.Descendants("AdditionalStimulusLevel").ReverseSafe()
                               let currentParentElement = p.Parent.Name.ToString()
                               where currentParentElement == "AdditionalMaskingPoint"
                                  || currentParentElement == "AdditionalMaskingLevel"
                                  || currentParentElement == "AdditionalMaskingPointStatus"
                               select p;
            foreach (var speechPoint in speechPoints)
            {

                // Each AddAfterSelf inserts directly after the matched element, so the final order
                // is the match, then Status "Present", then MaskingLevel "-", then StimulusLevel
                // "-".
                speechPoint.AddAfterSelf(new XElement("AdditionalStimulusLevel", "-"));
                speechPoint.AddAfterSelf(new XElement("AdditionalMaskingLevel", "-"));
                speechPoint.AddAfterSelf(new XElement("AdditionalMaskingPointStatus", "Present"));
            }
        }        

        /// <summary>
        /// Marks the audiogram as of file format 502, data format 501 and the 502 data set, where it
        /// carries those attributes (as the client's converter does).
        /// </summary>
        private void UpdateRootElementAttributes(XDocument doc)
        {
            // Only a root named exactly Audiogram, with no namespace, matches. Any other root
            // keeps its attributes, but speech points are still extended.
            var audiogram = doc.Element("Audiogram");
            if (audiogram == null)
                return;
            audiogram.Attribute("FileFormat")?.SetValue("502");
            audiogram.Attribute("DataFormat")?.SetValue("501");
            audiogram.Attribute("DataSetID")?.SetValue("73a49792-bc2f-490c-a801-bafacba6e453");
        }
    }
}
