#region Using directives

using System;
using System.Windows.Data;

#endregion
namespace BusinessSystemExternalControlsLibrary.Converters
{
  /// <summary>
  /// Shows a birth date as a short date string in the current thread's culture; a value that is no
  /// date, or DateTime.MinValue (no birth date), shows empty.
  /// </summary>
  public class BirthDateConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType,
      object parameter, System.Globalization.CultureInfo culture)
    {
      if (!(value is DateTime) || (DateTime)value == DateTime.MinValue)
        return string.Empty;
      return ((DateTime)value).ToShortDateString();
    }

    public object ConvertBack(object value, Type targetType,
      object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
