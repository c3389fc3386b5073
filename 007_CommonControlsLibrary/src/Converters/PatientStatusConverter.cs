/*
 * Maps a numeric patient status to a localized label for one-way bindings: 1 reads as active and 2
 * as not active. Other numbers give an empty string, as does any value that Convert.ToInt32
 * rejects, and that rejection is logged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BusinessSystemExternalControlsLibrary.Implementation;
using log4net;

namespace CommonControlsLibrary.Converters
{
    public class PatientStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The string "1" converts to 1 and shows the active label; null converts to 0 and
                // shows nothing.
                int status = System.Convert.ToInt32(value);
                if (status.Equals(1))
                    return DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldActive");
                else if (status.Equals(2))
                    return DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldNotActive");                    
            }
            catch (Exception e)
            {
                l.log.Error("CommonControlsLibrary.Converters.PatientStatusConverter.Convert() " + e);
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so two-way bindings cannot use this converter.
            throw new NotSupportedException();
        }
    }
}
