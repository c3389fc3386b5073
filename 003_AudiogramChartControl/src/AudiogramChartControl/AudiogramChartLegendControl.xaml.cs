/*
 * Draws a compact legend for an audiogram: each entry gets a small symbol image loaded from a XAML
 * drawing resource, followed by a bulleted caption, laid out left to right and wrapped into rows.
 * Size changes, a new AudiogramAction value, the print-legend setters and MakePrintTheme all call
 * Refresh. Refresh first rebuilds the curves from the session through ParseAudiogramData, then
 * clears the panel and redraws every entry from the scaled canvas. Print entries are kept in their
 * own list, so each session rebuild appends them again after the session's own legends.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.Windows.Resources;
using System.IO;
using System.Collections.Generic;
using System.Printing;
using Audiogram200;

namespace AudiogramChartControl {
    /// <summary>
    /// Interaction logic for AudiogramChartLegendControl.xaml
    /// </summary>
    public partial class AudiogramChartLegendControl : UserControl {
		public enum ShowLegendsForAudiogramEnum {

			All,

			Tone,

			Speech
		}
		
        /// <summary>
        /// Read only by ParseAudiogramData, where it picks the language passed to the curve
        /// builder.
        /// </summary>
        private int _RegionCode;
        /// <summary>
        /// Names the resource folder of the legend symbol files, and is compared with 1029 in
        /// Refresh.
        /// </summary>
        private int _LanguageCode;
        public static DependencyProperty LegendFontSizeProperty;
        public static DependencyProperty LegendIconSpacingProperty;
        public static DependencyProperty ScalingProperty;
        public static DependencyProperty ShowLegendsForAudiogramProperty;
        public static DependencyProperty ShowEarProperty;
        public static DependencyProperty UseHighFreqIfPresentProperty;
        public static DependencyProperty Use130DbIfPresentProperty;
        public static DependencyProperty SymbolVertLineBrushProperty;
        public static DependencyProperty SymbolVertLineThicknessProperty;
        public int RegionCode { get { return _RegionCode; } set { _RegionCode = value; } }
        public int LanguageCode { get { return _LanguageCode; } set { _LanguageCode = value; } }
        public double LegendFontSize { get { return (double)GetValue(LegendFontSizeProperty); } set { SetValue(LegendFontSizeProperty, value); } }
		public double LegendIconSpacing { get { return (double)GetValue(LegendIconSpacingProperty); } set { SetValue(LegendIconSpacingProperty, value); } }
		public double Scaling { get; set; }
        public ShowLegendsForAudiogramEnum ShowLegendsForAudiogram { get; set; }
        public Ear ShowEar { get { return (Ear)GetValue(ShowEarProperty); } set { SetValue(ShowEarProperty, value); } }
		public bool UseHighFreqIfPresent { get { return (bool)GetValue(UseHighFreqIfPresentProperty); } set { SetValue(UseHighFreqIfPresentProperty, value); } }
		public bool Use130DbIfPresent { get { return (bool)GetValue(Use130DbIfPresentProperty); } set { SetValue(Use130DbIfPresentProperty, value); } }
		public Brush SymbolVertLineBrush { get; set; }
        public double SymbolVertLineThickness { get; set; }

		internal object _AudiogramData;

		public static DependencyProperty AudiogramActionProperty;

		private readonly Binding symbolvertlinebrush;

		private readonly Binding symbolvertlinethickness;

		private readonly Binding audiogramdata;

		/// <summary>
		/// Curves built from the last session, or an empty canvas created by AddPrintLegends when
		/// there is no session. While it is null, Refresh clears the panel and draws nothing.
		/// </summary>
		private AudiogramCurves Audiogram;

		private Exception convertException;

		/// <summary>
		/// Entries of printed speech data (SetLevelBounds, SetSpeechMaskingBounds,
		/// SetLegandTestCategory), shown after those of the session's curves.
		/// </summary>
		private readonly List<TCanvasLegend200> _printLegends = new List<TCanvasLegend200>();

		/// <summary>
		/// Print colour mode set by MakePrintTheme and read only by GetBrush4Ear.
		/// </summary>
		private OutputColor _printColor;
		
        /// <summary>
        /// Registers the dependency properties with their defaults, for example a legend font size
        /// of 8 and an icon spacing of 15. Only AudiogramAction has a change callback, so setting
        /// one of the other properties does not redraw the legend by itself.
        /// </summary>
        static AudiogramChartLegendControl() {
            LegendFontSizeProperty = DependencyProperty.Register("LegendFontSize", typeof(double), typeof(AudiogramChartLegendControl), new PropertyMetadata(8.0));
            LegendIconSpacingProperty = DependencyProperty.Register("LegendIconSpacing", typeof(double), typeof(AudiogramChartLegendControl), new PropertyMetadata(15.0));
            ScalingProperty = DependencyProperty.Register("Scaling", typeof(double), typeof(AudiogramChartLegendControl), new PropertyMetadata(0.7));
            ShowLegendsForAudiogramProperty = DependencyProperty.Register("ShowLegendsForAudiogram", typeof(ShowLegendsForAudiogramEnum), typeof(AudiogramChartLegendControl), new PropertyMetadata(ShowLegendsForAudiogramEnum.Speech));
            ShowEarProperty = DependencyProperty.Register("ShowEar", typeof(Ear), typeof(AudiogramChartLegendControl), new PropertyMetadata(Ear.Binural));
            UseHighFreqIfPresentProperty = DependencyProperty.Register("UseHighFreqIfPresent", typeof(bool), typeof(AudiogramChartLegendControl), new PropertyMetadata(true));
            Use130DbIfPresentProperty = DependencyProperty.Register("Use130DbIfPresent", typeof(bool), typeof(AudiogramChartLegendControl), new PropertyMetadata(true));
            SymbolVertLineBrushProperty = DependencyProperty.Register("SymbolVertLineBrush", typeof(Brush), typeof(AudiogramChartLegendControl), new PropertyMetadata(Brushes.LightGray));
            SymbolVertLineThicknessProperty = DependencyProperty.Register("SymbolVertLineThickness", typeof(double), typeof(AudiogramChartLegendControl), new PropertyMetadata(1.0));
            AudiogramActionProperty = DependencyProperty.Register("AudiogramAction", typeof(Object), typeof(AudiogramChartLegendControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnAudiogramChanged)));
        }

        public AudiogramChartLegendControl() {
            InitializeComponent();
            // Hooked here, not in the XAML: the tone chart class AudiogramChartControl hides this
            // namespace from the XAML compiler's code.
            SizeChanged += AudiogramChartControl_SizeChanged;
            
			// Binds the SymbolVertLineBrush dependency property two-way, with data-error
			// validation, to the property of that name on this control itself; the thickness
			// binding below is built the same way.
			this.symbolvertlinebrush = new Binding("SymbolVertLineBrush") {
				Mode = BindingMode.TwoWay,
				NotifyOnValidationError = true,
				Source = this,
				ValidatesOnDataErrors = true,
				Path = new PropertyPath("SymbolVertLineBrush", new object[0])
			};
			BindingOperations.SetBinding(this, AudiogramChartLegendControl.SymbolVertLineBrushProperty, this.symbolvertlinebrush);
			this.symbolvertlinethickness = new Binding("SymbolVertLineThickness") {
				Mode = BindingMode.TwoWay,
				NotifyOnValidationError = true,
				Source = this,
				ValidatesOnDataErrors = true,
				Path = new PropertyPath("SymbolVertLineThickness", new object[0])
			};
			BindingOperations.SetBinding(this, AudiogramChartLegendControl.SymbolVertLineThicknessProperty, this.symbolvertlinethickness);
        }
        
        public object AudiogramAction {
			get {
				return GetValue(AudiogramActionProperty);
			}
			set {
				SetValue(AudiogramActionProperty, value);
			}
		}
		
		/// <summary>
		/// Every resize rebuilds the legend, so wrapping follows the new width.
		/// </summary>
		private void AudiogramChartControl_SizeChanged(object sender, SizeChangedEventArgs e) {
			this.Refresh();
		}
		
		/// <summary>
		/// Slightly wider than ActualWidth; used both to scale the plot and in the row-wrap test.
		/// </summary>
		private double UseWidth {
			get {
				return this.ActualWidth + 0.3;
			}
		}
		
		private double UseHeight {
			get {
				return this.ActualHeight + 0.7;
			}
		}
		
		/// <summary>
		/// Any new value, null included, triggers a full Refresh.
		/// </summary>
		public static void OnAudiogramChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			((AudiogramChartLegendControl)obj).Refresh();
		}
		
		/// <summary>
		/// Only a TAudioSession200 value (or a format 200 blob) rebuilds the curves. Any other value
		/// leaves the previously built Audiogram in place, so Refresh redraws the old legend.
		/// </summary>
		private void ParseAudiogramData() {
            TAudioSession200 audiogramSession = SessionAPI200.GetSession(this.AudiogramAction);
            if (audiogramSession != null)
			{
				TAudioSession200 session = audiogramSession;
				// The curve language comes from RegionCode, not LanguageCode: region 39 gives
				// 2057, and any other region gives 1033.
				int languageCode = (_RegionCode == 39) ? 2057 : 1033;
				Audiogram = SessionAPI200.Audiogram_GetSessionAudiogramCurves(ref session, languageCode, 16, this.UseHighFreqIfPresent, this.Use130DbIfPresent);
				// The builder returns new curves, so the print entries must be appended again on
				// every rebuild to stay after the session's legends. They are taken from
				// _printLegends, not from the old canvas.
				Audiogram.Canvas.Legends.AddRange(_printLegends);
			}
		}

		/// <summary>
		/// The tests of the printed level graph: TestType names (Speech_Right_DL_DV_Response, ...) or
		/// texts, separated by ';' or ','.
		/// </summary>
		public void SetLevelBounds(string levelGraphData) {
			AddPrintLegends(TCanvasLegend200.Parse(levelGraphData, MaskingType.None));
		}

		/// <summary>
		/// The masked tests of the printed level graph, as SetLevelBounds.
		/// </summary>
		public void SetSpeechMaskingBounds(string levelGraphData) {
			AddPrintLegends(TCanvasLegend200.Parse(levelGraphData, MaskingType.Masked));
		}

		/// <summary>
		/// One entry for a test category in use (LDNS, WRE, SRE) with its test name; ear is an
		/// EarType value.
		/// </summary>
		public void SetLegandTestCategory(string testName, string category, int ear, bool masked) {
			AddPrintLegends(new List<TCanvasLegend200> { new TCanvasLegend200 { EarType = (EarType)ear, MaskingType = masked ? MaskingType.Masked : MaskingType.None, Text = category + ": " + testName } });
		}

		/// <summary>
		/// Grayscale and monochrome print the captions black.
		/// </summary>
		public void MakePrintTheme(OutputColor colorMode) {
			_printColor = colorMode;
			Refresh();
		}

		/// <summary>
		/// Keeps the entries in _printLegends for later session rebuilds and also adds them to the
		/// current canvas. When no canvas exists yet it creates an empty one, so the entries show
		/// even without a session. Entries are not checked for duplicates, so passing the same text
		/// twice adds two entries.
		/// </summary>
		private void AddPrintLegends(List<TCanvasLegend200> legends) {
			_printLegends.AddRange(legends);
			if (Audiogram == null) {
				Audiogram = new AudiogramCurves { Canvas = new TCanvas200() };
			}
			Audiogram.Canvas.Legends.AddRange(legends);
			Refresh();
		}
		
		public void Refresh() {
			ParseAudiogramData();
			clearElements();
			if (Audiogram != null && Audiogram.Canvas != null) {
				AudiogramCurves audiogram = Audiogram;
				// The scaled canvas replaces the stored one; it keeps the curves' values, so a later
				// Refresh scales them afresh.
				TCanvas200 scaledCanvas = Audiogram.Canvas.ScalePlot(UseWidth, UseHeight);
				audiogram.Canvas = scaledCanvas;
				// Layout cursor. left advances after each image and caption, and top moves down a
				// row once left passes UseWidth - 5.
				double left = 0.2;
				double top = 1.4;
				// The legend list is measured with the font size and 1.2 times it; the default
				// size gives 8 and 9.6.
				TCanvasLegendList200 legendList = Audiogram.Canvas.GetCanvasLegendList(this.LegendFontSize, 1.2 * this.LegendFontSize);
				foreach (TCanvasLegend200 canvasLegend in legendList.CanvasLegends) {
					EarType earType = canvasLegend.EarType;
					SoundFieldType soundField = canvasLegend.SoundField;
					TransducerTypeSideType transducerTypeSide = canvasLegend.TransducerTypeSide;
					MaskingType maskingType = canvasLegend.MaskingType;
					TestType testType = canvasLegend.TestType;
					string compactLegendFileName = Audiogram.Canvas.GetCompactLegendFileName(earType, soundField, transducerTypeSide, maskingType, testType);
					// Symbol drawings are XAML resources in the format 200 assembly, with one
					// folder per LanguageCode.
					Uri uri = new Uri("/AudiogramChartControlFormat200.dll;component/audiogram/legends/" + _LanguageCode + "/" + compactLegendFileName, UriKind.Relative);
					//setup color for word recognition testing, the language code represents the language option of the software
					if (compactLegendFileName == "CompactLegend_WORD_RECOGNITION.xaml" && _LanguageCode == 1029) {
						uri = new Uri("/AudiogramChartControlFormat200.dll;component/audiogram/legends/2057/CompactLegend_WORD_RECOGNITION.xaml", UriKind.Relative);
					}

					DrawingGroup drawings = null;
					// When the resource is missing or an IOException occurs, drawings stays null
					// and the caption is drawn without a symbol. Other exceptions, such as a XAML
					// parse error, propagate out of Refresh.
					try {
						StreamResourceInfo resourceInfo = Application.GetResourceStream(uri);
						if (resourceInfo != null) {
							using (Stream stream = resourceInfo.Stream) {
								drawings = XamlReader.Load(stream) as DrawingGroup;
							}
						}
					}
					catch (IOException) {
						drawings = null;
					}

					// Drawings with zero width are skipped, which also avoids creating a
					// zero-pixel bitmap.
					if (drawings != null && drawings.Bounds.Width != 0.0) {
						// The bitmap is 100 times the drawing bounds, truncated, at 96 DPI. Bounds
						// of 0.12 by 0.08 give a 12 by 8 pixel bitmap, and the Image is given the
						// same size.
						int pixelWidth = (int)(drawings.Bounds.Width * 100.0);
						int pixelHeight = (int)(drawings.Bounds.Height * 100.0);
						RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, 96.0, 96.0,
							PixelFormats.Pbgra32);
						DrawingVisual drawingVisual = new DrawingVisual();
						DrawingContext drawingContext = drawingVisual.RenderOpen();
						// Scales the drawing by the same factor of 100 used for the bitmap size,
						// so it matches the bitmap.
						drawings.Transform = new ScaleTransform(100.0, 100.0);
						drawingContext.DrawDrawing(drawings);
						drawingContext.Close();
						renderTargetBitmap.Render(drawingVisual);
						Image image = new Image();
						image.Source = renderTargetBitmap;
						image.Width = pixelWidth;
						image.Height = pixelHeight;
						// With top-left alignment, the left and top margins act as coordinates
						// within the panel.
						image.Margin = new Thickness(left, top, 100.0, 2.0);
						image.HorizontalAlignment = HorizontalAlignment.Left;
						image.VerticalAlignment = VerticalAlignment.Top;
						addElement(image);
						// The wrap test runs after an item is placed, so an item that overflows
						// stays on its row and only the next item starts a new row. With UseWidth
						// 200, a left of 196 passes 195, and the caption then starts at 0.2 one
						// row lower, after a drop of the image height plus 3.6.
						left = left + image.Width + this.LegendIconSpacing + 0.2;
						if (left > this.UseWidth - 5.0) {
							left = 0.2;
							top = top + image.Height + 3.6;
						}
					}

					// The caption follows its symbol on the same row, or stands alone when no
					// symbol was loaded.
					TextBlock legendText = new TextBlock();
					legendText.Text = "• " + canvasLegend.Text;
					legendText.TextWrapping = TextWrapping.WrapWithOverflow;
					legendText.FontFamily = new FontFamily("Lucida Sans Unicode");
					// The caption size grows half as fast as LegendFontSize above 4, then is
					// multiplied by 1.5. The default of 8 gives 1.5 * (2 + 4) = 9.
					legendText.FontSize = 1.5 * ((LegendFontSize - 4.0) / 2.0 + 4.0);
					legendText.Padding = new Thickness(0.0);
					legendText.VerticalAlignment = VerticalAlignment.Top;
					legendText.HorizontalAlignment = HorizontalAlignment.Left;
					// The colour comes from the control's ShowEar, not from the entry's EarType,
					// so every caption in one Refresh has the same colour.
					legendText.Foreground = GetBrush4Ear(ShowEar);
					legendText.Margin = new Thickness(left, top, 0.0, 0.0);
					addElement(legendText);
					// Measuring with unbounded size gives the caption's unwrapped width, which is
					// used to advance the cursor.
					legendText.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
					left += legendText.DesiredSize.Width + this.LegendIconSpacing + 0.2;
					// After a caption, the row drop is its height plus LegendFontSize, unlike the
					// 3.6 gap used after an image.
					if (left > this.UseWidth - 5.0) {
						left = 0.2;
						top += legendText.DesiredSize.Height + LegendFontSize;
					}
				}
			}
		}
		
		/// <summary>
		/// Elements are shown only when Content is a Panel; otherwise addElement and clearElements
		/// do nothing. The Contains check keeps one element from being added twice.
		/// </summary>
		private void addElement(UIElement elm) {
			Panel panel = this.Content as Panel;
			if (panel != null && !panel.Children.Contains(elm)) {
				panel.Children.Add(elm);
			}
		}
		
		private void clearElements() {
			Panel panel = this.Content as Panel;
			if (panel != null) {
				panel.Children.Clear();
			}
		}
		
		/// <summary>
		/// Outside grayscale and monochrome, the right ear gives red, the left ear blue, and any
		/// other value, including the default Binural, black.
		/// </summary>
		private Brush GetBrush4Ear(Ear ear) {
			if (_printColor == OutputColor.Grayscale || _printColor == OutputColor.Monochrome) {
				return Brushes.Black;
			}
			if (ear == Ear.Right) {
				return Brushes.Red;
			}
			if (ear == Ear.Left) {
				return Brushes.Blue;
			}
			return Brushes.Black;
		}
		
		private void DumpLegends() {
		}
	}
}
