/*
 * Defines numeric codes and fixed-layout records that mirror a native binary format. Each enum
 * lists the codes for one kind of field. Each struct is laid out field by field with no padding,
 * so the interop marshaler can copy it to or from unmanaged memory. Every measurement record
 * follows one pattern: a TRHMeasCond header, then a fixed-length array of point structs, so
 * filling one means setting the header and supplying every array element. Struct fields are
 * declared as short rather than as the enums, so a code is cast to short when stored and back when
 * read.
 */
using System;
using System.Runtime.InteropServices;


namespace PRIVEVEX.Noah.CommonUtil.remhit200 {
    /// <summary>
    /// Codes start at 1, so a zeroed field matches no member here. -32767 marks the undefined value
    /// and, like every code in these enums, fits in a 16-bit short.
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
      hit_Undefined = -32767
    };

    public enum _TSignalType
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
      st_NU = -32767
    };

    public enum _TSignalOutput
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
      so_NU = -32767
    };

    public enum _TBattType
    {
      bt_None = 1,
      bt_Mercury = 2,
      bt_ZincAir = 3,
      bt_OtherType = 4,
      bt_User1 = 5,
      bt_User2 = 6,
      bt_User3 = 7,
      bt_NU = -32767
    };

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
      bp_NU = -32767
    };

    public enum _TMeasMode
    {
      mm_Sweep = 1,
      mm_FFT = 2,
      mm_TimeMeas = 3,
      mm_Battery = 4,
      mm_User1 = 5,
      mm_User2 = 6,
      mm_User3 = 7,
      mm_NU = -32767
    };

    public enum _Tmeasurement
    {
      meas_AudHand = 1,
      meas_TargHand = 2,
      meas_UnAided = 3,
      meas_OcclResp = 4,
      meas_InsertGain_C = 5,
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
      /// <summary>
      /// Out of sequence with the members before it, so code that iterates or range-checks these
      /// values cannot assume a contiguous run from 1.
      /// </summary>
      meas_InsertGain_U = 50,
      meas_NU = -32767
    };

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
      /// <summary>
      /// User codes jump to 100, leaving 12 through 99 unassigned.
      /// </summary>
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
    };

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
      ct_NU = -32767
    };


    /// <summary>
    /// With Pack=1 the native size is 18 bytes of shorts, plus 24 points of 4 bytes (96), plus 51
    /// bytes for the ANSI string: 165 in all, with no trailing pad byte to round it up.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TTargetCurve
    {
        public short ManufCode;
        public short DevTypeCode;
        public short FittingRule;
        public short HIType;
        public short VentDiam;
        public short VentLen;
        public short ResGain;
        public short CouplerType;
        public short SignalLevel;
        /// <summary>
        /// The array must hold exactly 24 elements when marshaled to native memory, or the
        /// marshaler rejects it with an exception.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.Struct )]
        public TTargetPoint[] Target;
        /// <summary>
        /// ByValTStr reserves one slot for the terminating null, so at most 50 characters survive.
        /// Longer text is truncated when copied out.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 51 )]
        public String RuleName;
    }

    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TTargetPoint
    {
        public short TargetFreq;
        public short TargetGain;
    }

    /// <summary>
    /// Thirteen shorts, 26 bytes, forming the common header that opens every measurement record
    /// below.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TRHMeasCond
    {
        public short ManufCode;
        public short DevTypeCode;
        public short SignalType;
        public short SignalOutput;
        public short SignalLevel;
        public short SignalFreq;
        public short BattType;
        public short BattPill;
        public short BattVoltage;
        public short BattImp;
        public short UseRECoupler;
        public short MeasMode;
        public short Measurement;
    }

    /// <summary>
    /// The 26-byte header plus 169 points of 6 bytes gives 1040 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TFreqMeas
    {
        public TRHMeasCond MeasCond;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct )]
        public TFreqMeasPoint[] FreqCrv;
    }

    /// <summary>
    /// Two 169-point curves back to back give 26 + 2 × 1014 = 2054 bytes. Both arrays need their
    /// full length before marshaling.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TOcclMeas
    {
        public TRHMeasCond MeasCond;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct )]
        public TFreqMeasPoint[] OpenEarCrv;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct )]
        public TFreqMeasPoint[] OcclEarCrv;
    }

    /// <summary>
    /// 161 points of 12 bytes follow the header, for 1958 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TTHDDistMeas
    {
        public TRHMeasCond MeasCond;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 161, ArraySubType = UnmanagedType.Struct )]
        public TTHDDistMeasPoint[] DistCrv;
    }


    /// <summary>
    /// 161 points of 18 bytes follow the header, for 2924 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TTIMDistMeas
    {
        public TRHMeasCond MeasCond;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 161, ArraySubType = UnmanagedType.Struct )]
        public TTIMDistMeasPoint[] DistCrv;
    }


    /// <summary>
    /// 61 points of 4 bytes follow the header, for 270 bytes.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TIOMeas
    {
        public TRHMeasCond MeasCond;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 61, ArraySubType = UnmanagedType.Struct )]
        public TIOMeasPoint[] IOCrv;
    }


    /// <summary>
    /// Same 1040-byte layout as TFreqMeas, with one 169-point curve.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TRECMeas
    {
        public TRHMeasCond MeasCond;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 169, ArraySubType = UnmanagedType.Struct )]
        public TFreqMeasPoint[] RECDCrv;
    }

    /// <summary>
    /// Three shorts, 6 bytes per point. The number of points in a curve is fixed by the SizeConst
    /// of the array holding it, not by any field here.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TFreqMeasPoint
    {
        public short Freq;
        public short Input;
        public short Output;
    }

    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TTHDDistMeasPoint
    {
        public short Freq;
        public short Input;
        public short Output1Harm;
        public short Output2Harm;
        public short Output3Harm;
        public short THDPct;
    }

    /// <summary>
    /// Nine shorts, 18 bytes per point, the widest point record in this set.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TTIMDistMeasPoint
    {
        public short Freq1;
        public short Freq2;
        public short Input1;
        public short Input2;
        public short Output1;
        public short Output2;
        public short OutputDif1;
        public short OutputDif2;
        public short TIMPct;
    }

    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct TIOMeasPoint
    {
        public short Input;
        public short Output;
    }
}
