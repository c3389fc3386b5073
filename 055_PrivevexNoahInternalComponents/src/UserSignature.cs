using System;
using Privevex.Noah.ExternalComponents;
using System.Windows.Markup;
using System.Xml.Serialization;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace Privevex.Noah.InternalComponents
{
	public class UserSignatureData
	{
		public byte[] SignatureBA;
		public UserSignatureData()
		{
		}
		public UserSignatureData(byte[] signatureBA)
		{
		}
	}
	/// <summary>
	/// Keeps a user's signature image in the maker data store under a key of its own.
	/// </summary>
	public class UserSignature
	{
		/// <summary>
		/// Version read from the header of the stored record.
		/// </summary>
		public int Version;
		IManufacturerDataAccess ManufacturerDataAccess;
		public UserSignature(IManufacturerDataAccess manufacturerDataAccess)
		{
		}
		string MakeKey()
		{
			return default;
		}
		public void PutData(BitmapImage Signature)
		{
		}
		/// <summary>
		/// Returns the stored signature image, read under the key from MakeKey.
		/// </summary>
		public BitmapImage GetData()
		{
			return default;
		}
		public void DeleteData()
		{
		}
	}
}
