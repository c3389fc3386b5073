/*
 * Declares a table control for speech test results. The LeftEarSpeech dependency property holds
 * the left ear's rows as a list of SpeechTableColumn entries, each with a level, a score and a
 * masking value kept as strings. Two plain public lists hold both ears, and two dependency
 * properties style the grid lines.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq; // First()

namespace AudiogramChartControl
{
  /// <summary>
  /// Interaction logic for TabularSpeech.xaml
  /// </summary>
  public partial class TabularSpeech : System.Windows.Controls.UserControl
  {
    #region Legend
    public static DependencyProperty GridLineBrushProperty;
    public Brush GridLineBrush { get { return (Brush)GetValue(GridLineBrushProperty); } set { SetValue(GridLineBrushProperty, value); } }

    public static DependencyProperty GridLineThicknessProperty;
    public double GridLineThickness { get { return (double)GetValue(GridLineThicknessProperty); } set { SetValue(GridLineThicknessProperty, value); } }

    private readonly Binding gridlinebrush;
    private readonly Binding gridlinethickness;
    #endregion

    public static DependencyProperty LeftEarSpeechProperty;
    public List<SpeechTableColumn> LeftEarSpeech { get { return (List<SpeechTableColumn>)GetValue(LeftEarSpeechProperty); } set { SetValue(LeftEarSpeechProperty, value); } }
    /// <summary>
    /// Unlike LeftEarSpeech, rightEar and leftEar are plain fields, so assigning them raises no
    /// dependency property change notification.
    /// </summary>
    public List<SpeechTableColumn> rightEar;
    public List<SpeechTableColumn> leftEar;

    /// <summary>
    /// Registers every dependency property once, before any instance exists. GridLineBrush defaults
    /// to LightGray and GridLineThickness to 1.0, but LeftEarSpeech gets no metadata, so it reads
    /// null until set.
    /// </summary>
    static TabularSpeech()
    {
      GridLineBrushProperty = DependencyProperty.Register("GridLineBrush", typeof(Brush), typeof(TabularSpeech), new PropertyMetadata(Brushes.LightGray));
      GridLineThicknessProperty = DependencyProperty.Register("GridLineThickness", typeof(double), typeof(TabularSpeech), new PropertyMetadata(1.0));
      LeftEarSpeechProperty = DependencyProperty.Register("LeftEarSpeech", typeof(List<SpeechTableColumn>),typeof(TabularSpeech));
    }//ctor

    #region Needed for external use
    /// <summary>
    /// Values are stored as given, with no conversion or checks, and each starts as null.
    /// </summary>
    public class SpeechTableColumn
    {
      private string _dBlevel;
      public string dBlevel { get { return _dBlevel; } set { _dBlevel = value; } }

      private string _pct;
      public string Pct { get { return _pct; } set { _pct = value; } }

      private string _masking;
      public string Masking { get { return _masking; } set { _masking = value; } }
    }//SpeechTableColumn

    #endregion

    public TabularSpeech()
    {
      InitializeComponent();
    }

    private void InsertLabels(int rowoffset, int columnoffset)
    {
    }
  }//TabularSpeech
}//AudiogramChartControl
