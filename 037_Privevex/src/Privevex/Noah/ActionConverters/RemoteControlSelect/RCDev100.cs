/*
 * Holds one device record and moves it between a fixed-layout binary blob and XML child elements.
 * Decode(BlobReader) and Encode(BlobWriter) handle the fields in the same order and widths, and
 * carry any bytes past the fixed part as extensiondata. Decode(XmlNode) and Encode(NoahXmlWriter)
 * map the same fields to elements. RemoteControlSelect makes a fresh instance per conversion,
 * decodes from one side and encodes to the other.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters.RemoteControlSelect
{
    public class RCDev100
    {
        public byte[] extensiondata;
        public byte[] Reserved;
        /// <summary>
        /// -32767, set by the constructor, is the no-data value; the XML encoder may omit it.
        /// </summary>
        public short BatteryType;
        public string SerialNo;
        public string TypeName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            TypeName = br.ReadStringBytes(41);
            SerialNo = br.ReadStringBytes(21);
            BatteryType = br.ReadInt16();
            Reserved = br.ReadBytes(11);
            // Whatever remains after the fixed fields is kept verbatim so it survives a
            // conversion; an exact fit leaves extensiondata null rather than an empty array.
            var cnt = br.BaseStream.Length - br.BaseStream.Position;
            if (cnt > 0)
                extensiondata = br.ReadBytes((int) cnt);
            else
                extensiondata = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode srcnode, XmlNamespaceManager nsmgr)
        {
            // A null node leaves every field as it was, so a fresh instance keeps BatteryType at
            // -32767 and its strings and arrays null.
            if (srcnode != null)
            {
                TypeName = NoahXmlReader.getElementData(srcnode, 10148.GetString(), nsmgr);
                SerialNo = NoahXmlReader.getElementData(srcnode, 10198.GetString(), nsmgr);
                // The battery type sits inside its own child element; the -32767 passed here
                // matches the constructor's no-data value.
                BatteryType = NoahXmlReader.getShortElement(srcnode.SelectSingleNode(10236.GetString(), nsmgr),
                    10272.GetString(), nsmgr, -32767, 1);
                Reserved = NoahXmlReader.GetBlobData(srcnode, 10316.GetString(), nsmgr);
                extensiondata = NoahXmlReader.GetBlobData(srcnode, 10346.GetString(), nsmgr);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            bw.WriteStringBytes(TypeName, 41);
            bw.WriteStringBytes(SerialNo, 21);
            bw.Write(BatteryType);
            bw.WriteBytes(Reserved, 11);
            // Null extension data writes nothing past the fixed part, matching Decode's null when
            // no bytes remain.
            if (extensiondata != null)
                bw.Write(extensiondata);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Boolean Encode(NoahXmlWriter stream)
        {
            stream.WriteElementString(10400.GetString(), TypeName);
            stream.WriteElementString(10440.GetString(), SerialNo);
            stream.WriteStartElement(10468.GetString());
            // Passing true makes the writer drop this element when BatteryType is -32767, unless
            // Definitions.bDontStripUndefinedData is set; the wrapping element is written
            // regardless.
            stream.WriteElementString(10494.GetString(), BatteryType, true);
            stream.WriteEndElement();
            // Null or empty arrays produce no element; WriteBase64Element itself needs a non-null
            // array.
            if (Reserved != null && Reserved.Length > 0)
                stream.WriteBase64Element(10528.GetString(), Reserved);
            if (extensiondata != null && extensiondata.Length > 0)
                stream.WriteBase64Element(10548.GetString(), extensiondata);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RCDev100()
        {
            BatteryType = -32767;
        }
    }
}
