/*
 * Grid subclass that declares one readonly Pen field, line.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AudiogramChartControl {
    public class CustomGrid : Grid {
        readonly Pen line;
    }
}
