using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Audiogram200;

namespace AudiogramChartControl
{
    public enum EarType { None, Left, Right, Binaural }

    public enum SoundFieldType { None, SoundField }

    public enum TransducerTypeSideType { None, AC, BC, IP }

    public enum MaskingType { None, Masked }

    /// <summary>
    /// One value of a curve: X is the frequency in Hz (tone) or the speech level in dB HL (speech), Y
    /// the hearing level in dB HL (tone) or the score in percent (speech); Masking is NaN when none.
    /// </summary>
    public struct AudiogramPoint
    {
        public double X;
        public double Y;
        public double Masking;
        public bool NoResponse;
    }

    /// <summary>
    /// One measured curve of a format 200 session: what was measured, on which ear and how, and its
    /// points in the order stored. Kind is THR, MCL or UCL for tone curves, DL_DV, SRT, MCL or UCL for
    /// speech curves.
    /// </summary>
    public class AudiogramCurve
    {
        public string Kind;
        public bool Speech;
        public EarType Ear;
        public SoundFieldType SoundField;
        public TransducerTypeSideType TransducerTypeSide;
        public MaskingType MaskingType;
        public TestType TestType;
        public THICondition Condition;
        /// <summary>
        /// The second signal (masking noise) goes to the measured ear itself: speech in noise.
        /// </summary>
        public bool InNoise;
        public List<AudiogramPoint> Points = new List<AudiogramPoint>();
    }

    public class AudiogramCurves
    {
        public TCanvas200 Canvas;
        public int LanguageCode;
    }

    /// <summary>
    /// Reads the curves of a format 200 session (014 Audiogram200) for the charts, tables and
    /// legends.
    /// </summary>
    public static class SessionAPI200
    {
        /// <summary>
        /// The session an AudiogramAction value stands for: the session itself or a format 200 blob;
        /// null for anything else.
        /// </summary>
        public static TAudioSession200 GetSession(object audiogramAction)
        {
            byte[] blob = audiogramAction as byte[];
            return blob != null ? ParseAudiogramActionData200.ParseData(blob) : audiogramAction as TAudioSession200;
        }

        /// <summary>
        /// Every curve with at least one defined point. Tone points above 8000 Hz count only with
        /// useHighFreq; the canvas's level axis ends at 130 dB with use130dB, else at 120 dB.
        /// </summary>
        public static AudiogramCurves Audiogram_GetSessionAudiogramCurves(ref TAudioSession200 session, int languageCode, int symbolSize, bool useHighFreq, bool use130dB)
        {
            List<AudiogramCurve> curves = new List<AudiogramCurve>();
            foreach (TToneTHRAudiogram a in session.ToneTHRAudiogram ?? new TToneTHRAudiogram[0])
                AddTone(curves, "THR", a.MeasCond, a.Curve, useHighFreq);
            foreach (TToneMCLAudiogram a in session.ToneMCLAudiogram ?? new TToneMCLAudiogram[0])
                AddTone(curves, "MCL", a.MeasCond, a.Curve, useHighFreq);
            foreach (TToneUCLAudiogram a in session.ToneUCLAudiogram ?? new TToneUCLAudiogram[0])
                AddTone(curves, "UCL", a.MeasCond, a.Curve, useHighFreq);
            foreach (TSpeechDLAudiogram a in session.SpeechDLAudiogram ?? new TSpeechDLAudiogram[0])
                AddSpeech(curves, "DL_DV", a.MeasCond, a.Curve);
            foreach (TSpeechSRTAudiogram a in session.SpeechSRTAudiogram ?? new TSpeechSRTAudiogram[0])
                AddSpeech(curves, "SRT", a.MeasCond, a.Curve);
            foreach (TSpeechMCLAudiogram a in session.SpeechMCLAudiogram ?? new TSpeechMCLAudiogram[0])
                AddSpeech(curves, "MCL", a.MeasCond, a.Curve);
            foreach (TSpeechUCLAudiogram a in session.SpeechUCLAudiogram ?? new TSpeechUCLAudiogram[0])
                AddSpeech(curves, "UCL", a.MeasCond, a.Curve);
            return new AudiogramCurves { LanguageCode = languageCode, Canvas = new TCanvas200(curves, useHighFreq ? 16000 : 8000, use130dB ? 130 : 120, symbolSize) };
        }

