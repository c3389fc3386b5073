/*
 * Code tables and packed record layouts for stored measurement results, each struct mapping byte
 * for byte to a fixed-size native block. Every measurement struct starts with a 26-byte
 * TRHMeasCond header followed by a fixed-length curve of small point records, and RemData composes
 * target curves and several arrays of these measurement structs into one 27401-byte record. The
 * enums supply numeric codes, but the struct fields that carry codes are plain Int16, so storing
 * one needs an explicit cast. TARMeas, TBatMeas, EINMeas and TTIMDistMeas are not fields of
 * RemData and are laid out on their own.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVEVEX.Noah.CommonUtil.remhit100
{
    /// <summary>
    /// Like every code list in this file, values start at 1 rather than 0, so a zero-filled field
    /// matches no member.
    /// </summary>
    public enum _TBattPill : int 
    { 
        bp_None = 1, 
        bp_Bat312 = 2, 
        bp_Bat13 = 3, 
        bp_Bat230 = 4, 
        bp_Bat675 = 5, 
        bp_User1 = 6, 
        bp_User2 = 7, 
        bp_User3 = 8, 
    }

    public enum _TBattType : int 
    { 
        bt_None = 1, 
        bt_Mercury = 2, 
        bt_ZincAir = 3, 
        bt_OtherType = 4, 
        bt_User1 = 5, 
        bt_User2 = 6, 
        bt_User3 = 7, 
    }

    public enum _TCouplerType : int 
    { 
        ct_None = 1, 
        ct_RealEar = 2, 
        ct_711 = 3, 
        ct_2cc = 4, 
        ct_FreibKK = 5, 
        ct_FreibKKK = 6, 
        ct_User1 = 7, 
        ct_User2 = 8, 
        ct_User3 = 9, 
    }

    /// <summary>
    /// Built-in rules take 1 to 11 and user slots 100 to 109, leaving 12 to 99 unassigned;
    /// fr_Undefined is -32767, one above Int16.MinValue, so it still fits the Int16 FittingRule
    /// field of TTargetCurve.
    /// </summary>
    public enum _TFittingRule : int
    {
        fr_POGO = 1,
        fr_POGOII = 2,
        fr_NAL = 3,
        fr_NALProf = 4,
        fr_Berger = 5,
        fr_HalfGain = 6,
        fr_ThirdGain = 7,
        fr_DSL = 8,
        fr_LIBBY = 9,
        fr_Byrne = 10,
        ft_CoxMSU = 11,
        fr_User1 = 100,
        fr_User2 = 101,
        fr_User3 = 102,
        fr_User4 = 103,
        fr_User5 = 104,
        fr_User6 = 105,
        fr_User7 = 106,
        fr_User8 = 107,
        fr_User9 = 108,
        fr_User10 = 109,
        fr_Undefined = -32767
    }

    /// <summary>
    /// hit_Undefined uses the same -32767 marker as fr_Undefined, within the Int16 range of
    /// TTargetCurve.HIType.
    /// </summary>
    public enum _THIType : int 
    { 
        hit_ITE = 1, 
        hit_BTE = 2, 
        hit_ITC = 3, 
        hit_MITC = 4, 
        hit_Body = 5, 
        hit_User1 = 6, 
        hit_User2 = 7, 
        hit_User3 = 8, 
        hit_User4 = 9, 
        hit_User5 = 10, 
        hit_Undefined = -32767, 
    }

    public enum _TMeasMode : int 
    { 
        mm_Sweep = 1, 
        mm_FFT = 2, 
        mm_TimeMeas = 3, 
        mm_Battery = 4, 
        mm_User1 = 5, 
        mm_User2 = 6, 
        mm_User3 = 7, 
    }

    public enum _TMeasurement : int 
    { 
        meas_AudHand = 1, 
        meas_TargHand = 2, 
        meas_UnAided = 3, 
        meas_OcclResp = 4, 
        meas_InsertGain = 5, 
        meas_AidedResp = 6, 
        meas_InputOutput = 7, 
        meas_HarmDist = 8, 
        meas_OcclEff = 9, 
        meas_RECD = 10, 
        meas_SPL90 = 11, 
        meas_FOG = 12, 
        meas_FreqResp = 13, 
        meas_BattCurr = 14, 
        meas_InterDist = 15, 
        meas_EquivNoise = 16, 
        meas_AttackRec = 17, 
        meas_IndCoil = 18, 
        meas_User1 = 19, 
        meas_User2 = 20, 
        meas_User3 = 21, 
    }

    /// <summary>
    /// Same names and values as _TSignalOutput in the OAEDef200 namespace, but a separate type, so
    /// moving a value between the two needs a cast.
    /// </summary>
    public enum _TSignalOutput : int 
    { 
        so_InternalBox = 1, 
        so_ExternalBox = 2, 
        so_FF = 3, 
        so_InternalBoxCoil = 4, 
        so_ExternalBoxCoil = 5, 
        so_FFCoil = 6, 
        so_AC = 7, 
        so_User1 = 8, 
        so_User2 = 9, 
        so_User3 = 10, 
    }

    /// <summary>
    /// Matches _TSignalType in OAEDef200 value for value; again a distinct type.
    /// </summary>
    public enum _TSignalType : int 
    { 
        st_Tone = 1, 
        st_Warble = 2, 
        st_NarrNoise = 3, 
        st_TwoTone = 4, 
        st_WhiteNoise = 5, 
        st_PinkNoise = 6, 
        st_SpeechNoise = 7, 
        st_Patient = 8, 
        st_User1 = 9, 
        st_User2 = 10, 
        st_User3 = 11, 
    }

    /// <summary>
    /// 26-byte header, 169 frequency points of 6 bytes (1014 bytes) and a trailing Int16: 1042
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct EINMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (169), ArraySubType = UnmanagedType.Struct)] public TFreqMeasPoint[] EINCrv;
        public System.Int16 EINRMS;

    };

    /// <summary>
    /// Fields follow in declaration order with no padding: 3 × 165 target bytes, two 1040-byte
    /// TFreqMeas, 5 × 1040 for REIR, 5 × 1040 for REAR, 5 × 270 for IOMeas, 3 × 1958 for
    /// HarmDistortion, 3 × 2054 for Occlusion and 1040 for RECoupler, 27401 bytes in total.
    /// Reordering or resizing any field shifts every later offset.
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
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (3), ArraySubType = UnmanagedType.Struct)] public TTHDDistMeas[] HarmDistortion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (3), ArraySubType = UnmanagedType.Struct)] public TOcclMeas[] Occlusion;
        public TRECMeas RECoupler;

    };

    /// <summary>
    /// 256 two-byte points (512 bytes) then three Int16 fields, 518 bytes; TARMeas holds two of
    /// these back to back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TARCurve 
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (256), ArraySubType = UnmanagedType.Struct)] public TARMeasPoint[] Curve;
        public System.Int16 Result;
        public System.Int16 Resolution;
        public System.Int16 Predelay;

    };

    /// <summary>
    /// 26 + 2 + 518 + 518 = 1064 bytes, the attack curve placed before the release curve.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TARMeas 
    {
        public TRHMeasCond MeasCond;
        public System.Int16 LevelStep;
        public TARCurve AttackCrv;
        public TARCurve ReleaseCrv;

    };

    /// <summary>
    /// A one-field wrapper, so each element of TARCurve.Curve takes exactly two bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TARMeasPoint 
    {
        public System.Int16 Output;

    };

    /// <summary>
    /// 26 + 169 × 4 = 702 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TBatMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (169), ArraySubType = UnmanagedType.Struct)] public TBatMeasPoint[] BatCrv;

    };

    /// <summary>
    /// Current is signed here, so raw values range from -32768 to 32767.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TBatMeasPoint 
    {
        public System.Int16 Freq;
        public System.Int16 Current;

    };

    /// <summary>
    /// The common frequency-curve shape, 26-byte header plus 169 points of 6 bytes, 1040 bytes;
    /// TRECMeas has the same 1040-byte shape under a separate type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TFreqMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (169), ArraySubType = UnmanagedType.Struct)] public TFreqMeasPoint[] FreqCrv;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TFreqMeasPoint 
    {
        public System.Int16 Freq;
        public System.Int16 Input;
        public System.Int16 Output;

    };

    /// <summary>
    /// 26 + 61 × 4 = 270 bytes; this curve has 61 points where the frequency curves have 169.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TIOMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (61), ArraySubType = UnmanagedType.Struct)] public TIOMeasPoint[] IOCrv;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TIOMeasPoint 
    {
        public System.Int16 Input;
        public System.Int16 Output;

    };

    /// <summary>
    /// Two 169-point curves after the header: 26 + 2 × 1014 = 2054 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TOcclMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (169), ArraySubType = UnmanagedType.Struct)] public TFreqMeasPoint[] OpenEarCrv;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (169), ArraySubType = UnmanagedType.Struct)] public TFreqMeasPoint[] OcclEarCrv;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TRECMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (169), ArraySubType = UnmanagedType.Struct)] public TFreqMeasPoint[] RECDCrv;

    };

    /// <summary>
    /// Thirteen Int16 fields, 26 bytes, leading every measurement struct in this file. Fields such
    /// as SignalType and MeasMode are Int16 while the enums above are int-backed, so a code needs
    /// an explicit cast to be stored; every member value of those enums fits in Int16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TRHMeasCond 
    {
        public System.Int16 ManufCode;
        public System.Int16 DevTypeCode;
        public System.Int16 SignalType;
        public System.Int16 SignalOutput;
        public System.Int16 SignalLevel;
        public System.Int16 SignalFreq;
        public System.Int16 BattType;
        public System.Int16 BattPill;
        public System.Int16 BattVoltage;
        public System.Int16 BattImp;
        public System.Int16 UseRECoupler;
        public System.Int16 MeasMode;
        public System.Int16 Measurement;

    };

    /// <summary>
    /// 161 points of 12 bytes after the header: 26 + 1932 = 1958 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTHDDistMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (161), ArraySubType = UnmanagedType.Struct)] public TTHDDistMeasPoint[] DistCrv;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTHDDistMeasPoint 
    {
        public System.Int16 Freq;
        public System.Int16 Input;
        public System.Int16 Output1Harm;
        public System.Int16 Output2Harm;
        public System.Int16 Output3Harm;
        public System.Int16 THDPct;

    };

    /// <summary>
    /// 161 points of 18 bytes after the header: 26 + 2898 = 2924 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTIMDistMeas 
    {
        public TRHMeasCond MeasCond;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (161), ArraySubType = UnmanagedType.Struct)] public TTIMDistMeasPoint[] DistCrv;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTIMDistMeasPoint 
    {
        public System.Int16 Freq1;
        public System.Int16 Freq2;
        public System.Int16 Input1;
        public System.Int16 Input2;
        public System.Int16 Output1;
        public System.Int16 Output2;
        public System.Int16 OutputDif1;
        public System.Int16 OutputDif2;
        public System.Int16 TIMPct;

    };

    /// <summary>
    /// Nine Int16 fields (18 bytes), 24 four-byte target points (96 bytes) and a 51-character
    /// RuleName, 165 bytes with the default Ansi character set.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTargetCurve 
    {
        public System.Int16 ManufCode;
        public System.Int16 DevTypeCode;
        public System.Int16 FittingRule;
        public System.Int16 HIType;
        public System.Int16 VentDiam;
        public System.Int16 VentLen;
        public System.Int16 ResGain;
        public System.Int16 CouplerType;
        public System.Int16 SignalLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (24), ArraySubType = UnmanagedType.Struct)] public TTargetPoint[] Target;
        /// <summary>
        /// ByValTStr keeps one of the 51 characters for the terminating null, so RuleName stores at
        /// most 50 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (51))]
        public string RuleName;

    };

    [StructLayout(LayoutKind.Sequential, Pack =1)]
    public struct TTargetPoint 
    {
        public System.Int16 TargetFreq;
        public System.Int16 TargetGain;

    };
};
