namespace Privevex.Noah.InternalComponents
{
    using System.Drawing;
    using System.Windows;

    /// <summary>
    /// Shows a CustomMessageBox modally and gives back the button the user chose.
    /// </summary>
    internal static class CustomMessageBoxHelper
    {
        internal static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return ShowDialogActual(null, message, caption, button, icon, MessageBoxResult.OK, 1033);
        }

        internal static MessageBoxResult ShowDialogActual(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, int languageID)
        {
            return ShowDialogActual(owner, caption, message, string.Empty, button, icon, defaultResult, languageID);
        }

        /// <summary>
        /// The title is the window's caption, the caption a heading above the message. Closing the
        /// window without a button gives the default result; OK and Cancel stand for Yes and No
        /// where those are the buttons.
        /// </summary>
        internal static MessageBoxResult ShowDialogActual(Window owner, string title, string message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, int languageID)
        {
            CustomMessageBox box = new CustomMessageBox
            {
                Title = title,
                Message = message,
                Caption = caption,
                MessageBoxButton = button,
                MessageBoxImage = icon,
                DefaultResult = defaultResult,
                LanguageID = languageID
            };
            if (owner != null)
                box.Owner = owner;
            box.ShowDialog();

            MessageBoxResult result = box.MessageBoxResult;
            if (result == MessageBoxResult.None)
                return defaultResult;
            if (button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel)
                return result == MessageBoxResult.OK ? MessageBoxResult.Yes : MessageBoxResult.No;
            return result;
        }
    }

    /// <summary>
    /// The system icons the message box shows.
    /// </summary>
    internal static class SystemIconNew
    {
        internal static Icon IconQuestion { get { return SystemIcons.Question; } }
        internal static Icon IconInformation { get { return SystemIcons.Information; } }
        internal static Icon IconWarning { get { return SystemIcons.Warning; } }
        internal static Icon IconError { get { return SystemIcons.Error; } }
    }
}
