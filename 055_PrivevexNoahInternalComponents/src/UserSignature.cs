/*
 * Keeps the current user's signature image. PutData encodes the image as PNG and wraps it in
 * UserSignatureData. It then serializes that with ManufacturerData's checksummed header and saves
 * it under the user's key. GetData reverses these steps and sets Version from the stored header;
 * DeleteData removes the record.
 */
using System;
using Privevex.Noah.ExternalComponents;
using System.Windows.Markup;
using System.Xml.Serialization;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace Privevex.Noah.InternalComponents
{
	/// <summary>
	/// XmlSerializer needs the public parameterless constructor to rebuild this.
	/// </summary>
	public class UserSignatureData
	{
		public byte[] SignatureBA;
		public UserSignatureData()
		{
		}
		public UserSignatureData(byte[] signatureBA)
		{
			SignatureBA = signatureBA;
		}
	}
	public class UserSignature
	{
		public int Version;
		IManufacturerDataAccess ManufacturerDataAccess;
		static readonly int CurrentVersion = 1;
		public UserSignature(IManufacturerDataAccess manufacturerDataAccess)
		{
			ManufacturerDataAccess = manufacturerDataAccess;
		}
		/// <summary>
		/// One signature per user: UserSignature/initials of the current user.
		/// </summary>
		string MakeKey()
		{
			return Util.MakeManufacturerSetupKey(ManufacturerDataType.UserSignature, null, new[] { ManufacturerDataAccess.GetCurrentUserInitials() });
		}
		public void PutData(BitmapImage Signature)
		{
			// A null signature stores a record with no image bytes, which GetData returns as null.
			byte[] ba = ManufacturerData.MakeArrayWithHeader("UserSignature", CurrentVersion, new UserSignatureData(ManufacturerData.ImageToBuffer(Signature)));
			ManufacturerDataAccess.PutData(ManufacturerData.PRIVEVEXManufacturerID, MakeKey(), ba);
		}
		public BitmapImage GetData()
		{
			byte[] ba = ManufacturerDataAccess.GetData(ManufacturerData.PRIVEVEXManufacturerID, MakeKey());
			if (ba == null)
				return null;
			byte[] sha;
			// Throws InvalidDataException on a short or altered record. A missing record has
			// already returned null above.
			byte[] data = ManufacturerData.GetDataFromByteArrayWithHeader("UserSignature", ba, out Version, out sha);
			return ManufacturerData.ImageFromBuffer(((UserSignatureData)ManufacturerData.DecodeObjectXMLByteArray(data, typeof(UserSignatureData))).SignatureBA);
		}
		public void DeleteData()
		{
			ManufacturerDataAccess.DeleteData(ManufacturerData.PRIVEVEXManufacturerID, MakeKey());
		}
	}
}
