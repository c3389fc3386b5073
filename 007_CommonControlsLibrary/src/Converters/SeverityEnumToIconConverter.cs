/*
 * Picks an icon pack URI string for a NoahMessageSeverityEnum value given as an int. Critical,
 * Severe and Info each map to their own icon in BusinessSystemExternalControlsLibrary. Negative or
 * undefined numbers give null, and so does any value whose cast or conversion throws, after the
 * error is logged. None gives an empty string, so a caller can tell "no icon" apart from "invalid
 * input".
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BusinessSystemExternalControlsLibrary.Implementation;
using log4net;
using NoahSystemCS_SharedLib;

namespace CommonControlsLibrary.Converters
{
    public class SeverityEnumToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // This is an unboxing cast, so a null, a long or a string throws and ends in the
                // catch block.
                int val = (int)value;
                // Negative values return null before the defined-value check runs.
                if (val < 0)
                    return null;
                // Example: if 7 is not a member of the enum, the result is null rather than an
                // empty string.
                if (!Enum.IsDefined(typeof(NoahMessageSeverityEnum), val))
                    return null;

                string ret = string.Empty;
                switch((NoahMessageSeverityEnum)val)
                {
                    case NoahMessageSeverityEnum.Critical:
                        ret = "pack://application:,,,/BusinessSystemExternalControlsLibrary;Component/Icons/critical_or_fatal_small.png";
                        break;
                    case NoahMessageSeverityEnum.Severe:
                        ret = "pack://application:,,,/BusinessSystemExternalControlsLibrary;Component/Icons/severe_or_warning.png";
                        break;
                    case NoahMessageSeverityEnum.Info:
                        ret = "pack://application:,,,/BusinessSystemExternalControlsLibrary;Component/Icons/info.png";
                        break;
                    // An empty string, not null, is returned for None and for any defined member
                    // without a case.
                    case NoahMessageSeverityEnum.None:
                        ret = "";
                        break;
                    default:
                        break;
                }
                return ret;
            }
            catch(Exception e)
            {
                l.log.Error("CommonControlsLibrary.Converters.SeverityEnumToIconConverter.Convert() "+e);
            }
            // Reached only after an exception, since every path inside the try returns.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
