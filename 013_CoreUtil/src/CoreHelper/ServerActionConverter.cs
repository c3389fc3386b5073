using PRIVEVEX.Noah.CommonUtil;
using System;
using System.Collections.Generic;
using System.IO.Compression;

namespace CoreHelper
{
    public static class ServerActionConverter
    {
        private static readonly object ConverterLockObject = new object();

        // The ActionConverter host instance
        private static readonly CommonUtil.ActionConverterHost ActionConverterHostInstance = CommonUtil.ActionConverterHost.Instance;

        /// <summary>
        /// The handler does nothing; it only subscribes to ActionConvert.Updated when the class is
        /// first used.
        /// </summary>
        static ServerActionConverter()
        {
            ActionConvert.Updated += (sender, args) => { };
        }

        public static List<CActionConverter> Converters
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Always returns null regardless of the codes or data given.
        /// </summary>
        public static byte[] Convert(short datatypecode, short fromFmt, short toFmt, byte[] data)
        {
            return null;
        }

        public static short ConvertionToXMLExists(short dataType)
        {
            // Always zero for any data type.
            return 0;
        }

        private static List<CDataType> DataTypes;

        /// <summary>
        /// The passed list is not stored; DataTypes stays unset.
        /// </summary>
        public static void SetDataTypes(List<CDataType> dataTypes)
        {

        }

        public static bool IsLegalDataType(short code, short format)
        {
            // Every code and format combination is accepted.
            return true;
        }
    }
}
