/*
 * Extends BinaryReader with three string readers: a byte count in Encoding.Default, a count of
 * UTF-16 chars, or bytes up to a zero.
 */
using System;
using System.Text;
using System.IO;

namespace BitmapExtractor
{
	class BlobReader : BinaryReader
	{
		internal BlobReader(Stream s) : base(s)
		{}
		internal string ReadStringBytes(int count)
		{
			byte [] bytes = base.ReadBytes(count);
			return (Encoding.Default.GetString(bytes));
		}
		internal string ReadStringwchars(int count)
		{
			byte [] bytes = base.ReadBytes(count*2);
			return (new UnicodeEncoding().GetString(bytes));
		}
		internal string ReadStringChars()
		{
			string	str = "";
			// Each byte becomes the char of the same code, and the zero is consumed.
			for (byte ch = base.ReadByte(); ch != 0; ch = base.ReadByte())
			{
				if (ch == 0) break;	// going too far?
				str +=  Convert.ToChar(ch).ToString();
			}
			return str;
		}
	}
}
