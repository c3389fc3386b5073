using System;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using System.Xml.Serialization;

namespace Privevex.Noah.InternalComponents
{
	/// <summary>
	/// Stores objects as XML bytes behind a header that carries a version and a SHA checksum.
	/// </summary>
	internal class ManufacturerData
	{
		public static readonly int PRIVEVEXManufacturerID = 1;
		/// <summary>
		/// The checksum takes 64 bytes, starting at byte 4 just after the header's leading field.
		/// </summary>
		static readonly int SHALenght = 64;
		static readonly int SHAOffset = 4;
		public static byte[] Combine(params byte[][] arrays)
		{
			return default;
		}
		public static string SHAToString(byte[] SHA)
		{
			return default;
		}
		public static void PutSHA(byte[] ba, byte[] SHA)
		{
		}
		/// <summary>
		/// ExcludeSHAEntry leaves the stored checksum out of the input, so the hash does not cover
		/// itself.
		/// </summary>
		public static byte[] CalculateSHA(byte[] Input, bool ExcludeSHAEntry)
		{
			return default;
		}
		public static byte[] GetSHA(byte[] ba)
		{
			return default;
		}
		public static void CompareSHA(byte[] SHAFromBytes, byte[] SHAClaculated)
		{
		}
		/// <summary>
		/// Offset is advanced by Length so successive calls read consecutive fields.
		/// </summary>
		public static byte[] CopyBytes(byte[] Src, int Length, ref int Offset)
		{
			return default;
		}
		public static byte[] EncodeObjectXMLByteArray(object o)
		{
			return default;
		}
		public static object DecodeObjectXMLByteArray(byte[] ba, Type ObjType)
		{
			return default;
		}
		public static byte[] MakeArrayWithHeader(string CalledFrom, int Version, object o)
		{
			return default;
		}
		/// <summary>
		/// Version and SHA are returned separately so callers can check the format before using the
		/// data.
		/// </summary>
		public static byte[] GetDataFromByteArrayWithHeader(string CalledFrom, byte[] ByteArrayWithHeader, out int Version, out byte[] SHA)
		{
			Version = 0;
			SHA = null;
			return default;
		}
		public static BitmapImage ImageFromBuffer(byte[] bytes)
		{
			return default;
		}
		public static byte[] ImageToBuffer(BitmapSource bitmapSource)
		{
			return default;
		}
	}
}