        static void AddTone(List<AudiogramCurve> curves, string kind, TMeasCond mc, TTonePoint[] points, bool useHighFreq)
        {
            AudiogramCurve c = NewCurve(kind, false, mc);
            if (c == null || points == null)
                return;
            foreach (TTonePoint p in points)
                if (p.Freq1 > 0 && p.Intensity1 != constants.UndefInt && (useHighFreq || p.Freq1 <= 8000))
                    c.Points.Add(new AudiogramPoint { X = p.Freq1, Y = p.Intensity1, Masking = p.Intensity2 == constants.UndefInt ? double.NaN : p.Intensity2, NoResponse = p.Status == TPointStatus.ps_NoResponse });
            Finish(curves, c);
        }

        static void AddSpeech(List<AudiogramCurve> curves, string kind, TMeasCond mc, TSpeechPoint[] points)
        {
            AudiogramCurve c = NewCurve(kind, true, mc);
            if (c == null || points == null)
                return;
            // SRT, MCL and UCL are levels; a score is stored for word recognition (DL) only.
            foreach (TSpeechPoint p in points)
                if (p.Intensity1 != constants.UndefInt && (kind != "DL_DV" || p.ScorePct != constants.UndefInt))
                    c.Points.Add(new AudiogramPoint { X = p.Intensity1, Y = p.ScorePct == constants.UndefInt ? 0 : p.ScorePct, Masking = p.Intensity2 == constants.UndefInt ? double.NaN : p.Intensity2 });
            Finish(curves, c);
        }

        /// <summary>
        /// Null for a curve with no output (an unused slot).
        /// </summary>
        static AudiogramCurve NewCurve(string kind, bool speech, TMeasCond mc)
        {
            string output = mc.SignalOutput1.ToString();
            if (mc.SignalOutput1 < TSignalOutput.so_ACL || mc.SignalOutput1 > TSignalOutput.so_IPBin)
                return null;
            AudiogramCurve c = new AudiogramCurve { Kind = kind, Speech = speech, Condition = mc.Condition1, InNoise = mc.SignalOutput2 == mc.SignalOutput1 };
            c.Ear = output.EndsWith("Bin") ? EarType.Binaural : output.EndsWith("L") ? EarType.Left : EarType.Right;
            if (output.StartsWith("so_FF"))
                c.SoundField = SoundFieldType.SoundField;
            else
                c.TransducerTypeSide = (TransducerTypeSideType)Enum.Parse(typeof(TransducerTypeSideType), output.Substring(3, 2));
            return c;
        }

        /// <summary>
        /// Names the test by 003's TestType: AC_Right_Masked_Response, UCL_Left_Noresponse,
        /// Speech_Left_SRT_Response, ...; None where TestType has no such member (sound field,
        /// binaural, tone MCL).
        /// </summary>
        static void Finish(List<AudiogramCurve> curves, AudiogramCurve c)
        {
            if (c.Points.Count == 0)
                return;
            if (c.Points.Any(p => !double.IsNaN(p.Masking)))
                c.MaskingType = MaskingType.Masked;
            string ear = c.Ear == EarType.Left ? "Left" : "Right";
            string response = c.Points.All(p => p.NoResponse) ? "Noresponse" : "Response";
            string name = c.Speech ? "Speech_" + ear + "_" + c.Kind : (c.Kind == "THR" ? c.TransducerTypeSide.ToString() : c.Kind) + "_" + ear;
            TestType tt;
            if (c.Ear != EarType.Binaural && c.SoundField == SoundFieldType.None
                && (Enum.TryParse(name + (c.MaskingType == MaskingType.Masked ? "_Masked_" : "_") + response, out tt) || Enum.TryParse(name + "_" + response, out tt)))
                c.TestType = tt;
            curves.Add(c);
        }
    }

