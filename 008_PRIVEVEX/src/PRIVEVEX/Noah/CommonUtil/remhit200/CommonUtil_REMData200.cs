/*
 * The same packed layouts again, except that RemData names its distortion array HrmDistortion and
 * TBatMeasPoint stores Current as an unsigned 16-bit value. Field names play no part in the
 * marshalled layout, so the rename changes no offset, and both Current types are two bytes wide,
 * so every size stays the same.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVEVEX.Noah.CommonUtil.remhit200
{
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct EINMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (169), ArraySubType = UnmanagedType.Struct)] public TFreqMeasPoint[] EINCrv;
        public System.Int16 EINRMS;

    };

    /// <summary>
    /// Same field order and element counts as remhit100.RemData; the HrmDistortion spelling affects
    /// source that names the field, not the bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct RemData 
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (3), ArraySubType = UnmanagedType.Struct)] public TTargetCurve[] Target;
        public TFreqMeas REUR;
        public TFreqMeas REOR;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (5), ArraySubType = UnmanagedType.Struct)] public TFreqMeas[] REIR;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (5), ArraySubType = UnmanagedType.Struct)] public TFreqMeas[] REAR;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (5), ArraySubType = UnmanagedType.Struct)] public TIOMeas[] IOMeas;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (3), ArraySubType = UnmanagedType.Struct)] public TTHDDistMeas[] HrmDistortion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (3), ArraySubType = UnmanagedType.Struct)] public TOcclMeas[] Occlusion;
        public TRECMeas RECoupler;

    };

    /// <summary>
    /// 256 two-byte points plus three Int16 fields, 518 bytes, matching TARCurve in remhit100.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TARCurve 
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (256), ArraySubType = UnmanagedType.Struct)] public TARMeasPoint[] Curve;
        public System.Int16 Result;
        public System.Int16 Resolution;
        public System.Int16 Predelay;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TARMeas 
    {
        public TRHMeasCond MeasCond;
        public System.Int16 LevelStep;
        public TARCurve AttackCrv;
        public TARCurve ReleaseCrv;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TARMeasPoint 
    {
        public System.Int16 Output;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TBatMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (169), ArraySubType = UnmanagedType.Struct)] public TBatMeasPoint[] BatCrv;

    };

    /// <summary>
    /// Still 4 bytes per point, but the same raw bits read differently: a stored 0xFFFF is 65535
    /// here and -1 through remhit100.TBatMeasPoint, so values above 32767 do not carry over
    /// unchanged to the signed field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TBatMeasPoint 
    {
        public System.Int16 Freq;
        // Unsigned currents, as we measure now, (mostly) DC with AC superimposed, depending on the actual measudared device
        public System.UInt16 Current;

    };
};
