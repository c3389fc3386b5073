/*
 * Extends BinaryReader over a supplied stream, adding a counted string-reading method that the JIT
 * must never inline.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace NoahDatabaseCore.AdvancedSearch
{
	internal class InternBlobReader : BinaryReader
	{
		public InternBlobReader(Stream input)
			: base(input)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ReadStringBytes(int count)
		{
			return default(string);
		}
	}
}
