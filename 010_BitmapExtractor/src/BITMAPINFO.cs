/*
 * Holds the fixed header fields of a device-independent bitmap, read little-endian in declaration
 * order from a byte array or an existing reader. Each constructor consumes exactly 40 bytes.
 * GetTheBitmap16 uses the byte-array form on a bitmap resource, checks these fields, then passes
 * the same bytes to SetDIBits.
 */
using System;
using System.IO;

namespace BitmapExtractor
{
	class BITMAPINFO
	{
		internal UInt32 biSize;
		internal Int32 biWidth;
		internal Int32 biHeight;
		internal Int16 biPlanes;
		internal Int16 biBitCount;
		internal UInt32 biCompression;
		internal UInt32 biSizeImage;
		internal Int32 biXPelsPerMeter;
		internal Int32 biYPelsPerMeter;
		internal UInt32 biClrUsed;
		internal UInt32 biClrImportant;

		internal BITMAPINFO(byte[] data)
		{
			BinaryReader rdr = new BinaryReader(new MemoryStream(data));
            biSize		= rdr.ReadUInt32();
            biWidth		= rdr.ReadInt32();
            biHeight	= rdr.ReadInt32();
            biPlanes	= rdr.ReadInt16();
            biBitCount	= rdr.ReadInt16();
			biCompression	= rdr.ReadUInt32();
			biSizeImage		= rdr.ReadUInt32();
			biXPelsPerMeter	= rdr.ReadInt32();
			biYPelsPerMeter	= rdr.ReadInt32();
			biClrUsed		= rdr.ReadUInt32();
			biClrImportant	= rdr.ReadUInt32();
			
		}
		/// <summary>
		/// Reads from the reader's current position and leaves it 40 bytes further on, unlike the
		/// array form, which always starts at offset 0.
		/// </summary>
		internal BITMAPINFO(BinaryReader rdr)
		{
            biSize		= rdr.ReadUInt32();
            biWidth		= rdr.ReadInt32();
            biHeight	= rdr.ReadInt32();
            biPlanes	= rdr.ReadInt16();
            biBitCount	= rdr.ReadInt16();
			biCompression	= rdr.ReadUInt32();
			biSizeImage		= rdr.ReadUInt32();
			biXPelsPerMeter	= rdr.ReadInt32();
			biYPelsPerMeter	= rdr.ReadInt32();
			biClrUsed		= rdr.ReadUInt32();
			biClrImportant	= rdr.ReadUInt32();
			
		}
	}
}
