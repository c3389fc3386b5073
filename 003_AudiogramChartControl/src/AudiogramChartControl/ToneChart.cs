using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Audiogram200;

namespace AudiogramChartControl
{
    /// <summary>
    /// The tone audiogram of a session (or format 200 blob) in AudiogramAction: threshold, MCL and
    /// UCL curves over frequency (octaves, log scale) and hearing level (dB HL, downwards), right ear
    /// red, left ear blue; ShowEar picks one ear, Binural shows all.
    /// </summary>
    public class AudiogramChartControl : UserControl
    {
        public static DependencyProperty AudiogramActionProperty = DependencyProperty.Register("AudiogramAction", typeof(object), typeof(AudiogramChartControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnAudiogramChanged));
        public static DependencyProperty ShowEarProperty = DependencyProperty.Register("ShowEar", typeof(Ear), typeof(AudiogramChartControl), new FrameworkPropertyMetadata(Ear.Binural, OnAudiogramChanged));

        private readonly Canvas canvas = new Canvas { ClipToBounds = true };
        private int _RegionCode;

        public AudiogramChartControl()
        {
            Content = canvas;
            SizeChanged += (sender, e) => Refresh();
        }

        public object AudiogramAction
        {
            get { return GetValue(AudiogramActionProperty); }
            set { SetValue(AudiogramActionProperty, value); }
        }

        public Ear ShowEar
        {
            get { return (Ear)GetValue(ShowEarProperty); }
            set { SetValue(ShowEarProperty, value); }
        }

        /// <summary>
        /// Region 39 reads the curves with LCID 2057, every other region with 1033, as the legend.
        /// </summary>
        public int RegionCode
        {
            get { return _RegionCode; }
            set { _RegionCode = value; Refresh(); }
        }

        public bool UseHighFreqIfPresent { get; set; } = true;
        public bool Use130DbIfPresent { get; set; } = true;

        public static void OnAudiogramChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((AudiogramChartControl)obj).Refresh();
        }

        public void Refresh()
        {
            canvas.Children.Clear();
            if (ActualWidth == 0 || ActualHeight == 0)
                return;
            TAudioSession200 session = SessionAPI200.GetSession(AudiogramAction);
            TCanvas200 plot = (session == null ? new TCanvas200() : SessionAPI200.Audiogram_GetSessionAudiogramCurves(ref session, _RegionCode == 39 ? 2057 : 1033, 16, UseHighFreqIfPresent, Use130DbIfPresent).Canvas).ScalePlot(ActualWidth, ActualHeight);
            foreach (int f in plot.Frequencies)
                SpeechChart.AddLine(canvas, plot.ToneX(f), 0, plot.ToneX(f), plot.Height, Brushes.LightGray, 1);
            for (int db = TCanvas200.MindB; db <= plot.MaxdB; db += 10)
                SpeechChart.AddLine(canvas, 0, plot.ToneY(db), plot.Width, plot.ToneY(db), db == 0 ? Brushes.Gray : Brushes.LightGray, 1);
            foreach (AudiogramCurve c in plot.Curves.Where(c => !c.Speech && (ShowEar == Ear.Binural || (int)c.Ear == (int)ShowEar)))
            {
                Brush brush = c.Ear == EarType.Right ? Brushes.Red : c.Ear == EarType.Left ? Brushes.Blue : Brushes.Black;
                List<Point> points = c.Points.Select(p => plot.Plot(c, p)).ToList();
                // Thresholds are joined by a line, dashed for bone conduction; no-response points
                // are not joined.
                for (int i = 1; i < points.Count && c.Kind == "THR"; i++)
                    if (!c.Points[i - 1].NoResponse && !c.Points[i].NoResponse)
                        canvas.Children.Add(new System.Windows.Shapes.Line { X1 = points[i - 1].X, Y1 = points[i - 1].Y, X2 = points[i].X, Y2 = points[i].Y, Stroke = brush, StrokeThickness = 1.5, StrokeDashArray = c.TransducerTypeSide == TransducerTypeSideType.BC ? new DoubleCollection { 3, 2 } : null });
                for (int i = 0; i < points.Count; i++)
                    SpeechChart.AddText(canvas, TCanvas200.MarkerText(c) + (c.Points[i].NoResponse ? "\u2193" : ""), points[i].X, points[i].Y, brush, 12);
            }
        }
    }
}
