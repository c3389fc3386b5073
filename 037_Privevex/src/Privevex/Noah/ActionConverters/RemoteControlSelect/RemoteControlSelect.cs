/*
 * Converts data of type 133 between the binary format family 100 and the XML format 500 by passing
 * it through an RCDev100. Binary input is decoded and written inside a root element that carries
 * namespace and format attributes. XML input is parsed, its record node is found with a namespace
 * manager, and the record is re-encoded as a blob.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;
using log4net;

namespace Privevex.Noah.ActionConverters.RemoteControlSelect
{
	public class RemoteControlSelect
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Byte[] ConvertData(Int16 dataType, Int16 fromFormat, Int16 toFormat, byte[] publicData)
		{
			// Any other data type throws rather than returning null.
			if (dataType != 133)
				throw new ArgumentOutOfRangeException(String.Format(10592.GetString(), dataType));

			// fromFormat only has to lie in 100..199, but toFormat must be exactly 500; e.g.
			// 101→500 converts, while 100→501 falls through to null.
			if (fromFormat.IsOfDataFormat(100) && toFormat == 500)
			{
				using (var br = new BlobReader(new MemoryStream(publicData)))
				{
					var rc = new RCDev100();
					rc.Decode(br);
					using (var stream = new MemoryStream())
					{
						using (var w = new NoahXmlWriter(stream))
						{
							w.WriteStartDocument();
							w.WriteStartElement(10684.GetString());
							w.WriteNS(6672.GetString(), 10732.GetString());
							w.WriteAttributeString(5366.GetString(), 500);
							w.WriteAttributeString(5394.GetString(), false);
							w.WriteAttributeString(1448.GetString(), fromFormat);
							rc.Encode(w);
							w.WriteEndElement();
							w.WriteEndDocument();
							// Closing the writer flushes the XML into stream before it is read;
							// MemoryStream.ToArray still works after the stream is closed.
							w.Close();
						}
						return stream.ToArray();
					}
				}
			}

			if (fromFormat.IsOfDataFormat(500) && toFormat == 100)
			{
				var rc = new RCDev100();
				using (var stream = new MemoryStream(publicData))
				{
					var xml = new XmlDocument();
					xml.Load(stream);
					var nsmgr = new XmlNamespaceManager(xml.NameTable);
					nsmgr.AddNamespace(10826.GetString(), 10732.GetString());
					var srcnode = xml.SelectSingleNode(10838.GetString(), nsmgr);
					// A missing node is only logged; Decode then leaves the record at its
					// defaults, so a blob is still produced.
					if (srcnode == null)
						log4net.l.log.WarnFormat(10898.GetString(), dataType, fromFormat, toFormat);
					rc.Decode(srcnode, nsmgr);
				}
				using (var stream = new MemoryStream())
				{
					using (var bw = new BlobWriter(stream))
						rc.Encode(bw);
					return stream.ToArray();
				}
			}

			// Any other pairing of formats returns null.
			return null;
		}
	}
}
