/*
 * Converts an HIFit100 record between a fixed-layout binary blob (format 100) and a namespaced XML
 * document (format 500). Only data types 131 and 132 are accepted. ConvertData picks the direction
 * from the format pair, loads the input into the entity with the matching Decode, then writes it
 * out with the opposite Encode and returns the new bytes. The binary layout is a 9-byte date text,
 * 11 reserved bytes, and then any remaining bytes kept as extension data. Any other format pair
 * gives null.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters;
using Privevex.Noah.ActionConverters.Utility;
using log4net;
namespace Privevex.Noah.ActionConverters.HearInstFit
{
	public class HearInstFit
	{

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ConvertData(Int16 dataType, Int16 fromFormat, Int16 toFormat, byte[] publicData)
		{
			// The data type is checked before the formats, so a wrong type throws even when the
			// format pair is unsupported.
			if (dataType != 131 && dataType != 132)
			{
				throw new ArgumentOutOfRangeException(string.Format(StrXlt.PublicDataTypeMismatchError, dataType));
			}
			// The source format is matched through Utils.IsOfDataFormat against 100, but the
			// target must equal 500 exactly; the other branch swaps the two numbers.
			if (Utils.IsOfDataFormat(fromFormat, 100) && toFormat == 500)
			{
				// バイナリ形式からの変換
				using (BlobReader br = new BlobReader(new MemoryStream(publicData)))
				{
					// The entity is filled from the whole blob before any XML is written, so a
					// date that fails to parse throws here and nothing is returned.
					HIFit100 entity = new HIFit100();
					entity.Decode(br);
					using (MemoryStream stream = new MemoryStream())
					{
						using (NoahXmlWriter xml = new NoahXmlWriter(stream))
						{
							xml.WriteStartDocument();
							xml.WriteStartElement("Dat");
							// This is the namespace that the reverse branch binds to the d prefix,
							// so XML produced here can be decoded there.
							xml.WriteNS("xmlns", "tempuri.org/BSONSchema.xsd");
							xml.WriteAttributeString("t", 500);
							xml.WriteAttributeString("nil", false);
							// f keeps the caller's source format as passed in, while t is fixed at
							// 500.
							xml.WriteAttributeString("f", fromFormat);
							entity.Encode(xml);
							xml.WriteEndElement();

							xml.WriteEndDocument();
							// The writer is closed inside its using block, before ToArray copies
							// the stream; ToArray still works on a closed MemoryStream.
							xml.Close();
						}

						// メモリストリームヲ返ス
						return stream.ToArray();
					}
				}
			}
			else if (Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 100)
			{
				// BSON形式からの変換
				HIFit100 entity = new HIFit100();
				using (MemoryStream stream = new MemoryStream(publicData))
				{
					// XMLから読ミ込ム
					XmlDocument document = new XmlDocument();
					// With no resolver, loading does not fetch external DTDs or entities named in
					// the incoming XML.
					document.XmlResolver = null;
					document.Load(stream);
					XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
					nsmgr.AddNamespace("d", "tempuri.org/BSONSchema.xsd");
					XmlNode node = document.SelectSingleNode("/d:Dat", nsmgr);
					// The fields are children of the Dat root (Encode writes no record element); a
					// missing root is only logged; the entity keeps DateOfAudiogram
					// as MinValue and null arrays.
					if (node == null)
					{
						log4net.l.log.WarnFormat("Unknown XML format. dataType = {0}, fromFormat = {1}, toFormat = {2}", dataType, fromFormat, toFormat);
					}
					entity.Decode(node, nsmgr);
				}

				// EntityからBinary Streadmに書ク
				using (MemoryStream stream = new MemoryStream())
				{
					// Write the body
					using (BlobWriter bw = new BlobWriter(stream))
					{
						// Only the entity carries data from the XML into this step, because the
						// input stream has already been disposed.
						entity.Encode(bw);
					}

					// メモリストリームヲ返ス
					return stream.ToArray();
				}
			}
			else
			{
				// Unsupported conversion
				return null;
			}
		}
	}

	//*****************************************************************************
	//Name        : HIFit100 class
	//Description : Binaryデータフォーマット
	//*****************************************************************************
	public class HIFit100
	{
		/// <summary>
		/// DateTime.MinValue stands for no date, and the binary encoding turns it into an empty
		/// text field.
		/// </summary>
		public DateTime DateOfAudiogram;
		/// <summary>
		/// Fills an 11-byte slot in the binary layout. The XML form leaves it out when it is null
		/// or empty.
		/// </summary>
		public Byte[] Reserved;
		public String Reserved2;

		/// <summary>
		/// Holds the bytes that follow the fixed 20-byte part of the blob, or null when there are
		/// none.
		/// </summary>
		public Byte[] extensiondata = null;

		public HIFit100()
		{
			DateOfAudiogram = DateTime.MinValue;
		}

		//**********************************************************************
		//Function    : Decode(BlobReader br)
		//Description : ブロブフィールドをパースします。
		//Parameters  : br          - ブロブリーダー
		//Returns     : -
		//**********************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br)
		{
			// A text shorter than eight characters, including an empty field, maps to MinValue
			// rather than being parsed.
			string sDateOfAudiogram = br.ReadStringBytes(9);
			if (sDateOfAudiogram.Length < 8)
			{
				this.DateOfAudiogram = DateTime.MinValue;
			}
			else
			{
				// The first eight characters are read as YYYYMMDD: Substring(0,4) gives the year,
				// (4,2) the month and (6,2) the day. Non-digits or an impossible month or day
				// throw instead of falling back to MinValue.
				DateTime date = new DateTime(Int16.Parse(sDateOfAudiogram.Substring(0, 4)), Int16.Parse(sDateOfAudiogram.Substring(4, 2)), Int16.Parse(sDateOfAudiogram.Substring(6, 2)));
				DateOfAudiogram = date;
			}
			this.Reserved = br.ReadBytes(11);

			// Everything after the 20 fixed bytes is kept verbatim, so trailing data the class
			// does not model survives a round trip through XML.
			long size = br.BaseStream.Length - br.BaseStream.Position;
			if (size > 0)
			{
				this.extensiondata = br.ReadBytes((int)size);
			}
			else
			{
				this.extensiondata = null;
			}
		}

		//**********************************************************************
		//Function    : Decode(XmlNode srcnode, XmlNamespaceManager nsmgr)
		//Description : Xmlデータフィールドをパースします。
		//Parameters  : srcnode     - ソースノード
		//              nsmgr       - 名前空間マネージャ
		//Returns     : -
		//**********************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode srcnode, XmlNamespaceManager nsmgr)
		{
			if (srcnode != null)
			{
				// Elements are found by d-prefixed names, so the namespace manager must bind d to
				// the namespace the XML Encode writes.
				DateOfAudiogram = NoahXmlReader.getDateElement(srcnode, "d:DateOfAudiogram", nsmgr);
				Reserved = NoahXmlReader.GetBlobData(srcnode, "d:Reserved", nsmgr);
				extensiondata = NoahXmlReader.GetBlobData(srcnode, "d:extensiondata", nsmgr);
			}
		}

		//**********************************************************************
		//Function    : Encode(BlobWriter bw)
		//Description : エンティティをブロブに書込みます。
		//Parameters  : bw          - ブロブライター
		//Returns     : -
		//**********************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw)
		{
			string sDateOfAudiogram;
			// MinValue writes an empty string into the 9-byte slot, which Decode reads back as
			// MinValue because it is shorter than eight characters.
			if (DateOfAudiogram == DateTime.MinValue)
			{
				sDateOfAudiogram = "";
			}
			else
			{
				// The D4, D2, D2 formats give zero-padded text; for example, year 7, month 3, day
				// 9 becomes 00070309, the eight-character form Decode expects.
				sDateOfAudiogram = DateOfAudiogram.Year.ToString("D4") + DateOfAudiogram.Month.ToString("D2") + DateOfAudiogram.Day.ToString("D2");
			}
			bw.WriteStringBytes(sDateOfAudiogram, 9);
			bw.WriteBytes(this.Reserved, 11);
			if (this.extensiondata != null)
			{
				// Extension bytes are appended with no length prefix, which is why Decode takes
				// the rest of the stream as extension data.
				bw.Write(this.extensiondata);
			}
		}

		//**********************************************************************
		//Function    : Encode(NoahXmlWriter stream)
		//Description : エンティティをXMLに書込みます。
		//Parameters  : stream      - 出力ストリーム
		//Returns     : bool
		//**********************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream)
		{
			// The date element is always written, even for MinValue, while the two byte arrays are
			// written only when they hold data.
			stream.WriteElementString("DateOfAudiogram", DateOfAudiogram, false, false);
			if (this.Reserved != null && Reserved.Length > 0)
			{
				stream.WriteBase64Element("Reserved", this.Reserved);
			}
			if (this.extensiondata != null && this.extensiondata.Length > 0)
			{
				stream.WriteBase64Element("extensiondata", this.extensiondata);
			}
			// Always returns true; ConvertData does not use the result.
			return true;
		}
	}
}
