using System;

namespace CommonUtil
{
    /// <summary>
    /// Marked serializable so it can be written whole to a file; every field type must stay
    /// serializable.
    /// </summary>
    [Serializable]
    class FastViewStoreageObject
    {
        /// <summary>
        /// Stores the array reference as given; later changes to the caller's array show through
        /// Data.
        /// </summary>
        public FastViewStoreageObject(DateTime createDate, byte[] data,
                                Int32 format, DateTime lastModifiedDate,
                                Int32 version)
        {
            CreateDate = createDate;
            Data = data;
            Format = format;
            LastModifiedDate = lastModifiedDate;
            Version = version;
        }

        public DateTime CreateDate { get; set; }

        public byte[] Data { get; set; }

        public Int32 Format { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public Int32 Version { get; set; }
    }

    public class FastViewSerializer
    {
        public static void Serialize(string filename, DateTime createDate, byte[] data,
                                        Int32 format, DateTime lastModifiedDate, Int32 version)
        {

        }

        /// <summary>
        /// Always true with default dates, null data and zero format and version, so a true result
        /// does not mean a record was read.
        /// </summary>
        public static bool Deserialize(string filename, out DateTime createDate, out byte[] data,
                        out Int32 format, out DateTime lastModifiedDate, out Int32 version)
        {
            createDate = default(DateTime);
            data = null;
            format = 0;
            lastModifiedDate = default(DateTime);
            version = 0;
            return true;
        }
    }
}
