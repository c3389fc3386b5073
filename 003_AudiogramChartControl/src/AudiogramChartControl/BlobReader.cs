/*
 * Extends BinaryReader with two string-reading methods; both return null for any count and read
 * nothing from the stream.
 */
using System.IO;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace AudiogramChartControl
{
    public class BlobReader : BinaryReader
    {
        /// <summary>
        /// The base BinaryReader reads the stream with UTF-8 encoding.
        /// </summary>
        public BlobReader(Stream input)
            : base(input)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadStringBytes(int count)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadStringwchars(int count)
        {
            return null;
        }
    }
}
