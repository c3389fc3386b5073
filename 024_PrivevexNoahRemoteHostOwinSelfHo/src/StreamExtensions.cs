/*
 * Reads a stream from its current position to the end into a byte array, as used for the
 * certificate file.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    public static class StreamExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ReadToEnd(this Stream source)
        {
            var buffer = new MemoryStream();
            source.CopyTo(buffer);
            return buffer.ToArray();
        }
    }
}
