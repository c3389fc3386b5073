/*
 * Declares fixed-size, byte-packed speech and tone audiogram records for the interop marshaler.
 * Each audiogram struct pairs a MeasCond header with an inline curve array whose length is fixed
 * by SizeConst. The small point structs supply the curve elements, so the native size of each
 * record follows directly from its point size and SizeConst.
 */
using System.Runtime.InteropServices;

namespace PRIVEVEX.Noah.CommonUtil.Audiogram200
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSpeechDLAudiogram
    {
        public TMeasCond MeasCond;

        /// <summary>
        /// Pack = 1 and ByValArray place all 24 points straight after MeasCond with no padding, so
        /// the curve adds 24 × 8 = 192 bytes. The managed array must hold exactly 24 elements when
        /// the struct is marshaled to native memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.Struct)]
        public TSpeechPoint[] Curve;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSpeechMCLAudiogram
    {
        public TMeasCond MeasCond;

        /// <summary>
        /// SizeConst = 1 reserves a single 8-byte point, unlike the 24-point DL and SRT curves. The
        /// array must still be allocated with length 1 before marshaling out.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public TSpeechPoint[] Curve;
    }
    
    /// <summary>
    /// Four 16-bit fields with no padding make each point 8 bytes. Declaration order is the byte
    /// order in native memory, so reordering the fields changes the layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSpeechPoint
    {
        public short Intensity1;
        public short Intensity2;
        public short ScorePct;
        public short Words;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSpeechSRTAudiogram
    {
        public TMeasCond MeasCond;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.Struct)]
        public TSpeechPoint[] Curve;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSpeechUCLAudiogram
    {
        public TMeasCond MeasCond;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public TSpeechPoint[] Curve;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TStengerAudiogram
    {
        public TMeasCond MeasCond;

        /// <summary>
        /// Tone curves use 10-byte TTonePoint elements, so 24 of them add 240 bytes after MeasCond.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.Struct)]
        public TTonePoint[] Curve;
    }
    
    /// <summary>
    /// Standalone 8-byte record of four shorts, two per ear, with no MeasCond header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TToneAvgCalcValues
    {
        public short LeftEar1;
        public short LeftEar2;
        public short RightEar1;
        public short RightEar2;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TToneMCLAudiogram
    {
        public TMeasCond MeasCond;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.Struct)]
        public TTonePoint[] Curve;
    }
    
    /// <summary>
    /// Five shorts make each point 10 bytes under Pack = 1, and Status occupies the last 2 bytes of
    /// each element.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTonePoint
    {
        public short Freq1;
        public short Intensity1;
        public short Freq2;
        public short Intensity2;
        public short Status;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TToneTHRAudiogram
    {
        public TMeasCond MeasCond;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.Struct)]
        public TTonePoint[] Curve;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TToneUCLAudiogram
    {
        public TMeasCond MeasCond;

        /// <summary>
        /// Unlike TSpeechUCLAudiogram's single point, the tone UCL curve keeps all 24 points.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.Struct)]
        public TTonePoint[] Curve;
    }
}
