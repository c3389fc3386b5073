namespace Privevex.Noah.InternalComponents
{
    using Privevex.Noah.ExternalComponents;
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Data;

    /// <summary>
    /// StatusBarTooltipMultiValueConverter converter class
    /// </summary>
    public class StatusBarTooltipMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Holds the executing assembly
        /// </summary>
        private static Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// The Convert method
        /// </summary>
        /// <param name="values">Object value</param>
        /// <param name="targetType">targetType instance</param>
        /// <param name="parameter">parameter Object</param>
        /// <param name="culture">CultureinFo Object</param>
        /// <returns>LocaleKeyValue translated string</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly two values: the locale key or plain text first, and the language ID
            // second.
            if (values != null)
            {
                // 1033 is only a starting value; TryParse always overwrites the out argument and
                // sets it to 0 when parsing fails, and in that case the branch is skipped.
                int LanguageID = 1033;
                // Any other array length, a null language, or a language that cannot be parsed
                // gives null instead of a tooltip.
                if (values.Length == 2 && values[1] != null && Int32.TryParse(values[1].ToString(), out LanguageID) == true)
                {
                    // A LocaleKeyValue is translated with the given language, for example 1031 for
                    // a language ID bound as "1031".
                    if (values[0] != null && values[0] is LocaleKeyValue)
                    {
                        LocaleKeyValue localeObj = (LocaleKeyValue)values[0];
                        return localeObj.GetLocaleKeyValue(ExecutingAssembly, LanguageID);
                    }
                    else if (values[0] is String)
                    {
                        String str = (String)values[0];
                        return str;
                    }
                }
            }
            // Also reached when the first value is null or some other type.
            return null;
        }

        /// <summary>
        /// The ConvertBack method
        /// </summary>
        /// <param name="value">value object</param>
        /// <param name="targetTypes">targetType instance</param>
        /// <param name="parameter">LanguageID Object</param>
        /// <param name="culture">CultureinFo Object</param>
        /// <returns>LocaleKeyValue translated string</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way converter only; no values are written back to the bound sources.
            return null;
        }
    }
}
