using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using BSys.Controls.Common; // Ear
using System.Linq; // First()
using BusinessSystemExternalControlsLibrary;
using AudiogramChartControl;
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
    public Ear ShowEar { get; set; }

    public static DependencyProperty GridLineBrushProperty;
    public Brush GridLineBrush { get; set; }

    public static DependencyProperty GridLineThicknessProperty;
    public double GridLineThickness { get; set; }

    public static DependencyProperty ShowChartRectangleProperty;
    public bool ShowChartRectangle { get; set; }

    public static DependencyProperty ChartRectangleBrushProperty;
    public Brush ChartRectangleBrush { get; set; }

    public static DependencyProperty ChartRectangleThicknessProperty;
    public double ChartRectangleThickness { get; set; }

    public static DependencyProperty Use130DbIfPresentProperty;
    public bool Use130DbIfPresent { get; set; }

    public static DependencyProperty AutoScaleSymbolsProperty;
    public bool AutoScaleSymbols { get; set; }

    public static DependencyProperty BaseScaleSymbolsProperty;
    public double BaseScaleSymbols { get; set; }

    public static DependencyProperty ShowXAxiesHeaderProperty;
    public bool ShowXAxiesHeader { get; set; }

    public static DependencyProperty ShowYAxiesHeaderProperty;
    public bool ShowYAxiesHeader { get; set; }

    private int vLegendFontSize;
    public int LegendFontSize { get; set; }

    internal object _AudiogramData;
    /// <summary>
    /// AffectsRender makes WPF re-render whenever the value changes, and OnAudiogramChanged runs on
    /// every change.
    /// </summary>
    public static DependencyProperty AudiogramActionProperty = DependencyProperty.Register("AudiogramAction", typeof(object), typeof(SpeechChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnAudiogramChanged)));
    public object AudiogramAction { get; set; }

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
    }

    public static void OnAudiogramChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      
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

    }//addElement

    private void clearElements()
    {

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
        // If parsing throws, the measurements are skipped and the chart shows only the message.
        // DisplayChartMessage clears elements first, so the grid lines drawn above are removed as
        // well.
        ParseAudiogramData();
      }
      catch (Exception ex)
      {
        DisplayChartMessage(Messages.parseexception + convertException.Message);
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

    private bool CalcValues()
    {
      return true;
    }

    private double getXposInChart(double val)
    {
      return 69;
    }

    private double getYposInChart(double val)
    {
      return 69;
    }

    private void DrawGridLines()
    {
    }//DrawGridLines

    private void ParseAudiogramData()
    {
    }

    private void DrawMeassurements()
    {
      // Each ear gets its own fresh measurement object. The right ear is drawn before the left
      // ear.
      DrawMeassurements(new AudiogramSpeechMeassurements(Ear.Right));
      DrawMeassurements(new AudiogramSpeechMeassurements(Ear.Left));
    }

    private void DrawMeassurements(AudiogramSpeechMeassurements am)
    {
      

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
      
    }//DrawMarker

    private void DrawMarker(double centerx, double centery, AudiogramSpeechMeassurements am, TestType tt)
    { 
     
    }//DrawMarker (mit TestType)
  }//SpeechChart
}//AudiogramChartControl
