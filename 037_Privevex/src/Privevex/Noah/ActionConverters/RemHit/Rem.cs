/*
 * Converts REM payloads of data type 3 or 4 between binary formats 100 and 200, XML format 500,
 * and format 501 through one static method. Binary input is decoded by the class that matches its
 * format, RemData100 or RemData200, and that object writes itself inside a freshly written XML
 * root. For XML input, the document is parsed, the root element is located, and the target
 * format's class decodes that node and re-encodes it as binary. Conversions between 500 and 501
 * are handed whole to separate converter classes, and pairings no branch accepts return null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using log4net;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit
{
    /// <summary>
    /// Convert REM-style data (datatype 3 or datatype 4)
    /// between formats.
    ///
    /// Formats are 100 (standard v1.00), 200, 500 (latest standard version), and 501.
    /// </summary>
    public class Rem
    {
        /// <summary>
        /// Shared by all calls; used only to warn when XML input lacks the expected root element.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Rem));

        /// <summary>
        /// Convert REM data from published format to any other published format.
        /// </summary>
        public static byte[] ConvertData(short dataType, short fromFormat, short toFormat, byte[] publicData)
        {
            // The data type is validated before the empty-input check, so an invalid type throws
            // even for null data.
            if (dataType != 3 && dataType != 4)
            {
                throw new ArgumentOutOfRangeException(String.Format("Unexpected dataType {0}", dataType));
            }

            // Null or zero-length input returns null, not an empty array.
            if (publicData == null || publicData.Length == 0)
                return null;

            // This copy branch is tested first. Unlike HIT, format 100 and format 200 get separate
            // decoders in the 500 branches below, yet 100 to 200 is still a byte copy here.
            if ((Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 100) &&
                 toFormat == 200) ||
                (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat,200) &&
                 toFormat == 100))
            {
                // Same format; return clone of original data.
                return (byte[])publicData.Clone();
            }

            else if (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 100) && toFormat == 500)
            {
                using (BlobReader br = new BlobReader(new MemoryStream(publicData)))
                {
                    // Format 100 binary needs the RemData100 layout. Decoding it with RemData200
                    // would read a different structure.
                    RemHit100.RemData100 rd100 = new RemHit100.RemData100();
                    rd100.Decode(br);
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        using (NoahXmlWriter xw = new NoahXmlWriter(memStream))
                        {
                            xw.WriteStartDocument();
                            xw.WriteStartElement("PRIVEVEXRemHit");
                            xw.WriteNS("schemaLocation", "http://www.privevex.com/Measurement/RealEar/501");
                            xw.WriteAttributeString("dataType", 500);
                            xw.WriteAttributeString("validated", false);
                            // The caller's format, 100 or 200, is stored so the XML records its
                            // source even though both paths share this header.
                            xw.WriteAttributeString("sourceFormat", (int)fromFormat);
                            rd100.Encode(xw);
                            xw.WriteEndElement();
                            xw.WriteEndDocument();
                            xw.Close();
                        }
                        // ToArray runs after the writer's using block has closed the writer, so
                        // the complete document is captured.
                        return memStream.ToArray();
                    }
                }
            }
            else if (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 200) && toFormat == 500)
            {
                using (BlobReader br = new BlobReader(new MemoryStream(publicData)))
                {
                    // Mirrors the 100 branch, but decodes with RemData200. The header and wrapping
                    // are identical.
                    RemHit200.RemData200 rd200 = new RemHit200.RemData200();
                    rd200.Decode(br);
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        using (NoahXmlWriter xw = new NoahXmlWriter(memStream))
                        {
                            xw.WriteStartDocument();
                            xw.WriteStartElement("PRIVEVEXRemHit");
                            xw.WriteNS("schemaLocation", "http://www.privevex.com/Measurement/RealEar/501");
                            xw.WriteAttributeString("dataType", 500);
                            xw.WriteAttributeString("validated", false);
                            xw.WriteAttributeString("sourceFormat", (int)fromFormat);
                            rd200.Encode(xw);
                            xw.WriteEndElement();
                            xw.WriteEndDocument();
                            xw.Close();
                        }
                        return memStream.ToArray();
                    }
                }
            }
            else if (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 100)
            {
                // The target format decides the class: RemData100 here, RemData200 in the next
                // branch. Each one both reads the XML and writes the binary.
                RemHit100.RemData100 rd100 = new RemHit100.RemData100();

                {
                    using (MemoryStream inStream = new MemoryStream(publicData))
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, Load does not fetch external DTDs or entities
                        // referenced by the input.
                        doc.XmlResolver = null;
                        doc.Load(inStream);
                        
                        XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                        ns.AddNamespace("nd", "http://www.privevex.com/Measurement/RealEar/501");
                        // The PRIVEVEXRemHit root is matched by name, as the 100/200 to 500 branches
                        // write it (no namespace, schemaLocation as an attribute); the "//" allows
                        // that root to appear anywhere in the document.
                        XmlNode remHitNode = doc.SelectSingleNode("//PRIVEVEXRemHit", ns);

                        // A missing root is only logged, and Decode is still called with the null
                        // node.
                        if (remHitNode == null)
                        {
                            log.WarnFormat("Did not find PRIVEVEXRemHit node in data ({0}, {1}, {2})",
                                dataType, fromFormat, toFormat);
                        }

                        // The namespace manager is passed so Decode can resolve "nd"-prefixed
                        // paths inside the node.
                        rd100.Decode(remHitNode, ns);
                    }
                }
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (BlobWriter bw = new BlobWriter(memStream))
                    {
                        // The BlobWriter is disposed before ToArray so its output is flushed.
                        // MemoryStream.ToArray still works if that closed the stream.
                        rd100.Encode(bw);
                    }
                    return memStream.ToArray();
                }
            }
            else if (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 200)
            {
                // Same XML steps as the 500 to 100 branch, but the RemData200 class produces the
                // format 200 binary layout.
                RemHit200.RemData200 rd200 = new RemHit200.RemData200();

                {
                    using (MemoryStream inStream = new MemoryStream(publicData))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(inStream);

                        XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                        ns.AddNamespace("nd", "http://www.privevex.com/Measurement/RealEar/501");
                        XmlNode remHitNode = doc.SelectSingleNode("//PRIVEVEXRemHit", ns);

                        if (remHitNode == null)
                        {
                            log.WarnFormat("Did not find PRIVEVEXRemHit node in data ({0}, {1}, {2})",
                                dataType, fromFormat, toFormat);
                        }

                        // Decode fills rd200 from the located node. Encoding only happens after
                        // the input stream's using block ends.
                        rd200.Decode(remHitNode, ns);
                    }
                }
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (BlobWriter bw = new BlobWriter(memStream))
                    {
                        rd200.Encode(bw);
                    }
                    return memStream.ToArray();
                }
            }
			else if (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 501)
			{
				// Conversion from 500 to 501 is delegated entirely. The raw input bytes are passed
				// through, and that converter's result is returned unchanged.
				NoahActionConverters.RemHit.ConvertRem500To501 remDataConverter = new NoahActionConverters.RemHit.ConvertRem500To501();
				return remDataConverter.Convert(publicData);
			}
			else if (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 501) && toFormat == 500)
			{
				// The reverse direction uses its own converter class, and again the input bytes
				// are passed through unchanged.
				NoahActionConverters.RemHit.ConvertRem501To500 remDataConverter = new NoahActionConverters.RemHit.ConvertRem501To500();
				return remDataConverter.Convert(publicData);
			}
			else
			{
                // Reached for any pairing no branch accepts, including a toFormat not tested
                // above.
                return null;
            }
        }
    }
}
