using System.Collections;
using System.Linq;
using System.Windows;
using Audiogram200;
using AudiogramChartControl;
using Xunit;

namespace AudiogramChartControl.Tests
{
    /// <summary>
    /// The non-WPF logic under the charts, tables and legends: a format 200 blob (014) read into
    /// curves, plotted, listed in the legend and put into the speech tables.
    /// </summary>
    public class ChartDataTests
    {
        /// <summary>
        /// A session whose every slot is unused (a new session holds filler values).
        /// </summary>
        static TAudioSession200 EmptySession()
        {
            TAudioSession200 s = new TAudioSession200();
            foreach (IEnumerable slots in typeof(TAudioSession200).GetFields().Select(f => f.GetValue(s)).OfType<IEnumerable>())
                foreach (object slot in slots)
                    ((TMeasCond)slot.GetType().GetField("MeasCond").GetValue(slot)).SignalOutput1 = TSignalOutput.so_NoSignalOutput;
            return s;
        }

        static void Tone(TTonePoint[] curve, params short[] freqDbMasking)
        {
            for (int i = 0; i < curve.Length; i++)
            {
                curve[i].Freq1 = i * 3 < freqDbMasking.Length ? freqDbMasking[i * 3] : constants.UndefInt;
                curve[i].Intensity1 = i * 3 < freqDbMasking.Length ? freqDbMasking[i * 3 + 1] : constants.UndefInt;
                curve[i].Intensity2 = i * 3 < freqDbMasking.Length ? freqDbMasking[i * 3 + 2] : constants.UndefInt;
            }
        }

        static void Speech(TSpeechPoint[] curve, params short[] levelScoreMasking)
        {
            for (int i = 0; i < curve.Length; i++)
            {
                curve[i].Intensity1 = i * 3 < levelScoreMasking.Length ? levelScoreMasking[i * 3] : constants.UndefInt;
                curve[i].ScorePct = i * 3 < levelScoreMasking.Length ? levelScoreMasking[i * 3 + 1] : constants.UndefInt;
                curve[i].Intensity2 = i * 3 < levelScoreMasking.Length ? levelScoreMasking[i * 3 + 2] : constants.UndefInt;
            }
        }

        [Fact]
        public void BlobBecomesPlottedToneCurvesAndLegend()
        {
            TAudioSession200 s = EmptySession();
            s.ToneTHRAudiogram[0].MeasCond.SignalOutput1 = TSignalOutput.so_ACR;
            Tone(s.ToneTHRAudiogram[0].Curve, 1000, 30, constants.UndefInt, 2000, 40, constants.UndefInt, 16000, 70, constants.UndefInt);
            s.ToneTHRAudiogram[1].MeasCond.SignalOutput1 = TSignalOutput.so_BCL;
            Tone(s.ToneTHRAudiogram[1].Curve, 500, 20, 50);
            s.ToneTHRAudiogram[1].Curve[0].Status = TPointStatus.ps_NoResponse;

            TAudioSession200 read = SessionAPI200.GetSession(ParseAudiogramActionData200.EncodeData(s));
            AudiogramCurves curves = SessionAPI200.Audiogram_GetSessionAudiogramCurves(ref read, 1033, 16, false, false);
            // 125 Hz .. 8000 Hz over 700 px: 1000 Hz is three of six octaves; -10 .. 120 dB over 130 px.
            TCanvas200 plot = curves.Canvas.ScalePlot(700, 130);

            Assert.Equal(2, plot.Curves.Count);
            AudiogramCurve ac = plot.Curves[0], bc = plot.Curves[1];
            Assert.Equal(TestType.AC_Right_Response, ac.TestType);
            Assert.Equal(new[] { new Point(350, 40), new Point(System.Math.Round(700 * 4 / 6.0, 6), 50) }, ac.Points.Select(p => plot.Plot(ac, p)).Select(p => new Point(System.Math.Round(p.X, 6), p.Y)));
            Assert.Equal(TestType.BC_Left_Masked_Noresponse, bc.TestType);
            Assert.Equal(50, bc.Points.Single().Masking);
            Assert.Equal("O", TCanvas200.MarkerText(ac));
            Assert.Equal("]", TCanvas200.MarkerText(bc));

            TCanvasLegendList200 legend = plot.GetCanvasLegendList(8, 9.6);
            Assert.Equal(new[] { "AC Response", "BC Masked Noresponse" }, legend.CanvasLegends.Select(l => l.Text));
            Assert.Equal("CompactLegend_BC_LEFT_MASKED_NORESPONSE.xaml", plot.GetCompactLegendFileName(EarType.Left, SoundFieldType.None, TransducerTypeSideType.BC, MaskingType.Masked, bc.TestType));
        }

