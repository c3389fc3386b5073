using System;
using System.Text;
using System.IO;


namespace NoahFrameworkUtility
{
	/// <summary>
	/// Subclass of BinaryWriter.
	/// </summary>
	public class BlobWriter : BinaryWriter
	{
		/// <summary> Constructor </summary>
		/// <param name="s"> Stream to write to </param>
		public BlobWriter(Stream s) : base(s)
		{
		}

		/// <summary> Writes out a bytestring by first converting it to bytearray </summary>
		/// <param name="s"> string </param>
		/// <param name="count"> length of string </param>
		public void WriteStringBytes(string s, int count)
		{
			// Uses the same single-byte code page as the reader (Windows-1252), one byte per
			// character. Text longer than count is cut to count, so the field keeps its size.
			byte[] b = System.Text.Encoding.GetEncoding(1252).GetBytes(s.Length > count ? s.Substring(0, count) : s);
			base.Write(b);
			for(int i=s.Length;i<count;i++)
			{
				base.Write((byte)0x0);
			}
		}

		/// <summary> Writes out an unicode string by first converting it to bytearray </summary>
		/// <param name="s"> string </param>
		/// <param name="count"> length of string </param>
		public void WriteStringWChars(string s, int count)
		{
			try
			{
				UnicodeEncoding enUny = new UnicodeEncoding();
				// Writes 2 bytes per character as little-endian UTF-16 with no byte-order mark.
				// Text longer than count is cut to count, so the field keeps its size.
				byte [] b = enUny.GetBytes(s.Length > count ? s.Substring(0, count) : s);
				base.Write(b);
				// Pads with 2-byte zeros up to count characters. For example, "Test1" with count
				// 16 gives 10 bytes of text plus 22 bytes of zeros, 32 in all.
				for(int i=s.Length;i<count;i++)
				{
					base.Write((ushort)0x0);
				}
			}
			catch(Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc);
				// The error is rethrown after tracing, so the stream may be left holding a partly
				// written field.
				throw;
			}
		}

		/// <summary> Writes out an unicode string preceded with the length </summary>
		/// <param name="s"> string </param>
		/// <param name="count"> length of string </param>
		public void WriteStringWCharsWithLen(string s, int count)
		{
			try
			{
				// The length is the count of characters written, at most count.
				ushort len = (ushort)Math.Min(s.Length, count);
				// This 2-byte length comes before the padded text, and the reader expects that
				// order.
				base.Write(len);
				WriteStringWChars(s, count);
			}
			catch(Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc);
				throw;
			}
		}
	}
}
