/*
 * Inverts a bool binding value, so true becomes false and false becomes true; converting back is
 * not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace BusinessSystemExternalControlsLibrary.Converters
{
  [ValueConversion(typeof(bool), typeof(bool))]
  public class NegateConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType,
          object parameter, CultureInfo culture)
    {
      // The value must be a bool; null or any other type throws here.
      return !((bool)value);
    }

    public object ConvertBack(object value,
          Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