        [Fact]
        public void SpeechCurvesFillTheTablesByRow()
        {
            TAudioSession200 s = EmptySession();
            s.SpeechDLAudiogram[0].MeasCond.SignalOutput1 = TSignalOutput.so_ACL;
            Speech(s.SpeechDLAudiogram[0].Curve, 40, 60, constants.UndefInt, 60, 92, 45, 80, 88, 45);
            s.SpeechDLAudiogram[1].MeasCond.SignalOutput1 = TSignalOutput.so_ACL;
            s.SpeechDLAudiogram[1].MeasCond.SignalOutput2 = TSignalOutput.so_ACL;
            Speech(s.SpeechDLAudiogram[1].Curve, 65, 70, 60);
            s.SpeechSRTAudiogram[0].MeasCond.SignalOutput1 = TSignalOutput.so_FFBin;
            s.SpeechSRTAudiogram[0].MeasCond.Condition1 = THICondition.hc_Aided1;
            Speech(s.SpeechSRTAudiogram[0].Curve, 30, constants.UndefInt, constants.UndefInt);
            AudiogramCurves curves = SessionAPI200.Audiogram_GetSessionAudiogramCurves(ref s, 1033, 16, true, true);

            var wr = SpeechTableData.FromCurves(curves, true);
            Assert.Equal(new[] { "92", "60", "45", "70", "65", "60" }, new[] { "PctMask", "StimulusMask", "Mask", "PctNoise", "StimulusNoise", "Noise" }.Select(c => wr["L"][c]));
            var levels = SpeechTableData.FromCurves(curves, false);
            Assert.Equal(new[] { "SF_A" }, levels.Keys);
            Assert.Equal("30", levels["SF_A"]["SRT"]);
            Assert.False(levels["SF_A"].ContainsKey("Mask"));

            AudiogramSpeechMeassurements left = new AudiogramSpeechMeassurements(Ear.Left).Read(curves);
            Assert.Equal(2, left.Curves.Count);
            Assert.Equal(TestType.Speech_Left_DL_DV_Masked_Response, left.Curves[0].TestType);
            Assert.Empty(new AudiogramSpeechMeassurements(Ear.Right).Read(curves).Curves);
        }

        [Fact]
        public void PrintedSpeechDataNamesTestsAndCells()
        {
            var rows = SpeechTableData.Parse("L.SRT=35; R.UCL=100\nbad;SF_A2.PctMask=88");
            Assert.Equal("35", rows["L"]["SRT"]);
            Assert.Equal("100", rows["R"]["UCL"]);
            Assert.Equal("88", rows["SF_A2"]["PctMask"]);
            Assert.Equal(3, rows.Count);

            var legends = TCanvasLegend200.Parse("Speech_Right_DL_DV_Response, Freiburg; 35", MaskingType.Masked);
            Assert.Equal(new[] { "Speech DL DV Response", "Freiburg", "35" }, legends.Select(l => l.Text));
            Assert.Equal(EarType.Right, legends[0].EarType);
            Assert.Equal(TestType.Speech_Right_DL_DV_Response, legends[0].TestType);
            Assert.Equal(MaskingType.Masked, legends[1].MaskingType);
        }
    }
}
