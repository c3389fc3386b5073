/*
 * Defines byte-packed records for frequency, input/output, distortion, attack/release, battery,
 * noise and target-curve measurements, plus enums listing coded values. Every struct whose name
 * ends in Meas starts with the same 26-byte TRHMeasCond header, followed by fixed-length inline
 * curves of points. RemData nests 3 target curves and 24 such measurements into one 27,401-byte
 * block. Sizes depend on Pack = 1 and exact SizeConst lengths, so arrays must be allocated at
 * their declared lengths before marshaling.
 */
using System;
using System.Runtime.InteropServices;



namespace PRIVEVEX.Noah.CommonUtil.OAEDef200
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EINMeas
    {
        public TRHMeasCond MeasCond;

        /// <summary>
        /// 169 points of 6 bytes (1,014 bytes) follow the 26-byte header, and EINRMS adds 2 more,
        /// for 1,042 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct)]
        public TFreqMeasPoint[] EINCrv;
        public Int16 EINRMS;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RemData
    {

        /// <summary>
        /// Fields are laid out in declaration order with no padding. They are 3 × 165 target bytes,
        /// then 1,040-byte frequency measurements (1 + 1 + 5 + 5), 5 × 270 I/O, 3 × 1,958
        /// distortion, 3 × 2,054 occlusion and one 1,040-byte REC, 27,401 bytes in total.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.Struct)]
        public TTargetCurve[] Target;
        public TFreqMeas REUR;
        public TFreqMeas REOR;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5, ArraySubType = UnmanagedType.Struct)]
        public TFreqMeas[] REIR;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5, ArraySubType = UnmanagedType.Struct)]
        public TFreqMeas[] REAR;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5, ArraySubType = UnmanagedType.Struct)]
        public TIOMeas[] IOMeas;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.Struct)]
        public TTHDDistMeas[] HarmDistortion;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.Struct)]
        public TOcclMeas[] Occlusion;
        public TRECMeas RECoupler;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TARCurve
    {
        /// <summary>
        /// 256 two-byte outputs plus Result, Resolution and Predelay make each curve 518 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256, ArraySubType = UnmanagedType.Struct)]
        public TARMeasPoint[] Curve;
        public Int16 Result;
        public Int16 Resolution;
        public Int16 Predelay;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TARMeas
    {
        /// <summary>
        /// The attack and release curves share one MeasCond and LevelStep: 26 + 2 + 2 × 518 = 1,064
        /// bytes.
        /// </summary>
        public TRHMeasCond MeasCond;
        public Int16 LevelStep;
        public TARCurve AttackCrv;
        public TARCurve ReleaseCrv;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TARMeasPoint
    {
        public Int16 Output;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TBatMeas
    {
        public TRHMeasCond MeasCond;

        /// <summary>
        /// 169 four-byte points make 676 bytes, or 702 bytes with the header.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct)]
        public TBatMeasPoint[] BatCrv;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TBatMeasPoint
    {
        public Int16 Freq;
        public Int16 Current;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TFreqMeas
    {
        public TRHMeasCond MeasCond;

        /// <summary>
        /// EIN, occlusion and REC curves use the same 169-point length and point type. TFreqMeas
        /// totals 26 + 1,014 = 1,040 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct)]
        public TFreqMeasPoint[] FreqCrv;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TFreqMeasPoint
    {
        public Int16 Freq;
        public Int16 Input;
        public Int16 Output;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TIOMeas
    {
        public TRHMeasCond MeasCond;

        /// <summary>
        /// 61 input/output pairs of 4 bytes make 270 bytes with the header.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 61, ArraySubType = UnmanagedType.Struct)]
        public TIOMeasPoint[] IOCrv;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TIOMeasPoint
    {
        public Int16 Input;
        public Int16 Output;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TOcclMeas
    {
        public TRHMeasCond MeasCond;

        /// <summary>
        /// Two 1,014-byte curves follow one header, giving 2,054 bytes. The open-ear curve comes
        /// before the occluded-ear curve in memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct)]
        public TFreqMeasPoint[] OpenEarCrv;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct)]
        public TFreqMeasPoint[] OcclEarCrv;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TRECMeas
    {
        public TRHMeasCond MeasCond;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct)]
        public TFreqMeasPoint[] RECDCrv;
    }

    /// <summary>
    /// Thirteen shorts make 26 bytes. This header precedes the curves in every Meas struct, so a
    /// change here shifts every offset in RemData.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TRHMeasCond
    {
        public Int16 ManufCode;
        public Int16 DevTypeCode;
        public Int16 SignalType;
        public Int16 SignalOutput;
        public Int16 SignalLevel;
        public Int16 SignalFreq;
        public Int16 BattType;
        public Int16 BattPill;
        public Int16 BattVoltage;
        public Int16 BattImp;
        public Int16 UseRECoupler;
        public Int16 MeasMode;
        public Int16 Measurement;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTHDDistMeas
    {
        public TRHMeasCond MeasCond;

        /// <summary>
        /// 161 points of 12 bytes (six shorts) make 1,932 bytes, or 1,958 with the header. This
        /// curve has 161 points rather than the 169 of frequency curves.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 161, ArraySubType = UnmanagedType.Struct)]
        public TTHDDistMeasPoint[] DistCrv;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTHDDistMeasPoint
    {
        public Int16 Freq;
        public Int16 Input;
        public Int16 Output1Harm;
        public Int16 Output2Harm;
        public Int16 Output3Harm;
        public Int16 THDPct;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTIMDistMeas
    {
        public TRHMeasCond MeasCond;

        /// <summary>
        /// This curve has the same 161-point length as TTHDDistMeas, but each point has nine shorts
        /// (18 bytes), so the record is 26 + 2,898 = 2,924 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 161, ArraySubType = UnmanagedType.Struct)]
        public TTIMDistMeasPoint[] DistCrv;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTIMDistMeasPoint
    {
        public Int16 Freq1;
        public Int16 Freq2;
        public Int16 Input1;
        public Int16 Input2;
        public Int16 Output1;
        public Int16 Output2;
        public Int16 OutputDif1;
        public Int16 OutputDif2;
        public Int16 TIMPct;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTargetCurve
    {
        public Int16 ManufCode;
        public Int16 DevTypeCode;
        public Int16 FittingRule;
        public Int16 HIType;
        public Int16 VentDiam;
        public Int16 VentLen;
        public Int16 ResGain;
        public Int16 CouplerType;
        public Int16 SignalLevel;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.Struct)]
        public TTargetPoint[] Target;

        /// <summary>
        /// Without a CharSet the struct marshals strings as ANSI, so RuleName takes 51 bytes.
        /// ByValTStr keeps room for the terminating null, so at most 50 characters survive and
        /// longer names are truncated. With 18 header bytes and 96 bytes of target points, the
        /// record is 165 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
        public string RuleName;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TTargetPoint
    {
        public Int16 TargetFreq;
        public Int16 TargetGain;
    }

    
    /// <summary>
    /// Member values start at 1, so default(_TBattPill), which is 0, is not a named member.
    /// </summary>
    public enum _TBattPill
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
    
    /// <summary>
    /// Values start at 1, so 0 does not name a member here either.
    /// </summary>
    public enum _TBattType
    {
        bt_None = 1,
        bt_Mercury = 2,
        bt_ZincAir = 3,
        bt_OtherType = 4,
        bt_User1 = 5,
        bt_User2 = 6,
        bt_User3 = 7,
    }
    
    public enum _TCouplerType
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
    /// Built-in rules run from 1 to 11 and user rules from 100 to 109. fr_Undefined is -32767,
    /// which still fits a 16-bit field.
    /// </summary>
    public enum _TFittingRule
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
        fr_Undefined = -32767,
    }
    
    /// <summary>
    /// hit_Undefined uses the same -32767 value as _TFittingRule.fr_Undefined.
    /// </summary>
    public enum _THIType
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
    
    public enum _TMeasMode
    {
        mm_Sweep = 1,
        mm_FFT = 2,
        mm_TimeMeas = 3,
        mm_Battery = 4,
        mm_User1 = 5,
        mm_User2 = 6,
        mm_User3 = 7,
    }
    
    /// <summary>
    /// Values are consecutive from 1 to 21 with no gaps.
    /// </summary>
    public enum _TMeasurement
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
}
