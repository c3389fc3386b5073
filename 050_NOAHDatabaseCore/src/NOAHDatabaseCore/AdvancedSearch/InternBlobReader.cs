/*
 * Extends BinaryReader so binary data can be read from any supplied stream, with one extra method
 * that takes a byte count.
 */
using System.IO;
namespace NoahDatabaseCore.AdvancedSearch
{
    class InternBlobReader : BinaryReader
    {
        public InternBlobReader(Stream input)
            : base(input)
        {
        }

        public string ReadStringBytes(int count)
        {
            return null;
        }
    }

}
