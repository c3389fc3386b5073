using log4net;
using System;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Modules
{
	/// <summary>
	/// The 100 suffix matches the TAudioSession100 layout this parser returns.
	/// </summary>
	class ParseAudiogramActionData100
	{
		#region Parsing routines

		// parsing session data as Byte array
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TAudioSession100 ParseData(byte[] _data)
		{
			// Whatever the input, including null or empty, the result is the default session with
			// every array null, so callers must check for null before reading.
			return default(TAudioSession100);
		}

		#endregion Parsing routines
	}
}
