/*
 * Converts an HIDev100 record between a fixed-layout binary blob (format 100) and a namespaced XML
 * document (format 500). Only data types 129 and 130 are accepted. ConvertData chooses the
 * direction from the format pair, decodes the input into the entity with the matching Decode, and
 * writes it back out with the opposite Encode; any other format pair gives null. The binary layout
 * is a 41-byte text, five Int16 values, texts of 61 and 21 bytes, 11 reserved bytes, and then any
 * remaining bytes as extension data. The XML side uses its own element names, so the two Decode
 * methods map different names onto the same fields.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters;
using Privevex.Noah.ActionConverters.Utility;
using log4net;

namespace Privevex.Noah.ActionConverters.HearInstSelect
{
	public class HearInstSelect
	{

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ConvertData(Int16 dataType, Int16 fromFormat, Int16 toFormat, byte[] publicData)
		{
			// The data type is checked first, so a wrong type throws even when the format pair is
			// unsupported.
			if (dataType != 129 && dataType != 130)
			{
				throw new ArgumentOutOfRangeException(string.Format(StrXlt.PublicDataTypeMismatchError, dataType));
			}
			// The source format goes through Utils.IsOfDataFormat against 100, but the target must
			// be exactly 500; the other branch swaps the two numbers.
			if (Utils.IsOfDataFormat(fromFormat, 100) && toFormat == 500)
			{
				// バイナリ形式からの変換
				using (BlobReader br = new BlobReader(new MemoryStream(publicData)))
				{
					HIDev100 entity = new HIDev100();
					// Decoding reads every fixed field and the trailing extension bytes before the
					// XML writer is created.
					entity.Decode(br);
					using (MemoryStream stream = new MemoryStream())
					{
						using (NoahXmlWriter xml = new NoahXmlWriter(stream))
						{
							xml.WriteStartDocument();
							xml.WriteStartElement("Dat");
							// This namespace is the one the reverse branch binds to the d prefix,
							// so XML produced here decodes there.
							xml.WriteNS("xmlns", "tempuri.org/BSONSchema.xsd");
							xml.WriteAttributeString("t", 500);
							xml.WriteAttributeString("nil", false);
							// f keeps the caller's source format as given, while t is fixed at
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
				HIDev100 entity = new HIDev100();
				using (MemoryStream stream = new MemoryStream(publicData))
				{
					// XMLから読ミ込ム
					XmlDocument document = new XmlDocument();
					// Clearing the resolver stops the loader from fetching external DTDs or
					// entities named in the input.
					document.XmlResolver = null;
					document.Load(stream);
					XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
					nsmgr.AddNamespace("d", "tempuri.org/BSONSchema.xsd");
					XmlNode node = document.SelectSingleNode("/d:Dat", nsmgr);
					// The fields are children of the Dat root (Encode writes no record element); a
					// missing root is only logged; decoding still runs and leaves
					// every field at its default.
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
						// Only the entity carries data from the XML into this step; the input
						// stream has already been disposed.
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
	//Name        : HIDev100 class
	//Description : Binaryデータフォーマット
	//*****************************************************************************
	public class HIDev100
	{
		/// <summary>
		/// Stored as a 41-byte text slot in binary and as the TypeName element in XML.
		/// </summary>
		public String TypeName;
		/// <summary>
		/// In XML this sits inside a DeviceClass wrapper as its Value child.
		/// </summary>
		public Int16 DeviceCategory;
		/// <summary>
		/// In XML, VentType, EarMoldForm and SoundCanalType appear as VentChoice, MoldChoice and
		/// MoldTypeChoice, and EarMoldText appears as MoldFormText.
		/// </summary>
		public Int16 VentType;
		public Int16 EarMoldForm;
		public String EarMoldText;
		public Int16 SoundCanalType;
		/// <summary>
		/// In XML this is nested under UseBatteryType as its Value child.
		/// </summary>
		public Int16 BatteryType;
		public String SerialNo;
		public Byte[] Reserved;

		/// <summary>
		/// Holds the bytes after the fixed 144-byte part of the blob (41 + 10 + 61 + 21 + 11), or
		/// null when there are none.
		/// </summary>
		public Byte[] extensiondata = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(BlobReader br)
		{
			// This order is the binary layout and must match Encode(BlobWriter): the five Int16
			// values come before EarMoldText, unlike the order in which the fields are declared.
			TypeName = br.ReadStringBytes(41);
			DeviceCategory = br.ReadInt16();
			VentType = br.ReadInt16();
			EarMoldForm = br.ReadInt16();
			SoundCanalType = br.ReadInt16();
			BatteryType = br.ReadInt16();
			EarMoldText = br.ReadStringBytes(61);
			SerialNo = br.ReadStringBytes(21);
			Reserved = br.ReadBytes(11);

			// The remaining bytes are kept as they are, so unknown trailing data survives a
			// binary-to-XML-to-binary round trip.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Decode(XmlNode srcnode, XmlNamespaceManager nsmgr)
		{
			// Every lookup uses the d prefix, so nsmgr must bind d to the namespace the XML Encode
			// writes. Element order does not matter, because each field is found by name.
			if (srcnode != null)
			{
				this.TypeName = NoahXmlReader.getElementData(srcnode, "d:TypeName", nsmgr);
				this.SerialNo = NoahXmlReader.getElementData(srcnode, "d:SerialNo", nsmgr);
				this.VentType = NoahXmlReader.getShortElement(srcnode, "d:VentChoice", nsmgr, 0, 1);
				this.EarMoldForm = NoahXmlReader.getShortElement(srcnode, "d:MoldChoice", nsmgr, 0, 1);
				this.EarMoldText = NoahXmlReader.getElementData(srcnode, "d:MoldFormText", nsmgr);
				this.SoundCanalType = NoahXmlReader.getShortElement(srcnode, "d:MoldTypeChoice", nsmgr, 0, 1);
				// A missing wrapper sets the value to 0 rather than keeping an earlier value, and
				// the same holds for DeviceClass below.
				if (srcnode.SelectSingleNode("d:UseBatteryType", nsmgr) != null)
				{
					this.BatteryType = NoahXmlReader.getShortElement(srcnode.SelectSingleNode("d:UseBatteryType", nsmgr), "d:Value", nsmgr, 0, 1);
				}
				else
				{
					this.BatteryType = 0;
				}
				if (srcnode.SelectSingleNode("d:DeviceClass", nsmgr) != null)
				{
					this.DeviceCategory = NoahXmlReader.getShortElement(srcnode.SelectSingleNode("d:DeviceClass", nsmgr), "d:Value", nsmgr, 0, 1);
				}
				else
				{
					this.DeviceCategory = 0;
				}
				this.Reserved = NoahXmlReader.GetBlobData(srcnode, "d:Reserved", nsmgr);
				this.extensiondata = NoahXmlReader.GetBlobData(srcnode, "d:extensiondata", nsmgr);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Encode(BlobWriter bw)
		{
			// Field order mirrors Decode(BlobReader) exactly; changing one side alone would shift
			// every later field.
			bw.WriteStringBytes(this.TypeName, 41);
			bw.Write(this.DeviceCategory);
			bw.Write(this.VentType);
			bw.Write(this.EarMoldForm);
			bw.Write(this.SoundCanalType);
			bw.Write(this.BatteryType);
			bw.WriteStringBytes(this.EarMoldText, 61);
			bw.WriteStringBytes(this.SerialNo, 21);
			bw.WriteBytes(this.Reserved, 11);
			// Extension bytes are appended with no length prefix, which is why Decode treats the
			// rest of the stream as extension data.
			if (this.extensiondata != null)
			{
				bw.Write(this.extensiondata);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Encode(NoahXmlWriter stream)
		{
			// Element names and nesting must match what Decode(XmlNode) looks up: DeviceClass and
			// UseBatteryType each wrap a Value child, and the choice and text fields use their XML
			// names.
			stream.WriteElementString("TypeName", this.TypeName, false);
			stream.WriteStartElement("DeviceClass");
			stream.WriteElementString("Value", (Int32)this.DeviceCategory, true);
			stream.WriteEndElement();
			stream.WriteElementString("SerialNo", this.SerialNo, false);
			stream.WriteElementString("VentChoice", (Int32)this.VentType, true);
			stream.WriteElementString("MoldChoice", (Int32)this.EarMoldForm, true);
			stream.WriteElementString("MoldFormText", this.EarMoldText, false);
			stream.WriteElementString("MoldTypeChoice", (Int32)this.SoundCanalType, true);
			stream.WriteStartElement("UseBatteryType");
			stream.WriteElementString("Value", (Int32)this.BatteryType, true);
			stream.WriteEndElement();
			// The byte arrays are written only when non-empty, while every other field is always
			// written.
			if (this.Reserved != null && this.Reserved.Length > 0)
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
