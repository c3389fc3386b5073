/*
 * Wraps a session byte array in a memory stream and reader, decodes it as TAudioSession100, then
 * disposes both.
 */
using log4net;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Modules
{
	class ParseAudiogramActionData100
	{
		#region Parsing routines

		// parsing session data as Byte array
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TAudioSession100 ParseData(byte[] _data)
		{
			// Bytes beyond the 19472 read are ignored, while shorter input throws before any
			// result is returned.
			using (BinaryReader br = new BinaryReader(new MemoryStream(_data)))
				return new TAudioSession100(br);
		}

		#endregion Parsing routines
	}
}
