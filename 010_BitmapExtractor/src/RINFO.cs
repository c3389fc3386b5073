/*
 * Holds one 12-byte resource entry of an NE resource table, read little-endian from a reader's
 * current position or from an offset in a byte array.
 */
using System;
using System.IO;

namespace BitmapExtractor
{
	class RINFO
	{
		internal const UInt16 Size = 12;

		/// <summary>
		/// wOffset and wLength are in units of 1 &lt;&lt; the table's shift count; GetTheBitmap16
		/// shifts them into byte values.
		/// </summary>
		internal UInt16	wOffset;
		internal UInt16	wLength;
		internal UInt16	wFlags;
		internal UInt16	wID;
		internal UInt32	lReserved;

		internal RINFO(BlobReader rdr)
		{
   			wOffset			= rdr.ReadUInt16();
   			wLength			= rdr.ReadUInt16();
   			wFlags			= rdr.ReadUInt16();
   			wID				= rdr.ReadUInt16();
   			lReserved		= rdr.ReadUInt32();
		}
		internal RINFO(byte[] data, int offset)
		{
			BinaryReader rdr = new BinaryReader(new MemoryStream(data));
			rdr.BaseStream.Position = offset;
   			wOffset			= rdr.ReadUInt16();
   			wLength			= rdr.ReadUInt16();
   			wFlags			= rdr.ReadUInt16();
   			wID				= rdr.ReadUInt16();
   			lReserved		= rdr.ReadUInt32();
		}
		internal string ToString()
		{
			return string.Format("RINFO({0}, {1}, {2}, {3}",
				wOffset.ToString("X"),
				wLength.ToString("X"),
				wFlags.ToString("X"),
				wID.ToString("X")
				);
		}
	}
}
