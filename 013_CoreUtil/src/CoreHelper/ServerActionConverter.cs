/*
 * Wraps ActionConvert in a static facade that keeps one shared list of data types. SetDataTypes
 * must be called before Convert and IsLegalDataType. Until then IsLegalDataType returns false, and
 * Convert passes a null list on to ActionConvert. Convert holds a lock, so only one conversion
 * runs at a time across all threads.
 */
using PRIVEVEX.Noah.CommonUtil;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

namespace CoreHelper
{
    public static class ServerActionConverter
    {
        private static readonly object ConverterLockObject = new object();

        // The ActionConverter host instance
        private static readonly CommonUtil.ActionConverterHost ActionConverterHostInstance = CommonUtil.ActionConverterHost.Instance;

        static ServerActionConverter()
        {
            // An empty handler is attached to ActionConvert.Updated, so nothing here reacts when
            // it is raised.
            ActionConvert.Updated += (sender, args) => { };
        }

        public static List<CActionConverter> Converters
        {
            get
            {
                return ActionConvert.GetActionConverters(true);
            }
        }

        /// <summary>
        /// One conversion at a time, with the data types set by SetDataTypes.
        /// </summary>
        public static byte[] Convert(short datatypecode, short fromFmt, short toFmt, byte[] data)
        {
            lock (ConverterLockObject)
            {
                return ActionConvert.Convert(DataTypes, datatypecode, fromFmt, toFmt, data);
            }
        }

        public static short ConvertionToXMLExists(short dataType)
        {
            return ActionConvert.ConvertionToXMLExists(dataType);
        }

        /// <summary>
        /// This is null until SetDataTypes runs. The caller's list is kept by reference, so any
        /// later changes the caller makes to it are seen by Convert and IsLegalDataType.
        /// </summary>
        private static List<CDataType> DataTypes;

        public static void SetDataTypes(List<CDataType> dataTypes)
        {
            DataTypes = dataTypes;
        }

        public static bool IsLegalDataType(short code, short format)
        {
            // Legal when a data type set by SetDataTypes has this code and format.
            return DataTypes != null && DataTypes.Any(dt => dt.Code == code && dt.Formats.Contains(format));
        }
    }
}
