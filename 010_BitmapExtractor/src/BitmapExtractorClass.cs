/*
 * Extracts a named bitmap resource from an executable as a Bitmap. GetBitmap follows the DOS
 * header's e_lfanew to the new header. A PE file is loaded as a data-only module and read through
 * the Win32 resource calls. An NE file's resource table is walked by hand with RTYPE, RINFO and
 * NameTable, and the DIB is rebuilt with SetDIBits. IDs are tried in array order, and
 * GetBitmapSearchOrder supplies one from the display's cached color count.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Win32;

namespace BitmapExtractor
{
	public class BitmapExtractorClass
	{
		public static readonly string scBitmapLow   = "LOGO001";
		public static readonly string scBitmapHigh  = "LOGO002";

		/// <summary>
		/// Null until the first GetBitmapSearchOrder call, then reused.
		/// </summary>
		static System.Nullable<int> nColors = null;

		static readonly string[] LowHigh = {scBitmapLow, scBitmapHigh};
		static readonly string[] HighLow = {scBitmapHigh, scBitmapLow};

		public static Bitmap GetBitmap	(
										string filename, 
										string sID
										)
		{
			string[] cIDset = {sID};
			return GetBitmap (filename, cIDset) ;
		}
		public static Bitmap GetBitmap	(
										string filename, 
										string[] sIDs
										)
		{
			using (FileStream fstr = new System.IO.FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				switch (read_xx_header(new BlobReader(fstr)))
				{
					case IMAGE_TYPE._16BIT:
						return GetTheBitmap16 (fstr, sIDs);
					case IMAGE_TYPE._32BIT:
						// The 32-bit path reopens the file by name, so this stream is closed
						// first.
						fstr.Dispose() ;
						return GetTheBitmap32 (filename, sIDs);
				}
			}
			return null;
		}
		public static string[] GetBitmapSearchOrder()
		{
			IntPtr	hdc	= IntPtr.Zero;

			// It may cause slowness to call CreateCompatibleDC() frequentry
			// So we will use a caching of this value 

			try
			{
				 if (null == nColors) {
					 hdc	= Api.CreateCompatibleDC(IntPtr.Zero);
				 nColors = Api.GetDeviceCaps (hdc,Api.DeviceCap.NUMCOLORS);
			 }

			// NUMCOLORS is -1 above 8 bits per pixel, so -1 or more than 16 colors tries
			// scBitmapHigh first; a 16-color display gets LowHigh.
			if ((null != nColors && nColors > 0x10) || nColors == -1)
				return HighLow;
			else
				return LowHigh;
			}
			catch {
				return LowHigh;
			}
			finally
			{
				if (IntPtr.Zero != hdc)
					Api.ReleaseDC(IntPtr.Zero, hdc);
			}
		}
		internal static Bitmap GetTheBitmap32(string filename, string[] sIDs)
		{
			IntPtr	exe		= IntPtr.Zero;
			IntPtr	bitmap  = IntPtr.Zero;

			try
			{
				exe = Api.LoadLibraryEx(filename, IntPtr.Zero, 2u);	// LOAD_LIBRARY_AS_DATAFILE
				if (exe != IntPtr.Zero)
				{
					foreach(string sID in sIDs)
					{
						// The first ID that yields a handle ends the search.
						bitmap = Api.LoadBitmap(exe, sID);

						// This ID is then loaded as an icon, whose handle replaces the bitmap
						// attempt's.
						if (sID == "LOGO006") 
						{
							bitmap = Api.LoadIcon(exe, sID) ;
							if (bitmap != IntPtr.Zero)
								return Icon.FromHandle(bitmap).ToBitmap();
						}
						if (bitmap != IntPtr.Zero)
							return Image.FromHbitmap(bitmap);
				
					}
				}
			}
			finally
			{
				try
				{
					if (exe		!= IntPtr.Zero)
						Api.FreeLibrary(exe);
					if (bitmap	!= IntPtr.Zero)
						Api.DeleteObject(bitmap);
				}
				catch {}
			}
			return null;
		}
		internal static Bitmap GetTheBitmap16(FileStream fstr, string[] sIDs)
		{
			int				wID = 0;
			BlobReader		rdr = new BlobReader(fstr);
			rdr.BaseStream.Position	= 0;
			IMAGE_DOS_HEADER	dos		= new IMAGE_DOS_HEADER(rdr);
			rdr.BaseStream.Position	= dos.e_lfanew;
			IMAGE_OS2_HEADER	os2		= new IMAGE_OS2_HEADER(rdr);

			// The resident name table follows the resource table, so this difference is the
			// table's byte length.
			int nSize = os2.ne_restab - os2.ne_rsrctab;
			if (nSize > 8)
			{
				foreach (string sID in sIDs)
				{
					rdr.BaseStream.Position	= dos.e_lfanew + os2.ne_rsrctab;
					byte [] res = rdr.ReadBytes(nSize);
					BlobReader trdr = new BlobReader(new MemoryStream(res));

					// Offsets and lengths in RINFO are in units of 1 << shift bytes, e.g. shift 4
					// turns wOffset 0x20 into byte 0x200.
					UInt16 shift			= trdr.ReadUInt16();
   
					// The first pass maps the name to an ID through name-table resources; it ends
					// once wID is set, at the zero type, or on a read error.
					while (wID  == 0)
					{
						try
						{
							RTYPE rtype			= new RTYPE(trdr);

							if (rtype.wType == 0x0000)
								break;		// we may crash at the end of list

							for (int rc = 0; rc < rtype.wCount; rc++)
							{
								RINFO rinfo	= new RINFO(trdr);
								// Type 0x0F with the integer flag masked off is the name table;
								// its entries are read until one has zero length.
								if ((rtype.wType & 0x7FFF) == 0x000F)
								{
									rdr.BaseStream.Position = rinfo.wOffset << shift;
									byte [] cs = rdr.ReadBytes(rinfo.wLength << shift);
									BlobReader btrdr = new BlobReader(new MemoryStream(cs));
									NameTable ntbl;
									do
									{
										ntbl = new NameTable(btrdr);
										if (sID == ntbl.name)
											wID = ntbl.wID;

									} while(ntbl.wLength > 0);
								}
							}
						}
						catch (Exception e)
						{
							Trace.WriteLine(e) ;
							break;
						}
					}
					// The second pass rescans from the start, also matching names stored in the
					// table itself, and decodes type-2 bitmap entries whose ID equals wID.
					trdr.BaseStream.Position = 0;
					shift			= trdr.ReadUInt16();
   
					while (true)
					{
						try
						{
							RTYPE rtype			= new RTYPE(trdr);

							if (rtype.wType == 0x0000)
								break;		// we may crash at the end of list

							for (int rc = 0; rc < rtype.wCount; rc++)
							{
								RINFO rinfo	= new RINFO(trdr);
								// With the high bit clear, wID is an offset from the table start
								// to a name whose first byte is its length.
								if ((rinfo.wID & 0x8000) == 0)
								{
									rdr.BaseStream.Position = dos.e_lfanew + os2.ne_rsrctab + rinfo.wID;
									byte endcap = rdr.ReadByte();
									if (endcap > 0)
									{
										string str = rdr.ReadStringBytes(endcap);
										if (sID == str)
											wID = rinfo.wID;
									}
								}

								if ((rtype.wType & 0x7FFF) == 0x0002 && rinfo.wID == wID )
								{

									rdr.BaseStream.Position = rinfo.wOffset << shift;
									byte [] bits = rdr.ReadBytes(rinfo.wLength << shift);
									BITMAPINFO bstr = new BITMAPINFO(bits);
		
									UInt32 clrUsed = bstr.biClrUsed;
									// A zero count means a full palette, e.g. 256 entries for 8
									// bpp; 24-bit keeps zero.
									if (clrUsed == 0 && bstr.biBitCount != 24)
										clrUsed = (UInt32) 1 << (int)bstr.biBitCount;

									if (clrUsed > (UInt32)bits.Length / 4)
										continue;

									// This equals 40 + 4 * clrUsed: 8 bpp with 256 colors gives
									// 1064, and 24 bpp with zero colors gives 44 - 4 = 40.
									int nLen = ((int)clrUsed - 1)*4;
									int HeaderSize = 44 + nLen;

									long nTableEnd	= (long)bstr.biSize + (long)clrUsed * 4;
									long nBits		= (long)bits.Length - HeaderSize;
									// Rows pad to 4 bytes, e.g. width 10 at 24 bpp: (240 + 31) /
									// 32 * 4 = 32.
									long nStride	= (((long)bstr.biWidth * bstr.biBitCount + 31) / 32) * 4;
									// Entries whose header, color table or pixels would overrun
									// the resource bytes are skipped.
									if (bstr.biWidth <= 0 || bstr.biHeight <= 0 || bstr.biBitCount <= 0
										|| nTableEnd > bits.Length || nBits <= 0
										|| (bstr.biCompression == 0 && nStride * bstr.biHeight > nBits)
										|| (bstr.biCompression != 0 && bstr.biSizeImage > nBits))
										continue;

									IntPtr screen = IntPtr.Zero;
									IntPtr bitmap  = IntPtr.Zero;

									try
									{
										// Got both device and compatible bitmaps
										screen	= Api.GetDC(IntPtr.Zero);
										bitmap	= Api.CreateCompatibleBitmap(screen, bstr.biWidth,bstr.biHeight );

										byte [] val		= new byte[bits.Length - HeaderSize];
										for(int inx = HeaderSize; inx < bits.Length; inx++)
											val[inx - HeaderSize] = bits[inx];


										// bits supplies the header and color table as the
										// BITMAPINFO, and val supplies only the pixels.
										Api.SetDIBits(screen, bitmap,0, (UInt32)bstr.biHeight, ref val[0],bits, Api.DibColorTableType.DIB_RGB_COLORS);
										return new Bitmap(Image.FromHbitmap(bitmap));
									}
									finally
									{
										try
										{
											if (screen	!= IntPtr.Zero)
												Api.ReleaseDC(IntPtr.Zero, screen);
											if (bitmap	!= IntPtr.Zero)
												Api.DeleteObject(bitmap);
										}
										catch {}										
									}

								}
							}
						}
						catch (Exception e)
						{
							Trace.WriteLine(e) ;
							break;
						}
					}
				}
			}
			return null ;
		}
		private static IMAGE_TYPE read_xx_header(BlobReader rdr)
		{
			IMAGE_DOS_HEADER dos_Header = new IMAGE_DOS_HEADER(rdr);
			if (dos_Header.e_magic != IMAGE_DOS_SIGNATURE) 
				return IMAGE_TYPE.Unknown;

			rdr.BaseStream.Position	= dos_Header.e_lfanew;
			// Only two bytes are read, so PE files match on the low word of IMAGE_NT_SIGNATURE.
			UInt32 signature = rdr.ReadUInt16();

			rdr.BaseStream.Position	= dos_Header.e_lfanew;
			if (signature == IMAGE_OS2_SIGNATURE) 
				return IMAGE_TYPE._16BIT;
			else if  (signature == IMAGE_NT_SIGNATURE) 
				return IMAGE_TYPE._32BIT;

			return IMAGE_TYPE.Unknown;
		}

		enum IMAGE_TYPE
		{
			Unknown = 0,
			_16BIT,
			_32BIT,
		}

		const UInt32	IMAGE_UNKNOWN_SIGNATURE = 0x00000000;

		const UInt32	IMAGE_DOS_SIGNATURE     = 0x5A4D;          // MZ
		const UInt32	IMAGE_OS2_SIGNATURE     = 0x454E;          // NE
		const UInt32	IMAGE_OS2_SIGNATURE_LE  = 0x454C;          // LE
		const UInt32	IMAGE_VXD_SIGNATURE     = 0x454C;          // LE
		const UInt32	IMAGE_NT_SIGNATURE      = 0x00004550;      // PE00

	}
}
