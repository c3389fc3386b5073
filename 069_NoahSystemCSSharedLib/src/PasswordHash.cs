using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	/// <summary>
	/// Password hashing entry points shared by client and server.
	/// </summary>
	public class PasswordHash
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CreateClientHash(string password)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CreateServerHash(string password, int version = 1)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ValidatePassword(string password, string serverPasswordHash)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string BuildServerPasswordHash(int version, int iterations, byte[] salt, byte[] hash)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool SplitPasswordHash(string serverPasswordHash, out int version, out int iterations, out byte[] salt, out byte[] hash)
		{
			version = default;
			iterations = default;
			salt = default;
			hash = default;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static byte[] PBKDF2(string password, byte[] salt, int iterations, int outputBytes)
		{
			return null;
		}
	}
}
