/*
 * Describes a measurement record of three header shorts and 11 per-frequency entries. Each entry
 * pairs a Frequency with ScalingResult, Norm and RawData lists of level/loudness points.
 */
using System;
using System.Runtime.InteropServices;



namespace PRIVEVEX.Noah.CommonUtil.Lsdef
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TLSFreqData
    {
        public Int16 Frequency;

        public TLSPoint[] ScalingResult;

        public TLSPoint[] Norm;

        public TLSPoint[] RawData;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TLSMeasurement
    {
        public Int16 SignalOutput;
        public Int16 Signal;
        public Int16 dB;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11, ArraySubType = UnmanagedType.Struct)]
        public TLSFreqData[] Data;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TLSPoint
    {
        /// <summary>
        /// Level then Loudness, 4 bytes per point under Pack = 1.
        /// </summary>
        public Int16 Level;
        public Int16 Loudness;
    }
    

}
