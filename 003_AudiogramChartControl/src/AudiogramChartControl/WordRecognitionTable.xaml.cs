/*
 * Shows a word recognition table with six rows (left, right, binaural and three sound field rows)
 * and columns for percentage, stimulus and mask under masking and under noise. Refresh resets
 * every cell to "--", fills cells from the session's curves when AudiogramAction holds a session,
 * overlays values parsed from the printed data string, and hands the rows to TableGrid.Fill.
 * Setting AudiogramAction, the data source or the category, or calling MakePrintTheme, each runs
 * Refresh, and the same _data object is reused on every call. GetDataDL and GetDataDLex turn raw
 * level arrays into cell text that carries a level-dependent "*" marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

using System.Windows.Threading;


using System.Windows.Markup;
using System.Printing;
using Audiogram200;
namespace AudiogramChartControl {
    /// <summary>
    /// Interaction logic for WordRecognitionTable.xaml
    /// </summary>
    public partial class WordRecognitionTable : UserControl {

		
        private int _RegionCode;
        /// <summary>
        /// Passed as the language to the curve builder in Refresh.
        /// </summary>
        private int _LanguageCode;
        public static DependencyProperty GridLineBrushProperty;
        public static DependencyProperty GridLineThicknessProperty;
        public int RegionCode { get { return _RegionCode; } set { _RegionCode = value; } }
        public int LanguageCode { get { return _LanguageCode; } set { _LanguageCode = value; } }
		public Brush GridLineBrush { get; set; }
        public double GridLineThickness { get; set; }

		private readonly Binding gridlinebrush;

		private readonly Binding gridlinethickness;

		internal object _AudiogramData;

		public static DependencyProperty AudiogramActionProperty;

		/// <summary>
		/// One table model, changed in place by each Refresh. Because it is public, outside code
		/// sees the values of the last Refresh.
		/// </summary>
		public WordRecognitionData _data;

		private Exception convertException;

		/// <summary>
		/// Session from the last ParseAudiogramData, or null when AudiogramAction held no session.
		/// </summary>
		private TAudioSession200 audiogram;

		/// <summary>
		/// Kept so that every Refresh overlays the printed data again after the session values.
		/// </summary>
		private string _wordRecognitionData;

		/// <summary>
		/// Passed to TableGrid.Fill on each Refresh.
		/// </summary>
		private string _category;

		public static List<int> SupportedLCIDs;
        /// <summary>
        /// Registers the dependency properties. Only AudiogramAction has a change callback, so a
        /// new GridLineBrush shows only at the next Refresh.
        /// </summary>
        static WordRecognitionTable() {
            GridLineBrushProperty = DependencyProperty.Register("GridLineBrush", typeof(Brush), typeof(WordRecognitionTable), new PropertyMetadata(Brushes.LightGray));
            GridLineThicknessProperty = DependencyProperty.Register("GridLineThickness", typeof(double), typeof(WordRecognitionTable), new PropertyMetadata(1.0));
            AudiogramActionProperty = DependencyProperty.Register("AudiogramAction", typeof(Object), typeof(WordRecognitionTable), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnAudiogramChanged)));
			List<int> supportedLCIDs;
			supportedLCIDs = new List<int>() {
				 1053,
				 1030,
				 4105,
				 1046,
				 1045,
				 2070
				};
			SupportedLCIDs = supportedLCIDs;
        }

        public WordRecognitionTable() {
            InitializeComponent();
            // The left, right and binaural rows carry their ear, and the three sound field rows
            // keep the default Ear value. Refresh needs all six rows to be non-null.
            _data = new WordRecognitionData {
                L = new WordRecognitionDataRow { ear = Ear.Left }, R = new WordRecognitionDataRow { ear = Ear.Right }, Binaural = new WordRecognitionDataRow { ear = Ear.Binural },
                SF = new WordRecognitionDataRow(), SF_A = new WordRecognitionDataRow(), SF_A2 = new WordRecognitionDataRow()
            };
            GridLineBrush = Brushes.LightGray;
            GridLineThickness = 1.0;

            // Binds the GridLineBrush dependency property two-way, with data-error validation, to
            // the property of that name on this control itself; the thickness binding below is
            // built the same way.
            gridlinebrush = new Binding("GridLineBrush") {
                Mode = BindingMode.TwoWay,
                NotifyOnValidationError = true,
                Source = this,
                ValidatesOnDataErrors = true,
                Path = new PropertyPath("GridLineBrush", new object[0])
            };
            BindingOperations.SetBinding(this, WordRecognitionTable.GridLineBrushProperty, this.gridlinebrush);

            gridlinethickness = new Binding("GridLineThickness") {
                Mode = BindingMode.TwoWay,
                NotifyOnValidationError = true,
                Source = this,
                ValidatesOnDataErrors = true,
                Path = new PropertyPath("GridLineThickness", new object[0])
            };
            BindingOperations.SetBinding(this, WordRecognitionTable.GridLineThicknessProperty, this.gridlinethickness);
        }
        /// <summary>
        /// One table row: three values measured with masking and three with noise, all stored as
        /// display strings, plus the ear the row belongs to.
        /// </summary>
        public class WordRecognitionDataRow {

            private string pctMask;

            private string stimulusMask;

            private string mask;

            private string pctNoise;

            private string stimulusNoise;

            private string noise;

            private Ear earSide;

            public string PctMask {
                get {
					return this.pctMask;
				}
                set {
                    this.pctMask = value;
                }
            }

            public string StimulusMask {
                get {
					return this.stimulusMask;
				}
                set {
                    this.stimulusMask = value;
                }
            }

            public string Mask {
                get {
					return this.mask;
				}
                set {
                    this.mask = value;
                }
            }

            public string PctNoise {
                get {
					return this.pctNoise;
				}
                set {
                    this.pctNoise = value;
                }
            }

            public string StimulusNoise {
                get {
					return this.stimulusNoise;
				}
                set {
                    this.stimulusNoise = value;
                }
            }

            public string Noise {
                get {
					return this.noise;
				}
                set {
                    this.noise = value;
                }
            }

            public Ear ear {
                get {
					return this.earSide;
				}
                set {
                    this.earSide = value;
                }
            }
        }

        /// <summary>
        /// The six rows of the table. Refresh passes them in the order L, R, Binaural, SF, SF_A,
        /// SF_A2, and that position is also the index into TableGrid.RowNames.
        /// </summary>
        public class WordRecognitionData {

            private WordRecognitionDataRow left;

            private WordRecognitionDataRow right;

            private WordRecognitionDataRow binaural;

            private WordRecognitionDataRow soundField;

            private WordRecognitionDataRow soundFieldAided;

            private WordRecognitionDataRow soundFieldAided2;

            public WordRecognitionDataRow L {
                get {
					return this.left;
				}
                set {
                    this.left = value;
                }
            }

            public WordRecognitionDataRow R {
                get {
					return this.right;
				}
                set {
                    this.right = value;
                }
            }

            public WordRecognitionDataRow Binaural {
                get {
					return this.binaural;
				}
                set {
                    this.binaural = value;
                }
            }

            public WordRecognitionDataRow SF {
                get {
					return this.soundField;
				}
                set {
                    this.soundField = value;
                }
            }

            public WordRecognitionDataRow SF_A {
                get {
					return this.soundFieldAided;
				}
                set {
                    this.soundFieldAided = value;
                }
            }

            public WordRecognitionDataRow SF_A2 {
                get {
					return this.soundFieldAided2;
				}
                set {
                    this.soundFieldAided2 = value;
                }
            }
        }

		/// <summary>
		/// Selects which input array GetDataDL and GetDataDLex take the level from.
		/// </summary>
		private enum gField {
			Intensity1,
			Intensity2,
			Score,
			Words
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
		/// Printed word-recognition data (SpeechTableData.Parse), shown over the session's values.
		/// </summary>
		public void SetWordRecognitionDataSource(string data) {
			_wordRecognitionData = data;
			Refresh();
		}

		/// <summary>
		/// The test in use, shown above the table.
		/// </summary>
		public void SetWordRecognitionCategory(string category) {
			_category = category;
			Refresh();
		}

		/// <summary>
		/// Sets black grid lines whatever colorMode is, then redraws.
		/// </summary>
		public void MakePrintTheme(OutputColor colorMode) {
			GridLineBrush = Brushes.Black;
			Refresh();
		}
		
		/// <summary>
		/// Any change, null included, redraws the table.
		/// </summary>
		public static void OnAudiogramChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			((WordRecognitionTable)obj).Refresh();
		}
		
		/// <summary>
		/// Reads the session only when AudiogramAction holds a TAudioSession200 or a format 200
		/// blob. For any other value, audiogram becomes null.
		/// </summary>
		public void ParseAudiogramData() {
			this.audiogram = SessionAPI200.GetSession(this.AudiogramAction);
		}
		
		/// <summary>
		/// Rebuilds every row of _data from the current session and the printed data; a cell with
		/// no value shows "--".
		/// </summary>
		private void Refresh() {
			this.ParseAudiogramData();
			// Clearing first keeps values from an earlier session or data string from surviving
			// when the new source lacks them.
			ClearWordRecognitionDataRow(_data.L);
			ClearWordRecognitionDataRow(_data.R);
			ClearWordRecognitionDataRow(_data.Binaural);
			ClearWordRecognitionDataRow(_data.SF);
			ClearWordRecognitionDataRow(_data.SF_A);
			ClearWordRecognitionDataRow(_data.SF_A2);
			if (this.audiogram != null) {
				TAudioSession200 session = this.audiogram;
				// Uses LanguageCode directly and always requests the high-frequency and 130 dB
				// options, whatever the legend control's flags are.
				SpeechTableData.Apply(_data, SpeechTableData.FromCurves(SessionAPI200.Audiogram_GetSessionAudiogramCurves(ref session, _LanguageCode, 16, true, true), true));
			}
			// Applied after the session values, so any cell the printed data sets replaces them;
			// this also runs when there is no session.
			SpeechTableData.Apply(_data, SpeechTableData.Parse(_wordRecognitionData));
			// Seven headers and seven cells per row: the row name from TableGrid.RowNames by
			// position, then the six values in header order.
			TableGrid.Fill(WordRecognitionTableGrid, _category, new[] { "", "%", "Stimulus", "Mask", "% noise", "Stimulus noise", "Noise" },
				new[] { _data.L, _data.R, _data.Binaural, _data.SF, _data.SF_A, _data.SF_A2 }.Select((r, i) => new[] { TableGrid.RowNames[i], r.PctMask, r.StimulusMask, r.Mask, r.PctNoise, r.StimulusNoise, r.Noise }).ToList(), GridLineBrush, GridLineThickness);
		}
		
		/// <summary>
		/// Resets all six cells to "--" and leaves the ear unchanged.
		/// </summary>
		private static void ClearWordRecognitionDataRow(WordRecognitionDataRow dr) {
			dr.PctMask = "--";
			dr.StimulusMask = "--";
			dr.Mask = "--";
			dr.PctNoise = "--";
			dr.StimulusNoise = "--";
			dr.Noise = "--";
		}
		
		/// <summary>
		/// Linear membership test: returns true when e equals any value in vals, and false for an
		/// empty array.
		/// </summary>
		private static bool IsValid(int e, int[] vals) {
			int[] array = vals;
			foreach (int num in array) {
				if (e == num)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Picks a raw level by field and formats it as level - 5 + 50. Only the array for the
		/// chosen field is read (auxp1 needs at least ten elements), but hicondition1 is always
		/// read and must be non-empty, or an index exception is thrown.
		/// </summary>
		private string GetDataDL(int[] st1, int[] st2, int[] so1, int[] auxp1, int[] hicondition1, gField field) {
			int level;
			switch (field)
			{
			// The intensity fields subtract 15 from the first element; st1[0] = 40 gives a level
			// of 25.
			case gField.Intensity1:
				level = st1[0] - 15;
				break;
			case gField.Intensity2:
				level = st2[0] - 15;
				break;
			// The last score is multiplied by 10; 7 gives 70.
			case gField.Score:
				level = so1[so1.Length - 1] * 10;
				break;
			case gField.Words:
			{
				// Seeds of 90 and 50 keep the maximum at 90 or more and the minimum at 50 or less,
				// so the level is always at least 90. Ten values of 70 give 90 - 0 = 90, and
				// values reaching 100 and 40 give 100 - (-10) = 110.
				int maxValue = 90;
				int minValue = 50;
				for (int i = 0; i < 10; i++) {
					int current = auxp1[i];
					if (current > maxValue)
						maxValue = current;
					if (current < minValue)
						minValue = current;
				}
				level = maxValue - (minValue - 50);
				break;
			}
			// Any other field value is handled the same way as Words.
			default:
			{
				int maxValue = 90;
				int minValue = 50;
				for (int i = 0; i < 10; i++) {
					int current = auxp1[i];
					if (current > maxValue)
						maxValue = current;
					if (current < minValue)
						minValue = current;
				}
				level = maxValue - (minValue - 50);
				break;
			}
			}
			// The last hicondition1 value; it matters only for levels at or below zero.
			int limit = hicondition1[hicondition1.Length - 1];
			// For level - 5 of zero or more, this equals level - 5, so level 25 gives 20 and the
			// text "70". For negative values, floor rounds down while % keeps the sign: level -8
			// gives -13, then -20 + -3 = -23, and the text "27".
			int adjusted = Convert.ToInt32(Math.Floor((double)((float)(level - 5) / 10f))) * 10 + (level - 5) % 10;
			string text = Int2String(adjusted + 50);
			// The "*" prefix is added only when level is at most zero and level - 5 is at most
			// limit. Level 0 with limit -3 gives -5 ≤ -3; adjusted becomes -10 + -5 = -15, and the
			// text is "*35".
			if (level <= 0) {
				int lowered = level - 5;
				if (lowered <= limit)
					text = "*" + text;
			}
			return text;
		}
		
		/// <summary>
		/// Uses the same level selection as GetDataDL. Positive levels are shifted down by 50, and
		/// levels of zero or less print level - 5, with a "*" suffix instead of a prefix.
		/// </summary>
		private string GetDataDLex(int[] st1, int[] st2, int[] so1, int[] auxp1, int[] hicondition1, gField field) {
			int level;
			switch (field)
			{
			case gField.Intensity1:
				level = st1[0] - 15;
				break;
			case gField.Intensity2:
				level = st2[0] - 15;
				break;
			case gField.Score:
				level = so1[so1.Length - 1] * 10;
				break;
			case gField.Words:
			{
				int maxValue = 90;
				int minValue = 50;
				for (int i = 0; i < 10; i++) {
					int current = auxp1[i];
					if (current > maxValue)
						maxValue = current;
					if (current < minValue)
						minValue = current;
				}
				level = maxValue - (minValue - 50);
				break;
			}
			default:
			{
				int maxValue = 90;
				int minValue = 50;
				for (int i = 0; i < 10; i++) {
					int current = auxp1[i];
					if (current > maxValue)
						maxValue = current;
					if (current < minValue)
						minValue = current;
				}
				level = maxValue - (minValue - 50);
				break;
			}
			}
			int limit = hicondition1[hicondition1.Length - 1];
			string result;
			if (level > 0) {
				// The division here is integer, so floor changes nothing. Level 25 gives 2*10 + 0
				// = 20 and the text "-30"; level 3 gives 0*10 + -2 = -2 and the text "-52".
				int adjusted = Convert.ToInt32(Math.Floor((double)((level - 5) / 10))) * 10 + (level - 5) % 10;
				result = Int2String(adjusted - 50);
			}
			else {
				// Level -10 gives -15. With limit -12 it prints "-15*", and with limit -20 it
				// prints just "-15".
				int lowered = level - 5;
				if (lowered <= limit)
					result = Int2String(lowered) + "*";
				else
					result = Int2String(lowered);
			}
			return result;
		}
		
		/// <summary>
		/// Base-10 conversion; negative values keep their minus sign.
		/// </summary>
		private static string Int2String(int v) {
			return Convert.ToString(v, 10);
		}
	}
}
