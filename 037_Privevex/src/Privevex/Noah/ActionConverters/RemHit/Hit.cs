/*
 * Converts HIT payloads of data type 5 or 6 between binary formats 100 and 200 and XML format 500
 * through one static method. Binary input is decoded by a RemHit200.HitData200 object, which then
 * writes itself as the body of a new XML document. XML input is parsed into the same object, which
 * writes itself back out as binary. A conversion between 100 and 200 is a plain copy, and any
 * pairing no branch accepts returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using log4net;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemHit
{
    /// <summary>
    /// Convert HIT-style data (datatype 5 or datatype 6)
    /// between formats.
    ///
    /// Formats are 100 (standard v1.00), 200, and 500 (latest standard version).
    /// </summary>
    public class Hit
    {
        /// <summary>
        /// Shared by all calls; used only to warn when XML input lacks the expected root element.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Hit));

        /// <summary>
        /// Convert HIT data from published format to any other published format.
        /// </summary>
        public static byte[] ConvertData(short dataType, short fromFormat, short toFormat, byte[] publicData)
        {
            // The data type is checked before the empty-input test, so a call with data type 7
            // throws even when publicData is null.
            if (dataType != 5 && dataType != 6)
            {
                throw new ArgumentOutOfRangeException(String.Format("Unexpected dataType {0}", dataType));
            }

            // Null or zero-length input yields null rather than an empty array, so callers must
            // handle a null result.
            if (publicData == null || publicData.Length == 0)
                return null;

            // fromFormat is tested through Utils.IsOfDataFormat while toFormat must match exactly.
            // This branch is tested first, so 100 to 200 and 200 to 100 never reach a decoder.
            if ((Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 100) &&
                 toFormat == 200) ||
                (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat,200) &&
                 toFormat == 100))
            {
                // Same format; return clone of original data.
                return (byte[])publicData.Clone();
            }
            else if ((Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 100) ||
                Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 200)) &&
                     toFormat == 500)
            {
                // Format 100 and format 200 input both go through the same HitData200 decoder
                // here.
                using (BlobReader br = new BlobReader(new MemoryStream(publicData)))
                {
                    RemHit200.HitData200 hd200 = new RemHit200.HitData200();
                    hd200.Decode(br);
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        using (NoahXmlWriter xw = new NoahXmlWriter(memStream))
                        {
                            // The header order matters. The attributes must be written after
                            // WriteStartElement and before Encode adds child content, or they
                            // would not land on the root element.
                            xw.WriteStartDocument();
                            xw.WriteStartElement("PRIVEVEXRemHit");
                            xw.WriteNS("schemaLocation", "http://www.privevex.com/Measurement/RealEar/501");
                            xw.WriteAttributeString("dataType", 500);
                            xw.WriteAttributeString("validated", false);
                            // Records the caller's original format, 100 or 200, so the XML shows
                            // where it came from.
                            xw.WriteAttributeString("sourceFormat", (int)fromFormat);
                            hd200.Encode(xw);
                            xw.WriteEndElement();
                            xw.WriteEndDocument();
                            // The writer is closed before memStream.ToArray runs, so all buffered
                            // XML is in the stream when the bytes are copied out.
                            xw.Close();
                        }
                        return memStream.ToArray();
                    }
                }
            }
            else if (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 100)
            {
                // The object is filled from the XML tree below and then encoded to binary. The
                // same type serves both the 100 and the 200 targets.
                RemHit200.HitData200 hd200 = new RemHit200.HitData200();

                {
                    using (MemoryStream inStream = new MemoryStream(publicData))
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, Load does not fetch external DTDs or entities
                        // referenced by the input.
                        doc.XmlResolver = null;
                        doc.Load(inStream);

                        // Decode receives this manager so it can query child nodes with the "nd"
                        // prefix.
                        XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                        ns.AddNamespace("nd", "http://www.privevex.com/Measurement/RealEar/501");
                        // The root is matched by name, as the 100/200 to 500 branch writes it
                        // (no namespace, schemaLocation as an attribute).
                        XmlNode remHitNode = doc.SelectSingleNode("//PRIVEVEXRemHit", ns);

                        // A missing root is only logged, and execution continues to Decode with a
                        // null node.
                        if (remHitNode == null)
                        {
                            log.WarnFormat("Did not find PRIVEVEXRemHit node in data ({0}, {1}, {2})",
                                dataType, fromFormat, toFormat);
                        }

                        hd200.Decode(remHitNode, ns);
                    }
                }
                // The BlobWriter is disposed before ToArray so its output is flushed.
                // MemoryStream.ToArray still works even if that disposal closed the stream.
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (BlobWriter bw = new BlobWriter(memStream))
                    {
                        hd200.Encode(bw);
                    }
                    return memStream.ToArray();
                }
            }
            else if (Noah.ActionConverters.Utility.Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 200)
            {
                // Same steps as the 500 to 100 branch. The binary layout is identical because
                // HitData200 encodes both targets.
                RemHit200.HitData200 hd200 = new RemHit200.HitData200();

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

                    hd200.Decode(remHitNode, ns);
                }
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (BlobWriter bw = new BlobWriter(memStream))
                    {
                        hd200.Encode(bw);
                    }
                    return memStream.ToArray();
                }
            }
            else
                return null;
        }
    }
}
