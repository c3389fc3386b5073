using System;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The type of an action's data: the data type code and its standard and extended format.
    /// </summary>
    public class DataType : NoahObjectBase
    {
        private readonly short _dataTypeCode;
        private readonly short _dataFormatStd;
        private readonly short _dataFormatExt;
        private readonly DataTypeHtmlOptions _htmlOptions;

        public DataType(short dataTypeCode, short dataFormatStd, short dataFormatExt, DataTypeHtmlOptions htmlOptions)
        {
            _dataTypeCode = dataTypeCode;
            _dataFormatStd = dataFormatStd;
            _dataFormatExt = dataFormatExt;
            _htmlOptions = htmlOptions;
            Id = dataTypeCode;
        }

        public short DataTypeCode
        {
            get { return _dataTypeCode; }
        }

        public short DataFormatStd
        {
            get { return _dataFormatStd; }
        }

        public short DataFormatExt
        {
            get { return _dataFormatExt; }
        }

        public DataTypeHtmlOptions HtmlOptions
        {
            get { return _htmlOptions; }
        }

        /// <summary>
        /// Code, standard and extended format as bytes, for comparing two data types by content.
        /// </summary>
        internal byte[] Bytes
        {
            get
            {
                byte[] bytes = new byte[6];
                BitConverter.GetBytes(_dataTypeCode).CopyTo(bytes, 0);
                BitConverter.GetBytes(_dataFormatStd).CopyTo(bytes, 2);
                BitConverter.GetBytes(_dataFormatExt).CopyTo(bytes, 4);
                return bytes;
            }
        }

        public DataType Copy()
        {
            return new DataType(_dataTypeCode, _dataFormatStd, _dataFormatExt, _htmlOptions);
        }
    }

    /// <summary>
    /// How data of a type is shown as HTML; carried along with the data type.
    /// </summary>
    public class DataTypeHtmlOptions
    {
    }
}
