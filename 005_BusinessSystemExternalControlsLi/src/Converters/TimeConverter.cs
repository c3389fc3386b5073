/*
 * Formats a DateTime binding value as its short time string, e.g. 14:05 becomes "2:05 PM" under a
 * US English culture; converting back is not supported.
 */
#region Using directives

using System;
using System.Windows.Data;

#endregion
namespace BusinessSystemExternalControlsLibrary.Converters
{
  public class TimeConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, 
      object parameter, System.Globalization.CultureInfo culture)
    {
      // ToShortTimeString uses the current thread culture, not the culture argument, and a value
      // that isn't a DateTime throws.
      return ((DateTime)value).ToShortTimeString();
    }

    public object ConvertBack(object value, Type targetType, 
      object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