    /// <summary>
    /// The curves laid out on a plot of Width x Height: tone curves over frequency (log scale, 125 Hz
    /// to MaxFrequency) and hearing level (-10 dB at the top to MaxdB at the bottom), speech curves
    /// over level (0 to MaxdB) and score (100 % at the top). Legends holds entries that stand for no
    /// curve (test names of printed speech data).
    /// </summary>
    public class TCanvas200
    {
        public const int MinFrequency = 125;
        public const int MindB = -10;
        public readonly List<AudiogramCurve> Curves;
        public readonly List<TCanvasLegend200> Legends;
        public readonly int MaxFrequency;
        public readonly int MaxdB;
        public readonly int SymbolSize;
        public double Width = 1;
        public double Height = 1;

        public TCanvas200() : this(new List<AudiogramCurve>(), 8000, 120, 16)
        {
        }

        public TCanvas200(List<AudiogramCurve> curves, int maxFrequency, int maxdB, int symbolSize)
        {
            Curves = curves;
            Legends = new List<TCanvasLegend200>();
            MaxFrequency = maxFrequency;
            MaxdB = maxdB;
            SymbolSize = symbolSize;
        }

        TCanvas200(TCanvas200 source) : this(source.Curves, source.MaxFrequency, source.MaxdB, source.SymbolSize)
        {
            Legends = source.Legends;
        }

        /// <summary>
        /// The same curves on a plot of the given size; the values are kept, so scaling again starts
        /// from them.
        /// </summary>
        public TCanvas200 ScalePlot(double width, double height)
        {
            return new TCanvas200(this) { Width = width, Height = height };
        }

        /// <summary>
        /// The octave frequencies of the tone axis.
        /// </summary>
        public IEnumerable<int> Frequencies
        {
            get
            {
                for (int f = MinFrequency; f <= MaxFrequency; f *= 2)
                    yield return f;
            }
        }

        public double ToneX(double frequency)
        {
            return Math.Log(frequency / MinFrequency) / Math.Log((double)MaxFrequency / MinFrequency) * Width;
        }

        public double ToneY(double dB)
        {
            return (dB - MindB) / (MaxdB - MindB) * Height;
        }

        public Point Plot(AudiogramCurve curve, AudiogramPoint p)
        {
            return curve.Speech ? new Point(p.X / MaxdB * Width, (100 - p.Y) / 100 * Height) : new Point(ToneX(p.X), ToneY(p.Y));
        }

        /// <summary>
        /// One entry per kind of curve drawn (ear, transducer, masking, test), in the order of the
        /// curves, then the entries of Legends.
        /// </summary>
        public TCanvasLegendList200 GetCanvasLegendList(double fontSize, double lineHeight)
        {
            TCanvasLegendList200 list = new TCanvasLegendList200 { FontSize = fontSize, LineHeight = lineHeight };
            foreach (AudiogramCurve c in Curves)
            {
                TCanvasLegend200 l = new TCanvasLegend200 { EarType = c.Ear, SoundField = c.SoundField, TransducerTypeSide = c.TransducerTypeSide, MaskingType = c.MaskingType, TestType = c.TestType, Text = TCanvasLegend200.GetText(c) };
                if (!list.CanvasLegends.Any(x => x.EarType == l.EarType && x.Text == l.Text))
                    list.CanvasLegends.Add(l);
            }
            list.CanvasLegends.AddRange(Legends);
            return list;
        }

        /// <summary>
        /// The audiogram symbol of a test: O right and X left (masked: triangle and square), &lt; and
        /// &gt; for bone conduction (masked: [ and ]), U for UCL, M for MCL.
        /// </summary>
        public static string MarkerText(TestType testType, bool left)
        {
            string name = testType.ToString();
            bool masked = name.Contains("_Masked_");
            if (name.StartsWith("BC_"))
                return masked ? (left ? "]" : "[") : (left ? ">" : "<");
            if (name.Contains("UCL"))
                return "U";
            if (name.Contains("MCL"))
                return "M";
            return masked ? (left ? "\u25A1" : "\u25B3") : (left ? "X" : "O");
        }

        /// <summary>
        /// As MarkerText(TestType, bool); S for sound field, the kind's initial for a curve of no
        /// TestType other than a threshold.
        /// </summary>
        public static string MarkerText(AudiogramCurve c)
        {
            if (c.SoundField == SoundFieldType.SoundField)
                return "S";
            return c.TestType == TestType.None && c.Kind != "THR" ? c.Kind.Substring(0, 1) : MarkerText(c.TestType, c.Ear == EarType.Left);
        }

