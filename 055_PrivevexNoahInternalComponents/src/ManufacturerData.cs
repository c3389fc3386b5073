/*
 * Builds and reads the byte records kept in manufacturer data: a 4-byte Int32 version, a 64-byte
 * SHA-512 checksum, then an object serialized as XML. Writing reserves the checksum slot, hashes
 * everything except that slot, and then writes the hash into it. Reading checks the length, takes
 * the version and the stored hash, recomputes the hash the same way, and throws on a mismatch
 * before it returns the XML payload. Image helpers convert WPF bitmaps to and from PNG bytes, so
 * images can travel inside these records.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using System.Xml.Serialization;

namespace Privevex.Noah.InternalComponents
{
	internal class ManufacturerData
	{
		public static readonly int PRIVEVEXManufacturerID = 1;
		/// <summary>
		/// This is the size of a SHA-512 hash in bytes, and so the size of the checksum slot.
		/// </summary>
		static readonly int SHALenght = 64;
		/// <summary>
		/// The slot follows the four bytes of the Int32 version.
		/// </summary>
		static readonly int SHAOffset = 4;
		public static byte[] Combine(params byte[][] arrays)
		{
			// Example: {1,2} and {3} give {1,2,3}. The sizes are summed first, so only one array
			// is allocated.
			byte[] result = new byte[arrays.Sum(a => a.Length)];
			int offset = 0;
			foreach (byte[] array in arrays)
			{
				Buffer.BlockCopy(array, 0, result, offset, array.Length);
				offset += array.Length;
			}
			return result;
		}
		public static string SHAToString(byte[] SHA)
		{
			// BitConverter turns the bytes 0x0A, 0xFF into "0A-FF", and removing the dashes leaves
			// "0AFF".
			return BitConverter.ToString(SHA).Replace("-", "");
		}
		public static void PutSHA(byte[] ba, byte[] SHA)
		{
			Buffer.BlockCopy(SHA, 0, ba, SHAOffset, SHALenght);
		}
		public static byte[] CalculateSHA(byte[] Input, bool ExcludeSHAEntry)
		{
			using (SHA512 sha = SHA512.Create())
			{
				if (!ExcludeSHAEntry)
					return sha.ComputeHash(Input);
				// Hashes the version bytes and the payload but not the slot, so whatever the slot
				// holds never changes the result. For a 100-byte input, head is bytes 0 to 3,
				// offset moves to 68, and the tail is the 32 bytes from 68. The input needs at
				// least 68 bytes.
				int offset = 0;
				byte[] head = CopyBytes(Input, SHAOffset, ref offset);
				offset += SHALenght;
				return sha.ComputeHash(Combine(head, CopyBytes(Input, Input.Length - offset, ref offset)));
			}
		}
		public static byte[] GetSHA(byte[] ba)
		{
			int offset = SHAOffset;
			return CopyBytes(ba, SHALenght, ref offset);
		}
		/// <summary>
		/// Throws when the stored and the calculated checksum differ: the data was changed or cut.
		/// </summary>
		public static void CompareSHA(byte[] SHAFromBytes, byte[] SHAClaculated)
		{
			if (!SHAFromBytes.SequenceEqual(SHAClaculated))
				throw new InvalidDataException("Checksum mismatch: stored " + SHAToString(SHAFromBytes) + ", calculated " + SHAToString(SHAClaculated));
		}
		public static byte[] CopyBytes(byte[] Src, int Length, ref int Offset)
		{
			byte[] result = new byte[Length];
			// Throws when Offset plus Length runs past Src. Offset advances, so successive calls
			// read consecutive fields.
			Buffer.BlockCopy(Src, Offset, result, 0, Length);
			Offset += Length;
			return result;
		}
		public static byte[] EncodeObjectXMLByteArray(object o)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				// The runtime type is serialized, so decoding needs that same type.
				new XmlSerializer(o.GetType()).Serialize(ms, o);
				return ms.ToArray();
			}
		}
		public static object DecodeObjectXMLByteArray(byte[] ba, Type ObjType)
		{
			using (MemoryStream ms = new MemoryStream(ba))
			{
				return new XmlSerializer(ObjType).Deserialize(ms);
			}
		}
		/// <summary>
		/// The version (4 bytes), the checksum of the rest (64 bytes), then the object as XML.
		/// </summary>
		public static byte[] MakeArrayWithHeader(string CalledFrom, int Version, object o)
		{
			// The version bytes are in the machine's byte order. The slot is only reserved here
			// and is filled after hashing; the hash skips it, so what it held before does not
			// matter.
			byte[] ba = Combine(BitConverter.GetBytes(Version), new byte[SHALenght], EncodeObjectXMLByteArray(o));
			PutSHA(ba, CalculateSHA(ba, true));
			return ba;
		}
		public static byte[] GetDataFromByteArrayWithHeader(string CalledFrom, byte[] ByteArrayWithHeader, out int Version, out byte[] SHA)
		{
			// This check guards CalculateSHA and CopyBytes, which need at least 68 bytes.
			if (ByteArrayWithHeader == null || ByteArrayWithHeader.Length < SHAOffset + SHALenght)
				throw new InvalidDataException(CalledFrom + ": the stored data has no header");
			int offset = 0;
			Version = BitConverter.ToInt32(CopyBytes(ByteArrayWithHeader, SHAOffset, ref offset), 0);
			SHA = CopyBytes(ByteArrayWithHeader, SHALenght, ref offset);
			// Throws InvalidDataException on a mismatch before any payload is returned.
			CompareSHA(SHA, CalculateSHA(ByteArrayWithHeader, true));
			return CopyBytes(ByteArrayWithHeader, ByteArrayWithHeader.Length - offset, ref offset);
		}
		public static BitmapImage ImageFromBuffer(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
				return null;
			BitmapImage image = new BitmapImage();
			using (MemoryStream ms = new MemoryStream(bytes))
			{
				image.BeginInit();
				// OnLoad reads the whole stream during EndInit, so the image stays valid after the
				// stream is disposed.
				image.CacheOption = BitmapCacheOption.OnLoad;
				image.StreamSource = ms;
				image.EndInit();
			}
			// Freezing makes the image read-only and usable from other threads.
			image.Freeze();
			return image;
		}
		/// <summary>
		/// The image as PNG; null for no image.
		/// </summary>
		public static byte[] ImageToBuffer(BitmapSource bitmapSource)
		{
			if (bitmapSource == null)
				return null;
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
			using (MemoryStream ms = new MemoryStream())
			{
				encoder.Save(ms);
				return ms.ToArray();
			}
		}
	}
}
