using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq; // First()
using AudiogramChartControl;
using System.Windows.Shapes;
using Audiogram200;
using log4net;

namespace AudiogramChartControl
{
  /// <summary>
  /// Interaction logic for SpeechChart.xaml
  /// </summary>
  public partial class SpeechChart : System.Windows.Controls.UserControl
  {

     /*
      * A legend related with DP
      */
    public static DependencyProperty ShowEarProperty;
    public Ear ShowEar { get { return (Ear)GetValue(ShowEarProperty); } set { SetValue(ShowEarProperty, value); } }

    public static DependencyProperty GridLineBrushProperty;
    public Brush GridLineBrush { get { return (Brush)GetValue(GridLineBrushProperty); } set { SetValue(GridLineBrushProperty, value); } }

    public static DependencyProperty GridLineThicknessProperty;
    public double GridLineThickness { get { return (double)GetValue(GridLineThicknessProperty); } set { SetValue(GridLineThicknessProperty, value); } }

    public static DependencyProperty ShowChartRectangleProperty;
    public bool ShowChartRectangle { get { return (bool)GetValue(ShowChartRectangleProperty); } set { SetValue(ShowChartRectangleProperty, value); } }

    public static DependencyProperty ChartRectangleBrushProperty;
    public Brush ChartRectangleBrush { get { return (Brush)GetValue(ChartRectangleBrushProperty); } set { SetValue(ChartRectangleBrushProperty, value); } }

    public static DependencyProperty ChartRectangleThicknessProperty;
    public double ChartRectangleThickness { get { return (double)GetValue(ChartRectangleThicknessProperty); } set { SetValue(ChartRectangleThicknessProperty, value); } }

    public static DependencyProperty Use130DbIfPresentProperty;
    public bool Use130DbIfPresent { get { return (bool)GetValue(Use130DbIfPresentProperty); } set { SetValue(Use130DbIfPresentProperty, value); } }

    public static DependencyProperty AutoScaleSymbolsProperty;
    public bool AutoScaleSymbols { get { return (bool)GetValue(AutoScaleSymbolsProperty); } set { SetValue(AutoScaleSymbolsProperty, value); } }

    public static DependencyProperty BaseScaleSymbolsProperty;
    public double BaseScaleSymbols { get { return (double)GetValue(BaseScaleSymbolsProperty); } set { SetValue(BaseScaleSymbolsProperty, value); } }

    public static DependencyProperty ShowXAxiesHeaderProperty;
    public bool ShowXAxiesHeader { get { return (bool)GetValue(ShowXAxiesHeaderProperty); } set { SetValue(ShowXAxiesHeaderProperty, value); } }

    public static DependencyProperty ShowYAxiesHeaderProperty;
    public bool ShowYAxiesHeader { get { return (bool)GetValue(ShowYAxiesHeaderProperty); } set { SetValue(ShowYAxiesHeaderProperty, value); } }

    private int vLegendFontSize;
    public int LegendFontSize { get; set; }

    internal object _AudiogramData;
    /// <summary>
    /// AffectsRender makes WPF re-render whenever the value changes, and OnAudiogramChanged runs on
    /// every change.
    /// </summary>
    public static DependencyProperty AudiogramActionProperty = DependencyProperty.Register("AudiogramAction", typeof(object), typeof(SpeechChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnAudiogramChanged)));
    public object AudiogramAction { get { return (object)GetValue(AudiogramActionProperty); } set { SetValue(AudiogramActionProperty, value); } }

    /*
     * Note: DP shadow must be delivered by XAML Markup
     * */
    private readonly bool bInitialized = false;
    private int _RegionCode;

    private readonly Binding gridlinebrush;
    private readonly Binding gridlinethickness;
    private readonly Binding chartrectlinebrush;
    private readonly Binding chartrectlinethickness;
    private readonly Binding audiogramdata;

    //supported language ids -> British, Australian, Finnish, French, German, Hungarian
    public static List<int> SupportedLCIDs = new List<int> { 2057, 3081, 1035, 1036, 1031, 1038 };

    private double ChartHeight;
    private double ChartWidth;
    private double ChartGridHeight;
    private double ChartGridWidth;
    private double ChartYOffset;
    private double ChartXOffset;

    private Exception convertException;
    private AudiogramCurves Audiogram;

