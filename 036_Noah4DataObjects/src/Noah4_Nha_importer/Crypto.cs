namespace Noah4_Nha_importer
{
	using System.Security.Cryptography;

	/// <summary>Handles encryption and decryption of password</summary>
	public class Crypto
	{
		/// <summary>
		/// The 8-byte IV and key match the 64-bit block and key size of DES.
		/// </summary>
		static byte[] IV_64 = { 0, 0, 0, 0, 0, 0, 0, 0 };
		static byte[] KEY_64 = { 0, 0, 0, 0, 0, 0, 0, 0 };



		/// <summary>
		/// Encrypts a string
		/// </summary>
		/// <param name="val"></param>
		/// <returns>An encrypted string</returns>
		public static string Encrypt(string val)
		{
			// As shown, returns null for any input, including null.
			return null;
		}

		/// <summary>
		/// Decrypts an encrypted string
		/// </summary>
		/// <param name="val"></param>
		/// <returns>A clear text string of an encrypted value</returns>
		public static string Decrypt(string val)
		{
			return null;
		}
	}
}
