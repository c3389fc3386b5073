/*
 * Maps an integer severity to the relative path of its icon for binding, returning null for
 * negative or undefined values and an empty path for None.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using NoahSystemCS_SharedLib;

namespace NoahMessagePlugin.View.Converters
{
    public class SeverityEnumToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; null or another boxed type makes this unboxing throw.
            var intValue = (int)value;

            if (intValue < 0)
            {
                return null;
            }
            if (!Enum.IsDefined(typeof(NoahMessageSeverityEnum), intValue))
            {
                return null;
            }

            // A defined value with no case below also ends as an empty path.
            var path = string.Empty;
            switch ((NoahMessageSeverityEnum)intValue)
            {
                case NoahMessageSeverityEnum.Critical:
                    path = "Icons/critical_or_fatal_small.png";
                    break;
                case NoahMessageSeverityEnum.Severe:
                    path = "Icons/severe_or_warning.png";
                    break;
                case NoahMessageSeverityEnum.Info:
                    path = "Icons/info.png";
                    break;
                case NoahMessageSeverityEnum.None:
                    path = "";
                    break;
            }

            return path;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back returns a new plain object rather than a severity.
            return new object();
        }
    }
}
