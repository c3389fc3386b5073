namespace Privevex.Noah.InternalComponents
{
    using Privevex.Noah.ExternalComponents;
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Data;

    /// <summary>
    /// InternalLocaleKeyToValueConverter class
    /// </summary>
    public class InternalLocaleKeyToValueConverter : IValueConverter
    {
        /// <summary>
        /// Holds the executing assembly
        /// </summary>
        private static Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// The Convert method
        /// </summary>
        /// <param name="value">LocaleKeyValue Object</param>
        /// <param name="targetType">targetType instance</param>
        /// <param name="parameter">LanguageID Object</param>
        /// <param name="culture">CultureinFo Object</param>
        /// <returns>LocaleKeyValue translated string</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The null check is covered by the "is" test, because "is" is false for null; any
            // other value type also yields null.
            if (value != null && value is LocaleKeyValue)
            {
                LocaleKeyValue localeObj = (LocaleKeyValue)value;

                // The parameter may be a number or a numeric string; ToString followed by TryParse
                // accepts both, for example "1031" or 1031.
                int languageID;
                // If the parameter is missing or not an integer, the overload without a language
                // is used rather than failing, so text is still produced.
                if (parameter != null && Int32.TryParse(parameter.ToString(), out languageID) == true)
                    return localeObj.GetLocaleKeyValue(ExecutingAssembly, languageID);
                else
                    return localeObj.GetLocaleKeyValue(ExecutingAssembly);
            }
            else
                return null;
        }

        /// <summary>
        /// The ConvertBack method
        /// </summary>
        /// <param name="value">LocaleKeyValue Object</param>
        /// <param name="targetType">targetType instance</param>
        /// <param name="parameter">targetType instance</param>
        /// <param name="culture">CultureinFo Object</param>
        /// <returns>LocaleKeyValue translated string</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only; a two-way binding writes null back to the source.
            return null;
        }
    }
}
