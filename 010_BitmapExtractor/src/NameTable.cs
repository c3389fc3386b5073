/*
 * Parses one name-table entry and seeks to its start plus wLength, skipping padding after the
 * zero-terminated name. With wLength zero the reader stays put, so GetTheBitmap16 stops there.
 */
using System;
using System.IO;

namespace BitmapExtractor
{
	class NameTable
	{
		internal UInt16	wLength;
		internal UInt16	wRes1;
		internal UInt16	wID;
		internal byte	wRes2;
		internal string	name;

		internal NameTable(BlobReader rdr)
		{
			long now = rdr.BaseStream.Position;

			wLength		= rdr.ReadUInt16();
			wRes1		= rdr.ReadUInt16();
			wID			= rdr.ReadUInt16();
			wRes2		= rdr.ReadByte();
			name		= rdr.ReadStringChars();
			// go to the next entry
			rdr.BaseStream.Position = now + wLength;
		}
		/// <summary>
		/// Builds its own reader, so the final seek has no effect outside this constructor.
		/// </summary>
		internal NameTable(byte[] data, int offset)
		{
			BlobReader rdr = new BlobReader(new MemoryStream(data));
			rdr.BaseStream.Position = offset;

			long now = rdr.BaseStream.Position;

			wLength		= rdr.ReadUInt16();
			wRes1		= rdr.ReadUInt16();
			wID			= rdr.ReadUInt16();
			wRes2		= rdr.ReadByte();
			name		= rdr.ReadStringChars();
			// go to the next entry
			rdr.BaseStream.Position = now + wLength;
		}
	}
}
