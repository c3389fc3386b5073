/*
 * Declares the value types that model one audiogram session in the 100 layout, as a tree rooted at
 * TAudioSession100. The session holds one array per test kind, and each array element pairs a
 * measurement-condition record (TMeasCond) with a Curve array of points. The point struct depends
 * on the test: tone, DLI, DLF, SiSi, decay or speech. Every type has a constructor taking an
 * AudiogramChartControl.BlobReader, and ParseAudiogramActionData100.ParseData is the static entry
 * that takes a raw byte array and returns a session. All types are structs, so assigning one
 * copies its fields, while the arrays inside it stay shared references.
 */
using System.Runtime.CompilerServices;
namespace AudiogramChartControlFormat100
{
    /// <summary>
    /// Holds the stimulus and transducer settings behind one audiogram as 17 pairs suffixed 1 and
    /// 2, in the same way the point structs carry Freq1/Intensity1 and Freq2/Intensity2. Keep both
    /// halves of a pair together when adding or reordering fields.
    /// </summary>
    public struct TMeasCond
    {
        public TSignal SignalType1;

        public TSignal SignalType2;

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

        public TdbWeighting dBWeighting1;

        public TdbWeighting dBWeighting2;

        public TCondition Condition1;

        public TCondition Condition2;

        /// <summary>
        /// NoInlining stops the JIT from inlining this constructor, so it stays a separate frame in
        /// stack traces and profiles. The : this() call first sets every field to zero, so a field
        /// not assigned afterwards reads as 0, the enum's zero value, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TMeasCond(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
}
namespace AudiogramChartControlFormat100
{
    /// <summary>
    /// One point on a tone curve: two frequency/intensity pairs stored as signed 16-bit values,
    /// plus a status. The THR, MCL, UCL, ABLB and Stenger audiograms all share this shape.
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
    /// Couples the conditions a curve was measured under with its points. Curve starts null, as
    /// every array field in these structs does, so check it before indexing.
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
namespace AudiogramChartControlFormat100
{
    /// <summary>
    /// Same layout as TToneTHRAudiogram, but a distinct type, so values cannot be assigned between
    /// the two directly.
    /// </summary>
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
namespace AudiogramChartControlFormat100
{
    /// <summary>
    /// TTonePoint plus a ModSize per point. TDLFPoint has the identical field list but is a
    /// separate type, so values move between them only field by field.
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
namespace AudiogramChartControlFormat100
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
namespace AudiogramChartControlFormat100
{
    /// <summary>
    /// Has no Status field, unlike the tone, DLI and DLF points. Instead it keeps two counts,
    /// NOFHits and NOFIncrements, next to ModSize.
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
namespace AudiogramChartControlFormat100
{
    /// <summary>
    /// Adds StartTimeSec and EndTimeSec to the two frequency/intensity pairs. Both are short, so a
    /// value above 32767 seconds does not fit.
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
namespace AudiogramChartControlFormat100
{
    /// <summary>
    /// Has no frequency fields: a point is two intensities plus ScorePct and Words. All four speech
    /// audiogram types (DL, SRT, MCL, UCL) share it.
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
namespace AudiogramChartControlFormat100
{
    /// <summary>
    /// Groups thirteen arrays, one per test kind. Each array can hold several audiograms of the
    /// same kind, and a default instance has all thirteen set to null.
    /// </summary>
    public struct TAudioSession100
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TAudioSession100(AudiogramChartControl.BlobReader br) : this()
        {
        }
    }
    /// <summary>
    /// Static entry that turns the raw bytes of an action's data into a TAudioSession100. The 200
    /// layout has a parser of the same shape in its own namespace.
    /// </summary>
    public class ParseAudiogramActionData100
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TAudioSession100 ParseData(byte[] _data)
        {
            return default(TAudioSession100);
        }
    }
}
