using System;
using System.IO;
using System.Text;

namespace NoahFrameworkUtility
{
	/// <summary>
	/// Subclass of BinaryReader.
	/// </summary>
	public class BlobReader : BinaryReader
	{
		/// <summary> Constructor </summary>
		/// <param name="s"> Stream to read from </param>
		public BlobReader(Stream s) : base(s)
		{
		}

		/// <summary> Reads a bytestring by specifying number of bytes to read </summary>
		/// <param name="count"> length of string to read </param>
		/// <returns> string </returns>
		public string ReadStringBytes(int count)
		{
			// Reads exactly count bytes, or fewer at end of stream. Decodes with the Windows-1252
			// code page, one byte per character, whatever the host's system locale.
			byte[] b = base.ReadBytes(count);
			// Keeps only the text before the first NUL, so the zero padding from the writer is
			// dropped. With no NUL the whole decoded string is returned.
			return System.Text.Encoding.GetEncoding(1252).GetString(b).Split("\x0".ToCharArray())[0];
		}

		/// <summary> Reads an unicode string by specifying number of bytes to read </summary>
		/// <param name="count"> length of string to read </param>
		/// <returns> string </returns>
		public string ReadStringWChars(int count)
		{
			try
			{
				// The count is in UTF-16 characters, so twice as many bytes are read. For example,
				// 16 characters take 32 bytes.
				byte[] b = base.ReadBytes(count * 2);
				UnicodeEncoding enUny = new UnicodeEncoding();
				string str = enUny.GetString(b).Split("\x0".ToCharArray())[0];
				return str;
			}
			catch(Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc);
			}
			// A failed read is only traced, and an empty string comes back in place of the text.
			return "";
		}

		/// <summary> Reads an unicode string by first reading the length and then the bytestring </summary>
		/// <param name="count"> length of string </param>
		/// <returns> string </returns>
		public string ReadStringWCharsWithLen(int count)
		{
			try
			{
				// The stored length is read only to move past it. The string is sized by count
				// instead, and cut at its NUL padding.
				ushort counter = base.ReadUInt16();
				byte[] b = base.ReadBytes(count * 2);
				UnicodeEncoding enUny = new UnicodeEncoding();
				string str = enUny.GetString(b).Split("\x0".ToCharArray())[0];
				return str;
			}
			catch(Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc);
			}
			return "";
		}
	}
}
