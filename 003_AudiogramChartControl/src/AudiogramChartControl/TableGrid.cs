using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AudiogramChartControl
{
    /// <summary>
    /// Lays out the speech tables: an optional caption, a header row and one row per table row,
    /// every cell framed with the grid line brush.
    /// </summary>
    internal static class TableGrid
    {
        internal static readonly string[] RowNames = { "Left", "Right", "Binaural", "Sound field", "Sound field aided", "Sound field aided 2" };

        internal static void Fill(Grid grid, string caption, string[] header, List<string[]> rows, Brush line, double thickness)
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            foreach (string h in header)
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            rows.Insert(0, header);
            int top = string.IsNullOrWhiteSpace(caption) ? 0 : 1;
            if (top == 1)
                Add(grid, new TextBlock { Text = caption, FontWeight = FontWeights.Bold, Margin = new Thickness(2) }, 0, 0, header.Length);
            for (int r = 0; r < rows.Count; r++)
                for (int c = 0; c < header.Length; c++)
                    Add(grid, new Border { BorderBrush = line, BorderThickness = new Thickness(thickness), Child = new TextBlock { Text = rows[r][c], Margin = new Thickness(2) } }, r + top, c, 1);
        }

        static void Add(Grid grid, UIElement e, int row, int column, int span)
        {
            while (grid.RowDefinitions.Count <= row)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(e, row);
            Grid.SetColumn(e, column);
            Grid.SetColumnSpan(e, span);
            grid.Children.Add(e);
        }
    }
}