    static SpeechChart()
    {
      // These are the defaults used when XAML sets nothing: both ears shown, light gray 1.0 grid
      // lines, no frame (black 1.5 when enabled), 130 dB used if present, no symbol auto-scaling
      // at base scale 1.0, and no axis headers.
      ShowEarProperty = DependencyProperty.Register("ShowEar", typeof(Ear), typeof(SpeechChart), new PropertyMetadata(Ear.Binural));
      GridLineBrushProperty = DependencyProperty.Register("GridLineBrush", typeof(Brush), typeof(SpeechChart), new PropertyMetadata(Brushes.LightGray));
      GridLineThicknessProperty = DependencyProperty.Register("GridLineThickness", typeof(double), typeof(SpeechChart), new PropertyMetadata(1.0));
      ShowChartRectangleProperty = DependencyProperty.Register("ShowChartRectangle", typeof(bool), typeof(SpeechChart), new PropertyMetadata(false));
      ChartRectangleBrushProperty = DependencyProperty.Register("ChartRectangleBrush", typeof(Brush), typeof(SpeechChart), new PropertyMetadata(Brushes.Black));
      ChartRectangleThicknessProperty = DependencyProperty.Register("ChartRectangleThickness", typeof(double), typeof(SpeechChart), new PropertyMetadata(1.5));
      Use130DbIfPresentProperty = DependencyProperty.Register("Use130DbIfPresent", typeof(bool), typeof(SpeechChart), new PropertyMetadata(true));
      AutoScaleSymbolsProperty = DependencyProperty.Register("AutoScaleSymbols", typeof(bool), typeof(SpeechChart), new PropertyMetadata(false));
      BaseScaleSymbolsProperty = DependencyProperty.Register("BaseScaleSymbols", typeof(double), typeof(SpeechChart), new PropertyMetadata(1.0));
      ShowXAxiesHeaderProperty = DependencyProperty.Register("ShowXAxiesHeader", typeof(bool), typeof(SpeechChart), new PropertyMetadata(false));
      ShowYAxiesHeaderProperty = DependencyProperty.Register("ShowYAxiesHeader", typeof(bool), typeof(SpeechChart), new PropertyMetadata(false));
    }//Ctor

    public SpeechChart()
    {
      InitializeComponent();
      // Hooked here, not in the XAML: the tone chart class AudiogramChartControl hides this
      // namespace from the XAML compiler's code.
      SizeChanged += SpeechChart_SizeChanged;
    }