        /// <summary>
        /// The legend drawing of a test: CompactLegend_WORD_RECOGNITION.xaml for word recognition,
        /// else CompactLegend_ and the test's name (or transducer and ear where it has none).
        /// </summary>
        public string GetCompactLegendFileName(EarType earType, SoundFieldType soundField, TransducerTypeSideType transducerTypeSide, MaskingType maskingType, TestType testType)
        {
            string name = testType.ToString().Contains("_DL_DV_") ? "WORD_RECOGNITION"
                : testType != TestType.None ? testType.ToString().ToUpperInvariant()
                : (soundField == SoundFieldType.SoundField ? "FF" : transducerTypeSide.ToString()) + "_" + earType.ToString().ToUpperInvariant() + (maskingType == MaskingType.Masked ? "_MASKED" : "");
            return "CompactLegend_" + name + ".xaml";
        }
    }

    public class TCanvasLegendList200
    {
        public double FontSize;
        public double LineHeight;
        public List<TCanvasLegend200> CanvasLegends = new List<TCanvasLegend200>();
    }

    public class TCanvasLegend200
    {
        public EarType EarType;
        public SoundFieldType SoundField;
        public TransducerTypeSideType TransducerTypeSide;
        public MaskingType MaskingType;
        public TestType TestType;
        public string Text;

        /// <summary>
        /// The ear-neutral test name (TestTypeText) in words, e.g. "AC Masked Response"; for a curve
        /// without a TestType its transducer (FF for sound field), kind and masking.
        /// </summary>
        public static string GetText(AudiogramCurve c)
        {
            if (c.TestType != TestType.None)
                return TestTypeText(c.TestType);
            return ((c.SoundField == SoundFieldType.SoundField ? "FF" : c.TransducerTypeSide.ToString()) + (c.Speech ? " Speech " : " ") + c.Kind + (c.MaskingType == MaskingType.Masked ? " Masked" : "")).Replace('_', ' ');
        }

        static string TestTypeText(TestType testType)
        {
            TestTypeText text;
            string name = testType.ToString().Replace("_Left", "").Replace("_Right", "");
            return (Enum.TryParse(name, out text) ? text.ToString() : name).Replace('_', ' ');
        }

