/*
 * Plain data holders: CActionConverter describes one converter by kind, location, data type and
 * source and target format, and CDataType lists the format codes of one data type.
 */
using System;

namespace PRIVEVEX.Noah.CommonUtil
{
    public class CActionConverter
    {
        public bool isCOMConverter;
        public string ClassIDorPath;
        public string ProgID;
        public Int16 DataType;

        public Int16 FromDataFmt;
        public Int16 ToDataFmt;
        public bool Validate;

        public CActionConverter(bool comconverter, string classidorpath, string progid, Int16 datatype, Int16 fromdatafmt, Int16 todataformat, bool validate)
        {
            this.isCOMConverter = comconverter;
            this.ClassIDorPath = classidorpath;
            this.ProgID = progid;
            this.DataType = datatype;
            this.FromDataFmt = fromdatafmt;
            this.ToDataFmt = todataformat;
            this.Validate = validate;
        }

    }

    public class CDataType
    {
        public Int16 Code { get; set; }
        /// <summary>
        /// ActionConvert matches a converter's FromDataFmt against Formats[1] and its ToDataFmt
        /// against Formats[0].
        /// </summary>
        public Int16[] Formats { get; set; }
    }
}
