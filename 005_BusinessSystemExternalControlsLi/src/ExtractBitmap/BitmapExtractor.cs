/*
 * Extracts a named bitmap resource from a Windows executable, choosing the parsing path from the
 * header found at the DOS header's e_lfanew offset. For a PE image, the file is loaded as a module
 * and the bitmap is fetched through Win32 calls. For an NE image, the resource table is parsed by
 * hand with BlobReader and the record classes below, and the bitmap found is rebuilt as a GDI
 * bitmap. Callers pass resource names to try in order, and GetBitmapSearchOrder orders the two
 * logo names by the color count of a screen-compatible device context. A lookup that finds
 * nothing, or meets an unknown header, returns null.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Win32;
using System.Runtime.CompilerServices;

namespace ExtractBitmap
{
    public class BitmapExtractor
    {
        /// <summary>
        /// Result of read_xx_header: _16BIT for an NE signature, _32BIT for a PE signature, Unknown
        /// otherwise.
        /// </summary>
        private enum IMAGE_TYPE
        {
            Unknown,
            _16BIT,
            _32BIT
        }

        private const uint IMAGE_UNKNOWN_SIGNATURE = 0x00000000;
        private const uint IMAGE_DOS_SIGNATURE = 0x00005A4D; // "MZ"
        private const uint IMAGE_OS2_SIGNATURE = 0x0000454E; // "NE"
        private const uint IMAGE_OS2_SIGNATURE_LE = 0x0000454C; // "LE"
        private const uint IMAGE_VXD_SIGNATURE = 0x0000454C; // "LE"
        /// <summary>
        /// Compared against a single 16-bit word read at e_lfanew, so only its low word, the two
        /// letters, is tested.
        /// </summary>
        private const uint IMAGE_NT_SIGNATURE = 0x00004550; // "PE"

        /// <summary>
        /// Resource names for the low-color and high-color logo bitmaps; LowHigh and HighLow list
        /// them in the two search orders GetBitmapSearchOrder can return.
        /// </summary>
        public static readonly string scBitmapLow = "LOGO001";
        public static readonly string scBitmapHigh = "LOGO002";

        /// <summary>
        /// Color count from the first successful device query, cached for the life of the process;
        /// it stays null while the query throws, so the query is retried on the next call.
        /// </summary>
        private static int? nColors = null;
        /// <summary>
        /// These shared arrays are returned as they are, so a caller that changes a returned array
        /// changes what later calls return.
        /// </summary>
        private static readonly string[] LowHigh = new string[] { scBitmapLow, scBitmapHigh };
        private static readonly string[] HighLow = new string[] { scBitmapHigh, scBitmapLow };

        /// <summary>
        /// Wraps the single name in an array and defers to the array overload, with the same null
        /// and exception behavior.
        /// </summary>
        public static Bitmap GetBitmap(string filename, string sID)
        {
            string[] sIDs = {sID};
            return GetBitmap(filename, sIDs);
        }

        /// <summary>
        /// Opens the file read-only, classifies it from its headers, then dispatches: the NE path
        /// reuses the open stream, and the PE path closes it and reloads the file by name. Any
        /// other header gives null. A file shorter than the headers read makes the stream reads
        /// throw.
        /// </summary>
        public static Bitmap GetBitmap(string filename, string[] sIDs)
        {
            using(FileStream fstr = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                BlobReader rdr = new BlobReader(fstr);
                IMAGE_TYPE eImgType = read_xx_header(rdr);
                switch (eImgType)
                {
                    case IMAGE_TYPE._16BIT:
                        return GetTheBitmap16(fstr, sIDs);
                    case IMAGE_TYPE._32BIT:
                        // The stream is closed before LoadLibraryEx opens the same file by name;
                        // the using block's later Dispose then has nothing left to do.
                        fstr.Dispose();
                        return GetTheBitmap32(filename, sIDs);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Returns HighLow when the color count is above 16 or is -1, and LowHigh otherwise,
        /// including when the device query throws. Example: a count of 256 gives HighLow, and a
        /// count of 16 gives LowHigh.
        /// </summary>
        public static string[] GetBitmapSearchOrder()
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                if (!nColors.HasValue)
                {
                    // palette maybe differs from system one !
                    ptr = Api.CreateCompatibleDC(IntPtr.Zero);
                    // Queried on a memory DC compatible with the screen; once nColors holds a
                    // value, later calls skip this block.
                    nColors = Api.GetDeviceCaps(ptr, Api.DeviceCap.NUMCOLORS);
                }
                if ((nColors > 16) || (nColors == -1))// 24bit (16mil)
                {
                    return HighLow;
                }
            }
            catch { ;}
            finally
            {
                // A DC exists only on the call that performed the query, so later calls release
                // nothing.
                if (ptr != IntPtr.Zero)
                {
                    Api.ReleaseDC(IntPtr.Zero, ptr);
                }
            }
            // Reached when the count is 16 or less and not -1, or when the query threw.
            return LowHigh;
        }
     
        /// <summary>
        /// Loads the file with LoadLibraryEx and tries each name with LoadBitmap in order, building
        /// a Bitmap from the first handle found. The finally block frees the module and deletes the
        /// last handle obtained on every exit, including after the return value is built. Returns
        /// null if the module does not load or no name matches.
        /// </summary>
        internal static Bitmap GetTheBitmap32(string filename, string[] sIDs)
        {
            IntPtr ih = IntPtr.Zero;
            IntPtr ptr = IntPtr.Zero;
            try
            {
                ih = Api.LoadLibraryEx(filename, IntPtr.Zero, 2);
                if (ih != IntPtr.Zero)
                {
                    foreach (string sID in sIDs)
                    {
                        ptr = Api.LoadBitmap(ih, sID);
                        if (ptr != IntPtr.Zero)
                        {
                            return Image.FromHbitmap(ptr);
                        }
                    }
                }
            }
            finally
            {
                // Cleanup errors are swallowed so they cannot replace the return value or an
                // exception already in flight.
                try
                {
                    if (ih != IntPtr.Zero)
                    {
                        Api.FreeLibrary(ih);
                    }
                    if (ptr != IntPtr.Zero)
                    {
                        Api.DeleteObject(ptr);
                    }
                }
                catch { ;}
            }
            return null;
        }
        /// <summary>
        /// Parses the NE resource table by hand. For each name, it reads the table's leading shift
        /// word and then makes two passes over the type records. The first pass looks inside type
        /// 15 entries for a NameTable whose name matches and records its ID. The second pass
        /// matches named entries by their length-prefixed names, then decodes any type 2 entry with
        /// the recorded ID. A read error ends a pass and is only logged at debug level.
        /// </summary>
        internal static Bitmap GetTheBitmap16(FileStream fstr, string[] sIDs)
        {
            // Resource ID found for the requested name; 0 means nothing found yet and keeps the
            // first pass's loop running.
            int nId = 0;
            BlobReader rdr = new BlobReader(fstr);
            rdr.BaseStream.Position = 0;
            IMAGE_DOS_HEADER dos_header = new IMAGE_DOS_HEADER(rdr);
            rdr.BaseStream.Position = dos_header.e_lfanew;
            IMAGE_OS2_HEADER ne_header = new IMAGE_OS2_HEADER(rdr);
            // Table size is the distance from the resource table's offset to the resident name
            // table's offset, both relative to the NE header. Example: 0x140 - 0x40 gives 256
            // bytes.
            int nbytes = ne_header.ne_restab - ne_header.ne_rsrctab;

            // Eight bytes or fewer cannot hold the shift word plus one 8-byte type record.
            if (nbytes <= 8)
            {
                return null;
            }

            foreach(string sID in sIDs)
            {
                // The table is reread into memory for every name, so offsets read through res_rdr
                // are relative to the table's start.
                rdr.BaseStream.Position = dos_header.e_lfanew + ne_header.ne_rsrctab;
                BlobReader res_rdr = new BlobReader(new MemoryStream(rdr.ReadBytes(nbytes)));
                ushort align = 0;
                // This first word is the shift applied to every wOffset and wLength below.
                // Example: shift 4 turns wOffset 0x20 into file offset 0x200 (512).
                try { align = res_rdr.ReadUInt16(); }
                catch (System.IO.EndOfStreamException e) { if (log4net.l.log.IsDebugEnabled) log4net.l.log.Debug(e); }
                // Reads one type record per iteration until a match sets nId, a zero type ends the
                // table, or a read throws.
                while (nId == 0)
                {
                    try
                    {
                        RTYPE rType = new RTYPE(res_rdr);
                        // A zero type ends the walk; RTYPE also leaves wType at zero when fewer
                        // than 8 bytes remain.
                        if (rType.wType == 0)
                            break;
                        for (int i = 0; i < rType.wCount; i++)
                        {
                            RINFO rInfo = new RINFO(res_rdr);
                            if ((rType.wType & 0x7FFF) == 15) // 15 for String table
                            {
                                // The shifted offset is an absolute file position, unlike the
                                // table-relative name offsets used in the second pass.
                                rdr.BaseStream.Position = rInfo.wOffset << align;
                                BlobReader blob_rdr = new BlobReader(new MemoryStream(rdr.ReadBytes(rInfo.wLength << align)));
                                NameTable nt;
                                // Scans records until one reports a length of zero; a read past
                                // the blob's end throws and ends the whole first pass through the
                                // catch.
                                do
                                {
                                    nt = new NameTable(blob_rdr);
                                    if (sID == nt.name)
                                    {
                                        // The scan goes on after a match, so a later record with
                                        // the same name overwrites nId.
                                        nId = nt.wID;
                                    }
                                } while (nt.wLength > 0);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        if (log4net.l.log.IsDebugEnabled) log4net.l.log.Debug(ex);
                        break;
                    }
                }

                // The second pass restarts at the table's first byte and rereads the shift word.
                res_rdr.BaseStream.Position = 0;
                try { align = res_rdr.ReadUInt16(); }
                catch (System.IO.EndOfStreamException e) { if (log4net.l.log.IsDebugEnabled) log4net.l.log.Debug(e); }
                while (true)
                {
                    try
                    {
                        RTYPE rType = new RTYPE(res_rdr);
                        if (rType.wType == 0)
                            break;
                        for (int i = 0; i < rType.wCount; i++)
                        {
                            RINFO rInfo = new RINFO(res_rdr);
                            // With the high bit clear, wID is used as an offset from the resource
                            // table start to a name stored as a length byte followed by that many
                            // characters.
                            if ((rInfo.wID & 0x8000) == 0)
                            {
                                rdr.BaseStream.Position = dos_header.e_lfanew + ne_header.ne_rsrctab + rInfo.wID;
                                byte b = rdr.ReadByte();
                                // A zero length byte means there is no name, so nothing is
                                // compared.
                                if (b > 0)
                                {
                                    string sIDfont = rdr.ReadStringBytes(b);
                                    if (sID == sIDfont)
                                    {
                                        nId = rInfo.wID;
                                    }
                                }
                            }

                            // Type 2 entries whose ID equals nId are decoded as a
                            // device-independent bitmap, with the high bit of the type masked off
                            // first.
                            if (((rType.wType & 0x7FFF) == 2) && (rInfo.wID == nId))
                            {
                                rdr.BaseStream.Position = rInfo.wOffset << align;
                                byte[] bits = rdr.ReadBytes(rInfo.wLength << align);
                                // BITMAPINFO reads its fields from the first 40 bytes of the
                                // resource data.
                                BITMAPINFO bitmap_info = new BITMAPINFO(bits);
                                uint nClrUsed = bitmap_info.biClrUsed;
                                // A zero color count is replaced by the full palette size for the
                                // bit depth, except at 24 bits. Example: 8 bits gives 1 << 8 = 256
                                // entries.
                                if ((nClrUsed == 0) && (bitmap_info.biBitCount != 24))
                                {
                                    nClrUsed = 1U << bitmap_info.biBitCount;
                                }
                                // Entries whose header, palette or pixel rows would run past the
                                // resource bytes are skipped before anything reaches SetDIBits.
                                if (!IsDibWithinBuffer(bitmap_info, nClrUsed, bits.Length))
                                {
                                    continue;
                                }
                                int nOffset = ((int)nClrUsed - 1) * 4;
                                // This equals 40 + nClrUsed * 4, the same pixel-data offset
                                // IsDibWithinBuffer checks. Example: 256 colors give 44 + 255 * 4
                                // = 1064.
                                int nSpecSize = (int)(44 + nOffset);
                                IntPtr ih = IntPtr.Zero;
                                IntPtr ptr = IntPtr.Zero;
                                try
                                {
                                    // Screen DC, so CreateCompatibleBitmap produces a bitmap in
                                    // the display's format; it is released in the finally block.
                                    ih = Api.GetDC(IntPtr.Zero);
                                    ptr = Api.CreateCompatibleBitmap(ih, bitmap_info.biWidth, bitmap_info.biHeight);
                                    // Copies only the pixel bytes after the header and color
                                    // table; SetDIBits gets these plus the whole resource buffer
                                    // as its header.
                                    byte[] specs = new byte[bits.Length - nSpecSize];
                                    for (int j = nSpecSize; j < bits.Length; j++)
                                    {
                                        specs[j - nSpecSize] = bits[j];
                                    }
                                    Api.SetDIBits(ih, ptr, 0, (uint)bitmap_info.biHeight, ref specs[0], bits, Api.DibColorTableType.DIB_RGB_COLORS);

                                    // The Bitmap is built before the finally block deletes ptr and
                                    // releases the DC.
                                    return new Bitmap(Image.FromHbitmap(ptr));
                                }
                                finally
                                {
                                    try
                                    {
                                        if (ih != IntPtr.Zero)
                                        {
                                            Api.ReleaseDC(IntPtr.Zero, ih);
                                        }
                                        if (ptr != IntPtr.Zero)
                                        {
                                            Api.DeleteObject(ptr);
                                        }
                                    }
                                    catch { ;}
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure such as a short read ends this name's second pass and
                        // moves on to the next name.
                        if (log4net.l.log.IsDebugEnabled) log4net.l.log.Debug(ex);
                        break;
                    }
                }
            }
            // Reached when no name yields a decodable bitmap.
            return null;
        }

        /// <summary>
        /// Checks that a DIB fits a buffer of length bytes. The header must be at least 40 bytes,
        /// the header plus masks plus color table must fit, and pixel bytes must remain after 40
        /// bytes plus the table. Compression 1 or 2 is checked only through biSizeImage; otherwise
        /// padded rows times height must fit. Long arithmetic keeps the products from overflowing.
        /// </summary>
        private static bool IsDibWithinBuffer(BITMAPINFO info, uint nClrUsed, int length)
        {
            long colorTable = (long)nClrUsed * 4;
            // Compression 3 reserves 12 more bytes after the header.
            long masks = info.biCompression == 3 ? 12 : 0;
            if (info.biSize < 40 || info.biSize + masks + colorTable > length || 40 + colorTable >= length)
                return false;
            long pixelBytes = length - (40 + colorTable);
            if (info.biWidth <= 0 || info.biHeight == 0 || info.biBitCount <= 0)
                return false;
            if (info.biCompression == 1 || info.biCompression == 2)
                return info.biSizeImage <= pixelBytes;
            // Rounds the bits per row up to a multiple of 32, then converts to bytes. Example:
            // width 10 at 8 bits gives (80 + 31) / 32 * 4 = 12; 20 rows need 240 bytes, exactly
            // what remains in a 1304-byte buffer with 256 colors.
            long stride = ((long)info.biWidth * info.biBitCount + 31) / 32 * 4;
            // Height may be negative, so its magnitude is used.
            return stride * Math.Abs((long)info.biHeight) <= pixelBytes;
        }

        /// <summary>
        /// Reads the DOS header from the current position, which is the start for a freshly opened
        /// file, and returns Unknown when the signature differs. Otherwise it reads the 16-bit word
        /// at e_lfanew and then seeks back to that offset.
        /// </summary>
        static private IMAGE_TYPE read_xx_header(BlobReader rdr)
        {
            IMAGE_DOS_HEADER dos_header = new IMAGE_DOS_HEADER(rdr);
            if (dos_header.e_magic != IMAGE_DOS_SIGNATURE)
                return IMAGE_TYPE.Unknown;
            rdr.BaseStream.Position = dos_header.e_lfanew;
            uint xxsignature = (uint) rdr.ReadUInt16();
            rdr.BaseStream.Position = dos_header.e_lfanew;
            if (xxsignature == IMAGE_OS2_SIGNATURE/*LOWORD*/) {/*NE*/ return IMAGE_TYPE._16BIT; }
            if (xxsignature == IMAGE_NT_SIGNATURE/*LOWORD*/) {/*PE*/ return IMAGE_TYPE._32BIT; }
            return IMAGE_TYPE.Unknown;
        }
    }

    /// <summary>
    /// BinaryReader with the string helpers the resource records need.
    /// </summary>
    class BlobReader : System.IO.BinaryReader
    {
        internal BlobReader(Stream s) : base(s) { ;}

        internal string ReadStringBytes(int count)
        {
            byte[] bytes = ReadBytes(count);
            // Decoding uses Encoding.Default, so the result depends on the platform's default
            // encoding.
            return Encoding.Default.GetString(bytes);
        }
        /// <summary>
        /// Reads count UTF-16 code units, that is 2 * count bytes, little-endian.
        /// </summary>
        internal string ReadStringwchars(int count)
        {
            byte[] array = ReadBytes(count * 2);
            UnicodeEncoding temp = new UnicodeEncoding();
            return temp.GetString(array);
        }
        /// <summary>
        /// Reads bytes up to a zero terminator, which is consumed but not kept, mapping each byte
        /// to the char of the same value; throws EndOfStreamException if no zero byte follows.
        /// </summary>
        internal string ReadStringChars()
        {
            string chars = "";
            for (byte b = base.ReadByte(); b != 0; b = base.ReadByte())
            {
                if (b == 0)
                    break;
                chars += Convert.ToChar(b);
            }
            return chars;
        }
    }

    /// <summary>
    /// One 8-byte type record of the NE resource table; wCount entry records follow it.
    /// </summary>
    class RTYPE
    {
        internal const ushort Size = 8;
        internal ushort wType;
        internal ushort wCount;
        internal uint lReserved;

        internal RTYPE(BlobReader rdr)
        {
            // With fewer than 8 bytes left, the fields stay zero and the stream jumps to its end,
            // so callers see wType 0 and stop.
            if ((rdr.BaseStream.Length - rdr.BaseStream.Position) >= Size)
            {
                this.wType = rdr.ReadUInt16();
                this.wCount = rdr.ReadUInt16();
                this.lReserved = rdr.ReadUInt32();
            }
            else
            {
                rdr.BaseStream.Position = rdr.BaseStream.Length;
            }
        }
        /// <summary>
        /// Reads at offset without the length check, so it throws when fewer than 8 bytes remain.
        /// </summary>
        internal RTYPE(byte[] data, int offset)
        {
            BinaryReader rdr = new BinaryReader(new MemoryStream(data));
            rdr.BaseStream.Position = offset;
            wType = rdr.ReadUInt16();
            wCount = rdr.ReadUInt16();
            lReserved = rdr.ReadUInt32();
        }
        internal string ToString()
        {
            return string.Format("RTYPE({0}, {1}", wType.ToString("X"), wCount.ToString("X"));
        }
    }

    /// <summary>
    /// One 12-byte entry record following its type record; wOffset and wLength are scaled by the
    /// table's shift word.
    /// </summary>
    class RINFO
    {
        internal const ushort Size = 12;
        internal ushort wOffset;
        internal ushort wLength;
        internal ushort wFlags;
        internal ushort wID;
        internal uint lReserved;

        internal RINFO(BlobReader rdr)
        {
            // A short read leaves the fields zero and moves to the stream end, so the rest of the
            // caller's wCount loop reads only zero entries.
            if ((rdr.BaseStream.Length - rdr.BaseStream.Position) >= Size)
            {
                this.wOffset = rdr.ReadUInt16();
                this.wLength = rdr.ReadUInt16();
                this.wFlags = rdr.ReadUInt16();
                this.wID = rdr.ReadUInt16();
                this.lReserved = rdr.ReadUInt32();
            }
            else
            {
                rdr.BaseStream.Position = rdr.BaseStream.Length;
            }
        }
        internal RINFO(byte[] data, int offset)
        {
            BinaryReader rdr = new BinaryReader(new MemoryStream(data));
            rdr.BaseStream.Position = offset;
            wOffset = rdr.ReadUInt16();
            wLength = rdr.ReadUInt16();
            wFlags = rdr.ReadUInt16();
            wID = rdr.ReadUInt16();
            lReserved = rdr.ReadUInt32();
        }
        internal string ToString()
        {
            return string.Format("RINFO({0}, {1}, {2}, {3}", wOffset.ToString("X"), wLength.ToString("X"), wFlags.ToString("X"), wID.ToString("X"));
        }
    }

    /// <summary>
    /// Record in a type 15 blob: a length word, two words, one byte, then a zero-terminated name.
    /// </summary>
    class NameTable
    {
        internal ushort wLength;
        internal ushort wRes1;
        internal ushort wID;
        internal byte wRes2;
        internal string name;

        internal NameTable(BlobReader rdr)
        {
            long lPos = rdr.BaseStream.Position;
            this.wLength = rdr.ReadUInt16();
            this.wRes1 = rdr.ReadUInt16();
            this.wID = rdr.ReadUInt16();
            this.wRes2 = rdr.ReadByte();
            this.name = rdr.ReadStringChars();
            // wLength counts the whole record, so seeking to start + wLength skips any padding; a
            // length of 0 ends the caller's scan.
            rdr.BaseStream.Position = lPos + this.wLength;
        }
        internal NameTable(byte[] data, int offset)
        {
            BlobReader rdr = new BlobReader(new MemoryStream(data));
            rdr.BaseStream.Position = offset;
            long lPos = rdr.BaseStream.Position;
            this.wLength = rdr.ReadUInt16();
            this.wRes1 = rdr.ReadUInt16();
            this.wID = rdr.ReadUInt16();
            this.wRes2 = rdr.ReadByte();
            this.name = rdr.ReadStringChars();
            rdr.BaseStream.Position = lPos + this.wLength;
        }
    }

    /// <summary>
    /// The 64-byte DOS header: 14 words, 4 reserved words, two words, 10 reserved words and the
    /// 32-bit e_lfanew that locates the NE or PE header.
    /// </summary>
    struct IMAGE_DOS_HEADER
    {
        internal ushort e_magic;
        internal ushort e_cblp;
        internal ushort e_cp;
        internal ushort e_crlc;
        internal ushort e_cparhdr;
        internal ushort e_minalloc;
        internal ushort e_maxalloc;
        internal ushort e_ss;
        internal ushort e_sp;
        internal ushort e_csum;
        internal ushort e_ip;
        internal ushort e_cs;
        internal ushort e_lfarlc;
        internal ushort e_ovno;
        internal ushort[] e_res1; /* USHORT   e_res[4];    Reserved words */
        internal ushort e_oemid;
        internal ushort e_oeminfo;
        internal ushort[] e_res2; /* USHORT   e_res2[10];  Reserved words */
        internal int e_lfanew;

        internal IMAGE_DOS_HEADER(BlobReader rdr)
        {
            e_magic = rdr.ReadUInt16();
            e_cblp = rdr.ReadUInt16();
            e_cp = rdr.ReadUInt16();
            e_crlc = rdr.ReadUInt16();
            e_cparhdr = rdr.ReadUInt16();
            e_minalloc = rdr.ReadUInt16();
            e_maxalloc = rdr.ReadUInt16();
            e_ss = rdr.ReadUInt16();
            e_sp = rdr.ReadUInt16();
            e_csum = rdr.ReadUInt16();
            e_ip = rdr.ReadUInt16();
            e_cs = rdr.ReadUInt16();
            e_lfarlc = rdr.ReadUInt16();
            e_ovno = rdr.ReadUInt16();

            e_res1 = new ushort[4];
            for (int j = 0; j < 4; j++)
            {
                e_res1[j] = rdr.ReadUInt16();
            }

            e_oemid = rdr.ReadUInt16();
            e_oeminfo = rdr.ReadUInt16();

            e_res2 = new ushort[10];
            for (int k = 0; k < 10; k++)
            {
                e_res2[k] = rdr.ReadUInt16();
            }

            e_lfanew = rdr.ReadInt32();
        }
    }

    /// <summary>
    /// NE header fields in file order, 64 bytes in all; GetTheBitmap16 treats ne_rsrctab and
    /// ne_restab as offsets from the start of this header.
    /// </summary>
    struct IMAGE_OS2_HEADER
    {
        internal ushort ne_magic; // Magic number
        internal byte ne_ver; // Version number
        internal byte ne_rev; // Revision number
        internal ushort ne_enttab; // Offset of Entry Table
        internal ushort ne_cbenttab; // Number of bytes in Entry Table
        internal uint ne_crc; // Checksum of whole file
        internal ushort ne_flags; // Flag word
        internal ushort ne_autodata; // Automatic data segment number
        internal ushort ne_heap; // Initial heap allocation
        internal ushort ne_stack; // Initial stack allocation
        internal uint ne_csip; // Initial CS:IP setting
        internal uint ne_sssp; // Initial SS:SP setting
        internal ushort ne_cseg; // Count of file segments
        internal ushort ne_cmod; // Entries in Module Reference Table
        internal ushort ne_cbnrestab; // Size of non-resident name table
        internal ushort ne_segtab; // Offset of Segment Table
        internal ushort ne_rsrctab; // Offset of Resource Table
        internal ushort ne_restab; // Offset of resident name table
        internal ushort ne_modtab; // Offset of Module Reference Table
        internal ushort ne_imptab; // Offset of Imported Names Table
        internal uint ne_nrestab; // Offset of Non-resident Names Table
        internal ushort ne_cmovent; // Count of movable entries
        internal ushort ne_align; // Segment alignment shift count
        internal ushort ne_cres; // Count of resource segments
        internal byte ne_exetyp; // Target Operating System
        internal byte ne_flagsothers; // Other .EXE flags
        internal ushort ne_pretthunks; // offset to return thunks
        internal ushort ne_psegrefbytes; // offset to segment ref. bytes
        internal ushort ne_swaparea; // Minimum code swap area size
        internal ushort ne_expver; // Expected Windows version number

        internal IMAGE_OS2_HEADER(BlobReader rdr)
        {
            this.ne_magic = rdr.ReadUInt16();
            this.ne_ver = rdr.ReadByte();
            this.ne_rev = rdr.ReadByte();
            this.ne_enttab = rdr.ReadUInt16();
            this.ne_cbenttab = rdr.ReadUInt16();
            this.ne_crc = rdr.ReadUInt32();
            this.ne_flags = rdr.ReadUInt16();
            this.ne_autodata = rdr.ReadUInt16();
            this.ne_heap = rdr.ReadUInt16();
            this.ne_stack = rdr.ReadUInt16();
            this.ne_csip = rdr.ReadUInt32();
            this.ne_sssp = rdr.ReadUInt32();
            this.ne_cseg = rdr.ReadUInt16();
            this.ne_cmod = rdr.ReadUInt16();
            this.ne_cbnrestab = rdr.ReadUInt16();
            this.ne_segtab = rdr.ReadUInt16();
            this.ne_rsrctab = rdr.ReadUInt16();
            this.ne_restab = rdr.ReadUInt16();
            this.ne_modtab = rdr.ReadUInt16();
            this.ne_imptab = rdr.ReadUInt16();
            this.ne_nrestab = rdr.ReadUInt32();
            this.ne_cmovent = rdr.ReadUInt16();
            this.ne_align = rdr.ReadUInt16();
            this.ne_cres = rdr.ReadUInt16();
            this.ne_exetyp = rdr.ReadByte();
            this.ne_flagsothers = rdr.ReadByte();
            this.ne_pretthunks = rdr.ReadUInt16();
            this.ne_psegrefbytes = rdr.ReadUInt16();
            this.ne_swaparea = rdr.ReadUInt16();
            this.ne_expver = rdr.ReadUInt16();
        }
    }

    /// <summary>
    /// Header of a device-independent bitmap, read field by field from 40 bytes; a buffer shorter
    /// than that throws EndOfStreamException.
    /// </summary>
    class BITMAPINFO
    {
        internal uint biSize;
        internal int biWidth;
        internal int biHeight;
        internal short biPlanes;
        internal short biBitCount;
        internal uint biCompression;
        internal uint biSizeImage;
        internal int biXPelsPerMeter;
        internal int biYPelsPerMeter;
        internal uint biClrUsed;
        internal uint biClrImportant;

        internal BITMAPINFO(byte[] data)
        {
            BinaryReader rdr = new BinaryReader(new MemoryStream(data));

            this.biSize = rdr.ReadUInt32();
            this.biWidth = rdr.ReadInt32();
            this.biHeight = rdr.ReadInt32();
            this.biPlanes = rdr.ReadInt16();
            this.biBitCount = rdr.ReadInt16();
            this.biCompression = rdr.ReadUInt32();
            this.biSizeImage = rdr.ReadUInt32();
            this.biXPelsPerMeter = rdr.ReadInt32();
            this.biYPelsPerMeter = rdr.ReadInt32();
            this.biClrUsed = rdr.ReadUInt32();
            this.biClrImportant = rdr.ReadUInt32();
        }
        internal BITMAPINFO(BinaryReader rdr)
        {
            this.biSize = rdr.ReadUInt32();
            this.biWidth = rdr.ReadInt32();
            this.biHeight = rdr.ReadInt32();
            this.biPlanes = rdr.ReadInt16();
            this.biBitCount = rdr.ReadInt16();
            this.biCompression = rdr.ReadUInt32();
            this.biSizeImage = rdr.ReadUInt32();
            this.biXPelsPerMeter = rdr.ReadInt32();
            this.biYPelsPerMeter = rdr.ReadInt32();
            this.biClrUsed = rdr.ReadUInt32();
            this.biClrImportant = rdr.ReadUInt32();
        }
    }
}
