/*
 * Fills a speech audiometry table into the SpeechTableGrid element, with one row each for L, R,
 * Binaural, SF, SF_A and SF_A2 and columns SRT, Mask, MCL and UCL. Setting AudiogramAction stores
 * the new object, drops the cached session and calls Refresh; SetAudioLevels and MakePrintTheme
 * also end in Refresh. Refresh resets every cell to "-", reads the session once through
 * SessionAPI200 and applies its curves, then lays the parsed level string over them, and finally
 * rebuilds the grid with TableGrid.Fill. The six row objects in _data are created once in the
 * constructor and reused by every Refresh. Any exception while reading empties the grid instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Audiogram200;

namespace AudiogramChartControl {
    public partial class SpeechAudioTable {
        int _RegionCode;
        /// <summary>
        /// SResAudiometry_Type_Code_CID
        /// </summary>
        public int RegionCode    {
            get { return _RegionCode; }
            set { _RegionCode = value; }
        }

        int _LanguageCode;
        /// <summary>
        /// SResAudiometry_Language_CID
        /// </summary>
        public int LanguageCode {
            get { return _LanguageCode; }
            set { _LanguageCode = value; }
        }

        /// <summary>
        /// Defaults to light gray; the value is only read when Refresh fills the grid, so a change
        /// shows after the next Refresh.
        /// </summary>
        public static DependencyProperty GridLineBrushProperty = DependencyProperty.Register("GridLineBrush", typeof(Brush), typeof(SpeechAudioTable), new PropertyMetadata(Brushes.LightGray));
        public Brush GridLineBrush   {
            get { return (Brush)GetValue(GridLineBrushProperty); }
            set { SetValue(GridLineBrushProperty, value); }
        }

        readonly Binding gridlinebrush;
        /// <summary>
        /// Line thickness passed to TableGrid.Fill, default 1.
        /// </summary>
        public static DependencyProperty GridLineThicknessProperty = DependencyProperty.Register("GridLineThickness", typeof(double), typeof(SpeechAudioTable), new PropertyMetadata(1D));
        public double GridLineThickness {
            get { return (double)GetValue(GridLineThicknessProperty); }
            set { SetValue(GridLineThicknessProperty, value); }
        }

        readonly Binding gridlinethickness;

        internal object _AudiogramData;
        public static DependencyProperty AudiogramActionProperty = DependencyProperty.Register("AudiogramAction", typeof(object), typeof(SpeechAudioTable),
                                                                                               new FrameworkPropertyMetadata(null,
                                                                                                                             FrameworkPropertyMetadataOptions.AffectsRender,
                                                                                                                             OnAudiogramChanged));
        public object AudiogramAction {
            get { return GetValue(AudiogramActionProperty); }
            set { SetValue(AudiogramActionProperty, value); }
        }

        /// <summary>
        /// Nulls the cached session so that Refresh fetches it again from the new object rather
        /// than reusing the previous one.
        /// </summary>
        public static void OnAudiogramChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            SpeechAudioTable table = (SpeechAudioTable)obj;
            table._AudiogramData = args.NewValue;
            table.audiogram = null;
            table.ParseAudiogramData();
        }

        public SpeechAudioData _data;
        /// <summary>
        /// L, R and Binaural are tagged with their ear; the three SF rows keep the default Ear
        /// value.
        /// </summary>
        public SpeechAudioTable() {
            // Required to initialize variables
            InitializeComponent();
            _data = new SpeechAudioData {
                L = new SpeechAudioDataRow { ear = Ear.Left }, R = new SpeechAudioDataRow { ear = Ear.Right }, Binaural = new SpeechAudioDataRow { ear = Ear.Binural },
                SF = new SpeechAudioDataRow(), SF_A = new SpeechAudioDataRow(), SF_A2 = new SpeechAudioDataRow()
            };
        }

        private Exception convertException;
        TAudioSession200 audiogram;
        string _audioLevels;

        /// <summary>
        /// Printed level data (SpeechTableData.Parse), shown over the session's values.
        /// </summary>
        public void SetAudioLevels(string levelData) {
            // The string is kept and re-applied on every Refresh, so it survives later
            // AudiogramAction changes.
            _audioLevels = levelData;
            Refresh();
        }

        /// <summary>
        /// Only the brush changes here; Refresh is needed because the brush is read when the grid
        /// is rebuilt.
        /// </summary>
        public void MakePrintTheme(OutputColor colorMode) {
            GridLineBrush = Brushes.Black;
            Refresh();
        }
        public void ParseAudiogramData() {
            Refresh();
        }

        /// <summary>
        /// Resetting first keeps values from an earlier session or level string out of the new
        /// table.
        /// </summary>
        void Refresh() {
            // clear
            ClearSpeechAudioDataRow(_data.L);
            ClearSpeechAudioDataRow(_data.R);
            ClearSpeechAudioDataRow(_data.Binaural);
            ClearSpeechAudioDataRow(_data.SF);
            ClearSpeechAudioDataRow(_data.SF_A);
            ClearSpeechAudioDataRow(_data.SF_A2);

            try {
                if(_AudiogramData != null) {
                    if(convertException == null) {
                        // The session is read once and cached until AudiogramAction changes.
                        if(audiogram == null) {
                            // If this returns null, audiogram stays null and the next Refresh
                            // tries the fetch again.
                            audiogram = SessionAPI200.GetSession(_AudiogramData);
                            if(audiogram == null) {
                                // Any other object type lands in the catch below.
                                throw new InvalidCastException();
                            }
                        }

                        TAudioSession200 s = audiogram;
                        // The session is passed by ref, so a local is used and any reassignment by
                        // the callee lands on s, not on the cached field.
                        SpeechTableData.Apply(_data, SpeechTableData.FromCurves(SessionAPI200.Audiogram_GetSessionAudiogramCurves(ref s, _LanguageCode, 16, true, true), false));
                    }
                }
                // Runs after the session values, so parsed levels override them; with no
                // AudiogramAction set, only these levels fill the table.
                SpeechTableData.Apply(_data, SpeechTableData.Parse(_audioLevels));
            }
            catch {
                // any exception and the speech grid doesn't display
                SpeechTableGrid.Children.Clear();
                return;
            }
            // Rows are named by index from TableGrid.RowNames, so its order must match L, R,
            // Binaural, SF, SF_A, SF_A2; the first header cell is blank to sit above the name
            // column.
            TableGrid.Fill(SpeechTableGrid, null, new[] { "", "SRT", "Mask", "MCL", "UCL" },
                new[] { _data.L, _data.R, _data.Binaural, _data.SF, _data.SF_A, _data.SF_A2 }.Select((r, i) => new[] { TableGrid.RowNames[i], r.SRT, r.Mask, r.MCL, r.UCL }).ToList(), GridLineBrush, GridLineThickness);
        }

        static void ClearSpeechAudioDataRow(SpeechAudioDataRow dr) {
            // "-" is what a cell shows when neither the session nor the level string supplies a
            // value.
            dr.SRT = "-";
            dr.Mask = "-";
            dr.MCL = "-";
            dr.UCL = "-";
        }

        /// <summary>
        /// Linear scan returning true when e equals any entry; an empty array gives false.
        /// </summary>
        static bool IsValid(int e, int[] vals) {
            for(int i = 0; i < vals.Length; i++) {
                int v = vals[i];
                if(v == e) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Formats with at least two digits, then shortens: 150 gives "150", which ends in "50" and
        /// becomes "15"; 100 gives "100", which becomes "10"; 5 gives "05", which is unchanged.
        /// </summary>
        static string Intensity2String(int v) {
            string s = String.Format("{0:D2}", v);
            if(s.EndsWith("50")) {
                s = s.Replace("50", "5");
            }
            else {
                s = s.Replace("00", "0");
            }

            return s;
        }

        /// <summary>
        /// Windows locale identifiers; Refresh passes LanguageCode to the curve lookup without
        /// checking it against this list.
        /// </summary>
        public static List<int> SupportedLCIDs = new List<int> {
            1030, // Danish
            4105, // English - Canada
            1046, // Portuguese - Brazil
            1045, // Polish
            2070, // Portuguese
            1053, // Swedish
            1033, // (English) - United States
        };

        /// <summary>
        /// One table row: four cell texts and the ear it belongs to.
        /// </summary>
        public class SpeechAudioDataRow {
            string _SRT;
            string _Mask;
            string _MCL;
            string _UCL;
            Ear _ear;

            public string SRT {
                get { return _SRT; }
                set { _SRT = value; }
            }

            public string Mask {
                get { return _Mask; }
                set { _Mask = value; }
            }

            public string MCL {
                get { return _MCL; }
                set { _MCL = value; }
            }

            public string UCL {
                get { return _UCL; }
                set { _UCL = value; }
            }

            public Ear ear {
                get { return _ear; }
                set { _ear = value; }
            }
        }

        /// <summary>
        /// Holds the six rows in the order Refresh lists them in the grid.
        /// </summary>
        public class SpeechAudioData {
            SpeechAudioDataRow _L;
            SpeechAudioDataRow _R;
            SpeechAudioDataRow _Binaural;
            SpeechAudioDataRow _SF;
            SpeechAudioDataRow _SF_A;
            SpeechAudioDataRow _SF_A2;

            public SpeechAudioDataRow L {
                get { return _L; }
                set { _L = value; }
            }

            public SpeechAudioDataRow R {
                get { return _R; }
                set { _R = value; }
            }

            public SpeechAudioDataRow Binaural {
                get { return _Binaural; }
                set { _Binaural = value; }
            }

            public SpeechAudioDataRow SF {
                get { return _SF; }
                set { _SF = value; }
            }

            public SpeechAudioDataRow SF_A {
                get { return _SF_A; }
                set { _SF_A = value; }
            }

            public SpeechAudioDataRow SF_A2 {
                get { return _SF_A2; }
                set { _SF_A2 = value; }
            }
        }
    }
}
