/*
 * Converter that passes the bound value to the session browser view model's
 * CallAddCustomActionGroupButton and returns that result. In every other case it returns the input
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.ViewModel;
using log4net;

namespace BusinessSystemExternalControlsLibrary.Controls
{
    public class GetCustomActionButtonContext : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The converter parameter must be a ConvParamBindWrapper whose Value is a
                // SessionBrowserControlViewModel; otherwise the bound value passes through as is.
                ConvParamBindWrapper propertyHolder = parameter as ConvParamBindWrapper;
                if (propertyHolder != null)
                {
                    var data = propertyHolder.Value as ViewModel.SessionBrowserControlViewModel;
                    if (data != null)
                    {
                        SessionBrowserControlViewModel sessionBrowserControlViewModel = data;
                        object cabc = sessionBrowserControlViewModel.CallAddCustomActionGroupButton(value);
                        return cabc;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the original value is returned.
                log4net.l.log.Error("SessionBrowserControl.GetCustomActionButtonContext.Convert() " + ex);
            }
            return value;
        }

        /// <summary>
        /// Only one-way bindings are supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
