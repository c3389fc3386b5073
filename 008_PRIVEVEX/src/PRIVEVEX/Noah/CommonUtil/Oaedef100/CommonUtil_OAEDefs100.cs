/*
 * Packed record layouts of mostly 16-bit fields, in which nested structs and fixed-length arrays
 * sit inline so each struct maps to one contiguous block of bytes. TDPGram and TDPIOCurve embed
 * TDPPoint records, TProbeFitCurve embeds a TProbeMicCurve, and TTEOAEStimPar ends in U, where the
 * click and tone-burst parameter sets share the same eight bytes. Each ByValArray is marshalled as
 * exactly its SizeConst elements, and a default instance leaves arrays and strings null, so code
 * that fills one should allocate every array at its declared length.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVEVEX.Noah.CommonUtil.Oaedef100
{
    /// <summary>
    /// Eight bytes: four Int16 fields at offsets 0, 2, 4 and 6; with Pack = 1 no padding goes
    /// anywhere in these records.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTEOAEClickPar 
    {
        public System.Int16 Polarity;
        public System.Int16 ClkType;
        public System.Int16 Duration;
        public System.Int16 StimDelay;

    };

    /// <summary>
    /// Also eight bytes, the same size as TTEOAEClickPar, so the two overlay exactly inside U.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTEOAEToneBurstPar 
    {
        public System.Int16 RiseTime;
        public System.Int16 DecayTime;
        public System.Int16 Durationr;
        public System.Int16 StimDelay;

    };

    /// <summary>
    /// Laid out as 6 bytes of Int16, 32 bytes for Norm, then 9 inline TDPPoint records of 1062
    /// bytes each: 6 + 32 + 9558 = 9596 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TDPGram 
    {
        public System.Int16 MaskSignal;
        public System.Int16 MaskFreq;
        public System.Int16 MaskLevel;
        /// <summary>
        /// ByValTStr keeps the last of the 32 characters for a terminating null, so Norm holds at
        /// most 31 characters; with the default Ansi character set each takes one byte.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (32))]
        public string Norm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (9), ArraySubType = UnmanagedType.Struct)] public TDPPoint[] Point;

    };

    /// <summary>
    /// Same leading MaskSignal, MaskFreq, MaskLevel and Norm fields as TDPGram at the same offsets,
    /// then six Int16 fields and ten TDPPoint records: 6 + 32 + 12 + 10 × 1062 = 10670 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TDPIOCurve 
    {
        public System.Int16 MaskSignal;
        public System.Int16 MaskFreq;
        public System.Int16 MaskLevel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (32))]
        public string Norm;
        public System.Int16 Freq;
        public System.Int16 NPoint;
        public System.Int16 F1StartLevel;
        public System.Int16 F2StartLevel;
        public System.Int16 F1Inc;
        public System.Int16 F2Inc;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (10), ArraySubType = UnmanagedType.Struct)] public TDPPoint[] Point;

    };

    /// <summary>
    /// 19 Int16 fields (38 bytes) followed by 512 Int16 samples (1024 bytes), 1062 bytes per point,
    /// the size that multiplies in TDPGram and TDPIOCurve; the Sample array keeps all 512 slots
    /// whatever ValidSamples holds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TDPPoint 
    {
        public System.Int16 StimAdj;
        public System.Int16 TimeWindow;
        public System.Int16 F1;
        public System.Int16 F2;
        public System.Int16 F1Level;
        public System.Int16 F2Level;
        public System.Int16 SelectDP;
        public System.Int16 DP1Level;
        public System.Int16 DP1Phase;
        public System.Int16 DP1Noise;
        public System.Int16 DP2Level;
        public System.Int16 DP2Phase;
        public System.Int16 DP2Noise;
        public System.Int16 AccMeas;
        public System.Int16 RejMeas;
        public System.Int16 NRLevel;
        public System.Int16 MinFreq;
        public System.Int16 MaxFreq;
        public System.Int16 ValidSamples;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (512), ArraySubType = UnmanagedType.I2)] public System.Int16[] Sample;

    };

    /// <summary>
    /// With Pack = 1 the Single fields are not aligned to four bytes: SamplePeriod sits at offset 2
    /// + 2054 + 6 = 2062 and Sample at 2066, giving 2066 + 128 × 4 = 2578 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TProbeFitCurve 
    {
        public System.Int16 TimeCurvesCorr;
        public TProbeMicCurve ProbeMic;
        public System.Int16 Level;
        public System.Int16 AccMeas;
        public System.Int16 RejMeas;
        public System.Single SamplePeriod;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (128), ArraySubType = UnmanagedType.R4)] public System.Single[] Sample;

    };

    /// <summary>
    /// 6 bytes of Int16 plus 1024 Int16 samples, 2054 bytes, embedded whole at offset 2 of
    /// TProbeFitCurve.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TProbeMicCurve 
    {
        public System.Int16 MinFreq;
        public System.Int16 MaxFreq;
        public System.Int16 ValidSamples;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (1024), ArraySubType = UnmanagedType.I2)] public System.Int16[] Sample;

    };

    /// <summary>
    /// Nine Int16 header fields (18 bytes), 1024 samples (2048 bytes) and ten MarkIdx entries (20
    /// bytes), 2086 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TSOAECurve 
    {
        public System.Int16 MaskSignal;
        public System.Int16 MaskFreq;
        public System.Int16 MaskLevel;
        public System.Int16 AccMeas;
        public System.Int16 RejMeas;
        public System.Int16 NRLevel;
        public System.Int16 MinFreq;
        public System.Int16 MaxFreq;
        public System.Int16 ValidSamples;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (1024), ArraySubType = UnmanagedType.I2)] public System.Int16[] Sample;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (10), ArraySubType = UnmanagedType.I2)] public System.Int16[] MarkIdx;

    };

    /// <summary>
    /// StimType occupies offset 0 and the U overlay starts at offset 2, so the struct is 10 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTEOAEStimPar 
    {
        public System.Int16 StimType;
        public U Union1;

    };

    /// <summary>
    /// Explicit layout puts Click and ToneBurst both at offset 0, making them two views of the same
    /// eight bytes: writing Click.Duration changes ToneBurst.Durationr, and Polarity shares its
    /// bytes with RiseTime. The overlapped fields are plain Int16 values, not references, which is
    /// why the runtime accepts the overlap.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct U
    {
        [FieldOffset(0)]
        public TTEOAEClickPar Click;
        [FieldOffset(0)]
        public TTEOAEToneBurstPar ToneBurst;
    }
};
