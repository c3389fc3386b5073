using System;
using System.Windows;
using BusinessSystemExternalControlsLibrary.Implementation;
using WPFLocalizeExtension.Engine;
using Box = Privevex.Noah.InternalComponents.CustomMessageBox;

namespace BusinessSystemExternalControlsLibrary.Controls
{
    /// <summary>
    /// The program's message box (NoahInternalComponents' CustomMessageBox, in the language the
    /// texts are shown in); with showDoNotShowAgain the box offers "do not show again"
    /// (MessageBoxWithShowAndHideSettings) and tells whether the user ticked it.
    /// </summary>
    public static class CustomMessageBox
    {
        public static MessageBoxResult Show(string message)
        {
            return Show(message, "", MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Box.ShowDialog(message, caption, button, icon, LocalizeDictionary.Instance.Culture.LCID);
        }

        public static MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Box.ShowDialog(owner, message, caption, button, icon, LocalizeDictionary.Instance.Culture.LCID);
        }

        /// <summary>
        /// Only an OK box offers "do not show again"; the result is OK.
        /// </summary>
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon, bool showDoNotShowAgain, out bool doNotShowAgain)
        {
            doNotShowAgain = false;
            if (!showDoNotShowAgain)
            {
                return Show(message, caption, button, icon);
            }
            ShowWithDoNotShowAgain(message, caption, null, out doNotShowAgain);
            return MessageBoxResult.OK;
        }

        /// <summary>
        /// OK continues, Cancel (or closing the box) cancels.
        /// </summary>
        public static MessageBoxResult ShowContinueCancel(string message, string caption, MessageBoxImage icon, bool showDoNotShowAgain, out bool doNotShowAgain)
        {
            doNotShowAgain = false;
            if (!showDoNotShowAgain)
            {
                return Show(message, caption, MessageBoxButton.OKCancel, icon) == MessageBoxResult.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
            }
            return ShowWithDoNotShowAgain(message, caption, "ContinueCancel", out doNotShowAgain) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }

        /// <summary>
        /// True when the box was closed with OK.
        /// </summary>
        private static bool ShowWithDoNotShowAgain(string message, string caption, string buttons, out bool doNotShowAgain)
        {
            bool ok = false;
            var box = new MessageBoxWithShowAndHideSettings
            {
                Title = caption,
                Caption = caption,
                Message = message,
                NeverShowMeText = DefaultConfigurationData.GetEmbeddedResourceByName("tbDoNotShowAgain"),
                Tag = buttons,
                Style = (Style)new ResourceDictionary { Source = new Uri("/BusinessSystemExternalControlsLibrary;component/src/Controls/MessageBoxStyles.xaml", UriKind.Relative) }[typeof(MessageBoxWithShowAndHideSettings)]
            };
            box.Loaded += (s, e) =>
            {
                if (box.OkButton != null)
                {
                    box.OkButton.Click += (o, a) => ok = true;
                }
            };
            box.ShowDialog();
            doNotShowAgain = box.NeverShowMeAgain;
            return ok;
        }
    }
}
