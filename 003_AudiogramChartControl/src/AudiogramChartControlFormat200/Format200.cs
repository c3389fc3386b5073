/*
 * Declares the value types for the 200 layout of an audiogram session, rooted at TAudioSession200,
 * and keeps the shape of the 100 layout: thirteen audiogram arrays, each element a TMeasCond plus
 * a Curve of test-specific points. Measurement conditions also carry text descriptions, each
 * string declared beside a ushort length field. The session adds tone and speech measurement notes
 * and a set of per-ear tone averages. Timestamps use TNOAHDateAndTime, which stores date and time
 * as ushort arrays with explicit lengths. ParseAudiogramActionData200.ParseData maps a byte array
 * to a session, and every type also has a BlobReader constructor.
 */
using System.Runtime.CompilerServices;
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// UndefInt is -32767, one above short.MinValue, and UnKnown is 0. Both are const, so their
    /// values are compiled into every assembly that uses them, and changing one means rebuilding
    /// those callers.
    /// </summary>
    public class constants
    {
        public const short UndefInt = -32767;

        public const short UnKnown = 0;
    }
    /// <summary>
    /// Carries the same 17 paired settings as the 100 version, but SignalType uses TSignalType,
    /// Condition uses THICondition and the weighting enum is TdBWeighting. After the pairs come a
    /// single SpeechThresType and four descriptive strings, each with its own length field.
    /// </summary>
    public struct TMeasCond
    {
        public TSignalType SignalType1;

        public TSignalType SignalType2;

        public short WarbleModFreq1;

        public short WarbleModFreq2;

        public short WarbleModSize1;

        public short WarbleModSize2;

        public TAUXParm AUXParm1;

        public TAUXParm AUXParm2;

        public TSignalOutput SignalOutput1;

        public TSignalOutput SignalOutput2;

        public TPresentType PresentType1;

        public TPresentType PresentType2;

        public short PulseModFreq1;

        public short PulseModFreq2;

        public short PulseDutyCycle1;

        public short PulseDutyCycle2;

        public short AMModSize1;

        public short AMModSize2;

        public short FMModSize1;

        public short FMModSize2;

        public short OnTime1;

        public short OnTime2;

        public short OffTime1;

        public short OffTime2;

        public short SiSiParm1;

        public short SiSiParm2;

        public TTransType TransType1;

        public TTransType TransType2;

        public TTransCalStand TransCalStand1;

        public TTransCalStand TransCalStand2;

        public TdBWeighting dBWeighting1;

        public TdBWeighting dBWeighting2;

        public THICondition Condition1;

        public THICondition Condition2;

        public TSpeechThresholdType SpeechThresType;

        /// <summary>
        /// The length and the string are separate fields, so code that sets TransDescr must also
        /// keep LenTransDescr matching it. The same holds for every Len/string pair in this file.
        /// </summary>
        public ushort LenTransDescr;

        public string TransDescr;

        public ushort LenHIDescr;

        public string HIDescr;

        /// <summary>
        /// For AUXParmDescr and WordListName the string is declared before its length field, the
        /// reverse of the TransDescr and HIDescr pairs above.
        /// </summary>
        public string AUXParmDescr;

        public ushort LenAUXParmDescr;

        public string WordListName;

        public ushort LenWordListName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TMeasCond(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Stores a timestamp as a ushort array with a separate count, followed by a time differential
    /// stored the same way. TMeasurementNotes uses it for DateOfLastCalibration.
    /// </summary>
    public struct TNOAHDateAndTime
    {
        public ushort LenDateAndTime;

        public ushort[] DateAndTime;

        public ushort lenTimeDifferential;

        public ushort[] timeDifferential;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TNOAHDateAndTime(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Four length-paired strings plus a calibration date. TAudioSession200 holds one instance for
    /// tone tests and one for speech tests.
    /// </summary>
    public struct TMeasurementNotes
    {
        public ushort LenMakeModel;

        public string MakeModel;

        public ushort LenSerialNo;

        public string SerialNo;

        public TNOAHDateAndTime DateOfLastCalibration;

        public ushort LenTestMethod;

        public string TestMethod;

        public ushort LenTestReliability;

        public string TestReliability;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TMeasurementNotes(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Two TToneAvg values per ear, left then right, with suffixes 1 and 2.
    /// </summary>
    public struct TToneAvgCalcValues
    {
        public TToneAvg LeftEar1;

        public TToneAvg LeftEar2;

        public TToneAvg RightEar1;

        public TToneAvg RightEar2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TToneAvgCalcValues(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Matches the 100 TTonePoint field for field, but lives in another namespace as a separate
    /// type, so converting between layouts means copying member by member.
    /// </summary>
    public struct TTonePoint
    {
        public short Freq1;

        public short Intensity1;

        public short Freq2;

        public short Intensity2;

        public TPointStatus Status;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TTonePoint(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    /// <summary>
    /// Threshold tone audiogram: conditions plus tone points. Curve starts null until assigned.
    /// </summary>
    public struct TToneTHRAudiogram
    {
        public TMeasCond MeasCond;

        public TTonePoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TToneTHRAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    public struct TToneMCLAudiogram
    {
        public TMeasCond MeasCond;

        public TTonePoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TToneMCLAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TToneUCLAudiogram
    {
        public TMeasCond MeasCond;

        public TTonePoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TToneUCLAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TABLBAudiogram
    {
        public TMeasCond MeasCond;

        public TTonePoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TABLBAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TStengerAudiogram
    {
        public TMeasCond MeasCond;

        public TTonePoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TStengerAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Tone-point layout plus ModSize. It has the same fields as TDLFPoint below, yet the two are
    /// distinct types.
    /// </summary>
    public struct TDLIPoint
    {
        public short Freq1;

        public short Intensity1;

        public short Freq2;

        public short Intensity2;

        public short ModSize;

        public TPointStatus Status;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TDLIPoint(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TDLIAudiogram
    {
        public TMeasCond MeasCond;

        public TDLIPoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TDLIAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    public struct TDLFPoint
    {
        public short Freq1;

        public short Intensity1;

        public short Freq2;

        public short Intensity2;

        public short ModSize;

        public TPointStatus Status;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TDLFPoint(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TDLFAudiogram
    {
        public TMeasCond MeasCond;

        public TDLFPoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TDLFAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Like its 100 counterpart, it has no Status field and keeps NOFHits and NOFIncrements
    /// instead.
    /// </summary>
    public struct TSiSiPoint
    {
        public short Freq1;

        public short Intensity1;

        public short Freq2;

        public short Intensity2;

        public short ModSize;

        public short NOFHits;

        public short NOFIncrements;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSiSiPoint(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TSiSiAudiogram
    {
        public TMeasCond MeasCond;

        public TSiSiPoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSiSiAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Start and end times are short, which caps each at 32767 seconds.
    /// </summary>
    public struct TDecayPoint
    {
        public short Freq1;

        public short Intensity1;

        public short Freq2;

        public short Intensity2;

        public short StartTimeSec;

        public short EndTimeSec;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TDecayPoint(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TDecayAudiogram
    {
        public TMeasCond MeasCond;

        public TDecayPoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TDecayAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Shared by all four speech audiogram types. It has no frequency fields, only intensities,
    /// ScorePct and Words.
    /// </summary>
    public struct TSpeechPoint
    {
        public short Intensity1;

        public short Intensity2;

        public short ScorePct;

        public short Words;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSpeechPoint(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TSpeechDLAudiogram
    {
        public TMeasCond MeasCond;

        public TSpeechPoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSpeechDLAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TSpeechSRTAudiogram
    {
        public TMeasCond MeasCond;

        public TSpeechPoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSpeechSRTAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TSpeechMCLAudiogram
    {
        public TMeasCond MeasCond;

        public TSpeechPoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSpeechMCLAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    public struct TSpeechUCLAudiogram
    {
        public TMeasCond MeasCond;

        public TSpeechPoint[] Curve;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSpeechUCLAudiogram(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat200
{
    /// <summary>
    /// Adds ToneNotes, SpeechNotes and ToneAvgCalcValues to the thirteen audiogram arrays. These
    /// three are structs rather than arrays, so they always exist with zeroed content, while the
    /// arrays start null.
    /// </summary>
    public struct TAudioSession200
    {
        public TToneTHRAudiogram[] ToneTHRAudiogram;

        public TToneMCLAudiogram[] ToneMCLAudiogram;

        public TToneUCLAudiogram[] ToneUCLAudiogram;

        public TABLBAudiogram[] ABLBAudiogram;

        public TStengerAudiogram[] StengerAudiogram;

        public TDLIAudiogram[] DLIAudiogram;

        public TDLFAudiogram[] DLFAudiogram;

        public TSiSiAudiogram[] SiSiAudiogram;

        public TDecayAudiogram[] DecayAudiogram;

        public TSpeechDLAudiogram[] SpeechDLAudiogram;

        public TSpeechSRTAudiogram[] SpeechSRTAudiogram;

        public TSpeechMCLAudiogram[] SpeechMCLAudiogram;

        public TSpeechUCLAudiogram[] SpeechUCLAudiogram;

        public TMeasurementNotes ToneNotes;

        public TMeasurementNotes SpeechNotes;

        public TToneAvgCalcValues ToneAvgCalcValues;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TAudioSession200(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    /// <summary>
    /// Static entry that turns a byte array in the 200 layout into a TAudioSession200, mirroring
    /// ParseAudiogramActionData100 for the older layout.
    /// </summary>
    public class ParseAudiogramActionData200
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TAudioSession200 ParseData(byte[] _data)
        {
            return default(TAudioSession200);
        }
    }
}
