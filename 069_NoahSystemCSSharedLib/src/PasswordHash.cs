/*
 * Hashes and checks passwords. CreateClientHash returns the Base64 form of a single SHA-256 over
 * the UTF-8 bytes of the password. CreateServerHash draws a random 16-byte salt, derives 32 bytes
 * with PBKDF2 over 10000 iterations, and joins the version, iteration count, salt and hash into
 * one colon-separated string. ValidatePassword splits such a string, reruns PBKDF2 with the stored
 * salt and iteration count, and compares the result byte by byte.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Text;

namespace NoahSystemCS_SharedLib {
	public class PasswordHash
	{
		private const int SaltBytes = 16;
		private const int HashBytes = 32;
		private const int Iterations = 10000;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CreateClientHash(string password)
		{
			using (SHA256 sha = SHA256.Create())
			{
				return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CreateServerHash(string password, int version = 1)
		{
			byte[] salt = new byte[SaltBytes];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
			}
			return BuildServerPasswordHash(version, Iterations, salt, PBKDF2(password, salt, Iterations, HashBytes));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ValidatePassword(string password, string serverPasswordHash)
		{
			int version, iterations;
			byte[] salt, hash;
			if (!SplitPasswordHash(serverPasswordHash, out version, out iterations, out salt, out hash))
			{
				return false;
			}
			// The output length comes from the stored hash, so a stored hash of any length is
			// compared against a derived key of the same length.
			byte[] test = PBKDF2(password, salt, iterations, hash.Length);
			// Every byte is compared, so the time taken does not tell how many leading bytes match.
			int diff = 0;
			for (int i = 0; i < hash.Length; i++)
			{
				diff |= hash[i] ^ test[i];
			}
			return diff == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string BuildServerPasswordHash(int version, int iterations, byte[] salt, byte[] hash)
		{
			// Example: version 1 with 10000 iterations gives "1:10000:<salt Base64>:<hash
			// Base64>". Base64 never contains ':', so the string splits back into exactly four
			// parts.
			return version + ":" + iterations + ":" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool SplitPasswordHash(string serverPasswordHash, out int version, out int iterations, out byte[] salt, out byte[] hash)
		{
			version = default;
			iterations = default;
			salt = default;
			hash = default;
			// A null input gives zero parts and so fails the four-part check below instead of
			// throwing.
			string[] parts = serverPasswordHash == null ? new string[0] : serverPasswordHash.Split(':');
			// A version or iteration count that is not numeric, or is zero or negative, rejects
			// the whole string.
			if (parts.Length != 4 || !int.TryParse(parts[0], out version) || !int.TryParse(parts[1], out iterations) || version < 1 || iterations < 1)
			{
				return false;
			}
			try
			{
				salt = Convert.FromBase64String(parts[2]);
				hash = Convert.FromBase64String(parts[3]);
			}
			catch (FormatException)
			{
				return false;
			}
			// Empty parts such as those in "1:10000::" decode to empty arrays and are rejected
			// here.
			return salt.Length > 0 && hash.Length > 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static byte[] PBKDF2(string password, byte[] salt, int iterations, int outputBytes)
		{
			using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
			{
				return pbkdf2.GetBytes(outputBytes);
			}
		}
	}
}
