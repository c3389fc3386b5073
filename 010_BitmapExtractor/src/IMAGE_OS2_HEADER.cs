using System;

namespace BitmapExtractor
{
	/// <summary> Based on values from WinNT.h. </summary>
	struct IMAGE_OS2_HEADER
	{      // OS/2 .EXE header
		internal UInt16 ne_magic;          		// Magic number
		internal byte ne_ver;           		// Version number
		internal byte ne_rev;           		// Revision number
		internal UInt16 ne_enttab;         		// Offset of Entry Table
		internal UInt16 ne_cbenttab;        	// Number of bytes in Entry Table
		internal UInt32 ne_crc;             	// Checksum of whole file
		internal UInt16 ne_flags;          		// Flag word
		internal UInt16 ne_autodata;       		// Automatic data segment number
		internal UInt16 ne_heap;           		// Initial heap allocation
		internal UInt16 ne_stack;          		// Initial stack allocation
		internal UInt32 ne_csip;            	// Initial CS:IP setting
		internal UInt32 ne_sssp;            	// Initial SS:SP setting
		internal UInt16 ne_cseg;           		// Count of file segments
		internal UInt16 ne_cmod;           		// Entries in Module Reference Table
		internal UInt16 ne_cbnrestab;      		// Size of non-resident name table
		internal UInt16 ne_segtab;         		// Offset of Segment Table
		internal UInt16 ne_rsrctab;        		// Offset of Resource Table
		internal UInt16 ne_restab;         		// Offset of resident name table
		internal UInt16 ne_modtab;         		// Offset of Module Reference Table
		internal UInt16 ne_imptab;         		// Offset of Imported Names Table
		internal UInt32 ne_nrestab;         	// Offset of Non-resident Names Table
		internal UInt16 ne_cmovent;        		// Count of movable entries
		internal UInt16 ne_align;          		// Segment alignment shift count
		internal UInt16 ne_cres;           		// Count of resource segments
		internal byte ne_exetyp;        		// Target Operating system
		internal byte ne_flagsothers;        	// other .EXE flags
		internal UInt16 ne_pretthunks;     		// offset to return thunks
		internal UInt16 ne_psegrefbytes;   		// offset to segment ref. bytes
		internal UInt16 ne_swaparea;       		// Minimum code swap area size
		internal UInt16 ne_expver;         		// Expected Windows version number


		/// <summary>
		/// Fields are read in file order from the start of the NE header; ne_rsrctab and ne_restab
		/// are offsets relative to that start, not to the file.
		/// </summary>
		internal IMAGE_OS2_HEADER(BlobReader rdr)
		{
 			ne_magic		= rdr.ReadUInt16();
 			ne_ver			= rdr.ReadByte();
 			ne_rev			= rdr.ReadByte();
 			ne_enttab		= rdr.ReadUInt16();
 			ne_cbenttab		= rdr.ReadUInt16();
 			ne_crc			= rdr.ReadUInt32();
 			ne_flags		= rdr.ReadUInt16();
 			ne_autodata		= rdr.ReadUInt16();
 			ne_heap			= rdr.ReadUInt16();
 			ne_stack		= rdr.ReadUInt16();
 			ne_csip			= rdr.ReadUInt32();
 			ne_sssp			= rdr.ReadUInt32();
 			ne_cseg			= rdr.ReadUInt16();
 			ne_cmod			= rdr.ReadUInt16();
 			ne_cbnrestab	= rdr.ReadUInt16();
 			ne_segtab		= rdr.ReadUInt16();
 			// The resource table offset is relative to the NE header, so callers add e_lfanew.
 			ne_rsrctab		= rdr.ReadUInt16();
 			ne_restab		= rdr.ReadUInt16();
 			ne_modtab		= rdr.ReadUInt16();
 			ne_imptab		= rdr.ReadUInt16();
 			ne_nrestab		= rdr.ReadUInt32();
 			ne_cmovent		= rdr.ReadUInt16();
 			// This shift count is not the one used for resources; the resource table carries its
 			// own.
 			ne_align		= rdr.ReadUInt16();
 			ne_cres			= rdr.ReadUInt16();
 			ne_exetyp		= rdr.ReadByte();
 			ne_flagsothers	= rdr.ReadByte();
 			ne_pretthunks	= rdr.ReadUInt16();
 			ne_psegrefbytes	= rdr.ReadUInt16();
 			ne_swaparea		= rdr.ReadUInt16();
 			ne_expver		= rdr.ReadUInt16();
		}

	}
}
