using System.IO;

namespace Privevex.Noah.ActionConverters.Utility
{
    /// <summary>
    /// The converters' name for 014's blob reader (NoahFrameworkUtility.BlobReader).
    /// </summary>
    public class BlobReader : NoahFrameworkUtility.BlobReader
    {
        public BlobReader(Stream s) : base(s)
        {
        }
    }

    /// <summary>
    /// The converters' name for 014's blob writer (NoahFrameworkUtility.BlobWriter), with the
    /// fixed-size byte field the 100 formats carry.
    /// </summary>
    public class BlobWriter : NoahFrameworkUtility.BlobWriter
    {
        public BlobWriter(Stream s) : base(s)
        {
        }

        /// <summary> Writes exactly count bytes: the data, cut or padded with zeros </summary>
        public void WriteBytes(byte[] data, int count)
        {
            for (int i = 0; i < count; i++)
                base.Write(data != null && i < data.Length ? data[i] : (byte)0);
        }
    }
}
