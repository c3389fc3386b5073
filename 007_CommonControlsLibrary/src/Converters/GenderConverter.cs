/*
 * Turns a numeric gender code into a localized label for one-way bindings: 1 gives the male
 * resource and 2 the female one. Any other number, or a value that cannot be converted to Int32,
 * yields an empty string; the failed conversion is logged first.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BusinessSystemExternalControlsLibrary.Implementation;
using log4net;

namespace CommonControlsLibrary.Converters
{
    public class GenderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Accepts any convertible value, such as a boxed number or the string "2"; null
                // becomes 0 and so gives an empty string.
                int status = System.Convert.ToInt32(value);
                if (status.Equals(1))
                    return DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldMale");
                else if (status.Equals(2))
                    return DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldFemale");
            }
            catch (Exception e)
            {
                l.log.Error("CommonControlsLibrary.Converters.GenderConverter.Convert() " + e);
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so this converter only works in one-way bindings.
            throw new NotSupportedException();
        }
    }
}
