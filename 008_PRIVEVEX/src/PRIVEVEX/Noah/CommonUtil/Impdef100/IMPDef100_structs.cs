/*
 * Lays out impedance session data as nested, byte-packed records. A session inlines three TympTest
 * records, sixteen reflex tests and one record of each Etf test. Compliance values recur as a
 * two-short TComplVal, paired with a two-short TComplUnit either per value or once per curve.
 * Every struct uses Pack = 1 and fixed SizeConst arrays, so the whole session has a fixed size of
 * 22,696 bytes that must match the native record exactly.
 */
using System;
using System.Runtime.InteropServices;



namespace PRIVEVEX.Noah.CommonUtil.Impdef100
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TComplCrv
    {

        /// <summary>
        /// 250 points of 6 bytes plus the 4-byte unit make each curve 1,504 bytes. The curve
        /// carries a single ComplUnit, while each point carries only a value.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250, ArraySubType = UnmanagedType.Struct)]
        public TComplPoint[] ComplPoint;

        public TComplUnit ComplUnit;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TComplPoint
    {
        /// <summary>
        /// Pressure (2 bytes) precedes the 4-byte compliance value, giving 6 bytes per point.
        /// </summary>
        public Int16 Pressure;
        public TComplVal Compliance;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TComplUnit
    {
        public Int16 ArgUnit1;
        public Int16 ArgUnit2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TComplVal
    {
        public Int16 ArgCompl1;
        public Int16 ArgCompl2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCompliance
    {
        /// <summary>
        /// Value then unit, 8 bytes in total, under Pack = 1.
        /// </summary>
        public TComplVal ComplVal;
        public TComplUnit TComplUnit;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TEtfIntactTest
    {

        /// <summary>
        /// Three full compliance curves (3 × 1,504 bytes) come first. They are followed by three
        /// pressures, an 8-byte canal volume and 6-byte measurement conditions, 4,532 bytes in all.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.Struct)]
        public TComplCrv[] ComplCrv;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.I2)]
        public Int16[] Pressure;
        public TCompliance CanalVolume;
        public TTyMeasCond MeasCond;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TEtfPerfTest
    {

        /// <summary>
        /// 200 four-byte time/pressure samples take 800 bytes. With the two 3-element arrays and
        /// TimeBase, the record is 814 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200, ArraySubType = UnmanagedType.Struct)]
        public TPressurePoint[] PressurePoint;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.I2)]
        public Int16[] OpenPoint;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.I2)]
        public Int16[] ClosePoint;
        public Int16 TimeBase;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TGradient
    {
        public TComplVal GradientVal;
        /// <summary>
        /// GradientUnit is a single short, unlike the two-short TComplUnit used elsewhere, so
        /// TGradient is 6 bytes.
        /// </summary>
        public Int16 GradientUnit;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TImpMeasCond
    {
        public Int16 SignalLevel;
        public Int16 SignalType;
        public Int16 SignalOutput;
        public Int16 Frequency;
        public Int16 Pressure;
        public Int16 ProbeFreq;
        public Int16 TestType;
        /// <summary>
        /// Seven shorts followed by an 8-byte TCompliance give 22 bytes.
        /// </summary>
        public TCompliance CanalVol;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TImpedanceSession
    {

        /// <summary>
        /// All four arrays are inlined in order: 3 × 1,538 + 16 × 796 + 4,532 + 814 = 22,696 bytes
        /// for the session. The two single-element arrays still need length 1 when marshaled to
        /// native memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.Struct)]
        public TTympTest[] TympTest;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.Struct)]
        public TReflexTest[] ReflexTest;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public TEtfIntactTest[] EtfIntactTest;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public TEtfPerfTest[] EtfPerforatedTest;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TPressurePoint
    {
        public Int16 Time;
        public Int16 Pressure;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TReflexPoint
    {
        public Int16 Time;
        public TComplVal Compliance;
    }
    
    /// <summary>
    /// 128 points of 6 bytes, then the 4-byte unit: 772 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TReflexCrv
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128, ArraySubType = UnmanagedType.Struct)]
        public TReflexPoint[] ReflexPoint;

        public TComplUnit ComplUnit;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TReflexTest
    {
        /// <summary>
        /// A 772-byte curve, a 2-byte Result and 22-byte conditions give 796 bytes per reflex test.
        /// </summary>
        public TReflexCrv ReflexCrv;
        public Int16 Result;
        public TImpMeasCond ImpMeasCond;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTyMeasCond
    {
        public Int16 SweepSpeed;
        public Int16 RecordMode;
        public Int16 ProbeFreq;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTympTest
    {
        /// <summary>
        /// 1,504 + 8 + 8 + 6 + 3 × 2 + 6 = 1,538 bytes per TympTest record.
        /// </summary>
        public TComplCrv ComplCrv;
        public TCompliance MaxCompl;
        public TCompliance CanalVolume;
        public TGradient Gradient;
        public Int16 TPressure;
        public Int16 ResFreq;
        public Int16 Result;
        public TTyMeasCond MeasCond;
    }
    

}
