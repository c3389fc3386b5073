using System.Windows;

namespace Privevex.Noah.HIPAALog
{
    /// <summary>
    /// The plug-in's shared helpers: its message texts and boxes (_myAfx) and how a person's name
    /// is quoted in a log text.
    /// </summary>
    public static class HIPAALogPlugIn
    {
        internal static readonly MessageAfx _myAfx = new MessageAfx();

        /// <summary>
        /// The name in double quotes, its backslashes and quotes escaped: a\b "c" becomes
        /// "a\\b \"c\"".
        /// </summary>
        public static string AddEscapeAndQuotesPersonName(string name)
        {
            return "\"" + name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Texts come from the plug-in's resources (the ID itself when absent).
        /// </summary>
        internal class MessageAfx
        {
            public string GetMessageString(string resID)
            {
                return Properties.Resources.ResourceManager.GetString(resID) ?? resID;
            }

            public MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage image)
            {
                return MessageBox.Show(text, caption ?? "", button, image);
            }
        }
    }
}
