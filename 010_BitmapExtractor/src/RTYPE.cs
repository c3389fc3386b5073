/*
 * Holds one 8-byte NE resource-table type header; wCount RINFO entries follow it, and
 * GetTheBitmap16 treats wType 0 as the end of the list.
 */
using System;
using System.IO;

namespace BitmapExtractor
{
	class RTYPE
	{
		internal const UInt16 Size = 8;
	
		/// <summary>
		/// The high bit is masked off before the type is compared.
		/// </summary>
		internal UInt16	wType;
		internal UInt16	wCount;
		internal UInt32	lReserved;

		internal RTYPE(BlobReader rdr)
		{
   			wType			= rdr.ReadUInt16();
   			wCount			= rdr.ReadUInt16();
   			lReserved		= rdr.ReadUInt32();
		}
		internal RTYPE(byte[] data, int offset)
		{
			BinaryReader rdr = new BinaryReader(new MemoryStream(data));
			rdr.BaseStream.Position = offset;
   			wType			= rdr.ReadUInt16();
   			wCount			= rdr.ReadUInt16();
   			lReserved		= rdr.ReadUInt32();
		}
		internal string ToString()
		{
			return string.Format("RTYPE({0}, {1}",
				wType.ToString("X"),
				wCount.ToString("X")
				);
		}
	}
}
