/*
 * Stores a fast view's data together with its format, version, creation and modification dates in
 * one file per view through CryptoSerializer, and reads them back into out parameters. Serialize
 * wraps the values in a FastViewStoreageObject, and Deserialize casts what CryptoSerializer
 * returns back to that type, so the writer and the reader must agree on it.
 */
using System;
using System.IO;

namespace CommonUtil
{
    [Serializable]
    class FastViewStoreageObject
    {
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

    /// <summary>
    /// Keeps one fast view per file, encrypted through CryptoSerializer.
    /// </summary>
    public class FastViewSerializer
    {
        public static void Serialize(string filename, DateTime createDate, byte[] data,
                                        Int32 format, DateTime lastModifiedDate, Int32 version)
        {
            CryptoSerializer.Serialize(filename, new FastViewStoreageObject(createDate, data, format, lastModifiedDate, version));
        }

        /// <summary>
        /// False, with default values, when the file is missing or cannot be read.
        /// </summary>
        public static bool Deserialize(string filename, out DateTime createDate, out byte[] data,
                        out Int32 format, out DateTime lastModifiedDate, out Int32 version)
        {
            // The out parameters are set first, so every false return leaves them at these
            // defaults.
            createDate = default(DateTime);
            data = null;
            format = 0;
            lastModifiedDate = default(DateTime);
            version = 0;
            // A missing file returns false before CryptoSerializer is called.
            if (!File.Exists(filename))
                return false;
            try
            {
                // A file holding another type makes this cast throw, and the catch below turns
                // that, like any read failure, into false.
                var fastView = (FastViewStoreageObject)CryptoSerializer.Deserialize(filename);
                createDate = fastView.CreateDate;
                data = fastView.Data;
                format = fastView.Format;
                lastModifiedDate = fastView.LastModifiedDate;
                version = fastView.Version;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
