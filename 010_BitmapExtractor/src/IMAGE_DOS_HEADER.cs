using System;

namespace BitmapExtractor
{
	/// <summary> Based on values from WinNT.h. </summary>
	struct IMAGE_DOS_HEADER
	{      // DOS .EXE header
		internal UInt16 e_magic;                     // Magic number
		internal UInt16 e_cblp;                      // Bytes on last page of file
		internal UInt16 e_cp;                        // Pages in file
		internal UInt16 e_crlc;                      // Relocations
		internal UInt16 e_cparhdr;                   // Size of header in paragraphs
		internal UInt16 e_minalloc;                  // Minimum extra paragraphs needed
		internal UInt16 e_maxalloc;                  // Maximum extra paragraphs needed
		internal UInt16 e_ss;                        // Initial (relative) SS value
		internal UInt16 e_sp;                        // Initial SP value
		internal UInt16 e_csum;                      // Checksum
		internal UInt16 e_ip;                        // Initial IP value
		internal UInt16 e_cs;                        // Initial (relative) CS value
		internal UInt16 e_lfarlc;                    // File address of relocation table
		internal UInt16 e_ovno;                      // Overlay number
		internal UInt16[] e_res1;                     // Reserved words

		internal UInt16 e_oemid;                     // OEM identifier (for e_oeminfo)
		internal UInt16 e_oeminfo;                   // OEM information; e_oemid specific
		internal UInt16[] e_res2;                     // Reserved words

		internal Int32 e_lfanew;                     // File address of new exe header

		/// <summary>
		/// Reads the fixed 64-byte DOS header field by field; the order must match the file layout
		/// exactly.
		/// </summary>
		internal IMAGE_DOS_HEADER(BlobReader rdr)
		{
 			e_magic			= rdr.ReadUInt16();
 			e_cblp			= rdr.ReadUInt16();
 			e_cp			= rdr.ReadUInt16();
 			e_crlc			= rdr.ReadUInt16();
 			e_cparhdr		= rdr.ReadUInt16();
 			e_minalloc		= rdr.ReadUInt16();
 			e_maxalloc		= rdr.ReadUInt16();
 			e_ss			= rdr.ReadUInt16();
 			e_sp			= rdr.ReadUInt16();
 			e_csum			= rdr.ReadUInt16();
 			e_ip			= rdr.ReadUInt16();
 			e_cs			= rdr.ReadUInt16();
 			e_lfarlc		= rdr.ReadUInt16();
 			e_ovno			= rdr.ReadUInt16();
			// Four reserved words pad the header so the OEM fields start at their fixed offset.
			e_res1			= new ushort[4];
			for(int inx = 0; inx < 4; inx++)
 				e_res1[inx]	= rdr.ReadUInt16();

 			e_oemid			= rdr.ReadUInt16();
 			e_oeminfo		= rdr.ReadUInt16();
  			// Ten reserved words bring e_lfanew to its fixed offset of 0x3C.
  			e_res2			= new ushort[10];
		    for(int inx = 0; inx < 10; inx++)
				e_res2[inx]	= rdr.ReadUInt16();

			// The offset of the NE or PE header, measured from the start of the file.
			e_lfanew		= rdr.ReadInt32();
		}

	}
}