    public static void OnAudiogramChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      ((SpeechChart)obj).Refresh();
    }//OnAudiogramChanged

    private void UpdateMinSizes()
    {
     
    }//UpdateMinSizes()

    /// <summary>
    /// Setting RegionCode only stores the value and does not trigger a Refresh.
    /// </summary>
    public int RegionCode
    {
      get
      {
        return _RegionCode;
      }
      set
      {
        _RegionCode = value;
      }
    }//RegionCode

    private void addElement(UIElement elm)
    {
      markerCanvas.Children.Add(elm);
    }//addElement

    /// <summary>
    /// Clears the markers and messages; the grid lines lie on a canvas of their own.
    /// </summary>
    private void clearElements()
    {
      markerCanvas.Children.Clear();
    }//clearElements

    private void SpeechChart_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      // The XAML wires this handler, so every resize fully rebuilds the chart from the grid
      // through to the markers.
      Refresh();
    }

    /// <summary>
    /// This is the upper bound of the level axis in dB.
    /// </summary>
    private int maxdB = 120; //maximum ddB value to display

    public void Refresh()
    {
      clearElements();

      // A control with no width or height yet has nothing to lay out, so drawing stops here. The
      // next SizeChanged with a real size calls Refresh again.
      if (this.ActualWidth == 0 || this.ActualHeight == 0)
        return;

      ChartHeight = this.ActualHeight;
      ChartWidth = this.ActualWidth;

      //layout will be always shown!

      DrawGridLines();

      clearElements(); //needed to redraw markers after gridlines

      try
      {
        // If parsing throws, the measurements are skipped and the chart shows the message over the
        // grid lines.
        ParseAudiogramData();
      }
      catch (Exception ex)
      {
        convertException = ex;
        DisplayChartMessage(Messages.parseexception + ex.Message);
        return;
      }

      DrawMeassurements();
    }//Refresh


    //writes the message in the chart control
    private void DisplayChartMessage(string msg)
    {
      // Clearing first leaves the message as the only element shown in the chart.
      clearElements();
      ChartMsgText cmt = new ChartMsgText();
      cmt.msgtext.Text = msg;
      addElement(cmt);
    }//DisplayChartMessage

    /// <summary>
    /// The grid leaves room for the axis headers shown; false when no room is left.
    /// </summary>
    private bool CalcValues()
    {
      ChartXOffset = ShowYAxiesHeader ? 30 : 0;
      ChartYOffset = ShowXAxiesHeader ? 20 : 0;
      ChartGridWidth = ChartWidth - ChartXOffset;
      ChartGridHeight = ChartHeight - ChartYOffset;
      return ChartGridWidth > 0 && ChartGridHeight > 0;
    }

    /// <summary>
    /// Speech level in dB HL, 0 to maxdB from the left.
    /// </summary>
    private double getXposInChart(double val)
    {
      return ChartXOffset + val / maxdB * ChartGridWidth;
    }

    /// <summary>
    /// Score in percent, 100 at the top.
    /// </summary>
    private double getYposInChart(double val)
    {
      return ChartYOffset + (100 - val) / 100 * ChartGridHeight;
    }

    /// <summary>
    /// A line every 10 dB and every 10 %, the frame when ShowChartRectangle, and the values along
    /// the axes whose headers are shown.
    /// </summary>
    private void DrawGridLines()
    {
      gridCanvas.Children.Clear();
      if (!CalcValues())
        return;
      for (int db = 0; db <= maxdB; db += 10)
      {
        AddLine(gridCanvas, getXposInChart(db), getYposInChart(0), getXposInChart(db), getYposInChart(100), GridLineBrush, GridLineThickness);
        if (ShowXAxiesHeader)
          AddText(gridCanvas, db.ToString(), getXposInChart(db), ChartYOffset / 2, Brushes.Black, 9);
      }
      for (int pct = 0; pct <= 100; pct += 10)
      {
        AddLine(gridCanvas, getXposInChart(0), getYposInChart(pct), getXposInChart(maxdB), getYposInChart(pct), GridLineBrush, GridLineThickness);
        if (ShowYAxiesHeader)
          AddText(gridCanvas, pct.ToString(), ChartXOffset / 2, getYposInChart(pct), Brushes.Black, 9);
      }
      if (ShowChartRectangle)
      {
        Rectangle frame = new Rectangle { Width = ChartGridWidth, Height = ChartGridHeight, Stroke = ChartRectangleBrush, StrokeThickness = ChartRectangleThickness };
        Canvas.SetLeft(frame, ChartXOffset);
        Canvas.SetTop(frame, ChartYOffset);
        gridCanvas.Children.Add(frame);
      }
    }//DrawGridLines

    internal static void AddLine(Canvas canvas, double x1, double y1, double x2, double y2, Brush brush, double thickness)
    {
      canvas.Children.Add(new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = brush, StrokeThickness = thickness });
    }

    /// <summary>
    /// A text centred on the point.
    /// </summary>
    internal static void AddText(Canvas canvas, string text, double x, double y, Brush brush, double size)
    {
      TextBlock tb = new TextBlock { Text = text, Foreground = brush, FontSize = size };
      tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      Canvas.SetLeft(tb, x - tb.DesiredSize.Width / 2);
      Canvas.SetTop(tb, y - tb.DesiredSize.Height / 2);
      canvas.Children.Add(tb);
    }

    /// <summary>
    /// The curves of the session (or format 200 blob) AudiogramAction holds; none for any other
    /// value.
    /// </summary>
    private void ParseAudiogramData()
    {
      convertException = null;
      TAudioSession200 session = SessionAPI200.GetSession(AudiogramAction);
      Audiogram = session == null ? null : SessionAPI200.Audiogram_GetSessionAudiogramCurves(ref session, _RegionCode == 39 ? 2057 : 1033, 16, true, Use130DbIfPresent);
    }

    private void DrawMeassurements()
    {
      // Each ear gets its own fresh measurement object. The right ear is drawn before the left
      // ear.
      DrawMeassurements(new AudiogramSpeechMeassurements(Ear.Right));
      DrawMeassurements(new AudiogramSpeechMeassurements(Ear.Left));
    }

    /// <summary>
    /// The ear's speech curves (when ShowEar is that ear or Binural): word recognition as a line
    /// through its markers, SRT, MCL and UCL as markers at their level and stored score.
    /// </summary>
    private void DrawMeassurements(AudiogramSpeechMeassurements am)
    {
      if (ShowEar != Ear.Binural && ShowEar != am.Ear)
        return;
      foreach (AudiogramCurve curve in am.Read(Audiogram).Curves)
      {
        List<Point> points = curve.Points.Select(p => new Point(getXposInChart(p.X), getYposInChart(p.Y))).ToList();
        for (int i = 1; i < points.Count && curve.Kind == "DL_DV"; i++)
          AddLine(markerCanvas, points[i - 1].X, points[i - 1].Y, points[i].X, points[i].Y, GetBrush4Ear(am.Ear), 1.5);
        foreach (Point p in points)
          DrawMarker(p.X, p.Y, am, curve.TestType);
      }
    }//DrawMeassurements

    private Brush GetBrush4Ear(Ear ear)
    { 
      // Only Left and Right have a colour. Any other Ear value, including the Binural default of
      // ShowEar, returns null, so callers must cope with a null brush.
      switch (ear)
      { 
        case Ear.Left:    return Brushes.Blue;
        case Ear.Right:   return Brushes.Red;
      }
      return null;
    }

    private void DrawMarker(double centerx, double centery, AudiogramSpeechMeassurements am)
    {
      DrawMarker(centerx, centery, am, TestType.None);
    }//DrawMarker

    /// <summary>
    /// The test's symbol (TCanvas200.MarkerText) in the ear's colour, scaled with the chart
    /// height when AutoScaleSymbols.
    /// </summary>
    private void DrawMarker(double centerx, double centery, AudiogramSpeechMeassurements am, TestType tt)
    { 
      double size = 12 * BaseScaleSymbols * (AutoScaleSymbols ? ChartGridHeight / 300 : 1);
      AddText(markerCanvas, TCanvas200.MarkerText(tt, am.Ear == Ear.Left), centerx, centery, GetBrush4Ear(am.Ear) ?? Brushes.Black, size);
    }//DrawMarker (mit TestType)
  }//SpeechChart
}//AudiogramChartControl
