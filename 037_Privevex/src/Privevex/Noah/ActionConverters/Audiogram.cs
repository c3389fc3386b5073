/*
 * Converts audiogram data, data type 1, between formats 500 and 502 by handing the bytes to the
 * matching converter class.
 */
using System;
using System.Linq.Expressions;
using Privevex.Noah.ActionConverters.Utility;

namespace Privevex.Noah.ActionConverters
{
    public class Audiogram
    {
        #region methods

        public static byte[] ConvertData(short dataType, short fromFormat, short toFormat, byte[] publicData)
        {
            if (dataType == 1)
            {
                // Null or empty input gives null rather than an exception.
                if (publicData == null || publicData.Length == 0)
                {
                    return null;
                }

                // The source format is tested through Utils.IsOfDataFormat, while the target must
                // equal 502 or 500 exactly.
                if (Utils.IsOfDataFormat(fromFormat, 500) && toFormat == 502)
                {
                    var converter = new Converter500To502();
                    return converter.Convert(publicData);
                }
                if (Utils.IsOfDataFormat(fromFormat, 502) && toFormat == 500)
                {
                    var converter = new Converter502To500();
                    return converter.Convert(publicData);
                }

                // Any other format pair also gives null.
                return null;
            }

            throw new ArgumentOutOfRangeException(String.Format("Unknown data type [DataType = {0}]", dataType));
        }

        #endregion
    }
}