        /// <summary>
        /// The entries a printed list of tests stands for: items separated by ';', ',' or line
        /// breaks; an item that names a TestType (Speech_Right_DL_DV_Response, ...) gives that test's
        /// entry, with masking from its name or the given masking, any other item an entry of its
        /// own text.
        /// </summary>
        public static List<TCanvasLegend200> Parse(string tests, MaskingType masking)
        {
            List<TCanvasLegend200> list = new List<TCanvasLegend200>();
            foreach (string item in (tests ?? "").Split(new[] { ';', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                if (!Enum.GetNames(typeof(TestType)).Contains(item))
                {
                    list.Add(new TCanvasLegend200 { MaskingType = masking, Text = item });
                    continue;
                }
                TestType tt = (TestType)Enum.Parse(typeof(TestType), item);
                string name = item;
                list.Add(new TCanvasLegend200
                {
                    EarType = name.Contains("_Left_") ? EarType.Left : name.Contains("_Right_") ? EarType.Right : EarType.None,
                    MaskingType = name.Contains("_Masked_") ? MaskingType.Masked : masking,
                    TransducerTypeSide = name.StartsWith("BC_") ? TransducerTypeSideType.BC : name.StartsWith("IP_") ? TransducerTypeSideType.IP : TransducerTypeSideType.AC,
                    TestType = tt,
                    Text = TestTypeText(tt)
                });
            }
            return list;
        }
    }

    /// <summary>
    /// The speech curves of one ear (all of them for Binural), as the speech chart draws them.
    /// </summary>
    public class AudiogramSpeechMeassurements
    {
        public readonly Ear Ear;
        public List<AudiogramCurve> Curves = new List<AudiogramCurve>();

        public AudiogramSpeechMeassurements(Ear ear)
        {
            Ear = ear;
        }

        public AudiogramSpeechMeassurements Read(AudiogramCurves audiogram)
        {
            Curves = audiogram == null || audiogram.Canvas == null ? new List<AudiogramCurve>()
                : audiogram.Canvas.Curves.Where(c => c.Speech && (Ear == Ear.Binural || (int)c.Ear == (int)Ear)).ToList();
            return this;
        }
    }

    /// <summary>
    /// The values of the speech tables, by row (L, R, Binaural, SF, SF_A, SF_A2) and column (the
    /// property names of the tables' rows: SRT, Mask, MCL, UCL; PctMask, StimulusMask, Mask, PctNoise,
    /// StimulusNoise, Noise).
    /// </summary>
    public static class SpeechTableData
    {
        /// <summary>
        /// Printed table data: "Row.Column=value" items separated by ';' or line breaks, e.g.
        /// "L.SRT=35;R.PctMask=92".
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> Parse(string data)
        {
            Dictionary<string, Dictionary<string, string>> rows = new Dictionary<string, Dictionary<string, string>>();
            foreach (string item in (data ?? "").Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int dot = item.IndexOf('.'), eq = item.IndexOf('=');
                if (dot > 0 && eq > dot)
                    Set(rows, item.Substring(0, dot).Trim(), item.Substring(dot + 1, eq - dot - 1).Trim(), item.Substring(eq + 1).Trim());
            }
            return rows;
        }

        /// <summary>
        /// The table values of a session: for the word-recognition table the best score of each
        /// row with its level and masking level, in quiet (..Mask) and in noise (..Noise); for the
        /// speech table the level of the first SRT, MCL and UCL point (SRT with its masking level).
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> FromCurves(AudiogramCurves audiogram, bool wordRecognition)
        {
            Dictionary<string, Dictionary<string, string>> rows = new Dictionary<string, Dictionary<string, string>>();
            foreach (AudiogramCurve c in audiogram.Canvas.Curves.Where(c => c.Speech && (c.Kind == "DL_DV") == wordRecognition))
            {
                string row = RowName(c);
                AudiogramPoint p = c.Kind == "DL_DV" ? c.Points.OrderByDescending(x => x.Y).First() : c.Points[0];
                if (c.Kind == "DL_DV")
                {
                    Set(rows, row, c.InNoise ? "PctNoise" : "PctMask", Level(p.Y));
                    Set(rows, row, c.InNoise ? "StimulusNoise" : "StimulusMask", Level(p.X));
                    Set(rows, row, c.InNoise ? "Noise" : "Mask", Level(p.Masking));
                    continue;
                }
                Set(rows, row, c.Kind, Level(p.X));
                if (c.Kind == "SRT")
                    Set(rows, row, "Mask", Level(p.Masking));
            }
            return rows;
        }

        static string RowName(AudiogramCurve c)
        {
            if (c.SoundField == SoundFieldType.None)
                return c.Ear == EarType.Left ? "L" : c.Ear == EarType.Right ? "R" : "Binaural";
            return c.Condition == THICondition.hc_Aided1 ? "SF_A" : c.Condition == THICondition.hc_Aided2 ? "SF_A2" : "SF";
        }

        static string Level(double v)
        {
            return double.IsNaN(v) ? null : ((int)v).ToString();
        }

        /// <summary>
        /// The first value of a cell stands; a null value sets nothing.
        /// </summary>
        static void Set(Dictionary<string, Dictionary<string, string>> rows, string row, string column, string value)
        {
            Dictionary<string, string> cells;
            if (value == null)
                return;
            if (!rows.TryGetValue(row, out cells))
                rows[row] = cells = new Dictionary<string, string>();
            if (!cells.ContainsKey(column))
                cells[column] = value;
        }

        /// <summary>
        /// Writes the values into a table's data object: its row properties by row name, their string
        /// properties by column name; unknown names are passed over.
        /// </summary>
        public static void Apply(object data, Dictionary<string, Dictionary<string, string>> rows)
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> row in rows)
            {
                object r = data.GetType().GetProperty(row.Key)?.GetValue(data);
                foreach (KeyValuePair<string, string> cell in r == null ? new Dictionary<string, string>() : row.Value)
                {
                    System.Reflection.PropertyInfo pi = r.GetType().GetProperty(cell.Key);
                    if (pi != null && pi.PropertyType == typeof(string))
                        pi.SetValue(r, cell.Value);
                }
            }
        }
    }
}
