using System.Windows;
using System.Windows.Controls;

namespace AudiogramChartControl
{
    /// <summary>
    /// A message shown in place of a chart.
    /// </summary>
    public class ChartMsgText : UserControl
    {
        public TextBlock msgtext = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4) };

        public ChartMsgText()
        {
            Content = msgtext;
        }
    }

    /// <summary>
    /// The charts' message texts.
    /// </summary>
    internal static class Messages
    {
        internal static string parseexception
        {
            get { return "The audiogram data could not be read: "; }
        }
    }
}
